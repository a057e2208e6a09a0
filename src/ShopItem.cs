using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// One article on a merchant's shelf: what it gives (content type, id, amount), what it costs
	/// (sell content type, id, amount) and whether it is already bought.
	/// </summary>
	public class ShopItem
	{
		public int contentType { get; private set; }
		public int contentId { get; private set; }
		public int contentAmount { get; private set; }

		/// <summary>
		/// The currency paid: 1 mana, 2 gem, 5 token (sellContentId names the token).
		/// </summary>
		public int sellContentType { get; private set; }
		public int sellContentId { get; private set; }
		public int sellContentAmount { get; private set; }

		/// <summary>
		/// The shelf slot; the buy request names the article by it.
		/// </summary>
		public int position { get; private set; }
		public bool isBought { get; private set; }
		public bool isFeature { get; private set; }
		public int discountRate { get; private set; }

		/// <summary>
		/// Star and type of an equipment article, for drawing its icon.
		/// </summary>
		public int star { get; private set; }
		public int equipmentType { get; private set; }

		/// <summary>
		/// The most of this item the player may hold; the shop refuses the article at or above it.
		/// </summary>
		public int amountMax { get; private set; }

		public static ShopItem Create(Dictionary<string, object> _data)
		{
			ShopItem item = new ShopItem();
			item.contentType = _data.GetKeyValue("content_type", null).ToInt();
			item.contentId = _data.GetKeyValue("content_id", null).ToInt();
			item.contentAmount = _data.GetKeyValue("content_amount", null).ToInt();
			item.sellContentType = _data.GetKeyValue("sell_content_type", null).ToInt();
			item.sellContentId = _data.GetKeyValue("sell_content_id", null).ToInt();
			item.sellContentAmount = _data.GetKeyValue("sell_content_amount", null).ToInt();
			item.position = _data.GetKeyValue("position", null).ToInt();
			item.isBought = _data.GetKeyValue("is_bought", null).ToBool();
			item.isFeature = _data.GetKeyValue("is_feature", null).ToBool();
			item.discountRate = _data.GetKeyValue("discount_rate", null).ToInt();
			item.star = _data.GetKeyValue("star", null).ToInt();
			item.equipmentType = _data.GetKeyValue("equipment_type", null).ToInt();
			item.amountMax = _data.GetKeyValue("amount_max", null).ToInt();
			return item;
		}
	}
}
