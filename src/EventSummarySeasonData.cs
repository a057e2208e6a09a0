/*
 * Reads one season row of the ranking history and derives two flags by comparing the season's
 * start and end times with the current UTC time.
 */
using System;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// One season of the event summary history.
	/// </summary>
	public class EventSummarySeasonData
	{
		public int season;
		public DateTime seasonStartAt;
		public DateTime seasonEndAt;
		/// <summary>
		/// False for seasons that have not started.
		/// </summary>
		public bool isOpen;
		public bool enableSeasonEnd;
		public int score;
		public int ranking;
		public bool unacquiredReward;
		public int rankingTabId;

		public EventSummarySeasonData(Dictionary<string, object> _data)
		{
			season = Utility.GetTableData(_data, "season", 0);
			seasonStartAt = TimeUtil.GetDateTime(Utility.GetTableData(_data, "season_start_at", 0L)).ToLocalTime();
			seasonEndAt = TimeUtil.GetDateTime(Utility.GetTableData(_data, "season_end_at", 0L)).ToLocalTime();
			// The times were made local when read, so they are turned back to UTC before being
			// compared with TimeUtil.UtcNow. isOpen uses <=, so a season that starts exactly now
			// counts as open, while enableSeasonEnd needs the end to be strictly past.
			isOpen = seasonStartAt.ToUniversalTime() <= TimeUtil.UtcNow;
			enableSeasonEnd = seasonEndAt.ToUniversalTime() < TimeUtil.UtcNow;
			score = Utility.GetTableData(_data, "score", 0);
			ranking = Utility.GetTableData(_data, "ranking", 0);
			unacquiredReward = Utility.GetTableData(_data, "unacquired_reward", false);
			rankingTabId = Utility.GetTableData(_data, "ranking_tab_id", 0);
		}
	}
}
