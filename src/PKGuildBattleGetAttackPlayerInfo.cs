/*
 * Sends an empty body, and no reply field is read here. Only the state counts: a failure returns
 * POPUP_FAILURE_SCENE_RELOAD.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 自分の行動力とスキルポイント (attack_player_info) を取り直す。
	/// </summary>
	public class PKGuildBattleGetAttackPlayerInfo : RoundTripPacketRequest
	{
		public PKGuildBattleGetAttackPlayerInfo()
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_GET_ATTACK_PLAYER_INFO, new Dictionary<string, object>(), 30), Network.Instance.GameServer);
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
