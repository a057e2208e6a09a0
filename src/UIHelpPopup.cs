/*
 * Writes the title and body into children found by fixed paths under BG, then shows the popup;
 * Hide deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class UIHelpPopup : MonoBehaviour {
		public void Show (string _title, string _text) {
			Text txtTitle = this.transform.Find ("BG/TitleBase/Title").GetComponent<Text> ();
			Text txtInfo = this.transform.Find ("BG/InfoScroll/Info").GetComponent<Text> ();
			txtTitle.text = _title;
			txtInfo.text = _text;
			this.gameObject.SetActive (true);
		}

		public void Hide () {
			this.gameObject.SetActive (false);
		}
	}
}
