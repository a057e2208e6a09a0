/*
 * Builds and shows one chapter page of a quest map. Initialize stores the chapter and its map
 * collection, shows the loading screen and starts InitializeCoroutine on the main component. That
 * coroutine loads the background sprites, fetches the next chapter's data (and, for chapter 2, the
 * chapter after that), sets the page buttons and then starts SetUpMapData. SetUpMapData sets the
 * title and the next-map balloon, places quest icons and roads, loads the map sprite and its
 * effect, and waits for rendering before fading in. Page changes rerun Initialize through
 * ChangeMapCoroutine, and every placed object goes into mapObjects so a redraw or ClearData can
 * destroy it.
 */
using UnityEngine;
using Frog.AssetBundles;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Saga.Tutorials;

namespace Saga
{
    public class QuestMapUIView : MonoBehaviour
    {
        /// <summary>
        /// Sprite sheet holding the quest symbol and arrow sprites. SetUpMapData loads it and
        /// PlacementMapIcon reads from it.
        /// </summary>
        private const string MAP_SYMBOL_PATH = "Additional/Images/icon_quest_001";
        /// <summary>
        /// For this chapter, the chapter two ahead is also fetched and searched for a balloon when
        /// the next chapter gives none.
        /// </summary>
        private const int ADDITIONAL_BALLOON_CHECK_CHAPTER = 2;

        [SerializeField]
        protected QuestMapMain main;
        public QuestMapMain Main
        {
            get { return this.main; }
            set { this.main = value; }
        }

        [SerializeField]
        private Image bg;
        [SerializeField]
        private Image bgBook;
        [SerializeField]
        private RectTransform road;
        [SerializeField]
        private RectTransform map;
        [SerializeField]
        private RectTransform balloon;

        [SerializeField]
        private Camera mapRenderCamera;
        public Camera MapRenderCamera
        {
            get { return this.mapRenderCamera; }
            set { this.mapRenderCamera = value; }
        }
        [SerializeField]
        private Image mapImage;
        public Image MapImage
        {
            get { return this.mapImage; }
            set { this.mapImage = value; }
        }

        [SerializeField]
        private Camera CharacterRenderCamera;
        [SerializeField]
        private Image imageCharacter;

        [SerializeField]
        private Text chapterName;

        [SerializeField]
        private GameObject buttonPrevMap;
        [SerializeField]
        private GameObject buttonNextMap;
        /// <summary>
        /// When true, the next finished setup fades in instead of just hiding the loading screen.
        /// It is cleared after the first fade, so later redraws only hide the screen.
        /// </summary>
        private bool fadeIn = true;
        /// <summary>
        /// Quest whose detail opens on its own once setup has finished, if EnableQuest allows it.
        /// </summary>
        private System.Nullable<int> showQuestId = null;

        [SerializeField]
        private QuestMapIconUIView baseMapIcon;
        [SerializeField]
        private GameObject roadPrefab;
        [SerializeField]
        private QuestDetailUIView questDetail;
        public QuestDetailUIView QuestDetail
        {
            get{ return this.questDetail; }
            set{ this.questDetail = value; }
        }

        [SerializeField]
        private StarTreasureUIView starTreasure;
        [SerializeField]
        protected GameObject ActorImagePrefab;
        [SerializeField]
        private I18nImage nextMapBalloon;

        /// <summary>
        /// The three flags below are polled by IsInitialized and by the wait loops at the end of
        /// SetUpMapData.
        /// </summary>
        private bool isRenderingDone = false;
        private bool isInitializedMap = false;
        private bool isCharacter = false;
        protected QuestMap data;
        protected QuestMaps questMaps;
        /// <summary>
        /// Every instance placed on the map, road or balloon layer, plus the background effect.
        /// They are destroyed at the start of SetUpMapData and in ClearData.
        /// </summary>
        private List<GameObject> mapObjects = new List<GameObject>();

        /// <summary>
        /// Images that had a sprite assigned; OnDestroy sets each of their sprites to null.
        /// </summary>
        private List<Image> setImageList = new List<Image>();
        /// <summary>
        /// Asset paths requested by this view. The shown code only adds to it and clears it in
        /// OnDestroy.
        /// </summary>
        private List<string> loadList = new List<string>();
        /// <summary>
        /// First-in, first-out record of map image paths loaded here. MapImageLoaded keeps at most
        /// five and unloads the oldest.
        /// </summary>
        private Queue<string> cachedMapImagePath = new Queue<string>();

        private QuestMapCharacterController characterController = null;
        private GameObject characterTexture = null;

        [SerializeField]
        private GameObject buttonCharacterQuest;
        [SerializeField]
        private GameObject buttonQuests;

        /// <summary>
        /// Assigned from outside. Passed to scenario quest icons and to the scenario detail view.
        /// </summary>
        public Dictionary<string, Sprite> scenarioQuestResourceSprites;


        private void Awake()
        {
        }

        /// <summary>
        /// True only after SetUpMapData has finished, the map render pass has completed and the
        /// character controller reports ready. characterController is created in Initialize, so
        /// call this after Initialize.
        /// </summary>
        public bool IsInitialized()
        {
            return this.isInitializedMap && this.isRenderingDone && this.characterController.ready;
        }
            
        /// <summary>
        /// Finds the character camera by name on every call, but creates the controller only once
        /// and keeps it across chapter changes. Resetting isInitializedMap keeps IsInitialized
        /// false until the new setup finishes. The coroutine runs on main, so its lifetime follows
        /// that component rather than this view.
        /// </summary>
        public virtual void Initialize(QuestMap _data, QuestMaps _questMaps, bool _fadeIn = false, System.Nullable<int> _showQuestId = null)
        {
            this.CharacterRenderCamera = GameObject.Find("Character Render Camera").GetComponent<Camera>();
            if (this.characterController == null)
            {
                this.characterController = new QuestMapCharacterController();
                this.characterController.SetMain(this.main, this.CharacterRenderCamera);
            }

            // The feature flag decides which of the two quest buttons is shown.
            SetLockedQuestUI(GameManager.GetFeature().IsOpened("locked_quest"));

            this.data = _data;
            this.questMaps = _questMaps;
            this.showQuestId = _showQuestId;
            this.fadeIn = _fadeIn;

            this.isInitializedMap = false;
            this.isCharacter = false;

            LoadingManager.Instance.ShowLoading();
            this.main.StartCoroutine(InitializeCoroutine());
        }

        /// <summary>
        /// Waits for the background loads, then for the chapter data requests. Only a finished
        /// request state leads on to SetUpMapData; any other state returns to the home scene.
        /// </summary>
        protected virtual IEnumerator InitializeCoroutine()
        {
            var isBgWait = false;
            var isBookWait = false;
            // If the background bundle is already loaded, the sprite is set at once. Otherwise the
            // image is hidden, isBgWait is raised and the load callback clears it. The callback
            // checks this against null because a destroyed Unity object compares equal to null,
            // and the view may be gone by then.
            if (this.bg != null)
            {
                setImageList.Add(bg);
                var bgPath = string.Format("Additional/Images/Backgrounds/bg_{0}", 1009);
                if (Singleton<ResourceManager>.Instance.IsExist(bgPath))
                {
                    if (Singleton<ResourceManager>.Instance.GetLoadingState(bgPath) == AssetBundleManager.LoadingState.LOADED)
                    {
                        this.bg.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(bgPath);
                    }
                    else
                    {
                        loadList.Add(bgPath);
                        isBgWait = true;
                        this.bg.enabled = false;
                        Singleton<ResourceManager>.Instance.GetAssetBundle(bgPath, AssetType.SPRITE, false, (_res) =>
                        {
                            isBgWait = false;
                            if (this == null || this.bg == null)
                            {
                                return;
                            }
                            this.bg.sprite = _res as Sprite;
                            this.bg.enabled = true;
                        });
                        // Registers the path with the five-entry cache right after the request is
                        // made.
                        MapImageLoaded(bgPath);
                    }
                }
            }

            // Same load pattern for the book image, but this path is not added to the cache queue.
            if (this.bgBook != null)
            {
                setImageList.Add(bgBook);
                var bgPath = string.Format("Additional/Images/Backgrounds/book");
                if (Singleton<ResourceManager>.Instance.IsExist(bgPath))
                {
                    if (Singleton<ResourceManager>.Instance.GetLoadingState(bgPath) == AssetBundleManager.LoadingState.LOADED)
                    {
                        this.bgBook.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(bgPath);
                    }
                    else
                    {
                        loadList.Add(bgPath);
                        isBookWait = true;
                        this.bgBook.enabled = false;
                        Singleton<ResourceManager>.Instance.GetAssetBundle(bgPath, AssetType.SPRITE, false, (_res) =>
                        {
                            isBookWait = false;
                            if (this == null || this.bgBook == null)
                            {
                                return;
                            }
                            this.bgBook.sprite = _res as Sprite;
                            this.bgBook.enabled = true;
                        });
                    }
                }
            }

            // Both flags are cleared at the top of their callbacks, even when the view is gone, so
            // this loop ends once both loads have answered.
            while (isBgWait || isBookWait)
            {
                yield return null;
            }

            if (this.characterController == null)
            {
                this.characterController = new QuestMapCharacterController();
                this.characterController.SetMain(this.main, this.CharacterRenderCamera);
            }

            // The next chapter's data decides whether the Next button is shown and which balloon
            // appears.
            var nextChapterId = this.data.chapterId + 1;
            if (!this.questMaps.IsQuestMapData(nextChapterId))
            {
                this.questMaps.LoadChapterDataFromServer(nextChapterId);
            }

            // questMaps.waiting stays true while a server request is in flight.
            while (this.questMaps.waiting)
            {
                yield return null;
            }

            // Example: on chapter 2 of a normal map, chapter 3 and then chapter 4 are fetched, so
            // SetUpMapData can fall back to chapter 4's balloon.
            if (!this.questMaps.IsScenarioQuest() && this.data.chapterId == ADDITIONAL_BALLOON_CHECK_CHAPTER)
            {
                var nextNextChapterId = this.data.chapterId + 2;
                if (!this.questMaps.IsQuestMapData(nextNextChapterId))
                {
                    this.questMaps.LoadChapterDataFromServer(nextNextChapterId);
                }

                while (this.questMaps.waiting)
                {
                    yield return null;
                }
            }

            // Only the state of the last request is checked. Next needs the next chapter's data
            // and a cleared current chapter. Prev shows from chapter 2 upward, so chapter 1 hides
            // it.
            if (this.questMaps.state == APIState.FINISHED)
            {
                var chapterData = this.questMaps.Get(nextChapterId);
                bool isNextChapterExist = chapterData != null && this.data.isClear;
                this.buttonNextMap.SetActive(isNextChapterExist);
                this.buttonPrevMap.SetActive(1 < this.data.chapterId);

                main.StartCoroutine(SetUpMapData());
            }
            else
            {
                //アクセスできない時の処理、ホームに戻るので問題ない
                SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
            }
        }

        /// <summary>
        /// Exactly one of the two buttons ends up active. A button that is not assigned is skipped.
        /// </summary>
        public void SetLockedQuestUI(bool _isLockedQuestAvailable)
        {
            if (this.buttonCharacterQuest != null)
            {
                this.buttonCharacterQuest.SetActive(!_isLockedQuestAvailable);
            }
            if (this.buttonQuests != null)
            {
                this.buttonQuests.SetActive(_isLockedQuestAvailable);
            }
        }

        /// <summary>
        /// The button's own active state acts as the gate, so a call while Prev is hidden does
        /// nothing.
        /// </summary>
        public void GoToPrevPage()
        {
            if (!this.buttonPrevMap.activeSelf)
            {
                return;
            }

            this.ChangeMap(-1);
        }

        /// <summary>
        /// With no data for the next chapter, a normal map shows the chapter limit message and
        /// stops. Otherwise the player's level is checked, and on failure the message shows the
        /// next chapter's openLevel.
        /// </summary>
        public void GoToNextPage()
        {
            if (!this.buttonNextMap.activeSelf)
            {
                return;
            }
            var nextChapterId = data.chapterId + 1;
            var nextChapterData = questMaps.Get(nextChapterId);
            if (nextChapterData == null && !questMaps.IsCharacterQuest())
            {
                MessageBox.Show(I18n.Instance.t("chapter_limit"));
                return;
            }
            if (questMaps.EnableChapter(this.data.chapterId + 1, GameManager.GetPlayer().level))
            {
                this.ChangeMap(1);
            }
            else
            {
                int openLevel = questMaps.Get(this.data.chapterId + 1).openLevel;
                MessageBox.Show(string.Format(I18n.Instance.t("caution_need_level_to_chapter_with_num"), openLevel));
            }
        }

        /// <summary>
        /// diff is relative to the current chapter, e.g. -1 from chapter 3 loads chapter 2. This
        /// coroutine runs on this view, not on main.
        /// </summary>
        protected void ChangeMap(int diff)
        {
            this.StartCoroutine(ChangeMapCoroutine(this.data.chapterId + diff));
        }

        /// <summary>
        /// Loads the chapter only when it is not cached yet. A failed request hides the loading
        /// screen and leaves the current page as it is. On success Initialize reruns with fadeIn
        /// false, so setup ends by hiding the loading screen.
        /// </summary>
        private IEnumerator ChangeMapCoroutine(int _chapterId)
        {
            // データが存在しない時は取りに行く
            if (!this.questMaps.IsQuestMapData(_chapterId))
            {
                LoadingManager.Instance.ShowLoading();

                this.questMaps.LoadChapterDataFromServer(_chapterId);

                while (this.questMaps.waiting)
                {
                    yield return null;
                }

                if (this.questMaps.state != APIState.FINISHED)
                {
                    LoadingManager.Instance.HideLoading();
                    yield break;
                }
            }

            var chapterData = this.questMaps.Get(_chapterId);
            // Get can still return null after a finished request, so that case shows an error and
            // hides the loading screen.
            if (chapterData != null)
            {
                this.Initialize(chapterData, this.questMaps, false);
            }
            else
            {
                MessageBox.Show(I18n.Instance.t("error_chapter_data", "error"));
                LoadingManager.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Redraws the page for this.data. When the icon sheet or the map sprite has not loaded
        /// yet, that part finishes in a load callback.
        /// </summary>
        private IEnumerator SetUpMapData()
        {
            // The title source depends on the mode. Example for scenario mode: module 3,
            // difficulty 1 and chapter 2 give the key "chapter_3_1_2" in the "scenario_quest_data"
            // table.
            if (questMaps.IsCharacterQuest())
            {
                chapterName.text = questMaps.character.characterName;
            }
            else if(questMaps.IsScenarioQuest() )
            {
                chapterName.text = I18n.Instance.t("chapter_" + questMaps.scenarioQuestModuleId + "_" + questMaps.scenarioQuestDifficulty + "_" + data.chapterId, "scenario_quest_data");
            }
            else
            {
                chapterName.text = data.chapterTitle;
            }
            

            // Destroys the previous page's objects before new ones are placed.
            foreach (GameObject mapObject in this.mapObjects)
            {
                GameObject.Destroy(mapObject);
            }

            var nextChapterId = data.chapterId + 1;
            var nextChapterData = questMaps.Get(nextChapterId);
            var nextMapBalloonFound = false;

            // The balloon is hidden first, then shown for the first quest in the next chapter, by
            // ascending questId, whose balloonContentType is 4. Alpha stays 0 until loadedAction
            // runs, so the balloon is not seen before its sprite arrives.
            if (this.nextMapBalloon != null)
            {
                this.nextMapBalloon.gameObject.SetActive(false);

                if (nextChapterData != null)
                {
                    var list = new List<KeyValuePair<int, QuestMap.QuestInformation>>(nextChapterData.GetQuestInformations());
                    // The subtraction comparator sorts by ascending questId.
                    list.Sort((x, y) => x.Value.questId - y.Value.questId);
                    for (var balloonIndex = 0; balloonIndex < list.Count; balloonIndex++)
                    {
                        var data = list[balloonIndex];
                        if (data.Value.balloonContentType == 4)
                        {
                            this.nextMapBalloon.gameObject.SetActive(true);
                            this.nextMapBalloon.canvasRenderer.SetAlpha(0f);
                            this.nextMapBalloon.SetSprite("get_" + data.Value.balloonContentId + "_l");
                            this.nextMapBalloon.loadedAction = () =>
                            {
                                this.nextMapBalloon.canvasRenderer.SetAlpha(1f);
                            };
                            nextMapBalloonFound = true;
                            break;
                        }
                    }
                }
            }

            // Runs only for chapter 2 when the next chapter gave no balloon. It repeats the same
            // search on the chapter two ahead.
            if (this.data.chapterId == ADDITIONAL_BALLOON_CHECK_CHAPTER && !nextMapBalloonFound)
            {
                nextChapterId = data.chapterId + 2;
                nextChapterData = questMaps.Get(nextChapterId);
                if (this.nextMapBalloon != null)
                {
                    this.nextMapBalloon.gameObject.SetActive(false);

                    if (nextChapterData != null)
                    {
                        var list = new List<KeyValuePair<int, QuestMap.QuestInformation>>(nextChapterData.GetQuestInformations());
                        list.Sort((x, y) => x.Value.questId - y.Value.questId);
                        for (var balloonIndex = 0; balloonIndex < list.Count; balloonIndex++)
                        {
                            var data = list[balloonIndex];
                            if (data.Value.balloonContentType == 4)
                            {
                                this.nextMapBalloon.gameObject.SetActive(true);
                                this.nextMapBalloon.canvasRenderer.SetAlpha(0f);
                                this.nextMapBalloon.SetSprite("get_" + data.Value.balloonContentId + "_l");
                                this.nextMapBalloon.loadedAction = () =>
                                {
                                    this.nextMapBalloon.canvasRenderer.SetAlpha(1f);
                                };
                                nextMapBalloonFound = true;
                                break;
                            }
                        }
                    }
                }
            }

            // Inside the balloon loops, data names a list entry. Here data is this.data again.
            if (this.starTreasure != null)
            {
                this.starTreasure.Initialize(data);
            }

            // When the sheet is not loaded, icons are placed from the load callback. isCharacter
            // is set inside PlacementMapIcon, so the wait below includes the character only if the
            // icons were placed before that check.
            if (Singleton<ResourceManager>.Instance.GetLoadingState(MAP_SYMBOL_PATH) == AssetBundleManager.LoadingState.LOADED)
            {
                this.PlacementMapIcon();
            }
            else
            {
                loadList.Add(MAP_SYMBOL_PATH);
                Singleton<ResourceManager>.Instance.GetAssetBundle(MAP_SYMBOL_PATH, AssetType.SPRITESHEET, false, ( _res ) =>
                {
                    this.PlacementMapIcon();
                });
            }

            // Reset here. WaitForRenderCameraRendering sets it, or it is set directly when there
            // is no render camera or no map image.
            this.isRenderingDone = false;
            if (this.mapImage != null)
            {
                setImageList.Add(mapImage);
                var spritePath = string.Format("Additional/Images/Backgrounds/bg_{0}", data.mapId);
                if (Singleton<ResourceManager>.Instance.GetLoadingState(spritePath) == AssetBundleManager.LoadingState.LOADED)
                {
                    this.mapImage.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(spritePath);
                    if (this.mapRenderCamera != null)
                    {
                        this.main.StartCoroutine(this.WaitForRenderCameraRendering());
                    }
                    else
                    {
                        this.isRenderingDone = true;
                    }
                }
                else
                {
                    loadList.Add(spritePath);
                    Singleton<ResourceManager>.Instance.GetAssetBundle(spritePath, AssetType.SPRITE, false, (_res) =>
                    {
                        if (this == null || this.mapImage == null)
                        {
                            return;
                        }
                        this.mapImage.sprite = _res as Sprite;
                        if (this.mapRenderCamera != null)
                        {
                            this.main.StartCoroutine(this.WaitForRenderCameraRendering());
                        }
                        else
                        {
                            this.isRenderingDone = true;
                        }
                        // Only map sprites loaded through this callback register with the cache
                        // queue.
                        MapImageLoaded(spritePath);

                    });
                }

                // Only a positive effectId loads an effect. The effect becomes the first child of
                // this view, so it draws behind its siblings, sits at z 5, and goes into
                // mapObjects so a redraw destroys it.
                if (data.effectId > 0)
                {
                    var effectPath = string.Format("Additional/Effects/EF_UI/Prefab/EF_UI_bg_{0}", data.effectId);
                    if (Singleton<ResourceManager>.Instance.GetLoadingState(effectPath) == AssetBundleManager.LoadingState.LOADED)
                    {
                        var effectObject = GameObject.Instantiate<GameObject>(Singleton<ResourceManager>.Instance.Fetch<GameObject>(effectPath));
                        mapObjects.Add(effectObject);

                        var effectTransform = effectObject.transform;
                        effectTransform.SetParent(this.transform, false);
                        effectTransform.SetAsFirstSibling();
                        effectTransform.position = new Vector3(0, 0, 5.0f);
                    }
                    else
                    {
                        loadList.Add(effectPath);
                        Singleton<ResourceManager>.Instance.GetAssetBundle(effectPath, AssetType.COMMON, false, (_res) =>
                        {
                            // Returns without creating the effect if the view was destroyed during
                            // the load.
                            if (this == null || this.gameObject == null)
                            {
                                return;
                            }
                            var effectObject = GameObject.Instantiate<GameObject>(_res as GameObject);
                            mapObjects.Add(effectObject);

                            var effectTransform = effectObject.transform;
                            effectTransform.SetParent(this.transform, false);
                            effectTransform.SetAsFirstSibling();
                            effectTransform.position = new Vector3(0, 0, 5.0f);
                        });
                    }
                }
            }
            else
            {
                this.isRenderingDone = true;
            }

            // In character quests the standing image stays hidden until its material finishes
            // loading. Its y position is -95 plus that character's offset from master data.
            if (questMaps.IsCharacterQuest() && this.imageCharacter != null)
            {
                this.imageCharacter.gameObject.SetActive(false);
                RectTransform rect = this.imageCharacter.rectTransform;
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -95f + GameManager.Instance.master.CharacterOffsetMaster.Data.GetCharacterOffset( questMaps.characterId.Value ).CharacterQuestImageOffset );

                loadList.Add(Character.GetStandingImagePath(questMaps.characterId.Value, 2));
                loadList.Add(Character.GetStandingMaskImagePath(questMaps.characterId.Value, 2));
                imageCharacter.material = Character.CreateStandingMaterial(questMaps.characterId.Value, 2, () =>
                {
                    if (this.imageCharacter == null)
                    {
                        return;
                    }
                    this.imageCharacter.gameObject.SetActive(true);
                });
            }

            // Waits for the controller only when a character was placed, as PlacementMapIcon then
            // set isCharacter.
            if (isCharacter)
            {
                while (!isRenderingDone || !this.characterController.ready)
                {
                    yield return null;
                }
            }
            else
            {
                while (!isRenderingDone)
                {
                    yield return null;
                }
            }

            // From here IsInitialized can become true. fadeIn is consumed once.
            this.isInitializedMap = true;
            if (fadeIn)
            {
                LoadingManager.Instance.FadeIn();
                fadeIn = false;
            }
            else
            {
                LoadingManager.Instance.HideLoading();
            }

            if (this.showQuestId != null)
            {
                // Looks the quest up in the current chapter and opens its detail only when
                // EnableQuest allows it.
                var mapInfo = questMaps.Get(data.chapterId).GetQuestInformation((int)this.showQuestId);
                if (this.EnableQuest(mapInfo))
                {
                    ShowQuestDetail((int)this.showQuestId);
                }
                this.showQuestId = 0;
            }
        }

        /// <summary>
        /// Between two end-of-frame waits the camera is enabled for one frame, so it renders the
        /// map once and is disabled again. The same routine runs again after the app resumes.
        /// </summary>
        private IEnumerator WaitForRenderCameraRendering()
        {
            if (this.mapRenderCamera == null)
            {
                yield break;
            }
            yield return new WaitForEndOfFrame();
            this.mapRenderCamera.enabled = true;
            yield return new WaitForEndOfFrame();
            this.mapRenderCamera.enabled = false;

            this.isRenderingDone = true;
        }

        /// <summary>
        /// Creates one icon per quest, the roads between them and the character at the current
        /// quest, and wires up clicks. It may run from a load callback after SetUpMapData has
        /// finished waiting.
        /// </summary>
        private void PlacementMapIcon()
        {
            // Looks up the three arrow sprites in the sheet by name and passes them to every icon.
            var mapSymbolSprite = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(MAP_SYMBOL_PATH, "icon_quest_001");
            var arrowSprites = new Sprite[3];

            arrowSprites[0] = System.Array.Find( mapSymbolSprite, item => item.name == "icon_quest_999901") as Sprite;
            arrowSprites[1] = System.Array.Find( mapSymbolSprite, item => item.name == "icon_quest_999902") as Sprite;
            arrowSprites[2] = System.Array.Find( mapSymbolSprite, item => item.name == "icon_quest_999903") as Sprite;

            // Disposes the old character. SetCharacter builds a new one when a current quest is
            // found.
            if (characterController != null)
            {
                characterController.Dispose();
            }

            QuestMap.QuestInformation prev = null;

            List<Transform> newIconImageList = new List<Transform>();

            // Sorted by questId, so each road links a quest to the one placed just before it.
            var list = new List<KeyValuePair<int, QuestMap.QuestInformation>>(this.data.GetQuestInformations());
            list.Sort((x, y) => x.Value.questId - y.Value.questId);
            var nextChapterId = data.chapterId + 1;
            var nextChapterData = questMaps.Get(nextChapterId);

            // True only for a normal map with no data for the next chapter.
            var isLastChapter = nextChapterData == null && !questMaps.IsCharacterQuest() && !questMaps.IsScenarioQuest();
            var lastQuestClear = false;

            for (int i = 0; i < list.Count; i++)
            {
                var data = list[i];
                // Outside the tutorial, the tutorial quest is skipped unless it is current. prev
                // is not updated for it, so the road joins its neighbours directly.
                if (!Tutorial.isTutorialQuesting)
                {
                    if(data.Value.questId == Tutorial.tutorialQuestId && !data.Value.current)
                    {
                        continue;
                    }
                }

                QuestMapIconUIView icon = Instantiate<QuestMapIconUIView>(this.baseMapIcon);

                // Scenario parameters are set before Initialize is called on the icon.
                if(questMaps.IsScenarioQuest())
                {
                    icon.SetScenarioQuestParam(data.Value, scenarioQuestResourceSprites, questMaps.scenarioQuestDifficulty);
                }
                icon.Initialize(data.Value, arrowSprites);
                icon.name = string.Format("{0}({1})", this.baseMapIcon.name, data.Value.questId);
                Sprite sprite = null;
                // The symbol is replaced only when symbolId is at least 10 and a matching sprite
                // exists. Example: symbolId 12 looks for "icon_quest_12".
                if (10 <= data.Value.symbolId && ( sprite = System.Array.Find(mapSymbolSprite, item => item.name == "icon_quest_" + data.Value.symbolId) as Sprite) != null)
                {
                    icon.SetSymbol(sprite);
                }

                // The icon takes map coordinates on the map layer. Its drop item and drop
                // character objects move to the balloon layer and keep their world positions.
                SetPrefabToMap(icon.gameObject, new Vector2(data.Value.x, data.Value.y));
                SetPrefabToBalloon(icon.GetDropItemGameObject());
                SetPrefabToBalloon(icon.GetDropCharacterGameObject());

                // 2点間のレイを出す
                if (prev != null)
                {
                    // The first placed quest has no prev, so it gets no road.
                    GameObject roadObj = GameObject.Instantiate<GameObject>(this.roadPrefab);
                    SetPrefabToRoad(roadObj, prev, data.Value);
                }
                prev = data.Value;

                // If more than one quest is current, each one regenerates the character and
                // characterTexture keeps the last one. isCharacter makes SetUpMapData wait for the
                // controller.
                if (data.Value.current && this.ActorImagePrefab != null)
                {
                    this.SetCharacter();
                    this.characterTexture = GameObject.Instantiate<GameObject>(this.ActorImagePrefab);
                    SetPrefabToMap(this.characterTexture, new Vector2(data.Value.x, data.Value.y));
                    this.isCharacter = true;
                }

                // A visible "new" badge moves to the map layer, keeping its world position, and is
                // collected so it can be raised above everything later.
                if (icon.imageNew.gameObject.activeSelf)
                {
                    icon.imageNew.transform.SetParent(this.map, true);
                    newIconImageList.Add(icon.imageNew.transform);
                    mapObjects.Add(icon.imageNew.gameObject);
    
                }

                // Only enabled quests get a click handler. Types 0 and 2 open the detail view and
                // all other types open the story quest. questId and storyId are copied to locals
                // so each handler keeps its own quest's values.
                if (EnableQuest(data.Value))
                {
                    var questId = data.Value.questId;
                    var storyId = data.Value.stageId;
                    if (data.Value.type == 0 || data.Value.type == 2)
                    {
                        icon.gameObject.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                this.ShowQuestDetail(questId);
                                SoundPlayer.Instance.PlayButtonOK();
                            });
                    }
                    else
                    {
                        icon.gameObject.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                this.ShowStoryQuest(questId, storyId, this.data.chapterId, questMaps.characterId, questMaps.scenarioQuestDifficulty);
                                SoundPlayer.Instance.PlayButtonOK();
                            });
                    }
                }

                // Ends as isClear of the last quest in sorted order whose type is not 1.
                if (isLastChapter && data.Value.type != 1)
                {
                    lastQuestClear = data.Value.isClear;
                }
            }

            // This can only switch the Next button on. On the last chapter it appears once that
            // quest is cleared, and GoToNextPage then shows the chapter limit message.
            if (!this.buttonNextMap.activeSelf)
            {
                this.buttonNextMap.SetActive(lastQuestClear);
            }

            // Draw order: the character goes above the icons, and the new badges go above
            // everything.
            if (this.characterTexture != null)
            {
                this.characterTexture.transform.AsRectTransform().SetAsLastSibling();
            }

            foreach (Transform newIcon in newIconImageList)
            {
                newIcon.SetAsLastSibling();
            }
        }

        /// <summary>
        /// worldPositionStays is false, so _pos is read as a local map coordinate.
        /// </summary>
        private void SetPrefabToMap(GameObject _object, Vector2 _pos)
        {
            _object.transform.SetParent(this.map, false);
            _object.transform.localPosition = _pos;
            mapObjects.Add(_object);
        }

        /// <summary>
        /// Rotates the road to the direction between the quests, centres it between them and trims
        /// it by both roadOffsets. Example: from (0,0) with offset 10 to (100,0) with offset 20
        /// gives angle 0, centre (45,0) and width 70, so it runs from x 10 to x 80.
        /// </summary>
        private void SetPrefabToRoad(GameObject _object, QuestMap.QuestInformation _from, QuestMap.QuestInformation _to)
        {
            _object.transform.SetParent(this.road, false);
            RectTransform rect = _object.transform.AsRectTransform();
            Vector2 fromPosition = new Vector2(_from.x, _from.y);
            Vector2 toPosition = new Vector2(_to.x, _to.y);
            var diffX = _to.x - _from.x;
            var diffY = _to.y - _from.y;
            var rad = Mathf.Atan2(diffY, diffX);
            var angle = rad * Mathf.Rad2Deg;
            var fixedRoadOffset = _from.roadOffset + _to.roadOffset;

            rect.localEulerAngles = new Vector3(0f, 0f, angle);
            rect.anchoredPosition = (fromPosition + toPosition) / 2 + new Vector2(diffX, diffY).normalized * (_from.roadOffset - _to.roadOffset) / 2;
            rect.sizeDelta = new Vector2(Vector2.Distance(fromPosition, toPosition) - fixedRoadOffset, rect.sizeDelta.y);
            mapObjects.Add(_object);
        }

        /// <summary>
        /// Character quests use their own character. Scenario quests use the player's icon id, or a
        /// default when it is 0. The first id is that icon id divided by 100, and the second value
        /// is the icon id modulo that result. Example: 10200101 gives 102001 and 1. Normal maps use
        /// a fixed id.
        /// </summary>
        private void SetCharacter()
        {
            if (questMaps.IsCharacterQuest())
            {
                this.characterController.GenerateCharacter(questMaps.characterId.Value);
            }
            else if( questMaps.IsScenarioQuest())
            {
                var mainCharaId = GameManager.GetPlayer().iconId != 0 ? GameManager.GetPlayer().iconId : 10200101;
                var playerCharaId =  mainCharaId / 100;
                var playerCharaSrw = mainCharaId % playerCharaId;
                this.characterController.GenerateCharacter(playerCharaId, playerCharaSrw);
            }
            else
            {
                this.characterController.GenerateCharacter(101001);
            }
        }

        /// <summary>
        /// Keeps the world position. A null object is ignored.
        /// </summary>
        private void SetPrefabToBalloon(GameObject _object)
        {
            if (_object == null)
            {
                return;
            }

            _object.transform.SetParent(this.balloon, true);
            mapObjects.Add(_object);
        }

        /// <summary>
        /// A current quest is always enabled. Otherwise it must be open and also large, or not
        /// large with star 0, or of type 1. Example: open, not large, star 2 and type 0 gives
        /// false.
        /// </summary>
        private bool EnableQuest(QuestMap.QuestInformation _mapInfo)
        {
            return _mapInfo.current || (_mapInfo.open && (_mapInfo.large || (!_mapInfo.large && _mapInfo.star == 0) || _mapInfo.type == 1));
        }

        /// <summary>
        /// Virtual, so subclasses can change how a quest detail opens.
        /// </summary>
        protected virtual void ShowQuestDetail(int _id)
        {
            this.StartCoroutine(this.ShowQuestDetailProgress(_id));

        }
        protected  virtual void ShowStoryQuest(int _questId, int _storyId, int _chapterId, int? _characterId, int _difficulty)
        {
            this.main.ShowStoryQuest( _questId,  _storyId,  _chapterId, _characterId, _difficulty);
        }

        /// <summary>
        /// Waits for main to finish its quest setup, then requests the detail. With no result it
        /// hides the loading screen and leaves the display unchanged. questType is 5 in the
        /// character quest state and 1 otherwise.
        /// </summary>
        private IEnumerator ShowQuestDetailProgress(int _id)
        {
            LoadingManager.Instance.ShowLoading();

            while (!this.main.isInitializedQuest)
            {
                yield return null;
            }

            var questType = this.main.state == QuestMapMain.STATE.CHARACTER_QUEST ? 5 : 1;

            questMaps.GetQuestDetailFromServer(this.data.chapterId, _id);

            while (questMaps.waiting)
            {
                yield return null;
            }

            if (questMaps.questInformationFromServer == null)
            {
                LoadingManager.Instance.HideLoading();
                yield break;
            }

            // Each list state switches to its matching detail state.
            if (this.main.state == QuestMapMain.STATE.CHARACTER_QUEST)
            {
                this.main.ChangeDisplay(QuestMapMain.STATE.CHARACTER_QUEST_DETAIL);
            }
            else if (this.main.state == QuestMapMain.STATE.SCENARIO_QUEST)
            {
                this.main.ChangeDisplay(QuestMapMain.STATE.SCENARIO_QUEST_DETAIL);
            }
            else
            {
                this.main.ChangeDisplay(QuestMapMain.STATE.DETAIL);

            }

            var questMap = questMaps.Get(this.data.chapterId);
            // In scenario mode questDetail is cast with as, so it must be a
            // ScenarioQuestDetailUIView.
            if(!questMaps.IsScenarioQuest())
            {
                Singleton<Quest>.Instance.SetQuestInformation(_id, this.data.chapterId, questType, this.questMaps.questInformationFromServer.type, questMap, questMap.GetQuestInformation(_id).spendStamina, questMaps.IsCharacterQuest() ? (int?)questMaps.characterId : null);
                this.questDetail.SetupDetail(questMaps.questInformationFromServer);
            }
            else
            {
                Singleton<Quest>.Instance.SetScenarioQuestInformation(_id, questMaps.scenarioQuestEventId, questMaps.scenarioQuestDifficulty, this.questMaps.questInformationFromServer.type, this.data.chapterId, questMaps.scenarioQuestModuleId, questMap, questMap.GetQuestInformation(_id).spendStamina, null);
                ScenarioQuestDetailUIView ScenarioQuestDetail = questDetail as ScenarioQuestDetailUIView;
                ScenarioQuestDetail.SetupDetailScenarioQuest(questMaps.questInformationFromServer, scenarioQuestResourceSprites);
            }

            LoadingManager.Instance.HideLoading();
        }

        /// <summary>
        /// Hands the raw quest dictionary straight to the detail view.
        /// </summary>
        public void ShowLockedQuestDetail(Dictionary<string, object> _questInformation)
        {
            this.questDetail.SetUpDetailLockedQuest(_questInformation);
        }

        /// <summary>
        /// Rebuilds the character only if one was placed. OnSetDisable disposes it.
        /// </summary>
        public void OnSetEnable()
        {
            if (this.characterController != null && this.characterTexture != null)
            {
                SetCharacter();
            }
        }

        public void OnSetDisable()
        {
            if (this.characterController != null)
            {
                this.characterController.Dispose();
            }
        }

        /// <summary>
        /// characterTexture is cleared so OnSetEnable does not rebuild the character.
        /// </summary>
        public void ClearData()
        {
            foreach(GameObject mapObject in this.mapObjects)
            {
                GameObject.Destroy(mapObject);
            }
            this.characterTexture = null;
            if (this.imageCharacter != null)
            {
                this.imageCharacter.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// On resume the map is rendered once more through the render camera.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (! pauseStatus)
            {
                this.StartCoroutine(this.WaitForRenderCameraRendering());
            }
        }

        public void SetMapRenderCameraEnable(bool _state)
        {
            if (this.mapRenderCamera == null)
            {
                return;
            }
            this.mapRenderCamera.enabled = _state;
        }

        /// <summary>
        /// SetAllDirty makes the graphic rebuild without a sprite.
        /// </summary>
        public void ResetMapImage()
        {
            if (this == null || this.mapImage == null)
            {
                return;
            }

            this.mapImage.sprite = null;
            this.mapImage.SetAllDirty();
        }

        /// <summary>
        /// Skips paths already queued. Example: when a sixth new path arrives, the count is 6, so
        /// the oldest path is unloaded and five remain.
        /// </summary>
        private void MapImageLoaded(string _path)
        {
            if (this.cachedMapImagePath.Contains(_path))
            {
                return;
            }

            this.cachedMapImagePath.Enqueue(_path);

            if (cachedMapImagePath.Count <= 5)
            {
                return;
            }
            Singleton<ResourceManager>.Instance.Unload(cachedMapImagePath.Dequeue(), true);
        }

        /// <summary>
        /// Drops the material and sprite references the view set, then clears and releases both
        /// lists.
        /// </summary>
        void OnDestroy()
        {
            if (this.imageCharacter != null)
            {
                this.imageCharacter.material = null;
            }

            for (var index = 0; index < setImageList.Count; index++)
            {
                if (setImageList[index] == null)
                {
                    continue;
                }
                setImageList[index].sprite = null;
            }

            setImageList.Clear();
            setImageList = null;

            loadList.Clear();
            loadList = null;
        }
    }
}
