/*
 * Scouts a target guild's map before the battle starts. On an OK reply it reads that guild's map
 * and guild data the same way the rival map request does, but with no activity fields.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace Saga
{
	/// <summary>
	/// 開戦前に相手ギルドのマップを偵察する。
	/// </summary>
	public class PKGuildBattleScoutMapViewInfo : RoundTripPacketRequest
	{
		public PKGuildBattleScoutMapViewInfo(int targetGuildId)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_SCOUT_MAP_VIEW_INFO, new Dictionary<string, object>
			{
				{ "target_guild_id", targetGuildId },
			}, 30), Network.Instance.GameServer);
		}

		/// <summary>マップ</summary>
		public GuildBattleMapData mapData { get; private set; }
		/// <summary>マップのギルド</summary>
		public GuildData guildData { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			// Both keys are optional: a missing one leaves its field null while the result is
			// still SUCCESS.
			if (message.MessageData.ContainsKey("map_info"))
			{
				mapData = new GuildBattleMapData((Dictionary<string, object>)message.MessageData["map_info"]);
			}
			if (message.MessageData.ContainsKey("json_guild"))
			{
				// The "json_guild" value is turned into text and parsed as JSON before GuildData
				// reads it.
				guildData = new GuildData(JSONNode.Parse(message.MessageData["json_guild"].ToString()));
			}
			return PacketResult.SUCCESS;
		}
	}
}
