/*
 * Stores the attacking player's action point blocks, recovery timer and skill points from server
 * data. UpdateData ignores a null dictionary and overwrites only the keys present, so partial
 * updates keep earlier values.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 攻撃するプレイヤー自身の情報 (行動力とスキルポイント)。
	/// 行動力はブロック単位で、1ブロックずつ時間で回復する。
	/// </summary>
	public class GuildBattleUserData
	{
		/// <summary>使えるブロック数</summary>
		public int activeBlockCount { get; private set; }
		public int maxBlockCount { get; private set; }
		/// <summary>次のブロックが回復するまでの秒数</summary>
		public int blockActionPointRestTime { get; private set; }
		public int skillPoint { get; private set; }
		/// <summary>
		/// For example, 3 of 5 blocks is not full and 5 of 5 is. Before any data arrives both
		/// counts are 0, which already counts as full.
		/// </summary>
		public bool isFull { get { return activeBlockCount >= maxBlockCount; } }

		/// <summary>attack_player_info を反映する。無い項目は変えない</summary>
		public void UpdateData(Dictionary<string, object> _data)
		{
			if (_data == null)
				return;
			if (_data.ContainsKey("active_block_count"))
				activeBlockCount = _data["active_block_count"].ToInt();
			if (_data.ContainsKey("max_block_count"))
				maxBlockCount = _data["max_block_count"].ToInt();
			if (_data.ContainsKey("block_action_point_rest_time"))
				blockActionPointRestTime = _data["block_action_point_rest_time"].ToInt();
			if (_data.ContainsKey("skill_point"))
				skillPoint = _data["skill_point"].ToInt();
		}
	}
}
