/*
 * Lists skills of one category as clickable icons. Show clears the panel and highlights the tab
 * image for the chosen type. It then collects names from the "skills" and "skills_auto" I18n
 * tables under keys "skill_name_<id>", keeps only the ids in that type's numeric range, and builds
 * one icon per id. A click passes the id to clickCallback. Awake caches the ScrollRect and shows
 * the default action type, and the four tab handlers call Show with their type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

namespace Saga {
	public class DebugSkillList : MonoBehaviour {
		SkillConst.Type type = SkillConst.Type.TYPE_ACTION;
		[SerializeField]
		private GameObject panel = null;
		[SerializeField]
		private GameObject baseImage = null;
		[SerializeField]
		private Image skillAction = null;
		[SerializeField]
		private Image skillAuto = null;
		[SerializeField]
		private Image skillPassive = null;
		[SerializeField]
		private Image skillLimit = null;

		public System.Action<int> clickCallback;
		private ScrollRect scrollRect;

		public void Show (SkillConst.Type _type) {
			this.gameObject.SetActive (true);
			SkillClear ();

			// The scroll is reset only when the type changes, one frame later, after the new icons
			// exist.
			if (type != _type) {
				StartCoroutine (SetScrollRect ());
			}

			type = _type;


			//選択カラー
			var selectColor = new Color (1.0f, 0.64f, 0.0f, 1.0f);

			// Order is action, auto, passive, ultimate, matching the four tab images below.
			Color[] colors = new Color[] { Color.white, Color.white, Color.white, Color.white };
			switch (type) {
			case SkillConst.Type.TYPE_ACTION: 
				colors [0] = selectColor;
				break;
			case SkillConst.Type.TYPE_AUTO:
				colors [1] = selectColor;
				break;
			case SkillConst.Type.TYPE_PASSIVE:
				colors [2] = selectColor;
				break;
			case SkillConst.Type.TYPE_ULTIMATE:
				colors [3] = selectColor;
				break;
			}
			skillAction.color = colors [0];
			skillAuto.color = colors [1];
			skillPassive.color = colors [2];
			skillLimit.color = colors [3];

			// Keyed by skill id; Dictionary.Add throws if the same id appears in both tables.
			var equipments = new Dictionary<int, string> ();
			foreach (var key in I18n.Instance.Keys ("skills")) {
				// Keys without "skill_name_" are skipped; "skill_name_25001", for example, yields
				// id 25001.
				if (key.IndexOf ("skill_name_") == -1) {
					continue;
				}
				equipments.Add (key.Replace ("skill_name_", string.Empty).ToInt (), I18n.Instance.t (key, "skills") );
			}
			foreach (var key in I18n.Instance.Keys ("skills_auto")) {
				if (key.IndexOf ("skill_name_") == -1) {
					continue;
				}
				equipments.Add (key.Replace ("skill_name_", string.Empty).ToInt (), I18n.Instance.t (key, "skills_auto") );
			}

			foreach (var s in equipments) {
				var id = s.Key;
				if (id == 0) {
					continue;
				}

				switch (type) {
				case SkillConst.Type.TYPE_ACTION:
					// Action keeps 20000–29999; for example, 25001 is shown and 35000 is skipped.
					// Ultimate keeps 10000–19999, auto keeps 30000–39999 and passive keeps
					// 40000–49999.
					if (id < 20000 || id >= 30000 || (200000 <= id && id < 300000)) {
						continue;
					}
					break;
				case SkillConst.Type.TYPE_AUTO:
					if (id < 30000 || id >= 40000) {
						continue;
					}
					break;
				case SkillConst.Type.TYPE_PASSIVE:
					if (id < 40000 || id >= 50000) {
						continue;
					}
					break;
				case SkillConst.Type.TYPE_ULTIMATE:
					if (id < 10000 || id >= 20000) {
						continue;
					}
					break;
				}
			
				var newIcon = Instantiate (baseImage);
				newIcon.transform.SetParent (panel.transform, false);
				newIcon.SetActive (true);

				var butotn = newIcon.GetComponent<Button> ();
				var image = newIcon.transform.FindChild ("Image").GetComponent<Image> ();
				var text = newIcon.transform.FindChild ("Text").GetComponent<Text> ();
				text.text = s.Value;
				// Captures this iteration's id, so each button reports its own skill.
				butotn.onClick.AddListener (() => {
						if (clickCallback != null) {
							clickCallback (id);
						}
					});

				Skill.GetSkillIconSprite (image, id);
			}
		}

		private void Awake () {
			scrollRect = this.GetComponent<ScrollRect> ();
			Show (type);
		}

		private IEnumerator SetScrollRect () {
			yield return null;
			scrollRect.verticalNormalizedPosition = 1;
		}


		public void OnClose () {
			this.gameObject.SetActive (false);
		}

		public void OnLimitBurtst () {
			Show (SkillConst.Type.TYPE_ULTIMATE);
		}

		public void OnActionSkill () {
			Show (SkillConst.Type.TYPE_ACTION);
		}

		public void OnAutoSkill () {
			Show (SkillConst.Type.TYPE_AUTO);
		}

		public void OnPassivSkill () {
			Show (SkillConst.Type.TYPE_PASSIVE);
		}

		/// <summary>
		/// Destroy is deferred to the end of the frame, so DetachChildren empties the panel at once
		/// and the new icons are not mixed with the old ones.
		/// </summary>
		public void SkillClear () {
			if (panel.transform.childCount > 0) {
				foreach (Transform child in panel.transform) {
					Destroy (child.gameObject);
				}
			}
			panel.transform.DetachChildren ();
		}
	}
}
