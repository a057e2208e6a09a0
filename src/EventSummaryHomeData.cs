using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// What the home screen's event summary button shows, read from the event summary status
	/// reply.
	/// </summary>
	public class EventSummaryHomeData
	{
		public int eventSummaryId;
		/// <summary>
		/// Seconds until the summary closes; 0 or less hides the button.
		/// </summary>
		public int closeRemainTime;
		public bool existBadge;
		public bool existRewards;
		public bool eventFinished;

		public EventSummaryHomeData(Dictionary<string, object> _data)
		{
			eventSummaryId = Utility.GetTableData(_data, "event_summary_id", 0);
			closeRemainTime = Utility.GetTableData(_data, "close_remain_time", 0);
			existBadge = Utility.GetTableData(_data, "exist_badge", false);
			existRewards = Utility.GetTableData(_data, "exist_rewards", false);
			eventFinished = Utility.GetTableData(_data, "event_finished", false);
		}
	}
}
