/*
 * Drives the event selection screen, which moves through three panels: a list of event banners, a
 * difficulty list for the chosen event, and a detail panel with enemies, rewards and stamina cost
 * before party formation. Button handlers and coroutines send packets to the game server, and the
 * methods marked with PacketDispatch receive the replies and rebuild the panels. Those handlers
 * share the current event, module, resource, category, difficulty and stamina fields, so each
 * panel works from whatever the last reply or SetQuestDetail call stored. Startup waits for the
 * banner list, the shop strings and the formation view before it either shows the list or jumps
 * straight to a panel named by stored scene data.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Saga
{
	/// <summary>
	/// Scene controller whose three panels (eventView, difficultyView, detailView) are shown one at
	/// a time; back and event-top buttons step between them by toggling activeSelf.
	/// </summary>
	public class EventMain : SceneMainBase
	{
		// 遊び方
		public override string GetTutorialName()
		{
			// Key passed to the tutorial system for this scene's how-to-play content.
			return "event";
		}

		/// <summary>
		/// Parent under which ReceiveEventList places one banner per event.
		/// </summary>
		[SerializeField]
		private Transform eventScrollContent;
		/// <summary>
		/// Holds the InfiniteScroll that lists difficulties; its initialization state also tells
		/// PressBackButton whether the list must be requested again.
		/// </summary>
		[SerializeField]
		private Transform difficultyScrollContent;
		[SerializeField]
		private Image illustration;
		/// <summary>
		/// Always used as a uTweenPosition: its from/to endpoints are saved in Awake and moved for
		/// some standing images.
		/// </summary>
		[SerializeField]
		private uTweener illustrationTweener;
		[SerializeField]
		private Image illustrationStatic;
		[SerializeField] private GameObject eventTitle;
		[SerializeField] private StyledText textEventTitle;
		[SerializeField] private StyledText textDetailTitle;
		[SerializeField] private StyledText textDetailStamina;
		[SerializeField] private Button connectHistoryButton;
		[SerializeField] private Button connectShopButton;
		[SerializeField] private Button eventTopButton;
		/// <summary>
		/// Container for enemy icons in the detail panel; DestroyIcons empties it before each
		/// refill.
		/// </summary>
		[SerializeField] private Transform enemies;
		/// <summary>
		/// Container for reward icons; CreateItemIcons compares its child count with
		/// createdItemIconCount to know when every icon is in place.
		/// </summary>
		[SerializeField] private Transform items;
		[SerializeField] private Image background;
		[SerializeField] private GameObject characterRankingButton;

		[SerializeField] private GameObject eventView;
		[SerializeField] private GameObject difficultyView;
		[SerializeField] private GameObject detailView;
		[SerializeField] private PartyFormation2 formationView;
		[SerializeField] private Button detailNextButton;
		[SerializeField] private GameObject detailConnectBattleButtons;
		[SerializeField] private ToggleDisableButton soloConnectBattleButton;
		[SerializeField] private ToggleDisableButton multiConnectBattleButton;
		[SerializeField] private Image buttonMultiIcon;

		/// <summary>
		/// Banner prefab, loaded from Resources on the first event-list reply and reused
		/// afterwards.
		/// </summary>
		private GameObject eventPrefab;
		/// <summary>
		/// These fields describe the event or quest currently shown; packet handlers,
		/// SetQuestDetail and click handlers overwrite them, and PressPartySelectButton reads them
		/// when handing off to the party scene.
		/// </summary>
		private int eventId;
		private int category;
		private int moduleId;
		private int questId;
		private int difficulty;
		private int consumeStamina;
		private int resourceId;
		/// <summary>
		/// Play mode sent to the party scene for connect battles; set by the solo or multi button
		/// just before party selection.
		/// </summary>
		private int connectBattlePlayMode = (int)ConnectBattleModel.PlayMode.MULTI;
		/// <summary>
		/// Modes the server allows for the current connect battle; it keeps its previous value when
		/// a later detail reply has no play_mode key, and it decides which solo/multi buttons are
		/// shown.
		/// </summary>
		private int playMode = (int)ConnectBattleModel.PlayMode.BOTH;

		private bool isEventTopReady;
		/// <summary>
		/// True when the screen was entered straight into a panel; then finishing a reply fades the
		/// loading screen in instead of only hiding the loading indicator.
		/// </summary>
		private bool isDirectSpecification;

		/// <summary>
		/// Party restrictions forwarded to the party scene; SetQuestDetail replaces them, and they
		/// become null when its optional arguments are left out.
		/// </summary>
		private List<int> genderRestrictionsList = new List<int>();
		private List<int> raceRestrictionsList = new List<int>();
		private List<int> typeRestrictionsList = new List<int>();
		private List<int> characterIdRestrictionsList = new List<int>();

		/// <summary>
		/// One copy of each event entry whose localized banner asset exists; a banner's name is its
		/// index into this list.
		/// </summary>
		private List<Dictionary<string, object>> eventList = new List<Dictionary<string, object>>();
		/// <summary>
		/// Badge sprites for the banner's event-type marker; index 0 is used for connect-battle
		/// events.
		/// </summary>
		[SerializeField]
		private List<Sprite> eventTypeSprite = new List<Sprite>();

		/// <summary>
		/// Tween endpoints captured in Awake so later standing images can restore them or add an
		/// offset to them.
		/// </summary>
		private Vector3 illustrationTweenFrom = Vector3.zero;
		private Vector3 illustrationTweenTo = Vector3.zero;

		/// <summary>
		/// bgSprites holds the two backgrounds, indexed by the two constants below: index 0 for the
		/// event list, index 1 for the other panels.
		/// </summary>
		private const int BG_IMAGE_MAX = 2;
		private const int BG_IMAGE_EVENT_TOP = 0;
		private const int BG_IMAGE_EVENT_NORMAL = 1;
		private Sprite[] bgSprites = new Sprite[BG_IMAGE_MAX];

		/// <summary>
		/// Badge prefab marking multiplayer rewards, loaded once on demand and then reused.
		/// </summary>
		private GameObject rewardMultiPlayIcon = null;
		/// <summary>
		/// Number of reward icons expected under items; raised both here and inside
		/// CreateItemIconCoroutine.
		/// </summary>
		private int createdItemIconCount = 0;

		protected override void Awake()
		{
			base.Awake();

			// BGM 再生
			SoundPlayer.Instance.SetBGM(SoundPlayer.BGM.HOME);

			// The formation view must finish initializing before InitializeCoroutine goes on; it
			// waits on IsInitialized.
			formationView.Initialize();
			connectHistoryButton.gameObject.SetActive(false);
			connectShopButton.gameObject.SetActive(false);
			eventTopButton.gameObject.SetActive(false);
			characterRankingButton.SetActive(false);
			detailNextButton.gameObject.SetActive(true);
			detailConnectBattleButtons.SetActive(false);
			isEventTopReady = false;
			// The serialized tweener is treated as a uTweenPosition; its endpoints become the base
			// values for every later illustration.
			illustrationTweenFrom = (illustrationTweener as uTweenPosition).from;
			illustrationTweenTo = (illustrationTweener as uTweenPosition).to;
			StartCoroutine(InitializeCoroutine());
		}

		/// <summary>
		/// Startup sequence: request the banner list, then wait until banners, shop strings and
		/// formation view are all ready before deciding which panel to show.
		/// </summary>
		private IEnumerator InitializeCoroutine()
		{
			// Shop strings are loaded here if needed; the wait loop below polls IsLoaded, so the
			// load may finish over later frames.
			if(!I18n.Instance.IsLoaded("shop"))
			{
				I18n.Instance.Load("shop");
			}
			StartCoroutine(CreateEventTop());
			// isEventTopReady is set only inside the banner-building callback after at least one
			// banner is created, so the loop ends only once the event list has content.
			while(!isEventTopReady || !I18n.Instance.IsLoaded("shop") || !formationView.IsInitialized)
			{
				yield return null;
			}

			bool isEventTop = false;
			// Non-empty data stored for this scene by another screen means the player should land
			// directly on a difficulty or detail panel.
			Dictionary<string, object> storeData = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.EVENT) as Dictionary<string, object>;
			if(storeData != null && storeData.Count > 0)
			{
				isDirectSpecification = true;
				eventView.SetActive(false);
				// The stored "method" names one of this class's coroutines (for example
				// CreateEventRetry); without it the difficulty list is opened. Unity's string
				// overload of StartCoroutine passes storeData as the coroutine's single argument.
				string method = storeData.ContainsKey("method") ? storeData["method"] as string : "CreateEventDifficulty";
				StartCoroutine(method, storeData);
			}
			else
			{
				isEventTop = true;
				// Only the plain event-list entry fades in here; the direct paths fade in when
				// their reply arrives.
				LoadingManager.Instance.FadeIn(0.2f);
			}

			var bgImageEventTop = "Additional/Images/Backgrounds/bg_9005";
			var bgImageEventNormal = "Additional/Images/Backgrounds/bg_party";
			var bgPathDic = new Dictionary<string, AssetType>{
				{bgImageEventTop, AssetType.SPRITE},
				{bgImageEventNormal, AssetType.SPRITE},
			};

			// Both backgrounds are requested together; the callback fetches them by path and
			// applies the one matching the entry panel captured in isEventTop.
			Singleton<ResourceManager>.Instance.GetAssetBundle(bgPathDic, false, (_res) => {
				bgSprites[BG_IMAGE_EVENT_TOP] = Singleton<ResourceManager>.Instance.Fetch<Sprite>(bgImageEventTop);
				bgSprites[BG_IMAGE_EVENT_NORMAL] = Singleton<ResourceManager>.Instance.Fetch<Sprite>(bgImageEventNormal);
				SetBGImage(isEventTop);
			});
		}

		/// <summary>
		/// Releases the background sprite references held by the Image and the cache array when the
		/// scene is torn down.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			if(background != null)
			{
				background.sprite = null;
			}
			for(int i = 0; i < BG_IMAGE_MAX; i++)
			{
				bgSprites[i] = null;
			}
		}

		/// <summary>
		/// Picks the event-list background when _isEventTop is true and the panel background
		/// otherwise.
		/// </summary>
		private void SetBGImage(bool _isEventTop)
		{
			if(null != background)
			{
				if(_isEventTop)
				{
					background.sprite = bgSprites[BG_IMAGE_EVENT_TOP];
				}
				else
				{
					background.sprite = bgSprites[BG_IMAGE_EVENT_NORMAL];
				}
				if(background.sprite != null)
				{
					// スプライトが指定されている場合はローカライズ画像を表示するため黒画像を非表示に
					background.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}
				else
				{
					// スプライトが指定されていない場合はデフォルトで黒画像を表示
					background.color = new Color(0, 0, 0, 1.0f);
				}
			}
		}

		/// <summary>
		/// Steps back one panel: difficulty goes to the event list, detail goes to the difficulty
		/// list, and from the event list the base class handles leaving the scene.
		/// </summary>
		public override void PressBackButton()
		{
			SoundPlayer.Instance.PlayButtonCancel();

			if(difficultyView.activeSelf)
			{
				textEventTitle.text = I18n.Instance.t("event_top");
				connectHistoryButton.gameObject.SetActive(false);
				connectShopButton.gameObject.SetActive(false);
				eventTopButton.gameObject.SetActive(false);
				eventTitle.SetActive(true);
				eventView.SetActive(true);
				difficultyView.SetActive(false);
				characterRankingButton.SetActive(false);
				SetBGImage(true);
			}
			else if(detailView.activeSelf)
			{
				InfiniteScroll scroll = difficultyScrollContent.GetComponent<InfiniteScroll>();
				// When the detail panel was reached directly, the difficulty list was never
				// filled, so it is requested again with the stored category and event; the reply
				// fills it and fades in because isDirectSpecification is set.
				if(null != scroll && !scroll.isDoneInitializeCoroutine)
				{
					LoadingManager.Instance.ShowLoading();
					isDirectSpecification = true;
					Dictionary<string, object> storeData = new Dictionary<string, object>{
						{"category", category},
						{"event_id", eventId},
					};
					StartCoroutine(CreateEventDifficulty(storeData));
				}

				eventTitle.SetActive(true);
				difficultyView.SetActive(true);
				detailView.SetActive(false);
			}
			else
			{
				base.PressBackButton();
			}
		}

		/// <summary>
		/// Checks stamina, then stores the quest, restrictions and (for connect battles) ranking
		/// target and play mode for the party scene and opens the formation view over the detail
		/// panel.
		/// </summary>
		public void PressPartySelectButton()
		{
			SoundPlayer.Instance.PlayButtonOK();

			// A cost above the player's current stamina only shows the stamina recommendation
			// popup; nothing is stored.
			if(consumeStamina > GameManager.GetPlayer().stamina)
			{
				RecommendPopup popup = RecommendPopup.Show(600.0f, 350.0f);
				popup.SetContents(RecommendPopup.Type.STAMINA_NOT_ENOUGH);
				popup.SetTransformParent(transform);
			}
			else
			{
				Dictionary<string, object> data = new Dictionary<string, object>{
					{"type", moduleId},
					{"event_id", eventId},
					{"battle_id", questId},
					{"difficulty", difficulty},
					{"resource_id", resourceId},
					{"gender_restrictions_list", genderRestrictionsList},
					{"race_restrictions_list", raceRestrictionsList},
					{"type_restrictions_list", typeRestrictionsList},
					{"character_id_restrictions_list", characterIdRestrictionsList},
				};
				// Only connect battles carry a character-ranking target (with difficulty) and the
				// chosen solo/multi play mode.
				if(category == (int)PartyTypeCategory.Type.CONNECTED)
				{
					data.Add("character_ranking_target", new CharacterRankingData.TargetData((int)CharacterRankingData.QuestCategory.NORMAL_BATTLE, moduleId, difficulty));
					data.Add("play_mode", connectBattlePlayMode);
				}
				SceneManager.Instance.StoreSceneData(SceneManager.SceneId.PARTY, data);

				// Title is the event name plus one star string per difficulty level; for example
				// difficulty 3 appends the star text three times.
				string detailTitle = I18n.Instance.t("event_top_" + resourceId, "event_data") + " ";
				for(int i = 0; i < difficulty; i++)
				{
					detailTitle += I18n.Instance.t("event_star");
				}
				formationView.Reload(eventId);
				// Closing the formation view hides it and shows the detail panel again; the detail
				// panel is hidden while formation is open.
				formationView.Open(()=> {
					detailView.SetActive(true);
					formationView.gameObject.SetActive(false);
				}, detailTitle, false, eventId);
				detailView.SetActive(false);
			}
		}

		public void PressConnectHistoryButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			ConnectBattleHistoryPopup.Show(GameObject.Find("UIRoot").transform, ()=>{});
		}

		public void PressShopButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			SceneManager.Instance.LoadScene(SceneManager.SceneId.SHOP, CommonConst.SHOP_ID_CONNECT);
		}

		/// <summary>
		/// The two checks run in order, so from the detail panel one press first moves to the
		/// difficulty panel and then immediately on to the event list.
		/// </summary>
		public void PressEventButton()
		{
			SoundPlayer.Instance.PlayButtonOK();

			if(detailView.activeSelf)
			{
				eventTitle.SetActive(true);
				difficultyView.SetActive(true);
				detailView.SetActive(false);
			}

			if(difficultyView.activeSelf)
			{
				textEventTitle.text = I18n.Instance.t("event_top");
				connectHistoryButton.gameObject.SetActive(false);
				connectShopButton.gameObject.SetActive(false);
				eventTopButton.gameObject.SetActive(false);
				eventTitle.SetActive(true);
				eventView.SetActive(true);
				difficultyView.SetActive(false);
				characterRankingButton.SetActive(false);
				SetBGImage(true);
			}
		}

		public void PressCharacterRankingButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			StartCoroutine(OpenCharacterRanking());
		}

		/// <summary>
		/// Requests the ranking for the current module with no difficulty, waits on the packet as a
		/// yield instruction, then shows the popup with the returned rankings and default
		/// difficulty.
		/// </summary>
		private IEnumerator OpenCharacterRanking()
		{
			LoadingManager.Instance.ShowLoading();
			var target = new CharacterRankingData.TargetData((int)CharacterRankingData.QuestCategory.NORMAL_BATTLE, moduleId);
			using(var pk = new PKCharacterRankingGetRanking(target))
			{
				pk.Send();
				yield return pk;
				CharacterRankingPopup.Show(transform, pk.rankings, pk.defaultDifficulty);
			}
			LoadingManager.Instance.HideLoading();
		}

		/// <summary>
		/// Handles a banner tap: _index is the banner's position in eventList, and the entry's
		/// category decides whether to request a difficulty list or leave for another scene.
		/// </summary>
		private void OnClickEventButton(int _index, bool _noSound = false)
		{
			Dictionary<string, object> data = eventList[_index];
			if(data == null)
			{
				MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty, (_sender, _result)=>{
					SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
				});
				return;
			}

			if(!_noSound)
			{
				SoundPlayer.Instance.PlayButtonOK();
			}

			LoadingManager.Instance.ShowLoading();
			// category is stored on the field because the difficulty replies and icon builders
			// read it.
			category = Extensions.ToInt(data["category"]);

			switch(category)
			{
			case (int)PartyTypeCategory.Type.CONNECTED:
				// Connect-battle events ask for the connect-battle difficulty list, answered by
				// ReceiveConnectBattleDifficultyLevel.
				Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_CONNECT_BATTLE_UI_DIFFICULTY_LEVEL, new Dictionary<string, object>{
					{"event_id", Extensions.ToInt(data["event_id"])}}, PacketMessage.DEFAULT_TIMEOUT));
				break;
			case (int)PartyTypeCategory.Type.DUNGEON:
				break;
			case (int)PartyTypeCategory.Type.MULTIPLICITY:
			case (int)PartyTypeCategory.Type.PERMANENT_EVENT:
			case (int)PartyTypeCategory.Type.SIDESTORY_CONSUMERS:
				// These three categories share the event-quest difficulty request, answered by
				// ReceiveEventQuestDifficultyLevel.
				Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_EVENT_QUEST_DIFFICULTY_LEVEL, new Dictionary<string, object>{
					{"event_id", Extensions.ToInt(data["event_id"])}}, PacketMessage.DEFAULT_TIMEOUT));
				break;
			case (int)PartyTypeCategory.Type.TOWER_CHALLENGE:
				// Tower and planned events leave this scene, passing the event id and module id
				// under the keys the target scene expects.
				SceneManager.Instance.LoadScene(SceneManager.SceneId.TOWER, new Dictionary<string, object>{
					{"event_id", Extensions.ToInt(data["event_id"])},
					{"tower_id", Extensions.ToInt(data["module_id"])}});
				break;
			case (int)PartyTypeCategory.Type.PLAN_EVENT:
				SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_MAP, new Dictionary<string, object>{
					{"event_id", Extensions.ToInt(data["event_id"])},
					{"module_id", Extensions.ToInt(data["module_id"])}});
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Shows the missing-event error and then steps back one panel when dismissed.
		/// </summary>
		private void ErrorEventNoExists()
		{
			MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty, (sender, result)=>{
				PressBackButton();
			});
		}

		/// <summary>
		/// Waits for the base scene's readyForStart before asking for the event list;
		/// ReceiveEventList handles the reply.
		/// </summary>
		private IEnumerator CreateEventTop()
		{
			while(!readyForStart)
			{
				yield return null;
			}
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_EVENT_TOP, null, PacketMessage.DEFAULT_TIMEOUT));
		}

		/// <summary>
		/// Reopens a connect-battle detail panel from stored scene data; if any of the four
		/// required keys is missing the scene is reloaded at the event list.
		/// </summary>
		private IEnumerator CreateEventRetry(Dictionary<string, object> _data)
		{
			if( ! _data.ContainsKey("event_id") || ! _data.ContainsKey("connect_battle_id") || ! _data.ContainsKey("difficulty") || ! _data.ContainsKey("category"))
			{
				SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
				yield break;
			}

			LoadingManager.Instance.ShowLoading();

			category = Extensions.ToInt(_data["category"]);
			int event_id = Extensions.ToInt(_data["event_id"]);
			int difficulty = Extensions.ToInt(_data["difficulty"]);
			int connect_battle_id = Extensions.ToInt(_data["connect_battle_id"]);
			// Records the quest with the current consumeStamina and no restriction lists; the
			// detail reply later overwrites consumeStamina with the server's value.
			SetQuestDetail(event_id, connect_battle_id, difficulty, consumeStamina);
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_CONNECT_BATTLE_UI_DETAIL,
				new Dictionary<string, object>{
						{"event_id", event_id},
						{"connect_battle_id", connect_battle_id},
						{"connect_battle_type", (int)QuestMapData.Type.MAIN_STORY},
						{"difficulty", difficulty}
				}, PacketMessage.DEFAULT_TIMEOUT));
		}

		/// <summary>
		/// Reopens the difficulty list from stored data; it sends the same requests as
		/// OnClickEventButton but never changes scene, so tower and planned events do nothing here.
		/// </summary>
		private IEnumerator CreateEventDifficulty(Dictionary<string, object> _data)
		{
			if( ! _data.ContainsKey("event_id") || ! _data.ContainsKey("category"))
			{
				SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
				yield break;
			}

			category = Extensions.ToInt(_data["category"]);
			switch(category)
			{
			case (int)PartyTypeCategory.Type.CONNECTED:
				Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_CONNECT_BATTLE_UI_DIFFICULTY_LEVEL,
					new Dictionary<string, object>{{"event_id", Extensions.ToInt(_data["event_id"])}}, PacketMessage.DEFAULT_TIMEOUT));
				break;
			case (int)PartyTypeCategory.Type.DUNGEON:
				break;
			case (int)PartyTypeCategory.Type.MULTIPLICITY:
			case (int)PartyTypeCategory.Type.PERMANENT_EVENT:
			case (int)PartyTypeCategory.Type.SIDESTORY_CONSUMERS:
				Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_EVENT_QUEST_DIFFICULTY_LEVEL,
					new Dictionary<string, object>{{"event_id", Extensions.ToInt(_data["event_id"])}}, PacketMessage.DEFAULT_TIMEOUT));
				break;
			case (int)PartyTypeCategory.Type.TOWER_CHALLENGE:
				break;
			case (int)PartyTypeCategory.Type.PLAN_EVENT:
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Solo and multi buttons both go through here so the party data carries the chosen mode.
		/// </summary>
		private void SelectConnectBattleParty(int _playMode)
		{
			connectBattlePlayMode = _playMode;
			PressPartySelectButton();
		}

		/// <summary>
		/// Builds the banner list: entries lacking ids or a localized banner asset are skipped, the
		/// remaining assets are loaded in one batch, and each loaded banner is instantiated and
		/// wired to OnClickEventButton.
		/// </summary>
		[PacketDispatch(PacketConst.PK_EVENT_TOP)]
		public PacketResult ReceiveEventList(IMessage _msg)
		{
			if(_msg.IsStateOK == false)
			{
				MessageBox.Show(I18n.Instance.t("error_connection", "error"), string.Empty, (sender, result)=>{
					PressBackButton();
				});
				return PacketResult.SUCCESS;
			}

			if(eventPrefab == null)
			{
				// The prefab is loaded once; later replies reuse the cached reference.
				eventPrefab = Resources.Load<GameObject>("UI/Event/EventTopBannar");
				if(eventPrefab == null)
				{
					ErrorEventNoExists();
					return PacketResult.SUCCESS;
				}
			}

			if( ! _msg.MessageData.ContainsKey("event"))
			{
				ErrorEventNoExists();
				return PacketResult.SUCCESS;
			}

			List<object> events = _msg.MessageData["event"] as List<object>;
			if(events == null)
			{
				ErrorEventNoExists();
				return PacketResult.SUCCESS;
			}

			connectHistoryButton.gameObject.SetActive(false);
			eventTitle.SetActive(true);
			textEventTitle.text = I18n.Instance.t("event_top");

			var assetPathDic = new Dictionary<string, AssetType>();
			var assetPaths = new List<string>();
			for(int i = 0; i < events.Count; i++)
			{
				var e = events[i] as Dictionary<string, object>;
				if(e == null)
				{
					continue;
				}
				if( ! e.ContainsKey("event_id") || ! e.ContainsKey("resources_id"))
				{
					continue;
				}

				// Check whether localized file exists.
				string assetPath = string.Format(I18n.GetI18nPath("Localized/{LCID}/Event/event_top_{0}"), Extensions.ToInt(e["resources_id"]));
				if(!Singleton<ResourceManager>.Instance.IsExist(assetPath))
				{
					continue;
				}

				// The dictionary removes duplicate paths for the bundle request, while assetPaths
				// keeps one entry per added event so it stays index-aligned with eventList.
				if( ! assetPathDic.ContainsKey(assetPath))
				{
					assetPathDic.Add(assetPath, AssetType.SPRITE);
				}
				assetPaths.Add(assetPath);
				eventList.Add(new Dictionary<string, object>(e));
			}

			// Runs after the batch load; _paths lists the paths that loaded, and a banner is kept
			// only if its sprite loaded and fetched.
			Singleton<ResourceManager>.Instance.GetAssetBundle(assetPathDic, true, (_paths) => {
				int count = 0;
				for(int i = 0; i < eventList.Count; i++)
				{
					GameObject eventButton = Instantiate(eventPrefab) as GameObject;
					if(eventButton == null)
					{
						continue;
					}

					if(!_paths.Contains(assetPaths[i]))
					{
						continue;
					}
					var eventImage = Singleton<ResourceManager>.Instance.Fetch<Sprite>(assetPaths[i]);
					if(eventImage == null)
					{
						continue;
					}

					eventButton.GetComponent<Image>().sprite = eventImage;
					eventButton.transform.SetParent(eventScrollContent.transform, false);
					// Naming the banner by its index lets the click listener parse the name back
					// into the eventList index.
					eventButton.name = i.ToString();
					var eventItem = eventList[i];

					// The category field is overwritten for each banner here, so after the loop it
					// holds the last banner's category until a click sets it again.
					category = Extensions.ToInt(eventItem["category"]);

					GameObject eventTypeObject = eventButton.transform.Find("Contents/EventType").gameObject;
					Image eventTypeImage = eventTypeObject.GetComponent<Image>();
					StyledText eventTypeText = eventButton.transform.Find("Contents/EventType/TextEventType").GetComponent<StyledText>();
					if(category == (int)PartyTypeCategory.Type.CONNECTED)
					{
						eventTypeText.text = I18n.Instance.t("event_category_" + category);
						eventTypeImage.sprite = eventTypeSprite[0];
						eventTypeObject.SetActive(true);
					}
					else
					{
						eventTypeObject.SetActive(false);
					}

					GameObject remainingTime = eventButton.transform.Find("Contents/TextRemainingTime").gameObject;
					// Places the remaining-time label relative to the banner height in pixels: a
					// 200-pixel-tall sprite gives y = -200 + 37 = -163.
					float remainingTimeOffset = (-(eventImage.bounds.size.y * eventImage.pixelsPerUnit) + 37.0f);
					remainingTime.transform.localPosition = new Vector3(remainingTime.transform.localPosition.x, remainingTimeOffset);
					var eventEndAt = TimeUtil.GetDateTime(Extensions.ToLong(eventItem["end_at"]));
					// Events already past their end time show zero remaining rather than a
					// negative value.
					double spanSec = (eventEndAt - TimeUtil.UtcNow).TotalSeconds;
					if(spanSec < 0.0f)
					{
						spanSec = 0.0f;
					}
					remainingTime.GetComponent<StyledText>().text = TimeUtil.SecondsToStringTimeRemaining((int)spanSec);

					eventButton.GetComponent<Button>().onClick.AddListener(()=>{
						OnClickEventButton(Extensions.ToInt(eventButton.name));
					});

					// An optional appeal value selects a frame prefab that is loaded
					// asynchronously and placed over the banner when it exists.
					if(eventItem.ContainsKey("appeal"))
					{
						var appeal = Extensions.ToInt(eventItem["appeal"]);
						var appealFramePath = string.Format("Additional/Event/AppealFrame_{0}", appeal);
						if(Singleton<ResourceManager>.Instance.IsExist(appealFramePath)){
							Singleton<ResourceManager>.Instance.GetAssetBundle(appealFramePath, AssetType.COMMON, true, (ab) => {
								if(ab != null){
									var frame = Instantiate(ab) as GameObject;
									if(frame != null){
										frame.transform.SetParent(eventButton.transform, false);
									}
								}
							});
						}
					}
					count += 1;
				}
				// With no banner built the missing-event error is shown and isEventTopReady stays
				// false.
				if(count == 0)
				{
					ErrorEventNoExists();
					return;
				}
				isEventTopReady = true;
			});
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// Fills the connect-battle difficulty list: handles error states, stores the event,
		/// module, resource and category, shows the boss standing image, and loads the entries into
		/// the scroll.
		/// </summary>
		[PacketDispatch(PacketConst.PK_CONNECT_BATTLE_UI_DIFFICULTY_LEVEL)]
		public PacketResult ReceiveConnectBattleDifficultyLevel(IMessage _msg)
		{
			if(_msg.IsStateOK == false)
			{
				// Missing master data shows an error and reloads the scene; a system error reloads
				// without a message; other failures show a connection error and step back.
				if(_msg.StateCode == StateConst.STATE_NO_MASTER_DATA)
				{
					MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty, (sender, result)=>{
						SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
					});
				}
				else if(_msg.StateCode == StateConst.STATE_SYSTEM_ERROR)
				{
					SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
				}
				else
				{
					MessageBox.Show(I18n.Instance.t("error_connection", "error"), string.Empty, (sender, result)=>{
						PressBackButton();
					});
				}
				return PacketResult.SUCCESS;
			}

			if( ! _msg.MessageData.ContainsKey("event_id") || ! _msg.MessageData.ContainsKey("connect_battle_id") || ! _msg.MessageData.ContainsKey("entries"))
			{
				MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty, (sender, result)=>{
					SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
				});
				return PacketResult.SUCCESS;
			}

			eventId = Extensions.ToInt(_msg.MessageData["event_id"]);
			moduleId = Extensions.ToInt(_msg.MessageData["connect_battle_id"]);
			resourceId = Extensions.ToInt(_msg.MessageData["resources_id"]);
			category = Extensions.ToInt(_msg.MessageData["category"]);
			int bossCharacterId = Extensions.ToInt(_msg.MessageData["boss_character_id"]);
			int grade = Extensions.ToInt(_msg.MessageData["boss_grade"]);

			connectHistoryButton.gameObject.SetActive(true);
			connectShopButton.gameObject.SetActive(true);
			eventTopButton.gameObject.SetActive(true);
			eventTitle.SetActive(true);

			textEventTitle.text = I18n.Instance.t("event_top_" + resourceId, "event_data");
			// 立ち絵のオフセット設定は他と違うので標準値を設定
			(illustrationTweener as uTweenPosition).from = illustrationTweenFrom;
			(illustrationTweener as uTweenPosition).to = illustrationTweenTo;
			illustration.gameObject.SetActive(false);
			illustrationStatic.gameObject.SetActive(false);
			// The image stays hidden until the standing material is ready; the callback then shows
			// it and replays the slide-in tween from the start.
			illustration.material = Character.CreateStandingMaterial(
				bossCharacterId,						// キャラクターID
				grade,									// グレード
				() => {
					if(illustration == null)
					{
						return;
					}
					illustration.gameObject.SetActive(true);
					illustrationTweener.enabled = true;
					illustrationTweener.ResetToBeginning();
					illustrationTweener.PlayForward();
				});

			List<object> enemyDifficulties = _msg.MessageData["entries"] as List<object>;
			if(enemyDifficulties == null)
			{
				MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty, (sender, result)=>{
					SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
				});
				return PacketResult.SUCCESS;
			}
			difficultyView.SetActive(true);

			InfiniteScroll scroll = difficultyScrollContent.GetComponent<InfiniteScroll>();
			// An already-used scroll is reset before being sized to the new entry count.
			if(scroll.isInitialized)
			{
				scroll.ResetData();
			}
			scroll.Initialize(enemyDifficulties.Count);
			int count = 0;	
			foreach(RectTransform rectTransform in scroll.GetItemList())
			{
				ItemEventDifficulty item = rectTransform.GetComponent<ItemEventDifficulty>();
				if(item != null)
				{
					// Every visible scroll item receives the full entry list plus the ids it
					// needs, and a reference back to this scene.
					item.SetEventDifficultyList(eventId, moduleId, category, enemyDifficulties, this);
				}
				count += 1;
			}
			scroll.Initialize(enemyDifficulties.Count);

			if(GameManager.GetFeature().IsOpened("character_ranking"))
			{
				characterRankingButton.SetActive(true);
			}

			eventView.SetActive(false);
			SetBGImage(false);
			if(isDirectSpecification)
			{
				LoadingManager.Instance.FadeIn(0.2f);
			}
			else
			{
				LoadingManager.Instance.HideLoading();
			}
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// Builds the connect-battle detail panel: stores the quest ids and allowed play mode, sets
		/// up the solo/multi buttons, title, stamina, enemy icons and rewards, then shows the
		/// panel.
		/// </summary>
		[PacketDispatch(PacketConst.PK_CONNECT_BATTLE_UI_DETAIL)]
		public PacketResult ReceiveConnectBattleDetail(IMessage _msg)
		{
			LoadingManager.Instance.HideLoading();

			if( ! _msg.IsStateOK)
			{
				if(_msg.StateCode == StateConst.STATE_NO_MASTER_DATA)
				{
					MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty, (sender, result)=>{
						SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
					});
				}
				else
				{
					MessageBox.Show(I18n.Instance.t("error_connection", "error"), string.Empty, (sender, result)=>{
						PressBackButton();
					});
				}
				return PacketResult.SUCCESS;
			}

			if( ! _msg.MessageData.ContainsKey("event_id") || ! _msg.MessageData.ContainsKey("connect_battle_id") || ! _msg.MessageData.ContainsKey("difficulty")){
				MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty, (sender, result)=>{
					SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
				});
				return PacketResult.SUCCESS;
			}

			eventId = Extensions.ToInt(_msg.MessageData["event_id"]);
			moduleId = Extensions.ToInt(_msg.MessageData["connect_battle_id"]);
			difficulty = Extensions.ToInt(_msg.MessageData["difficulty"]);
			resourceId = Extensions.ToInt(_msg.MessageData["resources_id"]);
			if(_msg.MessageData.ContainsKey("play_mode"))
			{
				playMode = Extensions.ToInt(_msg.MessageData["play_mode"]);
			}
			connectHistoryButton.gameObject.SetActive(true);
			connectShopButton.gameObject.SetActive(true);
			eventTopButton.gameObject.SetActive(true);

			// With the solo feature open, the single next button is replaced by separate solo and
			// multi buttons.
			if(GameManager.GetFeature().IsOpened("solo_connectbattle"))
			{
				detailNextButton.gameObject.SetActive(false);
				detailConnectBattleButtons.SetActive(true);
				soloConnectBattleButton.SetActive(true);
				Button s = soloConnectBattleButton.GetComponent<Button>();
				if(s != null)
				{
					// Listeners are cleared first so that showing details again does not stack
					// extra handlers on the same button.
					s.onClick.RemoveAllListeners();
					s.onClick.AddListener(() => {
						// When the battle allows only multiplayer, the solo button explains that
						// instead of continuing.
						if(playMode == (int)ConnectBattleModel.PlayMode.MULTI)
						{
							MessageBox.Show(
								I18n.Instance.t("multi_connect_battle_only"),
								null,
								null,
								TextAnchor.MiddleCenter,
								MessageBoxConst.MsgBoxButton.OK);
						}
						else
						{
							SelectConnectBattleParty((int)ConnectBattleModel.PlayMode.SOLO);
						}
					});
				}

				multiConnectBattleButton.SetActive(true);
				buttonMultiIcon.material = null;
				Button m = multiConnectBattleButton.GetComponent<Button>();
				if(m != null)
				{
					m.onClick.RemoveAllListeners();
					m.onClick.AddListener(() => {
						if(playMode == (int)ConnectBattleModel.PlayMode.SOLO)
						{
							MessageBox.Show(
								I18n.Instance.t("solo_connect_battle_only"),
								null,
								null,
								TextAnchor.MiddleCenter,
								MessageBoxConst.MsgBoxButton.OK);
						}
						else
						{
							SelectConnectBattleParty((int)ConnectBattleModel.PlayMode.MULTI);
						}
					});
				}

				// SOLO hides the multi button and gives its icon a grayscale material; MULTI hides
				// the solo button; BOTH leaves both visible.
				if(playMode == (int)ConnectBattleModel.PlayMode.SOLO)
				{
					multiConnectBattleButton.SetActive(false);
					var mat = Resources.Load("QuestBattle/GrayScale");
					buttonMultiIcon.material = Instantiate(mat) as Material;
				}
				else if(playMode == (int)ConnectBattleModel.PlayMode.MULTI)
				{
					soloConnectBattleButton.SetActive(false);
				}
			}
			else
			{
				detailConnectBattleButtons.SetActive(false);
				detailNextButton.gameObject.SetActive(true);
			}

			eventTitle.SetActive(false);
			textDetailTitle.text = I18n.Instance.t("event_top_" + resourceId, "event_data") + " ";
			for(int i = 0; i < difficulty; i++)
			{
				textDetailTitle.text += I18n.Instance.t("event_star");
			}

			textDetailStamina.text = _msg.MessageData["stamina"].ToString();
			// Stored for the stamina check in PressPartySelectButton.
			consumeStamina = Extensions.ToInt(_msg.MessageData["stamina"]);

			// Old enemy and reward icons are removed before new ones are added.
			DestroyIcons();
			List<object> enemies = _msg.MessageData["enemies"] as List<object>;
			if(enemies != null)
			{
				CreateEnemyIcons(enemies, Extensions.ToInt(_msg.MessageData["boss_character_id"]) );
			}
			List<object> rewards = _msg.MessageData["rewards"] as List<object>;
			if(rewards != null)
			{
				// With rewards, the coroutine switches panels once every icon is in place; without
				// rewards the panels switch at once.
				StartCoroutine(CreateItemIcons(rewards));
			}
			else
			{
				detailView.SetActive(true);
				difficultyView.SetActive(false);
			}
			if(isDirectSpecification)
			{
				LoadingManager.Instance.FadeIn(0.2f);
			}
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// Fills the difficulty list for multiplicity, permanent and side-story events, showing
		/// either an offset character standing image or a category image above it.
		/// </summary>
		[PacketDispatch(PacketConst.PK_EVENT_QUEST_DIFFICULTY_LEVEL)]
		public PacketResult ReceiveEventQuestDifficultyLevel(IMessage _msg)
		{
			if(_msg.IsStateOK == false)
			{
				if(_msg.StateCode == StateConst.STATE_NO_MASTER_DATA)
				{
					MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty, (sender, result)=>{
						SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
					});
				}
				else
				{
					MessageBox.Show(I18n.Instance.t("error_connection", "error"), string.Empty, (sender, result)=>{
						PressBackButton();
					});
				}
				return PacketResult.SUCCESS;
			}

			if( ! _msg.MessageData.ContainsKey("event_id") || ! _msg.MessageData.ContainsKey("additional_id") || ! _msg.MessageData.ContainsKey("json_entries"))
			{
				MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty, (sender, result)=>{
					SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
				});
				return PacketResult.SUCCESS;
			}

			eventId = Extensions.ToInt(_msg.MessageData["event_id"]);
			// For these events the module id comes from additional_id rather than
			// connect_battle_id.
			moduleId = Extensions.ToInt(_msg.MessageData["additional_id"]);
			resourceId = Extensions.ToInt(_msg.MessageData["resources_id"]);
			category = Extensions.ToInt(_msg.MessageData["category"]);

			eventTitle.SetActive(true);
			textEventTitle.text = I18n.Instance.t("event_top_" + resourceId, "event_data");
			connectHistoryButton.gameObject.SetActive(false);
			connectShopButton.gameObject.SetActive(false);
			eventTopButton.gameObject.SetActive(true);

			int viewCharacterId = 0;
			int viewCharacterGrade = 0;
			//----------キャラクターデータ
			if(_msg.MessageData.ContainsKey("view_character_id")){
				viewCharacterId = Extensions.ToInt(_msg.MessageData["view_character_id"]);
			}
			if(_msg.MessageData.ContainsKey("view_grade")){
				viewCharacterGrade = Extensions.ToInt(_msg.MessageData["view_grade"]);
			}

			//キャラクターIDとグレードが0以上ならキャラクターを表示する
			if(0 < viewCharacterId && 0 < viewCharacterGrade ){
							
				Vector3 characterOffset = Vector3.zero;
				switch(category)
				{
				case (int)PartyTypeCategory.Type.SIDESTORY_CONSUMERS:
				{
					characterOffset = new Vector3(0f, Character.GetStandingImageOffset(viewCharacterId).eventTopImageOffset, 0f);
					(illustrationTweener as uTweenPosition).from = illustrationTweenFrom + characterOffset;
					(illustrationTweener as uTweenPosition).to = illustrationTweenTo + characterOffset;
					illustration.gameObject.SetActive(false);
					illustrationStatic.gameObject.SetActive(false);
					illustration.material = Character.CreateStandingMaterial(
						viewCharacterId,											// キャラクターID
						viewCharacterGrade,											// グレード
						() => {
							if(illustration == null)
							{
								return;
							}
							illustration.gameObject.SetActive(true);
							illustrationTweener.enabled = true;
							illustrationTweener.ResetToBeginning();
							illustrationTweener.PlayForward();
						});
				}
				break;
				case (int)PartyTypeCategory.Type.MULTIPLICITY:
				case (int)PartyTypeCategory.Type.PERMANENT_EVENT:
				case (int)PartyTypeCategory.Type.TOWER_CHALLENGE:
				case (int)PartyTypeCategory.Type.DUNGEON:
				case (int)PartyTypeCategory.Type.CONNECTED:
				case (int)PartyTypeCategory.Type.PLAN_EVENT:
				default:
					break;
				}
			}else{

				// Without a character, these three categories show a static image named by the
				// category number; an already loaded bundle is used at once, otherwise it is
				// fetched asynchronously.
				var spritePath = string.Empty;
				switch(category){
					case (int)PartyTypeCategory.Type.MULTIPLICITY:
					case (int)PartyTypeCategory.Type.PERMANENT_EVENT:
					case (int)PartyTypeCategory.Type.SIDESTORY_CONSUMERS:
					spritePath = "Additional/Event/Permanent/img_standing_category_" + category;
					illustration.gameObject.SetActive(false);
					illustrationStatic.gameObject.SetActive(false);
					if(Singleton<ResourceManager>.Instance.GetLoadingState(spritePath) == Frog.AssetBundles.AssetBundleManager.LoadingState.LOADED){
						illustrationStatic.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(spritePath);
						illustrationStatic.gameObject.SetActive(true);
					}else{
						Singleton<ResourceManager>.Instance.GetAssetBundle(spritePath, AssetType.SPRITE, false, (_res)=>{
							if(illustrationStatic == null)
							{
								return;
							}
							illustrationStatic.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(spritePath);
							illustrationStatic.gameObject.SetActive(true);
						});
					}
					break;
				default:
					break;
				}
			}

			List<object> difficulties = _msg.MessageData["json_entries"] as List<object>;
			if(difficulties == null)
			{
				MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty, (sender, result)=>{
					SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
				});
				return PacketResult.SUCCESS;
			}

			difficultyView.SetActive(true);
			InfiniteScroll scroll = difficultyScrollContent.GetComponent<InfiniteScroll>();
			if(scroll.isInitialized)
			{
				scroll.ResetData();
			}
			scroll.Initialize(difficulties.Count);
			int count = 0;
			foreach(RectTransform rectTransform in scroll.GetItemList())
			{
				ItemEventDifficulty item = rectTransform.GetComponent<ItemEventDifficulty>();
				if(item != null)
				{
					item.SetEventDifficultyList(eventId, moduleId, category, difficulties, this);
				}
				count += 1;
			}
			scroll.Initialize(difficulties.Count);

			eventView.SetActive(false);
			SetBGImage(false);
			if(isDirectSpecification)
			{
				LoadingManager.Instance.FadeIn(0.2f);
			}
			else
			{
				LoadingManager.Instance.HideLoading();
			}
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// Builds the detail panel for event quests from the "quest" dictionary, recording the
		/// quest previously selected through SetQuestDetail with the quest manager.
		/// </summary>
		[PacketDispatch(PacketConst.PK_EVENT_QUEST_DETAIL_INFO)]
		public PacketResult ReceiveEventQuestDetail(IMessage _msg)
		{
			LoadingManager.Instance.HideLoading();

			if(_msg.IsStateOK == false)
			{
				if(_msg.StateCode == StateConst.STATE_NO_MASTER_DATA)
				{
					MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty, (sender, result)=>{
						SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
					});
				}
				else
				{
					MessageBox.Show(I18n.Instance.t("error_connection", "error"), string.Empty, (sender, result)=>{
						PressBackButton();
					});
				}
				return PacketResult.SUCCESS;
			}

			Dictionary<string, object> quest = (Dictionary<string, object>)_msg.MessageData["quest"];
			// Uses questId, eventId, difficulty, consumeStamina and moduleId as they stand when
			// the reply arrives.
			Singleton<Quest>.Instance.SetEventQuestInformation(questId, eventId, difficulty, 0, consumeStamina, moduleId);

			connectHistoryButton.gameObject.SetActive(false);
			connectShopButton.gameObject.SetActive(false);
			eventTopButton.gameObject.SetActive(true);
			detailConnectBattleButtons.SetActive(false);
			detailNextButton.gameObject.SetActive(true);
			eventTitle.SetActive(false);
			textDetailTitle.text = I18n.Instance.t("event_top_" + resourceId, "event_data") + " ";
			for(int i = 0; i < difficulty; i++)
			{
				textDetailTitle.text += I18n.Instance.t("event_star");
			}
			textDetailStamina.text = quest["spend_stamina"].ToString();
			DestroyIcons();

			int bossCharacterId = 0;
			List<object> enemyList = new List<object>();
			// Enemies come from the keys enemies_1 to enemies_5; if several are marked boss, the
			// last one found supplies bossCharacterId.
			for(int i = 1; i <= 5; i++)
			{
				if(quest.ContainsKey("enemies_" + i))
				{
					enemyList.Add(quest["enemies_" + i]);
					if(Extensions.ToInt(((Dictionary<string, object>)quest["enemies_" + i])["boss"]) == 1)
					{
						bossCharacterId = Extensions.ToInt(((Dictionary<string, object>)quest["enemies_" + i])["character_id"]);
					}
				}
			}

			if(enemyList != null)
			{
				CreateEnemyIcons(enemyList, bossCharacterId);
			}

			List<object> itemList = new List<object>();
			// Items are read from item_1 up to item_N, where N is the number of entries in the
			// quest dictionary, and each becomes a plain item reward.
			for(int i = 1; i <= quest.Count; i++)
			{
				if(quest.ContainsKey("item_" + i))
				{
					itemList.Add(new Dictionary<string, object>{
						{"content_type", CommonConst.CONTENT_TYPE_ITEM},
						{"item_id", Extensions.ToInt(quest["item_" + i])}});
				}
			}

			if(itemList != null)
			{
				StartCoroutine(CreateItemIcons(itemList));
			}
			else
			{
				detailView.SetActive(true);
				difficultyView.SetActive(false);
			}
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// Adds one icon per enemy entry; connect battles show only the class type, others show
		/// everything except it, and the entry matching _bossId gets the boss mark and a larger
		/// layout.
		/// </summary>
		private void CreateEnemyIcons(List<object> _enemies, int _bossId)
		{
			for(int i = 0; i < _enemies.Count; i++)
			{
				Dictionary<string, object> e = _enemies[i] as Dictionary<string, object>;
				if(e == null)
				{
					continue;
				}

				Character character = Character.Create(e);
				CharacterRawIcon.DefineParts parts = category == (int)PartyTypeCategory.Type.CONNECTED ?
					CharacterRawIcon.DefineParts.ONLY_SHOW_CLASS_TYPE : CharacterRawIcon.DefineParts.WITHOUT_CLASS_TYPE;

				if(Extensions.ToInt(e["character_id"]) == _bossId)
				{
					parts |= CharacterRawIcon.DefineParts.BOSS_MARK;
				}

				CharacterRawIcon icon = CharacterHelper.CreateIcon(character, parts,
					(_chara)=>{
						// Tapping an icon opens enemy details only for entries that carry an
						// enemy_id.
						if(e.ContainsKey("enemy_id"))
						{
							Enemy enemy = new Enemy();
							enemy.ShowInformation(Extensions.ToInt(e["enemy_id"]), Extensions.ToInt(e["level"]), Extensions.ToInt(e["star"]));
						}
					}, false);
				if(icon != null)
				{
					// The later ChangeScale call wins: 1.3 for the boss with a 130-unit layout
					// slot, 1 for others with a 100-unit slot.
					icon.ChangeScale(1.4f);
					icon.transform.SetParent(enemies, false);
					LayoutElement layout = icon.gameObject.AddComponent<LayoutElement>();
					if(Extensions.ToInt(e["character_id"]) == _bossId)
					{
						layout.minWidth = 130f;
						layout.minHeight = 130f;
						icon.ChangeScale(1.3f);
					}
					else
					{
						layout.minWidth = 100f;
						layout.minHeight = 100f;
						icon.ChangeScale(1f);
					}
				}
			}
		}

		/// <summary>
		/// Fetches full equipment information behind the loading indicator, then opens the detail
		/// popup under UIRoot through the popup manager.
		/// </summary>
		public void NotifyClickedEquipmentIcon(Equipment _equipment)
		{
			LoadingManager.Instance.ShowLoading();
			Transform UIRoot = GameObject.Find("UIRoot").transform;
			_equipment.GetInformation(_equipment.equipmentId, (_equip) => {
				LoadingManager.Instance.HideLoading();
				PopupManager.Instance.AddImmediately(() => {
					var popup = EquipmentDetailPopup.Show ();
					popup.transform.SetParent (UIRoot.transform, false);
					popup.SetContents (_equip, null, true, true);
					SoundPlayer.Instance.PlayButtonOK();
					return popup.gameObject;
				});
			});
		}

		/// <summary>
		/// Opens an information popup for a non-equipment reward icon, using the icon's item and
		/// contents.
		/// </summary>
		private void NotifyClickedContentItemIcon(ItemIcon _icon)
		{
			Transform UIRoot = GameObject.Find("UIRoot").transform;
			PopupManager.Instance.AddImmediately(() => {
				var popup = ItemInformationPopup.Show (570.0f, 620.0f);
				popup.transform.SetParent (UIRoot.transform, false);
				popup.SetContents (_icon.item, _icon.contents);
				SoundPlayer.Instance.PlayButtonOK();
				return popup.gameObject;
			});
		}

		/// <summary>
		/// Loads the multiplayer reward badge and waits frame by frame until the load callback has
		/// stored it in rewardMultiPlayIcon.
		/// </summary>
		private IEnumerator LoadRewardMultiPlayIcon(string _prefabPath)
		{
			bool isMultiIconLoaded = false;
			Singleton<ResourceManager>.Instance.GetAssetBundle(_prefabPath, AssetType.COMMON, false, (asset) => {
				rewardMultiPlayIcon = Singleton<ResourceManager>.Instance.Fetch(_prefabPath) as GameObject;
				isMultiIconLoaded = true;
			});
			while(isMultiIconLoaded == false)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Asks the item holder for an item's data and waits each frame until the holder's entry
		/// reports a nonzero grade, then builds the icon and counts it itself.
		/// </summary>
		private IEnumerator CreateItemIconCoroutine(int _itemId, int _index, int _rewardType = 0)
		{
			GameManager.Instance.itemHolder.SendItemIds(new List<int> { _itemId });
			Item holderItem = GameManager.Instance.itemHolder.Get(_itemId);
			while(holderItem.grade == 0)
			{
				yield return null;
			}

			Item item = Item.Create(_itemId, 0);
			ItemIcon icon = ItemHelper.CreateIcon(item, ItemIcon.DefineParts.FRAME, true, false);
			if(icon != null)
			{
				icon.transform.SetParent(items, false);
				createdItemIconCount += 1;

				if(GameManager.GetFeature().IsOpened("solo_connectbattle") &&
					rewardMultiPlayIcon != null &&
					category == (int)PartyTypeCategory.Type.CONNECTED)
				{
	 				// Rewards flagged MULTI_ONLY or MULTI_FIRST get the multiplayer badge in the
	 				// icon's upper-left corner.
	 				if(_rewardType == (int)ConnectBattleModel.RewardType.MULTI_ONLY ||
						_rewardType == (int)ConnectBattleModel.RewardType.MULTI_FIRST)
					{
						GameObject multiIcon = Instantiate(rewardMultiPlayIcon) as GameObject;
						if(multiIcon != null)
						{
							multiIcon.transform.SetParent(icon.transform, false);
							multiIcon.transform.localPosition = new Vector3(-35.0f, 35.0f, 0.0f);
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds reward icons in list order: items, equipment and other content types each use
		/// their own helper, and multiplayer-only or multiplayer-first rewards in connect battles
		/// get a badge.
		/// </summary>
		private IEnumerator CreateItemIcons(List<object> _items)
		{
			var prefabPath = "Additional/ConnectBattle/MultiPlayIcon";
			createdItemIconCount = 0;
			// The badge is loaded only once; later calls reuse the stored prefab.
			if(Singleton<ResourceManager>.Instance.IsExist(prefabPath) && rewardMultiPlayIcon == null){
				yield return StartCoroutine(LoadRewardMultiPlayIcon(prefabPath));
			}

			for(int i = 0; i < _items.Count; i++)
			{
				Dictionary<string, object> s = _items[i] as Dictionary<string, object>;
				if(s == null)
				{
					continue;
				}

				int contentType = Extensions.ToInt(s["content_type"]);
				int rewardType = ((int)ConnectBattleModel.RewardType.DEFAULT);
				if(s.ContainsKey("reward_flag"))
				{
					rewardType = Extensions.ToInt(s["reward_flag"]);
				}
				ItemIcon itemIcon = null;
				EquipmentIcon equipmentIcon = null;
				if(contentType == CommonConst.CONTENT_TYPE_ITEM)
				{
					Item holderItem = GameManager.Instance.itemHolder.Get(Extensions.ToInt(s["item_id"]));
					// An item whose grade is still zero in the holder is built by the waiting
					// coroutine, which also does its own counting and badging; itemIcon stays null
					// here so it is not counted twice.
					if(holderItem.grade == 0)
					{
						yield return StartCoroutine(CreateItemIconCoroutine(Extensions.ToInt(s["item_id"]), i, rewardType));
					}
					else
					{
						Item item = Item.Create(Extensions.ToInt(s["item_id"]), 0);
						itemIcon = ItemHelper.CreateIcon(item, ItemIcon.DefineParts.FRAME, true, false);
						if(itemIcon != null)
						{
							itemIcon.transform.SetParent(items, false);
						}
					}
				}
				else if(contentType == CommonConst.CONTENT_TYPE_EQUIPMENT)
				{
					// Equipment rewards default to one star when the entry gives none.
					int star = 1;
					if(s.ContainsKey("star"))
					{
						star = Extensions.ToInt(s["star"]);
					}
					Equipment equipment = Equipment.Create(new Dictionary<string, object>{
					{"equipment_id", Extensions.ToInt(s["item_id"])}, {"star", star}}, null);
					equipmentIcon = EquipmentHelper.CreateIcon(equipment, EquipmentIcon.DefineParts.SIMPLE_ICON, false);
					if(equipmentIcon != null)
					{
						equipmentIcon.notifyClicked = NotifyClickedEquipmentIcon;
						equipmentIcon.transform.SetParent(items, false);
					}
				}
				else
				{
					itemIcon =  ItemHelper.CreateIcon(contentType, Extensions.ToInt(s["item_id"]), 0, ItemIcon.DefineParts.FRAME, false,
						NotifyClickedContentItemIcon);
					if(itemIcon != null)
					{
						itemIcon.transform.SetParent(items, false);
					}
				}
				if(itemIcon != null || equipmentIcon != null)
				{
					createdItemIconCount += 1;
				}

				if(GameManager.GetFeature().IsOpened("solo_connectbattle") &&
					rewardMultiPlayIcon != null &&
					category == (int)PartyTypeCategory.Type.CONNECTED)
				{
 					// Entries that produced no icon here, including those built by the waiting
 					// coroutine, get no badge in this loop.
 					if(itemIcon == null && equipmentIcon == null)
					{
						continue;
					}

 					if(rewardType == (int)ConnectBattleModel.RewardType.MULTI_ONLY ||
						rewardType == (int)ConnectBattleModel.RewardType.MULTI_FIRST)
					{
						GameObject multiIcon = Instantiate(rewardMultiPlayIcon) as GameObject;
						if(multiIcon != null)
						{
							if(itemIcon != null)
							{
								multiIcon.transform.SetParent(itemIcon.transform, false);
								multiIcon.transform.localPosition = new Vector3(-35.0f, 35.0f, 0.0f);
							}
							else if(equipmentIcon != null)
							{
								multiIcon.transform.SetParent(equipmentIcon.transform, false);
								multiIcon.transform.localPosition = new Vector3(-35.0f, 35.0f, 0.0f);
							}
							else
							{
								Destroy(multiIcon);
							}
						}
					}
				}
			}
			// Wait to create icon of the item to reward.
			while(items.childCount < createdItemIconCount)
			{
				yield return null;
			}

			detailView.SetActive(true);
			difficultyView.SetActive(false);
		}

		/// <summary>
		/// Destroys every child of the enemy and reward containers.
		/// </summary>
		private void DestroyIcons()
		{
			foreach(Transform child in enemies)
			{
				Destroy(child.gameObject);
			}
			foreach(Transform child in items)
			{
				Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// Stores the quest chosen for the detail and party steps; the restriction lists are
		/// replaced even when left null.
		/// </summary>
		public void SetQuestDetail(
			int _eventId,
			int _questId, 
			int _difficulty, 
			int _consumeStamina,
			List<int> _genderRestrictionsList = null,
			List<int> _raceRestrictionsList = null,
			List<int> _typeRestrictionsList = null,
			List<int> _charaIdRestrictionsList = null)
		{
			eventId = _eventId;
			questId = _questId;
			difficulty = _difficulty;
			consumeStamina = _consumeStamina;
			genderRestrictionsList = _genderRestrictionsList;
			raceRestrictionsList = _raceRestrictionsList;
			typeRestrictionsList = _typeRestrictionsList;
			characterIdRestrictionsList = _charaIdRestrictionsList;
		}

		public void PressHelpButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			// Shows the connect-battle help page; nothing happens if the popup cannot be created.
			InformationPopup popup = InformationPopup.Show(980f, 660f);
			if(popup == null)
			{
				return;
			}	
			popup.LoadRequestHelp("connect_battle");
		}
	}
}
