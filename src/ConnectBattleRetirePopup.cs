/*
 * Asks the player to confirm retiring from a connect battle. The height, description text and
 * visible rows depend on whether the stamina amount is positive, and the _toGuild flag selects a
 * text that also mentions moving to the guild. OK reports OK to the callback and closes through
 * base.Hide. Cancel, or any other call to Hide, reports CANCEL first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class ConnectBattleRetirePopup : Popup
	{
		private Action<MessageBoxConst.MsgBoxResult> resultCallback = null;

		public static ConnectBattleRetirePopup Show(Transform _parent, int _stamina, bool _toGuild, Action<MessageBoxConst.MsgBoxResult> _resultCallback)
		{
			// For example, a stamina of 5 gives a 450-high popup, while 0 or a negative value
			// gives 400, because the stamina rows are hidden.
			int popupHeight = 450;
			if (_stamina <= 0)
			{
				popupHeight = 400;
			}

			ConnectBattleRetirePopup popup = Popup.Create(600f, popupHeight, (_gameObject) => {
				return _gameObject.AddComponent<ConnectBattleRetirePopup>();
			}) as ConnectBattleRetirePopup;
			popup.SetContents(_stamina, _toGuild);
			popup.resultCallback = _resultCallback;
			popup.transform.SetParent(_parent, false);
			return popup;
		}

		public void SetContents(int _stamina, bool _toGuild)
		{
			string assetPath = "UI/Popup/ConnectBattleRetire";
			GameObject asset = Resources.Load<GameObject>(assetPath);

			GameObject obj = UnityEngine.Object.Instantiate(asset);
			obj.transform.SetParent(contents.transform, false);

			if (_stamina > 0)
			{
				// 説明文
				obj.transform.Find("Description").GetComponent<StyledText>().text = _toGuild ? I18n.Instance.t("retire_and_move_guild", "connectbattle") : I18n.Instance.t("confirm_connectbattle_retire");
				RectTransform textRectTransform = obj.transform.Find("Description").GetComponent<RectTransform>();
				if (textRectTransform != null)
				{
					// With stamina, the description is placed at y 110 and the ExpDescription and
					// Stamina rows are shown; the other branch uses y 40 with both rows hidden.
					textRectTransform.anchoredPosition = new Vector2(textRectTransform.anchoredPosition.x, 110f);
				}

				obj.transform.Find("ExpDescription").gameObject.SetActive(true);
				obj.transform.Find("Stamina/TextStamina").GetComponent<StyledText>().text = _stamina.ToString();
				obj.transform.Find("Stamina").gameObject.SetActive(true);
			}
			else
			{
				// 説明文
				obj.transform.Find("Description").GetComponent<StyledText>().text = _toGuild ? I18n.Instance.t("join_retire_and_move_guild", "connectbattle") : I18n.Instance.t("confirm_connectbattle_join_retire");
				RectTransform textRectTransform = obj.transform.Find("Description").GetComponent<RectTransform>();
				if (textRectTransform != null)
				{
					textRectTransform.anchoredPosition = new Vector2(textRectTransform.anchoredPosition.x, 40f);
				}

				obj.transform.Find("ExpDescription").gameObject.SetActive(false);
				obj.transform.Find("Stamina").gameObject.SetActive(false);
			}

			obj.transform.Find("OkButton").GetComponent<Button>().onClick.AddListener(() => {
					SoundPlayer.Instance.PlayButtonOK();
					PressButtonCallback(MessageBoxConst.MsgBoxResult.OK);
				});

			obj.transform.Find("CancelButton").GetComponent<Button>().onClick.AddListener(() => {
					SoundPlayer.Instance.PlayButtonCancel();
					Hide();
				});
		}

		/// <summary>
		/// This calls base.Hide directly and skips the override, so the callback gets OK only once
		/// and never a following CANCEL.
		/// </summary>
		private void PressButtonCallback(MessageBoxConst.MsgBoxResult _result)
		{
			if (resultCallback != null)
			{
				resultCallback(_result);
			}

			base.Hide();
		}

		public override void Hide()
		{
			if (resultCallback != null)
			{
				resultCallback(MessageBoxConst.MsgBoxResult.CANCEL);
			}

			base.Hide();
		}
	}
}
