/*
 * Throws a stone at one target cell with a support skill. On an OK reply it reads the map changes,
 * the durability taken off and any reward.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// サポートスキル: マスに石を投げて耐久値を減らす。
	/// </summary>
	public class PKGuildBattleSkillThrowStone : RoundTripPacketRequest
	{
		public PKGuildBattleSkillThrowStone(int targetCellId)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_SKILL_THROW_STONE, new Dictionary<string, object>
			{
				{ "target_cell_id", targetCellId },
			}, 30), Network.Instance.GameServer);
		}

		public GuildBattleMapUpdateInfoData mapUpdateInfoData { get; private set; }
		/// <summary>減らした耐久値</summary>
		public int reduceHp { get; private set; }
		/// <summary>スキルを使って得た報酬 (無ければ null)</summary>
		public StashData rewardResult { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			// The map changes are parsed from the whole message before the other fields are read.
			mapUpdateInfoData = GuildBattleUtility.ParseMapUpdateInfoData(message);
			// reduceHp is the amount removed from the cell, taken from "reduce_hp" as an int.
			reduceHp = message.MessageData.GetKeyValue("reduce_hp", null).ToInt();
			// The reward is optional: without "reward_result", rewardResult stays null.
			if (message.MessageData.ContainsKey("reward_result"))
			{
				rewardResult = new StashData();
				rewardResult.Initialize((Dictionary<string, object>)message.MessageData["reward_result"]);
			}
			return PacketResult.SUCCESS;
		}
	}
}
