/*
 * Sends one battle id and, on an OK reply, wraps that battle's "activities" in a
 * GuildBattleHistoryDetailData. A failed state returns POPUP_FAILURE_SCENE_RELOAD.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 過去の対戦1件の出来事の一覧。
	/// </summary>
	public class PKGuildBattleHistoryDetail : RoundTripPacketRequest
	{
		public PKGuildBattleHistoryDetail(long guildBattleId)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_HISTORY_DETAIL, new Dictionary<string, object>
			{
				{ "guild_battle_id", guildBattleId },
			}, 30), Network.Instance.GameServer);
		}

		/// <summary>出来事の一覧 (無ければ null)</summary>
		public GuildBattleHistoryDetailData guildBattleHistoryDetail { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			// Without "activities" the property stays null, as it also does after a failed reply.
			if (message.MessageData.ContainsKey("activities"))
			{
				guildBattleHistoryDetail = new GuildBattleHistoryDetailData((List<object>)message.MessageData["activities"]);
			}
			return PacketResult.SUCCESS;
		}
	}
}
