/*
 * Reads one banner entry of the event summary reply into plain fields, passing 0, empty text or
 * false as each default. When either icon flag is set, EventSummaryMain's banner click first sends
 * eventSummaryBannerId back, and then it opens urlScheme.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// One banner of the event summary screen.
	/// </summary>
	public class EventSummaryBannerData
	{
		public int eventSummaryBannerId;
		public int resourcesId;
		public int textId;
		public string urlScheme;
		public bool isEnableNewIcon;
		public bool isEnableBadgeIcon;

		public EventSummaryBannerData(Dictionary<string, object> _data)
		{
			eventSummaryBannerId = Utility.GetTableData(_data, "event_summary_banner_id", 0);
			resourcesId = Utility.GetTableData(_data, "resources_id", 0);
			textId = Utility.GetTableData(_data, "text_id", 0);
			urlScheme = Utility.GetTableData(_data, "url_scheme", string.Empty);
			isEnableNewIcon = Utility.GetTableData(_data, "is_enable_new_icon", false);
			isEnableBadgeIcon = Utility.GetTableData(_data, "is_enable_badge_icon", false);
		}
	}
}
