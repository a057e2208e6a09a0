/*
 * Shows a titleless 545 by 400 dialog reporting an account transfer outcome. It picks the message
 * text by the state code and relabels the single OK button from the start table.
 */
using UnityEngine;

namespace Saga
{
	public class TransferAteamidEndDialog : ModalDialog
	{
		private const string TEXT_FILE_NAME = "start";
		
		public static TransferAteamidEndDialog Show(int _state, System.Action<object, MessageBoxConst.MsgBoxResult> _resultCallback = null)
		{
			var d = ModalDialog.Create(null, _resultCallback, 545, 400, MessageBoxConst.MsgBoxButton.OK, (GameObject _gameObject) => {
				return _gameObject.AddComponent<TransferAteamidEndDialog>();
			}) as TransferAteamidEndDialog;
			d.SetContents(_state);
			
			return d;
		}
		
		private void SetContents(int state)
		{
			GameObject content = (GameObject)GameObject.Instantiate( Resources.Load<GameObject>("UI/Dialogs/TransferAteamidEnd"));
			content.transform.SetParent(this.contents.transform, false);
			
			I18n.Instance.LoadFromResourcesFolder(TEXT_FILE_NAME);

			// State 1 selects the success message, 2104 the no-account message, and any other
			// value, including 0, the failure message; every branch sets the same button label.
			switch(state)
			{
				case 1:
					content.transform.Find("Text").GetComponent<StyledText>().text = I18n.Instance.t("transfer_success", TEXT_FILE_NAME);
					// button is the template that the base Awake found and SetButtons labelled as
					// OK; its child Text must carry a StyledText, or this lookup throws.
					button.transform.Find("Text").GetComponent<StyledText>().text = I18n.Instance.t("transfer_return", TEXT_FILE_NAME);
				break;

				case 2104:
					content.transform.Find("Text").GetComponent<StyledText>().text = I18n.Instance.t("transfer_no_account", TEXT_FILE_NAME);
					button.transform.Find("Text").GetComponent<StyledText>().text = I18n.Instance.t("transfer_return", TEXT_FILE_NAME);
				break;

				default:
					content.transform.Find("Text").GetComponent<StyledText>().text = I18n.Instance.t("transfer_failed", TEXT_FILE_NAME);
					button.transform.Find("Text").GetComponent<StyledText>().text = I18n.Instance.t("transfer_return", TEXT_FILE_NAME);
				break;
			}
		}
	}
}
