/*
 * Shows a 500 by 400 modal that lists one scroll item per dictionary key. Tapping an item stores
 * the string it passes back in serverKey and closes with OK, so the result callback can read
 * serverKey from the sender before the object is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class ServerSelectDialog : ModalDialog
	{
		private ScrollViewPanel scrollView;
		public string serverKey;
		
		public static ServerSelectDialog Show(Dictionary<string, string> _contents, string _title = null, System.Action<object, MessageBoxConst.MsgBoxResult> _onResult = null, TextAnchor _anchor = TextAnchor.UpperLeft, MessageBoxConst.MsgBoxButton _buttons = MessageBoxConst.MsgBoxButton.OK)
		{
			var d = ModalDialog.Create(_title, _onResult, 500, 400, _buttons, (GameObject _gameObject) => {
				return _gameObject.AddComponent<ServerSelectDialog>();
			}) as ServerSelectDialog;
			
			d.SetBody(_contents);
			
			return d;
		}

		public void SetBody(Dictionary<string, string> _contents)
		{
			scrollView = ScrollViewPanel.Create(contents.transform);

			foreach(var c in _contents){
				// The dictionary values are unused; only the keys reach the items.
				scrollView.GetContent().AddContent(ScrollItemServer.Create(c.Key, (string hostName)=>{serverKey = hostName; Close(MessageBoxConst.MsgBoxResult.OK);}));
			}
			
			scrollView.Show();

			LayoutElement le = this.contents.GetComponent<LayoutElement>();
			// Sets the body's minimum height to the scroll view's height as it stands after Show.
			le.minHeight = this.scrollView.GetComponent<RectTransform>().sizeDelta.y;
		}
	}
}
