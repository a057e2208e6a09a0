/*
 * Builds popups that show another player's profile and party for arena, grand arena and guild
 * battle screens. Each static Show method sizes the window, creates it through Popup.Create with
 * this component attached, fills its contents from a prefab loaded from Resources, then parents it
 * under the caller's transform. Player data comes from an OtherPlayer object or, for grand arena
 * history, from a parsed dictionary. The guild battle variant fetches its data from the server in
 * a coroutine before building its view. The stored result callback runs from Hide, just before the
 * base popup closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

namespace Saga
{
	public class OtherPlayerPartyInformationPopup : Popup
	{
		/// <summary>
		/// Only Show and ShowGrandArenaParty assign this, so guild battle popups close with no
		/// callback.
		/// </summary>
		System.Action resultCallback = null;
		
		/// <summary>
        /// 他プレイヤー情報表示
        /// </summary>
		public static OtherPlayerPartyInformationPopup Show( OtherPlayer _otherPlayer, Transform _parent, bool _hasPlayerInformation, PlayerInformation.InformationType _type, System.Action _resultCallback )
		{
			// With player information the window is 960 wide, 670 tall for grand arena and 540 for
			// any other type; without it, the arena-only layout uses 900 by 650.
			int width = 0;
			int height = 0;
			if( _hasPlayerInformation ) {
				width = 960;
				if (_type == PlayerInformation.InformationType.GRANDARENA) {
					height = 670;
				} else {
					height = 540;
				}
			} else {
				width = 900;
				height = 650;
			}
			OtherPlayerPartyInformationPopup popup = Popup.Create( width, height, (GameObject _gameObject) =>
			{
				return _gameObject.AddComponent<OtherPlayerPartyInformationPopup>();
			}) as OtherPlayerPartyInformationPopup;
			
			popup.SetContents(_otherPlayer, _hasPlayerInformation, _type);
			popup.resultCallback = _resultCallback;
			
			// Passing false keeps the popup's local layout values instead of preserving its world
			// position under the new parent.
			popup.transform.SetParent(_parent , false );
			
			return popup;
		}

        /// <summary>
        /// Grand arena history variant: always 960 by 670, the same as the grand arena size in
        /// Show, with data taken from a dictionary instead of an OtherPlayer.
        /// </summary>
        public static OtherPlayerPartyInformationPopup ShowGrandArenaParty(Dictionary<string, object> _data, Transform _parent, System.Action _resultCallback)
        {
            int width = 960;
            int height = 670;
            OtherPlayerPartyInformationPopup popup = Popup.Create(width, height, (GameObject _gameObject) =>
            {
                return _gameObject.AddComponent<OtherPlayerPartyInformationPopup>();
            }) as OtherPlayerPartyInformationPopup;

            popup.SetGrandArenaPartyInformation(_data);
            popup.resultCallback = _resultCallback;

            popup.transform.SetParent(_parent, false);

            return popup;
        }

		public static OtherPlayerPartyInformationPopup ShowGuildBattleParty( Transform _parent, OtherPlayer _otherPlayer, GuildConst.ROLE _role, bool _isOwnguildMember, string _buttonText = null, System.Action _buttonAction = null )
		{
			int width = 1020;
			int height = 510;
			OtherPlayerPartyInformationPopup popup = Popup.Create( width, height, (GameObject _gameObject) =>
			{
				return _gameObject.AddComponent<OtherPlayerPartyInformationPopup>();
			},true) as OtherPlayerPartyInformationPopup;

			// StartCoroutine runs up to the first yield immediately, so the loading indicator is
			// shown and the request sent before this returns; the contents are filled in later.
			popup.StartCoroutine( popup.CreateOtherPlayerGuildBattleparty(_otherPlayer, _role, _isOwnguildMember, _buttonText, _buttonAction ) );
			popup.transform.SetParent(_parent , false );
			
			return popup;
		}
		
		private void SetContents(OtherPlayer _otherPlayer, bool _hasPlayerInformation, PlayerInformation.InformationType _type)
		{
			// Picks the layout: the full profile with party, or the arena party prefab alone.
			if (_hasPlayerInformation)
            {
				CreateOtherPlayerPartyInformation(_otherPlayer, _type);
			}
			else
            {
				CreateArenaPartyInformation(_otherPlayer);
			}
		}
		
		/// <summary>
        /// 他プレイヤーのパーティ情報
        /// </summary>
		private void CreateOtherPlayerPartyInformation(OtherPlayer _otherPlayer, PlayerInformation.InformationType _type)
		{
			GameObject resourceGameObject = Instantiate(Resources.Load<GameObject>("UI/Popup/OtherPlayerPartyInformation"));
			resourceGameObject.transform.SetParent(contents.transform, false);

			AvatarIcon playerIcon = AvatarHelper.CreateIcon(_otherPlayer.iconId, _otherPlayer.iconFrameId);
			if(playerIcon != null)
            {
				playerIcon.transform.SetParent(resourceGameObject.transform.Find("AvatarIconEmitter"), false);
                playerIcon.SetNPC(_otherPlayer.isNpcPlayer);
			}
			// The label's prefab text is used as the format template; for a template like "Lv {0}"
			// and level 12 the label becomes "Lv 12". Each popup works on a fresh instance, so the
			// placeholder is still there.
			string txtText = resourceGameObject.transform.Find("TextPlayerLevel").GetComponent<Text>().text;
			resourceGameObject.transform.Find("TextPlayerLevel").GetComponent<Text>().text = string.Format(txtText,_otherPlayer.level);
			resourceGameObject.transform.Find("PlayerName/TextPlayerName").GetComponent<Text>().text = _otherPlayer.name;

			OtherPlayerPartyInformationUIView partyInformation = resourceGameObject.GetComponent<OtherPlayerPartyInformationUIView>();
			if (partyInformation != null)
			{
				// Any type other than ARENA, not just GRANDARENA, takes the grand arena setter.
				if (_type == PlayerInformation.InformationType.ARENA)
                {
                    partyInformation.SetArenaInformation(_otherPlayer, false, this.transform);
				}
				else
                {
                    partyInformation.SetGrandArenaInformation(_otherPlayer, false, this.transform);
                }
			}

			// A guild id of 0 is treated as no guild: the icon area is hidden and the level text
			// cleared, leaving the no-affiliation label visible. Otherwise that label is hidden,
			// and the placeholder icon is hidden only when a guild icon was actually created.
			if (_otherPlayer.guildId != 0)
			{
				resourceGameObject.transform.Find("FrameGuild/LabelNoAffiliation").gameObject.SetActive(false);
				resourceGameObject.transform.Find("FrameGuild/TextGuildLevel").GetComponent<StyledText>().text = string.Format(I18n.Instance.t("guild_level_with_num"), _otherPlayer.guildLevel);
				GuildIcon guildIcon = GuildHelper.CreateIcon(_otherPlayer);

				if (guildIcon != null)
				{
					guildIcon.transform.SetParent(resourceGameObject.transform.Find("FrameGuild/GuildIconEmitter").transform, false);
					resourceGameObject.transform.Find("FrameGuild/GuildIconEmitter/NonGuildIcon").gameObject.SetActive(false);
				}
			}
			else
			{
				resourceGameObject.transform.Find("FrameGuild/GuildIconEmitter").gameObject.SetActive(false);
				resourceGameObject.transform.Find("FrameGuild/TextGuildLevel").GetComponent<StyledText>().text = string.Empty;
			}
			
			// The guild name is written in both branches, so it is set even when the id is 0.
			resourceGameObject.transform.Find("FrameGuild/TextGuild").GetComponent<StyledText>().text = _otherPlayer.guildName;

			// Set to y 60 first, then overwritten to y 50 for grand arena;
			// SetGrandArenaPartyInformation uses the same 50.
			resourceGameObject.transform.Find("FrameGuild").GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 60, 0);
			if (_type == PlayerInformation.InformationType.GRANDARENA) {
				resourceGameObject.transform.Find("FrameGuild").GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 50, 0);
			}
		}
		
		/// <summary>
		/// 闘技場の他プレイヤーの戦闘情報
		/// </summary>
		private void CreateArenaPartyInformation(OtherPlayer _otherPlayer)
		{
			GameObject resourceGameObject = Instantiate(Resources.Load<GameObject>("UI/Popup/ArenaPartyInformation"));
			resourceGameObject.transform.SetParent(contents.transform, false);
			
			OtherPlayerPartyInformationUIView partyInformation = resourceGameObject.GetComponent<OtherPlayerPartyInformationUIView>();
			if (partyInformation != null)
			{
                // Passes true as the second argument, where the profile layout passes false.
                partyInformation.SetArenaInformation(_otherPlayer, true, this.transform);
			}
		}

        /// <summary>
        /// グランドアリーナ のパーティ情報
        ///  </summary>
		private void SetGrandArenaPartyInformation(Dictionary<string, object> _data)
        {
			GameObject resourceGameObject = Instantiate(Resources.Load<GameObject>("UI/Popup/OtherPlayerPartyInformation"));
			resourceGameObject.transform.SetParent(contents.transform, false);

			// Without rival_player_info, or when it is not a dictionary, the prefab stays attached
			// with its template values. Every inner key is read with the indexer, so a missing one
			// throws KeyNotFoundException and stops the rest of the setup.
			if (_data.ContainsKey("rival_player_info"))
            {
				Dictionary<string, object> playerInformation = _data["rival_player_info"] as Dictionary<string, object>;
				if (playerInformation != null)
                {

					AvatarIcon playerIcon = AvatarHelper.CreateIcon(playerInformation["rival_player_icon_id"].ToInt(), playerInformation["rival_player_icon_frame_id"].ToInt());
					if (playerIcon != null)
					{
						playerIcon.transform.SetParent(resourceGameObject.transform.Find("AvatarIconEmitter"), false);
					}
					string txtText = resourceGameObject.transform.Find("TextPlayerLevel").GetComponent<Text>().text;
					resourceGameObject.transform.Find("TextPlayerLevel").GetComponent<Text>().text = string.Format(txtText, playerInformation["rival_player_level"].ToInt());
					resourceGameObject.transform.Find("PlayerName/TextPlayerName").GetComponent<Text>().text = playerInformation["rival_player_name"].ToString();

					OtherPlayerPartyInformationUIView partyInformation = resourceGameObject.GetComponent<OtherPlayerPartyInformationUIView>();
					if (partyInformation != null)
					{
						// Receives the whole response dictionary, not just the rival entry.
						partyInformation.SetGrandArenaHistoryInformation(_data, false, this.transform);
					}

					// Same guild rule as the profile layout, but the icon is built from the emblem
					// equipment and skill ids.
					if (playerInformation["rival_player_guild_id"].ToInt() != 0)
					{
						resourceGameObject.transform.Find("FrameGuild/LabelNoAffiliation").gameObject.SetActive(false);
						resourceGameObject.transform.Find("FrameGuild/TextGuildLevel").GetComponent<StyledText>().text = string.Format(I18n.Instance.t("guild_level_with_num"), playerInformation["rival_player_guild_level"].ToInt());
						GuildIcon guildIcon = GuildHelper.CreateIcon(playerInformation["rival_player_guild_emblem_equipment_id"].ToInt(), playerInformation["rival_player_guild_emblem_skill_id"].ToInt());

						if (guildIcon != null)
						{
							guildIcon.transform.SetParent(resourceGameObject.transform.Find("FrameGuild/GuildIconEmitter").transform, false);
							resourceGameObject.transform.Find("FrameGuild/GuildIconEmitter/NonGuildIcon").gameObject.SetActive(false);
						}
					}
					else
					{
						resourceGameObject.transform.Find("FrameGuild/GuildIconEmitter").gameObject.SetActive(false);
						resourceGameObject.transform.Find("FrameGuild/TextGuildLevel").GetComponent<StyledText>().text = string.Empty;
					}

					resourceGameObject.transform.Find("FrameGuild/TextGuild").GetComponent<StyledText>().text = playerInformation["rival_player_guild_name"].ToString();
					resourceGameObject.transform.Find("FrameGuild").GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 50, 0);
				}
			}
		}
		
		/// <summary>
		/// ギルドバトルの他プレイヤー戦闘情報
		/// </summary>
		private IEnumerator CreateOtherPlayerGuildBattleparty(OtherPlayer _otherPlayer, GuildConst.ROLE _role, bool _isOwnguildMember, string _buttonText, System.Action _buttonAction )
		{
            // The loading indicator covers the request; it is hidden and the popup activated only
            // after the coroutine resumes.
            LoadingManager.Instance.ShowLoading(1.0f);
            
            PKGuildBattlePlayerPartyInfo request = new PKGuildBattlePlayerPartyInfo(_otherPlayer.playerId);
            request.Send();
            // The coroutine suspends on the request; everything below, including reading
            // recivePacket, runs only after it resumes.
            yield return request;
            
            LoadingManager.Instance.HideLoading();
            SetActivePopup(true);

			GameObject resourceGameObject = Instantiate(Resources.Load<GameObject>("UI/Popup/OtherPlayerGuildBattlePartyInformation"));
			resourceGameObject.transform.SetParent(contents.transform, false);
			
			OtherPlayerGuildBattlePartyInformationUIView uiView = resourceGameObject.GetComponent<OtherPlayerGuildBattlePartyInformationUIView>();
			// The view gets this popup and the raw response data; the button text and action pass
			// through unchanged and either may be null.
			uiView.SetGuildBattleInformation(this, _otherPlayer, _role, request.recivePacket.MessageData, _isOwnguildMember, _buttonText, _buttonAction);
		}
		
		public override void Hide()
		{
            // The callback runs before base.Hide, while the popup is still open.
            if(this.resultCallback != null)
            {
                this.resultCallback();
            }

			base.Hide();
		}
	}
}
