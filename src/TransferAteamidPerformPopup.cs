/*
 * Two-button popup under UI/PopupRoot with a new button and a transfer button. Show creates it,
 * stores an optional result callback and builds the content. Button_New reports NO and
 * Button_Transfer reports YES through OnPerformButton, which calls the callback if one is set and
 * then hides the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class TransferAteamidPerformPopup : Popup
	{
		private const string TEXT_FILE_NAME = "start";
		private Action<MessageBoxConst.MsgBoxResult> resultCallback = null;

		public static TransferAteamidPerformPopup Show (Action<MessageBoxConst.MsgBoxResult> _resultCallback = null)
		{
			TransferAteamidPerformPopup p = Popup.Create (600, 500, delegate(GameObject _gameObject) {
				return _gameObject.AddComponent<TransferAteamidPerformPopup> ();
			}, "UI/PopupRoot") as TransferAteamidPerformPopup;
			p.resultCallback = _resultCallback;

			p.SetContents ();

			return p;
		}

		private void SetContents ()
		{
			GameObject root = GameObject.Instantiate (Resources.Load <GameObject> ("UI/Popup/TransferAteamidPerform")) as GameObject;
			root.transform.SetParent (contents.transform, false);
			root.transform.Find ("Button_New").GetComponent<Button> ().onClick.AddListener (delegate() {
				// The sound plays after the callback and Hide have run.
				OnPerformButton (MessageBoxConst.MsgBoxResult.NO);
				SoundPlayer.Instance.PlayButtonOK ();
			});
			root.transform.Find ("Button_Transfer").GetComponent<Button> ().onClick.AddListener (delegate() {
				OnPerformButton (MessageBoxConst.MsgBoxResult.YES);
				SoundPlayer.Instance.PlayButtonOK ();
			});

			// Loads the start text table that the three lookups below read from.
			I18n.Instance.Load (TEXT_FILE_NAME);
			
			root.transform.Find ("Text").GetComponent<StyledText> ().text = I18n.Instance.t ("transfer_perform_text", TEXT_FILE_NAME);

			root.transform.Find ("Button_New/Text").GetComponent<StyledText> ().text = I18n.Instance.t ("transfer_new", TEXT_FILE_NAME);
			root.transform.Find ("Button_Transfer/Text").GetComponent<StyledText> ().text = I18n.Instance.t ("transfer_transfer", TEXT_FILE_NAME);
		}

		public void OnPerformButton(MessageBoxConst.MsgBoxResult _result)
		{
			// A null callback is allowed, and the popup still hides.
			if (resultCallback != null) {
				resultCallback (_result);
			}
			Hide ();
		}
	}
}
