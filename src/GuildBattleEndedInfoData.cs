/*
 * Parses the result of a finished battle the player has not yet viewed: the battle ID, the judge,
 * the rank before and after, the rank point total and its change.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// まだ確認していない対戦結果 (終了演出で使う)。
	/// </summary>
	public class GuildBattleEndedInfoData
	{
		public long guildBattleId { get; private set; }
		public GuildBattleConst.Judge judge { get; private set; }
		/// <summary>対戦後のランク</summary>
		public int rank { get; private set; }
		/// <summary>対戦前のランク</summary>
		public int beforeRank { get; private set; }
		/// <summary>対戦後のランクポイント</summary>
		public int rankPoint { get; private set; }
		/// <summary>この対戦で増減したランクポイント</summary>
		public int changedRankPoint { get; private set; }

		public GuildBattleEndedInfoData(Dictionary<string, object> _data)
		{
			guildBattleId = _data.GetKeyValue("guild_battle_id", null).ToLong();
			// The judge integer is cast straight to GuildBattleConst.Judge, where 1 is WIN and 2
			// is FAILED.
			judge = (GuildBattleConst.Judge)_data.GetKeyValue("judge", null).ToInt();
			rank = _data.GetKeyValue("rank", null).ToInt();
			beforeRank = _data.GetKeyValue("before_rank", null).ToInt();
			rankPoint = _data.GetKeyValue("rank_point", null).ToInt();
			changedRankPoint = _data.GetKeyValue("changed_rank_point", null).ToInt();
		}
	}
}
