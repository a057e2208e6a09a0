/*
 * A confirmation dialog for giving a named member a guild role. It shows the role badge, a message
 * with the name, and two extra labels when the role is MASTER. Cancel always hides the popup,
 * while OK runs the action set through SetOnOKAction and then hides.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class GuildConfirmChangeRoleUIView : MonoBehaviour
    {
        [SerializeField] private GameObject goLabelChangeMaster;
        [SerializeField] private Text textConfirm;
        [SerializeField] private GuildRole guildRole;
        [SerializeField] private GameObject goLabelCautionChangeMaster;

        private GuildConfirmChangeRolePopup popup = null;
        private System.Action onOKAction = null;

        public void Initialize(string _name, GuildConst.ROLE _role, GuildConfirmChangeRolePopup _popup)
        {
            popup =_popup;

            // Both labels are hidden first and shown again only in the MASTER case, so a reused
            // view never keeps them for other roles.
            goLabelChangeMaster.SetActive(false);
            goLabelCautionChangeMaster.SetActive(false);

            guildRole.Initialize(_role);
            textConfirm.text = string.Format(I18n.Instance.t("message_give_role_with_name", "guild"), _name);

            switch (_role)
            {
                case GuildConst.ROLE.MASTER:
                    goLabelChangeMaster.SetActive(true);
                    goLabelCautionChangeMaster.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// OKの時の処理を設定する
        /// </summary>
        public void SetOnOKAction(System.Action _action)
        {
            onOKAction = _action;
        }

        /// <summary>
        /// キャンセルクリック時
        /// </summary>
        public void OnCancel()
        {
            SoundPlayer.Instance.PlayButtonCancel();
            popup.Hide();
        }

        /// <summary>
        /// OKクリック時
        /// </summary>
        public void OnOK()
        {
            SoundPlayer.Instance.PlayButtonOK();
            // With no action set, OK plays the sound but leaves the popup open.
            if (onOKAction != null)
            {
                onOKAction();
                popup.Hide();
            }
        }
    }
}
