/*
 * Declares the win to end the battle, with an empty payload. Only the reply's state is checked.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 勝利を宣言して対戦を終える。
	/// </summary>
	public class PKGuildBattleWin : RoundTripPacketRequest
	{
		public PKGuildBattleWin()
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_WIN, new Dictionary<string, object>(), 30), Network.Instance.GameServer);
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
