/*
 * Fills a confirmation popup for moving to one arena group and, on OK, sends a move request to the
 * game server. Initialize stores both popups, the group number and the group type, and writes the
 * group labels. It then asks checkAlert whether the move is blocked, and if so disables the OK
 * button. OnPressOK reads the stored groupType to choose the packet code and payload key, so
 * Initialize must run first. Cancel closes this popup; OK closes it and the group list popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Saga
{
    public class ArenaGroupChangeConfirmUIView : MonoBehaviour
    {
        #region EDITABLE VARIABLES
        [HideInInspector]
        public ArenaGroupChangeConfirmPopup popup;
        [HideInInspector]
        public ArenaGroupListPopup groupListPopup;

        [SerializeField]
        Text alertText;
        [SerializeField]
        Text groupText;
        [SerializeField]
        Text groupRequiredText;

        [SerializeField]
        Button okButton;
        #endregion

        private int selectedGroupNo;
        /// <summary>
        /// Defaults to 1; only the value 2 switches OnPressOK to the grand arena packet and key,
        /// and any other value sends the normal arena move.
        /// </summary>
        private int groupType = 1;

        #region METHODS
        public void Initialize(ArenaGroupChangeConfirmPopup _popup, ArenaGroupListPopup _groupListPopup, ArenaGroupInfo _arenaGroup, int _highestArenaRank, float _arenaChangeTimeSinceLevelLoad, int _groupType)
        {
            groupListPopup = _groupListPopup;
            popup = _popup;
            selectedGroupNo = _arenaGroup.GroupNo;
            groupType = _groupType;

            groupText.text = I18n.Instance.t("group").Replace("{0}", _arenaGroup.GroupNo.ToString());
            // An empty requirement text hides the label instead of leaving the prefab's text
            // visible.
            if (!StringCommon.IsNullOrEmpty(_arenaGroup.RequireText()))
            {
                groupRequiredText.text = _arenaGroup.RequireText();
            }
            else
            {
                groupRequiredText.gameObject.SetActive(false);
            }

            // A blocked move turns off both the button's interactable flag and its
            // ToggleDisableButton; nothing here turns them back on, so a blocked popup stays
            // blocked until it is closed.
            if (checkAlert(_arenaGroup, _highestArenaRank, _arenaChangeTimeSinceLevelLoad))
            {
                okButton.interactable = false;
                okButton.GetComponent<ToggleDisableButton>().SetActive(false);
            }
        }

        /// <summary>
        /// Returns true and writes the matching alert when the move is blocked. Each MoveState
        /// check accepts either the arena or the grand arena constant. They run before the timer
        /// check, so a joined, full or out-of-condition group shows that message even while the
        /// change timer is still running.
        /// </summary>
        private bool checkAlert(ArenaGroupInfo _arenaGroup, int _highestArenaRank, float _arenaChangeTimeSinceLevelLoad)
        {
            if (_arenaGroup.MoveState == StateConst.STATE_ARENA_MOVE_GROUP_IS_JOINED
                || _arenaGroup.MoveState == StateConst.STATE_GRAND_ARENA_MOVE_GROUP_IS_JOINED)
            {
                alertText.text = I18n.Instance.t("alert_belong_group");
                return true;
            }
            else if (_arenaGroup.MoveState == StateConst.STATE_ARENA_MOVE_GROUP_IS_FULL
                || _arenaGroup.MoveState == StateConst.STATE_GRAND_ARENA_MOVE_GROUP_IS_FULL)
            {
                alertText.text = I18n.Instance.t("alert_full_group");
                return true;
            }
            else if (_arenaGroup.MoveState == StateConst.STATE_ARENA_MOVE_GROUP_OUT_OF_CONDITION
                || _arenaGroup.MoveState == StateConst.STATE_GRAND_ARENA_MOVE_GROUP_OUT_OF_CONDITION)
            {
                alertText.text = I18n.Instance.t("alert_no_required");
                return true;
            }

            // The argument is an absolute time on the Time.timeSinceLevelLoad clock; a value of
            // 500 at a current time of 374.6 leaves 125.4 seconds, which blocks the move.
            var timeRemain = _arenaChangeTimeSinceLevelLoad - Time.timeSinceLevelLoad;
            if (timeRemain > 0)
            {
                // The remainder is truncated and 60 is added before formatting, so 125.4 becomes
                // 125 + 60 = 185 seconds.
                alertText.text = I18n.Instance.t("alert_arena_change_time_remain").Replace("{0}", TimeUtil.SecondsToStringTimeRemaining((int)timeRemain + 60));//仕様策定不足なので足りない、ない場合はサーバーから来る
                return true;
            }

            // Blanking the alert here leaves no text behind when the move is allowed.
            alertText.text = string.Empty;

            return false;
        }

        public void OnPressCancel()
        {
            SoundPlayer.Instance.PlayButtonCancel();
            popup.PressHide();
        }

        public void OnPressOK()
        {
            SoundPlayer.Instance.PlayButtonOK();
            var code = PacketConst.PK_ARENA_MOVE_GROUP;
            var key = "arena_group_no";
            if (groupType == 2)
            {
                code = PacketConst.PK_GRAND_ARENA_MOVE_GROUP;
                key = "grand_arena_group_no";
            }
            // The payload is one entry under the key chosen above; groupType 2 and group 3 send {
            // "grand_arena_group_no", 3 } with PK_GRAND_ARENA_MOVE_GROUP.
            Network.Instance.GameServer.Send(PacketMessage.Create(code, new Dictionary<string, object>()
            {
                { key, selectedGroupNo }
            }));

            // Both popups close right after sending, without waiting for a server reply.
            popup.PressHide();
            groupListPopup.PressHide();
        }
        #endregion
    }
}
