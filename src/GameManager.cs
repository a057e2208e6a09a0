/*
 * Singleton MonoBehaviour that owns the player's game data holders and runs the login-time loading
 * sequence. InitializeGameData clears and recreates every holder, loads master data and requests
 * player info. Once that arrives it runs InitializeGameDataCoroutine, which checks server time,
 * initializes the holders in dependency order and starts the notification checkers, then sets
 * IsInitializedGameData. UpdateGameModels routes later server responses to the matching holders by
 * key. Each checker coroutine creates a checker, polls its IsCompleted and disposes it.
 * KillChildClasses tears everything down, and Update drives the announcement refresh about once a
 * second.
 */
using System.Collections.Generic;
using System.Collections;
using MiniJSON;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// ゲームマネージャー
	/// </summary>
	/// 
    /// "ゲーム内"の便利関数等は基本的にGameManagerに集約されます。 
	public class GameManager : MonoBehaviour
	{
        /// <summary>
        /// GameObjectのライフサイクルに関係した初期化・解放処理を持つオブジェクトを外部クラスで制御するためのIF
        /// </summary>
		public interface IStateChange {
			void Initialize();
			void Kill();
		}

		// 本体変数群 ----------------------
		public CharactersHolder charactersHolder { get; private set; }
		public ItemHolder itemHolder { get;	private set; }
		public Token tokenHolder { get; private set; }
		public EquipmentHolder equipmentHolder { get; private set; }
		public FriendsHolder friendsHolder { get; private set; }
		public PartyHolder partyHolder { get; private set; }
		public QuestMapHolder questMapHolder { get; private set; }
		public RankingHolder rankingHolder { get; private set; }
		public AchievementHolder achievementHolder { get; private set; }
        public EquipmentPresetHolder equipmentPresetHolder { get; private set; }
        public Master master { get; private set; }
		public bool bFirstLogin = true;		// 初回ログインか判定用
		// --------------------------------

		// 外部から参照する可能性のある変数群 ----------------------
		private Player player = null;			// プレイヤー
		private Guild guild = null;				// ギルド
		private Feature feature = null;			// 解放フラグ
		/// <summary>
		/// Created with the manager rather than in CreateChildClasses, and KillChildClasses never
		/// replaces it, so announcement state survives data resets.
		/// </summary>
		private GameAnnounce gameAnnounce = new GameAnnounce();			// ゲーム内アナウンス
		private ConvertResourceInfo convertResourceInfo;		// リソース変換用所持数情報
		private FriendRequester friendRequester = null;			// フレンド人数
		public bool bShowExchangeButton = true;		// 商品交換ボタン表示フラグ
		public bool IsShowInfo { get; set; }	// 各情報表示中か
		public bool IsReview { get; set;}		// レビュー中か
		public string RoleCreateTime { get; set;}  // 課金アクティビティ,角色创建时间(iOS)
		public string partyName { get; set; } // 課金アクティビティ,隊伍名称
		public string roleBalance { get; set; } // 課金アクティビティ,账户灵玉
		public string serverArea { get; set; } // 課金アクティビティ,游戏服大区
		public string RoleMaintenanceDateBegin { get; set; } // local_maintenance_begin_date
		public string RoleMaintenanceDateEnd { get; set; } // local_maintenance_end_date
		// ----------------------

		// イベント ----------------------
		public bool IsCheckedServerTime { get; set; } //サーバ時間チェックイベント
		// --------------------------------

		/// <summary>
        /// ゲームアナウンスクラスへのアクセス経路
        /// </summary>
        static public GameAnnounce GetGameAnnounce() {
			// Goes through Instance, so calling it before any manager exists creates one.
			return Instance.gameAnnounce;
		}
		/// <summary>
        /// シングルトン実装
        /// </summary>
        public static GameManager Instance {
			get {
				// The only place instance is assigned. The first access builds a GameObject named
				// GameManager and keeps it across scene loads with DontDestroyOnLoad.
				if (instance == null) {
					GameObject go = new GameObject();
					go.name = "GameManager";
					instance = go.AddComponent<GameManager>();
					DontDestroyOnLoad(go);
				}
				return instance;
			}
		}
		/// <summary>
		/// Resets the display and server-time flags and tears down all holders, so the next
		/// InitializeGameData call performs a full rebuild.
		/// </summary>
		public void Initialize() {
			IsShowInfo = false;
			IsCheckedServerTime = false;
			KillChildClasses();
		}
		#region InitializeData系
		/// <summary>
        /// ゲームデータが更新されていない最初の状態から各種データを取得・更新するメソッド
        /// </summary>
		public bool IsInitializedGameData { get; private set; }
		public IEnumerator InitializeGameData() {
			// Once data is loaded, a repeat call only reruns the mission check.
			if( IsInitializedGameData ) {
				yield return StartCoroutine( InitAchievementHolderNotify() );
				yield break;
			}

			KillChildClasses();
			CreateChildClasses();

			// Listeners must be attached after CreateChildClasses, because AddPlayerListener
			// ignores calls while player is null.
			if( ChatRoot.Instance.ChatWindow != null ) {
				AddPlayerListener( ChatRoot.Instance.ChatWindow );
			}

			yield return StartCoroutine( master.LoadData(this) );
			// This coroutine ends right after sending the request. The rest of the setup waits for
			// ReceivePlayerInfo to fire the callback, so callers poll IsInitializedGameData to
			// know when loading has finished.
			SendPlayerInfo( () => {
				StartCoroutine( InitializeGameDataCoroutine( () => {
					IsInitializedGameData = true;
				} ) );
			} );
		}
        private IEnumerator InitializeGameDataCoroutine( System.Action _initedCallback ){
			// Each step waits for the previous one. IsInitializedGameData becomes true only after
			// the local notification listener has been added.
			yield return StartCoroutine( CheckServerTimeCoroutine() );
			yield return StartCoroutine( InitializeChildClasses() );

			SchemeReceiver.Instance.InitialCheckScheme();

			yield return StartCoroutine( InitGameStartForNotify() );
			yield return StartCoroutine(LocalNotification.Instance.Initialize());
			LocalNotification.Instance.CancelAllLocalNotifications();
			AddPlayerListener(LocalNotification.Instance);
			_initedCallback.Invoke();
		}
		#endregion

		/// <summary>
        /// プレイヤー情報取得
        /// </summary>
		public static Player GetPlayer()
		{
			return Instance.player;
		}
		/// <summary>
        /// フレンド
        /// </summary>
		public static FriendRequester GetFriendRequester() {
			// A null or disposed requester is replaced on the next call, so callers get a
			// non-disposed instance.
			if(Instance.friendRequester == null || Instance.friendRequester.IsDisposed){
                Instance.friendRequester = new FriendRequester();
			}
			return Instance.friendRequester;
		}
		/// <summary>
        /// ギルド
        /// </summary>
		public static Guild GetGuild() {
			return Instance.guild;
		}
		/// <summary>
        /// 機能解放情報取得
        /// </summary>
		public static Feature GetFeature() {
            return Instance.feature;
        }
		/// <summary>
        /// リソース変換用所持数情報取得
        /// </summary>
		public static ConvertResourceInfo GetConvertResourceInfo() {
			return Instance.convertResourceInfo;
		}

		/// <summary>
        /// プレイヤー情報取得・通知
        /// </summary>
		void SendPlayerInfo(System.Action _receivedCallback = null) {
			Network.Instance.GameServer.Send( PacketMessage.Create( 201, new Dictionary<string, object>(), 30 ) );
			if( _receivedCallback != null )
			{
				// Callbacks combine with +=, so several calls made before a response arrives are
				// all run by the next ReceivePlayerInfo.
				receivePlayerInfoCallback += _receivedCallback;
			}
		}
		System.Action receivePlayerInfoCallback;
		public void ReceivePlayerInfo( IMessage _msg ) {
			Dictionary<string, object> results = _msg.MessageData;
			// The player entry is turned into a string and parsed again with MiniJSON. player must
			// not be null here; CreateChildClasses sets it.
			player.UpdateParameters( (Dictionary<string, object>)Json.Deserialize( results["player"].ToString() ) );
			if( receivePlayerInfoCallback != null )
			{
				receivePlayerInfoCallback();
				// Cleared after running, so each callback fires for one response only.
				receivePlayerInfoCallback = null;
			}
		}
		public void AddPlayerListener( object _listener ) {
			// Listeners added while no player exists are dropped. KillChildClasses discards the
			// player, so listeners must be added again after each rebuild.
			if( player == null ) {
				return;
			}
			player.notify.AddListener(_listener);
		}
		public void RemovePlayerListener( object _listener ) {
			if( player == null ) {
				return;
			}
			player.notify.RemoveListener(_listener);
		}
		public void BroadcastPlayerListener() {
			// Requires player to exist, that is, after CreateChildClasses and before the next
			// KillChildClasses.
			player.NotifyAll();
		}
		#region モデル通知タイミングでの他モデル更新処理
		/// <summary>
        /// モデル更新時の通知も含めた後処理
        /// </summary>
		public void UpdateGameModels( IMessage _msg ) {
			if( !_msg.IsStateOK ) {
				// For these three packet types, a failure shows an error box whose OK returns to
				// the START scene. Failures of any other type are ignored here.
				if( _msg.PacketType == 1702 
					|| _msg.PacketType == 301 
					|| _msg.PacketType == 1715){
					MessageBox.Show(
						I18n.Instance.t("error_unexpected_back_title", "error"),
						(_obj, _res) => SceneManager.Instance.LoadScene(SceneManager.SceneId.START, null)
						, MessageBoxConst.MsgBoxButton.OK
						, MessageBox.WindowSize.DEFAULT);	
				}
				return;
			}

			// A local that hides the field of the same name used by InitAchievementHolderNotify.
			// It only records whether characters or items changed, so growth availability is
			// rechecked once at the end.
			bool isCheckAchievement = false;

			//プレイヤー情報
			if( _msg.MessageData.ContainsKey( "player" ) ) {
				ReceivePlayerInfo( _msg );
			}

			// 武装リスト
			if( _msg.MessageData.ContainsKey( "equipments" ) ) {
				equipmentHolder.ReceiveEquipmentList( _msg );
			}
			// キャラクターリスト
			if( _msg.MessageData.ContainsKey( "characters" ) ) {
				charactersHolder.ReceiveCharacterList( _msg );
				isCheckAchievement = true;
			}
			// 装備プリセットリスト
			if( _msg.MessageData.ContainsKey( "equipment_presets" ) ) {
				equipmentPresetHolder.RecievePreset(_msg);
			}
			// アイテムリスト
			if( _msg.MessageData.ContainsKey( "items" ) ) {
				itemHolder.ReceiveItemList( _msg );
				isCheckAchievement = true;
			}
			//トークンリスト
			if( _msg.MessageData.ContainsKey("tokens")){
				tokenHolder.ReceivedTokens(_msg);
			}

			if( _msg.MessageData.ContainsKey("convert") ) {
				GetConvertResourceInfo().RecieveConvertList( _msg );
			}

			// Loading master data goes straight to LoadingManager rather than to a holder.
			if (_msg.MessageData.ContainsKey("loading_master")) {
				LoadingManager.Instance.SetServerMaster (_msg.MessageData["loading_master"] as Dictionary<string, object>);
			}

			if( isCheckAchievement ) {
				gameAnnounce.CheckEnableCharacterGrow();
			}
		}
		#endregion

		#region ゲーム開始時強制通知チェック
		/// <summary>
        /// ゲーム開始時の強制通知の遅延初期化
        /// </summary>
		/// <remarks>
		/// とりあえずInitializeGameDataCoroutineの一部
		/// </remarks>
		IEnumerator InitGameStartForNotify() {
			// Gacha, orb and mission checks run one after another; the shop check is only started
			// and not waited on.
			yield return StartCoroutine( InitGachaNotify() );
			yield return StartCoroutine( InitCharacterOrbCombines() );
			yield return StartCoroutine(InitAchievementHolderNotify());	//ミッション
			InitShopNotify();
		}
		#endregion
		#region 各チェッカーの処理・実体
		/// <summary>
        /// キャラクターのオーブ生成状況を取得
        /// </summary>
		IEnumerator InitCharacterOrbCombines() {
			//以下ItemHolderの内部処理に依存
			while( !itemHolder.IsInitialized() ) { yield return null; }
			// If combines are already set up, the orb detail fetch and growth check below are
			// skipped as well.
			if ( itemHolder.IsInitializedCombines() ) { yield break; }
			itemHolder.SetUpCombines();
            while (!itemHolder.IsInitializedCombines()) { 
				yield return null;
			} 
			while( !itemHolder.IsInitialized() ) { yield return null; }

			// GetCharactersOrbDetail sends its requests now and returns a predicate that is polled
			// each frame until the details have arrived.
			var isComplete = GetCharactersOrbDetail();
			while( !isComplete() ) { yield return null; }
			gameAnnounce.CheckEnableCharacterGrow();
		}
		/// <summary>
		/// 呼ばれる度にキャラ紐づきのオーブを詳細情報込みで取得し、完了判定関数を返す
		/// </summary>
		/// <returns>完了判定関数</returns>
		/// <param name="_chara">Chara.</param>
		public static System.Func<bool> GetCharactersOrbDetail(Character _chara = null)
		{
			// Example: unequipped unique orbs [10] whose recursive children map has keys 10 and 11
			// become [10, 11]. Ids whose item already has an orb detail are then dropped, unless
			// the item is in the ORB_AND_CORE category.
			List<int> orbIds;
			if(_chara == null)
			{
				orbIds = GameManager.Instance.charactersHolder.SelectNotEquipUniqueOrbId();
			}
			else
			{
				orbIds = GameManager.Instance.charactersHolder.SelectNotEquipUniqueOrbId(_chara);
			}
			Dictionary<int, int> orbComponMakingIds = GameManager.Instance.itemHolder.GetChildrenRecursive(orbIds);
			foreach(int orbComponMakingId in orbComponMakingIds.Keys){
				if(orbIds.IndexOf(orbComponMakingId) != -1){ continue;}
				orbIds.Add(orbComponMakingId);
			}
			orbIds.RemoveAll(v => {
				Item item = GameManager.Instance.itemHolder.Get(v);
				return (item.orbDetail != null && item.category != ItemConst.Category.ORB_AND_CORE);
			});
			// Nothing left to fetch: no request is sent and the predicate reports done at once.
			if (orbIds.Count == 0) {
				return () => { return true; };
			}
			GameManager.Instance.itemHolder.SendItemIds(orbIds);


			//オーブ枠は生成画面でのみ得られるデータなので取得しない
			List<int> detailIds = orbIds.FindAll(_id => ResourceManager.JudgeOrbCategory(_id) == ItemConst.OrbCategory.ORB);
			GameManager.Instance.itemHolder.SendOrbDetails(detailIds);
			// The predicate returns false while any requested orb still lacks a detail, and calls
			// UpdateMakeStatus on every call that returns true.
			return () => {
				for (int i = 0; i < detailIds.Count; i++) {
					Item item = GameManager.Instance.itemHolder.Get(detailIds[i]);
					if (item.orbDetail == null) {
						return false;
					}
				}
				GameManager.Instance.itemHolder.UpdateMakeStatus(orbIds);
				return true;
			};
		}

	IEnumerator InitGachaNotify() 
	{
		// A fresh checker per call, disposed after it completes so its packet handler is
		// unregistered.
		GameGachaChecker checker = new GameGachaChecker();
		checker.CheckStart();
		while( !checker.IsCompleted ) {
			yield return null;
		}
		checker.Dispose();
	}
        #region プレゼントボックス表示
        bool _isCheckPresentBox;
        GamePresentboxChecker presentBoxChecker = null;

        public bool isCheckPresentBox
        {
            get
            {
                return _isCheckPresentBox;
            }
            private set
            {
                _isCheckPresentBox = value;
            }
        }
        
		private IEnumerator BackgroundInitPresentBox()
		{
			// The flag lets only one present box check run at a time; a second call while one is
			// pending returns immediately.
			if (isCheckPresentBox)
			{
			    yield break;
			}
			else
			{
			    isCheckPresentBox = true;
			}
			
			// Also kept in a field so KillChildClasses can dispose it if the coroutine is stopped
			// before completion.
			presentBoxChecker = new GamePresentboxChecker();
			GamePresentboxChecker checker = presentBoxChecker;
			checker.CheckStart();
			while (!checker.IsCompleted) {
				yield return null;
			}
			checker.Dispose();
			presentBoxChecker = null;

			isCheckPresentBox = false;
		}
		public void CheckPresentBoxCount()
		{
			StartCoroutine(BackgroundInitPresentBox());
		}
        #endregion プレゼントボックス表示
        bool isCheckAchievement = false;
        GameMissionChecker missionChecker = null;
		IEnumerator InitAchievementHolderNotify()
		{
			// Same single-run guard as the present box check; missionChecker is kept so
			// KillChildClasses can dispose it.
			if(isCheckAchievement){ yield break; }
			isCheckAchievement = true;
			
			// ログイン通知確認
			missionChecker = new GameMissionChecker();
			GameMissionChecker loginChecker = missionChecker;
			loginChecker.CheckStart();
			while (!loginChecker.IsCompleted) { yield return null; }
			loginChecker.Dispose();
			missionChecker = null;
			
			isCheckAchievement = false;
		}
		
		void InitShopNotify()
		{
			GameShopChecker shopChecker = new GameShopChecker();
			shopChecker.CheckStart();
		}
		#endregion 各チェッカーの処理・実体

		#region MonoBehavior系
		/// <summary>
        /// 初期化処理
        /// </summary>
		/// <remarks>
		/// Initializeは外部から関数を呼ぶ外部実行順序に依存してるので時間を入れました。
		/// </remarks>
		void Start() {
			// Seeds the timer so the first announcement refresh happens about a second after the
			// manager starts.
			updateCalledTime = Time.realtimeSinceStartup;
		}
		/// <summary>
        /// フレーム毎の呼出し
        /// </summary>
        void Update() {
			// Throttles OnUpdate: with the last run at 10.2 seconds, the next one happens on the
			// first frame after 11.2.
			if(Time.realtimeSinceStartup - updateCalledTime > 1.0f){
				gameAnnounce.OnUpdate();
				updateCalledTime = Time.realtimeSinceStartup;
			}
		}
		float updateCalledTime = 0;
		#endregion

		#region	game function
		void OnApplicationPause(bool pauseStatus){
			// pauseStatus false means the app has resumed, so the server time is checked again.
			if(!pauseStatus){
				CheckServerTime();
			}
		}

		public void CheckServerTime()
		{
			// Cleared first so code reading IsCheckedServerTime waits for the new check.
			IsCheckedServerTime = false;
			StartCoroutine( CheckServerTimeCoroutine() );
		}

		IEnumerator CheckServerTimeCoroutine()
		{
			GameServerTimeChecker checker = new GameServerTimeChecker();
			checker.CheckStart();
			while( !checker.IsCompleted ) yield return null;
			IsCheckedServerTime = true;
			checker.Dispose();
		}
        #endregion
        /// <summary>
        /// シングルトン制作管理関係等
        /// </summary>
        private static GameManager instance = null;
        /// <summary>
        /// 子クラス生成・破棄
        /// </summary>
		#region child classe
		void CreateChildClasses() {
			// Every holder, including master, is replaced with a new object; InitializeGameData
			// runs KillChildClasses just before this.
			player                 = new Player();
			guild                  = new Guild();
            feature                = new Feature();
			convertResourceInfo    = new ConvertResourceInfo();
			charactersHolder       = new CharactersHolder();
			equipmentHolder        = new EquipmentHolder();
			friendsHolder          = new FriendsHolder();
			itemHolder             = new ItemHolder();
			tokenHolder            = new Token();
			partyHolder            = new PartyHolder();
			questMapHolder         = new QuestMapHolder();
			rankingHolder          = new RankingHolder();
			achievementHolder      = new AchievementHolder();
			equipmentPresetHolder  = new EquipmentPresetHolder();
			master                 = new Master();
		}
		IEnumerator InitializeChildClasses() {
            // Feature goes first because the equipment preset branch below reads IsOpened.
            feature.Initialize();
			while( !feature.IsInitialized() ) 
				yield return null;

            charactersHolder.Initialize();
			equipmentHolder.Initialize();
			equipmentPresetHolder.Initialize();
            if (feature.IsOpened("equipment_preset"))
				equipmentPresetHolder.RequireEquipmentPresetList();
            else
				equipmentPresetHolder.SetEquipmentPresetHolderOff();

			// Characters, equipment and presets load in parallel; item loading starts only after
			// all three are done.
			while( !equipmentHolder.IsInitialized()
				|| !charactersHolder.IsInitialized()
                || !equipmentPresetHolder.IsInitialized() ) {
				yield return null;
			}

			itemHolder.Initialize();
			while( !itemHolder.IsInitialized() ) {
				yield return null;
			}

			tokenHolder.Initialize();
			while(!tokenHolder.IsInitialized()){
				yield return null;
			}

			friendsHolder.Initialize();
			while( !friendsHolder.IsInitialized() ) {
				yield return null;
			}

			partyHolder.Initialize();
			while( !partyHolder.IsInitialized() ) {
				yield return null;
			}

			// Ranking, achievement and the final convert info step are started without waiting for
			// them to finish.
			rankingHolder.Initialize();
			achievementHolder.Initialize();

			guild.Initialize();
			while( !guild.IsInitialized() ) {
				yield return null;
			}

			convertResourceInfo.Initialize();
		}
		void KillChildClasses() {
			// While IsInitializedGameData is false, coroutines are stopped and the in-flight
			// mission and present box checkers are disposed. When it is true, running coroutines
			// are left alone.
			if( !IsInitializedGameData ) {
				StopAllCoroutines();
				if( missionChecker != null ) {
					missionChecker.Dispose();
					missionChecker = null;
				}
				if( presentBoxChecker != null ) {
					presentBoxChecker.Dispose();
					presentBoxChecker = null;
				}
				isCheckAchievement = false;
				isCheckPresentBox = false;
			}
			IsInitializedGameData = false;
			if( player != null ) {
				player = null;
			}
			if( guild != null ) {
				guild.Kill();
				guild = null;
			}
            if(feature != null){
                feature.Kill();
                feature = null;
            }
			if(convertResourceInfo != null){
				convertResourceInfo.Kill();
				convertResourceInfo = null;
			}
			// Master data is unloaded, but the object is kept until CreateChildClasses replaces
			// it.
			if( master != null )
			{
				master.UnloadData();
			}
			if( charactersHolder != null ) {
				charactersHolder.Kill();
				charactersHolder = null;
			}
			if( equipmentHolder != null ) {
				equipmentHolder.Kill();
				equipmentHolder = null;
			}
			if( equipmentPresetHolder != null ) {
				equipmentPresetHolder.Kill();
				equipmentPresetHolder = null;
			}
			if( friendsHolder != null ) {
				friendsHolder.Kill();
				friendsHolder = null;
			}
			if( itemHolder != null ) {
				itemHolder.Kill();
				itemHolder = null;
			}
			if(tokenHolder != null){
				// The token holder is released with Dispose rather than Kill.
				tokenHolder.Dispose();
				tokenHolder = null;
			}
			if( partyHolder != null ) {
				partyHolder.Kill();
				partyHolder = null;
			}
			if( questMapHolder != null ) {
				questMapHolder.Kill();
				questMapHolder = null;
			}
			if( rankingHolder != null ) {
				rankingHolder.Kill();
				rankingHolder = null;
			}
			if( achievementHolder != null ) {
				achievementHolder.Kill();
				achievementHolder = null;
			}
		}
        #endregion
	}
}
