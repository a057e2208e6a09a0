/*
 * Shows the guild's activity log in a popup. Show only creates the popup; the caller then passes
 * the logs to SetContents, which loads the list prefab and hands them to its view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class GuildActivityPopup : Popup {
		public static GuildActivityPopup Show(float _width = 850f, float _height = 600f) {
			GuildActivityPopup popup = Popup.Create(_width, _height, (GameObject _gameObject) => {
				return _gameObject.AddComponent<GuildActivityPopup>();
			}, false) as GuildActivityPopup;
			return popup;
		}

		public void SetContents(List<Guild.ActivityLog> _activityLogs) {
			GameObject obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Popup/GuildActivity"));
			obj.transform.SetParent(contents.transform, false);
			GuildActivityListUIView view = obj.GetComponent<GuildActivityListUIView>();
			view.Initialize(_activityLogs);
		}

		public void Hide() {
			base.Hide();
		}
	}
}
