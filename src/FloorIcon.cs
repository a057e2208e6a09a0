/*
 * Shows one floor of a tower map as a clickable door or reward symbol, placed at the floor's x,y
 * position. Initialize parents and positions the icon, assigns door and reward sprites for the
 * floor's symbol id, activates one of four image slots depending on whether the floor is cleared,
 * uncleared or current, and sets up an optional reward balloon. Each list holds the slots in
 * SymbolIdx order. The click listener reads onClickAction only when clicked, so SetClickAction may
 * be called before or after Initialize.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

namespace Saga
{
	public class FloorIcon : MonoBehaviour
	{
		/// <summary>
		/// The values are numbered in order from 0, so NPC_BOSS_00 is 6 and NPC_BOSS_09 is 15. The
		/// close and open name lookups rely on this numbering.
		/// </summary>
		private enum SymbolId
		{
			BATTLE,			// 通常戦闘		nomaldoor_00		nomalreword_00
			BATTLE_LARGE,	// 大戦闘		lastdoor_03			lastreword_03
			REWARD,			// 通常報酬		-					nomalreword_00
			REWARD_LARGE,	// 大报酬			-					lastreword_03
			NPC_NORMAL,		// NPC 通常		nomaldoor_00		nomalreword_00
			NPC_LARGE,		// NPC 大			lastdoor_03			lastreword_03
			NPC_BOSS_00,	// NPC BOSS 0	lastdoor_00			lastreword_03
			NPC_BOSS_01,	// NPC BOSS 1	lastdoor_01			lastreword_03
			NPC_BOSS_02,	// NPC BOSS 2	lastdoor_02			lastreword_03
			NPC_BOSS_03,	// NPC BOSS 3	lastdoor_03			lastreword_03
			NPC_BOSS_04,	// NPC BOSS 4	lastdoor_04			lastreword_03
			NPC_BOSS_05,	// NPC BOSS 5	lastdoor_05			lastreword_03
			NPC_BOSS_06,	// NPC BOSS 6	lastdoor_00			lastreword_03
			NPC_BOSS_07,	// NPC BOSS 7	lastdoor_05			lastreword_03
			NPC_BOSS_08,	// NPC BOSS 8	lastdoor_05			lastreword_03
			NPC_BOSS_09,	// NPC BOSS 9	lastdoor_05			lastreword_03
		}

		/// <summary>
		/// Positions in normalImages, clearedImages and currentImages: 0 normal battle, 1 large
		/// battle, 2 normal reward, 3 large reward.
		/// </summary>
		private enum SymbolIdx
		{
			BATTLE_NORMAL,
			BATTLE_LARGE,
			REWARD_NORMAL,
			REWARD_LARGE,
		}
		
		// ボタン コンポーネント
		public Button		button;

		// 通常時SpriteImage
		[SerializeField]
		private List<Image>		normalImages;
		
		// クリア時SpriteImage
		[SerializeField]
		private List<Image>		clearedImages;
		
		// 現在消えてる所を次クリアする番号示す光
		[SerializeField]
		private List<Image>		currentImages;

		// クリア時に表示する王冠アイコン
		[SerializeField]
		private GameObject		clearIcon;

		// ボタン状態毎の表示オブジェクト参照
		[SerializeField]
		private	GameObject			floorIcon;

		// 通路フロア数値表示オブジェクト参照
		[SerializeField]
		private Text				floorText;
		// 区画層数値表示オブジェクト参照
		[SerializeField]
		private Text				floorTextLarge;

		/// <summary>
		/// This balloon previews an uncleared floor's reward. SetAppealReward activates it and
		/// places the reward image inside it.
		/// </summary>
		[SerializeField]
		private GameObject			balloon;

		// フロア情報参照
		private Tower.Floor			floor;

		// アイコンクリック通知ハンドラ
		private UnityAction<Tower.Floor> onClickAction;


        public void Initialize( Dictionary<string,Sprite> _towerResourceSprites, Tower.Floor _floor, Transform _root )
		{
			// 座標設定
			this.transform.SetParent( _root, false );
			// The icon is parented first with worldPositionStays false, so the floor's x,y is read
			// relative to _root's anchors.
			this.GetComponent<RectTransform>().anchoredPosition = new Vector2( _floor.x, _floor.y );
			// フロア記録
			floor = _floor;

			// クリックイベント登録
			button.onClick.AddListener(
				() => { if( onClickAction != null ) {
						onClickAction( floor );
					} 
				} );

			// シンボルIDにより画像設定
			this.SetSprites( _floor.SymbolId, _towerResourceSprites );

			// シンボル設定
			this.SetSymbol( _floor.Type, _floor.SymbolId, _floor.IsClear, _floor.Current, _floor.FloorNo, _towerResourceSprites );

			// 報酬表示設定
			this.SetAppealReward( _floor.AppealRewardType, _floor.AppealRewardId, _floor.AppealRewardAmount, _floor.IsClear );
		}

		/// <summary>
		/// 閉じた扉ファイル名切替.
		/// </summary>
		/// <returns>The symbol close name.</returns>
		/// <param name="_symbolId">Symbol identifier.</param>
		/// <param name="def">Def.</param>
		private string GetSymbolCloseName( int _symbolId, string def ) {
			string ret = def;
			switch( (SymbolId)_symbolId )
			{
			case SymbolId.NPC_NORMAL:
				ret = "icon_nomal_door_close_00";
				break;
			case SymbolId.NPC_LARGE:
				ret = "icon_last_door_close_03";
				break;
			case SymbolId.NPC_BOSS_00:
			case SymbolId.NPC_BOSS_01:
			case SymbolId.NPC_BOSS_02:
			case SymbolId.NPC_BOSS_03:
			case SymbolId.NPC_BOSS_04:
			case SymbolId.NPC_BOSS_05:
				// The boss number is the symbol id minus 6. For example, NPC_BOSS_03 (9) gives
				// "icon_last_door_close_03". NPC_BOSS_06 and the non-NPC ids return def unchanged.
				ret = "icon_last_door_close_0" + ( ( _symbolId - 6 ).ToString() );
				break;
			case SymbolId.NPC_BOSS_07:
			case SymbolId.NPC_BOSS_08:
			case SymbolId.NPC_BOSS_09:
				ret = "icon_last_door_close_05";
				break;
			}
			return ret;
		}

		/// <summary>
		/// 開いた扉ファイル名切替.
		/// </summary>
		/// <returns>The symbol open name.</returns>
		/// <param name="_symbolId">Symbol identifier.</param>
		/// <param name="def">Def.</param>
		public string GetSymbolOpenName( int _symbolId, string def ) { 
			string ret = def;
			switch( (SymbolId)_symbolId )
			{
			case SymbolId.NPC_NORMAL:
				ret = "icon_nomal_door_open_00";
				break;
			case SymbolId.NPC_LARGE:
				ret = "icon_last_door_open_03";
				break;
			case SymbolId.NPC_BOSS_00:
			case SymbolId.NPC_BOSS_01:
			case SymbolId.NPC_BOSS_02:
			case SymbolId.NPC_BOSS_03:
			case SymbolId.NPC_BOSS_04:
			case SymbolId.NPC_BOSS_05:
				// The same offset is used for the open doors. NPC_BOSS_05 (11) gives
				// "icon_last_door_open_05".
				ret = "icon_last_door_open_0" + ( ( _symbolId - 6 ).ToString() );
				break;
			case SymbolId.NPC_BOSS_07:
			case SymbolId.NPC_BOSS_08:
			case SymbolId.NPC_BOSS_09:
				ret = "icon_last_door_open_05";
				break;
			}
			return ret;
		}

		/// <summary>
		/// シンボルID毎の通常/クリア時のSprite切替.
		/// </summary>
		/// <param name="_symbolId">シンボルID.</param>
		/// <param name="_towerResourceSprites"></param>
		private void SetSprites( int _symbolId, Dictionary<string,Sprite> _towerResourceSprites )
		{
			// Every lookup uses the dictionary indexer, so a missing sprite name throws
			// KeyNotFoundException and stops the sprite setup.
			Sprite sprite = null;

			// 未クリア時
			if( normalImages != null && 4 <= normalImages.Count ) {
				// Slots 0 and 1 both use the symbol-based name when there is one. For example,
				// NPC_BOSS_02 puts "icon_last_door_close_02" in both, while BATTLE gets
				// "icon_nomal_door_close" and "icon_last_door_close".
				sprite = _towerResourceSprites[ this.GetSymbolCloseName( _symbolId, "icon_nomal_door_close" ) ];
				normalImages[0].sprite = sprite;

				sprite = _towerResourceSprites[ this.GetSymbolCloseName( _symbolId, "icon_last_door_close" ) ];
				normalImages[1].sprite = sprite;

				sprite = _towerResourceSprites[ "icon_nomal_reword_close" ];
				normalImages[2].sprite = sprite;

				sprite = _towerResourceSprites[ "icon_last_reword_close" ];
				normalImages[3].sprite = sprite;
			}

			// クリア時
			if( clearedImages != null && 4 <= clearedImages.Count ) {

				sprite = _towerResourceSprites[ this.GetSymbolOpenName ( _symbolId, "icon_nomal_door_open" ) ];
				clearedImages[0].sprite = sprite;

				sprite = _towerResourceSprites[ this.GetSymbolOpenName ( _symbolId, "icon_last_door_open" ) ];
				clearedImages[1].sprite = sprite;

				sprite = _towerResourceSprites[ "icon_nomal_reword_open" ];
				clearedImages[2].sprite = sprite;

				sprite = _towerResourceSprites[ "icon_last_reword_open" ];
				clearedImages[3].sprite = sprite;
			}

			// Four entries are required here too, but only the two door glows are assigned. The
			// reward slots keep their prefab sprites.
			if( currentImages != null && 4 <= currentImages.Count ) {

				sprite = _towerResourceSprites[ "img_nomaldoor_eff" ];
				currentImages[0].sprite = sprite;

				sprite = _towerResourceSprites[ "img_lastdoor_eff" ];
				currentImages[1].sprite = sprite;
			}
		}

		/// <summary>
		/// 選択画像のインデクス取得.
		/// </summary>
		/// <returns>The icon index.</returns>
		/// <param name="_symbolId">Symbol identifier.</param>
		private int GetIconIndex( int _symbolId )
		{
			// An id outside the listed cases stays -1, and SetSymbol then shows nothing.
			int index = -1;
			switch( (SymbolId)_symbolId ) {
			case SymbolId.BATTLE:
			case SymbolId.NPC_NORMAL:
				index = (int)SymbolIdx.BATTLE_NORMAL;
				break;
				
			case SymbolId.BATTLE_LARGE:
			case SymbolId.NPC_LARGE:
			case SymbolId.NPC_BOSS_00:
			case SymbolId.NPC_BOSS_01:
			case SymbolId.NPC_BOSS_02:
			case SymbolId.NPC_BOSS_03:
			case SymbolId.NPC_BOSS_04:
			case SymbolId.NPC_BOSS_05:
			case SymbolId.NPC_BOSS_07:
			case SymbolId.NPC_BOSS_08:
			case SymbolId.NPC_BOSS_09:
			case SymbolId.NPC_BOSS_06:
				index = (int)SymbolIdx.BATTLE_LARGE;
				break;
				
			case SymbolId.REWARD:
				index = (int)SymbolIdx.REWARD_NORMAL;
				break;
				
			case SymbolId.REWARD_LARGE:
				index = (int)SymbolIdx.REWARD_LARGE;
				break;
			}
			return index;
		}

		/// <summary>
		/// シンボル画像の切替と表示する番号設定.
		/// </summary>
		/// <param name="_symbolId">Symbol identifier.</param>
		/// <param name="_floorNo">Floor no.</param>
		private void SetSymbol( int _type, int _symbolId, bool _isClear, bool _isCurrent, string _floorNo, Dictionary<string,Sprite> _towerResourceSprites )
		{
			// 切り替えるボタン画像番号取得
            int iconIndex = this.GetIconIndex(_symbolId);
			if( iconIndex < 0 ) {
				return;
			}

			// クリア状態毎のボタン画像切り替え
			if( _isClear ) {
				// Each list is bounds-checked separately before the slot for this symbol is
				// activated.
				if( clearedImages.Count <= iconIndex ) {
					return;
				}
				clearedImages[(int)iconIndex].gameObject.SetActive( true );
			} else {
				if( normalImages.Count <= iconIndex ) {
					return;
				}
				normalImages[(int)iconIndex].gameObject.SetActive( true );

				// The current glow can appear only on uncleared floors. An early return here also
				// skips the floor number below.
				if( _isCurrent ) {
					if( currentImages.Count <= iconIndex ) {
						return;
					}
					currentImages[(int)iconIndex].gameObject.SetActive( true );
				}
			}

			// 通路のみ番号を上書きする.
			if( _type == (int)Tower.EM_FLOOR_TYPE.PASSAGE )
			{
				if( _isClear ) {
					// クリア済みアイコン表示
					clearIcon.SetActive( true );
				}

				floorIcon.SetActive( true );
				// Large battle symbols use the separate large text, and all other indices use the
				// normal one.
				if( iconIndex == (int)SymbolIdx.BATTLE_LARGE )
				{
					floorTextLarge.gameObject.SetActive( true );
					floorTextLarge.text = _floorNo;
				}
				else
				{
					floorText.gameObject.SetActive( true );
					floorText.text = _floorNo;
				}
			}
		}

		/// <summary>
		/// 報酬値設定.
		/// </summary>
		/// <param name="_type">Type.</param>
		/// <param name="_id">Identifier.</param>
		/// <param name="_amount">Amount.</param>
		private void SetAppealReward( int _type, int _id, int _amount, bool _isClear )
		{
			// クリア済み or 報酬が無い場合は何もしない
			if( _isClear || _type == 0 ) {
				return;
			}

			// The reward is wrapped as content data with id, type and amount, so ContentHelper can
			// build its image.
			ContentData contentData = new ContentData(
				new Dictionary<string, System.Object>() { 
				{ "content_id", _id },
				{ "content_type", _type },
				{ "content_amount", _amount } } );

			Transform icon = ContentHelper.CreateImage( contentData );
			if( icon == null ) {
				return;
			}
			
			// The balloon is activated before the emitter lookup. If the emitter is not found, the
			// balloon still shows, with no icon in it.
			balloon.SetActive( true );
			Transform emitterTransform = balloon.transform.FindChild( "DropItem" ).FindChild( "IconEmitter" );
			if( emitterTransform == null ) {
				return;
			}
			// SetParent keeps the world transform here, so the scale and local position are reset
			// to center the icon at the emitter.
			icon.SetParent( emitterTransform );
			icon.localScale = new Vector3( 1f, 1f, 1f );
			icon.localPosition = new Vector3( 0f, 0f, 0f );
		}

		/// <summary>
		/// クリック時の動作を登録
		/// </summary>
		/// <param name="_onClickAction">On click action.</param>
		public void SetClickAction( UnityAction<Tower.Floor> _onClickAction )
		{
			// This replaces any earlier handler, so only the most recent action runs on a click.
			onClickAction = _onClickAction;
		}
	}
}
