/*
 * Hosts the picker view for one guild setting parameter, 900x300 by default. SetContents builds
 * the view, gives it a close action, and then initializes it with the parameter type, the callback
 * that receives an int and a string, a starting number and the flag for showing a none choice.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Saga
{
    public class GuildSettingParamPopup : Popup
    {
        public static GuildSettingParamPopup Show(float _width = 900f, float _height = 300f)
        {
            GuildSettingParamPopup popup = Popup.Create(_width, _height, (GameObject _gameObject) => _gameObject.AddComponent<GuildSettingParamPopup>()) as GuildSettingParamPopup;
            return popup;
        }

        /// <summary>
        /// コンテンツのスクロー ビューにプレハブを置き換えます.
        /// </summary>
        /// <param name="_type">Type.</param>
        /// <param name="_action">Action.</param>
        /// <param name="_num">Number.</param>
        /// <param name="_showNone">notSetを呼び出す.</param>
        public void SetContents(GuildSettingParamUIView.TYPE _type, UnityAction<int, string> _action, int _num, bool _showNone=false)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("UI/Popup/GuildSettingParam"));
            go.transform.SetParent(contents.transform, false);
            GuildSettingParamUIView view = go.GetComponent<GuildSettingParamUIView>();
            // The close action is given before Initilize, so the view already has it during
            // initialization.
            view.SetHideAction(new UnityAction(() =>
                {
                    Hide();
                })
            );
            view.Initilize(_type, _action, _num, _showNone);
        }
    }
}
