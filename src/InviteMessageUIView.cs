using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga
{
    /// <summary>
    /// Body of the guild invitation popup: shows whom the invitation goes to and lets the player
    /// write the message sent with it.
    /// </summary>
    public class InviteMessageUIView : MonoBehaviour
    {
        [SerializeField] private Text textName;
        [SerializeField] private InputField inputMessage;

        private UnityAction onCancelAction = null;
        private Action<string> onOKAction = null;

        public void Initialize(string _name)
        {
            textName.text = _name;
            inputMessage.text = string.Empty;
        }

        public void OnOk()
        {
            SoundPlayer.Instance.PlayButtonOK();
            if (onOKAction != null)
            {
                onOKAction.Invoke(inputMessage.text);
            }
            // The popup closes once the message has been handed over.
            if (onCancelAction != null)
            {
                onCancelAction.Invoke();
            }
        }

        public void OnCancel()
        {
            SoundPlayer.Instance.PlayButtonCancel();
            if (onCancelAction != null)
            {
                onCancelAction.Invoke();
            }
        }

        public void SetOnCancelAction(UnityAction _action)
        {
            onCancelAction = _action;
        }

        public void SetOnOKAction(Action<string> _action)
        {
            onOKAction = _action;
        }
    }
}
