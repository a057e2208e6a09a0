/*
 * Runs the quest map scene. A long initialization coroutine first reads the data stored for the
 * QUEST_MAP scene and waits for localization tables and asset bundles. It then picks normal,
 * character, scenario or locked quest maps from the shared questMapHolder and opens the matching
 * panel, followed by any clear or character-get effects. ChangeDisplay records the current STATE
 * and switches the panels, and PressBackButton steps backwards through that STATE. Server work is
 * started on questMapHolder or QuestMaps, then polled every frame through their waiting flags.
 * Story quests store scene data before leaving, and the story-clear packet handler reruns
 * initialization without reinitializing the holder, then plays gem or character rewards.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using MiniJSON;

namespace Saga {

public class QuestMapMain : Saga.SceneMainBase
{
	/// <summary>
	/// The screen currently shown. ChangeDisplay sets it, and PressBackButton and GetQuestType read
	/// it. The three quest DETAIL states and SCENARIO_QUEST_DETAIL only activate a detail root, so
	/// the panel underneath stays active.
	/// </summary>
	public enum STATE
	{
		MAP,
		DETAIL,
		CHARACTER_QUEST,
		CHARACTER_QUEST_LIST,
		CHARACTER_QUEST_DETAIL,
		SCENARIO_QUEST,
		SCENARIO_QUEST_DETAIL,
		LOCKED_QUEST_LIST,
		LOCKED_QUEST_DIFFICULTY,
		LOCKED_QUEST_DETAIL,
	}

	/// <summary>
	/// Both effect bundles are requested together with the map sprite sheet when initialization
	/// starts, and Dispose unloads them. The first is used for the gem gain effect and the second
	/// for character-get effects.
	/// </summary>
	private const string effectDiagetPath = "Additional/Effects/Scenes/QuestMap/diaget";
	private const string effectCharacterGet = "Additional/Effects/Scenes/QuestMap/charaget";

	/// <summary>
	/// Values compared with "questType" from the stored scene data. 1 opens the normal map, 5 the
	/// character quest list and 7 the locked quest list. 6 is assigned when a scenario event is
	/// being opened. GetQuestType only ever returns 1 or 5.
	/// </summary>
	private const int questTypeNormal = 1;
	private const int questTypeCharacterList = 5;
	private const int questTypeScenario = 6;
	private const int questTypeLockedQuest = 7;

	/// <summary>
	/// Compared with questMapHolder.state after a request finishes. 10001 only changes which error
	/// message the locked quest screen shows.
	/// </summary>
	private const int questMapStateOK = 1;
	private const int errorLockedQuestOutOfPeriodState = 10001;

	/// <summary>
	/// When a story clear grants this character and missions are pending, a beginner guidance flag
	/// is stored and the main menu effect is updated.
	/// </summary>
	private const int beginnerCharacterId = 101001;

	/// <summary>
	/// RequestGetStarReward sends 607, or 2503 when an additional id is given, and both go to
	/// ResponseGetStarReward. ShowStoryQuest sends 608. ReceivedQuestMaps handles 608 and 9005.
	/// </summary>
	private const int packetStarReward = 607;
	private const int packetStoryClear = 608;
	private const int packetStarRewardWithAdditionalId = 2503;
	private const int packetScenarioQuestStoryClear = 9005;

	/// <summary>
	/// Panel roots that ChangeDisplay switches on and off. goLockedQuest is checked for null
	/// everywhere it is used, and a null value sends LOCKED_QUEST_DIFFICULTY into a scene reload.
	/// </summary>
	[SerializeField] GameObject goQuestMap;
	[SerializeField] GameObject goQuestDetail;
	[SerializeField] GameObject goCharacterQuestList;
	[SerializeField] GameObject goCharacterQuestMap;
	[SerializeField] GameObject goLockedQuest;

	[SerializeField] QuestMapUIView questMap;
	[SerializeField] QuestMapUIView characterQuestMap;
	[SerializeField] CharacterQuestListUIView characterQuestList;
	[SerializeField] PartyFormation2 partyFormation;
	[SerializeField] UIEventBanner uiEventBanner;
	[SerializeField] ToggleDisableButton characterQuestTab;
	[SerializeField] ToggleDisableButton lockedQuestTab;
	/// <summary>
	/// superKey is shown only in LOCKED_QUEST_LIST. The two switch buttons move between a
	/// character's quest map and its locked quests, and they are visible only while the
	/// "locked_quest_ticket" feature is open.
	/// </summary>
	[SerializeField] GameObject superKey;
	[SerializeField] GameObject lockedQuestToCharacterQuest;
	[SerializeField] GameObject characterQuestToLockedQuest;

	/// <summary>
	/// Instantiated under UIRoot when the player returns to a normal map whose last quest was just
	/// played and whose chapter is now behind the enabled chapter.
	/// </summary>
	[SerializeField]
	private ChapterClearEffection chapterClearEffectPrefab;

	/// <summary>
	/// isInitializedNormalQuest becomes true only once the normal map has been initialized;
	/// PressBackButton uses it to choose between showing MAP and rerunning initialization. The
	/// other two flags are cleared while a list coroutine runs and set by its completion callback,
	/// and InitializeCoroutine waits for both.
	/// </summary>
	private bool isInitializedNormalQuest = false;
	private bool isInitializedCharacterQuestList = false;
	private bool isInitializedLockedQuestList = false;

	/// <summary>
	/// Created from asset bundles the first time a scenario event is opened, parented to this
	/// transform and reused on later runs. Dispose destroys them.
	/// </summary>
	private GameObject goScenarioQuestMap;
	private ScenarioQuestMapUIView scenarioQuestMap;
	private GameObject goScenarioQuestDetail;
	private QuestDetailUIView scenarioQuestDetail;

	/// <summary>
	/// Created under goLockedQuest from an asset bundle during initialization. It stays null when
	/// the feature is closed or the asset is absent, and ShowLockedQuestDifficultyListCoroutine
	/// treats null as an error.
	/// </summary>
	private LockedQuestDifficultyUIView lockedQuestDifficulty;

	/// <summary>
	/// Set to true only when InitializeCoroutine reaches its end. It stays false if that coroutine
	/// leaves early through BackScene on missing scenario maps.
	/// </summary>
	public bool isInitializedQuest { get; private set; }

	public STATE state { get; private set; }

	public override string GetTutorialName()
	{
		return "quest_map";
	}

	/// <summary>
	/// The state is MAP before initialization starts, so a back press during loading reaches the
	/// default case of PressBackButton.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		state = STATE.MAP;

		StartCoroutine(InitializeCoroutine());
	}

	/// <summary>
	/// Holds the running list coroutine, so switching between the character and locked tabs stops
	/// the previous one first. That way only one list initialization runs at a time.
	/// </summary>
	private Coroutine showCharaAndLockedQuestPanelCoroutine = null;
	/// <summary>
	/// Gem count taken just before the story-clear packet is sent. ReceivedQuestMaps subtracts it
	/// from the current count to find the reward.
	/// </summary>
	private int playerDiamondsBeforeStoryQuest = 0;
	/// <summary>
	/// The character whose quests were last opened. The Switch methods and the locked difficulty
	/// refresh reuse it without a parameter.
	/// </summary>
	private int currentCharacterAndLockedQuestCharacterId;

	/// <summary>
	/// A value of false for _initialize, used after a story clear, skips holder initialization and
	/// forces the chapter data to be refetched from the server even when it is cached.
	/// </summary>
	private System.Collections.IEnumerator InitializeCoroutine(bool _initialize = true)
	{
		isInitializedQuest = false;

		// Loads are only started here. The loop below waits for them together with the asset
		// bundles and the base class's readyForStart.
		if (!I18n.Instance.IsLoaded("quest_data"))
		{
			I18n.Instance.Load("quest_data");
		}
		if (!I18n.Instance.IsLoaded("characters"))
		{
			I18n.Instance.Load("characters");
		}
		if (!I18n.Instance.IsLoaded("shop"))
		{
			I18n.Instance.Load("shop");
		}

		bool assetLoadFinished = false;
		Singleton<ResourceManager>.Instance.GetAssetBundle(
			new Dictionary<string, AssetType>()
			{
				{ effectDiagetPath, AssetType.COMMON },
				{ effectCharacterGet, AssetType.COMMON },
				{ I18n.GetI18nPath("Localized/{LCID}/UI/Quest/map"), AssetType.SPRITESHEET }
			}, 
			false,
			(_pathes) => {
				assetLoadFinished = true;
			});

		while (!readyForStart || !I18n.Instance.IsLoaded("quest_data") || !I18n.Instance.IsLoaded("characters") || !I18n.Instance.IsLoaded("shop") || !assetLoadFinished)
		{
			yield return null;
		}
		SoundPlayer.Instance.SetBGM(SoundPlayer.BGM.MAP);

		// A missing key keeps its default: normal quest type, no chapter, quest or character, and
		// 0 for the event, module, map clear and difficulty values.
		Dictionary<string, object> storeData = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.QUEST_MAP) as Dictionary<string, object>;

		int? chapterId = null;
		int questType = questTypeNormal;
		int? questId = null;
		int? characterId = null;
		int scenarioQuestEventId = 0;
		int scenarioQuestModuleId = 0;
		int mapclearState = 0;
		int mapclearNextDifficulty = 0;
		int storeDifficulty = 0;

		if (storeData != null)
		{
			if (storeData.ContainsKey("chapterId"))
			{
				chapterId = storeData["chapterId"].ToInt();
			}

			if (storeData.ContainsKey("questType"))
			{
				questType = storeData["questType"].ToInt();
			}

			if (storeData.ContainsKey("questId"))
			{
				questId = storeData["questId"].ToInt();
			}

			if (storeData.ContainsKey("characterId"))
			{
				characterId = storeData["characterId"].ToInt();
			}

			if (storeData.ContainsKey("event_id"))
			{
				scenarioQuestEventId = storeData["event_id"].ToInt();
			}
			if (storeData.ContainsKey("module_id"))
			{
				scenarioQuestModuleId = storeData["module_id"].ToInt();
			}
			if (storeData.ContainsKey("mapclear_state"))
			{
				mapclearState = storeData["mapclear_state"].ToInt();
			}
			if (storeData.ContainsKey("mapclear_next_difficulty"))
			{
				mapclearNextDifficulty = storeData["mapclear_next_difficulty"].ToInt();
			}
			if (storeData.ContainsKey("difficulty")) {
				storeDifficulty = storeData["difficulty"].ToInt();
			}
		}

		// Receives 0 outside scenario events. Its IsInitialized flag is waited on after the
		// chapter data is requested.
		partyFormation.Initialize(scenarioQuestEventId);

		/*******************
		 * enquest: set up scenario quest data
		*******************/
		if (scenarioQuestEventId != 0 && scenarioQuestModuleId != 0)
		{
			// Scenario mode needs both the event id and the module id to be nonzero, and it loads
			// two more localization tables before continuing.
			if (!I18n.Instance.IsLoaded ("scenario_quest_data")) {
				I18n.Instance.Load ("scenario_quest_data");
			}
			if (!I18n.Instance.IsLoaded ("scenario_quest_submission_data")) {
				I18n.Instance.Load ("scenario_quest_submission_data");
			}
			while (!readyForStart || !I18n.Instance.IsLoaded ("scenario_quest_data") || !I18n.Instance.IsLoaded ("scenario_quest_submission_data") || !assetLoadFinished) {
				yield return null;
			}		

			// Replaces the stored scene data with only the event and module ids. The chapter,
			// quest, character and map clear keys are therefore read once, and a later reload
			// opens the event with defaults.
			SceneManager.Instance.StoreSceneData(SceneManager.SceneId.QUEST_MAP, new Dictionary<string, object>()
				{
					{ "event_id", scenarioQuestEventId },
					{ "module_id", scenarioQuestModuleId }
				});

			if (_initialize)
			{
				GameManager.Instance.questMapHolder.InitializeScenarioQuest();
			}
		} else if (_initialize)
        {
			// Normal entry waits for the holder's initialization. The scenario call above is not
			// waited on here.
			GameManager.Instance.questMapHolder.Initialize();
			while (!GameManager.Instance.questMapHolder.IsInitialized()) {
				yield return null;
			}
		}

		// キャラクタークエストの初期化
		QuestMaps questMaps = null;
		bool isClosedCharacterQuest = false;

		// The locked quest feature flag also decides whether the character list shows its locked
		// quest UI.
		bool isLockedQuestOpen = GameManager.GetFeature().IsOpened("locked_quest");
		characterQuestList.SetLockedQuestUI(isLockedQuestOpen);

		// 施錠クエストの初期化
		var isLoadLockQuest = true;
		// The three stacked ifs act as one condition: the feature is open, the root exists, the
		// view has not been created yet and the asset exists. If any part fails, isLoadLockQuest
		// stays true and the wait below is skipped.
		if (isLockedQuestOpen)
		if (goLockedQuest != null && lockedQuestDifficulty == null)
		if (Singleton<ResourceManager>.Instance.IsExist("Additional/UI/LockedQuest/LockedQuestDifficultyList"))
		{
			isLoadLockQuest = false;
			Singleton<ResourceManager>.Instance.GetAssetBundle("Additional/UI/LockedQuest/LockedQuestDifficultyList", AssetType.COMMON, true, (UnityEngine.Object _res) => {
				// prefabの取得とデータの情報に沿って表示する
				isLoadLockQuest = true;
				// The new view is inserted as the first child, and goLockedQuest is hidden whether
				// or not the instance was a GameObject.
				var go = Instantiate(_res) as GameObject;
				if (go != null)
				{
					go.transform.SetParent(goLockedQuest.transform, false);
					go.transform.SetAsFirstSibling();
					lockedQuestDifficulty = go.GetComponent<LockedQuestDifficultyUIView>();
				}
				goLockedQuest.SetActive(false);
			});
		}
		while (!isLoadLockQuest)
			yield return null;

		if (characterId != null)
        {
			currentCharacterAndLockedQuestCharacterId = characterId.Value;

			// Character quest maps are fetched only when not already cached, with a loading
			// overlay while questMapHolder.waiting is set.
			if (!GameManager.Instance.questMapHolder.IsCharacterQuestMaps(characterId.Value))
			{
				LoadingManager.Instance.ShowLoading(1.0f);
				GameManager.Instance.questMapHolder.GetCharacterQuestMapInfo(characterId.Value, null);

				while (GameManager.Instance.questMapHolder.waiting)
				{
					yield return null;
				}

				LoadingManager.Instance.HideLoading();
			}

			questMaps = GameManager.Instance.questMapHolder.GetCharacterQuestMaps(characterId.Value);
			// If no character maps can be obtained, the ids are dropped and normal maps are used
			// instead. For example, a stored questType 1 with an unknown character becomes 5: the
			// character list opens and the closed-quest message is shown. A locked quest request
			// keeps type 7.
			if (questMaps == null)
			{
				// キャラクタークエストが取得できなかった場合
				characterId = null;
				chapterId = null;
				questId = null;

				// 通常クエストに切り替え
				questMaps = GameManager.Instance.questMapHolder.GetQuestMaps();
				if (questType != questTypeLockedQuest)
				{
					isClosedCharacterQuest = true;
				    questType = questTypeCharacterList;
				}
			}
		} else if (scenarioQuestEventId != 0 && scenarioQuestModuleId != 0)
		{
			questType = questTypeScenario;

			var _questMapHolder = GameManager.Instance.questMapHolder;
			var difficulty = storeDifficulty;
			// An uncached event is requested from the server. If a map clear is pending, the
			// request uses difficulty 0 and no chapter.
			if (!_questMapHolder.IsScenarioQuestMaps(scenarioQuestEventId))
			{

				LoadingManager.Instance.ShowLoading(1.0f);

				if (mapclearState != 0) {
					difficulty = 0;
					chapterId = null;
				}

				_questMapHolder.GetScenarioQuestMapInfo(scenarioQuestEventId, scenarioQuestModuleId, difficulty, chapterId);

				while (_questMapHolder.waiting)
				{
					yield return null;
				}

				LoadingManager.Instance.HideLoading();
			}
			// A difficulty of 0 falls back to the holder's current difficulty. For example, a
			// stored difficulty 3 with mapclear_state 1 and no cache requests 0 and then reads
			// ScenarioCurrentDifficulty. With a cache, 3 is used as stored.
			if (difficulty == 0)
				difficulty = _questMapHolder.ScenarioCurrentDifficulty;
			questMaps = _questMapHolder.GetScenarioQuestMaps(scenarioQuestEventId, difficulty);

			// シナリオクエストのUI取得・生成
			// マップ
			bool isScenarioQuestLoad = true;
			// The scenario map is placed at sibling index 1 and shares Main, the render camera and
			// the map image with the normal questMap.
			if (goScenarioQuestMap == null)
			{
				isScenarioQuestLoad = false;
				Singleton<ResourceManager>.Instance.GetAssetBundle("Additional/ScenarioQuest/ScenarioQuestMap", AssetType.COMMON, true, (UnityEngine.Object _res) => {
					isScenarioQuestLoad = true;
					goScenarioQuestMap = Instantiate(_res) as GameObject;
					goScenarioQuestMap.name = "ScenarioQuestMap";
					goScenarioQuestMap.transform.SetParent(transform, false);
					goScenarioQuestMap.transform.SetSiblingIndex(1);

					scenarioQuestMap = goScenarioQuestMap.GetComponent<ScenarioQuestMapUIView>();
					scenarioQuestMap.Main = questMap.Main;
					scenarioQuestMap.MapRenderCamera = questMap.MapRenderCamera;
					scenarioQuestMap.MapImage = questMap.MapImage;
				});
			}

			// 詳細
			bool isScenarioQuestDetailLoad = true;
			// The scenario detail is placed at sibling index 2, starts hidden, and is wired to
			// this scene, its transform and the shared party formation.
			if (goScenarioQuestDetail == null)
			{
				isScenarioQuestDetailLoad = false;
				Singleton<ResourceManager>.Instance.GetAssetBundle("Additional/ScenarioQuest/ScenarioQuestDetail", AssetType.COMMON, true, (UnityEngine.Object _res) => {
					isScenarioQuestDetailLoad = true;
					goScenarioQuestDetail = Instantiate(_res) as GameObject;
					goScenarioQuestDetail.name = "ScenarioQuestDetail";
					goScenarioQuestDetail.transform.SetParent(transform, false);
					goScenarioQuestDetail.transform.SetSiblingIndex(2);
					goScenarioQuestDetail.SetActive(false);

					scenarioQuestDetail = goScenarioQuestDetail.GetComponent<QuestDetailUIView>();
					scenarioQuestDetail.Main = this;
					scenarioQuestDetail.TransformUIRoot = transform;
					scenarioQuestDetail.PartyFomation = partyFormation;
					scenarioQuestDetail.QuestDetail = goScenarioQuestDetail;
				});
			}

			// Both bundles must be loaded before the map and the detail are linked to each other
			// on the next lines.
			while (!isScenarioQuestLoad || !isScenarioQuestDetailLoad)
			{
				yield return null;
			}

			scenarioQuestMap.QuestDetail = scenarioQuestDetail;
			scenarioQuestDetail.QuestMap = scenarioQuestMap.gameObject;

			// New UnityEvents replace any listeners already on the background. A right flick moves
			// to the previous page and a left flick to the next.
			var mapBg = GameObject.Find("MapBgRoot/Bg");
			FlickEventManager flickerEventManager = mapBg.GetComponent<FlickEventManager>();
			if (flickerEventManager != null) {
				flickerEventManager.OnFlickRightAction = new UnityEngine.Events.UnityEvent ();
				flickerEventManager.OnFlickLeftAction = new UnityEngine.Events.UnityEvent ();
				flickerEventManager.OnFlickRightAction.AddListener (() => {
					scenarioQuestMap.GoToPrevPage();
				});
				flickerEventManager.OnFlickLeftAction.AddListener (() => {
					scenarioQuestMap.GoToNextPage();
				});
			}

			// The scene goes back without finishing initialization, so isInitializedQuest stays
			// false.
			if (questMaps == null) {
				SceneManager.Instance.BackScene();
				yield break;
			}
		}
		else
		{
			questMaps = GameManager.Instance.questMapHolder.GetQuestMaps();
		}

		/* Initialize start */
		if (!questMaps.IsInitializedEnabledChapterId())
		{
			// The enabled chapter has to be computed before GetEnabledChapterId is read on the
			// next lines.
			yield return StartCoroutine(questMaps.CheckEnabledChapter());
		}
		// A missing chapter, or one beyond the latest enabled chapter, is clamped to it. With
		// enabled chapter 5, a stored 7 becomes 5 and a stored 3 stays 3.
		if (chapterId == null || (chapterId.HasValue && chapterId.Value > questMaps.GetEnabledChapterId()))
		{
			chapterId = questMaps.GetEnabledChapterId();
		}

		// The request is asynchronous. Its result is awaited in the combined wait loop below.
		if (!questMaps.IsQuestMapData(chapterId.Value) || !_initialize)
		{
			// 初期化時に未取得の場合
			// または、すでに取得していても初期化し直す場合はサーバーから取得する
			questMaps.LoadChapterDataFromServer(chapterId.Value);
		}

		// For a list type, only the list being opened is awaited, so the other flag is set to true
		// at once. Other types set both flags to true and skip the lists.
		isInitializedCharacterQuestList = false;
		isInitializedLockedQuestList = false;
		if(questType == questTypeCharacterList)
		{
			isInitializedLockedQuestList = true;
			ShowCharacterQuestList(false);
		}
		else if(questType == questTypeLockedQuest)
		{
			isInitializedCharacterQuestList = true;
			ShowLockedQuestList(false);
		}
		else
		{
			isInitializedCharacterQuestList = true;
			isInitializedLockedQuestList = true;
		}

		while (!questMaps.IsQuestMapData(chapterId.Value) || !partyFormation.IsInitialized || questMaps.waiting || !isInitializedCharacterQuestList || !isInitializedLockedQuestList)
		{
			yield return null;
		}

		// A stored questId fetches that quest's detail so the map can open directly on it.
		if (questId != null)
		{
			// 特定のクエストの詳細画面から始める場合
			questMaps.GetQuestDetailFromServer(chapterId.ToInt(), questId.ToInt());
			while (questMaps.waiting)
			{
				yield return null;
			}
		}

		// シナリオクエストに戦闘から戻ってきてかつ更新されたデータで、
		// 現在開いたマップクエストがクリアした結果ならば、次のマップクエストに進む
		if (questMaps.IsScenarioQuest() && Singleton<Quest>.Instance.questId != 0 && questMaps.Get(chapterId.Value).lastQuestId == Singleton<Quest>.Instance.questId && Singleton<Quest>.Instance.star == 0)
		{
			// 次の章がなければ解放済みの章にする
			chapterId = chapterId + 1;

			// Reached on scenario maps when the Quest singleton still holds the chapter's
			// lastQuestId with star 0; chapterId has just moved on by one. For example, after
			// chapter 2's last quest, chapter 3 is loaded. If Get(3) returns null, the enabled
			// chapter is used instead.
			if (!questMaps.IsQuestMapData(chapterId.Value) || !_initialize)
			{
				// 初期化時に未取得の場合
				// または、すでに取得していても初期化し直す場合はサーバーから取得する
				questMaps.LoadChapterDataFromServer(chapterId.Value);
			}

			while (questMaps.waiting)
			{
				yield return null;
			}

			QuestMap mapData = questMaps.Get(chapterId.Value);
			if (mapData == null)
			{
				chapterId = questMaps.GetEnabledChapterId();
			}
			else
			{
				// 現在のクエストのチャプター取得
				questMaps.SetCurrentChapterId(chapterId.Value);

				yield return StartCoroutine(questMaps.CheckEnabledChapter());
			}
		}

		if (questMaps.IsCharacterQuest())
		{
			// A locked quest request on character maps goes straight to the difficulty list
			// without loading placeholders. Only the fade-in is run here.
			if (questType == questTypeLockedQuest)
			{
				// LockedQuestの時は再生しない
				// トップメニューからの遷移可能タイミングを作っている
				yield return StartCoroutine(ShowLockedQuestDifficultyListCoroutine(characterId.Value, false));
				LoadingManager.Instance.FadeIn(0.2f, false);
			}
			else
			{
				// The normal map camera is turned off while the character map is shown.
				ChangeDisplay(STATE.CHARACTER_QUEST);
				characterQuestMap.Initialize(questMaps.Get(chapterId.Value), questMaps, true, questId);
				questMap.SetMapRenderCameraEnable(false);
			}
		}
		else if (questMaps.IsScenarioQuest())
		{
			ChangeDisplay(STATE.SCENARIO_QUEST);
			scenarioQuestMap.Initialize(questMaps.Get(chapterId.Value), questMaps, true, questId);
			// The scenario map's own loading is awaited before the banners and effects below.
			while (scenarioQuestMap.waiting)
			{
				yield return null;
			}
		}
		else
		{
			// For locked quests on normal maps, the normal map is never initialized, and the list
			// state is set further down.
			if(questType == questTypeLockedQuest)
			{
				// LockedQuestの時は再生しない
				// トップメニューからの遷移可能タイミングを作っている
				LoadingManager.Instance.FadeIn(0.2f, false);
			}
			else
			{
				isInitializedNormalQuest = true;
				ChangeDisplay(STATE.MAP);
				questMap.Initialize(questMaps.Get(chapterId.Value), questMaps, true, questId);
			}
		}
		/* Initialize end */

		if (!questMaps.IsScenarioQuest())
		{
			// Event banners are skipped for scenario maps. The wait uses the banner's waitinig
			// flag.
			uiEventBanner.CheckBanner();
			while (uiEventBanner.waitinig)
			{
				yield return null;
			}			
		}

		if (!questMaps.IsScenarioQuest()) {
			if (characterId == null)
			{
				// Only normal maps without a character are affected. Showing chapter 4 while
				// chapter 5 is enabled, after the chapter's last quest was just played with star
				// 0, plays the chapter clear effect. The back key is disabled here and not
				// re-enabled in this method.
				if (chapterId.Value < questMaps.GetEnabledChapterId())
				{
					// 戦闘から戻ってきてかつ更新されたデータで、
					// 現在開いたマップクエストがクリアした結果ならばマップのクリアエフェクトを再生
					if (Singleton<Quest>.Instance.questId != 0 && questMaps.Get(chapterId.Value).lastQuestId == Singleton<Quest>.Instance.questId && Singleton<Quest>.Instance.star == 0)
					{
						// 演出中はハードキーを無効にする
						SceneManager.Instance.EnableBackKeyEvent(false);

						ChapterClearEffection effect = Instantiate(chapterClearEffectPrefab);
						effect.transform.SetParent(GameObject.Find("UIRoot").transform, false);
						effect.Initialize(questMap);
					}
				}
			}
		}

		// Called only after every check above has read the Quest singleton's questId and star.
		Singleton<Quest>.Instance.Initialize();

		// The list states are set after the map panels, so the list replaces any map shown
		// earlier.
		if (questType == questTypeCharacterList)
		{
			ChangeDisplay(STATE.CHARACTER_QUEST_LIST);
		}
		else if (questType == questTypeLockedQuest)
		{
			// Character maps in locked mode already show the difficulty state, so it is kept.
			if(!questMaps.IsCharacterQuest())
			{
				ChangeDisplay(STATE.LOCKED_QUEST_LIST);
			}
		}

		// 閉じたクエストにリダイレクトしてきた場合は表示する
		if(isClosedCharacterQuest)
		{
			MessageBox.Show(I18n.Instance.t("closed_character_quest", ""));
		}

		// The party formation is reloaded whenever a scenario map opens.
		if (questMaps.IsScenarioQuest()) {
			partyFormation.Reload (-1);
		}

		if (questMaps.IsScenarioQuest())
		{
			// The tutorial image is chosen by module id and shown only if that image exists, once
			// the loading overlay is gone.
			if (GameManager.Instance.questMapHolder.IsScenarioQuestFirstView)
			{
				// ローディングが終わってからチュートリアル表示
				while (LoadingManager.Instance.IsShowLoading)
				{
					yield return null;
				}

				var imgPath = "tutorial_scenario_" + scenarioQuestModuleId;
				if (Singleton<ResourceManager>.Instance.IsExist(I18n.Instance.GetImagePath(imgPath)))
				{
					TipsDialog.Show(imgPath, (_obj, _result) => {

					});
				}
			}

			// Characters gained in the event are shown one at a time, and each step waits until
			// the effect deactivates its own GameObject. The list is cleared afterwards, even when
			// the effect asset does not exist.
			if (GameManager.Instance.questMapHolder.ScenarioQuestGetCharacterIds.Count > 0)
			{
				// 取得キャラクターがいたらエフェクト表示

				// ローディングが終わってからキャラクター獲得エフェクト
				while (LoadingManager.Instance.IsShowLoading)
				{
					yield return null;
				}

				var prefabIsLoaded = false;
				GameObject getCharacterEffectPrefab = null;
				if (Singleton<ResourceManager>.Instance.IsExist(effectCharacterGet))
				{
					// A bundle that is already loaded is fetched directly. Otherwise the callback
					// supplies the prefab and the loop below waits for it.
					if (Singleton<ResourceManager>.Instance.GetLoadingState(effectCharacterGet) == Frog.AssetBundles.AssetBundleManager.LoadingState.LOADED)
					{
						getCharacterEffectPrefab = Singleton<ResourceManager>.Instance.Fetch<GameObject>(effectCharacterGet);
						prefabIsLoaded = true;
					}
					else
					{
						Singleton<ResourceManager>.Instance.GetAssetBundle(effectCharacterGet, AssetType.COMMON, false, (UnityEngine.Object _res) =>
						{
							getCharacterEffectPrefab = _res as GameObject;
							prefabIsLoaded = true;
						}, false);
					}

					while (!prefabIsLoaded)
					{
						yield return null;
					}

					GameObject goCharacterGetEffect = Instantiate<GameObject>(getCharacterEffectPrefab);
					QuestMapCharacterGetEffection characterGet = goCharacterGetEffect.GetComponent<QuestMapCharacterGetEffection>();
					characterGet.transform.SetParent(GameObject.Find("UIRoot").transform, false);

					foreach (var objCharacterId in GameManager.Instance.questMapHolder.ScenarioQuestGetCharacterIds)
					{
						var receivedCharacterId = objCharacterId.ToInt();

						characterGet.StartCharacterGetEffection(receivedCharacterId, null);
						while (characterGet.gameObject.activeSelf)
						{
							yield return null;
						}
					}
				}

				GameManager.Instance.questMapHolder.ScenarioQuestGetCharacterIds.Clear();
			}

			// A positive map clear state plays a clear presentation. The all-clear effect plays
			// when the stored difficulty equals the last difficulty; any other difficulty gets a
			// popup for the newly opened difficulty.
			if (mapclearState > 0) {
				// イベント迷路のマップクリア演出

				// 現在が最大難易度か
				if (storeDifficulty == GameManager.Instance.questMapHolder.ScenarioLastDiffuculty) {
					// マップが全てクリア演出(アニメーション)
					var isAllClearWaiting = true;
					GameObject goAllClear = null;
					// The all-clear bundle's prefab is instantiated in the callback and
					// initialized against the scenario map once loading has ended.
					Singleton<ResourceManager>.Instance.GetAssetBundle("Additional/ScenarioQuest/Eff/allclear", AssetType.COMMON, true, (UnityEngine.Object _res) => {
						isAllClearWaiting = false;
						goAllClear = Instantiate(_res) as GameObject;
					});

					while (isAllClearWaiting)
					{
						yield return null;
					}

					// ローディングが終わってから演出
					while (LoadingManager.Instance.IsShowLoading)
					{
						yield return null;
					}

					if (goAllClear != null) {
						ChapterClearEffection effect = goAllClear.GetComponent<ChapterClearEffection>();
						effect.transform.SetParent(GameObject.Find("UIRoot").transform, false);
						effect.Initialize(scenarioQuestMap);
					}

				} else {
					// マップをクリアして、次以降の難問を開放演出(ポップアップを出して進む)

					// ローディングが終わってからポップアップ表示
					while (LoadingManager.Instance.IsShowLoading)
					{
						yield return null;
					}
					// The popup is 500 by 450 and is filled from the clear state, the next
					// difficulty and the scenario map's sprites. Its close callback does nothing.
					var popup = ScenarioOpenMapPopup.Show(500f, 450f);
					popup.SetContents(mapclearState, mapclearNextDifficulty, scenarioQuestMap.scenarioQuestResourceSprites, () => {
					});
					Transform UIRoot = GameObject.Find("UIRoot").transform;
					popup.transform.SetParent(UIRoot.transform, false);
				}
			}
		}

		isInitializedQuest = true;
	}

	/// <summary>
	/// Full-screen states deactivate the other roots and call OnSetEnable or OnSetDisable on the
	/// maps. Detail states only activate a detail root on top of the current screen.
	/// </summary>
	public void ChangeDisplay(STATE _state)
	{
		state = _state;

		switch (state)
		{
		case STATE.MAP:
			goQuestMap.SetActive(true);
			goQuestDetail.SetActive(false);
			goCharacterQuestMap.SetActive(false);
			goCharacterQuestList.SetActive(false);
			if(goLockedQuest != null)
			{
				goLockedQuest.SetActive(false);
			}
			questMap.OnSetEnable();
			characterQuestMap.OnSetDisable();
			break;

		case STATE.DETAIL:
		case STATE.CHARACTER_QUEST_DETAIL:
		case STATE.LOCKED_QUEST_DETAIL:
			goQuestDetail.SetActive(true);
			break;
		case STATE.SCENARIO_QUEST_DETAIL:
			// goScenarioQuestDetail exists only after a scenario event has been opened in this
			// scene.
			goScenarioQuestDetail.SetActive(true);
			break;
		case STATE.CHARACTER_QUEST:
			goCharacterQuestMap.SetActive(true);
			goQuestDetail.SetActive(false);
			goQuestMap.SetActive(false);
			goCharacterQuestList.SetActive(false);
			if(goLockedQuest != null)
			{
				goLockedQuest.SetActive(false);
			}
			questMap.OnSetDisable();
			// The button to the locked quests of the same character follows the ticket feature
			// flag.
			if (GameManager.GetFeature().IsOpened("locked_quest_ticket"))
			{
				characterQuestToLockedQuest.gameObject.SetActive(true);
			}
			else
			{
				characterQuestToLockedQuest.gameObject.SetActive(false);
			}
			break;
		case STATE.CHARACTER_QUEST_LIST:
			goCharacterQuestList.SetActive(true);
			goCharacterQuestMap.SetActive(false);
			goQuestDetail.SetActive(false);
			goQuestMap.SetActive(false);
			if(goLockedQuest != null)
			{
				goLockedQuest.SetActive(false);
			}
			// CHARACTER_QUEST_LIST and LOCKED_QUEST_LIST share the goCharacterQuestList root. They
			// differ in superKey and in which tab toggle is active.
			superKey.SetActive(false);
			characterQuestTab.SetActive(true);
			lockedQuestTab.SetActive(false);
			questMap.OnSetDisable();
			characterQuestMap.OnSetDisable();
			break;

		case STATE.SCENARIO_QUEST:
			goCharacterQuestList.SetActive(false);
			goCharacterQuestMap.SetActive(false);
			goQuestMap.SetActive(false);
			goScenarioQuestMap.SetActive(true);
			goScenarioQuestDetail.SetActive(false);
			if(goLockedQuest != null)
			{
				goLockedQuest.SetActive(false);
			}
			questMap.OnSetDisable();
			characterQuestMap.OnSetDisable();
			scenarioQuestMap.OnSetEnable();
			break;
		
		case STATE.LOCKED_QUEST_LIST:
			goCharacterQuestList.SetActive(true);
			goCharacterQuestMap.SetActive(false);
			goQuestDetail.SetActive(false);
			goQuestMap.SetActive(false);
			if(goLockedQuest != null)
			{
				goLockedQuest.SetActive(false);
			}
			superKey.SetActive(true);
			characterQuestTab.SetActive(false);
			lockedQuestTab.SetActive(true);
			questMap.OnSetDisable();
			characterQuestMap.OnSetDisable();
			break;
		
		case STATE.LOCKED_QUEST_DIFFICULTY:
			// state is already LOCKED_QUEST_DIFFICULTY when the scene is reloaded here.
			if(goLockedQuest == null)
			{
				// 施錠クエストの用のデータの読み込みが失敗していた場合
				// クエストマップを読み直す
				SceneManager.Instance.LoadScene( SceneManager.SceneId.QUEST_MAP );
			}
			else
			{
				goLockedQuest.SetActive(true);
				goQuestMap.SetActive(false);
				goQuestDetail.SetActive(false);
				goCharacterQuestMap.SetActive(false);
				goCharacterQuestList.SetActive(false);
				questMap.OnSetDisable();
				characterQuestMap.OnSetDisable();
				if (GameManager.GetFeature().IsOpened("locked_quest_ticket"))
				{
					lockedQuestToCharacterQuest.gameObject.SetActive(true);
				}
				else
				{
					lockedQuestToCharacterQuest.gameObject.SetActive(false);
				}
			}
			break;
		}
	}

	public void PressShopButton()
	{
		SoundPlayer.Instance.PlayButtonOK();
		SceneManager.Instance.LoadScene(SceneManager.SceneId.SHOP);
	}

	public void PressConnectBattleButton()
	{
		SoundPlayer.Instance.PlayButtonOK();
		SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
	}

	#region キャラクタークエスト表示切り替え関連
	public void PressCharacterQuestButton()
	{
		// The loading overlay is shown before the list coroutine, which shows it again and hides
		// it when it finishes.
		LoadingManager.Instance.ShowLoading(1.0f);
		SoundPlayer.Instance.PlayButtonOK();
		ShowCharacterQuestList();
	}
	/// <summary>
	/// The list's InitializeCoroutine takes false here and true in the locked version. Its callback
	/// sets the flag that the loop then also waits on.
	/// </summary>
	private IEnumerator ShowCharacterQuestListCoroutine(bool _loading)
	{
		if (_loading)
		{
			LoadingManager.Instance.ShowLoading(1.0f);
		}
		isInitializedCharacterQuestList = false;
		yield return StartCoroutine(characterQuestList.InitializeCoroutine(() =>
		{
			isInitializedCharacterQuestList = true;
		}, false));

		while (!isInitializedCharacterQuestList)
			yield return null;

		if (_loading)
		{
			LoadingManager.Instance.HideLoading();
		}

		ChangeDisplay(STATE.CHARACTER_QUEST_LIST);
	}

	/// <summary>
	/// While the character list is shown, the character tab has no click listener and the locked
	/// tab opens the locked list. ShowLockedQuestList wires the tabs the other way round.
	/// </summary>
	private void ShowCharacterQuestList(bool _loading = true)
	{
		if (characterQuestTab != null)
		{
			var btn = characterQuestTab.GetComponent<UnityEngine.UI.Button>();
			if(btn != null)
			{
				btn.onClick.RemoveAllListeners();
			}
		}
		if (lockedQuestTab != null)
		{
			var btn = lockedQuestTab.GetComponent<UnityEngine.UI.Button>();
			if (btn != null)
			{
				btn.onClick.RemoveAllListeners();
				btn.onClick.AddListener(() => 
				{
					PressLockedQuestButton();
				});
			}
		}
		if(showCharaAndLockedQuestPanelCoroutine != null)
		{
			StopCoroutine(showCharaAndLockedQuestPanelCoroutine);
			showCharaAndLockedQuestPanelCoroutine = null;
		}
		showCharaAndLockedQuestPanelCoroutine = StartCoroutine(ShowCharacterQuestListCoroutine(_loading));
	}

	public void ShowCharacterQuest(Character _character)
	{
		currentCharacterAndLockedQuestCharacterId = _character.characterId;
		StartCoroutine(ShowCharacterQuestCoroutine(_character));
	}

	/// <summary>
	/// Character quest maps are always refetched here. A state that is not OK, missing maps, or an
	/// enabled chapter whose map is not enabled all end in the closed-quest message.
	/// </summary>
	private IEnumerator ShowCharacterQuestCoroutine(Character _character)
	{
		LoadingManager.Instance.ShowLoading(1.0f);

		GameManager.Instance.questMapHolder.GetCharacterQuestMapInfo(_character.characterId, null);

		while (GameManager.Instance.questMapHolder.waiting)
		{
			yield return null;
		}

		LoadingManager.Instance.HideLoading();

		QuestMaps questMaps = GameManager.Instance.questMapHolder.GetCharacterQuestMaps(_character.characterId);
		bool isError = true;
		if (GameManager.Instance.questMapHolder.state == questMapStateOK && questMaps != null)
		{
			if (!questMaps.IsInitializedEnabledChapterId())
			{
				yield return StartCoroutine(questMaps.CheckEnabledChapter());
			}

			QuestMap mapData = questMaps.Get(questMaps.GetEnabledChapterId());

			if (mapData.enabled)
			{
				isError = false;
				StartCoroutine(InitializeCharacterQuestMapCoroutine(mapData, questMaps));
			}
		}

		if (isError)
		{
			MessageBox.Show(I18n.Instance.t("closed_character_quest", ""));
		}
	}

	/// <summary>
	/// Started without being waited on. It shows loading until the character map reports
	/// IsInitialized and then switches to CHARACTER_QUEST.
	/// </summary>
	private IEnumerator InitializeCharacterQuestMapCoroutine(QuestMap _mapData, QuestMaps _questMaps)
	{
		LoadingManager.Instance.ShowLoading(1.0f);
		characterQuestMap.Initialize(_mapData, _questMaps, false);

		while (!characterQuestMap.IsInitialized())
			yield return null;

		ChangeDisplay(STATE.CHARACTER_QUEST);

		LoadingManager.Instance.HideLoading();
	}
	#endregion

	#region 施錠クエスト表示切り替え関連
	public void PressLockedQuestButton()
	{
		LoadingManager.Instance.ShowLoading(1.0f);
		SoundPlayer.Instance.PlayButtonOK();
		ShowLockedQuestList();
	}
	/// <summary>
	/// Same sequence as the character list, but the list is initialized in locked mode and then
	/// LOCKED_QUEST_LIST is shown.
	/// </summary>
	private IEnumerator ShowLockedQuestListCoroutine(bool _loading)
	{
		if (_loading)
		{
			LoadingManager.Instance.ShowLoading(1.0f);
		}
		isInitializedLockedQuestList = false;
		yield return StartCoroutine(characterQuestList.InitializeCoroutine(() =>
		{
			isInitializedLockedQuestList = true;
		}, true));

		while (!isInitializedLockedQuestList)
			yield return null;

		if (_loading)
		{
			LoadingManager.Instance.HideLoading();
		}

		ChangeDisplay(STATE.LOCKED_QUEST_LIST);
	}
	private void ShowLockedQuestList(bool _loading = true)
	{
		if (characterQuestTab != null)
		{
			var btn = characterQuestTab.GetComponent<UnityEngine.UI.Button>();
			if(btn != null)
			{
				btn.onClick.RemoveAllListeners();
				btn.onClick.AddListener(() => 
				{
					PressCharacterQuestButton();
				});
			}
		}
		if (lockedQuestTab != null)
		{
			var btn = lockedQuestTab.GetComponent<UnityEngine.UI.Button>();
			if (btn != null)
			{
				btn.onClick.RemoveAllListeners();
			}
		}

		if(showCharaAndLockedQuestPanelCoroutine != null)
		{
			StopCoroutine(showCharaAndLockedQuestPanelCoroutine);
			showCharaAndLockedQuestPanelCoroutine = null;
		}
		showCharaAndLockedQuestPanelCoroutine = StartCoroutine(ShowLockedQuestListCoroutine(_loading));
	}

	public void ShowLockedQuestDifficultyList(int _characterId, bool _loading = true)
	{
		currentCharacterAndLockedQuestCharacterId = _characterId;
		StartCoroutine(ShowLockedQuestDifficultyListCoroutine(_characterId, _loading));
	}
	/// <summary>
	/// The caller's _loading flag also tells where to fall back. With true, from the UI, it returns
	/// to the locked list; with false, from initialization, it goes back a scene.
	/// </summary>
	private IEnumerator ShowLockedQuestDifficultyListCoroutine(int _characterId, bool _loading)
	{
		// 挙動が早いとレアケースで落ちるので先に判定
		bool isError = false;
		if(lockedQuestDifficulty == null)
		{
			isError = true;
			if (_loading)
			{
				ShowLockedQuestList();
			}
			else
			{
				SceneManager.Instance.BackScene();
			}
		}
		// After a fallback, isError is not cleared here, so the loop keeps this coroutine parked
		// and nothing below runs.
		while(isError)
		{
			yield return null;
		}

		if (_loading)
		{
			LoadingManager.Instance.ShowLoading(1.0f);
		}

		// Requests the difficulty data for the character and waits on the holder's waiting flag.
		GameManager.Instance.questMapHolder.GetLockedQuestDifficultyLevel(_characterId);

		while (GameManager.Instance.questMapHolder.waiting)
		{
			yield return null;
		}

		// A state that is not OK or missing data shows the connection error. State 10001 shows the
		// out-of-period message instead. Closing the box takes the same fallback as above.
		if (GameManager.Instance.questMapHolder.state != questMapStateOK
			|| GameManager.Instance.questMapHolder.LockedQuestData == null)
		{
			isError = true;

			// エラー処理
			// データの取得に失敗した場合は施錠クエスト一覧に戻る
			var errorMsg = I18n.Instance.t("error_connection", "error");
			if(GameManager.Instance.questMapHolder.state == errorLockedQuestOutOfPeriodState)
			{
				errorMsg = I18n.Instance.t("locked_quest_error_outofperiod", "");
			}
			MessageBox.Show(errorMsg, (_sender, _result) => {
				if (_loading)
				{
					ShowLockedQuestList();
				}
				else
				{
					SceneManager.Instance.BackScene();
				}
			});
		}

		while(isError)
		{
			yield return null;
		}

		// The data object gets this scene so the difficulty list can call back into it.
		var data = GameManager.Instance.questMapHolder.LockedQuestData;

		data.SetQuestMapMain(this);
		// shown first: the list's rows find their items only when active
		ChangeDisplay(STATE.LOCKED_QUEST_DIFFICULTY);
		// UIの設定のみ
		yield return (StartCoroutine(lockedQuestDifficulty.Create()));

		// Loading is hidden only when this coroutine showed it. The initialization path uses its
		// own fade-in instead.
		if (_loading)
		{
			LoadingManager.Instance.HideLoading();
		}
	}
	/// <summary>
	/// Refreshes the key icons for the last character opened, using the holder's state after the
	/// request without checking it.
	/// </summary>
	public IEnumerator UpdateLockedQuestDifficultyListCoroutine()
	{
		GameManager.Instance.questMapHolder.GetLockedQuestDifficultyLevel(currentCharacterAndLockedQuestCharacterId);

		while (GameManager.Instance.questMapHolder.waiting)
		{
			yield return null;
		}

		var data = GameManager.Instance.questMapHolder.LockedQuestData;

		lockedQuestDifficulty.UpdateKeyIcons(data);
	}

	/// <summary>
	/// Opens the detail over the difficulty list and hides the loading overlay that the caller is
	/// expected to have shown.
	/// </summary>
	public void ShowLockedQuestDetail(Dictionary<string, object> _questInformation)
	{
		ChangeDisplay(STATE.LOCKED_QUEST_DETAIL);
		questMap.ShowLockedQuestDetail(_questInformation);
		LoadingManager.Instance.HideLoading();
	}
	#endregion

	/// <summary>
	/// MAP gives 1. Every other state, including scenario and locked screens, gives 5.
	/// </summary>
	public int GetQuestType()
	{
		return state == STATE.MAP ? questTypeNormal : questTypeCharacterList;
	}

	/// <summary>
	/// Back navigation follows the state. Lists and the normal detail go to MAP only if the normal
	/// map was initialized. Otherwise they fade out and rerun the full initialization, for example
	/// after the scene was opened straight into the character list. The cancel sound plays in every
	/// case.
	/// </summary>
	public override void PressBackButton()
	{
		switch (state)
		{
		case STATE.DETAIL:
		case STATE.CHARACTER_QUEST_LIST:
		case STATE.LOCKED_QUEST_LIST:
			if (isInitializedNormalQuest)
			{
				ChangeDisplay(STATE.MAP);
			}
			else
			{
				// キャラクタークエストの時にQuestMapに直接飛んできたとき用
				StartCoroutine(WaitForFadeOut(() => 
				{
					StartCoroutine(InitializeCoroutine(true));
				}));
			}
			break;
		case STATE.CHARACTER_QUEST_DETAIL:
			ChangeDisplay(STATE.CHARACTER_QUEST);
			break;
		case STATE.CHARACTER_QUEST:
			characterQuestMap.ClearData();
			ShowCharacterQuestList();
			break;
		case STATE.SCENARIO_QUEST_DETAIL:
			ChangeDisplay(STATE.SCENARIO_QUEST);
			break;
		case STATE.LOCKED_QUEST_DIFFICULTY:
			ShowLockedQuestList();
			break;
		case STATE.LOCKED_QUEST_DETAIL:
			ChangeDisplay(STATE.LOCKED_QUEST_DIFFICULTY);
			break;
		default:
			base.PressBackButton();
			break;
		}

		SoundPlayer.Instance.PlayButtonCancel();
	}

	/// <summary>
	/// The action runs only after the fade-out reports that it has finished.
	/// </summary>
	private IEnumerator WaitForFadeOut(Action _action)
	{
		LoadingManager.Instance.FadeOut(0.2f, true);
		while (LoadingManager.Instance.isFadeing)
			yield return null;
		_action();
	}

	/// <summary>
	/// Stores the chapter, and the character if given, so the scene reopens on them after the
	/// story. Event and module ids are copied from the current scene data, and difficulty only when
	/// nonzero. The packet callback passed to StartStoryQuest records the gem count, then sends
	/// additional_id as the character id, 0, or the event id for scenario events.
	/// </summary>
	public void ShowStoryQuest(int _questId, int _storyId, int _chapterId, int? _characterId = null, int difficulty = 0)
	{
		Dictionary<string, object> retainData = new Dictionary<string, object>()
		{
			{ "chapterId", _chapterId }
		};
		if (_characterId != null)
		{
			retainData.Add("characterId", _characterId.Value);
		}

		int scenarioQuestEventId = 0;
		// シナリオクエストだったら差し込み
		Dictionary<string, object> sceneData = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.QUEST_MAP) as Dictionary<string, object>;
		if (sceneData != null && sceneData.ContainsKey("event_id") && sceneData.ContainsKey("module_id")) {
			retainData.Add("event_id", (int)sceneData["event_id"]);
			retainData.Add("module_id", (int)sceneData["module_id"]);

			// 上書き
			if (difficulty != 0)
				retainData.Add("difficulty", difficulty);
			scenarioQuestEventId = (int)sceneData["event_id"];
		}

		SceneManager.Instance.StoreSceneData(
			SceneManager.SceneId.QUEST_MAP, 
			retainData);

		UIStoryQuest.StartStoryQuest(_storyId, () =>
		{
			Dictionary<string, object> packetData = new Dictionary<string, object>()
			{
				{ "quest_id", _questId },
				{ "chapter_id", _chapterId },
				{ "additional_id", (_characterId != null ? _characterId : 0) }
			};
			if (scenarioQuestEventId != 0)
				packetData["additional_id"] = scenarioQuestEventId;
			playerDiamondsBeforeStoryQuest = GameManager.GetPlayer().gem;
			Network.Instance.GameServer.Send(PacketMessage.Create(packetStoryClear, packetData));
		}, true);
	}

	/// <summary>
	/// The gem gain is the current count minus the snapshot, so 1200 before and 1250 now gives 50.
	/// character_received arrives as a JSON string and is deserialized. The handler returns SUCCESS
	/// at once while the coroutine rebuilds the map and plays effects.
	/// </summary>
	[PacketDispatch(packetStoryClear)]
	[PacketDispatch(packetScenarioQuestStoryClear)]
	public PacketResult ReceivedQuestMaps(IMessage _msg)
	{
		int gainGem = GameManager.GetPlayer().gem - playerDiamondsBeforeStoryQuest;
		Dictionary<string, object> characterReceived = null;
		if (_msg.MessageData.ContainsKey("character_received"))
		{
			characterReceived = (Dictionary<string, object>)Json.Deserialize(_msg.MessageData["character_received"].ToString());
		}

		SceneManager.Instance.EnableBackKeyEvent(false);

		StartCoroutine(OnReceivedQuestMaps(gainGem, characterReceived));

		//ストーリー台詞書き換えリストの初期化
		GameManager.GetConvertResourceInfo().ClearConvertList();

		return PacketResult.SUCCESS;
	}

	/// <summary>
	/// Initialization reruns without reinitializing the holder. Then either the character effect or
	/// the gem effect plays, never both.
	/// </summary>
	private IEnumerator OnReceivedQuestMaps(int _gainGem, Dictionary<string, object> _characterReceived)
	{
		yield return StartCoroutine(InitializeCoroutine(false));

		if (_characterReceived != null)
		{
			int getCharacterId = _characterReceived["character_id"].ToInt();
			// The guidance flag is set only when missions are pending, and the main menu effect is
			// updated if it exists.
			if(getCharacterId == beginnerCharacterId && GameManager.GetGameAnnounce().MissionCount > 0 )
			{
				EncryptedPlayerPrefs.SetInt("beginner_guidance_to_achieve",1);
				var go = GameObject.Find("MainMenu");
				if(go != null)
				{
					var menu = go.GetComponent<HomeMainMenu>();
					menu.SetMenuEffect(GameManager.GetGameAnnounce().MissionCount);
				}
			}

			SceneManager.Instance.EnableBackKeyEvent(false);

			var prefabIsLoaded = false;
			GameObject getCharacterEffectPrefab = null;
			if (Singleton<ResourceManager>.Instance.IsExist(effectCharacterGet))
			{
				if (Singleton<ResourceManager>.Instance.GetLoadingState(effectCharacterGet) == Frog.AssetBundles.AssetBundleManager.LoadingState.LOADED)
				{
					getCharacterEffectPrefab = Singleton<ResourceManager>.Instance.Fetch<GameObject>(effectCharacterGet);
					prefabIsLoaded = true;
				}
				else
				{
					Singleton<ResourceManager>.Instance.GetAssetBundle(effectCharacterGet, AssetType.COMMON, false, (UnityEngine.Object _res) =>
					{
						getCharacterEffectPrefab = _res as GameObject;
						prefabIsLoaded = true;
					}, false);
				}

				while (!prefabIsLoaded)
				{
					yield return null;
				}

				GameObject goCharacterGetEffect = Instantiate<GameObject>(getCharacterEffectPrefab);
				QuestMapCharacterGetEffection characterGet = goCharacterGetEffect.GetComponent<QuestMapCharacterGetEffection>();
				characterGet.transform.SetParent(GameObject.Find("UIRoot").transform, false);
				
				// received_item is converted into dictionaries for the effect. Each entry that is
				// not a dictionary becomes null.
				var receivedItem = _characterReceived["received_item"] as List<object>;
				List<Dictionary<string, object>> items = new List<Dictionary<string, object>>();
				for (int i = 0; i < receivedItem.Count; i++)
				{
					items.Add(receivedItem[i] as Dictionary<string, object>);
				}
				characterGet.StartCharacterGetEffection(_characterReceived["character_id"].ToInt(), items);
				while (characterGet.gameObject.activeSelf)
				{
					yield return null;
				}

				// キャラクター追加では編成を再取得
				if (partyFormation != null)
				{
					// A new character changes the available party, so the formation is reloaded.
					partyFormation.Reload(-1);
				}
			}
		}
		else if (_gainGem > 0)
		{
			var prefabIsLoaded = false;
			GameObject getDiamondsEffectPrefab = null;
			if (Singleton<ResourceManager>.Instance.IsExist(effectDiagetPath))
			{
				if (Singleton<ResourceManager>.Instance.GetLoadingState(effectDiagetPath) == Frog.AssetBundles.AssetBundleManager.LoadingState.LOADED)
				{
					getDiamondsEffectPrefab = Singleton<ResourceManager>.Instance.Fetch<GameObject>(effectDiagetPath);
					prefabIsLoaded = true;
				}
				else
				{
					Singleton<ResourceManager>.Instance.GetAssetBundle(effectDiagetPath, AssetType.COMMON, false, (UnityEngine.Object _res) =>
					{
						getDiamondsEffectPrefab = _res as GameObject;
						prefabIsLoaded = true;
					}, false);
				}

				while (!prefabIsLoaded)
				{
					yield return null;
				}

				// The gem effect is parented under UIRoot and given the gained amount.
				GameObject goGetDiamondsEffect = Instantiate<GameObject>(getDiamondsEffectPrefab);
				GetDiamondsEffect getDiamondsEffect = goGetDiamondsEffect.GetComponent<GetDiamondsEffect>();
				getDiamondsEffect.transform.SetParent(GameObject.Find("UIRoot").transform, false);

				getDiamondsEffect.SetAmount(_gainGem);

				if (getDiamondsEffect != null)
				{
					yield return null;
				}
			}
		}

	}

	/// <summary>
	/// Only one callback is kept, so a second request before the response replaces the first.
	/// </summary>
	private Action<int> getStarRewardCallback;
	public void RequestGetStarReward(int _chapterId, int _star, int? _additionalId, Action<int> _callback)
	{
		LoadingManager.Instance.ShowLoading(1.0f);

		getStarRewardCallback = _callback;

		// The packet with an additional id is sent only when one is given. The field is sent as 0
		// otherwise.
		Network.Instance.GameServer.Send(PacketMessage.Create(_additionalId != null ? packetStarRewardWithAdditionalId : packetStarReward, new Dictionary<string, object>() {
			{ "chapter_id", _chapterId },
			{ "star", _star },
			{ "additional_id", _additionalId != null ? _additionalId : 0 }
		}));
	}

	/// <summary>
	/// The loading overlay is hidden in both cases. An OK response passes the state code to the
	/// stored callback. A failure returns the reload-popup result and does not call the callback.
	/// </summary>
	[PacketDispatch(packetStarReward)]
	[PacketDispatch(packetStarRewardWithAdditionalId)]
	public PacketResult ResponseGetStarReward(IMessage _msg)
	{
		LoadingManager.Instance.HideLoading();

		if (_msg.IsStateOK)
		{
			if (getStarRewardCallback != null)
			{
				getStarRewardCallback(_msg.StateCode);
			}
		}
		else
		{
			return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
		}

		return PacketResult.SUCCESS;
	}

	/// <summary>
	/// Both Switch methods reopen the last character's other quest type through the same entry
	/// points as the list.
	/// </summary>
	public void SwitchCharacterQuest()
	{
		ShowCharacterQuest(GameManager.Instance.charactersHolder.Get(currentCharacterAndLockedQuestCharacterId, false));
		SoundPlayer.Instance.PlayButtonOK();
	}

	public void SwitchLockedQuest()
	{
		ShowLockedQuestDifficultyList(currentCharacterAndLockedQuestCharacterId, true);
		SoundPlayer.Instance.PlayButtonOK();
	}

	/// <summary>
	/// Unloads both effect bundles and releases the map images. Only the scenario objects created
	/// at runtime are destroyed here.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();

		Singleton<ResourceManager>.Instance.Unload(effectDiagetPath, true);
		Singleton<ResourceManager>.Instance.Unload(effectCharacterGet, false);

		// マップのメモリ解放
		if (questMap != null)
		{
			questMap.ResetMapImage();
		}
		if (scenarioQuestMap != null)
		{
			scenarioQuestMap.ResetMapImage();
		}

		if (goScenarioQuestDetail != null)
		{
			Destroy(goScenarioQuestDetail);
		}
		if (goScenarioQuestMap != null)
		{
			Destroy(goScenarioQuestMap);
		}
	}
}

}
