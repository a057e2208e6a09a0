/*
 * Shows a before-and-after view of a character's grade-up or evolution, with the changed power
 * value. Show only creates the empty popup, so the caller must then call SetGradeUp or
 * SetEvolution. Each rebuilds the previous character from the new one and passes both to
 * SetContents, which fills the prefab and parents the popup under the given transform.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class GradeUpPopup : Popup {
		public static GradeUpPopup Show() {
			GradeUpPopup popup = Popup.Create(600f, 480f, (GameObject _gameObject) => {
				return _gameObject.AddComponent<GradeUpPopup>();
			}, false) as GradeUpPopup;
			return popup;
		}

		public void SetGradeUp(int _before, int _after, Character _afterCharacter, Transform _parent) {
			// The previous character copies the new one with grade lowered by one; e.g. a new
			// grade of 4 is shown beside grade 3.
			Character beforeCharacter = Character.Create(new Dictionary<string, object> {
				{ "character_id", _afterCharacter.characterId },
				{ "star", _afterCharacter.star },
				{ "grade", _afterCharacter.grade - 1 },
			});

			SetContents(I18n.Instance.t("complete_gradeup"), I18n.Instance.t("gradeup_bonus"), I18n.Instance.t("power"),
				_before, _after, beforeCharacter, _afterCharacter, _parent);
		}

		public void SetEvolution(int _before, int _after, Character _afterCharacter, Transform _parent) {
			// Here star is lowered by one instead and grade is kept; e.g. star 5 is shown beside
			// star 4.
			Character beforeCharacter = Character.Create(new Dictionary<string, object> {
				{ "character_id", _afterCharacter.characterId },
				{ "star", _afterCharacter.star - 1 },
				{ "grade", _afterCharacter.grade }
			});

			SetContents(I18n.Instance.t("complete_evolution"), I18n.Instance.t("evolution_bonus"), I18n.Instance.t("power", "main"),
				_before, _after, beforeCharacter, _afterCharacter, _parent);
		}

		private void SetContents(string _message, string _titleParam, string _label,
			int _before, int _after, Character _beforeCharacter, Character _afterCharacter, Transform _parent) {
			var obj = Object.Instantiate(
				Resources.Load<GameObject>("UI/Popup/GradeUp")
			);
			obj.transform.SetParent(contents.transform, false);

			obj.transform.Find("Message").GetComponent<StyledText>().text = _message;
			obj.transform.Find("TitleParam").GetComponent<StyledText>().text = _titleParam;

			var beforeCharaParent = obj.transform.Find("BeforeChara").transform;
			var beforeChara = CharacterHelper.CreateIcon(_beforeCharacter, CharacterRawIcon.DefineParts.SIMPLE_STAR_ICON);
			beforeChara.transform.SetParent(beforeCharaParent, false);
			var afterCharaParent = obj.transform.Find("AfterChara").transform;
			var afterChara = CharacterHelper.CreateIcon(_afterCharacter, CharacterRawIcon.DefineParts.SIMPLE_STAR_ICON);
			afterChara.transform.SetParent(afterCharaParent, false);

			obj.transform.Find("Label").GetComponent<StyledText>().text = _label;
			// "#,0" adds group separators; e.g. 12345 becomes "12,345" in a culture that uses
			// commas.
			obj.transform.Find("BeforeParam").GetComponent<StyledText>().text = _before.ToString("#,0");
			obj.transform.Find("AfterParam").GetComponent<StyledText>().text = _after.ToString("#,0");

			var btn = obj.transform.Find("OKButton").GetComponent<Button>();
			btn.onClick.AddListener(() => {
				Hide();
				SoundPlayer.Instance.PlayButtonOK();
			});

			// The popup is attached under _parent here, so both public setters place it as well as
			// fill it.
			transform.SetParent(_parent, false);
		}
	}
}
