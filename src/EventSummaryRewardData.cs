/*
 * Builds one season's ranking reward from the get-ranking-reward reply, and EventSummaryMain hands
 * the result to the reward popup. The reply's "ranking" key fills place, and each dictionary entry
 * of "rewards" becomes one item, kept in reply order.
 */
using System;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// The ranking reward of one season: the place reached and the items it gives.
	/// </summary>
	public class EventSummaryRewardData
	{
		public int season;
		public int place;
		public DateTime acquireDeadline;
		public List<EventSummaryRewardItemData> rewardItemData = new List<EventSummaryRewardItemData>();

		public EventSummaryRewardData(Dictionary<string, object> _data)
		{
			season = Utility.GetTableData(_data, "season", 0);
			place = Utility.GetTableData(_data, "ranking", 0);
			acquireDeadline = TimeUtil.GetDateTime(Utility.GetTableData(_data, "acquire_deadline", 0L)).ToLocalTime();
			var rewards = Utility.GetTableData<List<object>>(_data, "rewards", null);
			if (rewards != null)
			{
				foreach (var value in rewards)
				{
					// Entries that are not dictionaries are skipped, so a missing or malformed
					// list leaves rewardItemData empty rather than null.
					var reward = value as Dictionary<string, object>;
					if (reward != null)
					{
						rewardItemData.Add(new EventSummaryRewardItemData(reward));
					}
				}
			}
		}
	}
}
