/*
 * Runs the home screen. Awake starts the background music, creates the stash and publishes a
 * static accessor to it, then starts Initialize. Initialize waits for readyForStart and starts the
 * background sprite and effect loads. It then runs a fixed chain of server checks, each started,
 * polled once per frame until done, and usually disposed before the next one starts. After the
 * party, the character and the login bonus screens are ready, it plays the home UI animation, and
 * only then registers the back key and shows new info. Button handlers load other scenes, stash
 * coroutines request item receipt and show the results, and Dispose removes the listener, the
 * back-key action and the stash accessor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Frog.AssetBundles;
using RalnoTec;

namespace Saga
{

/// <summary>
/// Initialize dereferences most inspector fields without null checks; missionEventButton is the
/// only one it tests.
/// </summary>
public class HomeMain : SceneMainBase
{
	/// <summary>
	/// Result code of the exit command when the platform has no exit page.
	/// </summary>
	private const int ExitFeatureNotImplemented = -10869613;

	/// <summary>
	/// Result code of the exit command when the player chose to quit.
	/// </summary>
	private const int ExitSuccess = 0;

	/// <summary>
	/// Gets the home background sprite, either at once or from the bundle callback in Initialize.
	/// </summary>
	[SerializeField]
	private Image BackgroundImage;

	/// <summary>
	/// Parent for the instantiated background effect; Initialize zeroes the effect's local position
	/// and rotation under it.
	/// </summary>
	[SerializeField]
	private Transform BackgroundEffectRoot;

	/// <summary>
	/// The player info.
	/// </summary>
	[SerializeField]
	private GameObject	playerInfo;

	/// <summary>
	/// The player info home scene.
	/// </summary>
	private HomePlayerInfo homePlayerInfo;

	/// <summary>
	/// Auto-rotation stays off from Initialize until the home animation's completion callback turns
	/// it back on.
	/// </summary>
	[SerializeField]
	private BannerScrollView bannerScrollView;

	[SerializeField]
	private Transform uiRoot;

	/// <summary>
	/// Set only by PressStashButtonCoroutine; ReceiveStashCoroutine calls UpdatePage on it, so a
	/// receipt assumes the popup was opened first.
	/// </summary>
	private StashPopup stashPopup;

	/// <summary>
	/// Kept suspended during Initialize and resumed by the home animation's completion callback.
	/// </summary>
	[SerializeField]
	private Home2DCharacterController home2DCharacterController;

	[SerializeField]
	private HomeUIAnimationController homeUIAnimationController;

	/// <summary>
	/// The campaign content emitter.
	/// </summary>
	[SerializeField]
	private GameObject	campaignContentEmitter;

	/// <summary>
	/// Guild button.
	/// </summary>
	[SerializeField]
	private Button GuildButton;

	/// <summary>
	/// Arena button.
	/// </summary>
	[SerializeField]
	private Button ArenaButton;

	/// <summary>
	/// The event banner.
	/// </summary>
	[SerializeField]
	private UIEventBanner eventBanner;

	/// <summary>
	/// Guild battle banner.
	/// </summary>
	[SerializeField]
	private UIGuildBattleBanner guildBattleBanner;

	/// <summary>
	/// The go guild notify badge.
	/// </summary>
	[SerializeField]
	private GameObject goGuildNotifyBadge;

	/// <summary>
	/// event ticket count label
	/// </summary>
	[SerializeField]
	private UIEventSummary eventSummaryButton;

	/// <summary>
	/// イベントボタン.
	/// </summary>
	[SerializeField]
	private MissionEventButton missionEventButton;

	/// <summary>
	/// Applied to the Guild and Arena button images when those features are not open.
	/// </summary>
	[SerializeField]
	private Material GrayScaleMaterial;

	/// <summary>
	/// NEWお知らせ.
	/// </summary>
	private GameNewInfoChecker infoChecker;

	/// <summary>
	/// Returns the stash.
	/// </summary>
	public static Func<Stash> GetStash { get; private set; }
	/// <summary>
	/// Created in Awake and shared through GetStash; the stash coroutines and the popup callbacks
	/// all work on this one instance.
	/// </summary>
	private Stash stash;

	public override string GetTutorialName()
	{
		return "home";
	}
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Fetched here, before Initialize adds it as a player listener; Dispose removes it again.
		homePlayerInfo = playerInfo.GetComponent<HomePlayerInfo>();

		// The coroutine starts now, but its first loop holds it until readyForStart is true.
		StartCoroutine(Initialize());

		// BGM.
		SoundPlayer.Instance.SetBGM(SoundPlayer.BGM.HOME);

		stash = new Stash();
		GetStash = () =>
		{
			// UnityEngine.Object overloads ==, so a destroyed scene object compares equal to null
			// and the accessor returns null instead of the old stash.
			if (this == null)
			{
				return null;
			}
			return stash;
		};
	}

	/// <summary>
	/// Dispose this instance.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();

		if (infoChecker != null)
		{
			infoChecker.Dispose();
		}

		// After this, GetStash is itself null, and invoking it would throw; callers outside this
		// scene must test it first.
		GetStash = null;
		SceneManager.Instance.RemoveBackKeyActionEvent();
		GameManager.Instance.RemovePlayerListener(homePlayerInfo);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	private IEnumerator Initialize()
	{
		while (!readyForStart)
		{
			yield return null;
		}

		GameManager.Instance.AddPlayerListener(homePlayerInfo);

		// Set either at once or in the load callback; the wait before the animation holds until
		// both this and isEffectLoaded are true.
		bool bgImageLoaded = false;
		string spritePath = "Additional/Images/Backgrounds/bg_home";

		// If the bundle is already loaded, the sprite is fetched synchronously; otherwise it is
		// assigned in the callback once the bundle arrives.
		if(Singleton<ResourceManager>.Instance.GetLoadingState(spritePath) == AssetBundleManager.LoadingState.LOADED)
		{
			BackgroundImage.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(spritePath);
			bgImageLoaded = true;
		}
		else
		{
			Singleton<ResourceManager>.Instance.GetAssetBundle(spritePath, 
				AssetType.SPRITE, 
				false,
				(UnityEngine.Object _res) =>
				{
					// The callback can arrive after the scene object or its image is destroyed, so
					// it returns without touching them.
					if(this == null || BackgroundImage == null) { return; }
					BackgroundImage.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(spritePath);
					bgImageLoaded = true;
				});
		}

		// Same at-once-or-callback pattern as the background sprite, but it instantiates a prefab.
		bool isEffectLoaded = false;
		string effectPath = "Additional/Effects/EF_UI/Prefab/EF_UI_bg_101";
		if (Singleton<ResourceManager>.Instance.GetLoadingState(effectPath) == AssetBundleManager.LoadingState.LOADED)
		{
			GameObject effectObj = GameObject.Instantiate(Singleton<ResourceManager>.Instance.Fetch<GameObject>(effectPath)) as GameObject;
			effectObj.SetLayerRecursively(LayerMask.NameToLayer("UI"));

			Transform trans = effectObj.transform;
			// Passing false keeps local values instead of world position, and the next two lines
			// then set them to zero under the root.
			trans.SetParent(BackgroundEffectRoot, false);
			trans.localPosition = new Vector3( 0, 0, 0 );
			trans.localEulerAngles = new Vector3( 0, 0, 0 );
			isEffectLoaded = true;
		}
		else
		{
			Singleton<ResourceManager>.Instance.GetAssetBundle(effectPath, 
				AssetType.COMMON, 
				false,
				(UnityEngine.Object _res) =>
				{
					if(this == null || BackgroundEffectRoot == null) { return; }
					GameObject effectObj = GameObject.Instantiate(Singleton<ResourceManager>.Instance.Fetch<GameObject>(effectPath)) as GameObject;
					effectObj.SetLayerRecursively(LayerMask.NameToLayer("UI"));

					Transform trans = effectObj.transform;
					trans.SetParent(BackgroundEffectRoot, false);
					trans.localPosition = new Vector3( 0, 0, 0 );
					trans.localEulerAngles = new Vector3( 0, 0, 0 );
					isEffectLoaded = true;
				});
		}

		// Load I18n campaign
		if(!I18n.Instance.IsLoaded("campaign"))
		{
			I18n.Instance.Load("campaign");
		}

		// キャンペーンとか出すやつ
		campaignContentEmitter.SetActive(false);

		// 機能開放チェック
		GameManager.GetFeature().CheckUnlockFeatureAll();
		// Feature unlock state has to be settled before the banners and the later IsOpened calls
		// that grey out the guild and arena buttons.
		while(GameManager.GetFeature().waitinig)
		{
			yield return null;
		}

		// バナー
		bannerScrollView.SetCampaignEmitter(campaignContentEmitter);
		// The banners load with rotation off so they stay still until the intro animation ends.
		bannerScrollView.autoRotateEnabled = false;
		bannerScrollView.checkBanner();
		while(bannerScrollView.waitinig)
		{
			yield return null;
		}

		// イベントバナー
		eventBanner.CheckBanner();
		while(eventBanner.waitinig)
		{
			yield return null;
		}

		// ログインボーナス
		LoginBonus loginBonus = new LoginBonus();
		// The result is checked now, but the bonus screens run only after the fade steps further
		// down; loginBonus lives until Dispose near the end.
		loginBonus.CheckLoginBonus();
		while(loginBonus.waitinig)
		{
			yield return null;
		}

		// 受け取り.
		GameDeliveryChecker deliveryChecker = new GameDeliveryChecker();
		deliveryChecker.Initialize();
		while(deliveryChecker.IsInitialized() == false)
		{
			yield return null;
		}

		// The delivery checker is disposed as soon as its initialization completes, and none of
		// its results are read here.
		deliveryChecker.Dispose();

		// 何かもらったか.
		GameMissionChecker checker = new GameMissionChecker();
		// Each checker below is created, started, polled to completion and disposed before the
		// next one, so they run strictly in this order.
		checker.FreeStaminaCheckStart();
		while (checker.IsCompleted == false)
		{
			yield return null;
		}
		checker.Dispose();

		// レンタル獲得した報酬のお知らせ.
		GameRentalRewardChecker rentalRewardChecker = new GameRentalRewardChecker();
		rentalRewardChecker.CheckStart();
		while (rentalRewardChecker.IsCompleted == false)
		{
			yield return null;
		}
		rentalRewardChecker.Dispose();

		// アリーナ報酬のお知らせ.
		GameArenaRewardChecker arenaRewardChecker = new GameArenaRewardChecker();
		arenaRewardChecker.CheckStart();
		while (arenaRewardChecker.IsCompleted == false)
		{
			yield return null;
		}
		arenaRewardChecker.Dispose();

		GameArenaDailyChecker arenaDailyChecker = new GameArenaDailyChecker();
		arenaDailyChecker.CheckStart();
		while (arenaDailyChecker.IsCompleted == false)
		{
			yield return null;
		}
		arenaDailyChecker.Dispose();

		// 決闘報酬のお知らせ
		GameGrandArenaRewardChecker grandArenaRewardChecker = new GameGrandArenaRewardChecker();
		grandArenaRewardChecker.CheckStart();
		while (grandArenaRewardChecker.IsCompleted == false)
		{
			yield return null;
		}
		grandArenaRewardChecker.Dispose();

		GameGrandArenaDailyChecker grandArenaDailyChecker = new GameGrandArenaDailyChecker();
		grandArenaDailyChecker.CheckStart();
		while (grandArenaDailyChecker.IsCompleted == false)
		{
			yield return null;
		}
		grandArenaDailyChecker.Dispose();

		// ギルド.
		Guild guild = GameManager.GetGuild();
		// The badge turns on only for a master or sub-master whose refreshed guild has enrollNum
		// above 0; for example, enrollNum 0 leaves it hidden, and other roles skip the refresh.
		bool isActiveGuildNotify = false;
		GuildConst.ROLE guildPlayerRole = guild.playerRole;
		if (guildPlayerRole != GuildConst.ROLE.MASTER && guildPlayerRole != GuildConst.ROLE.SUB_MASTER)
		{
			// 申請お知らせは、サブマスターかマスターしか出さない
		}
		else
		{
			guild.UpdateData();
			while(guild.waiting)
			{
				yield return null;
			}
			isActiveGuildNotify = (0 < guild.enrollNum);
		}	
		goGuildNotifyBadge.SetActive(isActiveGuildNotify);
		// The banner check starts only for a player with a guild; the wait on guildBattleBanner
		// further down is keyed on playerRole instead.
		if (guild.playerGuild != null)
		{
			guildBattleBanner.CheckBanner();
		}

		// event ticket
		GameEventSummaryChecher eventSummaryChecker = new GameEventSummaryChecher();
		eventSummaryChecker.CheckStart();
		while (eventSummaryChecker.IsCompleted == false)
		{
			yield return null;
		}

		// The message data is read into the home data before the checker is disposed.
		EventSummaryHomeData eventSummaryHomeData = new EventSummaryHomeData(eventSummaryChecker.eventSummaryHomeDataMessage.MessageData);
		eventSummaryChecker.Dispose();
		eventSummaryButton.SetEventSummaryButton(eventSummaryHomeData);

		// daily tower
		GameTowerRecoverTimeChecher towerRecoverTimeChecker = new GameTowerRecoverTimeChecher();
		towerRecoverTimeChecker.CheckStart();
		while (towerRecoverTimeChecker.IsCompleted == false)
		{
			yield return null;
		}
		towerRecoverTimeChecker.Dispose();

		// ミッションイベント.
		GameMissionEventChecker missionEventChecker = new GameMissionEventChecker();
		missionEventChecker.CheckMissionEventNotify();
		while(missionEventChecker.IsCompleted == false)
		{
			yield return null;
		}
		if (missionEventButton != null)
		{
			missionEventButton.SetNotifyInformation(missionEventChecker.IsOpen(),missionEventChecker.IsNewEvent() ,missionEventChecker.MissionAchieveCount());
		}
		missionEventChecker.Dispose();

		// パーティー準備
		if(GameManager.Instance.partyHolder.IsInitializedWithType(CommonConst.PARTY_ID_QUEST) == false)
		{
			// The quest party is initialized only once; the wait below runs either way until the
			// holder reports ready.
			GameManager.Instance.partyHolder.InitializeWithType(CommonConst.PARTY_ID_QUEST);
		}
		while(GameManager.Instance.partyHolder.ready == false)
		{
			yield return null;
		}
		Party party = GameManager.Instance.partyHolder.Get(CommonConst.PARTY_ID_QUEST);

		home2DCharacterController.Initialize(party);
		// The character is initialized with the quest party but stays suspended until the
		// animation callback.
		home2DCharacterController.IsSuspend = true;
		while(!home2DCharacterController.IsReady)
		{
			yield return null;
		}
		Feature feature = GameManager.GetFeature();
		if (!feature.IsOpened("guild"))
		{
			GuildButton.image.material = GrayScaleMaterial;
			// SetMaterialDirty makes the UI graphic rebuild so the grayscale material takes
			// effect.
			GuildButton.image.SetMaterialDirty();	
		}
		if (!feature.IsOpened("arena"))
		{
			ArenaButton.image.material = GrayScaleMaterial;
			ArenaButton.image.SetMaterialDirty();	
		}
		// Joins the loads started at the top with the event summary button's own load before the
		// scene continues.
		while (bgImageLoaded == false || eventSummaryButton.isLoaded == false || isEffectLoaded == false)
		{
			yield return null;
		}

		// ギルド戦.
		if (guild.playerRole != GuildConst.ROLE.NONE)
		{
			while (guildBattleBanner.Waiting)
			{
				yield return null;
			}
		}

		//プレゼントボックスの受け取り可能個数取得.
		GameManager.Instance.CheckPresentBoxCount();
		while (GameManager.Instance.isCheckPresentBox)
		{
			yield return null;
		}

		// お知らせ取得.
		infoChecker = new GameNewInfoChecker();
		// Started but not awaited here; NewInfoCoroutine waits for it, and Dispose releases it.
		infoChecker.CheckStart();

		// 中断したイベントやLAがあったら表示.
		if(ChatRoot.Instance.ChatWindow != null)
		{
			ChatRoot.Instance.ChatWindow.SetVisible(false);
			ConnectBattleRequester connectBattleRequester = ChatRoot.Instance.ChatWindow.GetConnectBattleRequester();
			// The server is asked about a suspended battle only if this requester has not checked
			// yet.
			if (connectBattleRequester != null && connectBattleRequester.IsSuspendedCheck == false)
			{
				connectBattleRequester.RequestExistSuspendedBattle();
				while (connectBattleRequester.IsSuspendedCheck == false)
				{
					yield return null;
				}
				if (connectBattleRequester.IsSuspendedBattle == true)
				{
					// This local shadows the uiRoot field; the popup is queued only when a
					// GameObject named UIRoot exists.
					GameObject uiRoot = GameObject.Find("UIRoot");
					if (uiRoot != null)
					{
						PopupManager.Instance.AddWaitForHomeScene(() =>
						{
							return MessageBox.Show(I18n.Instance.t("suspended_battle_return"), (obj, result)=>
							{
								if (result == MessageBoxConst.MsgBoxResult.RETRY)
								{
									// Only the RETRY result rejoins the suspended battle; any
									// other result does nothing here.
									connectBattleRequester.RequestSuspendedBattleJoin();
								}
							},
							MessageBoxConst.MsgBoxButton.RETURN_RETIRE).gameObject;
						});
					}
				}
			}
		}

		homeUIAnimationController.WaitState();

		// ログインボーナスコルーチン
		if (loginBonus.IsNewLoginBonus() == true)
		{
			// With a new login bonus, its coroutine performs the fade-in; otherwise the fade-in
			// starts here after one frame.
			yield return StartCoroutine(LoginBonusCoroutine(loginBonus));
		}
		else
		{
			yield return null;
			LoadingManager.Instance.FadeIn();
			// This is a single check, so it waits at most one more frame, not for the whole fade.
			if (LoadingManager.Instance.isFadeing)
			{
				yield return null;
			}
		}

		// カレンダーログインボーナスの処理
		if(loginBonus.calendarLoginBonusList.Count > 0 ){
			// The prefab is loaded once, and each entry gets its own view; the inner loop waits
			// until that view is destroyed, so with two entries the second appears only after the
			// first closes.
			var loader = new ResourceLoadRequest("Additional/CalendarLoginBonus/CalendarLoginBonusView", AssetType.COMMON);
			yield return loader;
			var prefab = loader.loadObject as GameObject;
			for(int i=0; i<loginBonus.calendarLoginBonusList.Count; ++i) {
				var calendarLoginBonusView = GameObject.Instantiate(prefab).GetComponent<CalendarLoginBonusView>();
				calendarLoginBonusView.transform.SetParent(uiRoot, false);
				yield return StartCoroutine(calendarLoginBonusView.Initialize(loginBonus.calendarLoginBonusList[i]));
				while(calendarLoginBonusView != null) {
					yield return null;
				}
			}
		}

		// Disposed only after both the login bonus screens and the calendar views are done with
		// its data.
		loginBonus.Dispose();

		// Cleared by the animation completion callback; the loop further down blocks until then,
		// so the back key is registered only after the animation.
		bool isHomeUIAnimationPlaying = true;

		// HOMEアニメーション開始
		homeUIAnimationController.StartAnimation(()=>
				{
					bannerScrollView.autoRotateEnabled = true;
					home2DCharacterController.IsSuspend = false;
					home2DCharacterController.PlayHomeVoice();
					campaignContentEmitter.SetActive(true);
					isHomeUIAnimationPlaying = false;
				});

		// チュートリアル回避フラグ
		if (GameManager.GetPlayer().level == 1)
		{
			// For a level 1 player, each key is seeded with an empty list only if it is absent, so
			// existing values are kept.
			if (!EncryptedPlayerPrefs.HasKey("equipment_ids"))
			{
				EncryptedPlayerPrefs.SetString("equipment_ids", "[]");
				EncryptedPlayerPrefs.Save();
			}
			if (!EncryptedPlayerPrefs.HasKey("character_quest_ids"))
			{
				EncryptedPlayerPrefs.SetString("character_quest_ids", "[]");
				EncryptedPlayerPrefs.Save();
			}
		}

		while (isHomeUIAnimationPlaying)
		{
			yield return null;
		}

		// The exit command's result decides the action: ExitFeatureNotImplemented asks to confirm
		// and loads the start scene on OK, ExitSuccess quits the application, and any other code
		// does nothing.
		SceneManager.Instance.AddBackKeyActionEvent(() =>
		{
			GHomeUnityAPI.DoExtend(GHomeCommand.EXTEND_COMMAND_EXIT_PAGE, null, (code, message, data) =>
				{
					if (code == ExitFeatureNotImplemented)
					{
						MessageBox.Show(I18n.Instance.t("confirm_back_to_title"), null, (obj, result) => 
						{
							if (result == MessageBoxConst.MsgBoxResult.OK)
							{
								SceneManager.Instance.LoadScene(SceneManager.SceneId.START);
							}
						}, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK_CANCEL);
					}
					else if (code == ExitSuccess)
					{
						Application.Quit();
					}
				});
		});

		// NewInfoCoroutine sets this flag to true, so the automatic info check runs only while it
		// is still false.
		if (GameManager.Instance.IsShowInfo == false)
		{
			yield return StartCoroutine(NewInfoCoroutine());
		}

		if (homeUIAnimationController.isLongAnimation)
		{
			homeUIAnimationController.SetActiveEventSystem();
		}

		PopupManager.Instance.CheckContents();
	}

	/// <summary>
	/// ログインボーナスコルーチン.
	/// </summary>
	/// <returns>The bonus coroutine.</returns>
	/// <param name="_loginBonus">ログインボーナス情報.</param>
	private IEnumerator LoginBonusCoroutine(LoginBonus _loginBonus)
	{
		// リソースロード
		AsyncOperation op = LoginBonusMain.Load();
		// Polls the load operation each frame rather than yielding it.
		while(op.isDone == false)
		{
			yield return null;
		}

		// リソース読み込み
		LoginBonusAssetLoader loader = LoginBonusMain.Instance.GetAssetLoader();
		yield return StartCoroutine(loader.InitCoroutine());

		// 初期設定
		LoginBonusMain.Instance.SetLoginBonusData(_loginBonus);
		LoginBonusMain.Instance.StartAnmation();

		// One frame passes between starting the bonus animation and the fade-in; the coroutine
		// then waits until IsLevelWasLoaded turns false.
		yield return null;
		LoadingManager.Instance.FadeIn();
		while(LoginBonusMain.IsLevelWasLoaded == true)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Presses the info button.
	/// </summary>
	public void PressInfoButton()
	{
		if (uiRoot != null)
		{
			// When Show returns null, no info request is made, the latest-info request is skipped
			// and no sound plays.
			InformationPopup popup = InformationPopup.Show(980, 660);
			if (popup == null)
			{
				return;
			}
			popup.LoadRequestInfo();
			if (infoChecker != null)
			{
				infoChecker.RequestSetInfoLatest();
			}
			SoundPlayer.Instance.PlayButtonOK();
		}
	}

	/// <summary>
	/// New Info表示.
	/// </summary>
	/// <returns>The information coroutine.</returns>
	private IEnumerator NewInfoCoroutine()
	{
		// Relies on infoChecker, which Initialize creates before this coroutine can start.
		while (infoChecker.IsCompleted == false)
		{
			yield return null;
		}
		GameAnnounce announce = GameManager.GetGameAnnounce();
		if (announce.IsNewInfo == true)
		{
			PressInfoButton();
		}
		GameManager.Instance.IsShowInfo = true;
	}

	#region BoxButton
	/// <summary>
	/// 預かり所ボタン.
	/// </summary>
	public void PressStashButton()
	{
		// The sound plays at once, while the stash fetch runs over the following frames.
		StartCoroutine(PressStashButtonCoroutine());
		SoundPlayer.Instance.PlayButtonOK();
	}

	/// <summary>
	/// 預かり所ボタンコルーチン.
	/// </summary>
	/// <returns>The stash button coroutine.</returns>
	private IEnumerator PressStashButtonCoroutine()
	{
		LoadingManager.Instance.ShowLoading();
		// The loading overlay covers the stash fetch, and the popup is created only once the stash
		// stops waiting.
		stash.Initialize();
		while (stash.waiting)
		{
			yield return null;
		}
		stashPopup = StashPopup.Show();
		// The popup calls back into ReceiveStash with an item id and into ReceiveStashAll.
		stashPopup.SetContents(ReceiveStash, ReceiveStashAll);
		stashPopup.transform.SetParent(uiRoot, false);
		LoadingManager.Instance.HideLoading();
	}

	/// <summary>
	/// 預かり所.アイテムを受け取るボタン.
	/// </summary>
	/// <param name="_id">Identifier.</param>
	public void ReceiveStash(long _id)
	{
		SoundPlayer.Instance.PlayButtonOK();
		StartCoroutine(ReceiveStashCoroutine(false, _id));
	}

	/// <summary>
	/// One click receipt of the stash.
	/// 預かり所.一括受取ボタン.
	/// </summary>
	public void ReceiveStashAll()
	{
		// Goes through GetStash, which returns this scene's stash while the scene exists; with no
		// ids it does nothing, with no sound.
		if (0 < GetStash().GetStashIds().Count)
		{
			SoundPlayer.Instance.PlayButtonOK();
			StartCoroutine(ReceiveStashCoroutine());
		}
	}

	/// <summary>
	/// 預かり所.アイテムを一括受け取り.
	/// </summary>
	/// <returns>The stash coroutine.</returns>
	private IEnumerator ReceiveStashCoroutine(bool _allReceive = true, long _id = 0)
	{
		// 受け取り中.
		LoadingManager.Instance.ShowLoading();

		// データ受信中フラグ
		int state = 1;
		// state 1 means go on with the server request; a limit check replaces it with a StateConst
		// code, and that code skips the request and goes to ItemReceivedPopup.
		if (_allReceive)
		{
			stash.ReceiveAllItem();
		}
		else
		{
			StashData data = stash.GetWithId(_id);
			switch (data.contentType)
			{
				// ダイヤモンド.
				case CommonConst.CONTENT_TYPE_GEM:
					// Example: a gem entry whose amount WillGemLimit rejects sets
					// STATE_PLAYER_LIMIT_GEM, so ReceiveItem is never called and the popup gets
					// that state.
					if (LimitChecker.WillGemLimit(data.contentAmount))
					{
						state = StateConst.STATE_PLAYER_LIMIT_GEM;
					}
					break;
				// スタミナ.
				case CommonConst.CONTENT_TYPE_STAMINA:
					if (LimitChecker.IsStaminaLimit())
					{
						state = StateConst.STATE_PLAYER_MAX_STAMINA;
					}
					break;
				// 装備.
				case CommonConst.CONTENT_TYPE_EQUIPMENT:
					if (LimitChecker.IsEquipmentLimit())
					{
						state = StateConst.STATE_PLAYER_MAX_EQUIPMENT;
					}
					break;
				// アイテム.
				case CommonConst.CONTENT_TYPE_ITEM:
					// Item limits are checked only when the stash's isCheckItemLimit is set.
					if(stash.isCheckItemLimit && LimitChecker.IsItemLimit(data.contentId, data.contentAmount)) {
						state = StateConst.STATE_PLAYER_MAX_ITEM;
					}
					break;
				// イベントチケット.
				case CommonConst.CONTENT_TYPE_SELECT_TICKET:
					// Select tickets go to their own scene with the ticket id and stash sequence
					// id instead of being received here.
					SceneManager.Instance.LoadScene(SceneManager.SceneId.SELECT_TICKET, new Dictionary<string, object>()
					{
						{"ticketId", data.contentId},
						{"stashSequenceId", _id}
					});
					// Ends the coroutine here, so the page update, the overlay hiding and the
					// result popup below do not run.
					yield break;
				default :
					break;
			}
			if (state == 1)
			{
				stash.ReceiveItem(_id);
			}
		}

		if (state == 1)
		{
			while (stash.waiting)
			{
				yield return null;
			}
			// After a server request, the stash's own state replaces the state 1 marker.
			state = stash.state;
		}
		// The page is refreshed whether or not a request was sent.
		stashPopup.GetStashUIView().UpdatePage();
		LoadingManager.Instance.HideLoading();

		// アイテム取得演出.
		ItemReceivedPopup.Show(GetStash().GetReceivedItems(), uiRoot, state, GetStash().GetConvertedItems());
	}
	#endregion

	/// <summary>
	/// クエストマップボタン.
	/// </summary>
	public void PressQuestButton()
	{
		// Once the player cancels the download prompt, isFirstSkip is set and later presses go
		// straight to the quest map.
		if (!LoadingManager.Instance.isFirstSkip)
		{
			if (AssetBundleManager.Instance.CheckRemainAssetDownload() == true)
			{
				MessageBox.Show(I18n.Instance.t("complete_download_start"), null, (obj, result)=>
				{
					if(result == MessageBoxConst.MsgBoxResult.OK)
					{
						// OK starts the full download and stays on the home scene; CANCEL sets the
						// flag and opens the quest map.
						StartCoroutine(ResourceDownload());
					}
					if(result == MessageBoxConst.MsgBoxResult.CANCEL)
					{
						LoadingManager.Instance.isFirstSkip = true;
						SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_MAP);
					}
				}, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK_CANCEL);
			}
			else
			{
				SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_MAP);
			}
		}
		else
		{
			SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_MAP);
		}
		// Plays in every branch, including before the dialog is answered.
		SoundPlayer.Instance.PlayButtonOK();
	}

	/// <summary>
	/// Presses the arena button.
	/// </summary>
	public void PressArenaButton()
	{
		SceneManager.Instance.LoadScene(SceneManager.SceneId.ARENA);
		SoundPlayer.Instance.PlayButtonOK();
	}

	/// <summary>
	/// Presses the shop button.
	/// </summary>
	public void PressShopButton()
	{
		SceneManager.Instance.LoadScene(SceneManager.SceneId.SHOP);
		SoundPlayer.Instance.PlayButtonOK();
	}

	/// <summary>
	/// Presses the guild button.
	/// </summary>
	public void PressGuildButton()
	{
		SceneManager.Instance.LoadScene(SceneManager.SceneId.GUILD);
		SoundPlayer.Instance.PlayButtonOK();
	}

	/// <summary>
	/// Presses the ranking button.
	/// </summary>
	public void PressRankingButton()
	{
		SceneManager.Instance.LoadScene(SceneManager.SceneId.RANKING);
		SoundPlayer.Instance.PlayButtonOK();
	}

	/// <summary>
	/// 2017 夏イベントボタン.
	/// </summary>
	public void PressConnectBattleButton()
	{
		SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT);
		SoundPlayer.Instance.PlayButtonOK();
	}

	/// <summary>
	/// Presses the guild battle button.
	/// </summary>
	public void PressGuildBattleButton()
	{
		SoundPlayer.Instance.PlayButtonOK();
		SceneManager.Instance.LoadScene(SceneManager.SceneId.GUILD_BATTLE);
	}

	/// <summary>
	/// Presses the event ticket button.
	/// </summary>
	public void ToSelectTicket()
	{
		SoundPlayer.Instance.PlayButtonOK();
		// Unlike the stash path, this loads the ticket scene with no parameters.
		SceneManager.Instance.LoadScene(SceneManager.SceneId.SELECT_TICKET);
	}

	/// <summary>
	/// Notifies the present box count.
	/// </summary>
	/// <returns>The notify present box count.</returns>
	/// <param name="_msg">Message.</param>
	[PacketDispatch(PacketConst.PK_INBOX_COUNT_NOTICE)]
	public PacketResult ReceiveNotifyPresentBoxCount(IMessage _msg)
	{
		// Messages whose state is not OK are ignored but still reported as handled.
		if(!_msg.IsStateOK) { return PacketResult.SUCCESS; }
		if(_msg.MessageData.ContainsKey("inbox_count") == true)
		{
			var gameAnnounce = GameManager.GetGameAnnounce();
			// The count is written to the shared announce object as an int.
			gameAnnounce.PresentBoxCount = _msg.MessageData["inbox_count"].ToInt();
		}

		return PacketResult.SUCCESS;
	}

	#region resource download
	private IEnumerator ResourceDownload()
	{
		LoadingManager.Instance.FadeOutWithDownloading();
		// The manager state is reset before the bundle update so the loading masters below are
		// fetched fresh.
		Singleton<ResourceManager>.Instance.ResetState();
		Singleton<ResourceManager>.Instance.UpdateAssetBundles(true);
		bool firstLoading = true;
		Dictionary<string, AssetType> loadResourceList = new Dictionary<string, AssetType>
		{
			{ "Localized/global/Masters/loading_weight", AssetType.COMMON },
			{ "Localized/global/Masters/loading_character", AssetType.COMMON },
			{ "Localized/global/Masters/loading_tips", AssetType.COMMON },
			{ "Localized/global/Masters/loading_event", AssetType.COMMON }
		};
		// The callback only clears firstLoading, and the loop below waits for it before the second
		// fade.
		Singleton<ResourceManager>.Instance.GetAssetBundle(loadResourceList, false, (_pathes) =>
		{
			firstLoading = false;
		});

		while(firstLoading)
		{
			yield return null;
		}

		LoadingManager.Instance.FadeOutWithDownloading();
		while(LoadingManager.Instance.isFadeing)
		{
			yield return null;
		}

		// The second update is polled until it reports UPDATED; the coroutine then only fades in,
		// so the player stays on the home scene.
		Singleton<ResourceManager>.Instance.UpdateAssetBundles(true);
		while(Singleton<ResourceManager>.Instance.GetUpdateState().state != AssetBundleManager.UpdateState.UPDATED)
		{
			yield return null;
		}
		LoadingManager.Instance.FadeIn();
	}
	#endregion
}

}
