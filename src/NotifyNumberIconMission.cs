/*
 * Shows the mission count on start and after each notification. When the beginner guidance key is
 * stored, the count is also passed to the HomeMainMenu on the object named "MainMenu".
 */
using UnityEngine;

namespace Saga
{
    public class NotifyNumberIconMission : NotifyNumberIcon
    {
        public void Start()
        {
            SetNumber(GameManager.GetGameAnnounce().MissionCount);
        }

        [GlobalNotification]
        public void GlobalNotifyEnableOperationMission(int _count)
        {
            SetNumber(_count);

            SetBeginnerGuidance(_count);
        }

        private void SetBeginnerGuidance(int _count)
        {
            // Without the stored key, the menu effect is not touched.
            if(!EncryptedPlayerPrefs.HasKey("beginner_guidance_to_achieve"))
            {
                return;
            }

            GameObject _menu = GameObject.Find("MainMenu");
            if( _menu != null)
            {
                var homeMainMenu = _menu.GetComponent<HomeMainMenu>();
                homeMainMenu.SetMenuEffect(_count);
            }
        }
    }
}
