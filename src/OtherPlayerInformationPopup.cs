/*
 * Shows another player's profile in a 960 by 540 pop-up whose body is the OtherPlayerInformation
 * prefab from Resources. Show creates the pop-up, fills it, stores the callback and parents it
 * under the given transform. The party, message and guild buttons found in the prefab each play
 * the OK sound and pass their type to the callback. Hide then reports NONE after closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// Pop-up with another player's profile and its party, message and guild buttons. The buttons
	/// report their type to the callback and leave the pop-up open; closing reports NONE.
	/// </summary>
	public class OtherPlayerInformationPopup : Popup
	{
		/// <summary>
		/// Read when a button is clicked, not captured when the listener is added, so setting it
		/// after SetContents in Show still reaches every button.
		/// </summary>
		private Action<PlayerInformation.InformationButtonType> resultCallback;

		public static OtherPlayerInformationPopup Show(FriendRequester _requester, OtherPlayer _otherPlayer, Transform _parent, Action<PlayerInformation.InformationButtonType> _resultCallback)
		{
			OtherPlayerInformationPopup popup = Popup.Create(960, 540, (GameObject _gameObject) =>
			{
				return _gameObject.AddComponent<OtherPlayerInformationPopup>();
			}) as OtherPlayerInformationPopup;

			popup.SetContents(_requester, _otherPlayer);
			popup.resultCallback = _resultCallback;
			popup.transform.SetParent(_parent, false);
			return popup;
		}

		private void SetContents(FriendRequester _requester, OtherPlayer _otherPlayer)
		{
			// The prefab is instantiated fresh for each pop-up and placed under the contents
			// transform that Popup provides.
			GameObject resourceGameObject = Instantiate(Resources.Load<GameObject>("UI/Popup/OtherPlayerInformation"));
			resourceGameObject.transform.SetParent(contents.transform, false);

			OtherPlayerBaseView view = resourceGameObject.GetComponent<OtherPlayerBaseView>();
			if (view != null)
			{
				view.Initialize(_requester, _otherPlayer);
			}
			SetButton(resourceGameObject.transform, "PartyButton", PlayerInformation.InformationButtonType.PARTY);
			SetButton(resourceGameObject.transform, "MessageButton", PlayerInformation.InformationButtonType.MESSAGE);
			SetButton(resourceGameObject.transform, "GuildButton", PlayerInformation.InformationButtonType.GUILD);
		}

		private void SetButton(Transform _root, string _name, PlayerInformation.InformationButtonType _type)
		{
			// Transform.Find with a plain name looks only at direct children of the prefab root; a
			// button that is not there is skipped and gets no listener.
			Transform buttonTransform = _root.Find(_name);
			if (buttonTransform == null)
			{
				return;
			}
			buttonTransform.GetComponent<Button>().onClick.AddListener(() =>
			{
				SoundPlayer.Instance.PlayButtonOK();
				if (resultCallback != null)
				{
					resultCallback(_type);
				}
			});
		}

		/// <summary>
		/// NONE is sent after every close, so a caller that already got a button type also receives
		/// NONE when the pop-up is later hidden.
		/// </summary>
		public override void Hide()
		{
			base.Hide();
			if (resultCallback != null)
			{
				resultCallback(PlayerInformation.InformationButtonType.NONE);
			}
		}
	}
}
