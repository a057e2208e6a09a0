/*
 * Builds the confirmation popup for fast repeat runs. Show creates a fixed 600 by 400 popup, then
 * SetContents loads the ConfirmRaid prefab and hands its view the ticket count, the stamina, the
 * OK callback and this popup's Hide. The view decides when each callback runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// 高速周回確認Popup
	/// </summary>
	public class ConfirmRaidPopup : Popup
	{
		/// <summary>
		/// 生成（高速周回確認）
		/// </summary>
		public static ConfirmRaidPopup Show()
		{
			ConfirmRaidPopup popup = Popup.Create(600f, 400f, (_gameObject) => {
				return _gameObject.AddComponent<ConfirmRaidPopup>();
			}) as ConfirmRaidPopup;

			return popup;
		}

		/// <summary>
		/// 初期設定（高速周回確認）
		/// </summary>
        public void SetContents(int _ticketAmount, int _stamina, Action _action)
		{
            GameObject contentObject = GameObject.Instantiate(Resources.Load<GameObject>("UI/Popup/ConfirmRaid"));
            contentObject.transform.SetParent(contents.transform, false);

            ConfirmRaidUIView confirmView = contentObject.GetComponent<ConfirmRaidUIView>();
            confirmView.Initialize(_ticketAmount, _stamina);
            // The view calls this after OK or on cancel, which closes the popup.
            confirmView.SetHideAction(Hide);
            confirmView.SetOkAction(_action);
		}

        /// <summary>
        /// 非表示
        /// </summary>
        public void Hide()
        {
            base.Hide();
        }
	}
}
