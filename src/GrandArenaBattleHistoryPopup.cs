/*
 * Shows a grand arena battle history in a popup whose view is initialised from the given
 * dictionary. Show stores a callback that Hide runs before closing, so the caller learns when the
 * history is dismissed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class GrandArenaBattleHistoryPopup : Popup {
		private Action resultCallback;		
		public static GrandArenaBattleHistoryPopup Show (Dictionary<string, object> _battleHistory, Transform _parent, Action _resultCallback) {
			GrandArenaBattleHistoryPopup popup = Popup.Create (1080f, 640f, (GameObject _gameObject) => {
				return _gameObject.AddComponent<GrandArenaBattleHistoryPopup> ();
			}, false)
			as GrandArenaBattleHistoryPopup;
			popup.SetContents (_battleHistory);
			popup.transform.SetParent (_parent, false);
			// Set after SetContents and parenting; a Hide before this line closes without calling
			// back.
			popup.resultCallback = _resultCallback;
			return popup;
		}

		private void SetContents (Dictionary<string, object> _battleHistory) {
			GameObject obj = UnityEngine.Object.Instantiate (
				Resources.Load<GameObject> ("UI/Popup/GrandArenaBattleHistory")
			);
			obj.transform.SetParent (contents.transform, false);
			GrandArenaBattleHistoryUIView view = obj.GetComponent<GrandArenaBattleHistoryUIView> ();
			view.Initialize (_battleHistory);
		}

		public override void Hide () {
			if (resultCallback != null) {
				resultCallback ();
			}
			base.Hide ();
		}
	}
}
