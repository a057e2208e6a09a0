/*
 * Popup for entering an invite message for a named target. SetContents builds the view, gives it
 * the name and wires its cancel to Hide. SetOnOKAction passes the caller's string callback
 * straight to the view.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga
{
    public class InviteMessagePopup : Popup
    {
        InviteMessageUIView view;

        public static InviteMessagePopup Show(float _width = 800f, float _height = 500f)
        {
            InviteMessagePopup popup = Popup.Create(_width, _height, (GameObject _gameObject) => _gameObject.AddComponent<InviteMessagePopup>()) as InviteMessagePopup;
            return popup;
        }

        public void SetContents(string _name)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("UI/Popup/InviteMessage"));
            go.transform.SetParent(contents.transform, false);
            view = go.GetComponent<InviteMessageUIView>();
            view.Initialize(_name);
            view.SetOnCancelAction(() =>
                {
                    Hide();
                });
        }

        /// <summary>
        /// Must be called after SetContents, because view is only assigned there.
        /// </summary>
        public void SetOnOKAction(Action<string> _action)
        {
            view.SetOnOKAction(_action);
        }

        public void Hide()
        {
            base.Hide();
        }
    }
}
