/*
 * Shows a titleless 1050 by 650 dialog holding a localized image loaded from the given path, sets
 * the image color when its loaded event fires, and ignores close requests until the image has
 * loaded.
 */
using System;
using UnityEngine;

namespace Saga
{
	public class TipsDialog : ModalDialog
	{
		private I18nImage image;

		public static TipsDialog Show(string _imgPath, System.Action<object, MessageBoxConst.MsgBoxResult> _resultCallback = null)
		{
			var d = ModalDialog.Create(null, _resultCallback, 1050, 650, MessageBoxConst.MsgBoxButton.OK, (GameObject _gameObject) => {
				return _gameObject.AddComponent<TipsDialog>();
			}) as TipsDialog;
			d.SetContents(_imgPath);
			
			return d;
		}
		
		private void SetContents(string _imgPath)
		{
			GameObject content = (GameObject)GameObject.Instantiate( Resources.Load<GameObject>("UI/Dialogs/Tips"));
			content.transform.SetParent(this.contents.transform, false);
			image = content.transform.GetChild(0).GetComponent<I18nImage>();
			image.filePath = _imgPath;
			image.SetSprite();
			image.loadedAction += SetTipsImageColor;
		}

		private void SetTipsImageColor()
		{
			image.color = new Color(255f, 255f, 255f, 255f);
		}
		
		protected override void Close(MessageBoxConst.MsgBoxResult _result)
		{
			// Closing before the image loads is ignored, so the OK button and the back key do
			// nothing until then. The handler is removed before the base Close destroys the
			// object.
			if (!image.isLoaded) return;

			image.loadedAction -= SetTipsImageColor;

			base.Close(_result);
		}
	}
}
