/*
 * Uses the action-point recovery support skill, which needs no parameters. On an OK reply it keeps
 * any reward the reply carries.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// サポートスキル: 行動力を回復する。
	/// </summary>
	public class PKGuildBattleSkillRecoverAP : RoundTripPacketRequest
	{
		public PKGuildBattleSkillRecoverAP()
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_SKILL_RECOVER_AP, new Dictionary<string, object>(), 30), Network.Instance.GameServer);
		}

		/// <summary>スキルを使って得た報酬 (無ければ null)</summary>
		public StashData rewardResult { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			// The reward is optional: without "reward_result", rewardResult stays null even though
			// the result is SUCCESS.
			if (message.MessageData.ContainsKey("reward_result"))
			{
				rewardResult = new StashData();
				rewardResult.Initialize((Dictionary<string, object>)message.MessageData["reward_result"]);
			}
			return PacketResult.SUCCESS;
		}
	}
}
