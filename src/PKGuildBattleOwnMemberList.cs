/*
 * Asks for the own guild's members for a map type and, on an OK reply, turns each entry under
 * "members" into a MemberData in list.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 自ギルドのメンバー一覧。mapType は 0:自陣 1:相手マップ。
	/// </summary>
	public class PKGuildBattleOwnMemberList : RoundTripPacketRequest
	{
		public PKGuildBattleOwnMemberList(int mapType)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_OWN_MEMBER_LIST, new Dictionary<string, object>
			{
				{ "map_type", mapType },
			}, 30), Network.Instance.GameServer);
		}

		public List<GuildBattleMapEditData.MemberData> list { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			// list is replaced on every OK reply. It is empty, not null, when "members" is absent,
			// and it stays null after a failed reply.
			list = new List<GuildBattleMapEditData.MemberData>();
			if (message.MessageData.ContainsKey("members"))
			{
				foreach (Dictionary<string, object> v in (List<object>)message.MessageData["members"])
					list.Add(new GuildBattleMapEditData.MemberData(v));
			}
			return PacketResult.SUCCESS;
		}
	}
}
