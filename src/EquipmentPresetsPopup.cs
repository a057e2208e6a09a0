/*
 * Opens a popup listing equipment presets and reports the chosen slot number back to the caller
 * when it closes. Show creates the popup, and SetContents loads the list prefab asynchronously,
 * allowing renames only in the character list scene. Picking a slot records it and closes the
 * popup. Closing by any path after SetContents has stored the callback invokes it with the
 * recorded slot, which starts as the current one.
 */
using System;
using UnityEngine;

namespace Saga
{
    public class EquipmentPresetsPopup : Popup
    {
        private const string popupPrefabPath = "Additional/UI/Popup/EquipmentPresets";
        private Action<int> callback;
        private int currentSlotNum;
        private bool isGrandArenaParty = false;
        private int selectSlotNum;

        public static EquipmentPresetsPopup Show(Transform _parent, int _currentSlotNum, Action<int> _callback, string _detailText = "", string _alertDetailText = "")
        {
            var _popup = Create(843f, 640f, (_gameObject) => _gameObject.AddComponent<EquipmentPresetsPopup>()) as EquipmentPresetsPopup;

            _popup.SetContents(_currentSlotNum, _callback, _detailText, _alertDetailText);
            _popup.transform.SetParent(_parent, false);

            return _popup;
        }

        private void SetContents(int _currentSlotNum, Action<int> _callback, string _detailText, string _alertDetailText)
        {
            // When the prefab is missing, the popup closes before the callback is stored, so Hide
            // invokes no callback.
            if (!Singleton<ResourceManager>.Instance.IsExist(popupPrefabPath))
            {
                Hide();
                return;
            }
            callback = _callback;
            currentSlotNum = _currentSlotNum;
            selectSlotNum = currentSlotNum;
            Singleton<ResourceManager>.Instance.GetAssetBundle(popupPrefabPath, AssetType.COMMON, false, (_obj) =>
            {
                // The load finishes later, so by then the popup may be destroyed or the asset
                // unusable. In those cases nothing is built.
                if (this == null || contents == null || _obj == null || _obj as GameObject == null)
                {
                    return;
                }

                EquipmentPresetsPopupUIView _popupUIView = Instantiate(_obj as GameObject).GetComponent<EquipmentPresetsPopupUIView>();
                _popupUIView.transform.SetParent(contents.transform, false);
                bool _editable = SceneManager.Instance.CurrentScene == SceneManager.SceneId.CHARACTER_LIST;
                _popupUIView.Initialize(currentSlotNum, _editable, SlotSetter, _detailText, _alertDetailText);
                SetActivePopup(true);
            });
        }

        private void SlotSetter(int _slotNum)
        {
            selectSlotNum = _slotNum;
            Hide();
        }

        //  ポップアップ消す
        public override void Hide()
        {
            if (callback != null)
            {
                // Receives the picked slot, or the current slot if the popup closed without a
                // pick.
                callback(selectSlotNum);
            }
            base.Hide();
        }

    }
}
