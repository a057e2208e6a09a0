/*
 * Drives one slot panel in the equipment preset list. Initialize compares the player's level with
 * the slot's unlock level, styles the panel as locked or open, and allows renaming only on
 * unlocked slots when the caller permits editing. Renaming swaps the name label for an input
 * field. ChangeEquipmentPresetName then checks the typed text and asks the preset holder to store
 * it, keeping a loading overlay up until the holder answers. Tapping the panel passes its slot
 * number to the callback given at Initialize, unless the slot is locked or a rename is open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Saga
{
    public class EquipmentPresetsPanelUIView : MonoBehaviour
    {
        [SerializeField]
        private StyledText presetNameText;

        [SerializeField]
        private StyledText slotNumText;

        [SerializeField]
        private GameObject lockedUI;

        [SerializeField]
        private StyledText unlockLevelText;

        [SerializeField]
        private InputField inputPresetNameField;

        [SerializeField]
        private GameObject editButton;

        [SerializeField]
        private Image currentPresetEmphasizeImage;

        [SerializeField]
        private Image baseImage;

        [SerializeField]
        private Sprite lockedBaseSprite;

        [SerializeField]
        private Image presetIconImage;

        [SerializeField]
        private Material grayScale;

        [SerializeField]
        private RectTransform panelTransform;

        /// <summary>
        /// One-based slot number that the panel shows and passes to both the callback and the
        /// rename request.
        /// </summary>
        private int slotNum = 1;
        /// <summary>
        /// Last confirmed name. It is restored into the input field on cancel and compared with new
        /// input so an unchanged name sends no request.
        /// </summary>
        private string presetName = string.Empty;
        bool editable = false;
        bool editing = false;
        private Action<int> callback;
        /// <summary>
        /// Starts true, so a tap that arrives before Initialize has run is ignored.
        /// </summary>
        private bool islocked = true;

        public void Initialize(int _slotNum, int _currentSlot, string _slotName, int _limitLevel, bool _editable, Action<int> _callback)
        {
            slotNum = _slotNum;
            bool _emphasize = (_currentSlot == slotNum);
            callback = _callback;
            // The slot is locked while the player's level is below the limit. For example, level
            // 20 against a limit of 30 locks it, and level 30 unlocks it.
            islocked = (GameManager.GetPlayer().level < _limitLevel);
            //  UI
            slotNumText.text = slotNum.ToString();
            presetName = _slotName;
            presetNameText.text = presetName;
            currentPresetEmphasizeImage.enabled = _emphasize;
            lockedUI.SetActive(islocked);

            // Panels that are not editable have panelTransform collapsed to zero size at the local
            // origin.
            if (panelTransform != null && !_editable)
            {
                panelTransform.sizeDelta = Vector3.zero;
                panelTransform.localPosition = Vector3.zero;
            }

            // Locked slots are grayed out and never editable, whatever _editable says, and the
            // unlock text shows the required level.
            if (islocked)
            {
                unlockLevelText.text = string.Format(I18n.Instance.t("select_preset_popup_unlock_level"), _limitLevel);

                if (baseImage != null && lockedBaseSprite != null)
                {
                    baseImage.sprite = lockedBaseSprite;
                }
                if (presetIconImage != null && grayScale != null)
                {
                    presetIconImage.material = grayScale;
                }

                presetNameText.SetColor(StyledText.COLORS.STYLE_E);
                slotNumText.SetColor(StyledText.COLORS.STYLE_E);
                editable = false;
                editButton.SetActive(false);
                editing = false;
            }
            //  編集可能判定
            else
            {
                editable = _editable;
                editButton.SetActive(editable);
                editing = false;
            }
        }

        /// <summary>
        /// Opens the inline editor pre-filled with the confirmed name. It does nothing on locked or
        /// non-editable panels.
        /// </summary>
        public void EditEquipmentPresetName()
        {
            if (!editable) return;

            editing = true;
            inputPresetNameField.gameObject.SetActive(true);
            presetNameText.gameObject.SetActive(false);

            //  OnPointerClickを呼んで文字カーソルを出す
            inputPresetNameField.OnPointerClick(new PointerEventData(EventSystem.current));

            inputPresetNameField.text = presetName;
            SoundPlayer.Instance.PlayButtonOK();
        }
        /// <summary>
        /// Closes the editor and resets the field to the confirmed name, so any typed text is
        /// discarded.
        /// </summary>
        private void CancelEditEquipmentPresetName()
        {
            editing = false;
            inputPresetNameField.text = presetName;
            inputPresetNameField.gameObject.SetActive(false);
            presetNameText.gameObject.SetActive(true);
            SoundPlayer.Instance.PlayButtonCancel();
        }

        public void ChangeEquipmentPresetName()
        {
            if (!editable) return;
            // The typed text is read first, because CancelEditEquipmentPresetName below overwrites
            // the field with the old name.
            string _changedSlotName = inputPresetNameField.text;
            CancelEditEquipmentPresetName();

            // 文字数制限チェック
            var _holder = GameManager.Instance.equipmentPresetHolder;
            // Checks run in this order: the holder's length rule, then cancelled or empty input,
            // then an unchanged name. Each one stops without sending a request.
            if (!_holder.IsValidSlotNameLength(_changedSlotName))
            {
                MessageBox.Show(string.Format(I18n.Instance.t("error_invalid_preset_name_length", "error"), 
                    _holder.GetSlotNameLimitMin(),
                    _holder.GetSlotNameLimitMax()));
                return;
            }

            // 未入力
            if (inputPresetNameField.wasCanceled || _changedSlotName == string.Empty)
            {
                return;
            }

            // 変更なし
            if (presetName == _changedSlotName)
            {
                return;
            }

            LoadingManager.Instance.ShowLoading(1f);
            // ChangeSlotName returns whether a request was issued. The label and presetName change
            // only when the callback reports success, and they take the name the callback returns.
            bool _requested = _holder.ChangeSlotName(slotNum, _changedSlotName, (_success, _name) =>
            {
                if (_success)
                {
                    // 成功したら反映
                    presetName = _name;
                    presetNameText.text = _name;
                }
                LoadingManager.Instance.HideLoading();
            });
            // 発行できなかったらローディング消して終わり
            if (!_requested)
            {
                LoadingManager.Instance.HideLoading();
            }
        }

        public void OnClick()
        {
            // Taps are ignored on locked slots, while the rename editor is open, or when no
            // callback was given.
            if (islocked || editing || callback == null) return;
            SoundPlayer.Instance.PlayButtonOK();
            callback(slotNum);
        }
    }
}
