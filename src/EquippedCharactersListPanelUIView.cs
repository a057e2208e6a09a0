/*
 * Builds a panel for one equipment item: an icon for the item, plus a character icon cloned from a
 * template for each preset slot where a character wears it. Slots run from 1 to the preset
 * holder's slot count, and entries that fail to build are hidden rather than destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

using Saga;

namespace Saga
{
    public class EquippedCharactersListPanelUIView : MonoBehaviour
    {
        [SerializeField] Transform equipmentIconEmitter;
        [SerializeField] Transform content;
        [SerializeField] GameObject equippedCharacterIconBase;

        /// <summary>
        /// UI初期化
        /// </summary>
        /// <param name="_data">ステータス表示データ</param>
        public void Initialize(EquippedCharactersListData _data)
        {
            // If any serialized reference is missing, nothing is built.
            if (equipmentIconEmitter == null || content == null || equippedCharacterIconBase == null)
            {
                return;
            }
            // アイコン生成
            Equipment equipment = GameManager.Instance.equipmentHolder.Get(_data.sequenceId.ToLong());
            EquipmentIcon icon = EquipmentHelper.CreateIcon(equipment,
                                                            (EquipmentIcon.DefineParts.RARITY | 
                                                             EquipmentIcon.DefineParts.BACKGROUND |
                                                             EquipmentIcon.DefineParts.ENHANCE_NUM | 
                                                             EquipmentIcon.DefineParts.TYPE |
                                                             EquipmentIcon.DefineParts.DESCRIPTION_LABEL));
            icon.gameObject.transform.SetParent(equipmentIconEmitter, false);
            // The item icon is drawn at 80 percent size and shows the data's selection number.
            icon.ChangeScale(0.80f);
            icon.ShowSelectIcon(_data.selectNum);

            // The template is active only during the loop so its clones start active.
            equippedCharacterIconBase.SetActive(true);
            for (int i = 0; i < GameManager.Instance.equipmentPresetHolder.GetNumSlot(); i++)
            {
                // 送られてくるデータはslot1～slot5で送られてくるので1を足す
                int slot = i + 1;

                // Slots with no entry in the data get no icon.
                if (!_data.equippedCharacters.ContainsKey(slot))
                {
                    continue;
                }

                int characterId = _data.equippedCharacters[slot];

                GameObject go = GameObject.Instantiate(equippedCharacterIconBase);
                go.gameObject.transform.SetParent(content, false);
                EquippedCharacterIconUIView uiView = go.GetComponent<EquippedCharacterIconUIView>();
                if (uiView == null)
                {
                    go.SetActive(false);
                    continue;
                }

                // A clone whose view lacks its references or cannot find its character stays under
                // content but is hidden.
                if (!uiView.SetIcon(slot, characterId, 1.0f))
                {
                    go.SetActive(false);
                    continue;
                }
            }
            equippedCharacterIconBase.SetActive(false);
        }
    }
}
