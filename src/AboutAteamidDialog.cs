/*
 * Shows a fixed-size modal dialog with one OK button, whose body is a prefab from Resources filled
 * with localized text. Show builds the dialog through the inherited Create, passing a callback
 * that attaches this subclass. It then calls SetContents, which parents the prefab under the
 * inherited contents object and writes one string from the "start" text file into each named Text
 * child and into the button label.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Saga
{
	public class AboutAteamidDialog : ModalDialog
	{
		const string TEXT_FILE_NAME = "start";
		/// <summary>
		/// Handed to Create so that the component added to the dialog's GameObject is this
		/// subclass, which lets Show cast the result back to AboutAteamidDialog.
		/// </summary>
		static AddComponentDelegate addComponentCallback = delegate(GameObject _gameObject) {
			return _gameObject.AddComponent<AboutAteamidDialog>();
		};
		
		public AboutAteamidDialog(){}
		
		public static AboutAteamidDialog Show(
			System.Action<System.Object , MessageBoxConst.MsgBoxResult> _resultCallback = null
		)
		{
			var dlg = Create(
				null,
				_resultCallback,
				800,
				700,
				MessageBoxConst.MsgBoxButton.OK,
				addComponentCallback
			) as AboutAteamidDialog;
			
			// SetContents reads the inherited contents and button members, so it runs only after
			// Create has returned the dialog.
			dlg.SetContents();

			return dlg;
		}

		private void SetContents()
		{
			GameObject inner = GameObject.Instantiate(Resources.Load<GameObject>("UI/Dialogs/AboutAteamid")) as GameObject;
			// Passing false keeps the prefab's local layout relative to contents instead of
			// preserving its world position.
			inner.transform.SetParent(contents.transform, false);
			
			Transform tf;
			
			// Loads the same file that every lookup below names, before any of those lookups runs.
			I18n.Instance.LoadFromResourcesFolder(TEXT_FILE_NAME);
			// Each path must exist in the prefab: Find returns null for a missing child, and the
			// GetComponent call on that null then throws, leaving the later labels unset.
			tf = inner.transform.Find("Tile/TextTitle"); tf.GetComponent<Text>().text = I18n.Instance.t("transfer_menu", TEXT_FILE_NAME);
			tf = inner.transform.Find("ItemList/ScrollArea/ScrollObject/TextAboutTitle"); tf.GetComponent<Text>().text = I18n.Instance.t("transfer_about_title", TEXT_FILE_NAME);
			tf = inner.transform.Find("ItemList/ScrollArea/ScrollObject/TextAboutText"); tf.GetComponent<Text>().text = I18n.Instance.t("transfer_about_text", TEXT_FILE_NAME);
			tf = inner.transform.Find("ItemList/ScrollArea/ScrollObject/TextOldDeviceTitle"); tf.GetComponent<Text>().text = I18n.Instance.t("transfer_old_device_title", TEXT_FILE_NAME);
			tf = inner.transform.Find("ItemList/ScrollArea/ScrollObject/TextOldDeviceText"); tf.GetComponent<Text>().text = I18n.Instance.t("transfer_old_device_text", TEXT_FILE_NAME);
			tf = inner.transform.Find("ItemList/ScrollArea/ScrollObject/TextOldDeviceTitleRegistered"); tf.GetComponent<Text>().text = I18n.Instance.t("transfer_old_device_title_registered", TEXT_FILE_NAME);
			tf = inner.transform.Find("ItemList/ScrollArea/ScrollObject/TextOldDeviceTextRegistered"); tf.GetComponent<Text>().text = I18n.Instance.t("transfer_old_device_text_registered", TEXT_FILE_NAME);
			tf = inner.transform.Find("ItemList/ScrollArea/ScrollObject/TextOldDeviceTitleUnregistered"); tf.GetComponent<Text>().text = I18n.Instance.t("transfer_old_device_title_unregistered", TEXT_FILE_NAME);
			tf = inner.transform.Find("ItemList/ScrollArea/ScrollObject/TextOldDeviceTextUnregistered"); tf.GetComponent<Text>().text = I18n.Instance.t("transfer_old_device_text_unregistered", TEXT_FILE_NAME);
			tf = inner.transform.Find("ItemList/ScrollArea/ScrollObject/TextNewDeviceTitle"); tf.GetComponent<Text>().text = I18n.Instance.t("transfer_new_device_title", TEXT_FILE_NAME);
			tf = inner.transform.Find("ItemList/ScrollArea/ScrollObject/TextNewDeviceText"); tf.GetComponent<Text>().text = I18n.Instance.t("transfer_new_device_text", TEXT_FILE_NAME);

			// 戻るボタン ////////////////////////////////////////
			tf = button.transform.Find("Text"); tf.GetComponent<Text>().text = I18n.Instance.t("transfer_close", TEXT_FILE_NAME);
			///////////////////////////////////////////////////////
			
		}
	}
}
