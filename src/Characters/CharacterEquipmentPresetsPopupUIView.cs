/*
 * Fills the body of the equipment-preset popup for one character. It shows the character's name
 * and icon, then clones a hidden panel template once per preset slot. Each clone receives the
 * slot's number, display name, saved equipment (or null) and unlock level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga.Characters
{
	public class CharacterEquipmentPresetsPopupUIView : MonoBehaviour
	{
		[SerializeField]
		private StyledText characterName;

		[SerializeField]
		private Transform content;

		[SerializeField]
		private Transform trnIcon;

		[SerializeField]
		private GameObject panelBase;

		public void Initialize(int _characterId, Action<EquipmentIcon, Equipment> _onLongPress)
		{
			Character character = GameManager.Instance.charactersHolder.Get(_characterId, false);
			this.characterName.text = character.characterName;
			CharacterRawIcon icon = CharacterHelper.CreateIcon(character, CharacterRawIcon.DefineParts.BASIC_ICON);
			icon.transform.SetParent(this.trnIcon, false);
			icon.ChangeScale(0.9f);
			this.CreatePanels(character, _characterId, _onLongPress);
		}

		private void CreatePanels(Character _character, int _characterId, Action<EquipmentIcon, Equipment> _onLongPress)
		{
			// Guards against a destroyed view or unassigned references; if this returns, no slot
			// panels are created.
			if (this == null || this.content == null || this.panelBase == null)
			{
				return;
			}
			// The template is activated before cloning so every clone starts active, and it is
			// switched off again after the loop so the template itself stays hidden.
			this.panelBase.SetActive(true);
			EquipmentPresetHolder equipmentPresetHolder = GameManager.Instance.equipmentPresetHolder;
			Dictionary<int, string> presets = equipmentPresetHolder.GetPresets();
			Dictionary<int, PresetEquipmentData> presetEquipments = equipmentPresetHolder.GetPresetEquipments(_characterId);
			for (int i = 0; i < equipmentPresetHolder.GetNumSlot(); i++)
			{
				// Slot numbers are one-based, while the GameObject names use the zero-based index.
				// With three slots, the panels are named "0", "1" and "2" for slots 1, 2 and 3.
				int num = i + 1;
				string text = string.Empty;
				if (presets.ContainsKey(num))
				{
					text = presets[num];
				}
				else
				{
					// A slot without a saved name gets the localized default name, formatted with
					// its slot number.
					text = string.Format(I18n.Instance.t("default_preset_name"), num.ToString());
				}
				// A slot with no saved equipment passes null, and the panel then shows empty
				// cells.
				PresetEquipmentData equipmentData = null;
				if (presetEquipments.ContainsKey(num))
				{
					equipmentData = presetEquipments[num];
				}
				GameObject gameObject = GameObject.Instantiate(this.panelBase);
				gameObject.transform.SetParent(this.content.transform, false);
				gameObject.name = i.ToString();
				CharacterEquipmentPresetsPanelUIView component = gameObject.GetComponent<CharacterEquipmentPresetsPanelUIView>();
				component.Initialize(_character, num, text, equipmentData, equipmentPresetHolder.GetLevelLimit(num), _onLongPress);
			}
			this.panelBase.SetActive(false);
		}
	}
}
