/*
 * Shows a confirmation about passing the guild master role to the player, with a tick box that
 * stores today's date under an encrypted preference key while ticked and deletes that key while
 * unticked. The owner supplies the hide and OK callbacks through the two setters. OK runs its
 * callback and then hides, while close only hides.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class ChangeGuildMasterUIView : MonoBehaviour
    {
        [SerializeField] private Text textBody;
        [SerializeField] private GameObject goCheck;

        private UnityEngine.Events.UnityAction hideAction = null;
        private UnityEngine.Events.UnityAction onOKAction = null;
        private bool check = false;

        public void Initialize()
        {
            textBody.text = string.Format(I18n.Instance.t("confirm_change_guild_master_to_you", "guild"), 14);
            // The check mark starts hidden and the stored flag is deleted, so every opening starts
            // unticked and matches the preference.
            goCheck.SetActive(false);
            EncryptedPlayerPrefs.DeleteKey("change_master_popup_flag");
        }

        public void OnCheck()
        {
            SoundPlayer.Instance.PlayButtonOK();
            // Toggles the tick, so the key holds DateTime.Today.ToString() only while the box is
            // ticked.
            check = !check;
            goCheck.SetActive(check);

            if (check)
            {
                EncryptedPlayerPrefs.SetString("change_master_popup_flag", System.DateTime.Today.ToString());
            }
            else
            {
                EncryptedPlayerPrefs.DeleteKey("change_master_popup_flag");
            }
        }

        public void OnOk()
        {
            SoundPlayer.Instance.PlayButtonOK();
            if (onOKAction != null)
            {
                onOKAction.Invoke();
            }
            Hide();
        }

        public void OnClose()
        {
            SoundPlayer.Instance.PlayButtonCancel();
            Hide();
        }

        public void Hide()
        {
            // Does nothing when no hide callback was set, so OK and close then leave the view
            // showing.
            if(hideAction != null)
            {
                hideAction.Invoke();
            }
        }

        public void SetHideAction(UnityEngine.Events.UnityAction _action)
        {
            hideAction = _action;
        }

        public void SetOnOKAction(UnityEngine.Events.UnityAction _action)
        {
            onOKAction = _action;
        }
    }
}
