using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// One reward shown in the campaign landing page's header.
	/// </summary>
	public class CampaignLandingItemData
	{
		public int contentType;
		public int contentId;
		public int count;

		public CampaignLandingItemData(Dictionary<string, object> _data)
		{
			contentType = Utility.GetTableData(_data, "content_type", 0);
			contentId = Utility.GetTableData(_data, "content_id", 0);
			count = Utility.GetTableData(_data, "content_amount", 0);
		}
	}
}
