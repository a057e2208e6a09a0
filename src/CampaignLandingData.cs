using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// The campaign landing page's content, read from the landing page reply.
	/// </summary>
	public class CampaignLandingData
	{
		public int resourcesId;
		public int textId;
		/// <summary>
		/// 0 or less when the page has no shop.
		/// </summary>
		public int shopId;
		public string shopIconName;
		public int infoId;
		/// <summary>
		/// 0 when the page has no background effect.
		/// </summary>
		public int effectId;
		/// <summary>
		/// Null when the page has no banner.
		/// </summary>
		public List<CampaignLandingBannerData> campaignLandingBanner;
		public List<CampaignLandingItemData> campaignLandingItem = new List<CampaignLandingItemData>();

		public CampaignLandingData(Dictionary<string, object> _data)
		{
			resourcesId = Utility.GetTableData(_data, "resources_id", 0);
			textId = Utility.GetTableData(_data, "text_id", 0);
			shopId = Utility.GetTableData(_data, "shop_id", 0);
			shopIconName = Utility.GetTableData(_data, "shop_icon_name", string.Empty);
			infoId = Utility.GetTableData(_data, "info_id", 0);
			effectId = Utility.GetTableData(_data, "effect_id", 0);

			var banners = Utility.GetTableData<List<object>>(_data, "banners", null);
			if (banners != null)
			{
				campaignLandingBanner = new List<CampaignLandingBannerData>();
				foreach (var value in banners)
				{
					var banner = value as Dictionary<string, object>;
					if (banner != null)
					{
						campaignLandingBanner.Add(new CampaignLandingBannerData(banner));
					}
				}
			}

			// "items" in any reply is the player's item list, which GameManager.UpdateGameModels reads first
			var items = Utility.GetTableData<List<object>>(_data, "landing_page_items", null);
			if (items != null)
			{
				foreach (var value in items)
				{
					var item = value as Dictionary<string, object>;
					if (item != null)
					{
						campaignLandingItem.Add(new CampaignLandingItemData(item));
					}
				}
			}
		}
	}
}
