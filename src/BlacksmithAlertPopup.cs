/*
 * Shows a small alert popup for the blacksmith screen. Show creates a 500 by 350 popup under
 * "UI/PopupRoot", attaches this component and fills it. SetContents loads the alert prefab into
 * the popup's contents, wires OK to close it, and writes a message chosen by the alert type.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Saga
{
	public class BlacksmithAlertPopup : Popup
	{
		public enum AlertType
		{
			CHOOSE_LIMIT,
		}

		/// <summary>
		/// Passed as the second argument to I18n.t for the alert message lookup; the button label
		/// uses the one-argument call.
		/// </summary>
		const string TEXT_FILE_NAME = "blacksmith";

		public static BlacksmithAlertPopup Show(
			BlacksmithAlertPopup.AlertType _alertType,
			Dictionary<string, object> _optionParam) {
			BlacksmithAlertPopup popup = Popup.Create(500, 350, (GameObject _gameObject) => {
				return _gameObject.AddComponent<BlacksmithAlertPopup>();
			}, "UI/PopupRoot") as BlacksmithAlertPopup;

			// 経由方法に応じた表示処理.
			popup.SetContents(_alertType, _optionParam);

			return popup;

		}

		private void SetContents(BlacksmithAlertPopup.AlertType _alertType,
			Dictionary<string, object> _optionParam) 
		{
			GameObject go = (GameObject)Instantiate(Resources.Load<GameObject>("UI/Popup/BlacksmithAlert"));
			go.transform.SetParent(this.contents.transform, false);

			// OKボタンのイベント 画面閉じるだけ
			go.transform.Find("Buttons/Button_OK").GetComponent<Button>().onClick.AddListener(() => {
				// OK only closes the popup; no callback reaches the caller.
				Hide();
				SoundPlayer.Instance.PlayButtonCancel();
			});

			// メッセージの切り替え
			string strCode = string.Empty;
			// CHOOSE_LIMIT is the only alert type. It needs _optionParam to hold "limit_num",
			// whose value fills {0} in the format string, so a value of 5 replaces {0} with 5. A
			// missing key throws KeyNotFoundException.
			switch ((BlacksmithAlertPopup.AlertType)_alertType) {
			case BlacksmithAlertPopup.AlertType.CHOOSE_LIMIT:
				strCode = "alert_chose_limit_equipment_with_num"; 
				go.transform.Find ("Text").GetComponent<StyledText> ().text = 
					string.Format (I18n.Instance.t (strCode, TEXT_FILE_NAME), 
						_optionParam["limit_num"]);
				break;
			}

			// テキストの切り替え
			go.transform.Find ("Buttons/Button_OK/Text").GetComponent<StyledText> ().text = I18n.Instance.t ("ok");
		}
	}
}
