/*
 * Fills one ranking row from an OtherPlayer, from the local Player, or from GuildData. Each
 * Initialize overload first releases the OtherPlayer notify listener held from a prior call. It
 * then sets the rank, name, level, relation icons, avatar, last login and guild master. Finally it
 * picks the score line from the parent view's typeTab. SetView must run before Initialize or a
 * click, because both read view.typeTab. One avatar icon object is reused across calls, and
 * follow, follower and block callbacks from the OtherPlayer keep the icons and its state in step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// ランキングプレイヤー表示用ビュー
	/// </summary>
	public class RankingPlayerView : MonoBehaviour, OtherPlayer.IChangeStateListener, NotifyHandler.INotifyListener
	{
		/// <summary>
		/// Players is set by the Player overload and Others by the OtherPlayer overload; the guild
		/// overload leaves the value as it was, and OnClickShowDescription fetches details only for
		/// Others.
		/// </summary>
		public enum AllianceType
		{
			Players = 0,
			Others
		}

		/// <summary>
		/// Chooses the localized label in ChangeMessageText; NONE yields an empty label, which
		/// hides messageBase.
		/// </summary>
		public enum MessageTextType
		{
			NONE = 0,
			TOTAL_POWER,
			ARENA_POWER,
			GUILD_EXP,
			GUILD_BATTLE_RANK_POINT,
			EVENT_POINT,
		}

		/// <summary>
		/// Parent of the score label and text; ChangeMessageText keeps it active only while a label
		/// is shown.
		/// </summary>
		[SerializeField]
		private GameObject messageBase = null;
		[SerializeField]
		private Text messageLabel = null;
		[SerializeField]
		private Text messageText = null;

		/// <summary>
		/// Used for ranks 1 to 3; every other rank is written to playerRankText instead.
		/// </summary>
		[SerializeField]
		private Image playerRankImage = null;
		[SerializeField]
		private Text playerRankText = null;
		[SerializeField]
		private Text playerNameText = null;
		[SerializeField]
		private Text playerLevelText = null;
		[SerializeField]
		private GameObject followIcon = null;
		[SerializeField]
		private GameObject followerIcon = null;
		[SerializeField]
		private GameObject blockIcon = null;

		/// <summary>
		/// Parent for the created avatar or guild icon; when unassigned, every SetPlayerAvator
		/// overload returns without touching playerIcon.
		/// </summary>
		[SerializeField]
		private GameObject playerIconEmitter = null;
		[SerializeField]
		private GameObject guildIconEmitter = null;

		[SerializeField]
		private Text playerLastLoginLabel = null;
		[SerializeField]
		private Text playerLastLoginText = null;

		[SerializeField]
		private GameObject guildMasterIcon = null;
		[SerializeField]
		private Text guildMasterText = null;

		[SerializeField]
		private Button descriptionButton = null;

		[SerializeField]
		private Sprite rank1Sprite = null;
		[SerializeField]
		private Sprite rank2Sprite = null;
		[SerializeField]
		private Sprite rank3Sprite = null;

		/// <summary>
		/// Set through SetView; Initialize and OnClickShowDescription dereference it without a
		/// check.
		/// </summary>
		private RankingUIView view = null;
		/// <summary>
		/// Created on first use and reused by later Initialize calls; it holds either an AvatarIcon
		/// or a GuildIcon, and it is replaced when a row switches between player and guild data.
		/// </summary>
		private MonoBehaviour playerIcon = null;
		private AllianceType allianceType = AllianceType.Others;
		/// <summary>
		/// The player this row listens to; its listener is released on re-initialization and in
		/// OnDestroy.
		/// </summary>
		private OtherPlayer otherPlayer = null;
		/// <summary>
		/// Read by OnClickShowDescription on the guild tabs to pass the guildId.
		/// </summary>
		private GuildData guildData = null;

		private void Awake()
		{
			// the row's description button shows the player's details, as the row's prefab wires it
			this.descriptionButton.onClick.AddListener(OnClickShowDescription);
		}

		/// <summary>
		/// _param and _eventId are used only on tabs outside the personal and arena groups, where
		/// _param is shown as the event score.
		/// </summary>
		public virtual void Initialize(OtherPlayer _other, int _rank, int _param, int _eventId)
		{
			// Releases the earlier player's listener before registering for the new one, so a
			// reused row stops reacting to the old player's state changes.
			if(otherPlayer != null)
			{
				otherPlayer.DisposeNotifyListener();
			}

			this.allianceType = AllianceType.Others;
			this.otherPlayer = _other;
			otherPlayer.AddNotifyListener(this);

			SetPlayerRank(_rank);
			SetPlayerName(_other.name);
			SetPlayerLevel((int)_other.level, false);
			ActivateFollowIcon(_other.state.follow);
			ActivateFollowerIcon(_other.state.follower);
			ActivateBlockIcon(_other.state.block);
			SetPlayerAvator(_other);
			// NPC rows pass null, which blanks both the last-login label and its text.
			SetLastLogin((_other.isNpcPlayer == true) ? null : _other.lastPlayTime);
			SetGuildMaster(null);

			// typeTab is an int, so each case casts the RankingTab value to compare.
			switch(this.view.typeTab)
			{
			case (int)RankingUIView.RankingTab.PERSONAL_ALL:
			case (int)RankingUIView.RankingTab.PERSONAL_FRIEND:
				ChangeMessageText(RankingPlayerView.MessageTextType.TOTAL_POWER, _other.totalPower.ToString());
				break;
			case (int)RankingUIView.RankingTab.ARENAL_ALL:
			case (int)RankingUIView.RankingTab.ARENAL_FRIEND:
				// A totalPower of -2 clears the score line entirely; any other negative value, or
				// any NPC, shows "-". For example, -1 gives "-" and 1500 gives "1500".
				if(_other.totalPower == -2)
				{
					ChangeMessageText(RankingPlayerView.MessageTextType.NONE);
				}
				else
				{
					ChangeMessageText(RankingPlayerView.MessageTextType.ARENA_POWER, (_other.totalPower < 0 || _other.isNpcPlayer == true) ? "-" : _other.totalPower.ToString());
				}
				break;
			default:
				ChangeMessageText(RankingPlayerView.MessageTextType.EVENT_POINT, _param.ToString(), _eventId);
				break;
			}

			// The description button is disabled on the local player's own row and on NPC rows,
			// and enabled otherwise.
			if(GameManager.GetPlayer().playerId == otherPlayer.playerId || otherPlayer.isNpcPlayer == true)
			{
				this.descriptionButton.interactable = false;
			}
			else
			{
				this.descriptionButton.interactable = true;
			}
		}

		/// <summary>
		/// The follow, follower and block icons are forced off for the local player, and the score
		/// comes from _param rather than from fields of _player.
		/// </summary>
		public virtual void Initialize(Player _player, int _rank, int _param, int _eventId)
		{
			if(otherPlayer != null)
			{
				otherPlayer.DisposeNotifyListener();
			}

			this.allianceType = AllianceType.Players;

			SetPlayerRank(_rank);
			SetPlayerName(_player.name);
			SetPlayerLevel((int)_player.level, false);
			ActivateFollowIcon(false);
			ActivateFollowerIcon(false);
			ActivateBlockIcon(false);
			SetPlayerAvator(_player);
			SetLastLogin(null);
			SetGuildMaster(null);

			switch(this.view.typeTab)
			{
			case (int)RankingUIView.RankingTab.PERSONAL_ALL:
			case (int)RankingUIView.RankingTab.PERSONAL_FRIEND:
				ChangeMessageText(RankingPlayerView.MessageTextType.TOTAL_POWER, _param.ToString());
				break;
			case (int)RankingUIView.RankingTab.ARENAL_ALL:
			case (int)RankingUIView.RankingTab.ARENAL_FRIEND:
				ChangeMessageText(RankingPlayerView.MessageTextType.ARENA_POWER, _param.ToString());
				break;
			default:
				ChangeMessageText(RankingPlayerView.MessageTextType.EVENT_POINT, _param.ToString(), _eventId);
				break;
			}

			// The local player's row never opens a detail view.
			this.descriptionButton.interactable = false;
		}

		/// <summary>
		/// When _param has a value, it replaces the guild's own exp or rank point. For example,
		/// _param 500 shows "500", while null shows guildData.exp on the GUILD tab.
		/// </summary>
		public virtual void Initialize(GuildData _guildData, int _rank, int? _param = null)
		{
			if(otherPlayer != null)
			{
				otherPlayer.DisposeNotifyListener();
			}

			this.guildData = _guildData;

			SetPlayerRank(_rank);
			SetPlayerName(_guildData.name);
			// true selects the guild-level string instead of the player-level string.
			SetPlayerLevel((int)_guildData.level, true);
			ActivateFollowIcon(false);
			ActivateFollowerIcon(false);
			ActivateBlockIcon(false);
			SetPlayerAvator(_guildData);
			SetLastLogin(null);
			SetGuildMaster(_guildData.masterName);

			switch(this.view.typeTab)
			{
			case (int)RankingUIView.RankingTab.GUILD:
				ChangeMessageText(RankingPlayerView.MessageTextType.GUILD_EXP, _param.HasValue ? _param.ToString() : _guildData.exp.ToString());
				break;
			case (int)RankingUIView.RankingTab.GUILD_BATTLE:
				ChangeMessageText(RankingPlayerView.MessageTextType.GUILD_BATTLE_RANK_POINT, _param.HasValue ? _param.ToString() : _guildData.guildBattleRankPoint.ToString());
				break;
			default:
				ChangeMessageText(RankingPlayerView.MessageTextType.NONE);
				break;
			}

			// Disables the button only for the local player's own guild; when GetGuild or
			// playerGuild is null, every guild row stays clickable.
			if(GameManager.GetGuild() != null && GameManager.GetGuild().playerGuild != null && _guildData.guildId == GameManager.GetGuild().playerGuild.guildId)
			{
				this.descriptionButton.interactable = false;
			}
			else
			{
				this.descriptionButton.interactable = true;
			}
		}

		/// <summary>
		/// Returns early if messageText is unassigned. TOTAL_POWER and ARENA_POWER share the
		/// "total_power" label. EVENT_POINT builds its key from the event id, so eventId 12 looks
		/// up "event_score_12" with the extra argument "event_data".
		/// </summary>
		public void ChangeMessageText(RankingPlayerView.MessageTextType _msgType, string _text = null, int _eventId = 0)
		{
			if(this.messageText == null) { return; }

			var label = string.Empty;
			var message = string.Empty;

			switch(_msgType)
			{
			case MessageTextType.TOTAL_POWER:
				label = I18n.Instance.t("total_power");
				message = _text;
				break;
			case MessageTextType.ARENA_POWER:
				label = I18n.Instance.t("total_power");
				message = _text;
				break;
			case MessageTextType.GUILD_EXP:
				label = I18n.Instance.t("acquisition_guild_exp", "guild");
				message = _text;
				break;
			case MessageTextType.GUILD_BATTLE_RANK_POINT:
				label = I18n.Instance.t("guild_battle_rank_point");
				message = _text;
				break;
			case MessageTextType.EVENT_POINT:
				label = I18n.Instance.t("event_score_" + _eventId, "event_data");
				message = _text;
				break;
			case MessageTextType.NONE:
			default:
				label = string.Empty;
				message = string.Empty;
				break;
			}

			this.messageLabel.text = label;
			this.messageText.text = message;
			// messageBase is toggled only when its state must change: it is shown when a label
			// exists and hidden when the label is empty.
			if(this.messageBase.activeSelf == false && label != string.Empty)
			{
				this.messageBase.SetActive(true);
			}
			else if(this.messageBase.activeSelf == true && label == string.Empty)
			{
				this.messageBase.SetActive(false);
			}
		}

		public void SetView(RankingUIView _view)
		{
			this.view = _view;
		}

		/// <summary>
		/// The first call creates the icon through AvatarHelper and parents it with
		/// worldPositionStays false, so it takes the emitter's local layout. Later calls
		/// reinitialize an existing AvatarIcon. A non-AvatarIcon is destroyed immediately and the
		/// method recurses; Unity's == null is true for destroyed objects, so the recursion takes
		/// the create branch.
		/// </summary>
		private void SetPlayerAvator(OtherPlayer _other)
		{
			if(this.playerIconEmitter == null) { return; }

			if(this.playerIcon == null)
			{
				this.playerIcon = AvatarHelper.CreateIcon(_other);
				this.playerIcon.transform.SetParent(this.playerIconEmitter.transform, false);
			}
			else
			{
				if(!(this.playerIcon is AvatarIcon))
				{
					GameObject.DestroyImmediate(this.playerIcon.gameObject);
					SetPlayerAvator(_other);
					return;
				}

				(this.playerIcon as AvatarIcon).Initialize(_other.iconId, _other.iconFrameId, _other.playerId);
				(this.playerIcon as AvatarIcon).SetNPC(_other.isNpcPlayer);
			}

			// Runs after both the create and the reinit path, so none of the icon's images
			// intercept pointer events.
			var images = this.playerIcon.transform.GetComponentsInChildren<Image>();
			foreach(var image in images)
			{
				image.raycastTarget = false;
			}
		}

		/// <summary>
		/// Same reuse-or-replace pattern as the OtherPlayer overload, without the NPC flag or the
		/// raycast step.
		/// </summary>
		private void SetPlayerAvator(Player _player)
		{
			if(this.playerIconEmitter == null) { return; }

			if(this.playerIcon == null)
			{
				this.playerIcon = AvatarHelper.CreateIcon(_player);
				this.playerIcon.transform.SetParent(this.playerIconEmitter.transform, false);
			}
			else
			{
				if(!(this.playerIcon is AvatarIcon))
				{
					GameObject.DestroyImmediate(this.playerIcon.gameObject);
					SetPlayerAvator(_player);
					return;
				}

				(this.playerIcon as AvatarIcon).Initialize(_player.iconId, _player.iconFrameId, _player.playerId);
			}
		}

		/// <summary>
		/// Builds a GuildIcon through GuildHelper and refreshes it from the emblem equipment and
		/// skill ids; any other icon type is destroyed and re-created.
		/// </summary>
		private void SetPlayerAvator(GuildData _guildData)
		{
			if(this.playerIconEmitter == null) { return; }

			if(this.playerIcon == null)
			{
				this.playerIcon = GuildHelper.CreateIcon(_guildData);
				this.playerIcon.transform.SetParent(this.playerIconEmitter.transform, false);
			}
			else
			{
				if(!(this.playerIcon is GuildIcon))
				{
					GameObject.DestroyImmediate(this.playerIcon.gameObject);
					SetPlayerAvator(_guildData);
					return;
				}

				(this.playerIcon as GuildIcon).Initialize(_guildData.emblemEquipmentId, _guildData.emblemSkillId);
			}
		}

		/// <summary>
		/// Ranks 1 to 3 show a sprite, and 0 shows "-". Every other value, negatives included, is
		/// printed as a number, so 4 shows "4".
		/// </summary>
		private void SetPlayerRank(int _rank)
		{
			if(this.playerRankText == null) { return; }

			if(_rank == 1)
			{
				this.playerRankImage.gameObject.SetActive(true);
				this.playerRankText.gameObject.SetActive(false);
				this.playerRankImage.sprite = this.rank1Sprite;
			}
			else if(_rank == 2)
			{
				this.playerRankImage.gameObject.SetActive(true);
				this.playerRankText.gameObject.SetActive(false);
				this.playerRankImage.sprite = this.rank2Sprite;
			}
			else if(_rank == 3)
			{
				this.playerRankImage.gameObject.SetActive(true);
				this.playerRankText.gameObject.SetActive(false);
				this.playerRankImage.sprite = this.rank3Sprite;
			}
			else if(_rank == 0)
			{
				this.playerRankImage.gameObject.SetActive(false);
				this.playerRankText.gameObject.SetActive(true);
				this.playerRankText.text = "-";
			}
			else
			{
				this.playerRankImage.gameObject.SetActive(false);
				this.playerRankText.gameObject.SetActive(true);
				this.playerRankText.text = _rank.ToString();
			}
		}

		private void SetPlayerName(string _name)
		{
			if(this.playerNameText == null) { return; }

			this.playerNameText.text = _name;
		}

		/// <summary>
		/// Substitutes the level into "{0}" of the localized template, so a level of 25 fills that
		/// placeholder with "25".
		/// </summary>
		private void SetPlayerLevel(int _level, bool _isGuild)
		{
			if(this.playerLevelText == null) { return; }

			if(_isGuild)
			{
				this.playerLevelText.text = I18n.Instance.t("guild_level_with_num").Replace("{0}", _level.ToString());
			}
			else
			{
				this.playerLevelText.text = I18n.Instance.t("lv_with_param").Replace("{0}", _level.ToString());
			}
		}

		private void ActivateFollowIcon(bool _follow)
		{
			if(this.followIcon == null) { return; }

			this.followIcon.SetActive(_follow);
		}

		private void ActivateFollowerIcon(bool _follower)
		{
			if(this.followerIcon == null) { return; }

			this.followerIcon.SetActive(_follower);
		}

		private void ActivateBlockIcon(bool _block)
		{
			if(this.blockIcon == null) { return; }

			this.blockIcon.SetActive(_block);
		}

		/// <summary>
		/// A null or empty value blanks both the label and the text, so no "last play time" caption
		/// is left behind.
		/// </summary>
		private void SetLastLogin(string _text)
		{
			if(this.playerLastLoginText == null) { return; }

			var label = string.Empty;
			var message = string.Empty;

			if (!string.IsNullOrEmpty(_text)) {
				label = I18n.Instance.t("last_play_time");
				message = _text;
			}
			this.playerLastLoginLabel.text = label;
			this.playerLastLoginText.text = message;
		}

		/// <summary>
		/// A non-empty name shows both the icon and the text; otherwise both are hidden and the
		/// text is cleared.
		/// </summary>
		private void SetGuildMaster(string _text)
		{
			if(this.guildMasterText == null) { return; }

			if(!string.IsNullOrEmpty(_text))
			{
				this.guildMasterIcon.SetActive(true);
				this.guildMasterText.gameObject.SetActive(true);
				this.guildMasterText.text = _text;
			}
			else
			{
				this.guildMasterIcon.SetActive(false);
				this.guildMasterText.gameObject.SetActive(false);
				this.guildMasterText.text = string.Empty;
			}
		}

		/// <summary>
		/// [Callback] プレイヤー情報詳細表示ボタンをクリックしたら呼ばれる
		/// </summary>
		public void OnClickShowDescription()
		{
			// On the guild tabs, the tab group is stored under "tabType" for the RANKING scene,
			// then the OTHER_GUILD scene loads with this row's guildId.
			switch(this.view.typeTab)
			{
			case (int)RankingUIView.RankingTab.GUILD:
				SceneManager.Instance.StoreSceneData(
					SceneManager.SceneId.RANKING,
					new Dictionary<string, object>()
					{
						{ "tabType", RankingUIView.TypeRankTabGroups.GUILD }
					});
				SceneManager.Instance.LoadScene(
					SceneManager.SceneId.OTHER_GUILD,
					new Dictionary<string, object>()
					{
						{ "guildId", this.guildData.guildId }
					});
				break;
			case (int)RankingUIView.RankingTab.GUILD_BATTLE:
				SceneManager.Instance.StoreSceneData(
					SceneManager.SceneId.RANKING,
					new Dictionary<string, object>()
					{
						{ "tabType", RankingUIView.TypeRankTabGroups.GUILD_BATTLE }
					});
				SceneManager.Instance.LoadScene(
					SceneManager.SceneId.OTHER_GUILD,
					new Dictionary<string, object>()
					{
						{ "guildId", this.guildData.guildId }
					});
				break;
			// Every other tab dereferences otherPlayer. NPC rows and local-player rows do nothing
			// here except play the sound.
			default:
				if(otherPlayer.isNpcPlayer == true)
				{
					// 情報表示は無し
				}
				else
				{
					if(this.allianceType == AllianceType.Others)
					{
						// The fetched OtherPlayer arrives in the callback. There the request
						// object is disposed, this row is registered as a listener on the result,
						// and the information panel opens under the view's transform.
						var info = new PlayerInformation();
						info.Initialize();
						info.GetPlayerOtherInformation(otherPlayer.playerId, 5, (_otherPlayer) => {
							info.Dispose();
							_otherPlayer.AddNotifyListener(this);
							PlayerInformation.Show(_otherPlayer.playerId, PlayerInformation.InformationType.PLAYER, this.view.transform, _otherPlayer);
						});
					}
				}
				break;
			}

			// Plays on every path, including the NPC path that shows nothing.
			SoundPlayer.Instance.PlayButtonOK();
		}

		/// <summary>
		/// [Callback] フォローON/OFF
		/// </summary>
		void OtherPlayer.IChangeStateListener.ChangeFollow(bool _follow)
		{
			// Updates the icon first, then forwards the new value to the player's state together
			// with the player itself.
			ActivateFollowIcon(_follow);
			otherPlayer.state.SetFollow(otherPlayer, _follow);
		}

		/// <summary>
		/// [Callback] フォロワーON/OFF
		/// </summary>
		void OtherPlayer.IChangeStateListener.ChangeFollower(bool _follower)
		{
			ActivateFollowerIcon(_follower);
			otherPlayer.state.SetFollower(otherPlayer, _follower);
		}

		/// <summary>
		/// [Callback] ブロックON/OFF
		/// </summary>
		void OtherPlayer.IChangeStateListener.ChangeBlock(bool _block)
		{
			ActivateBlockIcon(_block);
			otherPlayer.state.SetBlock(otherPlayer, _block);
		}

		/// <summary>
		/// [Callback] ランキングアイテムオブジェクトが削除されるときに呼ばれる
		/// </summary>
		private void OnDestroy()
		{
			// Releases the listener so a destroyed row receives no further notifications.
			if(otherPlayer != null)
			{
				otherPlayer.DisposeNotifyListener();
			}
		}
	}
}
