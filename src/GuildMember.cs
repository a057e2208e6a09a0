/*
 * Holds one guild member's profile, guild and contribution fields, and fills them from either of
 * two server payload shapes: a string-keyed dictionary or a SimpleJSON node. Both constructors
 * pass their input straight to the matching UpdateData. Later UpdateData calls overwrite only the
 * fields whose keys are present, so a partial payload keeps earlier values. The last-login time is
 * kept both as raw seconds and as a localized elapsed-time string, which is computed when the
 * payload is applied. The cheer flag is set only through SetAlreadyCheered and never from a
 * payload.
 */
using System.Collections.Generic;

namespace Saga
{
	public class GuildMember
	{
		public GuildMember(SimpleJSON.JSONNode _guildDataNode)
		{
			UpdateData(_guildDataNode);
		}

		public GuildMember(Dictionary<string, object> _guildDataNode)
		{
			UpdateData(_guildDataNode);
		}


		//最終ログイン時刻(月日とか)
		public int lastLoginAt { get; protected set; }
		//最終ログイン（「N分前」など)
		public string lastPlayTime { get; protected set; }
		//トータルパワー
		public int totalPower { get; protected set; }

		//プレイヤー別アイコンと枠
		public int level { get; protected set; }

		public int guildLevel { get; protected set; }

		public int iconId { get; protected set; }

		public int guildEmblemId { get; protected set; }

		public int iconFrameId { get; protected set; }

		public int playerId { get; protected set; }

		public string guildName { get; protected set; }

		public string name { get; protected set; }

		public int guildId { get; protected set; }
		//ホストのメッセージ
		public string comment { get; protected set; }

		public bool follower { get; protected set; }

		public bool block { get; protected set; }

		public bool follow { get; protected set; }

		public GuildConst.ROLE role { get; protected set; }

		public int accExp { get; protected set; }

		public int accExpDaily { get; protected set; }

		public int accExp3Days { get; protected set; }

		public bool isAlreadyCheered { get; protected set; }

		/// <summary>
		/// Each lookup passes the property's current value as its default, so a key that is absent
		/// keeps what was there. lastPlayTime is recomputed only when last_login_at is present, and
		/// so always follows the same payload as lastLoginAt.
		/// </summary>
		public void UpdateData(Dictionary<string, object> _guildDataNode)
		{
			if (_guildDataNode.ContainsKey("last_login_at"))
			{
				lastLoginAt = _guildDataNode.GetKeyValueToInt("last_login_at", lastLoginAt);
				// Example: last_login_at of 0 or less yields the localized play_time_now text,
				// while a positive value is widened to long and formatted as time elapsed.
				lastPlayTime = lastLoginAt > 0 ? TimeUtil.SecondsToStringTimeAgo(lastLoginAt.ToLong(), true) : I18n.Instance.t("play_time_now");
			}
			totalPower = _guildDataNode.GetKeyValueToInt("total_parameter", totalPower);
			level = _guildDataNode.GetKeyValueToInt("level", level);
			guildLevel = _guildDataNode.GetKeyValueToInt("guild_level", guildLevel);
			iconId = _guildDataNode.GetKeyValueToInt("icon_id", iconId);
			guildEmblemId = _guildDataNode.GetKeyValueToInt("guild_emblem_id", guildEmblemId);
			iconFrameId = _guildDataNode.GetKeyValueToInt("icon_frame_id", iconFrameId);
			playerId = _guildDataNode.GetKeyValueToInt("player_id", playerId);
			guildName = _guildDataNode.GetKeyValueToString("guild_name", guildName);
			name = _guildDataNode.GetKeyValueToString("name", name);
			guildId = _guildDataNode.GetKeyValueToInt("guild_id", guildId);
			comment = _guildDataNode.GetKeyValueToString("comment", comment);
			role = _guildDataNode.GetKeyValue("role", role);
			accExp = _guildDataNode.GetKeyValueToInt("acc_exp", accExp);
			accExpDaily = _guildDataNode.GetKeyValueToInt("acc_exp_daily", accExpDaily);
			accExp3Days = _guildDataNode.GetKeyValueToInt("acc_exp_3days", accExp3Days);

			// The state sub-dictionary carries three flags as integers, and only the value 1
			// counts as true, so 2 or -1 become false. Each current bool is passed back as 1 or 0,
			// which becomes the default when that flag is missing.
			if (_guildDataNode.ContainsKey("state"))
			{
				var stateDic = _guildDataNode["state"] as Dictionary<string, object>;
				follower = (stateDic.GetKeyValueToInt("follower", follower ? 1 : 0) == 1);
				block = (stateDic.GetKeyValueToInt("block", block ? 1 : 0) == 1);
				follow = (stateDic.GetKeyValueToInt("follow", follow ? 1 : 0) == 1);
			}
		}

		/// <summary>
		/// Mirrors the dictionary overload for a SimpleJSON node. Each field is assigned only when
		/// its key yields a non-null node, so absent keys keep the previous value. Numbers are read
		/// through AsInt, strings through the node's string conversion, and role is cast from its
		/// integer.
		/// </summary>
		public void UpdateData(SimpleJSON.JSONNode _guildDataNode)
		{
			if (_guildDataNode["last_login_at"] != null)
			{
				lastLoginAt = _guildDataNode["last_login_at"].AsInt;
				lastPlayTime = lastLoginAt > 0 ? TimeUtil.SecondsToStringTimeAgo(lastLoginAt.ToLong(), true) : I18n.Instance.t("play_time_now");
			}
			if (_guildDataNode["total_parameter"] != null)
			{
				totalPower = _guildDataNode["total_parameter"].AsInt;
			}
			if (_guildDataNode["level"] != null) {
				level = _guildDataNode["level"].AsInt;
			}
			if (_guildDataNode["guild_level"] != null) {
				guildLevel = _guildDataNode["guild_level"].AsInt;
			}
			if (_guildDataNode["icon_id"] != null) {
				iconId = _guildDataNode["icon_id"].AsInt;
			}
			if (_guildDataNode["guild_emblem_id"] != null) {
				guildEmblemId = _guildDataNode["guild_emblem_id"].AsInt;
			}
			if (_guildDataNode["icon_frame_id"] != null) {
				iconFrameId = _guildDataNode["icon_frame_id"].AsInt;
			}
			if (_guildDataNode["player_id"] != null) {
				playerId = _guildDataNode["player_id"].AsInt;
			}
			if (_guildDataNode["guild_name"] != null) {
				guildName = _guildDataNode["guild_name"];
			}
			if (_guildDataNode["name"] != null) {
				name = _guildDataNode["name"];
			}
			if (_guildDataNode["guild_id"] != null) {
				guildId = _guildDataNode["guild_id"].AsInt;
			}
			if (_guildDataNode["comment"] != null) {
				comment = _guildDataNode["comment"];
			}
			if (_guildDataNode["role"] != null) {
				role = (GuildConst.ROLE)_guildDataNode["role"].AsInt;
			}
			if (_guildDataNode["acc_exp"] != null) {
				accExp = _guildDataNode["acc_exp"].AsInt;
			}
			if (_guildDataNode["acc_exp_daily"] != null) {
				accExpDaily = _guildDataNode["acc_exp_daily"].AsInt;
			}
			if (_guildDataNode["acc_exp_3days"] != null) {
				accExp3Days = _guildDataNode["acc_exp_3days"].AsInt;
			}
			//State
			if (_guildDataNode["state"] != null)
			{
				// The flags follow the dictionary overload's rule: only an integer 1 sets true,
				// and a missing flag leaves the old value.
				if (_guildDataNode["state"]["follower"] != null)
				{
					follower = (_guildDataNode["state"]["follower"].AsInt == 1 ) ? true : false;
				}
				if (_guildDataNode["state"]["block"] != null)
				{
					block = (_guildDataNode["state"]["block"].AsInt == 1 ) ? true : false;
				}
				if (_guildDataNode["state"]["follow"] != null)
				{
					follow = (_guildDataNode["state"]["follow"].AsInt == 1 ) ? true : false;
				}
			}
		}

		/// <summary>
		/// This is the only writer of isAlreadyCheered. Neither UpdateData overload touches it, so
		/// the flag survives every payload refresh.
		/// </summary>
		public void SetAlreadyCheered(bool _bool)
		{
			isAlreadyCheered = _bool;
		}
	}
}
