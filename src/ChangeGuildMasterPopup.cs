/*
 * Creates a popup and fills it with a guild-master-change view loaded from a resource prefab. The
 * view gets the popup's Hide as its hide action. SetOnOKAction forwards to that view, so it works
 * only after SetContents has run, which Show does.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class ChangeGuildMasterPopup : Popup
    {
        private ChangeGuildMasterUIView view;

        public static ChangeGuildMasterPopup Show(float _width = 600, float _height = 350)
        {
            // The factory adds this component to the popup's game object, so the cast returns the
            // new instance.
            ChangeGuildMasterPopup popup = Popup.Create(_width, _height, (_gameObject) => { return _gameObject.AddComponent<ChangeGuildMasterPopup>(); }, false) as ChangeGuildMasterPopup;
            popup.SetContents();
            return popup;
        }

        public void SetContents()
        {
            var go = Instantiate<GameObject>(Resources.Load<GameObject>("UI/Popup/ChangeGuildMaster"));
            // Passing false keeps the prefab's local layout rather than its world position.
            go.transform.SetParent(this.contents.transform, false);

            //画面部品の初期化
            view = go.GetComponent<ChangeGuildMasterUIView>();
            view.Initialize();
            view.SetHideAction(Hide);
        }

        public void SetOnOKAction(UnityEngine.Events.UnityAction _action)
        {
            view.SetOnOKAction(_action);
        }
    }
}
