/*
 * Sends an empty body and, on an OK reply, builds one GuildBattleHistoryData for each entry of
 * "histories". A failed state returns POPUP_FAILURE_SCENE_RELOAD and leaves histories null.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 過去の対戦の一覧。
	/// </summary>
	public class PKGuildBattleHistory : RoundTripPacketRequest
	{
		public PKGuildBattleHistory()
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_HISTORY, new Dictionary<string, object>(), 30), Network.Instance.GameServer);
		}

		public List<GuildBattleHistoryData> histories { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			// Created before the key check, so a reply without "histories" yields an empty list.
			histories = new List<GuildBattleHistoryData>();
			if (message.MessageData.ContainsKey("histories"))
			{
				// The foreach casts each entry to a dictionary, so any entry of another type
				// throws InvalidCastException.
				foreach (Dictionary<string, object> v in (List<object>)message.MessageData["histories"])
					histories.Add(new GuildBattleHistoryData(v));
			}
			return PacketResult.SUCCESS;
		}
	}
}
