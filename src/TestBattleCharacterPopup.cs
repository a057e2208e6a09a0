/*
 * Builds a character picker on Awake by cloning the "Character" template child once for each
 * "name_<id>" key in the "characters" I18n table. Each clone shows the icon, the name and the id.
 * Clicking it passes the id to onClickCallback, hides the popup and plays the OK sound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	class TestBattleCharacterPopup : MonoBehaviour {
		[SerializeField]
		private Transform charactersTransform = null;
		public System.Action<int> onClickCallback;

		public void Open () {
			this.gameObject.SetActive (true);
		}

		public void Hide () {
			this.gameObject.SetActive (false);
		}

		private void Awake () {
			Transform character = this.charactersTransform.Find ("Character");
			foreach (var key in I18n.Instance.Keys ("characters")) {
				if (key.IndexOf ("name_") == -1) {
					continue;
				}
				// For example, "name_101005" gives 101005.
				var characterId = key.Replace ("name_", string.Empty).ToInt ();

				var newObj = Transform.Instantiate (character);
				newObj.SetParent (this.charactersTransform, false);
				newObj.gameObject.SetActive (true);

				var image = newObj.Find ("Image").GetComponent<Image> ();
				var text = newObj.Find ("Text").GetComponent<Text> ();
				image.sprite = ResourceManager.Instance.FetchCharacterIcon (characterId, 1);
				text.text = I18n.Instance.t (key, "characters") + "\n" + characterId;
				newObj.Find ("Image").GetComponent<Button> ().onClick.AddListener (() => {
						// Without a callback, a click does nothing and the popup stays open.
						if (onClickCallback != null) {
							onClickCallback (characterId);
							Hide ();
							SoundPlayer.Instance.PlayButtonOK ();
						}
					});
			}
		}

        /// <summary>
        /// Hides the popup and plays the cancel sound.
        /// </summary>
        public void OnCloneButton () {
			this.Hide ();
			SoundPlayer.Instance.PlayButtonCancel ();
		}
	}
}
