/*
 * Shows one guild as a row in an infinitely scrolling list and handles that row's information and
 * join-request buttons. The scroll asks for a row through UpdateItem with an index, the generator
 * supplies the matching GuildData, and Initialize rewrites the texts, the icon, the frame sprites
 * and the button states from it. The request button goes through GuildMain, and its completion
 * callbacks call SetHasEnrolled, which updates the data and runs Initialize again. The emblem icon
 * and the information-button sprite are created once per instance and kept when the row is reused
 * for other data.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Saga.InfiniteScrolls;

namespace Saga
{
	/// <summary>
	/// The same instance can be filled many times with different guilds, so Initialize has to
	/// overwrite every displayed value rather than rely on what an earlier call left behind.
	/// </summary>
	public class GuildListUIView : UIBehaviour, InfiniteScrolls.Item
	{
		[SerializeField] GuildMain main;
		[SerializeField] Text textGuildName;
		[SerializeField] Text textGuildLevel;
		[SerializeField] Text textMasterName;
		[SerializeField] Text textNum;
		[SerializeField] Text textActivity;
		[SerializeField] Text textChat;
		[SerializeField] Text textPlayPeak;
		[SerializeField] Text textJoinRule;
		[SerializeField] Text textTerrain;
		[SerializeField] Text textLocaleId;
		[SerializeField] Text textIntroduction;
		[SerializeField] Text textButtonRequest;
		[SerializeField] GameObject goButtonRequest;
		[SerializeField] GameObject goButtonRequestOff;
		[SerializeField] Transform trnGuildIcon;

		[SerializeField] Sprite spriteBaseFrameOn;
		[SerializeField] Sprite spriteBaseFrameOff;
		[SerializeField] Image imageBaseFrame;

		[SerializeField] Sprite spriteNameOn;
		[SerializeField] Sprite spriteNameOff;
		[SerializeField] Image imageMasterName;
		[SerializeField] Image imageNum;

		[SerializeField] Sprite spriteParamNameOn;
		[SerializeField] Sprite spriteParamNameOff;
		[SerializeField] Image imageActivity;
		[SerializeField] Image imageChat;
		[SerializeField] Image imagePlayPeak;
		[SerializeField] Image imageJoinRule;
		[SerializeField] Image imageTerrain;
		[SerializeField] Image imageLocaleId;

		[SerializeField] Sprite spriteParamOn;
		[SerializeField] Sprite spriteParamOff;
		[SerializeField] Image imageActivityParam;
		[SerializeField] Image imageChatParam;
		[SerializeField] Image imagePlayPeakParam;
		[SerializeField] Image imageJoinRuleParam;
		[SerializeField] Image imageTerrainParam;
		[SerializeField] Image imageLocaleIdParam;
		[SerializeField] Image imageIntroduction;

		[SerializeField] Image imageButtonInformation;

		[SerializeField] ToggleDisableButton tdbRequest;
		[SerializeField] GuildsListGenerator generator;
		[SerializeField] GameObject labelMemberNumber;
		[SerializeField] GameObject iconMemberNumber;

		public GuildData data;
		/// <summary>
		/// Stored again on each Initialize; OnInformation reads it to decide which information
		/// screen to open.
		/// </summary>
		Guild guild;
		GuildIcon icon;
		/// <summary>
		/// Set after the first Initialize with data, so the information-button sprite is requested
		/// only once per row instance and not every time the row is reused.
		/// </summary>
		bool loadedAssetImage = false;
		/// <summary>
		/// Recomputed in each Initialize; it stays false when the player has no guild.
		/// </summary>
		bool isMyGuild = false;

		// 申請中表示を変更するかどうか.
		bool enableChangeEnrolledBackground = true;

		public void UpdateItem (int _count)
		{
			// The index becomes a data lookup. If the lookup gives null, Initialize stores it but
			// changes nothing on screen.
			Initialize (generator.GetData (_count));
		}

		/// <summary>
		/// Passing _changeEnrolled as false keeps the plain frame even for a guild the player has
		/// applied to. The highlighted frame needs this flag, enableChangeEnrolledBackground and
		/// data.hasEnrolled all to be true.
		/// </summary>
		public void Initialize (GuildData _data, bool _changeEnrolled = true)
		{
			this.data = _data;
			guild = GameManager.GetGuild ();
			if (data != null) {
				isMyGuild = GameManager.GetGuild ().playerGuild != null && data.guildId == GameManager.GetGuild ().playerGuild.guildId;

				textGuildName.text = data.name;
				textGuildLevel.text = string.Format (I18n.Instance.t ("guild_level_with_num", ""), data.level);
				textMasterName.text = data.masterName;
				// For example, 12 members out of 30 shows "12/30".
				textNum.text = data.cntMembers + "/" + data.maxMembers;
				if( I18n.Instance.isJapanese ) {
					labelMemberNumber.SetActive( true );
					iconMemberNumber.SetActive( false );
				} else {
					labelMemberNumber.SetActive( false );
					iconMemberNumber.SetActive( true );
				}

				// プレイ時間帯.
				textActivity.text = I18n.Instance.t(string.Format("guild_activity_{0:D2}", (int)data.cfgActivity ), "guild");

				// プレイのピーク.
				textPlayPeak.text = I18n.Instance.t(string.Format("guild_play_peak_{0:D2}", (int)data.cfgPlayPeak ), "guild");

				// チャット.
				textChat.text = I18n.Instance.t(string.Format("guild_chat_{0:D2}", (int)data.cfgChat ), "guild");

				// 入会.
				textJoinRule.text = I18n.Instance.t( string.Format( "guild_join_rule_{0:D2}", (int)data.cfgJoinRule ), "guild" );

				// 活動地域.
				textTerrain.text = I18n.Instance.t( string.Format( "terrain_region_{0:D2}", (int)data.cfgTerrain ), "guild" );

				// 言語圏.
				textLocaleId.text = I18n.Instance.GetTextFromLocaleId( data.cfgLocaleId );

				// 紹介文
				textIntroduction.text = data.intro;

				// パラメータ関連テキストは一度下げる
				textChat.transform.parent.gameObject.SetActive( false );
				// After this hide-then-show pair, only the chat and play-peak groups are visible.
				// The terrain and locale groups stay hidden even though their texts are filled in.
				textPlayPeak.transform.parent.gameObject.SetActive( false );
				textTerrain.transform.parent.gameObject.SetActive( false );
				textLocaleId.transform.parent.gameObject.SetActive( false );

				// パラメータ関連テキストは再度表示する
				textChat.transform.parent.gameObject.SetActive( true );
				textPlayPeak.transform.parent.gameObject.SetActive( true );

				// ギルドアイコン.
				if( icon == null ) {
					// The first call creates the icon and parents it without keeping its world
					// position, so it takes the slot's local layout. Later calls only re-apply the
					// emblem ids, so reused rows never end up with more than one icon.
					icon = GuildHelper.CreateIcon( data );
					icon.transform.SetParent( trnGuildIcon, false );
				} else {
					icon.Initialize( data.emblemEquipmentId, data.emblemSkillId );
				}

				// ご申請中かどうか.
				if( enableChangeEnrolledBackground && _changeEnrolled && data.hasEnrolled ) {
					imageBaseFrame.sprite = spriteBaseFrameOn;
					imageMasterName.sprite = spriteNameOn;
					imageNum.sprite = spriteNameOn;
					imageActivity.sprite = spriteParamNameOn;
					imageChat.sprite = spriteParamNameOn;
					imagePlayPeak.sprite = spriteParamNameOn;
					imageJoinRule.sprite = spriteParamNameOn;
					imageTerrain.sprite = spriteParamNameOn;
					imageLocaleId.sprite = spriteParamNameOn;
					imageActivityParam.sprite = spriteParamOn;
					imageChatParam.sprite = spriteParamOn;
					imagePlayPeakParam.sprite = spriteParamOn;
					imageJoinRuleParam.sprite = spriteParamOn;
					imageTerrainParam.sprite = spriteParamOn;
					imageLocaleIdParam.sprite = spriteParamOn;
					imageIntroduction.sprite = spriteParamOn;
				} else {
					imageBaseFrame.sprite = spriteBaseFrameOff;
					imageMasterName.sprite = spriteNameOff;
					imageNum.sprite = spriteNameOff;
					imageActivity.sprite = spriteParamNameOff;
					imageChat.sprite = spriteParamNameOff;
					imagePlayPeak.sprite = spriteParamNameOff;
					imageJoinRule.sprite = spriteParamNameOff;
					imageTerrain.sprite = spriteParamNameOff;
					imageLocaleId.sprite = spriteParamNameOff;
					imageActivityParam.sprite = spriteParamOff;
					imageChatParam.sprite = spriteParamOff;
					imagePlayPeakParam.sprite = spriteParamOff;
					imageJoinRuleParam.sprite = spriteParamOff;
					imageTerrainParam.sprite = spriteParamOff;
					imageLocaleIdParam.sprite = spriteParamOff;
					imageIntroduction.sprite = spriteParamOff;
				}

				if( ! loadedAssetImage ) {
					// The button is transparent only while the requests are issued and is made
					// opaque again at the end of this block, whether or not a callback has run.
					// The sprite itself is set inside the callbacks.
					imageButtonInformation.color = new Color( 1, 1, 1, 0 );
					
					if (I18n.Instance.isJapanese) {
						// アセットバンドル名
						var path = ResourceManager.GetGuildAssetPath ();
						Singleton<ResourceManager>.Instance.GetAssetBundle( path, AssetType.SPRITESHEET, true, ( UnityEngine.Object _pathes ) => {
							// 情報ボタン.
							imageButtonInformation.sprite = Singleton<ResourceManager>.Instance.FetchGuildSprite("btn_information");
						} );
						
					} else {
						// Non-Japanese builds read a global sprite sheet at DIR_IMAGE_GLOBAL +
						// "UI/Guild/guild". When IsExist reports it missing, nothing is requested
						// and the button keeps its current sprite.
						string filePath = "UI/Guild/";
						string fileName = "guild";
						string path = ResourceManager.DIR_IMAGE_GLOBAL + filePath + fileName;
						
						if( Singleton<ResourceManager>.Instance.IsExist( path ) ) {
							Singleton<ResourceManager>.Instance.GetAssetBundle(path, AssetType.SPRITESHEET, false, ( UnityEngine.Object _object ) => {
								// 情報ボタン.
								imageButtonInformation.sprite = Singleton<ResourceManager>.Instance.FetchGlobalSprite( filePath, fileName, "btn_information");
							} );
						}
					}
					imageButtonInformation.color = new Color( 1, 1, 1, 1 );

					loadedAssetImage = true;
				}

				// ギルド参加申請ボタン.
				textButtonRequest.text = (data.hasEnrolled) ? I18n.Instance.t ("request_cancel", "guild") : I18n.Instance.t ("request", "guild");

				// While an application is pending, tdbRequest is inactive and the label reads as a
				// cancel.
				tdbRequest.SetActive( ! data.hasEnrolled );
				// For the player's own guild, the switched-off button is shown in place of the
				// active one.
				goButtonRequest.SetActive( ! isMyGuild );
				goButtonRequestOff.SetActive( isMyGuild );
			}
		}

		public void OnInformation () 
		{
			SoundPlayer.Instance.PlayButtonOK ();

			// Opens the own-guild screen when the ids match; any other guild is opened by its id.
			if( guild.playerGuild != null && guild.playerGuild.guildId == this.data.guildId ) {
				main.ShowInformation ();
			} else {
				main.ShowOtherInformation( this.data.guildId );
			}
		}

		public void OnRequest ()
		{
			// On the player's own guild, the button plays the cancel sound and shows an error, and
			// no request is sent.
			if(! isMyGuild){
				SoundPlayer.Instance.PlayButtonOK ();
			
				if (!data.hasEnrolled) {
					main.JoinRequest (data, () => {
						// The row is marked as applied only when the guild's join rule is APPROVE.
						// Under any other rule, the row is left unchanged after the request.
						if( data.cfgJoinRule == GuildConst.JOIN_RULE.APPROVE ) {
							SetHasEnrolled( true );
						}
					});
				} else {
					// A successful cancel clears the flag, and the highlight and button label are
					// then redrawn.
					main.CancelJoinRequest (data, () => {
						SetHasEnrolled (false);
					}, true);
				}
		
			}else{
				SoundPlayer.Instance.PlayButtonCancel ();
				MessageBox.Show( I18n.Instance.t( "error_cannot_request_my_guild", "guild"), null, null);
			}
		}

		public void SetHasEnrolled (bool _hasEnrolled)
		{
			data.SetHasEnrolled (_hasEnrolled);
			// Re-renders with _changeEnrolled set to true, so the frame follows the new flag
			// unless enableChangeEnrolledBackground has been turned off.
			Initialize (this.data, true);
		}
	
		// 申請中表示を変更するかどうか.
		public void EnableChangeEnrolledBackground( bool _bool ) {
			// Only later Initialize calls read this flag; the sprites already shown stay as they
			// are until the row is refreshed.
			enableChangeEnrolledBackground = _bool;
		}
	}
}
