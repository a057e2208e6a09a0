/*
 * Uses the cloud-clearing support skill on one target cell. On an OK reply it keeps the map
 * changes and any reward that came with the reply.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// サポートスキル: マスの雲を晴らす。
	/// </summary>
	public class PKGuildBattleSkillOpenCloud : RoundTripPacketRequest
	{
		public PKGuildBattleSkillOpenCloud(int targetCellId)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_SKILL_OPEN_CLOUD, new Dictionary<string, object>
			{
				{ "target_cell_id", targetCellId },
			}, 30), Network.Instance.GameServer);
		}

		public GuildBattleMapUpdateInfoData mapUpdateInfoData { get; private set; }
		/// <summary>スキルを使って得た報酬 (無ければ null)</summary>
		public StashData rewardResult { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			// ParseMapUpdateInfoData is given the whole message, so the map changes come from the
			// same reply as the reward.
			mapUpdateInfoData = GuildBattleUtility.ParseMapUpdateInfoData(message);
			// rewardResult is built with the parameterless constructor and then filled by
			// Initialize. It stays null when the reply has no "reward_result".
			if (message.MessageData.ContainsKey("reward_result"))
			{
				rewardResult = new StashData();
				rewardResult.Initialize((Dictionary<string, object>)message.MessageData["reward_result"]);
			}
			return PacketResult.SUCCESS;
		}
	}
}
