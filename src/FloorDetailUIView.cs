/*
 * Builds the detail panel for one tower floor: the title, the enemy stat increase, stamina, enemy
 * icons, total enemy power and the reward icons. SetupDetail is the single entry point. It clears
 * old icons, fills the texts, places the enemy icons at once and starts a coroutine that adds the
 * reward icons. The start and reload callbacks are stored on each setup and run only from the two
 * button handlers. Item icons can depend on item data that arrives later, so the reward coroutine
 * may wait across frames.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// フロア詳細UIViewクラス.
	/// </summary>
	public class FloorDetailUIView : MonoBehaviour
	{
		// メンバ変数.
		// エネミーアイコン配置オブジェクト
		[SerializeField]
		private Transform enemies;
		// アイテムアイコン配置オブジェクト
		[SerializeField]
		private Transform items;

		// タイトルテキスト
		[SerializeField]
		private Text titleText;

		// エネミーパラメータ上昇率
		[SerializeField]
		private GameObject enemyParamRate;

		// エネミーパラメータ上昇率テキスト
		[SerializeField]
		private Text enemyParamRateText;

		// スタミナ
		[SerializeField]
		private Text staminaText;

		// エネミー名
		[SerializeField]
		private Text enemyNameText;
		// エネミー戦闘力
		[SerializeField]
		private Text enemyPowerText;

		// 再挑戦するボタン画像
		[SerializeField]
		private Image reloadButtonImage;

		// クエスト開始実行
		private Action StartQuestAction;

		// 敵を再抽選実行
		private Action ReloadEnemyAction;
		/// <summary>
		/// Counts the reward icons parented under items during the current CreateItemIcons run.
		/// Both the inline path and CreateItemIconCoroutine add to it, and the final wait loop
		/// compares it with items.childCount.
		/// </summary>
		private int createdItemIconCount = 0;

		/// <summary>
		/// リセット.
		/// </summary>
		private void Reset()
		{
			// Icon生成psarent内のオブジェクトを削除する
			foreach( Transform item in enemies.transform ) 
			{
				Destroy( item.gameObject );
			}
			foreach( Transform item in items.transform ) 
			{
				Destroy( item.gameObject );
			}
		}

		/// <summary>
		/// 詳細情報セットアップ.
		/// </summary>
		/// <param name="_questInformation">Quest information.</param>
		public void SetupDetail( Tower.Floor _questInformation, 
		                         Action _startQuestAction,
								 Action _reloadEnemyAction,
		                         string _towerName,
		                         int _towerId )
		{
			// リセット
			this.Reset();

			// タイトルロード
			if( I18n.Instance.ContainsKey( "tower_floor_title_" + _towerId.ToString(), "towerDatas" ) ) 
			{
				// A tower-specific title key is used when it exists, and the generic key is the
				// fallback. In both, {0} becomes the tower name and {1} the floor number.
				titleText.text = I18n.Instance.t( "tower_floor_title_" + _towerId.ToString(), "towerDatas" ).Replace( "{0}", _towerName ).Replace( "{1}", _questInformation.FloorNo );
			} else {
				titleText.text = I18n.Instance.t( "tower_floor_title", "tower" ).Replace( "{0}", _towerName ).Replace("{1}",_questInformation.FloorNo);
			}

			// エネミー上昇率
			if( _questInformation.StatusRevisionRate == 0 ) {
				// A rate of 0 hides the whole rate object and blanks its text, so no text is left
				// over from an earlier setup.
				enemyParamRate.SetActive( false );
				enemyParamRateText.text = string.Empty;
			} else {
				enemyParamRate.SetActive( true );
				enemyParamRateText.text = I18n.Instance.t( "enemy_status_rate_up", "tower").Replace( "{0}", _questInformation.StatusRevisionRate.ToString() );
			}
		
			staminaText.text = _questInformation.Stamina.ToString();

			// 敵名
			enemyNameText.text = _questInformation.EnemyName;

			// 前衛表示用MasterCharacterデータ
			this.PlacementEnemiesIcon( _questInformation.IsNpcEnemy, _questInformation.EnemyParams, _questInformation.characterParams );

			// 討伐報酬アイテム指定
			StartCoroutine( this.CreateItemIcons( _questInformation.ItemParams ) );

			// クエスト開始処理参照
			StartQuestAction = _startQuestAction;

			// Both callbacks are replaced on every SetupDetail call, so a button press always runs
			// the most recent floor's actions.
			ReloadEnemyAction = _reloadEnemyAction;

			// アイコン色設定
			if( _questInformation.BattleCount > 0 || !_questInformation.IsReloadEnabled )
			{
				// グレーアウト
				reloadButtonImage.color = Color.gray;
			}
			else
			{
				// 通常カラー
				reloadButtonImage.color = Color.white;
			}
		}

		/// <summary>
		/// エネミーアイコンを配置する.
		/// </summary>
		/// <param name="_masterCharacterParam">エネミーパラメータ.</param>
		private void PlacementEnemiesIcon( bool _isNpcEnemy, List<object> _enemiesData, Dictionary<string,CharacterBattleData> _battleData )
		{
			// Each enemy is built from its raw data and then patched with the stored battle state
			// for that characterId, so the icons show the HP left after battle.
			List<Character> _friendChara = new List<Character>();
			foreach( Dictionary<string,object> enemyData in _enemiesData ) {
		        Character _chara = Character.Create( enemyData );
				Dictionary<string,object> updateParam = new Dictionary<string, object>();
				if(_battleData.ContainsKey(_chara.characterId.ToString() )) {
			        CharacterBattleData _battleChara = _battleData[_chara.characterId.ToString()];
			        // BE-226 詳細画面では現在HPではなく、戦闘後のHPを表示するようにする
			        if( _battleChara.hp >= 0 ) {
			        	// Damage is full HP minus post-battle HP. For example, hp 500 with a
			        	// battle hp of 120 gives damage 380. A negative battle hp leaves damage
			        	// unset.
			        	updateParam.Add( "damage", _chara.hp - _battleChara.hp );
			        }
			        // The ac value is truncated to an int and sent as skill_point.
			        updateParam.Add( "skill_point", ( int )_battleChara.ac );
			    }
			    // This runs even when there is no battle entry. In that case the dictionary is
			    // empty.
			    _chara.UpdateByServerParameters( updateParam );
				_friendChara.Add( _chara );
			}

			//エネミーキャラソート
			_friendChara.Sort((Character a, Character b) => {
				// Ascending by sort. With sort values 3 and 1 the lambda returns 2, so the enemy
				// with 1 comes first.
				return a.sort - b.sort;
			});

			for (int i = 0; i < _friendChara.Count; i++)
			{
				// Icon 作成
				CharacterRawIcon.DefineParts defineParts = _isNpcEnemy ? CharacterRawIcon.DefineParts.HIDE_COST_RARITY_JOB : CharacterRawIcon.DefineParts.HIDE_COST_RARITY_JOB_LEVEL;
				CharacterRawIcon iconObject = CharacterHelper.CreateIcon(
					_friendChara[i],
					defineParts,
					(_chara) => {
						// Tapping an icon opens the character popup under the UIRoot object.
						// _isNpcEnemy is passed in two argument positions.
						CharacterDetailPopup.Show( _chara, GameObject.Find( "UIRoot" ).transform, null, _isNpcEnemy, false, _isNpcEnemy );
					}, false );
				iconObject.transform.SetParent( enemies, false );
				// An enemy with no HP left is grayed out. For example, hp 500 with damage 500
				// gives 0.
				if( _friendChara[i].hp - _friendChara[i].damage <= 0 )
				{
					iconObject.SetIconColor( CharacterRawIcon.IconColors.DISABLE, true );
				}
				LayoutElement le = iconObject.gameObject.AddComponent<LayoutElement>();
				// A minimum 100×100 layout size keeps each icon from collapsing in the parent
				// layout group.
				le.minWidth = 100;
				le.minHeight = 100;
			}

			// 戦闘力表示
			int _power = 0;
			for (int i = 0; i < _friendChara.Count; i++)
			{
				// The power total includes grayed-out enemies with no HP left.
				_power += _friendChara[i].totalPower;
			}
			enemyPowerText.text = _power.ToString();
		}

		/// <summary>
		/// 装備アイコンクリック通知処理.
		/// </summary>
		/// <param name="_equipment">Equipment.</param>
		public void NotifyClickedEquipmentIcon( Equipment _equipment )
		{
			// Loading stays visible until the asynchronous GetInformation callback hides it. The
			// popup is queued from inside that callback.
			LoadingManager.Instance.ShowLoading( 1.0f );

			Transform UIRoot = GameObject.Find( "UIRoot" ).transform;

			_equipment.GetInformation(
				_equipment.equipmentId,
				_equip => {
				LoadingManager.Instance.HideLoading();

				// 装備詳細ポップアップ表示
				PopupManager.Instance.AddImmediately(
					() => {
					EquipmentDetailPopup popup = EquipmentDetailPopup.Show( null );
					popup.transform.SetParent( UIRoot.transform, false );
					popup.SetContents( _equip, null );
					SoundPlayer.Instance.PlayButtonOK();
					return popup.gameObject;
				} );
			} );
		}

		/// <summary>
		/// アイテムアイコンクリック通知処理.
		/// </summary>
		/// <param name="_icon">Icon.</param>
		private void NotifyClickedContentItemIcon(ItemIcon _icon )
		{
			// UIRoot is looked up now and captured by the popup lambda, which PopupManager runs
			// later.
			Transform UIRoot = GameObject.Find( "UIRoot" ).transform;
			
				// アイテム詳細ポップアップ表示
				PopupManager.Instance.AddImmediately(
					() => {

						ItemInformationPopup popup = ItemInformationPopup.Show( 570f, 620f );
						popup.transform.SetParent( UIRoot.transform, false );
						popup.SetContents( _icon.item, _icon.contents );
						SoundPlayer.Instance.PlayButtonOK();
						return popup.gameObject;
					} );

		}

		/// <summary>
		/// アイテムアイコン生成.
		/// </summary>
		/// <returns>The item icon coroutine.</returns>
		/// <param name="_itemId">Item identifier.</param>
		/// <param name="_index">Index.</param>
		private IEnumerator CreateItemIconCoroutine( int _itemId, int _index )
		{
			// Requests data for this one item id. The loop below then yields a frame at a time
			// while the held item's grade is still 0.
			GameManager.Instance.itemHolder.SendItemIds( new List<int>() { _itemId } );
			Item holderItem = GameManager.Instance.itemHolder.Get( _itemId );
			while( holderItem.grade == 0 ) {
				yield return null;
			}

			// Icon 作成
			Item item = Item.Create( _itemId );
			// This is built the same way as the inline path in CreateItemIcons, once the held item
			// has a nonzero grade.
			ItemIcon icon = ItemHelper.CreateIcon( item, ItemIcon.DefineParts.FRAME, true );

			if( icon != null ) {
				icon.transform.SetParent( items, false );
				createdItemIconCount += 1;
			}
		}

		/// <summary>
		/// アイテムアイコン生成.
		/// </summary>
		/// <returns>The item icons.</returns>
		/// <param name="_items">Items.</param>
		private IEnumerator CreateItemIcons( List<object> _items )
		{
			// The count starts again at zero because SetupDetail can run repeatedly on the same
			// view.
			createdItemIconCount = 0;
			for( int i = 0; i < _items.Count; ++i ) {
				// Entries that are not string-keyed dictionaries are skipped and produce no icon.
				Dictionary<string,object> _params = _items[i] as Dictionary<string,object>;
				if( _params == null ) {
					continue;
				}

				int contentType = Extensions.ToInt( _params[ "content_type" ] );
				if( contentType == (int)ItemIcon.Kind.ITEM )
				{	//	アイテム装備.
					// BE-230 報酬のアイテム名称が表示されない [アイテム名称初期表示対応]
					Item holderItem = GameManager.Instance.itemHolder.Get( Extensions.ToInt( _params[ "item_id" ] ) );
					// A grade of 0 sends the item to the waiting coroutine. Yielding on it
					// finishes that icon before the next entry starts, so the icons keep list
					// order.
					if( holderItem.grade == 0 ) {
						yield return StartCoroutine( this.CreateItemIconCoroutine( Extensions.ToInt( _params[ "item_id" ] ), i ) );
					} else {
						// Icon 作成
						Item item = Item.Create( Extensions.ToInt( _params[ "item_id" ] ) );
						ItemIcon icon = ItemHelper.CreateIcon( item, ItemIcon.DefineParts.FRAME, true );
						
						if( icon != null ) {
							icon.transform.SetParent( items, false );
							createdItemIconCount += 1;
						}
					}
				}
				else if( contentType == (int)ItemIcon.Kind.EQUIPMENT )
				{	//	装備.
					// The star level is 1 when the reward data has no "star" key.
					int star = 1;
					if( _params.ContainsKey( "star" ) ) {
						star = Extensions.ToInt( _params[ "star" ] );
					}
					// Icon 作成
					Equipment equipment = Equipment.Create(
						new Dictionary<string, object>() {
							{ "equipment_id", Extensions.ToInt( _params[ "item_id" ] ) },
							{ "star", star }
						} );
					EquipmentIcon icon = EquipmentHelper.CreateIcon( equipment, EquipmentIcon.DefineParts.SIMPLE_ICON, false );
					
					if( icon != null ) {
						// A click on an equipment icon goes to NotifyClickedEquipmentIcon, which
						// loads the full data before it shows the popup.
						icon.notifyClicked = NotifyClickedEquipmentIcon;
						icon.transform.SetParent( items, false );
						createdItemIconCount += 1;
					}
				}
				else
				{	//	指輪、称号、カードサムネイル、カード画像.
					// Every other content type is passed through as is, with a click handler that
					// opens the item information popup.
					ItemIcon icon = ItemHelper.CreateIcon(
						contentType,
						Extensions.ToInt( _params[ "item_id" ] ),
						0,	//	所持枚数0.
						ItemIcon.DefineParts.FRAME,
						false,
						NotifyClickedContentItemIcon );
					
					if( icon != null ) {
						icon.transform.SetParent( items, false );
						createdItemIconCount += 1;
					}
			}
			}

			// The coroutine waits until the icon count reaches the number of icons made. Old
			// children still pending destruction make it end early.
			while( items.childCount < createdItemIconCount )
			{
				yield return null;
			}
		}

		/// <summary>
		/// クエスト開始ボタン押下.
		/// </summary>
		public void OnClickQuestStart()
		{
			SoundPlayer.Instance.PlayButtonOK();
			// The actions are set only by SetupDetail, so a press before any setup does nothing
			// but play the sound.
			if( StartQuestAction != null ) {
				StartQuestAction();
			}
		}

		/// <summary>
		/// エネミー再抽選ボタン押下.
		/// </summary>
		public void OnClickReloadEnemy()
		{
			// There is no sound and no gray check here. The stored action decides what a reload
			// does.
			if( ReloadEnemyAction != null ) {
				ReloadEnemyAction();
			}
		}
	}
}
