/*
 * Reads one landing page banner from a reply dictionary; a missing key takes its default: 0, an
 * empty string or false.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// One banner of the campaign landing page.
	/// </summary>
	public class CampaignLandingBannerData
	{
		public int landingPageBannerId;
		public int resourcesId;
		public int textId;
		public string urlScheme;
		public bool isEnableNewIcon;
		public bool isEnableBadgeIcon;

		public CampaignLandingBannerData(Dictionary<string, object> _data)
		{
			landingPageBannerId = Utility.GetTableData(_data, "landing_page_banner_id", 0);
			resourcesId = Utility.GetTableData(_data, "resources_id", 0);
			textId = Utility.GetTableData(_data, "text_id", 0);
			urlScheme = Utility.GetTableData(_data, "url_scheme", string.Empty);
			isEnableNewIcon = Utility.GetTableData(_data, "is_enable_new_icon", false);
			isEnableBadgeIcon = Utility.GetTableData(_data, "is_enable_badge_icon", false);
		}
	}
}
