/*
 * Builds the event summary screen from EventSummaryData. Initialize runs InitializeProcess as a
 * coroutine and returns it, so callers can yield until the screen is ready. InitializeProcess
 * loads the logos and then waits for the character illustrations. After that it starts the shop
 * icon, background, effect and banner loads and fills the text fields. Each load sets a flag, and
 * at the end the coroutine waits until all six flags are true. Missing assets count as loaded, so
 * the wait never depends on them. folderPath is set first and shared with the banner coroutine.
 * The button handlers play a sound and hand off to main for scene changes and popups.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Frog.AssetBundles;

namespace Saga
{
    /// <summary>
    /// All references are serialized from the prefab. Handlers read shop and ranking data from
    /// main.eventSummary rather than from the data passed to Initialize.
    /// </summary>
    public class EventSummaryUIView : MonoBehaviour
    {
        #region fields

        [SerializeField]
        private GameObject header;

        [SerializeField]
        private GameObject banner;

        [SerializeField]
        private GameObject endDisplay;

        [SerializeField]
        private EventSummaryMain main;

        [SerializeField]
        private Image backgroundImage;

        [SerializeField]
        private Image eventLogo;

        [SerializeField]
        private Image eventLogoEnd;

        /// <summary>
        /// Filled in order from backgroundCharacters; entries beyond the shorter of the two lists
        /// stay untouched.
        /// </summary>
        [SerializeField]
        private Image[] characterIllustration;

        [SerializeField]
        private Text score;

        [SerializeField]
        private Text season;

        [SerializeField]
        private Text seasonEndAt;

        [SerializeField]
        private Text ranking;

        [SerializeField]
        private Text eventEndAt;

        [SerializeField]
        private GameObject shopButton;

        [SerializeField]
        private Image shopButtonImage;
        
        /// <summary>
        /// Toggled by SetSeasonRewardIcon.
        /// </summary>
        [SerializeField]
        private GameObject seasonReward;

        /// <summary>
        /// Parent of the banner copies made in SetEventSummaryBanner.
        /// </summary>
        [SerializeField]
        private Transform eventScrollContent;

        [SerializeField]
        private Text copyRight;

        /// <summary>
        /// Field rather than local because the banner coroutine sets it. It is false while banners
        /// are pending and is part of the final wait condition.
        /// </summary>
        private bool isBannerReady = false;

        /// <summary>
        /// Prefix of the per-event resource folder; event id 7 gives "EventSummary/Res_7/".
        /// </summary>
        private const string EVENT_SUMMARY_PATH = "EventSummary/Res_";
        #endregion


        #region public methods
        /// <summary>
        /// Returning the Coroutine lets the caller yield on the whole setup.
        /// </summary>
        public Coroutine Initialize(EventSummaryData _eventSummary, int _eventSummaryId)
        {
            return StartCoroutine(InitializeProcess(_eventSummary, _eventSummaryId));
        }

        /// <summary>
        /// Set at the start of InitializeProcess and read later by SetEventSummaryBanner, which is
        /// started afterwards in the same process.
        /// </summary>
        private string folderPath = string.Empty;

        /// <summary>
        /// EventSummaryの初期化処理
        /// </summary>
        /// <param name="_eventSummary"></param>
        /// <param name="_eventSummaryId"></param>
        private IEnumerator InitializeProcess(EventSummaryData _eventSummary, int _eventSummaryId)
        {
            folderPath = EVENT_SUMMARY_PATH + _eventSummaryId.ToString() + "/";

            // LogoFetch
            bool isLogoLoaded = false;
            // Holds only the logo paths that are not yet loaded, so one batch request covers
            // whichever are missing.
            Dictionary<string, AssetType> logoPaths = new Dictionary<string, AssetType>();
            string logoPath = I18n.Instance.GetImagePath(folderPath + "logo");
            string logoTitlePath = I18n.Instance.GetImagePath(folderPath + "logo_frame_title");

            // When either Image is unassigned or either asset does not exist, the logo step counts
            // as done and the images are not touched.
            if (eventLogo == null || eventLogoEnd == null)
            {
                isLogoLoaded = true;
            }
            else if (!Singleton<ResourceManager>.Instance.IsExist(logoPath) 
                || !Singleton<ResourceManager>.Instance.IsExist(logoTitlePath))
            {
                isLogoLoaded = true;
            }
            else
            {
                if(Singleton<ResourceManager>.Instance.GetLoadingState(logoPath) != AssetBundleManager.LoadingState.LOADED)
                {
                    logoPaths.Add(logoPath, AssetType.SPRITE);
                }

                if(Singleton<ResourceManager>.Instance.GetLoadingState(logoTitlePath) != AssetBundleManager.LoadingState.LOADED)
                {
                    logoPaths.Add(logoTitlePath, AssetType.SPRITE);
                }

                // When both logos are already loaded, the images are set at once without a
                // request.
                if (logoPaths.Count > 0)
                {
                    Singleton<ResourceManager>.Instance.GetAssetBundle(logoPaths, true, (_res) =>
                        {
                            SetLogoImages(logoPath, logoTitlePath);
                            isLogoLoaded = true;
                        });
                }
                else
                {
                    SetLogoImages(logoPath, logoTitlePath);
                    isLogoLoaded = true;
                }
            }

            // Get Character Standing Images
            bool isCharacterImageLoaded = false;
            // Each material's completion callback increments this counter. With 3 background
            // characters and 2 images, amount is 2 and the loop waits for two callbacks.
            int loadCounter = 0;
            if (characterIllustration == null)
            {
                isCharacterImageLoaded = true;
            }
            else
            {
                int amount = Mathf.Min(_eventSummary.backgroundCharacters.Count, characterIllustration.Length);
                for (int i = 0; i < amount; ++i)
                {
                    characterIllustration[i].material = Character.CreateStandingMaterial(
                            _eventSummary.backgroundCharacters[i].id,
                            _eventSummary.backgroundCharacters[i].grade,
                            () => {
                                loadCounter++;
                            });
                }
                // This wait holds up the rest of InitializeProcess, so the shop icon, texts,
                // background and effect start only after the illustrations finish.
                while (loadCounter < amount)
                {
                    yield return null;
                }
                isCharacterImageLoaded = true;

                for (int i = 0; i < amount; i++)
                {
                    // Only the vertical position comes from the offset master; x is kept, and
                    // characters without an offset keep their position.
                    CharacterOffset characterOffset = GameManager.Instance.master.CharacterOffsetMaster.Data.GetCharacterOffset(_eventSummary.backgroundCharacters[i].id);
                    if(characterOffset != null)
                    {
                        RectTransform rt = characterIllustration[i].GetComponent<RectTransform>();
                        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, characterOffset.HomeSceneImageOffset);
                    }

                    // An illustration is shown only after its material and offset are set.
                    characterIllustration[i].gameObject.SetActive(true);
                }
            }

            // ShopButton Hide
            if (shopButton != null)
            {
                // The shop button is hidden when shopId is 0 or negative.
                shopButton.gameObject.SetActive(_eventSummary.shopId > 0);
            }

            // Fetch ShopIcon
            var shopIconAtlasPath = "Additional/Images/icon_shop";

            bool isShopIconLoaded = false;
            // The flag is set whenever this callback runs, even if the atlas or the named sprite
            // is missing; in that case the button keeps its current sprite.
            Singleton<ResourceManager>.Instance.GetAssetBundle(shopIconAtlasPath, AssetType.SPRITESHEET, false, (_paths) => {

                var atlases = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(shopIconAtlasPath, _eventSummary.shopIconName);

                if (atlases != null)
                {
                    // Picks, from the fetched sub-assets, the sprite whose name equals
                    // shopIconName.
                    var atlas = System.Array.Find(atlases, (res) => { return res.name == _eventSummary.shopIconName; }) as Sprite;

                    if (atlas != null)
                    {
                        shopButtonImage.color = new Color(192f, 192f, 192f, 255f);
                        shopButtonImage.sprite = atlas;
                    }
                }

                isShopIconLoaded = true;
            }, false);

            // DateText
            var aquireEndMinute = string.Format("{0:D2}", _eventSummary.acquireDeadline.Minute);
            // Arguments are month, day, hour and the minute padded to two digits; 5 minutes shows
            // as "05".
            eventEndAt.text = string.Format(I18n.Instance.t("event_summary_result_recieve_period", string.Empty),
                _eventSummary.acquireDeadline.Month, _eventSummary.acquireDeadline.Day, _eventSummary.acquireDeadline.Hour, aquireEndMinute);

            // CopyRight
            copyRight.text = I18n.Instance.t("event_summary_copy_right_" + _eventSummaryId.ToString(), string.Empty);

            // A finished event skips the banner, season, score and ranking texts and switches to
            // the end layout. The banner flag is set at once because no banners are built.
            if (_eventSummary.isEventFinished)
            {
                isBannerReady = true;
                SetEventEndDisplay();
            }
            else
            {
                isBannerReady = false;

                // Set Event Banner
                // Check for nil as banner is optional
                if (_eventSummary.eventSummaryBanner != null)
                {
                    // The banner coroutine runs on its own and sets isBannerReady when it is done.
                    StartCoroutine(SetEventSummaryBanner(_eventSummary.eventSummaryBanner, _eventSummaryId));
                }
                else
                {
                    isBannerReady = true;
                }

                // Season Text
                season.text = I18n.Instance.t("event_summary_season_" + _eventSummary.season.ToString(), string.Empty);

                //SeasonEndText
                var minute = string.Format("{0:D2}", _eventSummary.seasonEndAt.Minute);
                // Compared in UTC. After the season end a fixed text is shown; before it, the end
                // date is formatted.
                if (_eventSummary.seasonEndAt.ToUniversalTime() < TimeUtil.UtcNow)
                {
                    seasonEndAt.text = I18n.Instance.t("event_summary_season_end", string.Empty);
                }
                else
                {
                    seasonEndAt.text = string.Format(I18n.Instance.t("event_summary_season_end_at", string.Empty),
                        _eventSummary.seasonEndAt.Month, _eventSummary.seasonEndAt.Day, _eventSummary.seasonEndAt.Hour, minute);
                }

                // EventScore Text
                score.text = string.Format(I18n.Instance.t("event_summary_score_header_" + _eventSummaryId, string.Empty), _eventSummary.score.ToString());

                // Ranking Text
                if (_eventSummary.ranking <= 0)
                {
                    // A ranking of zero or below shows " - " in place of a place number.
                    ranking.text = string.Format(I18n.Instance.t("event_summary_place", string.Empty), " - ");
                }
                else
                {
                    ranking.text = string.Format(I18n.Instance.t("event_summary_place", string.Empty), _eventSummary.ranking.ToString());
                }
            }


            // Set Background image
            bool isBackgroundLoaded = false;
            // Event 7 gives "bg_event_summary_7", and "bg_event_summary_7_end" once the event is
            // finished.
            string backgroundSpritePath = "Additional/Images/Backgrounds/bg_event_summary_" + _eventSummaryId.ToString();
            if (_eventSummary.isEventFinished)
            {
                backgroundSpritePath = backgroundSpritePath + "_end";
            }
            // Three cases: an absent asset leaves the image unchanged, a loaded one is fetched at
            // once, and otherwise the asset is requested.
            if (!Singleton<ResourceManager>.Instance.IsExist(backgroundSpritePath))
            {
                isBackgroundLoaded = true;
            }
            else if (Singleton<ResourceManager>.Instance.GetLoadingState(backgroundSpritePath) == AssetBundleManager.LoadingState.LOADED)
            {
                backgroundImage.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(backgroundSpritePath);
                isBackgroundLoaded = true;
            }
            else
            {
                Singleton<ResourceManager>.Instance.GetAssetBundle(backgroundSpritePath, AssetType.SPRITE, false, (_res) => {
                    // The view may be destroyed before the callback runs. The flag is also set
                    // when _res is null, so a failed load does not keep the final wait going.
                    if (this == null || backgroundImage == null || _res == null)
                    {
                        isBackgroundLoaded = true;
                        return;
                    }

                    backgroundImage.sprite = _res as Sprite;
                    isBackgroundLoaded = true;
                }, false);
            }

            // Set Effect
            bool isEffectLoaded = false;
            // effectId is appended as is to form the prefab name.
            string effectPath = "Additional/Effects/EF_UI/Prefab/EF_UI_bg_" + _eventSummary.effectId;

            if (!Singleton<ResourceManager>.Instance.IsExist(effectPath))
            {
                isEffectLoaded = true;
            }
            else if (Singleton<ResourceManager>.Instance.GetLoadingState(effectPath) == AssetBundleManager.LoadingState.LOADED)
            {
                var eff = Instantiate<GameObject>(Singleton<ResourceManager>.Instance.Fetch<GameObject>(effectPath));
                Transform tr = eff.transform;
                tr.SetParent(this.transform, false);
                // The effect becomes the first child of this view and is placed at z = 5 in world
                // space.
                tr.SetAsFirstSibling();
                tr.position = new Vector3(0, 0, 5);
                isEffectLoaded = true;
            }
            else
            {
                Singleton<ResourceManager>.Instance.GetAssetBundle(effectPath, AssetType.COMMON, false, (_res) => {
                    // As with the background, the flag is set even when the view is gone or the
                    // asset is not a GameObject, so the final wait can finish.
                    if (this == null || this.gameObject == null || (_res as GameObject) == null)
                    {
                        isEffectLoaded = true;
                        return;
                    }

                    var eff = Instantiate(_res as GameObject);
                    Transform tr = eff.transform;
                    tr.SetParent(this.transform, false);
                    tr.SetAsFirstSibling();
                    tr.position = new Vector3(0, 0, 5);
                    isEffectLoaded = true;
                }, false);
            }

            #region Season Reward
            // Decided at once from the data's IsRewardExist.
            SetSeasonRewardIcon(_eventSummary.IsRewardExist());
            #endregion

            // Each branch above sets its flag on success, on an absent asset and on the guarded
            // failure paths. The loop ends once every pending callback has run.
            while (!(isEffectLoaded && isBackgroundLoaded && isShopIconLoaded && isLogoLoaded && isBannerReady && isCharacterImageLoaded)) { yield return null; }
        }

        /// <summary>
        /// Eventバナーの作成
        /// </summary>
        private IEnumerator SetEventSummaryBanner(List<EventSummaryBannerData> _eventSummaryBanner, int _eventSummaryId)
        {
            // The localisation file must be loaded before banner texts are read from it.
            I18n.Instance.Load("event_summary_data");
            while (!I18n.Instance.IsLoaded("event_summary_data")) { yield return null; }

            Singleton<ResourceManager>.Instance.GetAssetBundle("Additional/EventSummary/EventSummaryBanner", AssetType.COMMON, false, (_bannerPrefab) =>
            {
                // Without the banner prefab nothing is built, and the banners count as ready.
                if (_bannerPrefab == null)
                {
                    isBannerReady = true;
                    return;
                }

                // Gathers distinct existing sprite paths. Banners sharing a resourcesId share one
                // entry, and paths that do not exist are skipped.
                var atlasLoadingAssets = new Dictionary<string, AssetType>();
                //読み込むアトラスの登録
                for (var i = 0; i < _eventSummaryBanner.Count; i++)
                {
                    var imagePath = string.Format(folderPath + "Banner/banner_eventsummary_{0}", _eventSummaryBanner[i].resourcesId.ToString());
                    var atlasPath = I18n.Instance.GetImagePath(imagePath);

                    if (!Singleton<ResourceManager>.Instance.IsExist(atlasPath))
                        continue;

                    if (!atlasLoadingAssets.ContainsKey(atlasPath))
                    {
                        atlasLoadingAssets.Add(atlasPath, AssetType.SPRITE);
                    }
                }

                //画像の作成
                Singleton<ResourceManager>.Instance.GetAssetBundle(atlasLoadingAssets, true, (_paths) => {
                    // Counts banners that received a sprite and were placed in the scroll content.
                    var createdBannerCount = 0;
                    for (var index = 0; index < _eventSummaryBanner.Count; index++)
                    {
                        var user_EventMessage = _eventSummaryBanner[index];
                        var instancedBannerPrefab = Instantiate(_bannerPrefab as GameObject);
                        if (instancedBannerPrefab == null) continue;

                        var imagePath = string.Format(folderPath + "Banner/banner_eventsummary_{0}", _eventSummaryBanner[index].resourcesId.ToString());
                        var atlasPath = I18n.Instance.GetImagePath(imagePath);

                        var atlas = Singleton<ResourceManager>.Instance.Fetch<Sprite>(atlasPath);

                        // A banner whose sprite cannot be fetched gets no sprite, parent, text or
                        // listener.
                        if (atlas == null) continue;

                        var bannerImage = instancedBannerPrefab.GetComponent<Image>();
                        bannerImage.sprite = atlas;
                        instancedBannerPrefab.transform.SetParent(eventScrollContent.transform, false);
                        // Named by its position in the list, so names follow list indices even
                        // when earlier banners were skipped.
                        instancedBannerPrefab.name = index.ToString();

                        //バナーにテキストアイコンをセットする
                        var newIcon = instancedBannerPrefab.transform.Find("Contents/New").gameObject;
                        var badge = instancedBannerPrefab.transform.Find("Contents/Badge").gameObject;
                        var message = instancedBannerPrefab.transform.Find("Contents/DetailText").GetComponent<StyledText>();

                        // The New and Badge marks follow the flags in the banner data.
                        newIcon.SetActive(user_EventMessage.isEnableNewIcon);
                        badge.SetActive(user_EventMessage.isEnableBadgeIcon);

                        //バナーテキスト設定
                        I18n.Instance.Load("event_summary_data");
                        // Event 7 with textId 2 gives key "event_summary_banner_7_2".
                        string k = string.Format("event_summary_banner_{0}_{1}", _eventSummaryId.ToString(), user_EventMessage.textId.ToString());
                        message.text = I18n.Instance.t(k, "event_summary_data");
                        // user_EventMessage is declared inside the loop, so each listener captures
                        // its own banner data.
                        instancedBannerPrefab.GetComponent<Button>().onClick.AddListener(() => { OnClickBanner(user_EventMessage); });
                        createdBannerCount++;
                    }

                    if (createdBannerCount == 0)
                    {
                        isBannerReady = true;
                    }
                    else
                    {
                        isBannerReady = true;
                    }
                });
            }, false);
        }

        #region ButtonAction
        
        /// <summary>
        /// ショップ画面遷移
        /// </summary>
        public void OnClickShopButton()
        {
            SoundPlayer.Instance.PlayButtonOK();
            // The shop id is read from main.eventSummary.
            SceneManager.Instance.LoadScene(SceneManager.SceneId.SHOP, main.eventSummary.shopId);
        }

        /// <summary>
        /// ランキング画面遷移
        /// </summary>
        public void OnClickRankingButton(int _tabId = 0)
        {
            SoundPlayer.Instance.PlayButtonOK();
            int tabId = 0;
            // 0 means "use main's rankingTabId"; any other value is used as the tab directly.
            if (_tabId == 0)
            {
                tabId = main.eventSummary.rankingTabId;
            }
            else
            {
                tabId = _tabId;
            }

            // The ranking scene receives the tab under the key "tabType".
            var data = new Dictionary<string, object> { { "tabType", tabId } };
            SceneManager.Instance.LoadScene(SceneManager.SceneId.RANKING, data);
        }

        /// <summary>
        /// 報酬情報用ボタン
        /// </summary>
        public void OnClickRewardButton()
        {
            SoundPlayer.Instance.PlayButtonOK();
            main.ShowRewardInformationPopup();
        }

        /// <summary>
        /// 達成Rankingの報酬の獲得状況表示ボタン
        /// </summary>
        public void OnClickShowAquiredRewardButton(int _season)
        {
            // Started on main, so the coroutine runs on main's component instead of this view.
            main.StartCoroutine(main.ShowRewardPopupProcess(_season));
        }

        /// <summary>
        /// シーズン履歴の表示
        /// </summary>
        public void OnClickSeasonHistoryButton()
        {
            SoundPlayer.Instance.PlayButtonOK();
            main.StartCoroutine(main.SetEventSummarySeasonHistoryPopup());
        }

        /// <summary>
        /// バナーをタップした時の挙動
        /// </summary>
        public void OnClickBanner(EventSummaryBannerData _eventSummaryBannerData)
        {
            SoundPlayer.Instance.PlayButtonOK();
            main.StartCoroutine(main.ClickBannerProcess(_eventSummaryBannerData));
        }

        /// <summary>
        /// 報酬ボタン押下
        /// </summary>
        /// <param name="_season"></param>
        public void OnClickGetRewardButton(int _season)
        {
            main.StartCoroutine(main.GetRankingReward(_season));
        }

        #endregion // ButtonActoin


        /// <summary>
        /// ロゴの設定
        /// </summary>
        /// <param name="_logoPath"></param>
        /// <param name="_logoTitlePath"></param>
        private void SetLogoImages(string _logoPath, string _logoTitlePath)
        {
            // The title asset goes to eventLogo and the plain logo to eventLogoEnd; a missing
            // sprite disables that Image instead.
            Sprite logo = Singleton<ResourceManager>.Instance.Fetch<Sprite>(_logoTitlePath);
            if (logo != null)
            {
                eventLogo.sprite = logo;
            }
            else
            {
                eventLogo.enabled = false;
            }
            Sprite logoEnd = Singleton<ResourceManager>.Instance.Fetch<Sprite>(_logoPath);
            if (logoEnd != null)
            {
                eventLogoEnd.sprite = logoEnd;
            }
            else
            {
                eventLogoEnd.enabled = false;
            }
        }

        /// <summary>
        /// シーズン報酬アイコンの表示切り替え
        /// </summary>
        public void SetSeasonRewardIcon(bool _rewardExist)
        {
            // Called from InitializeProcess and public, so other code can refresh the icon later.
            seasonReward.SetActive(_rewardExist);
        }

        /// <summary>
        /// イベント期間外画面とイベント期間内画面の切り替え
        /// trueにすると期間外イベント表示になる
        /// </summary>
        public void SetEventEndDisplay(bool eventEnd = true)
        {
            // true hides the header and banner and shows the end layout; false does the opposite.
            header.SetActive(!eventEnd);
            banner.SetActive(!eventEnd);
            endDisplay.SetActive(eventEnd);
            for(int i = 0; i < characterIllustration.Length; ++i)
            {
                // Only illustrations with a non-null material are toggled.
                if(characterIllustration[i].material != null)
                {
                    characterIllustration[i].gameObject.SetActive(!eventEnd);
                }
            }
            
        }

        /// <summary>
        /// ヘルプの説明
        /// </summary>
        public void OnClickHelpButton()
        {
            SoundPlayer.Instance.PlayButtonOK();
            // Help popup of 980 by 660; if Show returns null, no help content is requested.
            var informationPopup = InformationPopup.Show(980f, 660f);
            if (informationPopup == null)
            {
                return;
            }
            informationPopup.LoadRequestHelp("event_summary");
        }


        #endregion // public methods
    }
}
