/*
 * Sends the battle id to mark its result as seen. No reply field is read; a failed state returns
 * POPUP_FAILURE, which does not reload the scene.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 対戦結果を確認済みにする。
	/// </summary>
	public class PKGuildBattleEndedConfirm : RoundTripPacketRequest
	{
		public PKGuildBattleEndedConfirm(long guildBattleId)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_ENDED_CONFIRM, new Dictionary<string, object>
			{
				{ "guild_battle_id", guildBattleId },
			}, 30), Network.Instance.GameServer);
		}

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE;
			}
			return PacketResult.SUCCESS;
		}
	}
}
