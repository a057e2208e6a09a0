/*
 * Builds the start-of-battle info from a server dictionary: the battle id, plus each guild parsed
 * from its JSON string into GuildData. When a guild's key is missing, that guild stays null.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// まだ確認していない開戦の情報 (開戦演出で使う)。
	/// </summary>
	public class GuildBattleStartedInfoData
	{
		public long guildBattleId { get; private set; }
		public GuildData ownGuildData { get; private set; }
		public GuildData rivalGuildData { get; private set; }

		public GuildBattleStartedInfoData(Dictionary<string, object> _data)
		{
			guildBattleId = _data.GetKeyValue("guild_battle_id", null).ToLong();
			if (_data.ContainsKey("json_own_guild"))
				ownGuildData = new GuildData(JSONNode.Parse(_data["json_own_guild"].ToString()));
			if (_data.ContainsKey("json_rival_guild"))
				rivalGuildData = new GuildData(JSONNode.Parse(_data["json_rival_guild"].ToString()));
		}
	}
}
