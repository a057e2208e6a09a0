/*
 * Shows the result of a follow: the followed player's name and the follow count against its limit,
 * with OK and close buttons. An optional callback passed to Show is kept in closeAction and run by
 * Hide, so any path that calls Hide runs it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Saga
{
	public class FollowSuccessPopup : Popup
	{
		private UnityAction closeAction;

		public static FollowSuccessPopup Show(OtherPlayer _otherPlayer, int _followNum, int _followMax, UnityEngine.Events.UnityAction _action = null)
		{
			FollowSuccessPopup popup = Popup.Create(500f, 400f, (GameObject _gameObject) =>
				{
					return _gameObject.AddComponent<FollowSuccessPopup>();
				}, false)
				as FollowSuccessPopup;
			popup.SetContents(_otherPlayer, _followNum, _followMax, _action);
			return popup;
		}

		public void SetContents(OtherPlayer _otherPlayer, int _followNum, int _followMax, UnityEngine.Events.UnityAction _action = null)
		{
			var obj = Object.Instantiate(
				Resources.Load<GameObject>("UI/Popup/FollowSuccess")
			);
			obj.transform.SetParent(contents.transform, false);

			var btnOk = obj.transform.Find("ButtonOK").GetComponent<Button>();
			btnOk.onClick.AddListener(() =>
				{
					Hide();
					if(_action != null)
					{
						_action.Invoke();
					}
					SoundPlayer.Instance.PlayButtonOK();
				}
			);

			// The close button belongs to the Popup frame, so it is found under this popup's own
			// transform rather than in the loaded prefab.
			var btnUI = transform.Find("Popup/CloseButton").GetComponent<Button>();
			btnUI.onClick.AddListener(() =>
			{
				Hide();
				if (_action != null)
				{
					_action.Invoke();
				}
			}
			);
			closeAction = _action;

			var resultText = obj.transform.Find("ResultText").GetComponent<Text>();
			var statusText = obj.transform.Find("SatusText").GetComponent<Text>();

			resultText.text = I18n.Instance.t("result_follow").Replace("{0}", _otherPlayer.name);
			// Placeholders are filled by plain text replacement; e.g. a template "{0}/{1}" with 3
			// and 20 becomes "3/20".
			statusText.text = I18n.Instance.t("follow_num").Replace("{0}", _followNum.ToString()).Replace("{1}", _followMax.ToString());
		}

		public override void Hide()
		{
			base.Hide();
			if (closeAction != null)
			{
				closeAction.Invoke();
			}
		}
	}
}
