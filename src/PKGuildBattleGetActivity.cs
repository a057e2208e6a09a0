/*
 * Sends an empty body and, on an OK reply, wraps the "activities" list in a
 * GuildBattleHistoryDetailData. A failed state returns POPUP_FAILURE_SCENE_RELOAD.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 対戦中の出来事の一覧。
	/// </summary>
	public class PKGuildBattleGetActivity : RoundTripPacketRequest
	{
		public PKGuildBattleGetActivity()
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_GET_ACTIVITY, new Dictionary<string, object>(), 30), Network.Instance.GameServer);
		}

		/// <summary>出来事の一覧 (無ければ null)</summary>
		public GuildBattleHistoryDetailData guildBattleHistoryDetail { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			// Without "activities" the property stays null.
			if (message.MessageData.ContainsKey("activities"))
			{
				guildBattleHistoryDetail = new GuildBattleHistoryDetailData((List<object>)message.MessageData["activities"]);
			}
			return PacketResult.SUCCESS;
		}
	}
}
