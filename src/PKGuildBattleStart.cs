/*
 * Starts a battle against the given guild id, sent as "target_guild_id". Only the reply's state is
 * checked.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 相手ギルドを指定して開戦する。
	/// </summary>
	public class PKGuildBattleStart : RoundTripPacketRequest
	{
		public PKGuildBattleStart(int guildId)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_START, new Dictionary<string, object>
			{
				{ "target_guild_id", guildId },
			}, 30), Network.Instance.GameServer);
		}

		/// <summary>
		/// No reply data is read, so a SUCCESS result carries nothing beyond the state.
		/// </summary>
		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			return PacketResult.SUCCESS;
		}
	}
}
