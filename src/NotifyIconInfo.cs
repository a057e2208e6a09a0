/*
 * Shows the marker when there is new info at start and follows later changes sent as a global
 * notification.
 */
using UnityEngine;

namespace Saga
{
    public class NotifyIconInfo : NotifyIcon
    {
        public void Start()
        {
            SetIcon(GameManager.GetGameAnnounce().IsNewInfo);
        }

        [GlobalNotification]
        public void GlobalNotifyEnableOperationInfo(bool _enable)
        {
            SetIcon(_enable);
        }
    }
}
