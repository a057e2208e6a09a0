using System;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// One merchant as the server reports it: its tab (lock, opening period, icon), its assistant,
	/// its refresh cost and, once its shelf was fetched, the articles on it.
	/// </summary>
	public class ShopData
	{
		public int shopId { get; private set; }
		public string iconName { get; private set; }

		/// <summary>
		/// The assistant's standing material name and the prefix of its lines in the shop text.
		/// </summary>
		public string characterName { get; private set; }
		public string serifId { get; private set; }

		public bool isLock { get; private set; }
		public bool isOpen { get; private set; }
		public int playerLevelLimitations { get; private set; }
		public int permanentPlayerLevel { get; private set; }

		/// <summary>
		/// When a limited merchant closes; MaxValue for a merchant that never closes.
		/// </summary>
		public DateTime closeTime { get; private set; }

		/// <summary>
		/// Cost of a refresh by hand; type 0 means the shelf cannot be refreshed by hand.
		/// </summary>
		public int resetContentType { get; private set; }
		public int resetContentId { get; private set; }
		public int resetContentAmount { get; private set; }

		/// <summary>
		/// The currency this merchant takes, which decides the trade-in offered on entry.
		/// </summary>
		public int sellContentType { get; private set; }

		/// <summary>
		/// Seconds until the shelf restocks, counted from the reply; 0 when it never restocks.
		/// </summary>
		public int nextUpdateRemainTime { get; private set; }

		public bool isNextUpdate
		{
			get { return nextUpdateRemainTime > 0; }
		}

		private List<ShopItem> items = new List<ShopItem>();

		public ShopData(int _shopId)
		{
			shopId = _shopId;
			closeTime = DateTime.MaxValue;
		}

		/// <summary>
		/// A merchant is permanent when it has no close time.
		/// </summary>
		public bool IsPermanent()
		{
			return closeTime == DateTime.MaxValue;
		}

		public List<ShopItem> GetAllItems()
		{
			return items;
		}

		/// <summary>
		/// Takes the fields present in _data; absent ones keep their value, so a tab entry and a
		/// full shelf reply can both update the same merchant.
		/// </summary>
		public void UpdateParameters(Dictionary<string, object> _data)
		{
			if (_data.ContainsKey("icon_name")) iconName = _data["icon_name"].ToString();
			if (_data.ContainsKey("character_name")) characterName = _data["character_name"].ToString();
			if (_data.ContainsKey("serif_id")) serifId = _data["serif_id"].ToString();
			if (_data.ContainsKey("is_lock")) isLock = _data["is_lock"].ToBool();
			if (_data.ContainsKey("is_open")) isOpen = _data["is_open"].ToBool();
			if (_data.ContainsKey("player_level_limitations")) playerLevelLimitations = _data["player_level_limitations"].ToInt();
			if (_data.ContainsKey("permanent_player_level")) permanentPlayerLevel = _data["permanent_player_level"].ToInt();
			if (_data.ContainsKey("remain_time"))
			{
				closeTime = TimeUtil.UtcNow.AddSeconds(_data["remain_time"].ToInt());
			}
			if (_data.ContainsKey("reset_content_type")) resetContentType = _data["reset_content_type"].ToInt();
			if (_data.ContainsKey("reset_content_id")) resetContentId = _data["reset_content_id"].ToInt();
			if (_data.ContainsKey("reset_content_amount")) resetContentAmount = _data["reset_content_amount"].ToInt();
			if (_data.ContainsKey("sell_content_type")) sellContentType = _data["sell_content_type"].ToInt();
			if (_data.ContainsKey("next_update_remain_time")) nextUpdateRemainTime = _data["next_update_remain_time"].ToInt();

			if (_data.ContainsKey("items"))
			{
				items = new List<ShopItem>();
				List<object> list = _data["items"] as List<object>;
				if (list == null && _data["items"] is Dictionary<string, object>)
				{
					list = new List<object>(((Dictionary<string, object>)_data["items"]).Values);
				}
				if (list != null)
				{
					foreach (object entry in list)
					{
						Dictionary<string, object> itemData = entry as Dictionary<string, object>;
						if (itemData != null)
						{
							items.Add(ShopItem.Create(itemData));
						}
					}
				}
				// Shelf order follows the slot number.
				items.Sort((a, b) => a.position - b.position);
			}
		}
	}
}
