/*
 * Popup with a register/transfer button and a home button. SetContents fills the labels, switching
 * the register label when a stored value is present, and wires each button to a handler that first
 * hides this popup. The transfer handler asks the account manager to check a token, then either
 * sends a user registration or opens an information popup with the transfer request. The home
 * handler opens an information popup and loads its home request.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class TransferAteamidPopup : Popup
	{
		private const string TEXT_FILE_NAME = "option";

		public static TransferAteamidPopup Show (Transform _webViewPopupParent, Action<object, MessageBoxConst.MsgBoxResult> _resultCallback = null)
		{
			TransferAteamidPopup p = Popup.Create (545, 500, delegate(GameObject _gameObject) {
				return _gameObject.AddComponent<TransferAteamidPopup> ();
			}, "UI/PopupRoot") as TransferAteamidPopup;

			p.SetContents (_webViewPopupParent);

			return p;
		}

		private void SetContents (Transform _webViewPopupParent)
		{
			GameObject root = GameObject.Instantiate (Resources.Load <GameObject> ("UI/Popup/TransferAteamid")) as GameObject;
			root.transform.SetParent (contents.transform, false);
			root.transform.Find ("Tile/TextTitle").GetComponent<Text> ().text = I18n.Instance.t ("transfer_title");
			StyledText _txtRegist = root.transform.Find ("Button/Text").GetComponent<StyledText> ();
			_txtRegist.text = I18n.Instance.t ("transfer_register_text");

			StyledText _txtHome = root.transform.Find ("ButtonHome/Text").GetComponent<StyledText> ();
			_txtHome.text = I18n.Instance.t ("transfer_home");
			root.transform.Find ("ButtonHome").GetComponent<Button> ().onClick.AddListener (delegate() {
				OnHomeButton(_webViewPopupParent);
				SoundPlayer.Instance.PlayButtonOK();
			});

			// Any non-empty stored value switches the label to the registered text; the value
			// itself is not used further.
			string _registed = EncryptedPlayerPrefs.GetString ("transfer_registered", string.Empty);
			if (!string.IsNullOrEmpty (_registed)) {
				_txtRegist.text = I18n.Instance.t ("transfer_registered");
			}
			
			root.transform.Find ("Button").GetComponent<Button> ().onClick.AddListener (delegate() {
				OnTransferButton (_webViewPopupParent);
				SoundPlayer.Instance.PlayButtonOK ();
			});

			root.transform.Find ("Button/ImgOn").gameObject.SetActive (true);
			root.transform.Find ("Button/ImgOff").gameObject.SetActive (false);

			_txtRegist.SetColor (StyledText.COLORS.STYLE_C);
		}

		public void OnTransferButton(Transform _webViewPopupParent)
		{
			// The popup hides before the token check, so it is gone whatever the check returns.
			Hide ();

			Singleton<AteamidManager>.Instance.CheckToken ((sender, result) => {
				// A result of 1 leads to registration; any other result opens a 980x660
				// information popup, and if that cannot be shown the loading indicator is hidden.
				if (result == 1) {
					Singleton<AteamidManager>.Instance.SendRegistUser();
				}
				else {

					InformationPopup popup = InformationPopup.Show(980, 660);
					if (popup == null) {
						LoadingManager.Instance.HideLoading ();
						return;
					}
					popup.LoadRequestTransfer();
				}
			}, AteamidManager.ProcessId.REGIST_USER);
		}

		public void OnHomeButton (Transform _webViewPopupParent)
		{
			Hide ();

			InformationPopup popup = InformationPopup.Show (980, 660);
			if (popup == null) {
				return;
			}

			popup.LoadRequestHomeAteamid ();
		}
	}
}
