/*
 * Provides a popup that saves, loads and deletes TestTowerBattle state as text files in six slots
 * under persistentDataPath. Awake clones a template slot six times, and Open rebuilds the
 * timestamps from the files on disk, clears the selection and refreshes the view. Choosing a slot
 * records selectingSlotId. The load, save and delete buttons ask for confirmation in a YES_NO
 * MessageBox, then do the file operation when the result is OK, and refresh. The timestamps list
 * is the shared state: an empty entry means the slot has no file, and UpdateView reads it to set
 * both the checkmarks and which buttons are enabled.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class TestTowerBattleSavePopup : MonoBehaviour
    {
        /// <summary>
        /// The slot id is formatted plus one, so slot 0 is stored as "tb_1.dat".
        /// </summary>
        private const string SAVE_FILE_NAME = "tb_{0}.dat";
        private const int MAX_SAVE_SLOT = 6;
        /// <summary>
        /// SaveData accepts this id outside the six visible slots; it writes "tb_99.dat" and leaves
        /// timestamps untouched.
        /// </summary>
        public const int HISTORY_SAVE_SLOT = 98;
        [SerializeField] private TestTowerBattle testBattle;
        [SerializeField] private Button loadButton;
        [SerializeField] private Button saveButton;
        [SerializeField] private Button deleteButton;

        /// <summary>
        /// The list index equals the slot id, from 0 to MAX_SAVE_SLOT - 1.
        /// </summary>
        private List<Transform> slotTransforms = new List<Transform>();
        /// <summary>
        /// This holds one formatted write time per slot, with an empty entry for no file. It must
        /// be filled by ResetAllData before UpdateView indexes it.
        /// </summary>
        private List<string> timestamps = new List<string>();
        /// <summary>
        /// A value of -1 means no slot is selected; UpdateView then disables all three buttons.
        /// </summary>
        private int selectingSlotId = -1;

        public void Open()
        {
            gameObject.SetActive(true);
            ResetAllData();
            selectingSlotId = -1;

            foreach (var tr in this.slotTransforms) {
                tr.Find("SelectFlame").gameObject.SetActive(false);
            }

            UpdateView();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void Awake()
        {
            // The hidden template is a child named "Slot" under Popup/SaveContents; each clone is
            // placed beside it and activated.
            var parent = transform.Find("Popup/SaveContents");
            var instanceOriginal = parent.Find("Slot");

            for (int i = 0; i < MAX_SAVE_SLOT; i++) {
                var newSlot = Instantiate(instanceOriginal);
                newSlot.SetParent(parent, false);
                newSlot.gameObject.SetActive(true);

                // A copy is made for each iteration, because a for-loop variable is shared by all
                // the lambdas and every slot would otherwise report 6.
                var id = i;
                newSlot.GetComponent<Button>().onClick.AddListener(() => this.OnSlotButton(id));
                var nameText = newSlot.Find("SlotText").gameObject;
                // Slot labels are 1-based, to match the file names and the confirmation messages.
                nameText.GetComponent<Text>().text = (i + 1).ToString();

                this.slotTransforms.Add(newSlot);
            }
        }

        public void OnCloneButton()
        {
            this.Hide();
            SoundPlayer.Instance.PlayButtonCancel();
        }

        public void OnSlotButton(int _slotId)
        {
            this.selectingSlotId = _slotId;
            foreach (var tr in this.slotTransforms) {
                tr.Find("SelectFlame").gameObject.SetActive(false);
            }
            this.slotTransforms[this.selectingSlotId].Find("SelectFlame").gameObject.SetActive(true);
            this.UpdateView();
        }

        public void OnLoadButton()
        {
            if (this.selectingSlotId < 0) return;
            // The callback reads selectingSlotId when the user answers, not when the dialog opens.
            MessageBox.Show(string.Format("スロット{0}を読み込みます。\nよろしいですか？", this.selectingSlotId + 1), (sender, result) =>
                {
                    if (result == MessageBoxConst.MsgBoxResult.OK) {
                        // On success, LoadData also hides the popup.
                        this.LoadData(this.selectingSlotId);
                        this.UpdateView();
                    }
                }, MessageBoxConst.MsgBoxButton.YES_NO);
        }

        public void OnSaveButton()
        {
            if (this.selectingSlotId < 0) return;
            MessageBox.Show(string.Format("スロット{0}に保存します。\nよろしいですか？", this.selectingSlotId + 1), (sender, result) =>
                {
                    if (result == MessageBoxConst.MsgBoxResult.OK) {
                        this.SaveData(this.selectingSlotId);
                        this.UpdateView();
                    }
                }, MessageBoxConst.MsgBoxButton.YES_NO);
        }

        public void OnDeleteButton()
        {
            if (this.selectingSlotId < 0) return;
            MessageBox.Show(string.Format("スロット{0}を削除します。\nよろしいですか？", this.selectingSlotId + 1), (sender, result) =>
                {
                    if (result == MessageBoxConst.MsgBoxResult.OK) {
                        this.DeleteData(this.selectingSlotId);
                        this.UpdateView();
                    }
                }, MessageBoxConst.MsgBoxButton.YES_NO);
        }

        private void ResetAllData()
        {
            this.timestamps.Clear();

            for (int i = 0; i < MAX_SAVE_SLOT; i++) {
                this.timestamps.Add(string.Empty);

                if (File.Exists(this.GetSaveFilePath(i))) {
                    // This uses the file's last write time, shown as "yyyy/MM/dd HH:mm"; slots
                    // with no file keep an empty entry.
                    this.timestamps[i] = File.GetLastWriteTime(this.GetSaveFilePath(i)).ToString("yyyy/MM/dd HH:mm");
                }
            }
        }

        public void LoadData(int _slotId)
        {
            // If the slot has no file, loading does nothing and the popup stays open.
            if (!File.Exists(this.GetSaveFilePath(_slotId))) return;

            this.testBattle.DeserializeSaveData(File.ReadAllText(this.GetSaveFilePath(_slotId)));

            this.Hide();
        }

        public void SaveData(int _slotId)
        {
            // This overwrites any existing file. _slotId must be 0 to 5 or HISTORY_SAVE_SLOT,
            // because other ids index past the six-entry timestamps list.
            File.WriteAllText(this.GetSaveFilePath(_slotId), this.testBattle.SerializeSaveData());

            if (_slotId != HISTORY_SAVE_SLOT) {
                this.timestamps[_slotId] = File.GetLastWriteTime(this.GetSaveFilePath(_slotId)).ToString("yyyy/MM/dd HH:mm");
            }
        }

        private void DeleteData(int _slotId)
        {
            if (!File.Exists(this.GetSaveFilePath(_slotId))) return;
            File.Delete(this.GetSaveFilePath(_slotId));
            // Clearing the entry removes the checkmark and date on the next UpdateView.
            this.timestamps[_slotId] = string.Empty;
        }

        private string GetSaveFilePath(int _slotId)
        {
            // Slot 2, for example, gives persistentDataPath combined with "tb_3.dat".
            return Path.Combine(Application.persistentDataPath, string.Format(SAVE_FILE_NAME, _slotId + 1));
        }

        private void UpdateView()
        {
            for (int i = 0; i < MAX_SAVE_SLOT; i++) {
                // An empty timestamp hides the checkmark and blanks the date for that slot.
                if (this.timestamps[i].Length == 0) {
                    this.slotTransforms[i].Find("Checkmark").gameObject.SetActive(false);
                    this.slotTransforms[i].Find("DateText").GetComponent<Text>().text = string.Empty;
                } else {
                    this.slotTransforms[i].Find("Checkmark").gameObject.SetActive(true);
                    this.slotTransforms[i].Find("DateText").GetComponent<Text>().text = this.timestamps[i];
                }
            }

            if (this.selectingSlotId == -1) {
                this.loadButton.interactable = false;
                this.saveButton.interactable = false;
                this.deleteButton.interactable = false;

            } else {
                // A filled slot enables all three buttons; an empty slot allows only save.
                if (this.timestamps[this.selectingSlotId].Length > 0) {
                    this.loadButton.interactable = true;
                    this.saveButton.interactable = true;
                    this.deleteButton.interactable = true;
                } else {
                    this.loadButton.interactable = false;
                    this.saveButton.interactable = true;
                    this.deleteButton.interactable = false;
                }
            }
        }
    }
}
