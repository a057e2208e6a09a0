/*
 * Shows a popup listing equipped-character presets. Show creates the popup, fills it through
 * SetContents, then parents it. SetContents keeps only the valid entries, loads the view prefab
 * asynchronously and initializes the view with CallbackWrapper. An OK or Cancel from the view
 * therefore reaches the caller's callback and then hides the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class EquippedCharactersListPopup : Popup
    {
        const string popupPrefabPath = "Additional/UI/Blacksmith/EquippedCharactersListPopup";
        System.Action<bool> callback;

        public static EquippedCharactersListPopup Show(Transform _parent, List<long> _sequenceIds, System.Action<bool> _callback = null)
        {
            EquippedCharactersListPopup popup = Popup.Create(950, 600, (_gameObject) =>
            {
                return _gameObject.AddComponent<EquippedCharactersListPopup>();
            }, false) as EquippedCharactersListPopup;

            popup.SetContents(_sequenceIds, _callback);
            popup.transform.SetParent(_parent, false);
            return popup;
        }

        void SetContents(List<long> _sequenceIds, System.Action<bool> _callback)
        {
            if (!ResourceManager.Instance.IsExist(popupPrefabPath))
            {
                Hide();
                return;
            }

            callback = _callback;

            List<EquippedCharactersListData> listData = new List<EquippedCharactersListData>();
            for (int i = 0; i < _sequenceIds.Count; i++)
            {
                // Select numbers are 1-based input positions, so skipped invalid entries leave
                // gaps: if the second id is invalid, the list shows 1 and 3.
                EquippedCharactersListData data = new EquippedCharactersListData(i + 1, _sequenceIds[i].ToInt());
                if (data.isValid)
                {
                    listData.Add(data);
                }
            }

            ResourceManager.Instance.GetAssetBundle(popupPrefabPath, AssetType.COMMON, false, (_obj) =>
            {
                // Guards against a popup destroyed before the load finished and against a failed
                // or non-GameObject asset; SetActivePopup(true) is reached only once the view has
                // been created.
                if (this == null || contents == null || _obj == null || (_obj as GameObject) == null)
                {
                    return;
                }

                EquippedCharactersListPopupUIView view = GameObject.Instantiate(_obj as GameObject).GetComponent<EquippedCharactersListPopupUIView>();
                view.transform.SetParent(contents.transform, false);
                view.Initialize(listData, CallbackWrapper);
                SetActivePopup(true);
            });
        }

        public void PressHide()
        {
            SoundPlayer.Instance.PlayButtonCancel();
            Hide();
        }

        /// <summary>
        /// Runs the caller's callback, if any, and then always hides the popup.
        /// </summary>
        public void CallbackWrapper(bool _onOK = false)
        {
            if (callback != null)
            {
                callback(_onOK);
            }

            Hide();
        }
    }
}
