/*
 * Builds and drives the mission event screen. Initialize creates a MissionEvent for the requested
 * id and starts the background sprite load alongside the other work. It then fetches the event
 * list, creates a banner for each event whose assets are available, loads the missions of the
 * chosen event, and finally waits for the background. Clicking a banner changes the current
 * EventId and reloads the mission list. Claiming one or all rewards sends a request, refreshes the
 * list and shows a popup with the rewards. Every request made on missionEvent is followed by a
 * per-frame poll of IsWaiting before its results, IsOpen or the lists are read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Frog.AssetBundles;

namespace Saga
{
	/// <summary>  
	/// ミッションイベントのUI  
	/// </summary>  
	public class MissionEventUIView : AchievementBaseView
	{
		[SerializeField]
		private Image backgroundImage; // 背景画像

		[SerializeField]
        private Transform eventScrollContent; // ミッションイベントのスクロールコンテンツ

        [SerializeField]
        private InfiniteScroll achievementScrollContent; // ミッションのスクロールコンテンツ

        [SerializeField]
        private GameObject allAchievedText; // すべて達成済みテキスト

        [SerializeField]
        private Image eventTitleImage; // ミッションイベントタイトルのロゴ画像

        [SerializeField]
        private StyledText eventTitleText; // ミッションイベントタイトルのテキスト

        [SerializeField]
        private Button receiveAllRewardsButton; // ミッション報酬をすべて受け取るボタン

        [SerializeField]
        private StyledText eventTitleTime; // ミッションイベントタイトルの期間テキスト

        /// <summary>
        /// Null until Initialize runs. MissionEventMain reads it afterwards to check IsOpen.
        /// </summary>
        public MissionEvent missionEvent; // ミッションイベント情報

        public IEnumerator Initialize(int _eventId)
        {
			missionEvent = new MissionEvent(_eventId);

			// 背景画像
			string assetPath = "Additional/Images/Backgrounds/bg_1011";
			// Stays false until the load finishes; the final wait depends on the callback setting
			// it.
			bool isBackgroundImageLoaded = false;

			// 背景画像が存在しない場合はスキップ
			if (!ResourceManager.Instance.IsExist(assetPath))
			{
				// A missing asset counts as loaded, so the wait at the end of Initialize does not
				// block on it.
				isBackgroundImageLoaded = true;
			}
			else if (ResourceManager.Instance.GetLoadingState(assetPath) == AssetBundleManager.LoadingState.LOADED)
			{
				// 読み込み済みでダウンロードする必要がなければそのまま設定する
				backgroundImage.sprite = ResourceManager.Instance.Fetch<Sprite>(assetPath);
				isBackgroundImageLoaded = true;
			}
			else
			{
				// The callback may run on a later frame. The list requests below proceed
				// meanwhile, and the flag is awaited only at the end.
				ResourceManager.Instance.GetAssetBundle(assetPath, AssetType.SPRITE, false, (_res) =>
				{
					if (this == null || backgroundImage == null || _res == null)
					{
						// The flag is still set here, so the wait at the end finishes even when
						// the load yields nothing or the view is gone.
						isBackgroundImageLoaded = true;
						return;
					}

					backgroundImage.sprite = _res as Sprite;
					// A tint of 0.4 scales each colour channel of the sprite to 40% and leaves
					// alpha at 1.
					backgroundImage.color = new Color(0.4f, 0.4f, 0.4f, 1.0f); // 背景が明るいので暗くする
					isBackgroundImageLoaded = true;
				}, false);

			}

			// ミッションイベント一覧のリクエスト
			missionEvent.RequestMissionEventList();
            // If the event is closed, Initialize returns before building the lists or waiting for
            // the background. The caller then sees IsOpen false.
            while (missionEvent.IsWaiting)
                yield return null;
            // イベント開催期間が過ぎてたら戻る
            if (!missionEvent.IsOpen)
                yield break;

            // 一覧の作成
            yield return StartCoroutine(CreateMissionEventList());
            // イベント開催期間が過ぎてたら戻る
            if (!missionEvent.IsOpen)
                yield break;

            // リストの更新
            yield return StartCoroutine(UpdateListCoroutine());

			// 背景画像の読み込み完了をまつ
			while (isBackgroundImageLoaded == false)
			{
				// Waits on the flag set either at the top of this method or by the load callback.
				yield return null;
			}
		}

		// ミッションイベントを選択
		private void ChangeMissionEvent(int _eventId)
		{
			// 別のイベントが選択された
			if(missionEvent.EventId != _eventId)
			{
				// 前に選択されていたイベントの情報を取得
				MissionEvent.MissionEventData prevEventData = missionEvent.missionEventList.Find(
					x => x.eventId == missionEvent.EventId);
				// The deselect, the id change and the reload all happen only inside this check.
				// When the current event has no banner entry, a click leaves the selection
				// unchanged. The new banner is highlighted later by UpdateListCoroutine.
				if(prevEventData != null && prevEventData.eventBanner != null)
				{
					// 前のイベントを非選択にする
					prevEventData.eventBanner.SetSelected(false);

					// 別ミッションイベントのクリア状況等を表示
					missionEvent.EventId = _eventId;

					// ミッション一覧を更新
					StartCoroutine(UpdateListCoroutine());
				}
			}			
		}

        /// <summary>
        /// ミッションイベント一覧の作成
        /// </summary>
        private IEnumerator CreateMissionEventList()
        {
            // Set at the end of the asset callback, even when the template prefab fails to
            // instantiate, so the wait below always ends.
            bool isEventBannerCreated = false;
            // 0 means no event has been chosen yet, so an event whose id is 0 can never become the
            // current one.
            int currentMissionEventId = 0;

            // イベントバナー、イベント画像のアセットを読み込む
            ResourceManager.Instance.GetAssetBundle(missionEvent.assetPathList, true, _paths =>
            {
                // ミッションイベント作成
                GameObject missionEventBanner = GameObject.Instantiate((GameObject)ResourceManager.Instance.Fetch("Additional/MissionEvent/MissionEventBanner"));
                // This template is cloned once per event and destroyed after the loop.
                if (missionEventBanner != null)
                {
                    for (int i = 0; i < missionEvent.missionEventList.Count; i++)
                    {
                        // Events whose banner or event sprite is missing, or whose clone lacks a
                        // MissionEventBanner, are skipped and get no entry in the scroll content.
                        GameObject bannerObject = GameObject.Instantiate(missionEventBanner);
                        // 生成できなかったものは出さない
                        if (bannerObject == null)
                            continue;

                        // イベント情報を取得
                        MissionEvent.MissionEventData data = missionEvent.missionEventList[i];
                        // バナー画像とイベント画像
                        if (!_paths.Contains(data.bannerImagePath) ||
                            !_paths.Contains(data.eventImagePath))
                            continue;
                        // ミッションイベントのバナー画像
                        Sprite bannerSprite = ResourceManager.Instance.Fetch<Sprite>(data.bannerImagePath);
                        if (bannerSprite == null)
                            continue;
                        // ミッションイベント画像
                        data.eventImageSprite = ResourceManager.Instance.Fetch<Sprite>(data.eventImagePath);
                        if (data.eventImageSprite == null)
                            continue;

                        // コンポーネント取得
                        MissionEventBanner eventBanner = bannerObject.GetComponent<MissionEventBanner>();
                        if (eventBanner == null)
                            continue;

                        // 選択切り替え用に保存しておく
                        data.eventBanner = eventBanner;

                        // バナー画像
                        eventBanner.image.sprite = bannerSprite;

                        // 親設定
                        bannerObject.transform.SetParent(eventScrollContent.transform, false);
                        // 名前はIDにしておく
                        bannerObject.name = data.eventId.ToString();

                        // 開催期間
                        if (data.isNoTimeLimit)
                        {
                            eventBanner.textRemainingTime.gameObject.SetActive(false);
                        }
                        else
                        {
                            // Remaining time is clamped at zero. For example, an event that ended
                            // 30 seconds ago gives -30, which becomes 0.
                            double span = (data.endDateTime - TimeUtil.UtcNow).TotalSeconds;
                            if (span < 0)
                            {
                                span = 0;
                            }
                            eventBanner.textRemainingTime.text = TimeUtil.SecondsToStringTimeRemaining((int)span);
                            eventBanner.textRemainingTime.gameObject.SetActive(true);
                        }

                        // ミッションイベント概要テキスト
                        eventBanner.textDescription.text = string.Empty;
                        // For example, textId 5 gives "mission_event_text_5". If the key is
                        // missing or its text is empty, the description stays empty.
                        string key = string.Format("mission_event_text_{0}", data.textId);
                        if (I18n.Instance.ContainsKey(key, "mission_event"))
                        {
                            string text = I18n.Instance.t(key, "mission_event");
                            if (!string.IsNullOrEmpty(text))
                            {
                                eventBanner.textDescription.text = text;
                            }
                        }

                        // ミッションすべてクリア済みか
                        eventBanner.SetEventCleared(data.isCleared);

                        // ミッションクリア済み数
                        eventBanner.SetMissionClearedCount(data.clearedCount);

                        // ボタン設定
                        eventBanner.button.onClick.AddListener(() =>
                        {
                            // イベントを変更する
                            ChangeMissionEvent(data.eventId);
                        });

                        // 最初のミッションイベントを保存しておく
                        if (currentMissionEventId == 0)
                        {
                            // The first event that can be shown becomes the fallback selection and
                            // fills the title.
                            currentMissionEventId = data.eventId;

                            // タイトル部分の画像とテキストの設定
                            SetMissionEventTitle(data);
                        }

						// 指定されたミッションイベントを保存しておく
						if (missionEvent.EventId == data.eventId)
						{
							// The requested event overrides the fallback. For example, with
							// displayable events 3 and 7 and a requested id of 7, the title is set
							// for 3 and then replaced by 7.
							currentMissionEventId = data.eventId;

							// タイトル部分の画像とテキストの設定
							SetMissionEventTitle(data);
						}
					}

					Destroy(missionEventBanner);
                }

                isEventBannerCreated = true;

            }, false);

            // ロード待ち
            while (isEventBannerCreated == false)
                yield return null;

            // 表示できるイベントがなければ開催していない扱いにする
            if (currentMissionEventId == 0)
            {
                // With no displayable event, the mission event is treated as not being held.
                // Initialize checks IsOpen right after this.
                missionEvent.IsOpen = false;
            }
            else
            {
                // A requested id that matched no displayable event is replaced here by the first
                // displayable one.
                missionEvent.EventId = currentMissionEventId;
            }
        }

        /// <summary>
        /// ミッションイベントのタイトル部分の画像とテキストの設定
        /// </summary>
        private void SetMissionEventTitle(MissionEvent.MissionEventData _eventData)
        {
            // ロゴ画像設定
            if (eventTitleImage != null)
            {
                eventTitleImage.sprite = _eventData.eventImageSprite;
                eventTitleImage.enabled = true;
            }
            // ロゴ画像のテキスト
            if (eventTitleText != null)
            {
                // The title key uses resourceId, not textId. For example, resourceId 12 gives
                // "mission_event_title_12".
                eventTitleText.text = I18n.Instance.t(string.Format("mission_event_title_{0}", _eventData.resourceId), "mission_event");
            }
            // ロゴ画像の期間テキスト
            if (eventTitleTime != null)
            {
                // The localized period format receives the event's end time, converted by
                // TimeUtil.ToLocalTimeString, as argument {0}.
                eventTitleTime.text = string.Format(I18n.Instance.t("mission_event_period", string.Empty), TimeUtil.ToLocalTimeString(_eventData.endDateTime, null));
            }
        }

        // ミッションの一覧を更新
        public override IEnumerator UpdateListCoroutine()
        {
            // ローディング表示開始
            LoadingManager.Instance.ShowLoading(1f);

            // ミッション一覧のリクエスト
            missionEvent.RequestMissionList();
            // Polls once per frame until the mission list response for the current EventId has
            // arrived.
            while (missionEvent.IsWaiting)
                yield return null;

            // リスト更新
            if (achievementScrollContent.isInitialized)
            {
                // Existing items are reset before the list is re-initialized with the new mission
                // count.
                achievementScrollContent.ResetData();
            }

            // Initialize is called once to create the items so each can be linked to this view,
            // and again afterwards so the shown items reflect the updated data.
            achievementScrollContent.Initialize(missionEvent.missionList.Count, 0);

            // リストを作成したタイミングでやりたい処理
            foreach (RectTransform item in achievementScrollContent.GetItemList())
            {
                var itemAchievement = item.GetComponent<ItemAchievement>();
                if (itemAchievement != null)
                {
                    // Gives each created item a reference to this view.
                    itemAchievement.SetAchievementView(this);
                }
            }

            // 更新し終わった段階でリストの画像表示を合わせる
            achievementScrollContent.Initialize(missionEvent.missionList.Count, 0);
            
            // すべて達成済みテキスト表示設定
            allAchievedText.SetActive(missionEvent.IsEventCleared);

            // 選択されているイベントのバナー情報にそれぞれ反映する
            MissionEvent.MissionEventData eventData = missionEvent.missionEventList.Find(
                _data => _data.eventId == missionEvent.EventId);
            // Banner state, the title and the receive-all button are updated only when the
            // selected event has a banner.
            if (eventData != null && eventData.eventBanner != null)
            {
                // イベントクリア状況
                eventData.eventBanner.SetEventCleared(missionEvent.IsEventCleared);

                // ミッションクリア状況
                eventData.eventBanner.SetMissionClearedCount(missionEvent.MissionClearedCount);
                // 選択状態
                eventData.eventBanner.SetSelected(true);

                // イベントの画像、期間テキストを再度設定する
                SetMissionEventTitle(eventData);

                // まとめて受け取りボタン表示判断
                if (receiveAllRewardsButton != null)
                {
                    // The receive-all button keeps its previous visibility when the branch above
                    // is skipped.
                    receiveAllRewardsButton.gameObject.SetActive(missionEvent.IsReceiveAllFlag);
                }
            }

            // ローディング非表示
            LoadingManager.Instance.HideLoading();
        }

        // 報酬を受け取る処理を行う
        public override void AchievedUpdateList(AchievementData _achievementData)
        {
            // The reward request runs in a coroutine so that this override can return immediately.
            StartCoroutine(AchievedUpdateListCoroutine(_achievementData));
        }

        // 報酬を受け取る処理を行う
        private IEnumerator AchievedUpdateListCoroutine(AchievementData _achievementData)
        {
            // ローディング表示開始
            LoadingManager.Instance.ShowLoading(1f);

            // 報酬を受け取るパラメーター
            GameManager.GetPlayer().SetPlayerParameterBeforeLevelUp(0);

            // ミッション取得
            var mission = _achievementData as MissionData;
            // If the data is not MissionData, no request is sent. ReceiveMissionEventRewards still
            // runs, refreshing the list and showing whatever missionRewards already holds.
            if (mission != null)
            {
                // 報酬受取のリクエスト
                missionEvent.RequestGetMissionEventReward(mission);

                while (missionEvent.IsWaiting)
                    yield return null;
            }

            yield return StartCoroutine(ReceiveMissionEventRewards());
        }

        // 達成状況を返す
        public override AchievementData GetAchievementData(int _index)
        {
            // Indices at or beyond the mission count return null.
            if (_index < missionEvent.missionList.Count)
            {
                return missionEvent.missionList[_index];
            }

            return null;
        }

        // 全てのミッションの報酬を受け取るボタンが押された
        public void PressReceiveAllAchievementRewards()
        {
            // With nothing cleared, no request is sent. An empty reward popup with state 1 is
            // shown directly instead.
            if (missionEvent.MissionClearedCount <= 0)
            {
                ItemReceivedPopup.Show(new List<StashData>(), transform, 1, null);
            }
            else
            {
                StartCoroutine(ReceiveAllMissionEventRewardsCoroutine());
            }
        }

        /// <summary>
        /// ミッション報酬を受け取る（全体）
        /// </summary>
        private IEnumerator ReceiveAllMissionEventRewardsCoroutine()
        {
            // ローディング表示開始
            LoadingManager.Instance.ShowLoading(1f);

            // 報酬を受け取るパラメーター
            GameManager.GetPlayer().SetPlayerParameterBeforeLevelUp(0);

            // リクエスト
            missionEvent.RequestGetAllMissionEventRewards();
            while (missionEvent.IsWaiting)
                yield return null;

            yield return StartCoroutine(ReceiveMissionEventRewards());
        }

        /// <summary>
        /// ミッション報酬として獲得した物を明示する
        /// </summary>
        private IEnumerator ReceiveMissionEventRewards()
        {
            // 報酬表示データ作成
            List<Dictionary<string, int>> awardDataList = new List<Dictionary<string, int>>();
            // The rewards and StateRewardResult are captured before the list refresh below sends
            // another request through the same missionEvent.
            for (int i = 0; i < missionEvent.missionRewards.Count; i++)
            {
                awardDataList.Add(new Dictionary<string, int>()
                {
                    { "content_type", missionEvent.missionRewards[i].contentType },
                    { "content_id", missionEvent.missionRewards[i].contentId },
                    { "content_amount", missionEvent.missionRewards[i].amount },
                    { "content_star", missionEvent.missionRewards[i].star },
                    { "equipment_type", missionEvent.missionRewards[i].equipmentType },
                });
            }

            // ミッション報酬獲得状態
            int state = missionEvent.StateRewardResult;

            // リストの更新
            yield return StartCoroutine(UpdateListCoroutine());

            // 報酬表示キュー
            if (awardDataList.Count > 0)
            {
                // The popup appears only when there is at least one reward. With none, neither the
                // popup nor the jingle is shown.
                var itemReceivedPopup = ItemReceivedPopup.Show(awardDataList, this.transform, state, null);
                // 報酬受け取り後に実行される処理をセットする
                if (itemReceivedPopup != null)
                {
                    // When the popup closes, the level-up check runs on a SceneMainBase on this
                    // same GameObject. The feature-unlock check runs only if a level-up was shown.
                    itemReceivedPopup.SetCloseAction(() =>
                    {
                        // プレイヤーのレベルアップチェック
                        var sceneMain = this.GetComponent<SceneMainBase>();
                        if (sceneMain != null && sceneMain.CheckAndShowPlayerLevelup())
                        {
                            // レベルアップ時に機能解禁の処理を行う
                            sceneMain.CheckUnlockFeature();
                        }

                    });

                    // Played only when the popup was actually created.
                    SoundPlayer.Instance.PlaySE(SoundPlayer.SE.ITEM_GET_JINGLE01, null);
                }
            }
        }
    }
}
