/*
 * Confirms a change of a guild member's role. Show only creates the popup, so SetContents must run
 * next. SetContents creates the view, passing it this popup, and SetOnOKAction forwards the
 * callback to that view.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class GuildConfirmChangeRolePopup : Popup {
		private GuildConfirmChangeRoleUIView view;

		public static GuildConfirmChangeRolePopup Show(float _width = 650f, float _height = 400f) {
			GuildConfirmChangeRolePopup popup = Popup.Create(_width, _height, (GameObject _gameObject) => {
				return _gameObject.AddComponent<GuildConfirmChangeRolePopup>();
			}, false) as GuildConfirmChangeRolePopup;
			return popup;
		}

		public void SetContents(string _name, GuildConst.ROLE _role) {
			GameObject obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Popup/GuildConfirmChangeRole"));
			obj.transform.SetParent(contents.transform, false);
			view = obj.GetComponent<GuildConfirmChangeRoleUIView>();
			view.Initialize(_name, _role, this);
		}

		//--------------------------
		//  コールバック
		//--------------------------
		public void SetOnOKAction(System.Action _action) {
			// view is set only by SetContents, so this must be called after it.
			view.SetOnOKAction(_action);
		}

		//--------------------------
		//  画面処理
		//--------------------------
		public void Hide() {
			base.Hide();
		}
	}
}
