/*
 * Sends the target cell id and, on an OK reply, builds the same GuildBattleBattleDetailData type
 * that the battle detail request uses from the whole MessageData. A failed state returns
 * POPUP_FAILURE_SCENE_RELOAD and leaves the data null.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// キングマスの詳細。
	/// </summary>
	public class PKGuildBattleKingDetail : RoundTripPacketRequest
	{
		public PKGuildBattleKingDetail(int targetCellId)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_KING_DETAIL, new Dictionary<string, object>
			{
				{ "target_cell_id", targetCellId },
			}, 30), Network.Instance.GameServer);
		}

		public GuildBattleBattleDetailData guildBattleBattleDetailData { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			guildBattleBattleDetailData = new GuildBattleBattleDetailData(message.MessageData);
			return PacketResult.SUCCESS;
		}
	}
}
