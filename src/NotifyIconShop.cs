/*
 * Shows the marker from the shop flag at start and follows later changes sent as a global
 * notification.
 */
using UnityEngine;

namespace Saga
{
    public class NotifyIconShop : NotifyIcon
    {
        public void Start()
        {
            SetIcon(GameManager.GetGameAnnounce().EnableOperationShop);
        }

        [GlobalNotification]
        public void GlobalNotifyEnableOperationShop(bool _enable)
        {
            SetIcon(_enable);
        }
    }
}
