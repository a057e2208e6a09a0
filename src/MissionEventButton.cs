/*
 * Shows or hides a mission event entry button and its badges from state passed in by the caller,
 * and opens the mission event scene when pressed. SetNotifyInformation sets the new-arrival badge,
 * writes a capped count into the number badge, and finally sets the button's own active state;
 * PressMissionEventButton loads the scene without scene data and plays a confirm sound.
 */
using UnityEngine;
using UnityEngine.UI;
using Frog.AssetBundles;

namespace Saga
{
	/// <summary>  
	/// MissionEvent通知  
	/// </summary>  
	public class MissionEventButton : MonoBehaviour
    {
        [SerializeField]
        private GameObject newBadge; // 新着バッジ

        [SerializeField]
        private GameObject numberBadge; // 件数バッジ
        [SerializeField]
        private StyledText numberBadgeText;  // 件数バッジのテキスト

        public void SetNotifyInformation(bool _isOpen, bool _isNew, int _missionAchieveCount)
        {
            // 新着通知
            if (newBadge != null)
            {
                newBadge.SetActive(_isNew);
            }

            // 達成済みミッション数通知
            if (_missionAchieveCount > 0)
            {
                if (numberBadgeText != null)
                {
                    // Counts of 100 or more are capped in the text. For example, 150 shows "99+"
                    // and 42 shows "42".
                    if (_missionAchieveCount >= 100)
                    {
                        numberBadgeText.text = "99+";
                    }
                    else
                    {
                        numberBadgeText.text = _missionAchieveCount.ToString();
                    }
                }

                if (numberBadge != null)
                {
                    numberBadge.SetActive(true);
                }
            }
            else
            {
                // A count of zero or less hides the number badge. Its text keeps whatever value
                // was last written.
                if (numberBadge != null)
                {
                    numberBadge.SetActive(false);
                }
            }

            if (gameObject != null)
            {
                // This runs after both badges are set, so they are configured even when _isOpen
                // hides the whole button along with them.
                gameObject.SetActive(_isOpen);
            }
        }

        // イベント画面を開く
        public void PressMissionEventButton()
        {
			// No scene data is passed. MissionEventMain.Awake falls back to event id 0 when it
			// finds no event_id entry.
			SceneManager.Instance.LoadScene(SceneManager.SceneId.MISSION_EVENT, null);
            SoundPlayer.Instance.PlayButtonOK();
        }
    }
}
