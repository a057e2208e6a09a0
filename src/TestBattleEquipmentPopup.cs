/*
 * Shows a picker of equipment buttons split into a gear panel and an accessory panel, built once
 * in Awake from the "equipment" localization keys. Open chooses which panel is visible. Clicking
 * an item passes its id to onClickCallback and then closes the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    class TestBattleEquipmentPopup : MonoBehaviour
    {
        [SerializeField] Transform gearsTransform;
        [SerializeField] Transform accessoriesTransform;
        /// <summary>
        /// Ids below this value go to the gear list; all others go to the accessory list.
        /// </summary>
        const int ACCESSORY_BORDER_ID = 520000;

        /// <summary>
        /// Must be set before a click for anything to happen; while it is null, a click neither
        /// reports the id nor hides the popup.
        /// </summary>
        public Action<int> onClickCallback;

        // =========================================================================
        // public
        // =========================================================================
        /**
         * 開く
         */
        public void Open(TestBattle.EquipmentType _equipmentType)
        {
            gameObject.SetActive(true);
            // Any other EquipmentType value leaves both panels as they were.
            if(_equipmentType == TestBattle.EquipmentType.GEAR)
            {
                gearsTransform.gameObject.SetActive(true);
                accessoriesTransform.gameObject.SetActive(false);
            }
            else if(_equipmentType == TestBattle.EquipmentType.ACCESSORY)
            {
                gearsTransform.gameObject.SetActive(false);
                accessoriesTransform.gameObject.SetActive(true);
            }
        }

        /**
         * 隠す
         */
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        // ボタン(クローン)
        public void OnCloneButton()
        {
            Hide();
            SoundPlayer.Instance.PlayButtonCancel();
        }
        
        // Use this for initialization
        void Awake()
        {
            foreach (var key in I18n.Instance.Keys("equipment"))
            {
                // Keys with no "name_" anywhere in them are skipped. The rest of the key, with
                // "name_" removed, is read as the id, for example name_100 gives 100.
                if(key.IndexOf("name_") == -1)
                {
                    continue;
                }
                var equipmentId = key.Replace("name_", string.Empty).ToInt();
                Transform content = null;
                Transform original = null;
                if(equipmentId < ACCESSORY_BORDER_ID)
                {
                    content = gearsTransform.Find("GearContents");
                    original = gearsTransform.Find("GearContents/Gear");
                }
                else
                {
                    content = accessoriesTransform.Find("AccessoryContents");
                    original = accessoriesTransform.Find("AccessoryContents/Accessory");
                }
                // Clones the template row; SetParent with false keeps the clone's local layout
                // under the content panel.
                var obj = UnityEngine.Object.Instantiate(original);
                obj.SetParent(content, false);
                obj.gameObject.SetActive(true);
                obj.Find("Image/Image").GetComponent<Image>().sprite = Singleton<ResourceManager>.Instance.FetchItemIcon(equipmentId);
                // The label is the localized name, a line break, then the numeric id.
                obj.Find("Text").GetComponent<Text>().text = I18n.Instance.t(key, "equipment") + "\n" + equipmentId;
                // equipmentId is declared inside the loop, so each listener captures its own id.
                obj.Find("Image").GetComponent<Button>().onClick.AddListener(() =>
                {
                    if(onClickCallback != null)
                    {
                        onClickCallback(equipmentId);
                        
                        Hide();
                        SoundPlayer.Instance.PlayButtonOK();
                    }
                 });
            }
        }
    }
}
