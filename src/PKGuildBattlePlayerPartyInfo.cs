using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// Fetches the guild battle party of a player; the view reads the reply's message data.
	/// </summary>
	public class PKGuildBattlePlayerPartyInfo : RoundTripPacketRequest
	{
		public PKGuildBattlePlayerPartyInfo(int playerId)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_PLAYER_PARTY_INFO, new Dictionary<string, object>
			{
				{ "player_id", playerId }
			}, 30), Network.Instance.GameServer);
		}

		protected override PacketResult OnRecived(IMessage message)
		{
			return message.IsStateOK ? PacketResult.SUCCESS : PacketResult.POPUP_FAILURE;
		}
	}
}
