/*
 * Manages six save slots for the test battle setup. Each slot is a file named tb_N.dat under
 * Application.persistentDataPath, where N is the slot index plus one. Awake clones a template slot
 * row once per slot. Open rescans which files exist and caches their last-write times as strings
 * in timestamps; UpdateView uses that cache to mark filled slots and to enable the load, save and
 * delete buttons. Choosing a slot sets selectingSlotId. Each action then asks for YES/NO
 * confirmation, reads, writes or deletes the file, and refreshes the view. Turning the setup into
 * text and back is left to the linked TestBattle.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class TestBattleSavePopup : MonoBehaviour
    {
        /// <summary>
        /// The slot index plus one fills {0}, so slot 0 is stored as tb_1.dat.
        /// </summary>
        const string SAVE_FILE_NAME = "tb_{0}.dat";

        const int MAX_SAVE_SLOT = 6;

        /// <summary>
        /// A slot index beyond the six shown ones, giving the file tb_99.dat. SaveData skips its
        /// timestamp update because timestamps holds only six entries.
        /// </summary>
        public const int HISTORY_SAVE_SLOT = 98;

        [SerializeField] TestBattle testBattle;

        [SerializeField] Button loadButton;
        [SerializeField] Button saveButton;
        [SerializeField] Button deleteButton;

        /// <summary>
        /// Slot rows in slot-id order, filled once in Awake; a list index is the slot id passed to
        /// OnSlotButton.
        /// </summary>
        List<Transform> slotTransforms = new List<Transform>();
        /// <summary>
        /// One entry per slot, where the empty string means no file. Only ResetAllData, SaveData
        /// and DeleteData change it, and UpdateView reads it.
        /// </summary>
        List<string> timestamps = new List<string>();

        /// <summary>
        /// -1 means no slot is selected; the button handlers return early and UpdateView disables
        /// all three buttons.
        /// </summary>
        int selectingSlotId = -1;
        
        public void Open()
        {
			gameObject.SetActive(true);

            // Rereads the disk on every open, so the timestamps match the files even if they
            // changed while the popup was hidden.
            ResetAllData();
            selectingSlotId = -1;

            foreach (var slotTransform in slotTransforms)
            {
                slotTransform.Find("SelectFlame").gameObject.SetActive(false);
            }

            UpdateView();
        }

        public void Hide()
        {
			gameObject.SetActive(false);
        }

        /// <summary>
        /// Clones the "Slot" template under "Popup/SaveContents" once per slot; the template itself
        /// is not changed here.
        /// </summary>
        void Awake()
        {
            var slotsTransform = transform.Find("Popup/SaveContents");
            var slotTransform = slotsTransform.Find("Slot");
            for (int i = 0; i < MAX_SAVE_SLOT; i++)
            {
                var t = Instantiate(slotTransform);
                t.SetParent(slotsTransform, false);
                t.gameObject.SetActive(true);
                // Copies the loop index so that each listener captures its own slot id. A lambda
                // that captured i would read the final value, 6, for every button.
                var slotId = i;
                t.GetComponent<Button>().onClick.AddListener(() => OnSlotButton(slotId));
                var textObject = t.Find("SlotText").gameObject;
                // The label is one-based, matching the file number and the confirmation messages.
                textObject.GetComponent<Text>().text = (i + 1).ToString();
                slotTransforms.Add(t);
            }
        }

        public void OnCloneButton()
        {
            this.Hide();

            SoundPlayer.Instance.PlayButtonCancel();
        }

        public void OnSlotButton(int _slotId)
        {
            selectingSlotId = _slotId;

            foreach (var slotTransform in slotTransforms)
            {
                slotTransform.Find("SelectFlame").gameObject.SetActive(false);
            }

            // Highlights only the chosen row; _slotId must be within 0 to 5 because it indexes
            // slotTransforms directly.
            slotTransforms[selectingSlotId].Find("SelectFlame").gameObject.SetActive(true);

            UpdateView();
        }

        public void OnLoadButton()
        {
            if (selectingSlotId < 0) return;

            // The callback reads selectingSlotId when YES is pressed, not when the dialog opens.
            MessageBox.Show(string.Format("スロット{0}を読み込みます。\nよろしいですか？", selectingSlotId + 1), (sender, result) => 
            {
                if (result == MessageBoxConst.MsgBoxResult.YES)
                {
                    // LoadData hides the popup only when the file exists; UpdateView then runs
                    // either way.
                    LoadData(selectingSlotId);

                    UpdateView();
                }
            }, MessageBoxConst.MsgBoxButton.YES_NO);
        }

        public void OnSaveButton()
        {
            if (selectingSlotId < 0) return;

            MessageBox.Show(string.Format("スロット{0}に保存します。\nよろしいですか？", selectingSlotId + 1), (sender, result) =>
            {
                if (result == MessageBoxConst.MsgBoxResult.YES)
                {
                    SaveData(selectingSlotId);

                    UpdateView();
                }
            }, MessageBoxConst.MsgBoxButton.YES_NO);
        }

        public void OnDeleteButton()
        {
            if (selectingSlotId < 0) return;

            MessageBox.Show(string.Format("スロット{0}を削除します。\nよろしいですか？", selectingSlotId + 1), (sender, result) =>
            {
                if (result == MessageBoxConst.MsgBoxResult.YES)
                {
                    DeleteData(selectingSlotId);

                    UpdateView();
                }
            }, MessageBoxConst.MsgBoxButton.YES_NO);
        }

        void ResetAllData()
        {
            // Rebuilds the list from scratch so that it always has exactly MAX_SAVE_SLOT entries
            // before they are indexed below.
            timestamps.Clear();
            for (int i = 0; i < MAX_SAVE_SLOT; i++)
            {
                timestamps.Add(string.Empty);
                if (File.Exists(GetSaveFilePath(i)))
                {
                    // Time of the last write to the file, in local time, formatted for the slot's
                    // date label.
                    timestamps[i] = File.GetLastWriteTime(GetSaveFilePath(i)).ToString("yyyy/MM/dd HH:mm");
                }
            }
        }

        public void LoadData(int _slotId)
        {
            // A missing file is ignored, and the popup stays open.
            if (!File.Exists(GetSaveFilePath(_slotId))) return;

            // Passes the file's whole text to TestBattle to restore, then closes the popup.
            testBattle.DeserializeSaveData(File.ReadAllText(GetSaveFilePath(_slotId)));
            this.Hide();
        }

        public void SaveData(int _slotId)
        {
            // WriteAllText creates the file or overwrites it completely.
            File.WriteAllText(GetSaveFilePath(_slotId), testBattle.SerializeSaveData());
            if (_slotId != HISTORY_SAVE_SLOT)
            {
                timestamps[_slotId] = File.GetLastWriteTime(GetSaveFilePath(_slotId)).ToString("yyyy/MM/dd HH:mm");
            }
        }

        void DeleteData(int _slotId)
        {
            if (!File.Exists(GetSaveFilePath(_slotId))) return;

            File.Delete(GetSaveFilePath(_slotId));
            // Clears the cache entry so that UpdateView shows the slot as empty and disables load
            // and delete for it.
            timestamps[_slotId] = string.Empty;
        }

        string GetSaveFilePath(int _slotId)
        {
            return Path.Combine(Application.persistentDataPath, string.Format(SAVE_FILE_NAME, _slotId + 1));
        }

        void UpdateView()
        {
            for (int i = 0; i < MAX_SAVE_SLOT; i++)
            {
                // An empty timestamp marks an empty slot: the checkmark is hidden and the date is
                // cleared.
                if (timestamps[i].Length == 0)
                {
                    slotTransforms[i].Find("Checkmark").gameObject.SetActive(false);
                    slotTransforms[i].Find("DateText").GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    slotTransforms[i].Find("Checkmark").gameObject.SetActive(true);
                    slotTransforms[i].Find("DateText").GetComponent<Text>().text = timestamps[i];
                }
            }

            if (selectingSlotId == -1)
            {
                loadButton.interactable = false;
                saveButton.interactable = false;
                deleteButton.interactable = false;
            }
            else
            {
                // On a filled slot all actions are allowed; on an empty slot only save is allowed.
                if (timestamps[selectingSlotId].Length > 0)
                {
                    loadButton.interactable = true;
                    saveButton.interactable = true;
                    deleteButton.interactable = true;
                }
                else
                {
                    loadButton.interactable = false;
                    saveButton.interactable = true;
                    deleteButton.interactable = false;
                }
            }

        }
    }
}
