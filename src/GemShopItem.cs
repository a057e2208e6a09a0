using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// One product of the gem shop as the server lists it (packet 1001). LocalizedPrice and
	/// IsActive come from the store: a product the store did not return stays inactive and is not
	/// shown.
	/// </summary>
	public class GemShopItem
	{
		public string ProductId { get; set; }
		public int SortNo { get; set; }
		public int TabId { get; set; }
		public int ResourceId { get; set; }

		/// <summary>
		/// Gems of the product, the bonus gems and the extra gems of a first purchase.
		/// </summary>
		public int Gem { get; set; }
		public int Bonus { get; set; }
		public long FirstBonus { get; set; }

		/// <summary>
		/// Whether the product can be bought now; compared with the master's GEM_SHOP_BUY_STATE_*
		/// values.
		/// </summary>
		public int BuyState { get; set; }
		public int PlayerLevelLimitations { get; set; }
		public int LimitCount { get; set; }
		public int CampaignCommentId { get; set; }

		/// <summary>
		/// Monthly pass: its length in days (0 for any other product), the gems given each day,
		/// the seconds until it may be bought again and the seconds the current pass still runs.
		/// </summary>
		public int MonthlyCardPeriodDay { get; set; }
		public int DailyRewardGem { get; set; }
		public long PurchasableMonthlyCardSecond { get; set; }
		public long MonthlyCardRemainSecond { get; set; }
		public int AchievementOptionId { get; set; }

		/// <summary>
		/// The contents of an item pack, each a dictionary of content type, id and amount; null for
		/// a product that is not a pack.
		/// </summary>
		public List<object> ItemPack { get; set; }

		public string LocalizedPrice { get; set; }
		public bool IsActive { get; set; }

		public override string ToString()
		{
			return string.Format("GemShopItem({0}, tab {1}, gem {2}+{3}, price {4}, active {5})", ProductId, TabId, Gem, Bonus, LocalizedPrice, IsActive);
		}
	}
}
