/*
 * Drives the quest detail panel. It fills in enemy and item icons, the title, the cost and the
 * frame layout, either for a normal quest through SetupDetail or for a key-locked quest built from
 * a dictionary through SetUpDetailLockedQuest, and then works out how many repeat runs are
 * allowed. The setup methods write the shared fields questInformation, isLockedQuest, spendKeyId,
 * spendKeyAmount and raidNum, which the raid counter buttons, StartRaid, StartRaidSeveralTimes and
 * QuestStart later read, so a setup call must come first. Starting a single quest stores scene
 * data and opens party formation while the map and detail objects are hidden. Repeat runs confirm
 * the cost in a popup and then run the RaidProcess coroutine, which waits on the Quest singleton,
 * refreshes the counts and queues the result popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Saga{
	/// <summary>
	/// Registered as a player listener in Start and removed in Dispose, so stamina changes reach
	/// ChangeStamina while the scene is alive.
	/// </summary>
	public class QuestDetailUIView : MonoBehaviour, IDisposable, Player.IChangeStaminaListener, NotifyHandler.INotifyListener {
		/// <summary>
		/// メインスクリプト
		/// </summary>
		[SerializeField]
		private QuestMapMain	main;
		public QuestMapMain		Main {
			get { return main; }
			set { main = value; }
		}
		
		/// <summary>
		/// TransformUIRootオブジェクト
		/// </summary>
		[SerializeField]
		protected Transform		transformUIRoot;
		public Transform		TransformUIRoot {
			get { return transformUIRoot; }
			set { transformUIRoot = value; }
		}
		
		/// <summary>
		/// Frame whose height and vertical offset are changed by both setup methods to suit the
		/// quest type.
		/// </summary>
		[SerializeField]
		protected RectTransform rectFrame;
		
		[SerializeField]
		protected GameObject	star;
		[SerializeField]
		protected GameObject[]	ClearStars;

		/// <summary>
		/// エネミー一覧が表示される場所
		/// </summary>
		[SerializeField]
		private Transform			enemies;

		/// <summary>
		/// アイテム一覧が表示される場所
		/// </summary>
		[SerializeField]
		private Transform			items;

		[SerializeField]
		protected Text				titleText;
		[SerializeField]
		protected Text				detailText;
		[SerializeField]
		protected Text				staminaText;
		[SerializeField]
		private Text				raidTicketText;
		[SerializeField]
		protected Text				chancesLeftLabelText;
		[SerializeField]
		protected Text				chancesLeftText;
		[SerializeField]
		private Text				raidSeveralTimesButtonText;
	
		[SerializeField]
		private GameObject			raidArea;
		[SerializeField]
		private GameObject			goRaidMenu;
		[SerializeField]
		private GameObject			goRaidNoTicket;
	
		[SerializeField]
		private GameObject[]		raidExButtons;
	
		[SerializeField]
		protected PartyFormation2	partyFormation;
		public PartyFormation2		PartyFomation {
			get { return partyFormation; }
			set { partyFormation = value; }
		}
	
		[SerializeField]
		protected GameObject		questMap;
		public GameObject			QuestMap {
			get { return questMap; }
			set { questMap = value; }
		}
	
		[SerializeField]
		protected GameObject		questDetail;
		public GameObject			QuestDetail {
			get { return questDetail; }
			set { questDetail = value; }
		}
		[SerializeField]
		private ToggleDisableButton	tdButton;	//クエスト開始ボタン
	
		[SerializeField]		
		private QuestDetailEvent	questDetailEvent;
		
		[SerializeField]
		private GameObject			iconNext;
		
		[SerializeField]
		private GameObject			staminaIcon;
		[SerializeField]
		private GameObject			iconEmitter;
		[SerializeField]
		private GameObject			keyArea;
		[SerializeField]
		private GameObject			lockedQuest;
		/// <summary>
		/// Key slots for the layout used when locked quest raids are off; the Raid variants below
		/// are used when they are on.
		/// </summary>
		[SerializeField]
		private LockedQuestKeyIcon	silverKey;
		[SerializeField]
		private LockedQuestKeyIcon	goldKey;
		[SerializeField]
		private LockedQuestKeyIcon	superKey;
		[SerializeField]
		private GameObject			keyAreaRaid;
		[SerializeField]
		private LockedQuestKeyIcon	silverKeyRaid;
		[SerializeField]
		private LockedQuestKeyIcon	goldKeyRaid;
		[SerializeField]
		private LockedQuestKeyIcon	superKeyRaid;
		
		/// <summary>
		/// Ids of the keys shown in the raid key area, kept so RefreshLockedQuestKeyNum can re-read
		/// their current amounts; only the raid-enabled branch of UpdateLockedQuestKeyNum refills
		/// it.
		/// </summary>
		private List<int>		keyIdList = new List<int>();

		/// <summary>
		/// Gate checked by QuestStart and _StartRaid; UpdateRaidAndChanceNum sets it false when a
		/// character quest has no chances left, and UpdateLockedQuestKeyNum sets it true.
		/// </summary>
		protected bool						ready = true;

		/// <summary>
		/// Run count for repeat runs; changes made through SetRaidNum keep it at 1 or more and
		/// refresh the button label.
		/// </summary>
		private int raidNum;
		
		protected bool				isLockedQuest;
		protected List<int>			lockedQuestRestrictionsList = new List<int>();
		protected string			lockedQuestTitle = string.Empty;
		/// <summary>
		/// Key item and per-run amount for locked quests; SetupDetail resets both to zero for
		/// normal quests.
		/// </summary>
		protected int				spendKeyId;
		protected int				spendKeyAmount;

		protected QuestMap.QuestInformation questInformation;

		/// <summary>
		/// Localisation table used for the title_ and detail_ keys of normal quests.
		/// </summary>
		protected string i18nName = "quest_data";
		
		protected QuestMaps			questMaps;
		
		/// <summary>
		/// 周回演出スキップ
		/// </summary>
		private bool					raidResultSkip = false;
		/// <summary>
		/// 周回処理コルーチンパラメーター.
		/// </summary>
		private IEnumerator		routineRaid = null;

		/// <summary>
		/// Read from the feature flag on every access, so each setup and click follows the flag's
		/// current state.
		/// </summary>
		private bool isLockedQuestRaidEnabled {
			get { return GameManager.GetFeature().IsOpened( "locked_quest_ticket" ); }
		}
		
		private void Start() {
			GameManager.Instance.AddPlayerListener(this);
			SceneManager.Instance.SetDisposable(this);
		}
		
		/// <summary>
		/// Locked quests are paid with keys rather than stamina, so only normal quests recompute
		/// their counts here.
		/// </summary>
		public virtual void ChangeStamina(int _param) {
			if( !isLockedQuest ){
				UpdateRaidAndChanceNum();
			}
		}
		
		public virtual void ChangeStaminaMax(int _param) {
		}

		/// <summary>
		/// Clears the panel before a new quest is shown: it hides every clear star but keeps its
		/// parent visible, and destroys the enemy and item icons. Destroy takes effect after the
		/// current frame's update, so removing children while iterating the transform does not
		/// disturb the loop.
		/// </summary>
		protected virtual void Reset() {
			if( ClearStars != null ){
				foreach( GameObject s in ClearStars ){
					if( s == null ){
						continue;
					}
					s.SetActive( false );
					s.transform.parent.gameObject.SetActive( true );
				}
			}
			if( enemies.transform != null ){
				foreach( Transform t in enemies.transform ){
					if( t == null ){
						continue;
					}
					Destroy( t.gameObject );
				}
			}
			if( items != null ){
				foreach( Transform t in items.transform ){
					if( t == null ){
						continue;
					}
					Destroy( t.gameObject );
				}
			}
		}

		/// <summary>
		/// Fills the panel for a normal quest. Clear stars and the detail text appear only for
		/// large quests, and questInformation.star must not exceed the length of ClearStars. The
		/// key areas and locked-quest state are reset before UpdateRaidAndChanceNum runs, because
		/// that method reads isLockedQuest.
		/// </summary>
		public void SetupDetail( QuestMap.QuestInformation _questInformation ){
			if( I18n.Instance.isJapanese ){
				iconNext.SetActive( false );
			}else{
				iconNext.SetActive( true );
			}
			Reset();
			questInformation = _questInformation;
			questMaps = questInformation.questMap.questMaps;
	
			PlacementEnemiesIcon( questInformation.GetEnemies() );
			PlacementItemsIcon( questInformation.GetItems() );
			// Large quests get the taller 580 frame moved down by 20 to make room for the stars;
			// other quests use 495 at offset 0.
			if( questInformation.large ){
				for( int i = 0; i < questInformation.star; i++ ){
					ClearStars[ i ].SetActive( true );
				}
				star.gameObject.SetActive( true );
				rectFrame.sizeDelta = new Vector2( rectFrame.sizeDelta.x, 580f );
				rectFrame.localPosition = new Vector2( rectFrame.localPosition.x, -20f );
			}else{
				star.gameObject.SetActive( false );
				rectFrame.sizeDelta = new Vector2( rectFrame.sizeDelta.x, 495f );
				rectFrame.localPosition = new Vector2( rectFrame.localPosition.x, 0f );
			}

			staminaIcon.SetActive( true );
			iconEmitter.SetActive( false );
			keyArea.SetActive( false );
			keyAreaRaid.SetActive( false );

			isLockedQuest = false;
			spendKeyId = 0;
			spendKeyAmount = 0;
			if( lockedQuestRestrictionsList != null ){
				lockedQuestRestrictionsList.Clear();
			}

			titleText.text = I18n.Instance.t( "title_" + questInformation.questId, i18nName );
			staminaText.text = questInformation.spendStamina.ToString();
			
			UpdateRaidAndChanceNum();
		
			string s = questInformation.large ? I18n.Instance.t( "detail_" + questInformation.questId, i18nName ) : string.Empty;
			detailText.text = s;
		}
		
		/// <summary>
		/// Fills the panel for a locked quest. The dictionary's "quest" entry holds quest_id,
		/// spend_key_id and spend_key_amount, and the top level may hold character_id, difficulty,
		/// restrictions and keys. The "quest" and "keys" entries are read with the indexer, so both
		/// must be present. When locked quest raids are enabled, the frame grows to 620 and the
		/// stars are shown.
		/// </summary>
		public void SetUpDetailLockedQuest( Dictionary<string, object> _questInformation ){
			Reset();

			Dictionary<string, object> data = _questInformation[ "quest" ] as Dictionary<string, object>;

			questInformation = new QuestMap.QuestInformation(
				data[ "quest_id" ].ToInt(),
				data,
				null
			);

			PlacementEnemiesIcon( questInformation.GetEnemies() );
			PlacementItemsIcon( questInformation.GetItems() );

			if( isLockedQuestRaidEnabled ){
				for( int i = 0; i < questInformation.star; i++ ){
					ClearStars[ i ].SetActive( true );
				}
				star.gameObject.SetActive( true );
				rectFrame.sizeDelta = new Vector2( rectFrame.sizeDelta.x, 620f );
				rectFrame.localPosition = new Vector2( rectFrame.localPosition.x, -20f );
			}else{
				star.gameObject.SetActive( false );
				rectFrame.sizeDelta = new Vector2( rectFrame.sizeDelta.x, 495f );
				rectFrame.localPosition = new Vector2( rectFrame.localPosition.x, 0f );
			}

			titleText.text = string.Empty;
			// The title is the character name plus one star string per difficulty level; for
			// difficulty 3 it becomes the name, a space and three star strings. It is kept in
			// lockedQuestTitle to serve as the party formation header.
			if( _questInformation.ContainsKey( "character_id" ) ){
				titleText.text = I18n.Instance.t( "name_" + _questInformation[ "character_id" ].ToInt(), "characters" );
			}
			if( _questInformation.ContainsKey( "difficulty" ) ){
				int diff = _questInformation[ "difficulty" ].ToInt();
				if( diff > 0 ){
					titleText.text += " ";
					for( int i = 0; i < diff; i++ ){
						titleText.text += I18n.Instance.t( "event_star", string.Empty );
					}
				}
			}
			lockedQuestTitle = titleText.text;
			detailText.text = string.Empty;

			staminaIcon.SetActive( false );
			iconEmitter.SetActive( true );

			if( lockedQuestRestrictionsList != null ){
				lockedQuestRestrictionsList.Clear();
			}
			// The restriction ids replace the cleared list with a new list, which
			// LockedQuestBattleStart then passes on as scene data.
			if( _questInformation.ContainsKey( "restrictions" ) ){
				Dictionary<string, object> restrictions = _questInformation[ "restrictions" ] as Dictionary<string, object>;
				if( restrictions != null ){
					if( restrictions.ContainsKey( "character_id_restrictions_list" ) ){
						IList list = ( IList )restrictions[ "character_id_restrictions_list" ];
						List<int> cids = new List<int>();
						for( int i = 0; i < list.Count; i++ ){
							cids.Add( list[ i ].ToInt() );
						}
						lockedQuestRestrictionsList = cids;
					}
				}
			}

			// Set before UpdateRaidAndChanceNum so that method takes the key-based path.
			isLockedQuest = true;

			// If either entry is missing, the value from the previous quest remains, because this
			// method does not reset these fields.
			if( data.ContainsKey( "spend_key_id" ) ){
				spendKeyId = data[ "spend_key_id" ].ToInt();
			}
			if( data.ContainsKey( "spend_key_amount" ) ){
				spendKeyAmount = data[ "spend_key_amount" ].ToInt();
			}
			// The cost icon replaces any earlier one in iconEmitter and is drawn at 0.8 scale; the
			// key amount goes into the stamina text slot.
			foreach( Transform t in iconEmitter.transform ){
				Destroy( t.gameObject );
			}
			Item item = Item.Create( spendKeyId, spendKeyAmount );
			ItemIcon iconItem = ItemHelper.CreateIcon( item, ItemIcon.DefineParts.NONE, false, false );
			iconItem.transform.SetParent( iconEmitter.transform, false );
			iconItem.ChangeScale( 0.8f );

			staminaText.text = spendKeyAmount.ToString();
			
			UpdateLockedQuestKeyNum( _questInformation[ "keys" ] as List<object> );

			if( isLockedQuestRaidEnabled ){
				UpdateRaidAndChanceNum();
			}else{
				raidArea.SetActive( false );
			}
		}

		/// <summary>
		/// Puts one icon and amount for each key entry into the silver, gold or super slot. Any id
		/// that is neither silver nor gold goes to the super slot, and a later entry of the same
		/// kind replaces an earlier one. Entries that are not dictionaries are skipped. The
		/// raid-enabled layout uses the Raid slots and records each id in keyIdList; the other
		/// layout leaves keyIdList unchanged.
		/// </summary>
		private void UpdateLockedQuestKeyNum( List<object> _keyList ){
			chancesLeftText.gameObject.SetActive( false );
			chancesLeftLabelText.gameObject.SetActive( false );
			staminaIcon.SetActive( false );
			tdButton.SetActive( true );

			if( isLockedQuestRaidEnabled ){
				keyArea.SetActive( false );
				keyAreaRaid.SetActive( true );
				
				if( keyIdList == null ){
					keyIdList = new List<int>();
				}
				keyIdList.Clear();

				for( int i = 0; i < _keyList.Count; i++ ){
					Dictionary<string, object> data = _keyList[ i ] as Dictionary<string, object>;
					if( data == null ){
						continue;
					}
					int cId = data[ "content_id" ].ToInt();
					int cAmount = data[ "content_amount" ].ToInt();
					keyIdList.Add( cId );
					Item item = Item.Create( cId, cAmount );
					ItemIcon icon = ItemHelper.CreateIcon( item, ItemIcon.DefineParts.NONE, false, false );
					
					LockedQuestKeyIcon key = null;
					if( Item.IsSilverKey( item.id ) ){
						key = silverKeyRaid;
					}else if( Item.IsGoldKey( item.id ) ){
						key = goldKeyRaid;
					}else{
						key = superKeyRaid;
					}
					
					if( key != null ){
						foreach( Transform t in key.emitter ){
							Destroy( t.gameObject );
						}
						icon.transform.SetParent( key.emitter, false );
						key.amount.text = cAmount.ToString();
					}
				}
			}else{
				keyArea.SetActive( true );
				keyAreaRaid.SetActive( false );

				for( int i = 0; i < _keyList.Count; i++ ){
					Dictionary<string, object> data = _keyList[ i ] as Dictionary<string, object>;
					if( data == null ){
						continue;
					}
					int cId = data[ "content_id" ].ToInt();
					int cAmount = data[ "content_amount" ].ToInt();

					Item item = Item.Create( cId, cAmount );
					ItemIcon icon = ItemHelper.CreateIcon( item, ItemIcon.DefineParts.NONE, false, false );
					
					LockedQuestKeyIcon key = null;
					if( Item.IsSilverKey( item.id ) ){
						key = silverKey;
					}else if( Item.IsGoldKey( item.id ) ){
						key = goldKey;
					}else{
						key = superKey;
					}
					
					if( key != null ){
						foreach( Transform t in key.emitter ){
							Destroy( t.gameObject );
						}
						icon.transform.SetParent( key.emitter, false );
						key.amount.text = cAmount.ToString();
					}
				}
			}
			// Opens the start gate for locked quests; if UpdateRaidAndChanceNum runs afterwards,
			// it sets the gate again.
			ready = true;
		}
		
		/// <summary>
		/// Rebuilds the key entries from the ids in keyIdList and the amounts held now, so the
		/// display matches after a raid has spent keys.
		/// </summary>
		protected void RefreshLockedQuestKeyNum(){
			List<object> list = new List<object>();
			for( int i = 0; i < keyIdList.Count; i++ ){
				list.Add( new Dictionary<string,object>{
					{ "content_id", keyIdList[ i ] },
					{ "content_amount", GameManager.Instance.itemHolder.Get( keyIdList[ i ] ).amount }
				} );
			}
			UpdateLockedQuestKeyNum( list );
		}

		/// <summary>
		/// Sets the default run count and the state of the start button. The count starts from the
		/// held amount of item 19001. For quests that show the raid area, a non-zero stamina cost
		/// limits it to stamina divided by cost and then to QUEST_RAID_CHANCES_LEFT_DEFAULT; locked
		/// quests are also limited by keys. Example: holding 10 of item 19001 with stamina 45 and a
		/// cost of 10 gives min(45/10, 10) = 4.
		/// </summary>
		protected virtual void UpdateRaidAndChanceNum(){
			SetRaidNum( GameManager.Instance.itemHolder.Get( 19001 ).amount );
			raidTicketText.text = "X " + raidNum.ToString();
			
			// The raid area appears only for 3-star quests, and for locked quests only when locked
			// quest raids are enabled.
			bool activeRaidArea = ( questInformation.star == 3 && ( !isLockedQuest || isLockedQuestRaidEnabled ) );
			raidArea.SetActive( activeRaidArea );
			if( activeRaidArea ){
				if( questInformation.spendStamina != 0 ){
					SetRaidNum( Math.Max( Math.Min( GameManager.GetPlayer().stamina / questInformation.spendStamina, raidNum ), 1 ) );
					if( raidNum > GameManager.Instance.master.CommonMaster.Data.QUEST_RAID_CHANCES_LEFT_DEFAULT ){
						SetRaidNum( GameManager.Instance.master.CommonMaster.Data.QUEST_RAID_CHANCES_LEFT_DEFAULT );
					}
				}
				// Example: 7 keys at 3 per run give 7/3 = 2, so raidNum becomes min(2, current
				// count), and never less than 1.
				if( isLockedQuest ){
					Item key = GameManager.Instance.itemHolder.Get( spendKeyId );
					SetRaidNum( Math.Max( Math.Min( key.amount / spendKeyAmount, raidNum ), 1 ) );
					if( raidNum > GameManager.Instance.master.CommonMaster.Data.QUEST_RAID_CHANCES_LEFT_DEFAULT ){
						SetRaidNum( GameManager.Instance.master.CommonMaster.Data.QUEST_RAID_CHANCES_LEFT_DEFAULT );
					}
				}
			}

			bool act = true;
			// Holding none of item 19001 swaps the raid menu for the goRaidNoTicket object.
			bool actRaidNoTicket = GameManager.Instance.itemHolder.Get( 19001 ).amount > 0;

			bool chancesLeftActive = false;
			// Remaining chances apply only to large character quests that are not locked;
			// questMaps stays null until SetupDetail has run.
			if( questMaps != null && questMaps.IsCharacterQuest() && !isLockedQuest ){
				chancesLeftActive = questInformation.large;
			}
			chancesLeftText.gameObject.SetActive( chancesLeftActive );
			chancesLeftLabelText.gameObject.SetActive( chancesLeftActive );
			if( chancesLeftActive ){
				// Example: with a maximum of 5 and 3 plays, cl is 2, the label reads 2/5 and runs
				// are capped at 2. With 5 plays, cl is 0, starting is blocked and raidNum still
				// stays at 1.
				int cl = GameManager.Instance.master.CommonMaster.Data.QUEST_CHANCES_LEFT_MAX - questInformation.playCount;
				chancesLeftText.text = string.Format( "{0}/{1}", cl, GameManager.Instance.master.CommonMaster.Data.QUEST_CHANCES_LEFT_MAX );
				act = cl >= 1;
				SetRaidNum( Math.Max( Math.Min( cl, raidNum ), 1 ) );
			}

			tdButton.SetActive( act );
			goRaidMenu.SetActive( actRaidNoTicket );
			goRaidNoTicket.SetActive( !actRaidNoTicket );
			ready = act;
			ChangeRaidSeveralTimesText();
		}
		
		/// <summary>
		/// Creates one clickable icon per enemy in list order. The first icon is treated as the
		/// boss: it gets the boss mark and a 130 layout size at 1.3 scale, while the others get 100
		/// at 1.0. Clicking an icon shows enemy information from that enemy's enemy_id, level and
		/// star.
		/// </summary>
		protected void PlacementEnemiesIcon( List<QuestMap.QuestInformation.Enemy> _enemiesData ){
			int index = 0;
			foreach( QuestMap.QuestInformation.Enemy item in _enemiesData ){
				Character character = Character.Create( item.parameters );
				CharacterRawIcon.DefineParts parts = CharacterRawIcon.DefineParts.BATTLE_ICON;
				if( index == 0 ){
					parts |= CharacterRawIcon.DefineParts.BOSS_MARK;
				}

				// Copied into a local so that each click handler keeps its own enemy's parameters.
				Dictionary<string, object> parameters = item.parameters;
				CharacterRawIcon icon = CharacterHelper.CreateIcon( character, parts,
					new CharacterIcon.NotifyClicked( ( Character _chara ) => {
						Enemy enemy = new Enemy();
						enemy.ShowInformation( parameters[ "enemy_id" ].ToInt(), parameters[ "level" ].ToInt(), parameters[ "star" ].ToInt() );
					} ), false );
				icon.ChangeScale( 1.4f );
				icon.transform.SetParent( enemies, false );
				LayoutElement le = icon.gameObject.AddComponent<LayoutElement>();
				if( index == 0 ){
					le.minWidth = 130f;
					le.minHeight = 130f;
					icon.ChangeScale( new Vector2( 1.3f, 1.3f ) );
				}else{
					le.minWidth = 100f;
					le.minHeight = 100f;
					icon.ChangeScale( new Vector2( 1f, 1f ) );
				}

				index++;
			}
		}
		
		/// <summary>
		/// Adds a framed icon with amount 1 for each item id under the items container.
		/// </summary>
		protected void PlacementItemsIcon( List<int> _itemsData ){
			foreach( int item in _itemsData ){
				Item i = Item.Create( item, 1 );
				ItemIcon icon = ItemHelper.CreateIcon( i, ItemIcon.DefineParts.FRAME, true, false );
			
				icon.transform.SetParent( items, false );
			}
		}
		
		private static Action<Equipment> isq;
		/// <summary>
		/// Requests the equipment's details, then queues a detail popup under the object named
		/// UIRoot, which is looked up by name when the data arrives.
		/// </summary>
		public void NotifyClickedEquipmentIcon( Equipment _equipment ){
			// 装備詳細画面
			_equipment.GetInformation( _equipment.equipmentId, new Action<Equipment>( ( Equipment equipment ) => {
				Transform UIRoot = GameObject.Find("UIRoot").transform;
				PopupManager.Instance.AddImmediately( () => {
					EquipmentDetailPopup popup = EquipmentDetailPopup.Show( null );
					popup.SetContents( equipment, null, true, true );
					popup.gameObject.transform.SetParent( UIRoot.transform, false );
					return popup.gameObject;
				});
			} ) );
		}
	
		/// <summary>
		/// Queues an item information popup for the tapped icon's item and contents under the
		/// object named UIRoot, and plays the OK sound when the popup is built.
		/// </summary>
		public void NotifyClickedTokenIcon( ItemIcon _icon ){
			Transform UIRoot = GameObject.Find("UIRoot").transform;
			PopupManager.Instance.AddImmediately( () => {
				ItemInformationPopup popup = ItemInformationPopup.Show( 570f, 620f );
				popup.transform.SetParent( UIRoot.transform, false );
				popup.SetContents( _icon.item, _icon.contents );
				SoundPlayer.Instance.PlayButtonOK();

				return popup.gameObject;
			});
		}
		
		/// <summary>
		/// リアライド処理
		/// </summary>
		private void _StartRaid( int _num ){
			// Repeat runs are refused while ready is false, which happens once a character quest
			// has used all its chances.
			if( !ready ){
				MessageBox.Show( I18n.Instance.t( "cannot_play_by_max_count", string.Empty ), null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT );
				return;
			}
			// The whole cost, spendKeyAmount times _num, is first recorded as paid from the
			// quest's own key. If those keys fall short, the super key pays the shortfall when it
			// has enough; otherwise a popup offers to go to the character quest screen.
			if( isLockedQuest == true ){
				Singleton<Quest>.Instance.SetLockedQuestSpendKeyInformation( spendKeyId, spendKeyAmount * _num, 0 );

				Item key = GameManager.Instance.itemHolder.Get( spendKeyId );
				if( key.amount >= ( spendKeyAmount * _num ) ){
					MessagePopup popup = MessagePopup.Show(
						this.transformUIRoot,
						string.Format( I18n.Instance.t( "confirm_use_speed_tickets_and_key", string.Empty ), _num ),
						( MessageBoxConst.MsgBoxResult _res ) => {
							if ( _res == MessageBoxConst.MsgBoxResult.OK ) {
								routineRaid = RaidProcess( _num, true );
								StartCoroutine( routineRaid );
							}
						}, MessageBoxConst.MsgBoxButton.OK_CANCEL, 660, 390 );
					popup.SetContentItem( 3, spendKeyId, spendKeyAmount * _num, false, 0 );
				}else{
					// Example: at 2 keys per run, 3 runs cost 6; with 4 keys held the shortfall is
					// 2, recorded as 4 own keys plus 2 super keys.
					int remain = ( ( spendKeyAmount * _num ) - key.amount );
					int superKeyId = GameManager.Instance.master.CommonMaster.Data.LOCKED_QUEST_SUPER_KEY_ID;
					Item superKey = GameManager.Instance.itemHolder.Get( superKeyId );
					if( superKey.amount >= remain ){
						Singleton<Quest>.Instance.SetLockedQuestSpendKeyInformation( spendKeyId, key.amount, remain );
						MessagePopup popup = MessagePopup.Show(
							transformUIRoot,
							string.Format( I18n.Instance.t( "confirm_use_speed_tickets_and_super_key", string.Empty ), _num ),
							I18n.Instance.t( "locked_quest_key_not_enough", string.Empty ),
							( MessageBoxConst.MsgBoxResult _res ) => {
								if ( _res == MessageBoxConst.MsgBoxResult.OK ) {
									routineRaid = RaidProcess( _num, true );
									StartCoroutine( routineRaid );
								}
							}, MessageBoxConst.MsgBoxButton.OK_CANCEL, 700, 480 );
						popup.SetSpendLockedKeys( superKeyId, remain, spendKeyId, key.amount, StyledText.COLORS.STYLE_F );
					}else{
						RecommendPopup popup = RecommendPopup.Show( 700f, 350f );
						popup.SetContents( RecommendPopup.Type.LOCKEDQUEST_GOTO_CHARAQUEST, null );
						popup.SetTransformParent( transformUIRoot );
						popup.SetOnOKAction( () => {
							popup.Hide();
							main.PressCharacterQuestButton();
						} );
					}
				}
			}else{
				// スタミナ消費数が所持数を超えた場合
				if( questInformation.spendStamina * _num > GameManager.GetPlayer().stamina ){
					RecommendPopup popup = RecommendPopup.Show( 600, 350 );
					popup.SetContents( RecommendPopup.Type.STAMINA_NOT_ENOUGH, null );
					popup.SetTransformParent( transformUIRoot );
				}else{
					// Normal quests confirm the run count and total stamina in ConfirmRaidPopup,
					// whose action starts RaidProcess.
					ConfirmRaidPopup popup = ConfirmRaidPopup.Show();
					popup.SetContents( _num, questInformation.spendStamina * _num, new Action( () => {
						routineRaid = RaidProcess( _num );
						StartCoroutine( routineRaid );
					} ) );
					popup.transform.SetParent( transformUIRoot, false );
				}
			}
		}

		/// <summary>
		/// Sends the repeat request to the Quest singleton and polls its waiting flag once per
		/// frame. For key quests, the locked quest difficulty list and the key counts are refreshed
		/// before the error check. On error it hides loading, shows the stamina popup for state
		/// 202, and stops itself through routineRaid. Otherwise it adds the play count, recomputes
		/// the counts, queues the result popup and hides loading.
		/// </summary>
		private IEnumerator RaidProcess( int _amount, bool _isKeyQuest = false ){
			SoundPlayer.Instance.PlayButtonOK();
			LoadingManager.Instance.ShowLoading( 1f );
			GameManager.GetPlayer().SetPlayerParameterBeforeLevelUp( 0 );
			Singleton<Quest>.Instance.Raid( _amount, _isKeyQuest );
			while( Singleton<Quest>.Instance.waiting ){
				yield return null;
			}
			if( _isKeyQuest ){
				yield return StartCoroutine( main.UpdateLockedQuestDifficultyListCoroutine() );
				RefreshLockedQuestKeyNum();
			}
			if( Singleton<Quest>.Instance.isError ){
				LoadingManager.Instance.HideLoading();
				switch( Singleton<Quest>.Instance.state ){
				case 202:
					RecommendPopup popup = RecommendPopup.Show( 600, 350 );
					popup.SetContents( RecommendPopup.Type.STAMINA_NOT_ENOUGH, null );
					popup.SetTransformParent( transformUIRoot );
					break;
				}
				StopCoroutine( routineRaid );
				yield return null;
			}
			// The play count is raised before UpdateRaidAndChanceNum so that the remaining chances
			// drop by the runs just made.
			questInformation.AddPlayCount( _amount );
			UpdateRaidAndChanceNum();
			PopupManager.Instance.AddImmediately( () => {
				RaidResultPopup popup = RaidResultPopup.Show( 660, 635 );
				popup.SetContents( Singleton<Quest>.Instance.GetRaidResult(), main );
				popup.transform.SetParent( transformUIRoot, false );
				return popup.gameObject;
			} );
			GameManager.GetConvertResourceInfo().ShowConvertList();
			LoadingManager.Instance.HideLoading();
		}

		/// <summary>
		/// Button handlers: a single run, or raidNum runs as set with the plus and minus buttons.
		/// </summary>
		public void StartRaid(){
			SoundPlayer.Instance.PlayButtonOK();
			_StartRaid( 1 );
		}
		public void StartRaidSeveralTimes(){
			SoundPlayer.Instance.PlayButtonOK();
			_StartRaid( raidNum );
		}
		
		protected virtual void ChangeRaidSeveralTimesText(){
			raidSeveralTimesButtonText.text = string.Format( I18n.Instance.t( "use_speed_ticket_with_num", string.Empty ), raidNum );
		}
		
		/// <summary>
		/// Raises raidNum by one while it is below the held amount of item 19001. It then clamps
		/// the count to QUEST_RAID_CHANCES_LEFT_MAX, then to what own keys plus super keys can pay
		/// for, or, for normal quests, to stamina and remaining chances. Any clamp plays the cancel
		/// sound, stops questDetailEvent and returns. Example: 5 keys and 2 super keys at 3 per run
		/// allow (5+2)/3 = 2 runs.
		/// </summary>
		public void PlusRaidNum(){
			if( raidNum < GameManager.Instance.itemHolder.Get( 19001 ).amount ){
				SetRaidNum( raidNum + 1 );
				if( raidNum > GameManager.Instance.master.CommonMaster.Data.QUEST_RAID_CHANCES_LEFT_MAX ){
					SetRaidNum( GameManager.Instance.master.CommonMaster.Data.QUEST_RAID_CHANCES_LEFT_MAX );
					SoundPlayer.Instance.PlayButtonCancel();
					questDetailEvent.Stop();
					return;
				}
				if( isLockedQuest ){
					Item key = GameManager.Instance.itemHolder.Get( spendKeyId );
					Item superKey = GameManager.Instance.itemHolder.Get( GameManager.Instance.master.CommonMaster.Data.LOCKED_QUEST_SUPER_KEY_ID );
					if( raidNum > ( key.amount + superKey.amount ) / spendKeyAmount ){
						SetRaidNum( ( key.amount + superKey.amount ) / spendKeyAmount );
						SoundPlayer.Instance.PlayButtonCancel();
						questDetailEvent.Stop();
						return;
					}
				}else{
					// Divides by spendStamina, so a quest with zero stamina cost skips this step.
					if( questInformation.spendStamina != 0 && raidNum > ( GameManager.GetPlayer().stamina / questInformation.spendStamina ) ){
						SetRaidNum( GameManager.GetPlayer().stamina / questInformation.spendStamina );
						SoundPlayer.Instance.PlayButtonCancel();
						questDetailEvent.Stop();
						return;
					}
					if( questMaps.IsCharacterQuest() && questInformation.large ){
						int cl = GameManager.Instance.master.CommonMaster.Data.QUEST_CHANCES_LEFT_MAX - questInformation.playCount;
						if( cl < raidNum ){
							SetRaidNum( cl );
							SoundPlayer.Instance.PlayButtonCancel();
							questDetailEvent.Stop();
							return;
						}
					}
				}
				SoundPlayer.Instance.PlayButtonOK();
			}else{
				SoundPlayer.Instance.PlayButtonCancel();
				questDetailEvent.Stop();
			}
		}
		
		/// <summary>
		/// Lowers raidNum by one down to 1; at 1 it plays the cancel sound and stops
		/// questDetailEvent instead.
		/// </summary>
		public void MinusRaidNum(){
			if( raidNum > 1 ){
				SoundPlayer.Instance.PlayButtonOK();
				SetRaidNum( raidNum - 1 );
			}else{
				SoundPlayer.Instance.PlayButtonCancel();
				questDetailEvent.Stop();
			}
		}

		/// <summary>
		/// Values below 1, including a 0 coming from the clamps in PlusRaidNum, become 1.
		/// </summary>
		private void SetRaidNum( int _num ){
			if( _num < 1 ){
				_num = 1;
			}
			raidNum = _num;

			ChangeRaidSeveralTimesText();
		}
		
		/// <summary>
		/// Starts a single run. Locked quests use the same own-key and super-key fallback as
		/// _StartRaid, sized for one run, and then call LockedQuestBattleStart. Normal quests with
		/// enough stamina store PARTY scene data, add a character ranking target when the map has a
		/// ranking type, and open party formation.
		/// </summary>
		public virtual void QuestStart(){
			SoundPlayer.Instance.PlayButtonOK();
			if( !ready ){
				MessageBox.Show( I18n.Instance.t( "cannot_play_by_max_count", string.Empty ), null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT );
				return;
			}
			if( isLockedQuest == true ){
				Singleton<Quest>.Instance.SetLockedQuestSpendKeyInformation( spendKeyId, spendKeyAmount, 0 );

				Item key = GameManager.Instance.itemHolder.Get( spendKeyId );
				if( key.amount >= spendKeyAmount ){
					LockedQuestBattleStart();
				}else{
					int remain = ( spendKeyAmount - key.amount );
					int superKeyId = GameManager.Instance.master.CommonMaster.Data.LOCKED_QUEST_SUPER_KEY_ID;
					Item superKey = GameManager.Instance.itemHolder.Get( superKeyId );
					if( superKey.amount >= remain ){
						Singleton<Quest>.Instance.SetLockedQuestSpendKeyInformation( spendKeyId, key.amount, remain );
						MessagePopup popup = MessagePopup.Show(
							transformUIRoot,
							I18n.Instance.t( "confirm_spend_locked_quest_super_key", string.Empty ),
							I18n.Instance.t( "locked_quest_key_not_enough", string.Empty ),
							( MessageBoxConst.MsgBoxResult _result ) => {
								if( _result == MessageBoxConst.MsgBoxResult.OK ){
									LockedQuestBattleStart();
								}
							}, MessageBoxConst.MsgBoxButton.OK_CANCEL, 700, 400 );
						popup.SetSpendLockedKeys( superKeyId, remain, key.id, key.amount, StyledText.COLORS.STYLE_F );
					}else{
						RecommendPopup popup = RecommendPopup.Show( 700f, 350f );
						popup.SetContents( RecommendPopup.Type.LOCKEDQUEST_GOTO_CHARAQUEST, null );
						popup.SetTransformParent( transformUIRoot );
						popup.SetOnOKAction( () => {
							popup.Hide();
							main.PressCharacterQuestButton();
						} );
					}
				}
			}else{
				// スタミナ消費数が所持数を超えた場合
				if( questInformation.spendStamina > GameManager.GetPlayer().stamina ){
					RecommendPopup popup = RecommendPopup.Show( 600, 350 );
					popup.SetContents( RecommendPopup.Type.STAMINA_NOT_ENOUGH, null );
					popup.SetTransformParent( transformUIRoot );
				}else{
					Dictionary<string, object> sceneData = new Dictionary<string, object>{
						{ "type", (int)PartyFormation2.Type.QUEST }
					};
					if( questInformation.questMap.characterRankingType != 0 ){
						sceneData.Add( "character_ranking_target", new CharacterRankingData.TargetData( questInformation.questMap.characterRankingType, questInformation.questId, 0 ) );
					}
					SceneManager.Instance.StoreSceneData( SceneManager.SceneId.PARTY, sceneData );
					
					// The callback given to Open turns the map and detail back on; both are hidden
					// right after Open is called.
					partyFormation.Open( () => {
						questMap.SetActive( true );
						questDetail.SetActive( true );
					}, I18n.Instance.t( "title_" + questInformation.questId, i18nName ), false, 0 );
					
					questMap.SetActive( false );
					questDetail.SetActive( false );
				}
			}
		}

		/// <summary>
		/// Stores LOCKED_QUEST scene data with the character restriction list and opens party
		/// formation under the locked quest title. The locked quest and detail objects stay hidden
		/// until the callback restores them.
		/// </summary>
		private void LockedQuestBattleStart(){
			SceneManager.Instance.StoreSceneData( SceneManager.SceneId.PARTY, new Dictionary<string, object>{
				{ "type", (int)PartyFormation2.Type.LOCKED_QUEST },
				{ "character_id_restrictions_list", lockedQuestRestrictionsList }
			} );
			
			partyFormation.Open( () => {
				lockedQuest.SetActive( true );
				questDetail.SetActive( true );
			}, lockedQuestTitle, false, 0 );
			
			lockedQuest.SetActive( false );
			questDetail.SetActive( false );
		}
		
		/// <summary>
		/// 破棄
		/// </summary>
		public void Dispose() {
			// Undoes the AddPlayerListener call made in Start, where this object was also handed
			// to SceneManager as its disposable.
			GameManager.Instance.RemovePlayerListener(this);
		}
	}
}
