/*
 * Combines three flags into one marker: it is shown when the character flag or the gacha flag is
 * set, or when the mission count is above zero. Start reads all three, and each notification
 * updates its own flag and works out the marker again from all three.
 */
using UnityEngine;

namespace Saga
{
    /// <summary>
    /// ビックリアイコンメインメニュー
    /// </summary>
    public class NotifyIconMainMenu : NotifyIcon
    {
        private bool notifyCharacter = false;
        private bool notifyGacha = false;
        private bool notifyMission = false;

        public void Start()
        {
            notifyCharacter = GameManager.GetGameAnnounce().EnableOperationCharacter;
            notifyGacha = GameManager.GetGameAnnounce().EnableOperationGacha;
            notifyMission = ((0 < GameManager.GetGameAnnounce().MissionCount) ? true : false);

            SetIcon(notifyCharacter || notifyGacha || notifyMission);
        }

        [GlobalNotification]
        public void GlobalNotifyEnableOperationCharacter(bool _enable)
        {
            notifyCharacter = _enable;
            SetIcon(notifyCharacter || notifyGacha || notifyMission);
        }

        [GlobalNotification]
        public void GlobalNotifyEnableOperationGacha(bool _enable)
        {
            notifyGacha = _enable;
            SetIcon(notifyCharacter || notifyGacha || notifyMission);
        }

        [GlobalNotification]
        public void GlobalNotifyEnableOperationMission(int _count)
        {
            // Any count of zero or less clears the mission flag; a count of 3 sets it.
            notifyMission = ((0 < _count) ? true : false);
            SetIcon(notifyCharacter || notifyGacha || notifyMission);
        }
    }
}
