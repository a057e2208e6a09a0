/*
 * Builds the equipment column of a character view. Initialize creates one gear cell and one
 * accessory cell under the scroll content for each unlocked grade slot, and binds each cell to the
 * character's item at that slot index. A long press on a cell hides the surrounding popup and
 * opens an equipment detail popup under the topmost UI parent; the detail popup's callback shows
 * the surrounding popup again. Initialize hides the preset label, and SetPreset can reveal it
 * afterwards.
 */
using System.Collections.Generic;
using Saga.Characters;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class CharacterEquipmentUIView : MonoBehaviour
    {
        [SerializeField]
        private RectTransform scrollContent;
        [SerializeField]
        private GameObject scrollContentPrefab;
        [SerializeField]
        private GameObject presetName;
        [SerializeField]
        private StyledText presetNameText;
        [SerializeField]
        private StyledText presetNumText;

        /// <summary>
        /// Set by Initialize before any cell is created, and read later by InstantiateEquipment and
        /// the long press handler.
        /// </summary>
        Character characterInfo;
        System.Collections.Generic.List<EquipmentCell> equipmentCells = new System.Collections.Generic.List<EquipmentCell>();
        System.Collections.Generic.List<EquipmentCell> accessoryCells = new System.Collections.Generic.List<EquipmentCell>();
        GameObject popupGameObject = null;

        public void Initialize(Character _character, GameObject _popup)
        {
            characterInfo = _character;
            popupGameObject = _popup;

            // count is both the number of slots made so far and the slot index passed to GetGear
            // and GetAccessory. It only advances when an entry passes the check, so indexes run 0,
            // 1, 2 without gaps. For example, with maxSkillCycle 2 and a grade that meets every
            // key, the cells are gear 0, accessory 0, gear 1, accessory 1, and later entries are
            // skipped.
            int count = 0;
            foreach (var data in CharacterConst.GRADE_TO_BORDER_COLOR)
            {
                if (count < characterInfo.maxSkillCycle && _character.grade >= data.Key)
                {
                    InstantiateEquipment(1, data.Key, data.Value, count);
                    InstantiateEquipment(2, data.Key, data.Value, count);
                    count += 1;
                }
            }

            if (presetName != null)
            {
                presetName.SetActive(false);
            }
        }

        public void SetPreset(int _presetSlotNum, string _presetSlotName)
        {
            // The label is shown only when all three references are set and the preset holder has
            // a preset under this slot number; otherwise it stays hidden as Initialize left it.
            if (presetNumText != null && presetNameText != null && presetName != null && GameManager.Instance.equipmentPresetHolder.GetPresets().ContainsKey(_presetSlotNum))
            {
                presetNumText.text = _presetSlotNum.ToString();
                presetNameText.text = _presetSlotName;
                presetName.SetActive(true);
            }
        }

        private void InstantiateEquipment(int _type, int _releaseGrade, CharacterConst.GradeBorderColor _border, int _index)
        {
            GameObject soruceGameObject = (GameObject)Instantiate(scrollContentPrefab);
            // SetParent with false keeps the prefab's local layout instead of its world position,
            // and the scroll content is moved back to its origin after each new cell.
            soruceGameObject.transform.SetParent(scrollContent, false);
            scrollContent.anchoredPosition = new Vector2(0f, 0f);

            EquipmentCell cell = soruceGameObject.GetComponent<EquipmentCell>();
            cell.Initialize(_type, _releaseGrade, _border, ClickEquipmentIcon, LongPressEquipmentIcon);

            Equipment equipment;
            // The type is read back from the cell after Initialize: 1 binds gear and 2 binds an
            // accessory, while any other value leaves the cell as the prefab made it.
            if (cell.type == 1)
            {
                equipmentCells.Add(cell);
                equipment = characterInfo.GetGear(_index);
                cell.SetUp(equipment, characterInfo, true);
                cell.gameObject.SetActive(true);
            }
            else if (cell.type == 2)
            {
                accessoryCells.Add(cell);
                equipment = characterInfo.GetAccessory(_index);
                cell.SetUp(equipment, characterInfo, true);
                cell.gameObject.SetActive(true);
            }
        }

        private void ClickEquipmentIcon(int _equipmentType, int _equipmentIndex)
        {
        }

        /// <summary>
        /// 長押しで装備詳細を表示する
        /// </summary>
        private void LongPressEquipmentIcon(EquipmentIcon _icon, Equipment _equipment)
        {
            if (_equipment == null) { return; }

            if (popupGameObject != null)
            {
                popupGameObject.gameObject.SetActive(false);
            }

            // 装備詳細生成
            EquipmentRequester equipmentRequester = new EquipmentRequester();
            EquipmentDetailPopup equipmentDetailPopup = EquipmentDetailPopup.Show(() => {
                if (popupGameObject != null)
                {
                    popupGameObject.gameObject.SetActive(true);
                }
            });
            // True when the character belongs to a different player than the current one.
            bool detailButton = characterInfo.ownerPlayerId != GameManager.GetPlayer().playerId;
            equipmentDetailPopup.SetContents(_equipment, equipmentRequester, detailButton, true);
            // Walks up from this object's parent to the topmost ancestor; UIRoot is looked up only
            // when this object has no parent at all.
            Transform canvas = this.gameObject.transform.parent;
            while (canvas != null && canvas.parent != null)
            {
                canvas = canvas.parent;
            }
            if (canvas == null)
            {
                canvas = GameObject.Find("UIRoot").transform;
            }
            equipmentDetailPopup.gameObject.transform.SetParent(canvas, false);
        }

    }
}
