/*
 * Sends one cell id and, on an OK reply, wraps the "activities" list in a
 * GuildBattleHistoryDetailData. A failed state returns POPUP_FAILURE_SCENE_RELOAD.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// マス1つで起きた出来事の一覧。
	/// </summary>
	public class PKGuildBattleAttackHistory : RoundTripPacketRequest
	{
		public PKGuildBattleAttackHistory(int cellId)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_ATTACK_HISTORY, new Dictionary<string, object>
			{
				{ "cell_id", cellId },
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
			// Without "activities" the property stays null, so readers must check it before use.
			if (message.MessageData.ContainsKey("activities"))
			{
				guildBattleHistoryDetail = new GuildBattleHistoryDetailData((List<object>)message.MessageData["activities"]);
			}
			return PacketResult.SUCCESS;
		}
	}
}
