/*
 * Sends the refresh flag and turns the reply's "json_guilds" into a list of GuildData. A failed
 * state returns POPUP_FAILURE_SCENE_RELOAD and leaves Guilds null.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace Saga
{
	/// <summary>
	/// 開戦できる相手ギルドの一覧。refreshFlag が 1 なら候補を選び直す。
	/// </summary>
	public class PKGuildBattleGetGuildList : RoundTripPacketRequest
	{
		public PKGuildBattleGetGuildList(int refreshFlag)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_MATCHING, new Dictionary<string, object>
			{
				{ "refresh_flag", refreshFlag },
			}, 30), Network.Instance.GameServer);
		}

		public List<GuildData> Guilds { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			// Created before the key check, so an OK reply without guilds gives an empty list.
			Guilds = new List<GuildData>();
			if (message.MessageData.ContainsKey("json_guilds"))
			{
				// The guilds arrive as a JSON text that SimpleJSON parses; each element of the
				// array becomes one GuildData, in array order.
				var json = JSONNode.Parse(message.MessageData["json_guilds"].ToString());
				for (int i = 0; i < json.Count; ++i)
				{
					Guilds.Add(new GuildData(json[i]));
				}
			}
			return PacketResult.SUCCESS;
		}
	}
}
