/*
 * Drives the Grand Arena main screen on top of the shared ArenaUIView base. Initialize is a
 * coroutine: it creates a GrandArena bound to this view, starts loading the background, requests
 * arena info, and waits until the response arrives. It then fills the ranking, reward, cooldown,
 * group and rival widgets, makes sure three attack and three defense parties are loaded, and shows
 * the currently selected defense team. IsInitialized is set last, and it gates the per-frame
 * cooldown timer. Button handlers mostly forward to GrandArena requests. The sub-screens (history,
 * defense party list, party formation) are shown by deactivating this object and the slide button,
 * and are closed by reactivating them.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Saga
{

    public class GrandArenaUIView : ArenaUIView
    {

        /// <summary>
        /// Static, so the chosen defense team survives this view being destroyed and rebuilt. The
        /// range check, the cycling and the team-number arithmetic all treat the three defense IDs
        /// as consecutive integers.
        /// </summary>
        private static int selectedDefensePartyId = CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1;

        [SerializeField]
        private StyledText teamNoText;

        [SerializeField]
        private GrandArenaDefenseParties grandArenaDefenseParties;

        private GrandArena grandArena;

        public override IEnumerator Initialize(bool _initScene = true)
        {
            this.grandArena = new GrandArena(this);
            if (this.grandArena == null)
            {
                SceneManager.Instance.LoadScene(SceneManager.SceneId.GRAND_ARENA);
            }

            // 背景画像非同期読み込み
            string imagePath = "Additional/Images/Backgrounds/bg_grandarena";
            // The load completes asynchronously and may finish after the rest of Initialize. The
            // callback re-fetches the sprite by path instead of using _res, and skips everything
            // if there is no background image.
            ResourceManager.Instance.GetAssetBundle(imagePath, AssetType.SPRITE, false, (Action<UnityEngine.Object>)((UnityEngine.Object _res) =>
            {
                if (background != null)
                {
                    this.background.gameObject.SetActive(true);
                    this.background.sprite = ResourceManager.Instance.Fetch<Sprite>(imagePath);
                    this.background.color = new Color(1f, 1f, 1f, 1f);
                }
            }), false);

            // Every getter read below depends on this response, so they must stay after the wait
            // loop.
            this.grandArena.RequestGrandArenaGetInfo();
            while (this.grandArena.IsWaiting)
            {
                yield return null;
            }

            // Only a positive rank is written to the player, so a zero from the server never
            // overwrites a stored best.
            if (this.grandArena.HighestRank > 0)
            {
                GameManager.GetPlayer().SetGrandArenaHighestRanking(this.grandArena.HighestRank);
            }

            SetRanking(this.grandArena.Ranking);
            SetReward(this.grandArena.Reward, this.grandArena.HourReward);
            SetCoolDown(this.grandArena);
            SetGroup(this.grandArena.GroupNo, this.grandArena.IsEnableMoveGroup);
            // The badge is only ever switched on here, never off.
            if (this.grandArena.RewardNotice > 0)
            {
                this.arenaRewardBadge.SetActive(true);
            }

            SetRivalPlayers(this.grandArena, PlayerInformation.InformationType.GRANDARENA);

            var partyFormation = GameManager.Instance.partyHolder;

            // 必要なパーティがロードされていなかったら読み込む
            if (!partyFormation.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_1)
                || !partyFormation.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_2)
                || !partyFormation.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_3))
            {
                partyFormation.InitializeWithTypes(new List<int>() { CommonConst.PARTY_ID_GRAND_ARENA_1, CommonConst.PARTY_ID_GRAND_ARENA_2, CommonConst.PARTY_ID_GRAND_ARENA_3 });
            }
            // The defense parties are rebuilt from scratch if any is unloaded or has no units.
            // They are cleared first so the reload does not merge with stale data.
            if (!partyFormation.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1)
                || !partyFormation.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_2)
                || !partyFormation.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_3)
                || partyFormation.Get(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1).units.Count == 0
                || partyFormation.Get(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_2).units.Count == 0
                || partyFormation.Get(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_3).units.Count == 0)
            {
                partyFormation.ClearParty(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1);
                partyFormation.ClearParty(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_2);
                partyFormation.ClearParty(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_3);
                partyFormation.InitializeWithTypes(new List<int>() { CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1, CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_2, CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_3 });
            }

            // Loading may finish on a later frame, so this polls every frame until all six parties
            // report as initialized.
            while (!partyFormation.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_1)
                || !partyFormation.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_2)
                || !partyFormation.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_3)
                || !partyFormation.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1)
                || !partyFormation.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_2)
                || !partyFormation.IsInitializedWithType(CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_3))
            {
                yield return null;
            }

            // Resets an out-of-range static value to team 1 before it is used.
            if (selectedDefensePartyId < CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1 || selectedDefensePartyId > CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_3)
            {
                selectedDefensePartyId = CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1;
            }

            SetDefenceParty(this.grandArena, selectedDefensePartyId);
            // Converts the party ID to a 1-based team number; for example, DEFENSE_1 + 2 displays
            // "3".
            this.teamNoText.text = (selectedDefensePartyId - CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1 + 1).ToString();

            // Passing false skips the formation setup and the fade-in, leaving the rest of the
            // screen setup unchanged.
            if (_initScene)
            {
                this.partyFormation.Initialize();
                LoadingManager.Instance.FadeIn(0.2f, false);
            }

            // The cooldown clock starts only once the data is loaded. UpdateCoolDownTimer measures
            // from startTime against the CoolDownSecond value received here.
            this.elapsedTime = 0.0;
            this.startTime = TimeUtil.UtcNow;

            // The tips dialog appears only when an image exists for this key at the path I18n
            // gives. Its result callback does nothing.
            if (this.grandArena.IsFirstView)
            {
                var key = "tutorial_grand_arena";
                if (ResourceManager.Instance.IsExist(I18n.Instance.GetImagePath(key)))
                {
                    TipsDialog.Show(key, (object _obj, MessageBoxConst.MsgBoxResult _result) =>
                    {
                    });
                }
            }
            this.IsInitialized = true;
        }

        /// <summary>
        /// Returns early until Initialize has finished, because grandArena and startTime are unset
        /// before that.
        /// </summary>
        public override void UpdateCoolDownTimer()
        {
            if (!this.IsInitialized)
            {
                return;
            }

            if (this.grandArena.CoolDownSecond > 0)
            {
                this.elapsedTime = (TimeUtil.UtcNow - this.startTime).TotalSeconds;

                // For example, with a CoolDownSecond of 90 and 30.6 seconds elapsed, the remainder
                // is 90 - 30 = 60, which is formatted from a one-minute TimeSpan. The value is
                // clamped at 0.
                var remainTimeSecond = Mathf.Max(this.grandArena.CoolDownSecond - (int)this.elapsedTime, 0);
                TimeSpan ts = new System.TimeSpan(0, 0, remainTimeSecond);
                this.cooldownTimeText.text = string.Format(I18n.Instance.t("cooldown") + " {0}", StringCommon.FormatTimeSpan(ts));

                // Once the remainder hits zero, the base-class reset runs. It runs again on every
                // later frame for as long as CoolDownSecond stays positive.
                if (remainTimeSecond <= 0)
                {
                    ResetCoolDownTime(this.grandArena);
                }
            }
        }

        /// <summary>
        /// グランドアリーナヒストリー画面を表示
        /// </summary>
        /// <param name="_data">History data.</param>
        public void ShowGrandArenaHistory(Dictionary<string, object> _data)
        {
            // With no data, or no "histories" key, the panel still opens in Grand Arena mode and
            // shows the empty-history label.
            if (null == _data || false == _data.ContainsKey("histories"))
            {
                this.historyArenaLabel.SetActive(false);
                this.historyGrandArenaLabel.SetActive(true);
                this.labelNotHistory.SetActive(true);
                this.arenaHistory.SetActive(true);
                this.slideButton.SetActive(false);
                this.gameObject.SetActive(false);
                return;
            }

            // The list is handed to the history list view first, and the scroll below sizes itself
            // from that view's GrandArenaHistories rather than from historiesList.
            var historiesList = _data["histories"] as List<object>;
            var arenaHistoryListUiView = this.arenaHistory.GetComponent<ArenaHistoryListUIView>();
            arenaHistoryListUiView.SetGrandArenaHistories(historiesList);

            // The empty label is on by default and is hidden only when at least one entry exists.
            this.labelNotHistory.SetActive(true);
            if (historiesList.Count > 0)
            {
                this.labelNotHistory.SetActive(false);
            }
            this.historyArenaLabel.SetActive(false);
            this.historyGrandArenaLabel.SetActive(true);
            this.arenaHistory.SetActive(true);

            // Clears the previous contents before initializing again, so the item count matches
            // the new data.
            if (this.historyScroll.isInitialized)
            {
                this.historyScroll.ResetData();
            }
            this.historyScroll.Initialize(arenaHistoryListUiView.GrandArenaHistories.Count);

            // Items lacking an ItemArenaHistory component are skipped.
            foreach (RectTransform item in this.historyScroll.GetItemList())
            {
                var itemArenaHistory = item.GetComponent<ItemArenaHistory>();

                if (null != itemArenaHistory)
                {
                    itemArenaHistory.SetHistoryList(arenaHistoryListUiView, 2);
                }
            }

            this.historyScroll.Initialize(arenaHistoryListUiView.GrandArenaHistories.Count);

            // This view and the slide button stay hidden until CloseGrandArenaHistory reactivates
            // them.
            this.slideButton.SetActive(false);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// パーティ編成画面に遷移
        /// </summary>
        public void SetGrandArenaBattleParty(Dictionary<string, object> _data)
        {
            //遷移時にお互いのPT情報をパーティ情報を使用し編成表示する
            Dictionary<int, object> rivalParties = new Dictionary<int, object>();
            // If no rival matches the ID, rivalParties remains an empty dictionary and the party
            // screen gets no rival formation.
            foreach (var rival in this.grandArena.rivals)
            {
                // _data must contain every key read here and below; the Dictionary indexer throws
                // KeyNotFoundException for a missing key.
                if (rival.info.playerId == Extensions.ToInt(_data["rival_player_id"]))
                {
                    rivalParties = rival.info.parties;
                    break;
                }
            }

            // The party scene reads this data to set up an attack on the chosen rival, starting
            // from the first attack party type.
            var sceneData = new Dictionary<string, object>()
            {
                { "type",     CommonConst.PARTY_ID_GRAND_ARENA_1 },
                { "ranking",    Extensions.ToInt(_data["rival_ranking"]) },
                { "playerId",     Extensions.ToInt(_data["rival_player_id"]) },
                { "playerName",  _data["rival_name"].ToString() },
                { "iconId",    Extensions.ToInt(_data["rival_icon_id"]) },
                { "frameId",   Extensions.ToInt(_data["rival_icon_frame_id"]) },
                { "interval",  Extensions.ToInt(_data["time"]) },
                { "own_ranking",   this.grandArena.Ranking },
                { "questId",  _data["grand_arena_quest_id"] },
                { "battleId", 8 },
                { "rivalParties",    rivalParties },
            };

            SceneManager.Instance.StoreSceneData(SceneManager.SceneId.PARTY, sceneData);

            // This view is hidden right after Open is called; the callback passed to Open
            // reactivates it.
            this.partyFormation.Open(() =>
            {
                this.gameObject.SetActive(true);
            });

            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// グランドアリーナヒストリー画面を閉じる
        /// </summary>
        /// <returns><c>true</c>, if grand arena history was closed, <c>false</c> otherwise.</returns>
        public bool CloseGrandArenaHistory()
        {
            //ヒストリー閉じる
            if (this.arenaHistory.activeSelf && this.background.gameObject.activeSelf)
            {
                this.slideButton.SetActive(true);
                this.gameObject.SetActive(true);
                this.arenaHistory.SetActive(false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 防衛パーティ編集画面を閉じる
        /// </summary>
        /// <returns><c>true</c>, if party formation was closed, <c>false</c> otherwise.</returns>
        public bool CloseGrandArenaDefenseParties()
        {
            //防衛パーティ編集画面が開いている場合、閉じる
            if (this.grandArenaDefenseParties.gameObject.activeSelf)
            {
                SetDefenceParty(this.grandArena, selectedDefensePartyId);
                this.grandArenaDefenseParties.gameObject.SetActive(false);
                this.slideButton.SetActive(true);
                this.gameObject.SetActive(true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// グループ変更ボタン押下
        /// </summary>
        public override void PressChangeGroupButton()
        {
            this.grandArena.RequestGetGrandArenaGroupList();
        }

        /// <summary>
        /// 履歴ボタン押下
        /// </summary>
        public override void PressHistoryButton()
        {
            this.grandArena.RequestGetGrandArenaHistoryList();
        }

        /// <summary>
        /// ランキングボタン押下
        /// </summary>
        public override void PressRankingButton()
        {
            SoundPlayer.Instance.PlayButtonOK();
            var sceneData = new Dictionary<string, object>()
            {
                {
                    "tabType", RankingUIView.TypeRankTabGroups.GRAND_ARENA
                }
            };
            SceneManager.Instance.LoadScene(SceneManager.SceneId.RANKING, sceneData);
        }

        /// <summary>
        ///  対戦相手変更のクールダウン解除ボタン押下
        /// </summary>
        public override void PressResetCoolDownButton()
        {
            SoundPlayer.Instance.PlayButtonOK();
            // With too few gems, a purchase prompt opens instead; otherwise the reset request is
            // sent only from the confirmation callback.
            if (GameManager.GetPlayer().gem < this.grandArena.CoolDownResetPrice)
            {
                ShowConfirmPurchaseGem();
            }
            else
            {
                ConfirmUseResourcePopup.Show(2, this.grandArena.CoolDownResetPrice,
                    I18n.Instance.t("arena_reset_cooldown"),
                    this.UIRoot,
                    delegate {
                        this.grandArena.RequestResetGrandArenaCoolDownTime();
                    });
            }
        }

        /// <summary>
        /// 報酬受け取りボタン押下
        /// </summary>
        public override void PressRewardButton()
        {
            // With nothing accumulated, an informational popup is shown and no request is sent.
            if (this.grandArena.Reward <= 0)
            {
                var popup = RecommendPopup.Show(600f, 350f);
                popup.SetContents(RecommendPopup.Type.ARENA_INCREASES_OVER_TIME);
                popup.SetTransformParent(UIRoot);
                return;
            }
            this.grandArena.RequestGetGrandArenaReward();
        }

        /// <summary>
        /// 対戦相手変更ボタン押下
        /// </summary>
        public override void PressReloadRivalsButton()
        {
            this.grandArena.RequestResetGrandArenaRivals();
        }

        /// <summary>
        /// 防衛パーティ設定ボタン押下
        /// </summary>
        public override void PressDefensePartyButton()
        {
            SoundPlayer.Instance.PlayButtonOK();
            this.grandArenaDefenseParties.gameObject.SetActive(true);
            // The edit callback is reassigned each time the list opens, before SetParties
            // populates it.
            this.grandArenaDefenseParties.PressDefencePartyButtonAction = this.PressDefensePartyButtonEvent;
            this.grandArenaDefenseParties.SetParties();
            this.slideButton.SetActive(false);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 防衛パーティ編集ボタン押下
        /// </summary>
        private void PressDefensePartyButtonEvent()
        {
            // The party editor always opens with the DEFENSE_1 type, whichever team is selected
            // here.
            var sceneData = new Dictionary<string, object>()
            {
                { "type", CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1 }
            };
            SceneManager.Instance.StoreSceneData(SceneManager.SceneId.PARTY, sceneData);

            // When the callback runs, it reopens and refreshes the defense list and hides the
            // loading indicator; until then the list is hidden.
            this.partyFormation.Open(() =>
            {
                this.grandArenaDefenseParties.gameObject.SetActive(true);
                this.grandArenaDefenseParties.SetParties();
                LoadingManager.Instance.HideLoading();
            });

            this.grandArenaDefenseParties.gameObject.SetActive(false);
        }

        /// <summary>
        /// 防衛パーティ変更ボタン押下
        /// </summary>
        public void PressChangeTeamButton()
        {
            // Cycles 1 → 2 → 3 → 1. DEFENSE_3 wraps to DEFENSE_1; any lower ID is pre-incremented,
            // and the incremented value is assigned back.
            selectedDefensePartyId = selectedDefensePartyId >= CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_3 ? CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1 : ++selectedDefensePartyId;
            SetDefenceParty(this.grandArena, selectedDefensePartyId);
            this.teamNoText.text = (selectedDefensePartyId - CommonConst.PARTY_ID_GRAND_ARENA_DEFENSE_1 + 1).ToString();
        }

        public override void PressBattleStart(int _index)
        {
            this.grandArena.RequestGrandArenaBattleStartCheck(_index);
        }
    }
}
