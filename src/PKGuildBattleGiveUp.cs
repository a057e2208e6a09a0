/*
 * Sends an empty body to give up the battle. No reply field is read; a failure returns
 * POPUP_FAILURE_SCENE_RELOAD.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 降参して対戦を終える。
	/// </summary>
	public class PKGuildBattleGiveUp : RoundTripPacketRequest
	{
		public PKGuildBattleGiveUp()
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_GIVE_UP, new Dictionary<string, object>(), 30), Network.Instance.GameServer);
		}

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
