/*
 * Drives the guild battle scene: it decides which map mode to show, loads that mode's data from
 * the server, forwards results to the view, and handles live push notifications. Initialize runs
 * once per scene load. It reads parameters stored by the previous load, fetches the battle info,
 * and branches on sceneMode to load rival, own, scout or replay data. Only after that does it set
 * isInitialized, which lets Update drain queued push packets. Mode changes never mutate the scene
 * in place: ReloadSceneWithSceneParams stores a new sceneMode and reloads the scene, so Initialize
 * runs again from scratch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Holds the scene's shared state (mode, map, user and permission data). The view reads this
	/// state, and the Send coroutines and push handlers refresh it.
	/// </summary>
	public class GuildBattleMain : SceneMainBase
	{
		[SerializeField]
		GuildBattleView view;

		/// <summary>
		/// Stays null from Awake until Initialize takes it from the stored scene data or derives it
		/// from battleState. Most members dereference it without a null check, so they assume
		/// Initialize has passed that point.
		/// </summary>
		[ReadOnly] [SerializeField] GuildBattleSceneMode _sceneState;
		public GuildBattleSceneMode sceneMode { get { return _sceneState; } private set { _sceneState = value; } }
		public GuildBattleConst.BattleState battleState { get; private set; }
		[ReadOnly] public GuildBattleUserData userData;
		[ReadOnly] public GuildBattleMapData mapData;
		[ReadOnly] public GuildData mapGuildData;
		[ReadOnly] public GuildBattleMapEditData mapEditData = new GuildBattleMapEditData();
		[ReadOnly] public List<GuildBattleHistoryData> guildBattleHistory = new List<GuildBattleHistoryData>();
		/// <summary>
		/// Pools incoming push packets. Update pops them, but only once isInitialized is true, so
		/// packets that arrive during loading wait in the pool rather than being lost.
		/// </summary>
		[SerializeField] GuildBattlePushPacketReciever pushReciever;
		public GuildBattleReplayPlayer replayPlayer;
		[ReadOnly] [SerializeField] bool _hasStartPermission;
		[ReadOnly] [SerializeField] bool _hasEndPermission;
		[ReadOnly] [SerializeField] bool _enableBattleWin;
		public bool hasStartPermission{get{return _hasStartPermission;}}
		public bool hasEndPermission{get{return _hasEndPermission;}}
		public bool enableBattleWin{get{return _enableBattleWin;}}
		public DateTime battleEndTime { get; private set; }
		public DateTime battleStartWaitingTime { get; private set; }
		/// <summary>
		/// Compares against an absolute UTC time that Initialize computes from the server's
		/// relative seconds. Before Initialize sets it, the DateTime default makes this true.
		/// </summary>
		public bool isFinishBattleStartWait { get { return TimeUtil.UtcNow >= this.battleStartWaitingTime; } }
		GuildBattleSupportSkillData supportSkillData;
		/// <summary>
		/// Handle of the single pending action-point refresh. Every place that starts a new
		/// UserInfoReload stops this one first, so at most one refresh chain runs.
		/// </summary>
		Coroutine userInfoReloadCoroutine;
		/// <summary>
		/// LIFO stack of back-key overrides. While it is non-empty, the back key pops and runs the
		/// newest entry instead of leaving the scene. Start and end effects also wait for it to
		/// empty.
		/// </summary>
		Stack<Action> inSceneBackKeyActions = new Stack<Action>();

		[SerializeField] GameObject inputBlocker;
		/// <summary>
		/// How long input stays blocked after a cloud or stone skill before the reward popup opens.
		/// It uses Unity scaled time.
		/// </summary>
		[SerializeField] float cloudEffectWaitSeconds = 1.5f;

		/// <summary>
		/// Set only as Initialize's last step; until then Update leaves push packets pooled.
		/// </summary>
		bool isInitialized;

		public bool hasEditMapPermission { get; private set; }

		public override string GetTutorialName()
		{
			return "guild_battle";
		}

		protected override void Awake()
		{
			base.Awake();

			// Cleared so Initialize can tell whether the stored scene data supplied a mode or the
			// mode must be derived from the battle state.
			this.sceneMode = null;

			this.userData = new GuildBattleUserData ();

			StartCoroutine (Initialize ());
		}

		protected override void Update()
		{
			base.Update ();

			// Drains every pooled packet in the same frame rather than one per frame.
			while (pushReciever.isPoolExist && isInitialized) {
				ConsumePushPacket (pushReciever.PopMessage ());
			}
		}

		/// <summary>
		/// Plays the progress effect only when the completion rate rises. For example, 40 to 55
		/// plays it, while 55 to 55 or 60 to 50 does not. The comparison must happen before
		/// UpdateData, because afterwards both values are equal.
		/// </summary>
		public void UpdateMapData(GuildBattleMapUpdateInfoData updateInfoData)
		{
			if (updateInfoData == null)
				return;
			if (mapData.completeRate < updateInfoData.completeRate) {
				view.StartProgressEffect ();
			}
			mapData.UpdateData (updateInfoData);
		}

		/// <summary>
		/// Same rise check as UpdateMapData, but returns whatever ForceUpdateData yields, and null
		/// when no update is given.
		/// </summary>
		public GuildBattleMapUpdateInfoData ForceUpdateMapData(GuildBattleMapUpdateInfoData updateInfoData)
		{
			if (updateInfoData == null)
				return null;
			if (mapData.completeRate < updateInfoData.completeRate) {
				view.StartProgressEffect ();
			}
			return mapData.ForceUpdateData (updateInfoData);
		}

		/// <summary>
		/// Dispatches on packet type; any packet type not listed here is dropped silently.
		/// </summary>
		void ConsumePushPacket (IMessage message)
		{
			if (message.PacketType == PacketConst.PK_GUILD_BATTLE_RIVAL_MAP_SITUATION_CHANGE_NOTIFICATION) {
				// Rival situation updates only apply while the scene shows a battle in progress;
				// in edit, scout or replay modes they are discarded.
				if(!sceneMode.IsInProgressBattle)
					return;
				view.EnableAvitivityNoticeIcon ();
				var updateInfoData = GuildBattleUtility.ParseMapUpdateInfoData (message);
				UpdateMapData (updateInfoData);
				view.UpdateMapViewWithAutoEffect ();
				UpdateBattlePermission (message);
				if (message.MessageData.ContainsKey ("update_attack_player_info"))
				{
					// A flag of 1 means the server changed this player's attack info, so the
					// pending timed refresh is replaced with an immediate one (wait 0).
					int updateFlg = Extensions.ToInt(message.MessageData["update_attack_player_info"]);
					if (updateFlg == 1)
					{
						view.StartAPRecoverEffect ();

						if (this.userInfoReloadCoroutine != null) {
							StopCoroutine (this.userInfoReloadCoroutine);
						}
						this.userInfoReloadCoroutine = StartCoroutine (UserInfoReload (0));
					}
				}
				// attackactivity.
				if (message.MessageData.ContainsKey ("activity_info")) {
					// The activity payload is a nested dictionary; the acting player's data is
					// attached only when the server includes it.
					var _activityInfo = (Dictionary<string, System.Object>)message.MessageData["activity_info"];
					GuildBattleHistoryDetailData.Activity _activity = new GuildBattleHistoryDetailData.Activity(_activityInfo);
					if (_activityInfo.ContainsKey("action_player_info"))
					{
						_activity.SetPlayerData(new OtherPlayer((Dictionary<string, System.Object>)_activityInfo["action_player_info"]));
					}
					view.UpdateAttackActivityView (_activity, false);
				}
			} else if (message.PacketType == PacketConst.PK_GUILD_BATTLE_START_NOTIFICATION) {

				// The battle started, so the scene reloads, but only once fades, loading and any
				// back-key overlays are gone.
				StartCoroutine (this.ReloadSceneForStartedEffectionProcess () );
			}
			else if(message.PacketType == PacketConst.PK_GUILD_BATTLE_END_NOTIFICATION){
				// 終了エフェクトを再生させる
				StartCoroutine( this.CheckEndEffectionProcess( new GuildBattleEndedInfoData( message.MessageData ), true ) );
			}
			else if(message.PacketType == PacketConst.PK_GUILD_BATTLE_SET_OWN_MAP_NOTIFICATION){
				// 自陣マップを編集者とそれ以外に分ける
				if(sceneMode.IsEditMap )
				{
					// Only matters while the own map is being edited or viewed. Pressing OK leaves
					// for the plain own-map view, which drops any unsaved local edits.
					MessagePopup.Show(view.transform, I18n.Instance.t("guild_battle_message_change_owm_map_notification"),(r) => {
						GotoViewOwnMap();
					}, MessageBoxConst.MsgBoxButton.OK, 520, 390);

				}
			}
			else if(message.PacketType == PacketConst.PK_GUILD_BATTLE_RIVAL_MAP_RELOAD_NOTIFICATION){
				// Shown in every mode; confirming reloads with a null mode, so Initialize
				// re-derives the mode from the battle state.
				MessagePopup.Show( view.transform,I18n.Instance.t("guild_battle_message_reload_rival_map_notification"),(r) => {
					ReloadScene();
				}, MessageBoxConst.MsgBoxButton.OK, 520, 390);
			}
		}

		/// <summary>
		/// Loads the scene step by step; each network request is awaited before the next one
		/// starts. Push handling is enabled midway, but packets are only consumed after the final
		/// step.
		/// </summary>
		IEnumerator Initialize()
		{
			// Set by the base class; Initialize does nothing until it allows starting.
			while (!readyForStart) {
				yield return null;
			}
            
			// Values stored by ReloadSceneWithSceneParams or other callers of LoadScene; all of
			// them are optional.
			var storeData = SceneManager.Instance.LoadSceneData (SceneManager.SceneId.GUILD_BATTLE) as Dictionary<string, object>;
			int updateCompleteRate = 0;
			long targetGuildBattleId = 0;
			if (storeData != null)
			{
				if (storeData.ContainsKey("sceneMode"))
				{
					this.sceneMode = storeData["sceneMode"] as GuildBattleSceneMode;
				}
				if (storeData.ContainsKey ("updateCompleteRate")) {
					updateCompleteRate = storeData["updateCompleteRate"].ToInt ();
				}

				if (storeData.ContainsKey ("targetGuildBattleId")) {
					targetGuildBattleId = storeData ["targetGuildBattleId"].ToLong ();
				}
			}

			//明示的ロードが必要な言語データ
			if (!I18n.Instance.IsLoaded("guild_battle_data"))
			{
				// These texts are loaded on demand, and the popups below need them, so Initialize
				// waits until they are ready.
				I18n.Instance.Load("guild_battle_data");
				while (!I18n.Instance.IsLoaded("guild_battle_data"))
				{
					yield return null;
				}

			}
            
			GuildBattleStartedInfoData startedInfo = null;
			GuildBattleEndedInfoData endedInfo = null;
			var isFirstView = false;
			// Rest and waiting times arrive as seconds from now and are turned into absolute UTC
			// times. For example, a BattleRestTime of 3600 sets battleEndTime to one hour after
			// the response.
			using (var req = new PKGuildBattleInfo (withConvertFacility:true)) {
				req.Send ();
				yield return req;
				this.battleState = (GuildBattleConst.BattleState)req.BattleState;
				battleEndTime = TimeUtil.UtcNow.AddSeconds (req.BattleRestTime);
				battleStartWaitingTime = TimeUtil.UtcNow.AddSeconds (req.StartWaitingTime);
				startedInfo = req.StartedInfo;
				endedInfo = req.EndedInfo;
				isFirstView = req.IsFirstView;
			}

			// From here on, pushes are pooled; Update still ignores them until isInitialized is
			// set.
			pushReciever.EnableRecievePacket ();

			// With no mode stored, the mode follows the battle state: Open goes to the rival map,
			// while Ready or StartLimit go to the own map. Any other state also falls back to the
			// own map view.
			if (this.sceneMode == null) {
				// Explicit modes from a reload, such as scout, replay or edit, bypass this
				// derivation entirely.
				if (this.battleState == GuildBattleConst.BattleState.Open) {
					this.sceneMode = GuildBattleSceneMode.RIVAL_MAP_VIEW;
				}
				else if (this.battleState == GuildBattleConst.BattleState.Ready || this.battleState == GuildBattleConst.BattleState.StartLimit) {
					this.sceneMode = GuildBattleSceneMode.OWM_MAP_VIEW;
				}
				else {
					this.sceneMode = GuildBattleSceneMode.OWM_MAP_VIEW;
				}
			}

			// Exactly one branch loads map data, depending on the mode's flags, checked in this
			// order.
			if (this.sceneMode.IsInProgressBattle) {
				using (var req = new PKGuildBattleRivalMapViewInfo()) {
					req.Send ();
					yield return req;
					mapData = req.mapData;
					mapGuildData = req.guildData;

					// Seeds action-point state; if AP is not full, this also schedules the next
					// timed refresh.
					UpdateUserInfo (req.recivePacket);
					UpdateBattlePermission (req.recivePacket);

					view.UpdateProgressView ();
					view.UpdateAttackActivityView (req.recentActivity, true);
					if (req.IsNewActivity) {
						view.EnableAvitivityNoticeIcon ();
					}
				}
				// The support skill list is only loaded in the battle mode. In other modes
				// supportSkillData stays null and the skill getters return 0 or false.
				using (var req = new PKGuildBattleSkillList()) {
					req.Send ();
					yield return req;
					this.supportSkillData = req.masterData;

				}
			} else if (this.sceneMode.IsEditMap) {
				// GetRecommendMap sends the same request with argument 2.
				using (var req = new PKGuildBattleOwnMapViewInfo(sceneMode.IsMapEditable ? 1 : 0)) { // 1 : Edit
					req.Send ();
					yield return req;
					var guild = GameManager.GetGuild ();
					// The own guild is reloaded so mapGuildData reflects the current guild before
					// it is assigned.
					guild.Initialize ();
					while (guild.waiting) {
						yield return null;
					}

					mapData = req.mapData;
					mapEditData.wallCategoryLimitData = req.wallCategoryLimitData;
					mapEditData.wallEditDatas = req.wallEditDatas;
					mapEditData.wallGroupData = req.wallGroupData;
					mapEditData.expiredAt = req.expiredAt;
					mapGuildData = guild.playerGuild;
					hasEditMapPermission = req.isEditable;

					// The view only shows edit tools when the mode allows editing;
					// hasEditMapPermission separately records the server's answer.
					if (this.sceneMode.IsMapEditable){
						view.UpdateMapEditView ();
					}

					UpdateBattlePermission(req.recivePacket);
				}
				// The member list feeds the placement counts that BakeMapEditData recomputes.
				if (this.sceneMode.IsMapEditable) {
					using (var req = new PKGuildBattleOwnMemberList (0)) {
						req.Send ();
						yield return req;
						this.mapEditData.memberDatas = req.list;
					}
					// In edit mode the back key sends the set-map request with cancel = 1, and
					// that coroutine always reloads into the own-map view.
					PushBackButtonEvent (() => {
						StartCoroutine(SendGuildBattleSetOwnMap(1));
					});
				}
			} else if (sceneMode.IsScout) {
				// A missing targetGuildId leaves 0 as the scout target.
				var targetGuildId = 0;
				if (storeData.ContainsKey("targetGuildId"))
				{
					targetGuildId = storeData["targetGuildId"].ToInt();
				}
				using (var req = new PKGuildBattleScoutMapViewInfo(targetGuildId)) {
					req.Send ();
					yield return req;

					mapData = req.mapData;
					mapGuildData = req.guildData;

					UpdateBattlePermission(req.recivePacket);
				}
				PushBackButtonEvent (() => {
					GotoViewOwnMap (true);
				});
			} else if (sceneMode.IsReplay) {
				// Replay activity comes in pages that are fetched one after another and appended
				// in order. For example, a pageCount of 3 requests pages 0, 1 and 2.
				var replay = new PKGuildBattleHistoryReplay (targetGuildBattleId);
				replay.Send ();
				yield return replay;
				mapData = replay.mapData;
				mapGuildData = replay.guildData;
				this.replayPlayer.data.guildBattleId = targetGuildBattleId;
				replayPlayer.data.UpdateData (replay.recivePacket.MessageData);
				for (int page = 0; page < replay.pageCount; page++) {
					using (var req = new PKGuildBattleHistoryReplayInfo (targetGuildBattleId, page)) {
						req.Send ();
						yield return req;
						replayPlayer.data.AddActivity (req.recivePacket.MessageData);
					}
				}
				PushBackButtonEvent (() => {
					GotoViewOwnMap ();
				});
			}

            
			// Party loading starts here but is awaited only after the view has initialized, so the
			// two overlap.
			var partyHolder = GameManager.Instance.partyHolder;
			if (!partyHolder.IsInitializedWithType(CommonConst.PARTY_ID_GUILD_BATTLE))
			{
				partyHolder.InitializeWithType(CommonConst.PARTY_ID_GUILD_BATTLE);
			}
            
			if (!partyHolder.IsInitializedWithType(CommonConst.PARTY_ID_GUILD_BATTLE_DEFENSE))
			{
				partyHolder.InitializeWithType(CommonConst.PARTY_ID_GUILD_BATTLE_DEFENSE);
			}
            
			SoundPlayer.Instance.SetBGM(SoundPlayer.BGM.GUILD_BATTLE_MAP);

			yield return this.view.Initialize (this);

			while (!partyHolder.IsInitializedWithType(CommonConst.PARTY_ID_GUILD_BATTLE) ||
				!partyHolder.IsInitializedWithType(CommonConst.PARTY_ID_GUILD_BATTLE_DEFENSE))
			{
				yield return null;
			}

			LoadingManager.Instance.FadeIn(0.2f);
			if( LoadingManager.Instance.isFadeing ){
				yield return null;
			}

			// The tutorial tips image is queued only if the localized image resource exists.
			if (isFirstView) {
				string imgPath = "tutorial_guild_battle";
				if (ResourceManager.Instance.IsExist (I18n.Instance.GetImagePath (imgPath))) {
					PopupManager.Instance.AddImmediately (() => {
						return TipsDialog.Show (imgPath, (_obj, _result) => {
							return;
						}).gameObject;
					});
				}
			}

			// End effects run before start effects; false means these calls do not wait for
			// overlays, since the scene has just loaded. Either call may end in ReloadScene.
			yield return StartCoroutine( CheckEndEffectionProcess( endedInfo ,false) );
			yield return StartCoroutine (CheckStartedEffectionProcess (startedInfo ,false));

			if (storeData != null && storeData.ContainsKey("openGuildList"))
			{
				view.GetGuildList();
			}

			// A nonzero rate passed in by the previous scene means progress was made before this
			// load, so the effect replays.
			if (updateCompleteRate != 0) {
				view.StartProgressEffect ();
			}

			// The replay player starts in its own coroutine and is not awaited.
			if (this.sceneMode.IsReplay)
			{
				this.StartCoroutine( this.replayPlayer.Initialize() );
			}

			// Must stay last: once set, Update starts applying push packets to the data loaded
			// above.
			isInitialized = true;

		}

		/// <summary>
		/// Each Send coroutine shows loading, sends one request, yields until it finishes and hides
		/// loading. Results that are not copied into this class stay with the packet object.
		/// </summary>
		public IEnumerator SendGetGuildList(int refreshFlag = 0){
			LoadingManager.Instance.ShowLoading (1.0f);
			var pk = new PKGuildBattleGetGuildList(refreshFlag);
			pk.Send ();
			yield return pk;
			LoadingManager.Instance.HideLoading ();
		}
		/// <summary>
		/// After giving up, the battle info is fetched again. Without ended info the scene reloads;
		/// otherwise the end effect plays and decides whether to reload.
		/// </summary>
		public IEnumerator SendGiveUp(){
			LoadingManager.Instance.ShowLoading (1.0f);
			var pk = new PKGuildBattleGiveUp();
			pk.Send ();
			yield return pk;
			PKGuildBattleInfo pkInfo = new PKGuildBattleInfo (true);
			pkInfo.Send ();
			yield return pkInfo;
			LoadingManager.Instance.HideLoading ();
			if (pkInfo.EndedInfo == null) {
				SceneManager.Instance.LoadScene (SceneManager.SceneId.GUILD_BATTLE);
				yield break;
			}

			yield return StartCoroutine (CheckEndEffectionProcess (pkInfo.EndedInfo));
		}

		/// <summary>
		/// Same flow as SendGiveUp, for declaring a win.
		/// </summary>
		public IEnumerator SendWin(){
			LoadingManager.Instance.ShowLoading (1.0f);
			var pk = new PKGuildBattleWin();
			pk.Send ();
			yield return pk;
			PKGuildBattleInfo pkInfo = new PKGuildBattleInfo (true);
			pkInfo.Send ();
			yield return pkInfo;
			LoadingManager.Instance.HideLoading ();
			if (pkInfo.EndedInfo == null) {
				SceneManager.Instance.LoadScene (SceneManager.SceneId.GUILD_BATTLE);
				yield break;
			}

			yield return StartCoroutine (CheckEndEffectionProcess (pkInfo.EndedInfo));
		}

		/// <summary>
		/// The scene always reloads afterwards, so the new battle state is read by Initialize.
		/// </summary>
		public IEnumerator SendBattleStart(int guildId){
			LoadingManager.Instance.ShowLoading (1.0f);
			using (var pk = new PKGuildBattleStart (guildId)) {
				pk.Send ();
				yield return pk;
			}
			LoadingManager.Instance.HideLoading ();
			SceneManager.Instance.LoadScene (SceneManager.SceneId.GUILD_BATTLE);
		}

		public IEnumerator SendGuildBattleBattleDetail(int targetCellId){
			LoadingManager.Instance.ShowLoading (1.0f);
			var pk = new PKGuildBattleBattleDetail (targetCellId);
			pk.Send ();
			yield return pk;
			LoadingManager.Instance.HideLoading ();
		}
		public IEnumerator SendGuildBattleWallDetail(int targetCellId){
			LoadingManager.Instance.ShowLoading (1.0f);
			var pk = new PKGuildBattleWallDetail (targetCellId);
			pk.Send ();
			yield return pk;
			LoadingManager.Instance.HideLoading ();
		}
		/// <summary>
		/// The attack changes the player's AP, so user info and its refresh timer are updated.
		/// </summary>
		public IEnumerator SendGuildBattleAttackWall(int targetCellId, int characterId){
			LoadingManager.Instance.ShowLoading (1.0f);
			var pk = new PKGuildBattleAttackWall (targetCellId,characterId);
			pk.Send ();
			yield return pk;
			UpdateUserInfo (pk.recivePacket);
			LoadingManager.Instance.HideLoading ();
		}

		public IEnumerator SendGuildBattleKingDetail(int targetCellId){
			LoadingManager.Instance.ShowLoading (1.0f);
			var pk = new PKGuildBattleKingDetail (targetCellId);
			pk.Send ();
			yield return pk;
			LoadingManager.Instance.HideLoading ();
		}

		/// <summary>
		/// A mapType of 1 is passed to the popup as its boolean flag; Initialize requests the list
		/// with 0.
		/// </summary>
		IEnumerator SendOwnMemberList(int mapType){
			LoadingManager.Instance.ShowLoading (1.0f);
			var pk = new PKGuildBattleOwnMemberList(mapType);
			pk.Send ();
			yield return pk;
			GuildBattleMemberListPopup.Show (view.transform, pk.list, mapType == 1);
			LoadingManager.Instance.HideLoading ();
		}

		public IEnumerator SendGuildBattleHistory() {
			LoadingManager.Instance.ShowLoading (1.0f);
			var pk = new PKGuildBattleHistory();
			pk.Send ();
			yield return pk;
			// Replaces the whole history list; earlier entries are not merged.
			this.guildBattleHistory = pk.histories;
			LoadingManager.Instance.HideLoading ();
		}

		public IEnumerator SendGuildBattleHistoryDetail(long guildBattleId) {
			LoadingManager.Instance.ShowLoading (1.0f);
			var pk = new PKGuildBattleHistoryDetail(guildBattleId);
			pk.Send ();
			yield return pk;
			LoadingManager.Instance.HideLoading ();
		}

		public IEnumerator SendGetAttackHistory(int cellId) {
			LoadingManager.Instance.ShowLoading (1.0f);
			var pk = new PKGuildBattleAttackHistory(cellId);
			pk.Send ();
			yield return pk;
			LoadingManager.Instance.HideLoading ();
		}

		public IEnumerator SendGetActivity() {
			LoadingManager.Instance.ShowLoading (1.0f);
			var pk = new PKGuildBattleGetActivity();
			pk.Send ();
			yield return pk;
			LoadingManager.Instance.HideLoading ();
		}

		/// <summary>
		/// Skill counts change only when the response includes skill_data; the popup appears only
		/// when there is a reward.
		/// </summary>
		public IEnumerator SendRecoverAllCharacters()
		{
			LoadingManager.Instance.ShowLoading (1.0f);
			var pk = new PKGuildBattleSkillRecoverAllCharacters ();
			{
				pk.Send ();
				yield return pk;
				if (pk.recivePacket.MessageData.ContainsKey ("skill_data")) {
					this.supportSkillData.UpdateData (pk.recivePacket.MessageData ["skill_data"] as List<object>);
				}
				UpdateUserInfo (pk.recivePacket);

				if (pk.rewardResult != null) {
					var m = MessagePopup.Show (view.transform, I18n.Instance.t ("guild_battle_characters_recovered"));
					m.SetContentItem (pk.rewardResult.contentType, pk.rewardResult.contentId, pk.rewardResult.contentAmount, false, 0);
				}
			}
			LoadingManager.Instance.HideLoading ();
		}

		/// <summary>
		/// The sequence is: apply the map change, refresh the user view, pop the back-key entry
		/// used for target selection, then leave selection mode. Input stays blocked for
		/// cloudEffectWaitSeconds (1.5 s by default) so the effect plays before the reward popup.
		/// </summary>
		public IEnumerator SendGuildBattleOpenCloud(int targetCellId){
			LoadingManager.Instance.ShowLoading (1.0f);
            var pk = new PKGuildBattleSkillOpenCloud (targetCellId);
			{
				pk.Send ();
				yield return pk;
				UpdateMapData (pk.mapUpdateInfoData);
				view.UpdateMapViewWithAutoEffect ();
				UpdateUserInfo (pk.recivePacket);
                view.UpdateUserInfoView (); // 雲ですぐ見たいのでメインリストの更新もする
                // Stack.Pop throws when the stack is empty, so this assumes target selection
                // pushed an entry.
                PopInSceneBackKeyAction();
                view.DisableSelectSkillTarget();
				if (pk.recivePacket.MessageData.ContainsKey ("skill_data")) {
					supportSkillData.UpdateData (pk.recivePacket.MessageData ["skill_data"] as List<object>);
				}
			}
			LoadingManager.Instance.HideLoading ();
			inputBlocker.SetActive (true);
			yield return new WaitForSeconds (cloudEffectWaitSeconds);
			inputBlocker.SetActive (false);
			if (pk.rewardResult != null) {
				var m = MessagePopup.Show (view.transform, I18n.Instance.t ("guild_battle_message_open_cloud_result"));
				m.SetContentItem (pk.rewardResult.contentType, pk.rewardResult.contentId, pk.rewardResult.contentAmount, false, 0);
			}

		}

		/// <summary>
		/// Same flow as the cloud skill; the reward text has its {reduce_hp} placeholder replaced.
		/// For example, a reduceHp of 120 yields "120" in the message.
		/// </summary>
		public IEnumerator SendGuildBattleThrowStone(int targetCellId){
			LoadingManager.Instance.ShowLoading (1.0f);
			var pk = new PKGuildBattleSkillThrowStone (targetCellId);
			{
				pk.Send ();
				yield return pk;
				UpdateMapData (pk.mapUpdateInfoData);
				view.UpdateMapViewWithAutoEffect ();
				UpdateUserInfo (pk.recivePacket);
                view.UpdateUserInfoView(); // 雲ですぐ見たいのでメインリストの更新もする
                PopInSceneBackKeyAction();
                view.DisableSelectSkillTarget();
				if (pk.recivePacket.MessageData.ContainsKey ("skill_data")) {
					supportSkillData.UpdateData (pk.recivePacket.MessageData ["skill_data"] as List<object>);
				}
			}
			LoadingManager.Instance.HideLoading ();
			inputBlocker.SetActive (true);
			yield return new WaitForSeconds (cloudEffectWaitSeconds);
			inputBlocker.SetActive (false);
			if (pk.rewardResult != null) {
				var message = I18n.Instance.t ("guild_battle_message_throw_stone_result");
				message = message.Replace ("{reduce_hp}", pk.reduceHp.ToString ());
				var m= MessagePopup.Show (view.transform, message);
				m.SetContentItem (pk.rewardResult.contentType, pk.rewardResult.contentId, pk.rewardResult.contentAmount, false, 0);
			}
		}

		/// <summary>
		/// Argument 2 fetches a suggested layout and replaces mapData wholesale; placements not yet
		/// sent are lost.
		/// </summary>
		public IEnumerator GetRecommendMap(){
			if (!this.sceneMode.IsMapEditable)
				yield break;
			LoadingManager.Instance.ShowLoading (1.0f);
			var pk = new PKGuildBattleOwnMapViewInfo (2);
			pk.Send ();
				yield return pk;
				mapData = pk.mapData;
			view.UpdateMapView ();
			LoadingManager.Instance.HideLoading ();
		}

		/// <summary>
		/// Sends the current layout with the cancel flag, then always reloads into the own-map
		/// view, whether or not the request was a cancel.
		/// </summary>
		public IEnumerator SendGuildBattleSetOwnMap (int cancel = 0){
			if (!this.sceneMode.IsMapEditable)
				yield break;
			LoadingManager.Instance.ShowLoading (1.0f);
			var pk = new PKGuildBattleSetOwnMap (mapData.ToEditObject (), cancel);
				pk.Send ();
				yield return pk;
			LoadingManager.Instance.HideLoading ();
			ReloadSceneWithSceneParams (GuildBattleSceneMode.OWM_MAP_VIEW);
		}

		public IEnumerator SendSkillRecoverAP(){
			LoadingManager.Instance.ShowLoading (1.0f);
			using (var pk = new PKGuildBattleSkillRecoverAP()) {
                // Captured before the request, because UpdateUserInfo overwrites userData; the
                // own-recovery line is shown only if AP was not already full.
                bool isFull = userData.isFull;
				pk.Send ();
				yield return pk;
				view.StartAPRecoverEffect ();
				UpdateUserInfo (pk.recivePacket);
				if (pk.recivePacket.MessageData.ContainsKey ("skill_data")) {
					supportSkillData.UpdateData (pk.recivePacket.MessageData ["skill_data"] as List<object>);
				}
				if (pk.rewardResult != null) {
					var message = string.Empty;
                    // 自分のAP回復の文言
                    if (!isFull) {
                        message += I18n.Instance.t("guild_battle_message_revover_ap_own");
                        message += "\n";
                    }
                    // 他ギルドメンバーのAP回復の文言
					message += I18n.Instance.t ("guild_battle_message_revover_ap_member");
					var m = MessagePopup.Show (view.transform, message);
					m.SetContentItem (pk.rewardResult.contentType, pk.rewardResult.contentId, pk.rewardResult.contentAmount, false, 0);
				}
			}
			LoadingManager.Instance.HideLoading ();
		}

		//ギルド編成
		public void GotoEditOwnMap(){
			// Each Goto method changes mode through a full scene reload rather than in place.
			ReloadSceneWithSceneParams (GuildBattleSceneMode.OWM_MAP_EDIT);
		}

		public void GotoViewOwnMap(bool openGuildList = false){
			var sceneData = new Dictionary<string, object>();
			if (openGuildList){
				sceneData.Add("openGuildList", true);
			}
			ReloadSceneWithSceneParams (GuildBattleSceneMode.OWM_MAP_VIEW,sceneData);
		}

		public void GotoScoutMap(int targetGuildId){
			ReloadSceneWithSceneParams (GuildBattleSceneMode.RIVAL_MAP_SCOUT, new Dictionary<string,object>(){ { "targetGuildId",targetGuildId } });
		}
		public void GotoReplayMap(long targetGuildBattleId){
			ReloadSceneWithSceneParams (GuildBattleSceneMode.REPLAY_MAP_VIEW, new Dictionary<string,object>(){ { "targetGuildBattleId",targetGuildBattleId } });
		}

		/// <summary>
		/// A null mode makes Initialize derive the mode from the battle state.
		/// </summary>
		public void ReloadScene(){
			ReloadSceneWithSceneParams (null);
		}

		/// <summary>
		/// The caller's dictionary is reused and its sceneMode entry set or overwritten; other keys
		/// pass through to Initialize.
		/// </summary>
		void ReloadSceneWithSceneParams(GuildBattleSceneMode mode, Dictionary<string,object> data = null){
			if (data == null)
				data = new Dictionary<string, object> ();
			
			if (data.ContainsKey ("sceneMode"))
				data ["sceneMode"] = mode;
			else
				data.Add ("sceneMode", mode);

			SceneManager.Instance.LoadScene(SceneManager.SceneId.GUILD_BATTLE,data);
		}

		public void GetOwnMembers(int mapType){
			StartCoroutine (SendOwnMemberList (mapType));
		}

		/// <summary>
		/// The handle is cleared before UpdateUserInfo runs; otherwise UpdateUserInfo would stop
		/// this very coroutine through StopCoroutine.
		/// </summary>
		IEnumerator UserInfoReload(int waitTime){
			yield return new WaitForSeconds (waitTime);
			var req = new PKGuildBattleGetAttackPlayerInfo ();
			req.Send ();
			yield return req;
			this.userInfoReloadCoroutine = null;
			UpdateUserInfo (req.recivePacket);
		}

		/// <summary>
		/// While AP is not full, a refresh is rescheduled for blockActionPointRestTime seconds, so
		/// refreshes chain until AP is full. For example, a rest time of 300 refetches in five
		/// minutes. Messages without attack_player_info change nothing.
		/// </summary>
		public void UpdateUserInfo(IMessage message)
		{
			if (message.MessageData.ContainsKey ("attack_player_info")) {
				this.userData.UpdateData (message.MessageData ["attack_player_info"] as Dictionary<string,object>);
				view.UpdateUserInfoView ();
				if (this.userInfoReloadCoroutine != null) {
					StopCoroutine (this.userInfoReloadCoroutine);
				}
				if (!this.userData.isFull) {
					this.userInfoReloadCoroutine = StartCoroutine (UserInfoReload (this.userData.blockActionPointRestTime));
				}
			}
		}

		/// <summary>
		/// Absent keys keep their previous value; a present key is true only for 1, so 0 or 2 both
		/// give false.
		/// </summary>
		public void UpdateBattlePermission(IMessage message){
			var msgData = message.MessageData;
			if (msgData.ContainsKey ("has_start_permission"))
				_hasStartPermission = msgData ["has_start_permission"].ToInt () == 1;
			if (msgData.ContainsKey ("has_end_permission"))
				_hasEndPermission = msgData ["has_end_permission"].ToInt () == 1;
			if (msgData.ContainsKey ("enable_win"))
				_enableBattleWin = msgData ["enable_win"].ToInt () == 1;

			view.SetUpButtons ();
		}

		/// <summary>
		/// Map edits are ignored unless the mode allows editing; the view is redrawn after every
		/// accepted change.
		/// </summary>
		public void PopMapObject(int cellId){
			if (!this.sceneMode.IsMapEditable)
				return;
			this.mapData.PopObject (cellId);
			view.UpdateMapView ();
		}

		public void PutMapObject(GuildBattleMapObjectData objectData){
			if (!this.sceneMode.IsMapEditable)
				return;
			this.mapData.PutObject (objectData);
			view.UpdateMapView ();
		}

		/// <summary>
		/// Recomputes the edit counters from the current mapData, so they match the map after
		/// edits. A member without a placed object gets cell 0.
		/// </summary>
		public void BakeMapEditData(){

			//メンバー
			for (int i = 0; i < mapEditData.memberDatas.Count; i++) {
				var memberData = mapEditData.memberDatas[i];
				var objectData = mapData.GetObjectDataFromObjectId (memberData.playerId);
				if (objectData == null) {
					memberData.placedCellId = 0;
				} else {
					memberData.placedCellId = objectData.cellId;
				}
			}

			//壁カテゴリー
			for (int i = 0; i < mapEditData.wallCategoryLimitData.Count; i++) {
				var categoryData = mapEditData.wallCategoryLimitData [i];
				categoryData.placedAmount = mapData.GetPlacedWallCountByCategory (categoryData.category);
			}

			//壁
			for (int i = 0; i < mapEditData.wallEditDatas.Count; i++) {
				var wallEditData = mapEditData.wallEditDatas [i];
				wallEditData.placedAmount = mapData.GetPlacedObjectCountByObjectId (wallEditData.wallId, GuildBattleConst.ObjectType.Wall);
			}
		}

		public void ToSelectCloudMode(){
			this.view.ToSelectSkillTarget (GuildBattleConst.SelectArrowMode.CLOUD);
		}

		public void ToSelectStoneMode(){
			this.view.ToSelectSkillTarget (GuildBattleConst.SelectArrowMode.STONE);
		}

		public void UseRecoverAP(){
			StartCoroutine (SendSkillRecoverAP ());
		}

		/// <summary>
		/// The skill getters fall back to 0 or false until the skill list has been loaded.
		/// </summary>
		public int GetSupportSkillCost(GuildBattleConst.SupportSkillType skillType){
			if (this.supportSkillData == null)
				return 0;
			return this.supportSkillData.GetCost (skillType);
		}
		
		public int GetSupportSkillCount(GuildBattleConst.SupportSkillType skillType){
			if (this.supportSkillData == null)
				return 0;
			return supportSkillData.GetCount (skillType);
		}
		
		public int GetSupportSkillAvailable(GuildBattleConst.SupportSkillType skillType){
			if (this.supportSkillData == null)
				return 0;
			return supportSkillData.GetAvailable (skillType);
		}
		
		public bool GetSupportSkillEnable(GuildBattleConst.SupportSkillType skillType){
			if (this.supportSkillData == null)
				return false;
			return supportSkillData.GetEnable (skillType);
		}

		public void CloseBattleDetail(){
			view.CloseBattleDetail ();
		}

		public override void PressBackButton ()
		{
			// In-scene overlays take precedence; leaving the scene only happens when none is left.
			if(!ExecInSceneBackKeyAction()){
				base.PressBackButton ();
			}
		}
			
		/// <summary>
		/// Pops the newest entry even when its action is null, plays the cancel sound and reports
		/// that the key was consumed.
		/// </summary>
		bool ExecInSceneBackKeyAction(){
			if (this.inSceneBackKeyActions.Count > 0) {
				var action = this.inSceneBackKeyActions.Pop ();
				if( action != null ){
					action.Invoke ();
				}
				SoundPlayer.Instance.PlayButtonCancel();
				return true;

			}
			return false;
		}

		public void PushInSceneBackKeyAction(Action action){
			inSceneBackKeyActions.Push (action);
		}

		/// <summary>
		/// Stack.Pop throws when the stack is empty, so callers must pair this with an earlier
		/// push.
		/// </summary>
		public Action PopInSceneBackKeyAction(){
			return inSceneBackKeyActions.Pop ();
		}

		/// <summary>
		/// Waits until no fade, loading, in-scene overlay or scene-level back action is active,
		/// then reloads so the started battle is loaded.
		/// </summary>
		IEnumerator ReloadSceneForStartedEffectionProcess()
		{
			// フェード中、もしくはLoading中は待つ。
			while (LoadingManager.Instance.isFadeing 
				|| LoadingManager.Instance.IsShowLoading 
				|| inSceneBackKeyActions.Count > 0
				|| SceneManager.Instance.GetBackKeyActionCount () > 0 )
			{
				yield return null;
			}

			this.ReloadScene ();
		}

		/// <summary>
		/// Waits for the effect object, then until it is destroyed; Unity's overloaded equality
		/// treats a destroyed object as null. The scene reloads when the started battle differs
		/// from the displayed map's battle.
		/// </summary>
		IEnumerator CheckStartedEffectionProcess(GuildBattleStartedInfoData _startedInfo, bool _isWAitCloseFrondUI = false){
    		if( _startedInfo == null ){
    			yield break;
    		}

			if( _isWAitCloseFrondUI == true ){
				// フェード中、もしくはLoading中は待つ。
				while (LoadingManager.Instance.isFadeing 
					|| LoadingManager.Instance.IsShowLoading 
					|| inSceneBackKeyActions.Count > 0
					|| SceneManager.Instance.GetBackKeyActionCount () > 0 )
				{
					yield return null;
				}

			}

			GameObject startedEffection = null;
			bool startedEffectionLoaded = false;
			// The confirm request is sent only after the view's start effect finishes, inside the
			// popup callback.
			view.PresetGuildBattleStartEffect ();
			GuildBattleStartEffection.Show (view.transform,(_ef) => {
				PopupManager.Instance.AddImmediately (() => {
					inputBlocker.SetActive (true);
					view.PlayGuildBattleStartEffect (() => {
						inputBlocker.SetActive (false);
						var req = new PKGuildBattleStartedConfirm (_startedInfo.guildBattleId);
						req.Send ();
						_ef.Play (_startedInfo.ownGuildData, _startedInfo.rivalGuildData);
					});
					return _ef.gameObject;
				});
				startedEffection = _ef.gameObject;
				startedEffectionLoaded = true;
			});
			while (!startedEffectionLoaded) {
				yield return null;
			}
			while (startedEffection != null) {
				yield return null;
			}
			if (_startedInfo.guildBattleId != this.mapData.guildBattleId)
				ReloadScene ();
    	}

		IEnumerator CheckEndEffectionProcess(GuildBattleEndedInfoData _endedInfo,bool _isWAitCloseFrondUI = false ){
    		if( _endedInfo == null ){
    			yield break;
    		}

			if( _isWAitCloseFrondUI == true ){
				// フェード中、もしくはLoading中は待つ。
				while (LoadingManager.Instance.isFadeing 
					|| LoadingManager.Instance.IsShowLoading 
					|| inSceneBackKeyActions.Count > 0
					|| SceneManager.Instance.GetBackKeyActionCount () > 0 )
				{
					yield return null;
				}

			}

			{
				// The guild data is refreshed first, so the result effect shows the updated guild.
				var playerGuild = GameManager.GetGuild ();
				playerGuild.UpdateData ();
				while (playerGuild.waiting) {
					yield return null;
				}
			}

			// 順位が変わっている場合は順位の変動エフェクトを再生する
			GuildBattleRankChangeEffection rankChangeEffection = null;
    		// The rank effect is created only when the rank changed, and is handed to the result
    		// effect to play.
    		if( _endedInfo.beforeRank != _endedInfo.rank ){
				GuildBattleRankChangeEffection.Show (view.transform, (_efRank) => {
    				rankChangeEffection = _efRank;
					rankChangeEffection.Initialize (_endedInfo.rank);
    			} );

				while (rankChangeEffection == null) {
					yield return null;
				}
			}

			// 勝利演出、失敗演出を再生する
			GameObject endEffection = null;
			// WIN plays the victory effect; FAILED, RETIRE and TIMEOUT share the failed effect,
			// with a retire flag. Any other judge shows nothing and leaves endEffection null.
			switch (_endedInfo.judge)
			{
				case GuildBattleConst.Judge.WIN:
					bool vicrotyEffectionLoaded = false;
					GuildBattleVictoryEffection.Show(view.transform,(_ef) => {
						PopupManager.Instance.AddImmediately (() => {
							var req = new PKGuildBattleEndedConfirm (_endedInfo.guildBattleId);
							req.Send ();
							_ef.Play(GameManager.GetGuild().playerGuild
								, _endedInfo.changedRankPoint
								, _endedInfo.rankPoint
								, rankChangeEffection
							);
							endEffection = _ef.gameObject;
							return _ef.gameObject;
						});
						vicrotyEffectionLoaded = true;
					});
					while (!vicrotyEffectionLoaded) {
						yield return null;
					}
					break;
				case GuildBattleConst.Judge.FAILED:
				case GuildBattleConst.Judge.RETIRE:
				case GuildBattleConst.Judge.TIMEOUT:
					bool failedEffectionLoaded = false;
					GuildBattleFailedEffection.Show(view.transform,(_ef) => {
						PopupManager.Instance.AddImmediately (() => {
							var req = new PKGuildBattleEndedConfirm (_endedInfo.guildBattleId);
							req.Send ();
							_ef.Play(GameManager.GetGuild().playerGuild
								, _endedInfo.changedRankPoint
								, _endedInfo.rankPoint
								, _endedInfo.judge == GuildBattleConst.Judge.RETIRE
								, rankChangeEffection
							);
							return _ef.gameObject;
						});
						endEffection = _ef.gameObject;
						failedEffectionLoaded = true;
					});
					while (!failedEffectionLoaded) {
						yield return null;
					}
					break;
			}

			// Holds the coroutine until the result effect object is destroyed.
			while (endEffection != null) {
				yield return null;
			}

			// Unlike the start check, this reloads only when the ended battle is the one the map
			// shows.
			if (_endedInfo.guildBattleId == this.mapData.guildBattleId)
				ReloadScene ();
    	}

		#region IDisposable implementation

		public override void Dispose ()
		{
			base.Dispose ();
		}

		#endregion

		/// <summary>
		/// Unity calls this both on pause and on resume; during a battle either event reloads into
		/// the rival view so the state is fetched again.
		/// </summary>
		void OnApplicationPause( bool pause ){
			if (sceneMode != null && sceneMode.IsInProgressBattle) {
				ReloadSceneWithSceneParams (GuildBattleSceneMode.RIVAL_MAP_VIEW);
			}
		}
	}
}
