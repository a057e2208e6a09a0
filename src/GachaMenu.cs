/*
 * Keeps a gacha menu's badge and countdown text in step with a GachaModel. Initialize stores the
 * model and draws once, then Unity's per-frame Update redraws, and both go through UpdateMenu,
 * which does nothing until a model has been set. The badge is shown when at least one gacha in the
 * model can be rolled for free right now. The countdown shows the time left until the model's
 * close instant, and is hidden when that is zero or the model has no close time.
 */
using Saga;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
    /// <summary>
    /// Gacha menu.
    /// </summary>
    public class GachaMenu: MonoBehaviour
    {
        // ローカル
        GachaModel model = null;

        /// <summary>
        /// The rollable badge.
        /// </summary>
        [SerializeField]
        GameObject rollableBadge = null;

        /// <summary>
        /// The remain time text.
        /// </summary>
        [SerializeField]
        StyledText remainTimeText = null;

        /// <summary>
        /// Initialize the specified model.
        /// </summary>
        /// <returns>The initialize.</returns>
        /// <param name="_model">モデル.</param>
        public void Initialize(GachaModel _model)
        {
            this.model = _model;
            UpdateMenu();
        }

        /// <summary>
        /// Runs every frame, so the badge and text follow the clock without new data, because
        /// remainTime and the free-roll checks are computed from the current time on each read.
        /// </summary>
        public void Update()
        {
            this.UpdateMenu();
        }

        /// <summary>
        /// Updates the menu.
        /// </summary>
        public void UpdateMenu() {
            if (this.model == null) {
                return;
            }

            //引ける表示の更新
            this.ActivateRollableBadge();
            // Reads this.model without its own null check, so it relies on the guard above.
            SetRemainTimeText();
        }

        // rollable最新の表示を更新.
        private void ActivateRollableBadge() {
            if (null == this.rollableBadge) {
                return;
            }
            // Stays false when the gachas dictionary is empty or no entry qualifies, which hides
            // the badge.
            bool bActive = false;
            // 一つでもActiveになったら表示ON
            foreach (KeyValuePair<int, GachaModel.Gacha> gachaItem in this.model.gachas) {
                //無料かつ無料カウントが有効な場合
                if (!gachaItem.Value.IsFree() || !gachaItem.Value.IsRollableFree()) {
                    // Skips gachas that are not free, or whose free rolls are used up or still
                    // cooling down; the first one that passes ends the loop.
                    continue;
                }
                bActive = true;
                break;
            }
            this.rollableBadge.SetActive(bActive);
        }

        /// <summary>
        /// Sets the remain time text.
        /// </summary>
        private void SetRemainTimeText()
        {
            if (null == this.remainTimeText) {
                return;
            }
            // fullTimeFlag means no remain_time was received, so the countdown is hidden whatever
            // remainTime returns.
            if (0 == this.model.remainTime || this.model.fullTimeFlag == true) {
                this.remainTimeText.gameObject.SetActive(false);
            } else {
                // remainTime is in whole seconds, so TimeUtil turns that count into the displayed
                // string.
                this.remainTimeText.text = TimeUtil.SecondsToStringTimeRemaining(this.model.remainTime);
                this.remainTimeText.gameObject.SetActive(true);
            }
        }
    }
}
