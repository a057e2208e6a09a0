/*
 * Shows the marker from the gacha flag at start and follows later changes sent as a global
 * notification.
 */
using UnityEngine;

namespace Saga
{
    public class NotifyIconGacha : NotifyIcon
    {
        public void Start()
        {
            SetIcon(GameManager.GetGameAnnounce().EnableOperationGacha);
        }

        [GlobalNotification]
        public void GlobalNotifyEnableOperationGacha(bool _enable)
        {
            SetIcon(_enable);
        }
    }
}
