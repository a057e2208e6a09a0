/*
 * Shows a popup that lists the ranking rewards of one event summary season. Show builds the popup,
 * and SetContents requests the content prefab. When the prefab arrives, the load callback makes a
 * hidden copy, finds the Regular container and its RewardItem template, and starts the Initialize
 * coroutine. Initialize loads a localisation file whose name depends on the season. It then clones
 * the template once for each consecutive rank key and shows the content at the end. Hide unloads
 * the file named in the shared fileName field, so fileName must match the file Initialize loaded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Frog.AssetBundles;

namespace Saga
{
    /// <summary>
    /// ランクへの報酬説明ダイアログ
    /// </summary>
    public class EventSummaryRewardInformationPopup : Popup
    {
        #region variables
        
        /// <summary>
        /// Base name of the localisation file; Initialize appends "_" and the season for any season
        /// other than 1.
        /// </summary>
        private const string EVENT_SUMMARY_REWARDS = "eventSummaryRewards";

        /// <summary>
        /// Hide reads this field to unload the file; until Initialize runs, it holds the base name.
        /// </summary>
        private string fileName = EVENT_SUMMARY_REWARDS;

        /// <summary>
        /// ポップアップProfabのパス.
        /// </summary>
        private const string popupPrefabPath = "Additional/EventSummary/Popup/EventSummaryRewardInformation";

        /// <summary>
        /// 表示する報酬情報エリアの総数
        /// </summary>
        private const int areaCount = 4;

        /// <summary>
        /// Template row inside the loaded prefab; it is deactivated and only its clones are shown.
        /// </summary>
        private GameObject rewardItem;

        //恒常報酬
        private GameObject regularRewards;

        #endregion // variables

        #region public methods

        public static EventSummaryRewardInformationPopup Show(Transform _parent, int _eventSummaryId, int _season)
        {
            var popup = Popup.Create(800f, 600f, (gameObject) =>
            {
                return gameObject.AddComponent<EventSummaryRewardInformationPopup>();
            }, false) as EventSummaryRewardInformationPopup;
            popup.SetContents(_eventSummaryId, _season);
            popup.transform.SetParent(_parent, false);
            return popup;
        }
        #endregion // public methods


        #region private methods

        /// <summary>
        /// 内容の設定.
        /// </summary>
        private void SetContents(int _eventSummaryId, int _season)
        {
            // When the resource manager does not know the prefab path, the popup is hidden at once
            // instead of staying empty.
            if (Singleton<ResourceManager>.Instance.IsExist(popupPrefabPath))
            {

                Singleton<ResourceManager>.Instance.GetAssetBundle(popupPrefabPath, AssetType.COMMON, false, (_obj) =>
               {
                   // The callback may run after the popup or its contents area is gone, or with an
                   // asset that is not a GameObject; then nothing is built.
                   if (this == null || contents == null || _obj == null || (_obj as GameObject) == null)
                   {
                       return;
                   }

                   GameObject eventSummaryContent = Instantiate((GameObject)_obj);
                   eventSummaryContent.transform.SetParent(contents.transform, false);
                   regularRewards = eventSummaryContent.transform.Find("ScrollView/Viewport/Content/Regular").gameObject;
                   rewardItem = eventSummaryContent.transform.Find("ScrollView/Viewport/Content/Regular/RewardItem").gameObject;
                   rewardItem.SetActive(false);
                   // The content stays inactive until Initialize has added every row, so a partly
                   // built list is never shown.
                   eventSummaryContent.SetActive(false);
                   StartCoroutine(Initialize(eventSummaryContent, _eventSummaryId, _season));
               }, false);
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// EventSummaryリザルトポップアップの作成
        /// </summary>
        /// <param name="_content"></param>
        /// <returns></returns>
        private IEnumerator Initialize(GameObject _content, int _eventSummaryId, int _season)
        {
            // Example: season 3 gives "eventSummaryRewards_3", while season 1 keeps
            // "eventSummaryRewards".
            fileName = EVENT_SUMMARY_REWARDS;
            if (_season != 1)
            {
                fileName += "_" + _season;
            }
            I18n.Instance.Load(fileName);
            // Polls once per frame; the content remains hidden until the file reports loaded.
            while (!I18n.Instance.IsLoaded(fileName)) { yield return null; }

            int count = 0;
            // Ranks are read from 1 upward until the first missing key. For event 5 with keys
            // ranking_5_1 to ranking_5_3, three rows are made; if ranking_5_1 is absent, no rows
            // are made.
            while (I18n.Instance.ContainsKey(string.Format("ranking_{0}_{1}",_eventSummaryId,( count + 1)), fileName))
            {
                var rankingRewardItem = Instantiate(rewardItem);
                rankingRewardItem.transform.SetParent(regularRewards.transform, false);

                //Ranking
                GameObject Text_ranking = rankingRewardItem.transform.Find("Reward/TextRanking").gameObject;
                if (Text_ranking != null)
                {
                    // The row's reward text uses the "reward_" key with the same event id and rank
                    // index.
                    Text_ranking.GetComponent<StyledText>().text = I18n.Instance.t(string.Format("ranking_{0}_{1}", _eventSummaryId, (count + 1)), fileName);
                }

                // Reward
                GameObject Text_rewardDetail = rankingRewardItem.transform.Find("Reward/TextReward").gameObject;
                if (Text_rewardDetail != null)
                {
                    Text_rewardDetail.GetComponent<StyledText>().text = I18n.Instance.t(string.Format("reward_{0}_{1}", _eventSummaryId, (count + 1)), fileName);
                }

                // Clones copy the template's inactive state, so each clone must be activated.
                rankingRewardItem.SetActive(true);
                count++;
            }

            _content.SetActive(true);
        }

        /// <summary>
        /// 非表示処理.
        /// </summary>
        public override void Hide()
        {
            // Unloads whichever file Initialize last set, so a season-specific file is released
            // too.
            I18n.Instance.Unload(fileName);
            base.Hide();
        }
        #endregion  // private methods
    }
}
