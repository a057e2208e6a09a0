/*
 * Wraps a ConvertResourceUIView in a 600 by 450 popup. The view's confirm action runs the caller's
 * action, closes through base.Hide and plays the OK sound. Any other close goes through the Hide
 * override and plays the cancel sound instead.
 */
using System;
using UnityEngine;

namespace Saga
{
	public class ConvertResourcePopup : Popup
	{
		private ConvertResourceUIView view;

		public static ConvertResourcePopup Show(int _baseContentType, int _baseContentId, int _resourceContentType, int _resourceContentId, int _value, Transform _parent, Action _action)
		{
			ConvertResourcePopup popup = Popup.Create(600f, 450f, (_gameObject) => {
				return _gameObject.AddComponent<ConvertResourcePopup>();
			}) as ConvertResourcePopup;
			popup.SetContents(_baseContentType, _baseContentId, _resourceContentType, _resourceContentId, _value, _action);
			popup.transform.SetParent(_parent, false);
			return popup;
		}

		protected void SetContents(int _baseContentType, int _baseContentId, int _resourceContentType, int _resourceContentId, int _value, Action _action)
		{
			string assetPath = "UI/Popup/ConvertResource";
			GameObject asset = Resources.Load<GameObject>(assetPath);

			GameObject obj = UnityEngine.Object.Instantiate(asset);
			obj.transform.SetParent(contents.transform, false);
			view = obj.GetComponent<ConvertResourceUIView>();

			view.Initialize(_baseContentType, _baseContentId, _resourceContentType, _resourceContentId, _value, this, () =>{

					if (_action != null)
					{
						_action();
					}

					// Calling base.Hide rather than Hide keeps the confirm path from also playing
					// the cancel sound.
					base.Hide();
					SoundPlayer.Instance.PlayButtonOK();
				});
		}

		public override void Hide()
		{
			// The cancel sound plays after the close on every path that calls this override.
			base.Hide();
			SoundPlayer.Instance.PlayButtonCancel();
		}
	}
}
