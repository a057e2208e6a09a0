/*
 * Shows the marker from the character flag at start and follows later changes sent as a global
 * notification.
 */
using UnityEngine;

namespace Saga
{
    public class NotifyIconCharacter : NotifyIcon
    {
        public void Start()
        {
            SetIcon(GameManager.GetGameAnnounce().EnableOperationCharacter);
        }

        [GlobalNotification]
        public void GlobalNotifyEnableOperationCharacter(bool _enable)
        {
            SetIcon(_enable);
        }
    }
}
