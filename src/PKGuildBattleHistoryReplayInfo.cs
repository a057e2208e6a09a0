/*
 * Sends the battle id and a page number for one page of replay activities. No reply field is read
 * here; a failed state returns POPUP_FAILURE_SCENE_RELOAD.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 過去の対戦の再生: 出来事の1ページ (page は 0 始まり)。
	/// </summary>
	public class PKGuildBattleHistoryReplayInfo : RoundTripPacketRequest
	{
		public PKGuildBattleHistoryReplayInfo(long guildBattleId, int page)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_HISTORY_REPLAY_INFO, new Dictionary<string, object>
			{
				{ "guild_battle_id", guildBattleId },
				{ "page", page },
			}, 30), Network.Instance.GameServer);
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
