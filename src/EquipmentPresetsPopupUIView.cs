/*
 * Fills the preset popup body with optional detail and alert lines, then one panel per preset slot
 * cloned from a template. Each panel receives the slot's stored name or a localized default, and
 * its unlock level from the preset holder. It also receives the current slot for emphasis and the
 * callback that reports a pick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class EquipmentPresetsPopupUIView : MonoBehaviour
    {
        [SerializeField]
        private GameObject popupDetail;

        [SerializeField]
        private StyledText popupDetailText;

        [SerializeField]
        private GameObject popupAlertDetail;

        [SerializeField]
        private StyledText popupAlertDetailText;

        [SerializeField]
        private Transform content;

        [SerializeField]
        private GameObject panelBase;

        private int currentSlotNum;
        private bool editable;

        public void Initialize(int _currentSlotNum, bool _editable, Action<int> _callback, string _detailText, string _alertDetailText)
        {
            currentSlotNum = _currentSlotNum;
            editable = _editable;

            // Each text block is shown only when its string is non-empty and its text component
            // exists. The string passed in is a localization key, not display text.
            if (popupDetail != null)
            {
                if (_detailText != string.Empty && popupDetailText != null)
                {
                    popupDetail.SetActive(true);
                    popupDetailText.text = I18n.Instance.t(_detailText);
                }
                else
                {
                    popupDetail.SetActive(false);
                }
            }

            if (popupAlertDetail != null)
            {
                if (_alertDetailText != string.Empty && popupAlertDetailText != null)
                {
                    popupAlertDetail.SetActive(true);
                    popupAlertDetailText.text = I18n.Instance.t(_alertDetailText);
                }
                else
                {
                    popupAlertDetail.SetActive(false);
                }
            }

            CreatePanels(_callback);
        }

        private void CreatePanels(Action<int> _callback)
        {
            if (this == null || content == null || panelBase == null)
            {
                return;
            }

            var _holder = GameManager.Instance.equipmentPresetHolder;
            var _presets = _holder.GetPresets();
            // With no stored presets nothing is built, and the template keeps its inspector state.
            if (_presets == null || _presets.Count <= 0)
            {
                return;
            }

            // The template is activated so the clones start active, then deactivated after the
            // loop so only the clones show.
            panelBase.SetActive(true);
            for (int _i = 0; _i < _holder.GetNumSlot(); _i++)
            {
                // Slots are one-based, so loop index 0 is slot 1, while the clone's object name
                // keeps the zero-based index.
                int _slotNum = _i + 1;

                var _slotName = string.Empty;
                if (_presets.ContainsKey(_slotNum))
                {
                    _slotName = _presets[_slotNum];
                }
                else
                {
                    // A slot with no stored name gets the localized default with its number filled
                    // in; slot 3, for example, is formatted with "3".
                    _slotName = string.Format(I18n.Instance.t("default_preset_name"), _slotNum.ToString());
                }

                // アンロック状況取得
                var _limitLevel = _holder.GetLevelLimit(_slotNum);

                var _panelObj = Instantiate(panelBase);
                _panelObj.transform.SetParent(content.transform, false);
                _panelObj.name = _i.ToString();
                EquipmentPresetsPanelUIView _panelUIView = _panelObj.GetComponent<EquipmentPresetsPanelUIView>();
                _panelUIView.Initialize(_slotNum, currentSlotNum, _slotName, _limitLevel, editable, _callback);
            }

            panelBase.SetActive(false);
        }
    }
}
