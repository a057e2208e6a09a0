/*
 * Wraps the avatar editor view in a popup. Show only creates it, so callers must call SetContents
 * to build the AvatarEditor prefab and hand it this popup and the icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class AvatarEditorPopup : Popup
	{
		public static AvatarEditorPopup Show(float _width = 800f, float _height = 500f)
		{
			AvatarEditorPopup popup = Popup.Create(_width, _height, (GameObject _gameObject) => { return _gameObject.AddComponent<AvatarEditorPopup>(); }) as AvatarEditorPopup;

			return popup;
		}

		AvatarEditorUIView avatarEditor;
		public void SetContents(AvatarIcon _avatarIcon)
		{
			var generatedObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("UI/Popup/AvatarEditor"));
			generatedObject.transform.SetParent(contents.transform, false);
			avatarEditor = generatedObject.GetComponent<AvatarEditorUIView>();
			avatarEditor.Show(this, _avatarIcon);
		}

		/// <summary>
		/// Needs SetContents to have run; it defers to the view instead of closing, while BaseHide
		/// gives the base close.
		/// </summary>
		public override void Hide()
		{
			avatarEditor.Hide();
		}

		public void BaseHide()
		{
			base.Hide();
		}
	}
}
