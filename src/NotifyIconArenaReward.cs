/*
 * Shows the marker from the arena reward flag at start, places it at (-10, -10), and follows later
 * flag changes sent as a global notification.
 */
using UnityEngine;

namespace Saga
{
    /// <summary>
    /// ビックリアイコンアリーナのランキング報酬受け取り
    /// </summary>
    public class NotifyIconArenaReward : NotifyIcon
    {
        public void Start()
        {
            SetIcon(GameManager.GetGameAnnounce().EnableOperationArenaReward);

            RectTransform notifyIconRectTransform = notifyIconObject.GetComponent<RectTransform>();
            notifyIconRectTransform.anchoredPosition = new Vector2(-10f, -10f);
        }

        [GlobalNotification]
        public void GlobalNotifyEnableOperationArenaReward(bool _enable)
        {
            SetIcon(_enable);
        }
    }
}
