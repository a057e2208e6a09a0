/*
 * Fills the enemy information panel from a Character. It sets up the attribute graph, adds a
 * battle icon scaled to 1.4, and sets the name, detail text and localized position, race and
 * gender labels.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class EnemyInformationUIView : MonoBehaviour
	{
		[SerializeField] AttributeGraphUIView attributeGraph;
		[SerializeField] Transform trnIconEmitter;
		[SerializeField] Text textName;
		[SerializeField] Text textAttackType;
		[SerializeField] Text textRace;
		[SerializeField] Text textGender;
		[SerializeField] Text textDetail;



		public void Initialize (Character _character)
		{
			attributeGraph.SetUp(_character);
			attributeGraph.gameObject.SetActive(true);
			textName.text = _character.characterName;
			textDetail.text = _character.characterDetail;
			CharacterRawIcon icon = CharacterHelper.CreateIcon(_character, CharacterRawIcon.DefineParts.BATTLE_ICON);
			if (icon != null)
			{
				icon.transform.SetParent(trnIconEmitter, false);
				icon.ChangeScale(1.4f);
			}

			// Formation types other than these three leave the text unchanged.
			switch (_character.type)
			{
				case CharacterConst.FormationType.FRONT:
					textAttackType.text = I18n.Instance.t("position_front");
					break;

				case CharacterConst.FormationType.MAGIC:
					textAttackType.text = I18n.Instance.t("position_majic");
					break;

				case CharacterConst.FormationType.REAR:
					textAttackType.text = I18n.Instance.t("position_back");
					break;
			}

			// The race key is built from the enum's number, so a race value of 2 looks up
			// "race_2".
			textRace.text = I18n.Instance.t(string.Format("race_{0}", (int)_character.race));

			// Genders other than male and female leave the previous text in place.
			if (_character.gender == CharacterConst.GenderType.MALE)
			{
				textGender.text = I18n.Instance.t("male");
			}
			else if (_character.gender == CharacterConst.GenderType.FEMALE)
			{
				textGender.text = I18n.Instance.t("female");
			}



		}
	}
}
