/*
 * Parses one row of past battle history: the battle ID, the judge, the rival guild, the rank point
 * change and the end time.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 過去の対戦1件 (履歴一覧の1行)。
	/// </summary>
	public class GuildBattleHistoryData
	{
		public long guildBattleId { get; private set; }
		public GuildBattleConst.Judge judge { get; private set; }
		public GuildData rivalGuildData { get; private set; }
		public int changedRankPoint { get; private set; }
		public DateTime endedAt { get; private set; }

		public GuildBattleHistoryData(Dictionary<string, object> _data)
		{
			guildBattleId = _data.GetKeyValue("guild_battle_id", null).ToLong();
			judge = (GuildBattleConst.Judge)_data.GetKeyValue("judge", null).ToInt();
			changedRankPoint = _data.GetKeyValue("changed_rank_point", null).ToInt();
			endedAt = TimeUtil.GetDateTime(_data.GetKeyValue("ended_at", null).ToLong());
			if (_data.ContainsKey("json_rival_guild"))
				rivalGuildData = new GuildData(JSONNode.Parse(_data["json_rival_guild"].ToString()));
		}
	}
}
