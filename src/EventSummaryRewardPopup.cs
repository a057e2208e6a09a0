/*
 * Shows a popup that hosts an EventSummaryRewardUIView for the player's event summary rewards.
 * Show creates the popup, calls SetContents, and assigns calcelCallback only after SetContents
 * returns. The load callback reads calcelCallback when it runs, not when SetContents is called.
 * The view receives PressHide as its hide action, the cancel callback, the reward data and the
 * EventSummaryUIView found on the parent. The popup is activated only after the view is
 * initialised.
 */
using UnityEngine;
using UnityEngine.UI;
using Frog.AssetBundles;

namespace Saga
{
    /// <summary>
    /// EventSummaryRewardダイアログ
    /// </summary>
    public class EventSummaryRewardPopup : Popup
    {
        #region variables
        /// <summary>
        /// ポップアップProfabのパス.
        /// </summary>
        private const string popupPrefabPath = "Additional/EventSummary/Popup/EventSummaryRewardPopup";

        /// <summary>
        /// キャンセル時のコールバック
        /// </summary>
        private System.Action calcelCallback;
        #endregion // variables

        #region public methods
        /// <summary>
        /// ポップアップの生成.
        /// </summary>
        public static EventSummaryRewardPopup Show(Transform _parent, EventSummaryRewardData _eventSummaryRewardData, System.Action _calcelCallback = null)
        {
            var popup = Popup.Create(800f, 600f, (gameObject) =>
            {
                return gameObject.AddComponent<EventSummaryRewardPopup>();
            }, true) as EventSummaryRewardPopup;
            popup.SetContents(_eventSummaryRewardData, _parent);
            popup.transform.SetParent(_parent, false);
            // Set after SetContents; the load callback hands this field to the view at the time it
            // runs.
            popup.calcelCallback = _calcelCallback;
            return popup;

        }
        #endregion // public methods

        #region private methods
        /// <summary>
        /// 内容の設定.
        /// </summary>
        private void SetContents(EventSummaryRewardData _eventSummaryRewardData, Transform _parent)
        {
            // When the prefab path is unknown, the popup hides itself straight away.
            if (Singleton<ResourceManager>.Instance.IsExist(popupPrefabPath))
            {
                Singleton<ResourceManager>.Instance.GetAssetBundle(popupPrefabPath, AssetType.COMMON, false, (_obj) =>
                {
                    // Nothing is built if the popup, its contents area or the loaded asset is gone
                    // or is not a GameObject.
                    if (this == null || contents == null || _obj == null || (_obj as GameObject) == null)
                    {
                        return;
                    }

                    EventSummaryRewardUIView eventSummaryRankingReward = Instantiate((GameObject)_obj).GetComponent<EventSummaryRewardUIView>();
                    eventSummaryRankingReward.transform.SetParent(contents.transform, false);
                    eventSummaryRankingReward.SetHideAction(PressHide);
                    eventSummaryRankingReward.SetCancelAction(calcelCallback);
                    // GetComponent on the parent returns null when the parent has no
                    // EventSummaryUIView, and that null is passed on as is.
                    eventSummaryRankingReward.Initialize(_eventSummaryRewardData, _parent.GetComponent<EventSummaryUIView>());
                    // Activation comes last, so the popup shows up already wired and filled.
                    SetActivePopup(true);
                }, false);
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// ダイアログを閉じる.
        /// </summary>
        public void PressHide()
        {
            // Given to the view as its hide action; it plays the cancel sound before closing.
            SoundPlayer.Instance.PlayButtonCancel();
            Hide();
        }

        /// <summary>
        /// 非表示処理.
        /// </summary>
        public override void Hide()
        {
            // Adds nothing to the base behaviour.
            base.Hide();
        }
        #endregion  // private methods
    }
}
