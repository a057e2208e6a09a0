/*
 * Shows a pick list of equipment icons and reports which one the user tapped. Awake builds one
 * entry for each key in the I18n "equipment" table that contains "name_". The rest of the key is
 * the id, and the entry is a clone of a gear or accessory template placed under its contents node.
 * Open shows only the group for the requested type, and a tap passes the id to onClickCallback and
 * closes the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga {

    internal class TestTowerBattleEquipmentPopup : MonoBehaviour {
        /// <summary>
        /// Ids below 520000 go to the gear list; ids of 520000 and above go to the accessory list.
        /// </summary>
        private const int ACCESSORY_BORDER_ID = 520000;

        [SerializeField]
        private Transform gearsTransform = null;

        [SerializeField]
        private Transform accessoriesTransform = null;

        /// <summary>
        /// 装備アイコンをタップ時のコールバック
        /// </summary>
        public Action<int> onClickCallback;

        /// <summary>
        /// ポップアップ画面を開く
        /// </summary>
        /// <param name="_equipmentType">装備タイプ</param>
        public void Open(TestTowerBattle.EquipmentType _equipmentType)
        {
            gameObject.SetActive(true);

            // Types other than GEAR and ACCESSORY leave both groups as they were.
            if (_equipmentType == TestTowerBattle.EquipmentType.GEAR) {
                gearsTransform.gameObject.SetActive(true);
                accessoriesTransform.gameObject.SetActive(false);
            } else if (_equipmentType == TestTowerBattle.EquipmentType.ACCESSORY) {
                gearsTransform.gameObject.SetActive(false);
                accessoriesTransform.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// ポップアップ画面を閉じる
        /// </summary>
        public void Hide() {
            gameObject.SetActive(false);
        }

        private void Awake() {
            foreach (string key in I18n.Instance.Keys("equipment")) {
                if (key.IndexOf("name_") == -1) continue;

                // For example, a key of name_510010 yields id 510010, which goes under
                // GearContents. Its label shows the translated name with the id on a second line.
                int equipmentId = key.Replace("name_", String.Empty).ToInt();

                Transform parent = null;
                Transform template = null;

                // 装備ID別の格納先決定
                if (equipmentId < ACCESSORY_BORDER_ID) {
                    parent = gearsTransform.Find("GearContents");
                    template = gearsTransform.Find("GearContents/Gear");
                } else {
                    parent = accessoriesTransform.Find("AccessoryContents");
                    template = accessoriesTransform.Find("AccessoryContents/Accessory");
                }

                // 生成+格納
                Transform clone = Instantiate(template);
                clone.SetParent(parent, false);

                // プロパティ設定
                clone.gameObject.SetActive(true);
                clone.Find("Image/Image").GetComponent<Image>().sprite = ResourceManager.Instance.FetchItemIcon(equipmentId);
                clone.Find("Text").GetComponent<Text>().text = I18n.Instance.t(key, "equipment") + "\n" + equipmentId;

                // ボタンのクリック
                int captureId = equipmentId;
                // Each listener reports the id of its own entry. If no callback is set, a tap does
                // nothing: the popup stays open and no sound plays.
                clone.Find("Image").GetComponent<Button>().onClick.AddListener (() => {
                    if (onClickCallback != null) {
                        onClickCallback(captureId);
                        Hide();
                        SoundPlayer.Instance.PlayButtonOK();
                    }
                });
            }
        }

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        public void OnCloneButton() {
            Hide();
            SoundPlayer.Instance.PlayButtonCancel();
        }

    }
}
