/*
 * Drives the tower's recover-all button. Initialize wires the click handler and localizes the
 * countdown text. Update refreshes the diamond cost every frame, along with a countdown shown
 * while that cost is above zero, the button's enabled look and any open confirm popup. A click
 * opens a confirm popup, whose confirm path checks the player's gems against the current cost and
 * either shows a gem recommendation popup or runs the callback passed to Initialize. Initialize
 * must run before the first Update, since Update reads the tower through main.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class TowerRecoverIcon : MonoBehaviour
    {
        [SerializeField]
        private Text freeCountDownText;

        [SerializeField]
        private Image recoverButtonImage;

        [SerializeField]
        private Text recoverTextActive;

        [SerializeField]
        private Text recoverTextDeactive;

        [SerializeField]
        private Text recoverDiamondsText;

        private const string FONT_FORMAT_COLOR_RED = "<color=#ff0000>{0}</color>";

        private TowerMain main;
        private Button buttonComponent;
        /// <summary>
        /// Format string with one placeholder for the remaining time; Initialize may wrap that
        /// placeholder in the red color tag.
        /// </summary>
        private string countDownText = "{0}";
        /// <summary>
        /// Last look applied by UpdateButtonStatus, used to skip reapplying the same state every
        /// frame.
        /// </summary>
        private bool prevAllRecoverd;
        /// <summary>
        /// Popup opened by OnClick, kept so Update can push the live cost into it.
        /// </summary>
        private ConfirmUseResourcePopup useResourcePopup;

        private void Awake()
        {
            buttonComponent = GetComponent<Button>();
        }

        public void Initialize(TowerMain _main, Action _callback)
        {
            main = _main;

            // Listeners are removed first so calling Initialize again does not stack click
            // handlers.
            buttonComponent.onClick.RemoveAllListeners();
            buttonComponent.onClick.AddListener(() =>
            {
                OnClick(main, _callback);
            });

            // Forced, because prevAllRecoverd starts false and an unforced call would return early
            // without setting the look when characters still need recovery.
            UpdateButtonStatus(true);

            countDownText = I18n.Instance.t("free_recover_count_down_text", "tower");
            if (main.tower.AmountSpecialCharacters > 0)
            {
                // Formats the placeholder itself into the color tag, so the result still holds
                // {0}: a text like "Free in {0}" becomes "Free in <color=#ff0000>{0}</color>",
                // which Update fills in.
                countDownText = string.Format(countDownText, FONT_FORMAT_COLOR_RED);
            }
        }

        /// <summary>
        /// Hours appear only when at least one whole hour remains: 3725 seconds gives 1:02:05 and
        /// 125 seconds gives 02:05.
        /// </summary>
        private static string FormatAjustHourMinSec(TimeSpan spanToFinish)
        {
            if (Math.Floor(spanToFinish.TotalHours) > 0)
            {
                return string.Format("{0}:{1,0:D2}:{2,0:D2}", Math.Floor(spanToFinish.TotalHours), spanToFinish.Minutes, Math.Min(59, spanToFinish.Seconds));
            }
            else
            {
                return string.Format("{0,0:D2}:{1,0:D2}", spanToFinish.Minutes, Math.Min(59, spanToFinish.Seconds));
            }
        }

        private void Update()
        {
            var diamond = main.tower.GetRecoverDiamonds();
            var remain = (int)main.tower.GetRecoverSecondsRemain();
            // The countdown is shown only while recovery costs diamonds and is hidden at zero
            // cost.
            if (diamond <= 0)
            {
                freeCountDownText.gameObject.SetActive(false);
            }
            else
            {
                var timeSpan = new TimeSpan(0, 0, remain);
                freeCountDownText.gameObject.SetActive(true);
                freeCountDownText.text = string.Format(countDownText, FormatAjustHourMinSec(timeSpan));
            }

            UpdateButtonStatus();

            UpdatePopupStatus(diamond);

            recoverDiamondsText.text = diamond.ToString();
        }

        /// <summary>
        /// Without _force, the visuals change only when AllRecoverd differs from the last applied
        /// state.
        /// </summary>
        public void UpdateButtonStatus(bool _force = false)
        {
            if (main.tower.AllRecoverd)
            {
                if(!_force && prevAllRecoverd)
                {
                    return;
                }
                recoverButtonImage.color = Color.gray;
                recoverTextActive.gameObject.SetActive(false);
                recoverTextDeactive.gameObject.SetActive(true);
                prevAllRecoverd = true;
            }
            else
            {
                if(!_force && !prevAllRecoverd)
                {
                    return;
                }
                recoverButtonImage.color = Color.white;
                recoverTextActive.gameObject.SetActive(true);
                recoverTextDeactive.gameObject.SetActive(false);
                prevAllRecoverd = false;
            }
        }

        private void UpdatePopupStatus(int _amount)
        {
            if(useResourcePopup != null)
            {
                useResourcePopup.UpdateAmount(_amount);
                // When the cost falls below 1 while the popup is open, its text switches to the
                // free-recovery message.
                if(_amount < 1)
                {
                    useResourcePopup.UpdateConfirmText(I18n.Instance.t("message_confirm_character_recover_free", "tower"));
                }
            }
        }

        private void OnClick(TowerMain _towerMain, Action _callback)
        {
            SoundPlayer.Instance.PlayButtonOK();
            var recoverDiamond = _towerMain.tower.GetRecoverDiamonds();
            var transform = GameObject.Find("UIRoot").transform;

            if (_towerMain.tower.AllRecoverd)
            {
                MessageBox.Show(I18n.Instance.t("message_no_character_recover", "tower"));
                return;
            }

            var text = string.Empty;
            if (recoverDiamond > 0)
            {
                text = I18n.Instance.t("message_confirm_character_recover", "tower");
            }
            else
            {
                text = I18n.Instance.t("message_confirm_character_recover_free", "tower");
            }

            useResourcePopup = ConfirmUseResourcePopup.Show(
                2,
                recoverDiamond,
                text,
                transform,
                () => {
                    ConfirmRecover(_towerMain, _callback);
                    // Cleared after confirming so Update stops pushing amounts into the closed
                    // popup.
                    useResourcePopup = null;
                },
                0
            );
        }

        private static void ConfirmRecover(TowerMain _towerMain, Action _callback)
        {
            var transform = GameObject.Find("UIRoot").transform;
            // The cost is read again at confirmation, since it can drop while the popup is open;
            // the callback runs only when the player's gem count covers it.
            var diamond = _towerMain.tower.GetRecoverDiamonds();
            if(diamond > GameManager.GetPlayer().gem)
            {
                var recommendPopup = RecommendPopup.Show(600, 350);
                recommendPopup.SetContents(RecommendPopup.Type.GEM);
                recommendPopup.SetTransformParent(transform);
                return;
            }

            _callback();
        }
    }
}
