/*
 * Requests the support skill list and, on an OK reply, wraps the "skill_data" list in a
 * GuildBattleSupportSkillData.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// サポートスキルの一覧。
	/// </summary>
	public class PKGuildBattleSkillList : RoundTripPacketRequest
	{
		public PKGuildBattleSkillList()
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_SKILL_LIST, new Dictionary<string, object>(), 30), Network.Instance.GameServer);
		}

		public GuildBattleSupportSkillData masterData { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			// The as cast yields null when "skill_data" is missing or is not a list, and that null
			// is what the constructor receives.
			masterData = new GuildBattleSupportSkillData(message.MessageData.GetKeyValue("skill_data", null) as List<object>);
			return PacketResult.SUCCESS;
		}
	}
}
