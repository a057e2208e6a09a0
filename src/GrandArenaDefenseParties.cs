/*
 * Shows the player's three grand arena defense parties. SetParties starts a coroutine that asks
 * the party holder to initialize any of the three defense party types not yet initialized, then
 * waits a frame at a time until all three are ready. It then builds each party's character icons
 * and power text and writes the sum as the total. Icons are tracked per party in unitIcons, so a
 * later SetParties call destroys the old icons before drawing new ones. The defense button plays a
 * sound and calls PressDefencePartyButtonAction when one is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class GrandArenaDefenseParties : MonoBehaviour
	{
		[SerializeField]
		private Text totalPartyPowetText;
		[SerializeField]
		private List<Transform> partyAreas = new List<Transform>();
		[SerializeField]
		private List<Text> partyPowerTexts = new List<Text>();

		public Action PressDefencePartyButtonAction;

		/// <summary>
		/// One list of created icons for each party index 0 to 2, matching partyAreas and
		/// partyPowerTexts.
		/// </summary>
		List<List<GameObject>> unitIcons = new List<List<GameObject>>()
		{
			new List<GameObject>(),
			new List<GameObject>(),
			new List<GameObject>(),
		};

		public void SetParties()
		{
			StartCoroutine(SetPartiesProcess());
		}

		private IEnumerator SetPartiesProcess()
		{
			var partyHolder = GameManager.Instance.partyHolder;
			if (partyHolder.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1) == false ||
				partyHolder.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_2) == false ||
				partyHolder.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_3) == false)
			{
				partyHolder.InitializeWithTypes(new List<int>() {
					CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1,
					CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_2,
					CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_3,
				});
			}

			while (
				partyHolder.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1) == false ||
				partyHolder.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_2) == false ||
				partyHolder.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_3) == false)
			{
				yield return null;
			}

			int totalPartyPower = 0;
			// When the equipment_preset feature is open, the preset is switched to defense party
			// 1's slot before any power is read. A slotNum of 0 or below leaves the preset
			// unchanged.
			if (GameManager.GetFeature().IsOpened("equipment_preset"))
			{
				var currentPartyData = partyHolder.Get(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1);

				if (currentPartyData != null && currentPartyData.slotNum > 0)
				{
					GameManager.Instance.equipmentPresetHolder.ChangePreset(currentPartyData.slotNum);
				}
			}

			totalPartyPower += this.SetPartyIcon(partyHolder.Get(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1), 0);
			totalPartyPower += this.SetPartyIcon(partyHolder.Get(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_2), 1);
			totalPartyPower += this.SetPartyIcon(partyHolder.Get(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_3), 2);

			this.totalPartyPowetText.text = totalPartyPower.ToString();
		}

		private int SetPartyIcon(Party _party, int _partyIndex)
		{
			// Icons already destroyed elsewhere show up as null and are skipped.
			for (int i = 0; i < unitIcons[_partyIndex].Count; i++)
			{
				if (unitIcons[_partyIndex][i] == null)
				{
					continue;
				}
				GameObject.Destroy(unitIcons[_partyIndex][i]);
			}
			unitIcons[_partyIndex].Clear();

			int power = 0;
			// A unit whose character is not in charactersHolder adds no power and no icon.
			for (int i = 0; i < _party.units.Count; i++)
			{
				Character character = GameManager.Instance.charactersHolder.Get(_party.units[i]);
				if (character == null)
				{
					continue;
				}
				power += character.totalPower;
				var icon = CharacterHelper.CreateIcon(character, CharacterRawIcon.DefineParts.BASIC_ICON);
				if (icon != null)
				{
					icon.transform.SetParent(this.partyAreas[_partyIndex], false);

					// x is set by unit index: units 0 to 3 sit at 247.5, 137.5, 27.5 and -82.5, so
					// a skipped unit leaves its slot empty.
					icon.GetComponent<RectTransform>().anchoredPosition = new Vector3(110 * 2.25f - (110 * i), 0);
				}
				unitIcons[_partyIndex].Add(icon.gameObject);
			}

			this.partyPowerTexts[_partyIndex].text = power.ToString();
			return power;
		}

		public void PressDefensePartyButton()
		{
			SoundPlayer.Instance.PlayButtonOK();

			if (this.PressDefencePartyButtonAction != null)
			{
				this.PressDefencePartyButtonAction();
			}
		}
	}
}
