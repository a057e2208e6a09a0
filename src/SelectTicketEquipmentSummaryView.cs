/*
 * Shows an equipment item's name, auto-skill name, detail and icon, plus its star rating and one
 * labelled row per kind of equip restriction. SetData fills the text and stars straight away,
 * while the skill icon arrives later through a callback. SetLimitText shows or hides each
 * restriction row on its own, based on that restriction's data.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class SelectTicketEquipmentSummaryView : MonoBehaviour
	{
		/// <summary>
		/// One restriction row. root toggles the whole row, title holds its heading and text holds
		/// the restriction values.
		/// </summary>
		[System.Serializable]
		public class LimitParts
		{
			public GameObject root;
			public Text title;
			public Text text;
		}

		[SerializeField]
		LimitParts typeLimit;
		[SerializeField]
		LimitParts genderLimit;
		[SerializeField]
		LimitParts raceLimit;
		[SerializeField]
		LimitParts characterLimit;
		[SerializeField]
		GameObject noneLimit;

		[SerializeField]
		private Image[] starsImagesOn;
		[SerializeField]
		private Image[] starsImagesOff;

		[SerializeField]
		private Text nameText;
		[SerializeField]
		private Text detailText;
		[SerializeField]
		private Text skillNameText;
		[SerializeField]
		private Image skillIcon;

		private void SetStars(Equipment _equipment)
		{
			// The loop runs over starsImagesOn, so starsImagesOff needs at least as many entries.
			// With star 2 and five slots, two filled and three empty images show.
			for (int i = 0; i < starsImagesOn.Length; i++)
			{
				if (i < _equipment.star)
				{
					starsImagesOn[i].gameObject.SetActive(true);
					starsImagesOff[i].gameObject.SetActive(false);
				}
				else
				{
					starsImagesOn[i].gameObject.SetActive(false);
					starsImagesOff[i].gameObject.SetActive(true);
				}
			}
		}

		public void SetData(Equipment equipment)
		{
			nameText.text = equipment.itemName;
			skillNameText.text = equipment.skill.skillName;
			detailText.text = Skill.GetAutoSkillDetail(equipment.autoSkillId, equipment.skillLevel);

			// スキルアイコン
			skillIcon.sprite = null;
			// The icon stays invisible with a clear colour until the load callback sets it to
			// white.
			skillIcon.color = Color.clear;
			Skill.GetSkillIconSprite(skillIcon, equipment.autoSkillId, ()=> { skillIcon.color = Color.white; });
			SetStars(equipment);

			SetLimitText(equipment);
		}

		private void SetLimitText(Equipment equipment)
		{
			noneLimit.SetActive(equipment.IsRestrictions() );

			// The character row gets no title. Its text is the localized format string with the
			// result of GetRestrictions inserted.
			if (equipment.characterRestrictions != 0)
			{
				characterLimit.root.SetActive(true);
				characterLimit.text.text = string.Format(
					I18n.Instance.t("specific_equipment_with_name", "blacksmith"),
					equipment.GetRestrictions(Equipment.EquipableState.RESTRICT_CHARACTER_ID));
			}
			else
			{
				characterLimit.root.SetActive(false);
			}

			if (equipment.typeRestrictions.Count > 0)
			{
				typeLimit.root.SetActive(true);
				typeLimit.title.text = I18n.Instance.t("limit_type", "blacksmith");
				typeLimit.text.text = equipment.GetRestrictions(Equipment.EquipableState.RESTRICT_FORMATION_TYPE);
			}
			else
			{
				typeLimit.root.SetActive(false);
			}

			if (equipment.genderRestrictions.Count > 0)
			{
				genderLimit.root.SetActive(true);
				genderLimit.title.text = I18n.Instance.t("limit_gender", "blacksmith");
				genderLimit.text.text = equipment.GetRestrictions(Equipment.EquipableState.RESTRICT_GENDER);
			}
			else
			{
				genderLimit.root.SetActive(false);
			}

			if (equipment.raceRestrictions.Count > 0)
			{
				raceLimit.root.SetActive(true);
				raceLimit.title.text = I18n.Instance.t("limit_race", "blacksmith");
				raceLimit.text.text = equipment.GetRestrictions(Equipment.EquipableState.RESTRICT_RACE);
			}
			else
			{
				raceLimit.root.SetActive(false);
			}
		}
	}
}
