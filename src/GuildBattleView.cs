/*
 * Drives the guild battle scene's on-screen controls and routes taps on map cells. It reads scene
 * mode, battle state, permissions, timers and map data from the GuildBattleMain passed to
 * Initialize. From those it decides which headers, buttons, timers and map-frame label are
 * visible. Cell taps from the map view arrive in OnCellClick, which branches on scene mode and
 * either opens a popup from local map data or runs one of main's Send… coroutines on main and
 * reads the reply from that enumerator's Current. The one piece of state owned here is
 * selectArrowMode: while it is not NONE, navigation buttons stay hidden and taps during a battle
 * only pick support-skill targets. Initialize must run before the rest, because nearly every
 * method dereferences main.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.XPath;
using WebSocketSharp;
namespace Saga {
	/// <summary>
	/// Unity component whose serialized references are wired in the editor; most of them are
	/// dereferenced without a null check, so an unassigned one fails at first use.
	/// </summary>
	public class GuildBattleView : MonoBehaviour
	{
		/// <summary>
		/// Can be assigned in the editor, but Initialize always overwrites it with the caller's
		/// instance.
		/// </summary>
		[SerializeField]
		private GuildBattleMain						main;
		
		[SerializeField]
		private GuildBattleMapView					map;
		
		[SerializeField]
		private GuildFlag							guildFlag;
		
		[SerializeField]
		private GuildBattleBattleDetailView			battleDetailView;
		
		[SerializeField]
		private PartyFormation2						partyFormation;
		
		[SerializeField]
		private GameObject							attackViewHeader;
		
		[SerializeField]
		private GameObject							ownMapButtons;
		
		[SerializeField]
		private GameObject							rivalMapButtons;
		
		[SerializeField]
		private GuildBattleUserInfoView 			userInfoView;
		
		[SerializeField]
		private GuildBattleProgressView				progressView;
		
		[SerializeField]
		private GuildBattleAttackActivityView		attackActivityView;
		
		[SerializeField]
		private GameObject							mapEditButton;
		
		[SerializeField]
		private GuildBattleCountDownTimerView		toAttackMapButton;
		
		[SerializeField]
		private GuildBattleCountDownTimerView		startBattleButton;
		
		[SerializeField]
		private ButtonGraphicSwap					startBattleButtonSwap;
		
		[SerializeField]
		private GameObject							toOwnViewMapButton;
		
		[SerializeField]
		private GuildBattleCountDownTimerView		mapEditCommitButton;
		
		[SerializeField]
		private GameObject							editableMapButtons;
		
		[SerializeField]
		private Button								battleWinButton;
		
		[SerializeField]
		private Button								giveUpButton;

		[SerializeField]
		private GameObject							activityNoticeIcon;

		[SerializeField]
		private GameObject							replayUI;

		[SerializeField]
		private GlobalPlayerHeader					globalPlayerHeader;

		[SerializeField]
		private GameObject							mapFrameRoot;

		[SerializeField]
		private StyledText							mapFrameText;

		[SerializeField]
		private GuildBattleMapEditInfoView			editInfoView;

		[SerializeField]
		private I18nText							startBattleButtonText;

		/// <summary>
		/// Written only by ToSelectSkillTarget and DisableSelectSkillTarget. SetUpButtons,
		/// SetUpMapFrame and OnCellClick all read it, so changing it must be followed by
		/// SetUpButtons, as both writers do.
		/// </summary>
		private GuildBattleConst.SelectArrowMode	selectArrowMode;

		//==========================================================
		// 描画デバッグ用
		//==========================================================
		[SerializeField]
		private GameObject debugUI;
		//==========================================================
		// 描画デバッグ用
		//==========================================================

		//MonoBehavior
		// Use this for initialization
		private void Awake() {
			// Starts hidden. EnableAvitivityNoticeIcon turns it on and OnClickGetActivity turns it
			// off again.
			activityNoticeIcon.SetActive(false);

			//==========================================================
			// 描画デバッグ用
			//==========================================================
			debugUI.SetActive( false );
			//==========================================================
			// 描画デバッグ用
			//==========================================================
		}
		
		//
		public Coroutine Initialize(GuildBattleMain main)
		{
			// main is stored before the coroutine starts because InitializeProcess reads it on its
			// first step. The returned Coroutine lets the caller yield until the map is built.
			this.main = main;
			this.partyFormation.Initialize();
			
			return this.StartCoroutine(this.InitializeProcess());
		}

		private IEnumerator InitializeProcess()
		{
			// The map must finish building before its scroll position can be restored. OnCellClick
			// is handed over here, so every cell tap comes back through this class.
			yield return this.map.Initialize(this.main.mapData, this.OnCellClick);
			// Keyed by battle id and scene mode, matching the SaveMapScrollPosition calls made
			// before leaving the map in OnClickBattleStart, OnClickGotoViewOwnMap and
			// OnClickReloadScene.
			this.map.RestoreMapScrollPosition(main.mapData.guildBattleId, main.sceneMode);
			this.guildFlag.Initialize(main.mapGuildData);
			this.userInfoView.SetData(this.main.userData);
			this.userInfoView.SetSupportSkillAction(() => {
				GuildBattleSupportSkillPopup.Show(transform, this.main);
			});
			
			// Visibility is applied before the timer handlers below are attached. The handlers
			// only refresh state later, when their timers run their actions.
			this.SetUpButtons();
			
			// When the edit-commit timer runs its action, the user is told the edit time is over
			// and sent back to the read-only view of their own map once the box closes.
			mapEditCommitButton.onAction += () => {
				MessageBox.Show(I18n.Instance.t("guild_battle_message_edit_map_time_up", string.Empty), null, (_,__) => {
					this.main.GotoViewOwnMap(false);
				});
			};
			
			startBattleButton.finishWithNoText = true;
			// Recomputes the same condition SetUpButtons uses, so the start button graphic can
			// change when the wait timer ends without a full refresh.
			startBattleButton.onAction += () => {
				this.startBattleButtonSwap.active = this.main.hasStartPermission && this.main.isFinishBattleStartWait;
			};
			
			this.toAttackMapButton.finishWithNoText = false;
			// When this countdown runs its action, the whole button layout is rebuilt from main's
			// current state.
			this.toAttackMapButton.onAction += () => {
				this.SetUpButtons();
			};

			editInfoView.SetData( main.mapData );
		}

		/// <summary>
		/// Derives all visibility from main and selectArrowMode, so calling it repeatedly is
		/// harmless. Order matters: base flags first, then one mode branch, then timers, then the
		/// skill-target override, then the label, then the map frame. Each later step can overwrite
		/// what an earlier one set.
		/// </summary>
		public void SetUpButtons() {
			GuildBattleSceneMode	mode		= main.sceneMode;
			GuildBattleConst.BattleState	battleState	= main.battleState;
			attackViewHeader.SetActive( mode.IsInProgressBattle );
			
			rivalMapButtons.SetActive( mode.IsInProgressBattle );
			
			progressView.gameObject.SetActive( mode.IsInProgressBattle );
			
			// Shown only when IsEditMap is true and IsMapEditable is false. When the map is
			// editable, editableMapButtons and the commit timer take its place.
			ownMapButtons.SetActive( mode.IsEditMap && !mode.IsMapEditable );
			
			mapEditCommitButton.gameObject.SetActive( mode.IsMapEditable );

			startBattleButtonSwap.active = main.hasStartPermission && main.isFinishBattleStartWait;

			// Both end buttons appear together under end permission, and exactly one is clickable.
			// When enableBattleWin is true, win is enabled and give-up is disabled, and the
			// reverse when it is false.
			giveUpButton.gameObject.SetActive( main.hasEndPermission );
			giveUpButton.interactable = !main.enableBattleWin;
			battleWinButton.gameObject.SetActive( main.hasEndPermission );
			battleWinButton.interactable = main.enableBattleWin;

			editableMapButtons.SetActive( mode.IsMapEditable );

			replayUI.SetActive( mode.IsReplay );

			// The first two branches differ only in battle state. Example: IsEditMap true,
			// IsMapEditable false, state Open shows the to-attack-map countdown and hides the
			// start button; any other state does the opposite.
			if ( mode.IsEditMap && !mode.IsMapEditable && battleState == GuildBattleConst.BattleState.Open ) {
				toAttackMapButton.gameObject.SetActive( true );
				startBattleButton.gameObject.SetActive( false );
				
				mapEditButton.SetActive( main.hasEditMapPermission );
				toOwnViewMapButton.SetActive( false );

				globalPlayerHeader.gameObject.SetActive( true );
			}
			else if ( mode.IsEditMap && !mode.IsMapEditable && battleState != GuildBattleConst.BattleState.Open ) {
				toAttackMapButton.gameObject.SetActive( false );
				startBattleButton.gameObject.SetActive( true );
				
				mapEditButton.SetActive( main.hasEditMapPermission );
				toOwnViewMapButton.SetActive( false );

				globalPlayerHeader.gameObject.SetActive( true );
			}

			else if ( mode.IsAttackMap && mode.IsInProgressBattle ) {
				toAttackMapButton.gameObject.SetActive( false );
				startBattleButton.gameObject.SetActive( false );
				
				mapEditButton.SetActive( false );
				toOwnViewMapButton.SetActive( true );

				globalPlayerHeader.gameObject.SetActive( false );
			}

			else if ( mode.IsScout ) {
				toAttackMapButton.gameObject.SetActive( false );
				startBattleButton.gameObject.SetActive( true );
				
				mapEditButton.SetActive( false );
				toOwnViewMapButton.SetActive( false );

				globalPlayerHeader.gameObject.SetActive( true );
			}

			else if ( mode.IsReplay ) {
				toAttackMapButton.gameObject.SetActive( false );
				startBattleButton.gameObject.SetActive( false );
				
				mapEditButton.SetActive( false );
				toOwnViewMapButton.SetActive( false );

				globalPlayerHeader.gameObject.SetActive( false );
			}
			
			else {
				toAttackMapButton.gameObject.SetActive( false );
				startBattleButton.gameObject.SetActive( false );

				mapEditButton.SetActive( false );
				toOwnViewMapButton.SetActive( false );

				globalPlayerHeader.gameObject.SetActive( true );
			}
			
			// Both countdowns get their target times even when hidden, so they are current when a
			// later call shows them.
			this.startBattleButton.SetTime(this.main.battleStartWaitingTime);
			this.toAttackMapButton.SetTime(this.main.battleEndTime);

			// Applied after the mode branch so it always wins while a skill target is being
			// chosen. globalPlayerHeader, replayUI, progressView and editableMapButtons are left
			// as the branch set them.
			if ( selectArrowMode != GuildBattleConst.SelectArrowMode.NONE ) {
				attackViewHeader.SetActive( false );
				rivalMapButtons.SetActive( false );
				ownMapButtons.SetActive( false );
				toAttackMapButton.gameObject.SetActive( false );
				startBattleButton.gameObject.SetActive( false );
				mapEditButton.SetActive( false );
				toOwnViewMapButton.SetActive( false );
			}

			// The label is only touched when the button is actually visible. With start permission
			// it reads as the outbreak action; without it, it reads as a move to the rival map.
			if ( startBattleButtonText.gameObject.activeInHierarchy ) {
				if ( main.hasStartPermission ) {
					startBattleButtonText.SetText( "guild_battle_outbreak" );
				}
				else {
					startBattleButtonText.SetText( "guild_battle_to_rival_map" );
				}
			}

			// Runs last so it sees the selectArrowMode already in force.
			SetUpMapFrame();
		}

		/// <summary>
		/// Checks run in a fixed priority: editable map, scout, cloud target, stone target, any
		/// non-attack map, else no frame. Example: scouting while in CLOUD mode shows the scout
		/// label, because scout is checked first.
		/// </summary>
		private void SetUpMapFrame() {
			GuildBattleSceneMode	mode		= main.sceneMode;
			
			if ( mode.IsMapEditable ) {
				mapFrameRoot.SetActive( true );
				mapFrameText.text = I18n.Instance.t( "guild_battle_map_frame_editable" );
			}
			else if ( mode.IsScout ) {
				mapFrameRoot.SetActive( true );
				mapFrameText.text = I18n.Instance.t( "guild_battle_map_frame_scout" );
			}
			else if ( selectArrowMode == GuildBattleConst.SelectArrowMode.CLOUD ) {
				mapFrameRoot.SetActive( true );
				mapFrameText.text = I18n.Instance.t( "guild_battle_map_frame_cloud_select" );
			}
			else if ( selectArrowMode == GuildBattleConst.SelectArrowMode.STONE ) {
				mapFrameRoot.SetActive( true );
				mapFrameText.text = I18n.Instance.t( "guild_battle_map_frame_stone_select" );
			}
			else if ( !mode.IsAttackMap ) {
				mapFrameRoot.SetActive( true );
				mapFrameText.text = I18n.Instance.t( "guild_battle_own_map" );
			}
			else {
				mapFrameRoot.SetActive( false );
			}
		}
		
		
		public void OnClickEditDefenseParty()
		{
			SoundPlayer.Instance.PlayButtonOK();
			// Scene data is stored before Open so the party screen opens in defense-party mode.
			// The close callback only hides the loading indicator.
			SceneManager.Instance.StoreSceneData(SceneManager.SceneId.PARTY, new Dictionary<string, object> { { "type", PartyFormation2.SideType.DEFENSEGUILDBATTLE } });

			this.partyFormation.Open(() =>
			{
				LoadingManager.Instance.HideLoading();
			}, null, false, 0);
		}
		
		public void OnClickRewardButton() {
			SoundPlayer.Instance.PlayButtonOK();
			GuildBattleRewardInformationPopup.Show(transform);
		}
		
		public void OnClickHelpButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			InformationPopup popup = InformationPopup.Show(980f, 660f);
			popup.LoadRequestHelp("guild_battle");
		}
		
		/// <summary>
		/// Always asks for confirmation before sending the map. When CheckEmptyRoute returns false,
		/// a second warning line is appended to the question.
		/// </summary>
		public void OnClickMapEditCommitButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			
			var	message	= I18n.Instance.t("guild_battle_message_map_edit_confirm");
			if ( !main.mapData.CheckEmptyRoute() ) {
				message	+= "\n";
				message	+= I18n.Instance.t("guild_battle_message_map_edit_no_place");
			}
			
			MessagePopup.Show(this.transform, message, (result) => {
				if(result == MessageBoxConst.MsgBoxResult.OK) {
					// Runs on main rather than this view, like the other server requests started
					// from popups here.
					main.StartCoroutine( main.SendGuildBattleSetOwnMap() );
				}
			});
		}

		public void OnClickMapEditRecommendButton() {
			SoundPlayer.Instance.PlayButtonOK();
			var	msg		= I18n.Instance.t("guild_battle_message_map_edit_recommend_confirm");

			MessagePopup.Show(transform, msg, (result) => {
				if(result == MessageBoxConst.MsgBoxResult.OK) {
					main.StartCoroutine( main.GetRecommendMap() );
				}
			});
		}



		/// <summary>
		/// Clears every placed object locally after confirmation and then redraws. No request is
		/// sent here; the change only reaches the server through the commit button.
		/// </summary>
		public void OnClickMapEditAllPop() {
			SoundPlayer.Instance.PlayButtonOK();
			var	msg		= I18n.Instance.t("guild_battle_message_map_edit_all_pop_confirm");

			MessagePopup.Show(transform, msg, (result) => {
				if(result == MessageBoxConst.MsgBoxResult.OK) {
					main.mapData.PopAllObjects();
					UpdateMapView();
				}
			});
		}

		
		void OnDestroy() {
		}


		/// <summary>
		/// Branch order matters: an in-progress battle is checked first, then scout, map editing
		/// and replay. Anything else falls to the read-only view at the end.
		/// </summary>
		public void OnCellClick(int cellId) {
			var	cellData	= main.mapData.GetCellData(cellId);
			
			if ( main.sceneMode.IsInProgressBattle ) {
				// In target-selection mode only CLOUD or STONE taps on cells flagged with 1 do
				// anything. Every other tap, including normal battle taps, is ignored until the
				// mode is cleared.
				if ( selectArrowMode != GuildBattleConst.SelectArrowMode.NONE ) {
					if ( selectArrowMode == GuildBattleConst.SelectArrowMode.CLOUD && cellData.state.enableOpenCloud == 1 ) {
						// The popup is parented under the object named UIRoot, not this view. This
						// local also hides the component's transform for the rest of the block.
						var	transform	= GameObject.Find( "UIRoot" ).transform;
						var	currentPt	= main.userData.skillPoint;
						var	usedPt		= main.GetSupportSkillCost( GuildBattleConst.SupportSkillType.OPEN_CLOUD );
						var	message		= I18n.Instance.t( "guild_battle_message_confirm_support_skill_01" );
						message	+= "\n";
						message	+= GuildBattleUtility.GetCellNameText( cellId );
						
						// Shows the skill cost against current skill points. The request is
						// started only from the confirm callback, so cancelling sends nothing.
						ConfirmUseResourcePopup.ShowSkillPoint( usedPt, message, currentPt, transform, () => {
							main.StartCoroutine( main.SendGuildBattleOpenCloud( cellId ) );
						} );
					}
					else if ( selectArrowMode == GuildBattleConst.SelectArrowMode.STONE && cellData.state.enableThrowStone == 1 ) {
						var	transform	= GameObject.Find( "UIRoot" ).transform;
						var	currentPt	= main.userData.skillPoint;
						var	usedPt		= main.GetSupportSkillCost( GuildBattleConst.SupportSkillType.THROW_STONE );
						var	message		= I18n.Instance.t( "guild_battle_message_confirm_support_skill_04" );
						message	+= "\n";
						message	+= GuildBattleUtility.GetCellNameText( cellId );
						
						ConfirmUseResourcePopup.ShowSkillPoint( usedPt, message, currentPt, transform, () => {
							main.StartCoroutine( main.SendGuildBattleThrowStone( cellId ) );
						} );
					}
				}
				else {
					// Outside target selection, only cells in these four states react, and only
					// for Player, King or Wall objects. Each fetches details from the server
					// before opening a view.
					if ( cellData.state.state == GuildBattleConst.CellState.EnableBattle ||
						 cellData.state.state == GuildBattleConst.CellState.DisableBattle ||
						 cellData.state.state == GuildBattleConst.CellState.InBattle ||
						 cellData.state.state == GuildBattleConst.CellState.Defeat ) {
						switch(cellData.state.objectType)
						{
							case GuildBattleConst.ObjectType.Player:
								SoundPlayer.Instance.PlayButtonOK();
								StartCoroutine(OnClickGetGuildBattleBattleDetailProcess(cellData));
								break;
							
							case GuildBattleConst.ObjectType.King:
								SoundPlayer.Instance.PlayButtonOK();
								StartCoroutine(OnClickGetGuildBattleKingDetailProcess(cellData));
								break;
							
							case GuildBattleConst.ObjectType.Wall:
								SoundPlayer.Instance.PlayButtonOK();
								StartCoroutine( OnClickGetGuildBattleWallDetailProcess( cellData ) );
								break;
						}
					}
				}
			}
			else if ( main.sceneMode.IsScout ) {
				// Unlike the battle branch, InBattle cells are excluded here, and popups are built
				// from local map data without a request.
				if ( cellData.state.state == GuildBattleConst.CellState.EnableBattle ||
					 cellData.state.state == GuildBattleConst.CellState.DisableBattle ||
					 cellData.state.state == GuildBattleConst.CellState.Defeat ) {
					switch(cellData.state.objectType)
					{
						case GuildBattleConst.ObjectType.Player:
							SoundPlayer.Instance.PlayButtonOK();
							var	playerData		= main.mapData.GetObjectDataFromCellId( cellId ).player;
							OtherPlayerPartyInformationPopup.ShowGuildBattleParty(transform, playerData.GetOtherPlayer(), playerData.role, false);
							break;
						
						case GuildBattleConst.ObjectType.King:
							SoundPlayer.Instance.PlayButtonOK();
							var	kingData		= main.mapData.GetObjectDataFromCellId( cellId ).king;
							// A fresh Enemy is created only to show the king's information by id.
							var	e				= new Enemy();
							e.ShowKingInformation( kingData.kingId );
							break;
						
						case GuildBattleConst.ObjectType.Wall:
							SoundPlayer.Instance.PlayButtonOK();
							GuildBattleWallDetailPopup.Show( transform, main.mapData.GetObjectDataFromCellId( cellId ) );
							break;
					}
				}
			}
			else if ( main.sceneMode.IsMapEditable ) {
				// Only Object cells react while editing. An objectId of 0 means the cell is empty;
				// BakeMapEditData is called on main before the placement popup opens.
				if ( cellData.master.cellType == GuildBattleConst.CellType.Object ) {
					if ( cellData.state.objectId == 0 ) {
						SoundPlayer.Instance.PlayButtonOK();
						
						this.main.BakeMapEditData();
						GuildBattleMapEditPopup.Show( transform, main, cellId );
					}
					else if ( cellData.state.objectId != 0 ) {
						// Occupied Player and Wall cells offer removal through main.PopMapObject.
						// King cells have no case here, so tapping one while editing does nothing.
						switch(cellData.state.objectType)
						{
							case GuildBattleConst.ObjectType.Player:
								SoundPlayer.Instance.PlayButtonOK();
								var	playerData		= main.mapData.GetObjectDataFromCellId( cellId ).player;
								OtherPlayerPartyInformationPopup.ShowGuildBattleParty(transform, playerData.GetOtherPlayer(), playerData.role, true, I18n.Instance.t("guild_battle_remove_player"), () => {
									main.PopMapObject( cellId );
								});
								break;
							
							case GuildBattleConst.ObjectType.Wall:
								SoundPlayer.Instance.PlayButtonOK();
								GuildBattleWallDetailPopup.Show( transform, main.mapData.GetObjectDataFromCellId( cellId ), () => { main.PopMapObject( cellId ); } );
								break;
						}
					}
				}
			}
			else if ( main.sceneMode.IsReplay ) {
				// In replay, any Player, Wall or King cell shows the activities the replay player
				// holds for that cell at its current point.
				switch( cellData.state.objectType ) {
					case GuildBattleConst.ObjectType.Player:
					case GuildBattleConst.ObjectType.Wall:
					case GuildBattleConst.ObjectType.King:
						SoundPlayer.Instance.PlayButtonOK();
						GuildBattleActivityPopup.Show( transform, main.replayPlayer.GetCurrentCellActivities( cellId ) );
						break;
				}
			}
			else {
				// Fallback for the remaining modes: same popups as scout but with no cell-state
				// filter. The King case plays no button sound.
				switch(cellData.state.objectType)
				{
					case GuildBattleConst.ObjectType.Player:
						SoundPlayer.Instance.PlayButtonOK();
						var	playerData		= main.mapData.GetObjectDataFromCellId( cellId ).player;
						OtherPlayerPartyInformationPopup.ShowGuildBattleParty(transform, playerData.GetOtherPlayer(), playerData.role, true);
						break;
					
					case GuildBattleConst.ObjectType.King:
						var	kingData		= main.mapData.GetObjectDataFromCellId( cellId ).king;
						var	e				= new Enemy();
						e.ShowKingInformation( kingData.kingId );
						break;
					
					case GuildBattleConst.ObjectType.Wall:
						SoundPlayer.Instance.PlayButtonOK();
						GuildBattleWallDetailPopup.Show( transform, main.mapData.GetObjectDataFromCellId( cellId ) );
						break;
				}
			}
		}
		
		
		
		
		//対人戦マス、ボスマス
		private IEnumerator OnClickGetGuildBattleBattleDetailProcess(GuildBattleMapCellData cell)
		{
			var	guildBattleBattleDetail	= this.main.SendGuildBattleBattleDetail(cell.master.cellId);
			yield return this.main.StartCoroutine(guildBattleBattleDetail);
			
			var	data	= ((PKGuildBattleBattleDetail)guildBattleBattleDetail.Current).guildBattleBattleDetailData;
			this.OpenBattleDetail(cell, data);
		}
		
		/// <summary>
		/// Same pattern as the player fetch; the king reply also carries battle-detail data and
		/// opens the same detail view.
		/// </summary>
		private IEnumerator OnClickGetGuildBattleKingDetailProcess(GuildBattleMapCellData cell)
		{
			var	guildBattleKingDetail	= this.main.SendGuildBattleKingDetail(cell.master.cellId);
			yield return this.main.StartCoroutine(guildBattleKingDetail);
			
			var	data	= ((PKGuildBattleKingDetail)guildBattleKingDetail.Current).guildBattleBattleDetailData;
			this.OpenBattleDetail(cell, data);
		}

		/// <summary>
		/// The first callback tries to start a battle on this cell and the second loads the cell's
		/// attack history. A back-key action is pushed to hide the view; CloseBattleDetail hides it
		/// and pops an action.
		/// </summary>
		private void OpenBattleDetail(GuildBattleMapCellData _cell, GuildBattleBattleDetailData _guildBattleBattleDetailData) {
			this.battleDetailView.gameObject.SetActive(true);
			this.battleDetailView.SetupDetail(_cell, _guildBattleBattleDetailData, () => {
				this.OnClickBattleStart(_cell, _guildBattleBattleDetailData);
			},
			() => {
				OnClickGetCellActivity( _cell.master.cellId );
			});
			main.PushInSceneBackKeyAction( () => {
				battleDetailView.gameObject.SetActive( false );
			});
		}
		
		public void CloseBattleDetail() {
			this.battleDetailView.gameObject.SetActive(false);
			main.PopInSceneBackKeyAction();
		}
		
		/// <summary>
		/// Checks run in order: cell not attackable, cell already in battle, then not enough action
		/// points. Example: activeBlockCount 2 with spendActionPoint 3 opens the how-to-get popup,
		/// whose support-skill shortcut closes the detail view first.
		/// </summary>
		private void OnClickBattleStart(GuildBattleMapCellData _cellData, GuildBattleBattleDetailData _battleData)
		{
			if(_cellData.state.state == GuildBattleConst.CellState.DisableBattle) {
				SoundPlayer.Instance.PlayButtonCancel();
				MessagePopup.Show(this.transform, I18n.Instance.t("guild_battle_message_no_attackable"));
				return;
			}
			else if(_cellData.state.state == GuildBattleConst.CellState.InBattle) {
				SoundPlayer.Instance.PlayButtonCancel();
				MessagePopup.Show(this.transform, 8021);
				return;
			}
			else if(this.main.userData.activeBlockCount < _battleData.spendActionPoint) {
				SoundPlayer.Instance.PlayButtonCancel();
				var	helpPopup	= GuildBattleHowToGetPopup.Show(this.transform, GuildBattleHowToGetPopup.Type.NOT_ENOUGH_AP);
				helpPopup.SetSupportSkillAction(() => {
					CloseBattleDetail();
					GuildBattleSupportSkillPopup.Show(this.transform, this.main);
				});
				return;
			}
			
			// Saved before leaving for party formation so InitializeProcess can restore the same
			// scroll on return.
			map.SaveMapScrollPosition(main.mapData.guildBattleId, main.sceneMode);
			
			SoundPlayer.Instance.PlayButtonOK();
			
			// Every entry is stored before Open so the party screen can pick its target and
			// excluded characters. Closing the party screen shows the detail view again, which is
			// hidden right after Open.
			var dict = new Dictionary<string,object>();
			dict["type"] = PartyFormation2.SideType.GUILDBATTLE;
			dict["guildBattleMain"] = this.main;
			dict["targetCell"] = _cellData;
			dict["battleDetailData"] = _battleData;
			dict["used_character_ids"] = _battleData.usedCharacterIds;
			SceneManager.Instance.StoreSceneData(SceneManager.SceneId.PARTY, dict);
			this.partyFormation.Open(() => {this.battleDetailView.gameObject.SetActive(true);}, null, false, 0);
			
			this.battleDetailView.gameObject.SetActive(false);
		}

		private IEnumerator OnClickGetGuildBattleWallDetailProcess(GuildBattleMapCellData _cellData) {
			var	sendGuildBattleWallDetail	= this.main.SendGuildBattleWallDetail(_cellData.master.cellId);
			yield return this.main.StartCoroutine(sendGuildBattleWallDetail);
			
			var	guildBattleWallDetailData	= ((PKGuildBattleWallDetail)sendGuildBattleWallDetail.Current).guildBattleWallDetailData;
			// The attack callback passes the chosen character to OnClickAttackWallProcess on main.
			// The second callback loads this cell's attack history.
			GuildBattleAttackWallDetailPopup.Show( transform, guildBattleWallDetailData, main, _cellData,
				(character) => this.main.StartCoroutine( this.OnClickAttackWallProcess( _cellData, character ) ),
				() => OnClickGetCellActivity( _cellData.master.cellId )
			 );
		}

		private IEnumerator OnClickAttackWallProcess(GuildBattleMapCellData _cellData, Character character) {
			// The id is kept separately because _cellData is replaced with a fresh lookup later in
			// this method.
			var	cellId						= _cellData.master.cellId;
			var	sendGuildBattleAttackWall	= main.SendGuildBattleAttackWall( _cellData.master.cellId, character.characterId );
			yield return main.StartCoroutine( sendGuildBattleAttackWall );

			var	guildBattleAttackWallData	= ( (PKGuildBattleAttackWall) ( sendGuildBattleAttackWall.Current ) ).guildBattleAttackWallData;

			// カットイン
			GuildBattleAttackWallCutinEffection	effection	= null;
			// Show hands back the effect through a callback, possibly on a later frame, so the
			// loop polls once per frame until it is assigned.
			GuildBattleAttackWallCutinEffection.Show( transform, (_ef) => effection = _ef );
			while ( effection == null ) {
				yield return null;
			}
			effection.Play( character );

			// カットイン終了待ち
			while ( !effection.isAnimationEnd ) {
				yield return null;
			}

			// フキダシ背景のみ表示
			effection.SetBackgroundOnly();
			
			// 文字列演出
			main.UpdateMapData( guildBattleAttackWallData.mapUpdateInfoData );
			UpdateMapView();
			_cellData	= main.mapData.GetCellData( cellId );
			yield return map.PlayAttackWallEffect( _cellData, _cellData.state.state == GuildBattleConst.CellState.Defeat );
			
			// フキダシ閉じる
			effection.ForceClose();
			effection	= null;

			// 攻撃結果ウィンドウ
			var	mapObject	= main.mapData.GetObjectDataFromCellId( cellId );
			GuildBattleAttackWallResultView.Show( transform, _cellData, mapObject, guildBattleAttackWallData );
		}

		private void OnClickGetCellActivity(int _cellId) {
			SoundPlayer.Instance.PlayButtonOK();
			this.StartCoroutine(this.OnClickGetCellActivityProcess(_cellId));
		}

		private IEnumerator OnClickGetCellActivityProcess(int _cellId) {
			var	SendGetAttackHistory	= this.main.SendGetAttackHistory(_cellId);
			yield return this.main.StartCoroutine(SendGetAttackHistory);
			var guildBattleAttackHistoryDetailData = ((PKGuildBattleAttackHistory)SendGetAttackHistory.Current).guildBattleHistoryDetail;
			// The activity popup opens only when the reply holds history data; with null, the tap
			// ends silently.
			if (guildBattleAttackHistoryDetailData != null) {
				GuildBattleActivityPopup.Show(this.transform, guildBattleAttackHistoryDetailData);
			}
		}
		
		public void OnClickGetActivity() {
			SoundPlayer.Instance.PlayButtonOK();
			// The notice icon is cleared as soon as the button is tapped, before the request
			// completes.
			activityNoticeIcon.SetActive(false);
			this.StartCoroutine(this.OnClickGetActivityProcess());
		}

		private IEnumerator OnClickGetActivityProcess() {
			var	SendGetActivity	= this.main.SendGetActivity();
			yield return this.main.StartCoroutine(SendGetActivity);
			var guildBattleGetActivityData = ((PKGuildBattleGetActivity)SendGetActivity.Current).guildBattleHistoryDetail;
			if (guildBattleGetActivityData != null) {
				GuildBattleHistoryDetailPopup.Show(this.transform, guildBattleGetActivityData);
			}
		}
		
		
		//ギルドボタンクリック
		public void OnClickGetGuildList()
		{
			// Rejects without start permission, then while the start wait has not finished. When
			// scouting it confirms and starts a battle against the guild whose map is shown;
			// otherwise it opens the guild list. The OK sound plays only when both checks pass.
			if (!main.hasStartPermission) {
				SoundPlayer.Instance.PlayButtonCancel();
				MessagePopup.Show(this.transform, I18n.Instance.t("guild_battle_message_battle_start_no_permission"));
				return;
			}

			if (!main.isFinishBattleStartWait) {
				SoundPlayer.Instance.PlayButtonCancel();
				MessagePopup.Show(this.transform, I18n.Instance.t("guild_battle_message_battle_start_waiting"));
				return;
			}

			if ( main.sceneMode.IsScout ) {
				MessagePopup.Show(this.transform, I18n.Instance.t("guild_battle_message_battle_start_confirm"), (result) => {
					if (result == MessageBoxConst.MsgBoxResult.OK) {
						main.StartCoroutine( main.SendBattleStart( main.mapGuildData.guildId ) );
					}
				});
			}
			else {
				GetGuildList();
			}

			SoundPlayer.Instance.PlayButtonOK();
		}

		public void GetGuildList() {
			this.StartCoroutine(this.OnClickGetGuildListProcess());
		}
		
		private IEnumerator OnClickGetGuildListProcess()
		{
			// The reply's guild list is passed with main to the popup, which takes over from
			// there.
			var	SendGetGuildList	= this.main.SendGetGuildList();
			yield return this.main.StartCoroutine(SendGetGuildList);
			List<GuildData>	guilds	= ((PKGuildBattleGetGuildList)SendGetGuildList.Current).Guilds;
			GuildBattleGuildListPopup.Show( transform, guilds, main );
		}
		
		//ギルドバトル履歴ボタンクリック
		public void OnClickGetGuildBattleHistory()
		{
			this.StartCoroutine(this.OnClickGetGuildBattleHistoryProcess());
			SoundPlayer.Instance.PlayButtonOK();
		}
		
		private IEnumerator OnClickGetGuildBattleHistoryProcess()
		{
			// Unlike the other fetches, the result is read from main.guildBattleHistory after the
			// request rather than from the enumerator's Current.
			yield return this.main.StartCoroutine(this.main.SendGuildBattleHistory());
			GuildBattleHistoryPopup.Show( transform, main.guildBattleHistory, main );
		}
		
		public void OnClickGetCurrentGuildBattleHistoryDetail()
		{
			if(!this.main.sceneMode.IsAttackMap || !this.main.sceneMode.IsInProgressBattle) {
				return;
			}
			SoundPlayer.Instance.PlayButtonOK();
		}
		
		
		
		public void OnClickGiveUp()
		{
			SoundPlayer.Instance.PlayButtonOK();
			
			var message = string.Empty;
			// Only the confirmation wording depends on completion. Example: a completeRate of 99
			// shows the not-fully-complete warning, 100 shows the plain one; OK sends the request
			// either way.
			if (main.mapData.completeRate < 100) {
				message	= I18n.Instance.t("guild_battle_message_confirm_give_up_no_full_complete");
			}
			else {
				message	= I18n.Instance.t("guild_battle_message_confirm_give_up");
			}
			
			MessagePopup.Show(this.transform, message, (result) => {
				if(result == MessageBoxConst.MsgBoxResult.OK) {
					this.main.StartCoroutine(this.main.SendGiveUp());
				}
			});
		}
		
		public void OnClickWin() {
			SoundPlayer.Instance.PlayButtonOK();
			
			var message = string.Empty;
			// Same completion rule as give-up: below 100 the warning text is used. OK sends the
			// win request.
			if (main.mapData.completeRate < 100) {
				message	= I18n.Instance.t("guild_battle_message_confirm_win_no_full_complete");
			}
			else {
				message	= I18n.Instance.t("guild_battle_message_confirm_win");
			}
			
			MessagePopup.Show(this.transform, message, (result) => {
				if(result == MessageBoxConst.MsgBoxResult.OK) {
					this.main.StartCoroutine(this.main.SendWin());
				}
			});
		}
		
		public void OnSupportSkillButton() {
			SoundPlayer.Instance.PlayButtonOK();
			GuildBattleSupportSkillPopup.Show(this.transform, this.main);
		}
		
		/// <summary>
		/// The field must be set before SetUpButtons, which reads it. The map arrows and cells are
		/// then redrawn, and a back-key action is pushed that cancels selection through
		/// DisableSelectSkillTarget.
		/// </summary>
		public void ToSelectSkillTarget(GuildBattleConst.SelectArrowMode mode) {
			this.selectArrowMode = mode;
			SetUpButtons();
			map.SetAllCellSelectableArrow(mode);
			UpdateMapView();
			main.PushInSceneBackKeyAction( () => {
				DisableSelectSkillTarget();
			});
		}
		
		/// <summary>
		/// Resets to NONE and rebuilds buttons, arrows and cells, so cell taps and the map frame
		/// return to their normal behaviour.
		/// </summary>
		public void DisableSelectSkillTarget() {
			this.selectArrowMode = GuildBattleConst.SelectArrowMode.NONE;
			SetUpButtons();
			map.SetAllCellSelectableArrow(GuildBattleConst.SelectArrowMode.NONE);
			UpdateMapView();
		}
		
		// セル全体を更新
		public void UpdateMapView()
		{
			// Redraws all cells and progress, and refreshes the edit info from the same map data.
			this.map.UpdateAllCellView(this.main.mapData);
			UpdateProgressView();
			editInfoView.SetData( main.mapData );
		}

		/// <summary>
		/// Same as UpdateMapView but uses the map's auto-effect redraw and does not refresh
		/// editInfoView.
		/// </summary>
		public void UpdateMapViewWithAutoEffect() {
			this.map.UpdateAllCellViewWithAutoEffect(this.main.mapData);
			UpdateProgressView();
		}

		public void EnableAvitivityNoticeIcon() {
			activityNoticeIcon.SetActive(true);
		}
		
		// 自分のユーザー情報を更新
		public void UpdateUserInfoView()
		{
			this.userInfoView.SetData(this.main.userData);
		}
		
		//	疲労点の感じ題が回復したときのエフェクト
		public void StartAPRecoverEffect() {
			// Effect and sound run only when points are not already full.
			if ( !main.userData.isFull ) {
				SoundPlayer.Instance.PlaySE( SoundPlayer.SE.BATTLE_HEAL );
				userInfoView.StartAPRecoverBlink();
			}
		}
		
		// 制限時間とマップの完成率
		public void UpdateProgressView() {
			// Remaining time counts toward the battle end time; completion rate is the same value
			// that picks the give-up and win messages.
			progressView.SetRemainTime(this.main.battleEndTime);
			progressView.SetCompleteRate(this.main.mapData.completeRate);
		}
		
		public void StartProgressEffect() {
			progressView.StartBlink();
		}
		
		// 記録済み、被害を受けた人のリストを更新
		public void UpdateAttackActivityView(GuildBattleHistoryDetailData.Activity _activity, bool isInitialize = false) {
			// isInitialize chooses a full Initialize of the list; otherwise the activity is passed
			// to UpdateData.
			if (isInitialize) {
				this.attackActivityView.Initialize(_activity);
			}
			else {
				this.attackActivityView.UpdateData(_activity);
			}
		}

		public void UpdateMapEditView() {
			// Sets the commit countdown to the edit expiry; its onAction, hooked in
			// InitializeProcess, sends the user back to the own-map view.
			this.mapEditCommitButton.SetTime(this.main.mapEditData.expiredAt);
		}

		public void PresetGuildBattleStartEffect() {
			map.PresetGuildBattleStartEffect();
		}

		public void PlayGuildBattleStartEffect(UnityEngine.Events.UnityAction _resultCallback) {
			map.PlayGuildBattleStartEffect(_resultCallback);
		}

		public void OnClickGotoEditOwnMap() {
			SoundPlayer.Instance.PlayButtonOK();
			main.GotoEditOwnMap();
		}

		public void OnClickGotoViewOwnMap() {
			// Scroll is saved under the current mode before main switches scenes, so a later
			// restore with the same battle and mode finds it.
			map.SaveMapScrollPosition(main.mapData.guildBattleId, main.sceneMode);
			SoundPlayer.Instance.PlayButtonOK();
			main.GotoViewOwnMap(false);
		}

		public void OnClickReloadScene() {
			// Saved before reload so InitializeProcess can restore the position in the reloaded
			// scene.
			map.SaveMapScrollPosition(main.mapData.guildBattleId, main.sceneMode);
			SoundPlayer.Instance.PlayButtonOK();
			main.ReloadScene();
		}

		public void OnClickGetOwnMembers(int _mapType) {
			SoundPlayer.Instance.PlayButtonOK();
			// The map type from the button is passed to main unchanged.
			main.GetOwnMembers(_mapType);
		}

	}
}
