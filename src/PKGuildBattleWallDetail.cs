/*
 * Asks for the details of one wall cell and, on an OK reply, wraps the whole message data in a
 * GuildBattleBattleDetailData.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 壁マスの詳細 (攻撃に使う行動力と使用済みキャラクター)。
	/// </summary>
	public class PKGuildBattleWallDetail : RoundTripPacketRequest
	{
		public PKGuildBattleWallDetail(int targetCellId)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_WALL_DETAIL, new Dictionary<string, object>
			{
				{ "target_cell_id", targetCellId },
			}, 30), Network.Instance.GameServer);
		}

		public GuildBattleBattleDetailData guildBattleWallDetailData { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			// The full reply data is handed over as it is, so GuildBattleBattleDetailData picks
			// out its own keys.
			guildBattleWallDetailData = new GuildBattleBattleDetailData(message.MessageData);
			return PacketResult.SUCCESS;
		}
	}
}
