/*
 * Marks the start of the given guild battle as seen, sending its id as a long.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 開戦を確認済みにする。
	/// </summary>
	public class PKGuildBattleStartedConfirm : RoundTripPacketRequest
	{
		public PKGuildBattleStartedConfirm(long guildBattleId)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_STARTED_CONFIRM, new Dictionary<string, object>
			{
				{ "guild_battle_id", guildBattleId },
			}, 30), Network.Instance.GameServer);
		}

		protected override PacketResult OnRecived(IMessage message)
		{
			// A failure here returns POPUP_FAILURE, not the scene-reload result that most of the
			// guild battle requests return.
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE;
			}
			return PacketResult.SUCCESS;
		}
	}
}
