/*
 * Builds one preset slot panel in a character's equipment-preset popup. Initialize compares the
 * player's level with the slot's unlock level. An unlocked slot fills a skin icon plus equipment
 * and accessory cells from the preset data. A locked slot shows the unlock level, a shorter height
 * and locked or grayscale visuals. The cells are created once per grade entry into two parallel
 * lists, and then the first maxSkillCycle of each list are switched on and filled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga.Characters
{
    /// <summary>
    /// A slot panel; the owning popup clones it once per preset slot and calls Initialize exactly
    /// once on each clone.
    /// </summary>
    public class CharacterEquipmentPresetsPanelUIView : MonoBehaviour
    {
        [SerializeField]
        private StyledText slotNumText;
        [SerializeField]
        private StyledText slotNameText;
        [SerializeField]
        private GameObject lockedUI;
        [SerializeField]
        private StyledText unlockLevelText;

        /// <summary>
        /// Preferred heights in layout units for a locked and an unlocked panel.
        /// </summary>
        private const int lockedPanelHeight = 100;
        private const int panelHeight = 165;

        [SerializeField]
        private SkinContent skinContent;
        [SerializeField]
        private RectTransform scrollContent;
        [SerializeField]
        private GameObject scrollContentPrefab;
        [SerializeField]
        private Image titleBaseImage;
        [SerializeField]
        private Image panelBaseImage;
        [SerializeField]
        private Sprite lockedTitleBaseSprite;
        [SerializeField]
        private Sprite lockedPanelBaseSprite;
        [SerializeField]
        private Image presetIconImage;
        [SerializeField]
        private Material grayScale;
        /// <summary>
        /// Parallel lists filled by CreateEquipmentCell: index i of each list is the equipment cell
        /// and the accessory cell for the same skill cycle.
        /// </summary>
        private List<EquipmentPresetCell> equipmentCells = new List<EquipmentPresetCell>();
        private List<EquipmentPresetCell> accessoryCells = new List<EquipmentPresetCell>();


        public void Initialize(Character _character, int _slotNum, string _slotName, PresetEquipmentData _equipmentData, int _limitlevel, Action<EquipmentIcon, Equipment> _onLongPress)
        {
            this.slotNumText.text = _slotNum.ToString();
            this.slotNameText.text = _slotName;
            // The slot is locked while the player's level is strictly below the limit, so a player
            // at exactly _limitlevel sees it unlocked.
            bool showLockedUI = GameManager.GetPlayer().level < _limitlevel;
            this.lockedUI.SetActive(showLockedUI);

            // パネルの高さ調整
            LayoutElement layout = this.GetComponent<LayoutElement>();

            if (!showLockedUI)
            {
                this.InstantiateEquipment(_character, _equipmentData, _onLongPress);
                layout.preferredHeight = panelHeight;
            }
            else
            {
                this.unlockLevelText.text = string.Format(I18n.Instance.t("select_preset_popup_unlock_level"), _limitlevel);
                layout.preferredHeight = lockedPanelHeight;

                // The locked sprites are swapped only when all four references are assigned, so a
                // prefab without them keeps its normal art.
                if (titleBaseImage != null && panelBaseImage != null && lockedTitleBaseSprite != null && lockedPanelBaseSprite != null)
                {
                    titleBaseImage.sprite = lockedTitleBaseSprite;
                    panelBaseImage.sprite = lockedPanelBaseSprite;
                }

                if(presetIconImage != null && grayScale != null)
                {
                    presetIconImage.material = grayScale;
                }
            }
        }

        private void InstantiateEquipment(Character _character, PresetEquipmentData _equipmentData, Action<EquipmentIcon, Equipment> _onLongPress)
        {
            // The skin slot gets the long-press callback but no other initial data; its content is
            // assigned below by SetUp.
            this.skinContent.Initialize(null, _onLongPress);
            // Creates one equipment cell and one accessory cell for every grade-to-colour entry,
            // so both lists end up the same length as that table, each cell initialised with its
            // grade.
            foreach (var item in CharacterConst.GRADE_TO_BORDER_COLOR)
            {
                int grade = item.Key;
                this.CreateEquipmentCell(1, grade, _onLongPress);
                this.CreateEquipmentCell(2, grade, _onLongPress);
            }
            // With no saved preset the skin slot shows the simple level icon at full scale;
            // otherwise it shows the stored skin equipment at 0.6 scale.
            if (_equipmentData == null)
            {
                this.skinContent.SetUp(null, null, false, EquipmentIcon.DefineParts.SIMPLE_LEVEL_ICON, 1.0f);
            }
            else
            {
                Equipment skinEquipment = GameManager.Instance.equipmentHolder.Get(_equipmentData.GetSkinEquipmentSequenceId());
                this.skinContent.SetUp(skinEquipment, null, false, EquipmentIcon.DefineParts.SIMPLE_ICON, 0.6f);
            }

            if (scrollContentPrefab == null)
            {
                return;
            }

            if (_equipmentData != null)
            {
                List<int> equipmentIdList = _equipmentData.GetEquipmentSequenceIds(1);
                List<int> accessoryIdList = _equipmentData.GetEquipmentSequenceIds(2);
                EquipmentHolder equipmentHolder = GameManager.Instance.equipmentHolder;

                // The cells are indexed by i, so maxSkillCycle must not exceed the number of grade
                // entries. Cells beyond maxSkillCycle are not touched here and keep the prefab's
                // active state.
                for (int i = 0; i < _character.maxSkillCycle; i++)
                {
                    Equipment equipment = null;
                    Equipment accessory = null;
                    // ID lists shorter than maxSkillCycle leave the remaining cells empty. For
                    // example, with maxSkillCycle 3 and one equipment ID, cell 0 shows that item
                    // and cells 1 and 2 get null.
                    if (i < equipmentIdList.Count)
                    {
                        equipment = equipmentHolder.Get(equipmentIdList[i]);
                    }
                    if (i < accessoryIdList.Count)
                    {
                        accessory = equipmentHolder.Get(accessoryIdList[i]);
                    }
                    equipmentCells[i].gameObject.SetActive(true);
                    accessoryCells[i].gameObject.SetActive(true);
                    equipmentCells[i].SetUp(equipment, _character);
                    accessoryCells[i].SetUp(accessory, _character);
                }
            }
            else
            {
                // Without preset data every visible cell is still activated and set up with null,
                // so it renders as an empty slot.
                for (int i = 0; i < _character.maxSkillCycle; i++)
                {
                    equipmentCells[i].gameObject.SetActive(true);
                    accessoryCells[i].gameObject.SetActive(true);
                    equipmentCells[i].SetUp(null, _character);
                    accessoryCells[i].SetUp(null, _character);
                }
            }
        }

        /// <summary>
        /// type 1 adds the cell to the equipment list and type 2 to the accessory list; any other
        /// value instantiates a cell that neither list tracks.
        /// </summary>
        private void CreateEquipmentCell(int type, int _grade, Action<EquipmentIcon, Equipment> _onLongPress)
        {
            var obj = GameObject.Instantiate(scrollContentPrefab) as GameObject;
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the scroll content.
            obj.transform.SetParent(this.scrollContent, false);
            EquipmentPresetCell cell = obj.GetComponent<EquipmentPresetCell>();
            cell.Initialize(_grade, _onLongPress);

            if (type == 1)
            {
                this.equipmentCells.Add(cell);
            }
            else if (type == 2)
            {
                this.accessoryCells.Add(cell);
            }
        }
    }
}
