/*
 * Shows the marker from the rental reward flag at start and follows later changes sent as a global
 * notification.
 */
using UnityEngine;

namespace Saga
{
    public class NotifyIconRentalReward : NotifyIcon
    {
        public void Start()
        {
            SetIcon(GameManager.GetGameAnnounce().EnableOperationRentalReward);
        }

        [GlobalNotification]
        public void GlobalNotifyEnableOperationRentalReward(bool _enable)
        {
            SetIcon(_enable);
        }
    }
}
