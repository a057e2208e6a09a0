/*
 * Sends the target cell and the attacking character id. An OK reply is handed whole to
 * GuildBattleAttackWallData; a failed state returns POPUP_FAILURE_SCENE_RELOAD and leaves the data
 * null.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// キャラクター1人で壁を攻撃する。
	/// </summary>
	public class PKGuildBattleAttackWall : RoundTripPacketRequest
	{
		public PKGuildBattleAttackWall(int targetCellId, int characterId)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_WALL_ATTACK, new Dictionary<string, object>
			{
				{ "target_cell_id", targetCellId },
				{ "character_id", characterId },
			}, 30), Network.Instance.GameServer);
		}

		public GuildBattleAttackWallData guildBattleAttackWallData { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			// The whole message is passed, not only MessageData.
			guildBattleAttackWallData = new GuildBattleAttackWallData(message);
			return PacketResult.SUCCESS;
		}
	}
}
