/*
 * Sends one battle id and, on an OK reply, reads the map from "map_info" and the guild from the
 * JSON text in "json_guild". It also reads how many activity pages exist. A failed state returns
 * POPUP_FAILURE_SCENE_RELOAD.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace Saga
{
	/// <summary>
	/// 過去の対戦の再生: 開戦時のマップと、出来事のページ数。
	/// </summary>
	public class PKGuildBattleHistoryReplay : RoundTripPacketRequest
	{
		public PKGuildBattleHistoryReplay(long guildBattleId)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_HISTORY_REPLAY, new Dictionary<string, object>
			{
				{ "guild_battle_id", guildBattleId },
			}, 30), Network.Instance.GameServer);
		}

		/// <summary>マップ</summary>
		public GuildBattleMapData mapData { get; private set; }
		/// <summary>マップのギルド</summary>
		public GuildData guildData { get; private set; }
		/// <summary>PKGuildBattleHistoryReplayInfo で取る出来事のページ数</summary>
		public int pageCount { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			// Each part is optional; a missing key leaves its property null.
			if (message.MessageData.ContainsKey("map_info"))
			{
				mapData = new GuildBattleMapData((Dictionary<string, object>)message.MessageData["map_info"]);
			}
			if (message.MessageData.ContainsKey("json_guild"))
			{
				// Unlike map_info, the guild comes as JSON text and is parsed with SimpleJSON
				// before GuildData is built.
				guildData = new GuildData(JSONNode.Parse(message.MessageData["json_guild"].ToString()));
			}
			// With pages counted from 0, a pageCount of 3 means requesting pages 0, 1 and 2.
			pageCount = message.MessageData.GetKeyValue("page_count", null).ToInt();
			return PacketResult.SUCCESS;
		}
	}
}
