/*
 * Shows the characters equipped by one equipment preset as a row of icons. Initialize loads the
 * base image sprite and the icon prefab asynchronously, and IsInitialized reports when both
 * callbacks have run. Callers should wait for it before SetCharacterIcons, because no icons are
 * created without the prefab. SetCharacterIcons clears the row, sets the select number badge and
 * creates one icon per occupied slot. It hides any icon whose view is missing or rejects the card.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class EquippedCharactersUIView : MonoBehaviour
    {
        [SerializeField]
        StyledText selectNumber;
        [SerializeField]
        Transform trnScrollObject;
        [SerializeField]
        GameObject selectNumberIcon;
        [SerializeField]
        Image baseImage;

        const string equippedCharacterIconPrefabPath = "Additional/UI/Blacksmith/EquippedCharacterIcon";
        const string baseImagePath = "Additional/Images/EquipmentPreset/base_list";
        bool isBaseImageLoad = false;
        GameObject equippedCharacterIconPrefab = null;
        bool isIconPrefabLoad = false;

        public void Initialize()
        {
            isIconPrefabLoad = false;
            isBaseImageLoad = false;
            SetSelectNumberIcon();

            if (baseImage == null ||
                !ResourceManager.Instance.IsExist(baseImagePath) ||
                !ResourceManager.Instance.IsExist(equippedCharacterIconPrefabPath)
                )
            {
                // A missing base image or missing resources count as loaded, so IsInitialized does
                // not wait forever.
                isIconPrefabLoad = true;
                isBaseImageLoad = true;
                return;
            }

            // Hidden until the sprite arrives, and it stays hidden if the load returns no sprite.
            baseImage.enabled = false;

            ResourceManager.Instance.GetAssetBundle(baseImagePath, AssetType.SPRITE, false,
                (Object _obj) =>
                {
                    if (_obj != null && _obj as Sprite != null)
                    {
                        baseImage.sprite = _obj as Sprite;
                        baseImage.enabled = true;
                    }
                    
                    isBaseImageLoad = true;
                }
            );

            ResourceManager.Instance.GetAssetBundle(equippedCharacterIconPrefabPath, AssetType.COMMON, false,
                (Object _obj) =>
                {
                    if (_obj != null && _obj as GameObject != null)
                    {
                        equippedCharacterIconPrefab = _obj as GameObject;
                    }

                    isIconPrefabLoad = true;
                }
            );
        }

        public bool IsInitialized()
        {
            return isIconPrefabLoad &&
                isBaseImageLoad;
        }

        public void SetCharacterIcons(int _sequenceId)
        {
            SetCharacterIcons(_sequenceId, 0);
        }

        public void SetCharacterIcons(int _sequenceId, int _selectedNumber)
        {
            ResetCharacterIcons();
            SetSelectNumberIcon(_selectedNumber);

            EquipmentPresetHolder presetHolder = GameManager.Instance.equipmentPresetHolder;
            Dictionary<int, int> equippedCharacters = presetHolder.GetEquippedCharacters(_sequenceId);

            if (equippedCharacters.Count <= 0)
            {
                return;
            }

            // Without a loaded prefab no icons can be created, so the list stays cleared.
            if (equippedCharacterIconPrefab == null)
            {
                return;
            }


            // Slot keys are 1-based, checked for i + 1 with i from 0 to GetNumSlot() - 1. Slots
            // with no entry are skipped, so keys {1, 3} with 3 slots produce two icons.
            for (int i = 0; i < presetHolder.GetNumSlot(); i ++)
            {
                int slotIndex = i + 1;
                if (!equippedCharacters.ContainsKey(slotIndex))
                {
                    continue;
                }

                int cardId = equippedCharacters[slotIndex];

                GameObject icon = GameObject.Instantiate(equippedCharacterIconPrefab);
                icon.gameObject.transform.SetParent(trnScrollObject, false);

                EquippedCharacterIconUIView view = icon.GetComponent<EquippedCharacterIconUIView>();
                if (view == null)
                {
                    icon.SetActive(false);
                }
                else if(!view.SetIcon(slotIndex, cardId, 0.83f))
                {
                    icon.SetActive(false);
                }
            }
        }

        public void ResetCharacterIcons(bool _isSelectedEquipmentRemain = true)
        {
            if (trnScrollObject == null)
            {
                return;
            }

            // Destroy takes effect at the end of the frame, so the children stay in place while
            // this loop enumerates them.
            foreach (Transform tr in trnScrollObject)
            {
                Destroy(tr.gameObject);
            }

            // By default the select number stays; passing false also hides it.
            if (!_isSelectedEquipmentRemain)
            {
                SetSelectNumberIcon();
            }
        }

        void SetSelectNumberIcon(int _selectedNumber = 0)
        {
            if (selectNumberIcon == null || selectNumber == null)
            {
                return;
            }

            selectNumber.text = string.Empty;

            // 0 means no selection and hides the badge; any other value is shown as its number.
            if (_selectedNumber == 0)
            {
                selectNumberIcon.SetActive(false);
            }
            else
            {
                selectNumberIcon.SetActive(true);
                selectNumber.text = _selectedNumber.ToString();
            }
        }
    }
}
