using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    /// <summary>
    /// Popup for the reward of completing every sub mission of a scenario map: shows the reward's
    /// icon, and calls the callback given to Show once it is closed.
    /// </summary>
    public class ScenarioRewardComplete : Popup
    {
        //------------------------------
        // フィールド
        //------------------------------
        private const string PREFAB_PATH = "Additional/ScenarioQuest/ScenarioRewardComplete";

        private Action onEnd;

        //------------------------------
        // メソッド
        //------------------------------

        /// <summary>
        /// ポップアップを表示
        /// </summary>
        public static ScenarioRewardComplete Show(int _difficulty, int _id, int _type, int _amount, int _star, int _equipmentType, Dictionary<string, Sprite> _atlas, Action _onEnd)
        {
            ScenarioRewardComplete _popup = Popup.Create(450f, 400f, (GameObject _gameObject) =>
            {
                return _gameObject.AddComponent<ScenarioRewardComplete>();
            }) as ScenarioRewardComplete;

            _popup.onEnd = _onEnd;
            _popup.SetContents(_id, _type, _amount);

            return _popup;
        }

        /// <summary>
        /// The reward's icon goes into the prefab's "Icon" child; without the prefab only the icon
        /// is shown.
        /// </summary>
        private void SetContents(int _id, int _type, int _amount)
        {
            ItemIcon _icon = ItemHelper.CreateIcon(_type, _id, _amount, ItemIcon.DefineParts.AMOUNT_FRAME);
            if (!ResourceManager.Instance.IsExist(PREFAB_PATH))
            {
                if (_icon != null)
                {
                    _icon.transform.SetParent(contents.transform, false);
                }
                return;
            }

            ResourceManager.Instance.GetAssetBundle(PREFAB_PATH, AssetType.COMMON, false, (_ab) =>
            {
                if (this == null || contents == null)
                {
                    return;
                }

                GameObject _go = GameObject.Instantiate<GameObject>(ResourceManager.Instance.Fetch(PREFAB_PATH) as GameObject);
                if (_go == null)
                {
                    return;
                }
                _go.transform.SetParent(contents.transform, false);
                Transform _iconRoot = _go.transform.Find("Icon");
                if (_icon != null)
                {
                    _icon.transform.SetParent(_iconRoot != null ? _iconRoot : _go.transform, false);
                }
            });
        }

        /// <summary>
        /// Closing by the button or the back key both end the popup.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            if (onEnd != null)
            {
                Action _onEnd = onEnd;
                onEnd = null;
                _onEnd();
            }
        }
    }
}
