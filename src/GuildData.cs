/*
 * Holds one guild's profile, ranking, guild battle rank, cheer settings, members and roles, filled
 * from a SimpleJSON node. The constructor creates empty lists and then calls UpdateData, which
 * writes only the fields whose keys are present, so a later partial node refreshes part of the
 * guild without clearing the rest. Cheer state lives in two places: cheerSendMembers holds player
 * ids, and each GuildMember carries an already-cheered flag. ApplyCheerSendMembers brings the
 * flags in line whenever the members or the id list is replaced.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// ギルド1件分の情報。サーバの json_guild / json_guilds の1要素から作られ、
	/// UpdateData は渡された項目だけを書き換える。
	/// </summary>
	public class GuildData
	{
		public GuildData(JSONNode _node)
		{
			// The lists must exist before UpdateData runs, because a node with members calls
			// ApplyCheerSendMembers, which reads both members and cheerSendMembers.
			members = new List<GuildMember>();
			roleList = new List<Guild.RoleData>();
			activityLogs = new List<Guild.ActivityLog>();
			cheerSendMembers = new List<int>();
			UpdateData(_node);
		}

		public int guildId { get; private set; }
		public string name { get; private set; }
		public int level { get; private set; }
		public int exp { get; private set; }
		/// <summary>現在レベル内の経験値</summary>
		public int displayExp { get; private set; }
		/// <summary>次のレベルまでに必要な経験値 (0:最大レベル)</summary>
		public int displayNextExp { get; private set; }
		public string intro { get; private set; }
		public string strategy { get; private set; }
		public string masterName { get; private set; }
		public int cntMembers { get; private set; }
		public int maxMembers { get; private set; }
		public int emblemEquipmentId { get; private set; }
		public int emblemSkillId { get; private set; }
		public GuildConst.ACTIVITY cfgActivity { get; private set; }
		public GuildConst.PLAY_PEAK cfgPlayPeak { get; private set; }
		public GuildConst.CHAT cfgChat { get; private set; }
		public GuildConst.JOIN_RULE cfgJoinRule { get; private set; }
		public GuildConst.TERRAIN cfgTerrain { get; private set; }
		public int cfgLocaleId { get; private set; }
		public string chatRoomName { get; private set; }

		/// <summary>ギルドランキング (0:圏外)</summary>
		public int ranking { get; private set; }
		/// <summary>最高ランキング (0:なし)</summary>
		public int bestRanking { get; private set; }
		public bool isAggregatingRanking { get; private set; }
		public bool isAggregatingBestRanking { get; private set; }

		/// <summary>ギルドバトルのランク (1始まり)</summary>
		public int guildBattleRank { get; private set; }
		public int guildBattleRankPoint { get; private set; }
		/// <summary>ギルドバトルの順位 (0以下:圏外)</summary>
		public int guildBattleRanking { get; private set; }
		/// <summary>
		/// Looks up the rank's label in the guild table; for example, rank 3 reads
		/// guild_battle_rank_3.
		/// </summary>
		public string guildBattleRankString
		{
			get { return I18n.Instance.t("guild_battle_rank_" + guildBattleRank, "guild"); }
		}

		public int cheerMaxCount { get; private set; }
		public int cheerRewardStamina { get; private set; }
		public DateTime cheerResetAt { get; private set; }
		/// <summary>今日応援を送ったメンバーのプレイヤーID</summary>
		public List<int> cheerSendMembers { get; private set; }

		public List<GuildMember> members { get; private set; }
		public List<Guild.RoleData> roleList { get; private set; }
		public List<Guild.ActivityLog> activityLogs { get; private set; }

		public bool hasEnrolled { get; private set; }
		public bool needChangeMaster { get; private set; }
		public int cntEnrolls { get; private set; }

		public void UpdateData(JSONNode _node)
		{
			if (_node["guild_id"] != null) {
				guildId = _node["guild_id"].AsInt;
			}
			if (_node["name"] != null) {
				name = _node["name"];
			}
			if (_node["level"] != null) {
				level = _node["level"].AsInt;
			}
			if (_node["exp"] != null) {
				exp = _node["exp"].AsInt;
			}
			if (_node["display_exp"] != null) {
				displayExp = _node["display_exp"].AsInt;
			}
			if (_node["display_next_exp"] != null) {
				displayNextExp = _node["display_next_exp"].AsInt;
			}
			if (_node["intro"] != null) {
				intro = _node["intro"];
			}
			if (_node["strategy"] != null) {
				strategy = _node["strategy"];
			}
			if (_node["master_name"] != null) {
				masterName = _node["master_name"];
			}
			if (_node["cnt_members"] != null) {
				cntMembers = _node["cnt_members"].AsInt;
			}
			if (_node["max_members"] != null) {
				maxMembers = _node["max_members"].AsInt;
			}
			if (_node["emblem_equipment_id"] != null) {
				emblemEquipmentId = _node["emblem_equipment_id"].AsInt;
			}
			if (_node["emblem_skill_id"] != null) {
				emblemSkillId = _node["emblem_skill_id"].AsInt;
			}
			// The raw ints are cast to the enums as they come, with no range check.
			if (_node["cfg_activity"] != null) {
				cfgActivity = (GuildConst.ACTIVITY)_node["cfg_activity"].AsInt;
			}
			if (_node["cfg_play_peak"] != null) {
				cfgPlayPeak = (GuildConst.PLAY_PEAK)_node["cfg_play_peak"].AsInt;
			}
			if (_node["cfg_chat"] != null) {
				cfgChat = (GuildConst.CHAT)_node["cfg_chat"].AsInt;
			}
			if (_node["cfg_join_rule"] != null) {
				cfgJoinRule = (GuildConst.JOIN_RULE)_node["cfg_join_rule"].AsInt;
			}
			if (_node["cfg_terrain"] != null) {
				cfgTerrain = (GuildConst.TERRAIN)_node["cfg_terrain"].AsInt;
			}
			if (_node["cfg_locale_id"] != null) {
				cfgLocaleId = _node["cfg_locale_id"].AsInt;
			}
			if (_node["chat_room_name"] != null) {
				chatRoomName = _node["chat_room_name"];
			}
			if (_node["ranking"] != null) {
				ranking = _node["ranking"].AsInt;
			}
			if (_node["best_ranking"] != null) {
				bestRanking = _node["best_ranking"].AsInt;
			}
			// Only 1 counts as true; 0 or any other value gives false.
			if (_node["is_aggregating_ranking"] != null) {
				isAggregatingRanking = _node["is_aggregating_ranking"].AsInt == 1;
			}
			if (_node["is_aggregating_best_ranking"] != null) {
				isAggregatingBestRanking = _node["is_aggregating_best_ranking"].AsInt == 1;
			}
			if (_node["guild_battle_rank"] != null) {
				guildBattleRank = _node["guild_battle_rank"].AsInt;
			}
			if (_node["guild_battle_rank_point"] != null) {
				guildBattleRankPoint = _node["guild_battle_rank_point"].AsInt;
			}
			if (_node["guild_battle_ranking"] != null) {
				guildBattleRanking = _node["guild_battle_ranking"].AsInt;
			}
			if (_node["cheer_max_count"] != null) {
				cheerMaxCount = _node["cheer_max_count"].AsInt;
			}
			if (_node["cheer_reward_stamina"] != null) {
				cheerRewardStamina = _node["cheer_reward_stamina"].AsInt;
			}
			if (_node["cheer_reset_at"] != null) {
				// unixtime を端末の時刻に直して表示に使う
				cheerResetAt = TimeUtil.GetDateTime(_node["cheer_reset_at"].AsLong).ToLocalTime();
			}
			// Members are replaced with a new list rather than edited, so a list taken earlier
			// from GetMembers keeps the old entries.
			if (_node["members"] != null) {
				members = new List<GuildMember>();
				for (int i = 0; i < _node["members"].Count; ++i) {
					members.Add(new GuildMember(_node["members"][i]));
				}
				// The flags are reapplied so the freshly built members match the ids already in
				// cheerSendMembers.
				ApplyCheerSendMembers();
			}
			if (_node["roles"] != null) {
				roleList = new List<Guild.RoleData>();
				for (int i = 0; i < _node["roles"].Count; ++i) {
					var roleNode = _node["roles"][i];
					// Each role entry supplies role, sort, num and max.
					var roleData = new Guild.RoleData(roleNode["role"].AsInt, roleNode["sort"].AsInt);
					roleData.SetNum(roleNode["num"].AsInt, roleNode["max"].AsInt);
					roleList.Add(roleData);
				}
			}
		}

		public List<GuildMember> GetMembers()
		{
			return members;
		}

		public List<GuildMember> GetRoleMembers(GuildConst.ROLE _role)
		{
			// FindAll returns a new list on each call, and an empty list when no member has the
			// role.
			return members.FindAll(_member => _member.role == _role);
		}

		/// <summary>
		/// 応援済みメンバーの一覧。要素はプレイヤーIDそのもの、または player_id を持つオブジェクト。
		/// </summary>
		public void SetCheerSendMembers(JSONNode _node)
		{
			// This replaces the list outright. A null node leaves it empty, which then clears
			// every member's cheered flag.
			cheerSendMembers = new List<int>();
			if (_node != null) {
				for (int i = 0; i < _node.Count; ++i) {
					var v = _node[i];
					// For example, [12, {"player_id": 34}] gives ids 12 and 34.
					cheerSendMembers.Add(v["player_id"] != null ? v["player_id"].AsInt : v.AsInt);
				}
			}
			ApplyCheerSendMembers();
		}

		private void ApplyCheerSendMembers()
		{
			// Contains scans the id list for each member, so the cost is the number of members
			// times the number of ids. Every member's flag is set to true or false and never left
			// as it was.
			foreach (var member in members) {
				member.SetAlreadyCheered(cheerSendMembers.Contains(member.playerId));
			}
		}

		public void SetNeedChangeMaster(bool _needChangeMaster)
		{
			needChangeMaster = _needChangeMaster;
		}

		public void SetCntEnrolls(int _cntEnrolls)
		{
			cntEnrolls = _cntEnrolls;
		}

		public void SetActicities(List<object> _topics)
		{
			// Replaces the activity logs with one ActivityLog per topic, casting each topic to a
			// dictionary.
			activityLogs = new List<Guild.ActivityLog>();
			foreach (var topic in _topics) {
				activityLogs.Add(new Guild.ActivityLog((Dictionary<string, object>)topic));
			}
		}

		public void SetHasEnrolled(bool _hasEnrolled)
		{
			hasEnrolled = _hasEnrolled;
		}
	}
}
