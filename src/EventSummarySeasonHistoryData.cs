/*
 * Builds the history popup's data from the ranking history reply. It holds one deadline, converted
 * to local time, and one EventSummarySeasonData for each dictionary entry of "seasons", kept in
 * reply order; entries that are not dictionaries are skipped.
 */
using System;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// The seasons of an event summary, read from the ranking history reply.
	/// </summary>
	public class EventSummarySeasonHistoryData
	{
		public DateTime acquireDeadline;
		public List<EventSummarySeasonData> seasonData = new List<EventSummarySeasonData>();

		public EventSummarySeasonHistoryData(Dictionary<string, object> _data)
		{
			acquireDeadline = TimeUtil.GetDateTime(Utility.GetTableData(_data, "acquire_deadline", 0L)).ToLocalTime();
			var seasons = Utility.GetTableData<List<object>>(_data, "seasons", null);
			if (seasons != null)
			{
				foreach (var value in seasons)
				{
					var season = value as Dictionary<string, object>;
					if (season != null)
					{
						seasonData.Add(new EventSummarySeasonData(season));
					}
				}
			}
		}
	}
}
