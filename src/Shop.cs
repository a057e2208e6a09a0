using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// The merchants and their shelves. Each request sets waiting until its reply arrives and
	/// leaves the reply's state code in state (1 is success), which the shop scene polls.
	/// </summary>
	public class Shop : IDisposable
	{
		public enum ShopId
		{
			NORMAL = 1,
		}

		private Dictionary<int, ShopData> datas = new Dictionary<int, ShopData>();
		private Token token;
		private int initializeShopId;
		private bool isInitialized = false;
		private SessionBase.EventHandler packetDispatchHandler;

		public bool waiting { get; private set; }
		public int state { get; private set; }

		/// <summary>
		/// Per merchant, the realtimeSinceStartup second at which its tab shows the restock mark
		/// (0 when already due) and until which a limited merchant shows its open mark.
		/// </summary>
		public Dictionary<int, int> tabNotifyIconNextUpdateTimeList { get; private set; }
		public Dictionary<int, int> tabNotifyIconCloseTimeList { get; private set; }

		public Shop()
		{
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);

			tabNotifyIconNextUpdateTimeList = new Dictionary<int, int>();
			tabNotifyIconCloseTimeList = new Dictionary<int, int>();
			waiting = false;
			state = 1;
		}

		public void SetTokenClass(Token _token)
		{
			token = _token;
		}

		public bool IsInitialized()
		{
			return isInitialized;
		}

		/// <summary>
		/// Fetches the merchant list, then the shelf of _shopId; IsInitialized turns true once both
		/// replies are in.
		/// </summary>
		public void Initialize(int _shopId)
		{
			isInitialized = false;
			initializeShopId = _shopId;
			datas = new Dictionary<int, ShopData>();
			waiting = true;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_SHOP_INFO_TAB, null, 30));
		}

		public ShopData Get(int _shopId)
		{
			ShopData data;
			// Null for a merchant the list does not hold.
			return datas.TryGetValue(_shopId, out data) ? data : null;
		}

		public Dictionary<int, ShopData> Gets()
		{
			return datas;
		}

		public void GetShopDataRequest(int _shopId)
		{
			waiting = true;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_SHOP_INFO, new Dictionary<string, object>() {
				{ "shop_id", _shopId },
			}, 30));
		}

		/// <summary>
		/// Restocks the shelf by hand; the server takes the merchant's reset cost.
		/// </summary>
		public void Reset(int _shopId)
		{
			waiting = true;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_SHOP_RESET, new Dictionary<string, object>() {
				{ "shop_id", _shopId },
			}, 30));
		}

		public void Buy(ShopItem _shopItem)
		{
			waiting = true;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_SHOP_BUY, new Dictionary<string, object>() {
				{ "shop_id", FindShopId(_shopItem) },
				{ "position", _shopItem.position },
				{ "content_type", _shopItem.contentType },
				{ "content_id", _shopItem.contentId },
			}, 30));
		}

		/// <summary>
		/// Sells every unit held of each item, as the trade-in offer on entering a merchant.
		/// </summary>
		public void SellItems(List<Item> _items)
		{
			List<int> itemIds = new List<int>();
			foreach (Item item in _items)
			{
				itemIds.Add(item.id);
			}
			waiting = true;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_ITEM_SELL_BY_IDS, new Dictionary<string, object>() {
				{ "item_ids", itemIds },
			}, 30));
		}

		[PacketDispatch(PacketConst.PK_SHOP_INFO_TAB)]
		public PacketResult ReceiveShopInfoTab(IMessage _msg)
		{
			state = _msg.StateCode;
			if (!_msg.IsStateOK)
			{
				waiting = false;
				return PacketResult.NONE;
			}

			foreach (Dictionary<string, object> shopData in ToList(_msg.MessageData.GetKeyValue("shops", null)))
			{
				UpdateShopData(shopData);
			}
			UpdateNotifyTimes();

			// While initializing, the shelf of the starting merchant follows the list.
			if (!isInitialized)
			{
				GetShopDataRequest(initializeShopId);
				return PacketResult.SUCCESS;
			}

			waiting = false;
			return PacketResult.SUCCESS;
		}

		[PacketDispatch(PacketConst.PK_SHOP_INFO)]
		public PacketResult ReceiveShopInfo(IMessage _msg)
		{
			return ReceiveShelf(_msg);
		}

		[PacketDispatch(PacketConst.PK_SHOP_RESET)]
		public PacketResult ReceiveShopReset(IMessage _msg)
		{
			return ReceiveShelf(_msg);
		}

		[PacketDispatch(PacketConst.PK_SHOP_BUY)]
		public PacketResult ReceiveShopBuy(IMessage _msg)
		{
			return ReceiveShelf(_msg);
		}

		[PacketDispatch(PacketConst.PK_ITEM_SELL_BY_IDS)]
		public PacketResult ReceiveSellItems(IMessage _msg)
		{
			state = _msg.StateCode;
			waiting = false;
			return _msg.IsStateOK ? PacketResult.SUCCESS : PacketResult.NONE;
		}

		public void Dispose()
		{
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
			packetDispatchHandler = null;
		}

		/// <summary>
		/// Shelf replies carry the merchant under "shop"; the shortage codes are left in state for
		/// the scene to answer, so they raise no popup here.
		/// </summary>
		private PacketResult ReceiveShelf(IMessage _msg)
		{
			state = _msg.StateCode;
			if (_msg.IsStateOK)
			{
				Dictionary<string, object> shopData = ToDictionary(_msg.MessageData.GetKeyValue("shop", null));
				if (shopData != null)
				{
					int shopId = UpdateShopData(shopData);
					// Seeing the shelf clears the merchant's restock mark until the next restock.
					GameShopChecker.SaveFinalUpdateTime(shopId);
					UpdateNotifyTimes();
				}
				isInitialized = true;
			}
			waiting = false;
			return _msg.IsStateOK ? PacketResult.SUCCESS : PacketResult.NONE;
		}

		private int UpdateShopData(Dictionary<string, object> _shopData)
		{
			int shopId = _shopData["shop_id"].ToInt();
			if (!datas.ContainsKey(shopId))
			{
				datas.Add(shopId, new ShopData(shopId));
			}
			datas[shopId].UpdateParameters(_shopData);
			return shopId;
		}

		private void UpdateNotifyTimes()
		{
			GameManager.GetGameAnnounce().EnableOperationShop = GameShopChecker.CheckNotifyIcon(datas);
			tabNotifyIconNextUpdateTimeList = new Dictionary<int, int>(GameManager.GetGameAnnounce().NextShopTimeList);
			tabNotifyIconCloseTimeList = new Dictionary<int, int>(GameManager.GetGameAnnounce().LimitShopCloseTimeList);
		}

		private int FindShopId(ShopItem _shopItem)
		{
			foreach (ShopData data in datas.Values)
			{
				if (data.GetAllItems().Contains(_shopItem))
				{
					return data.shopId;
				}
			}
			return initializeShopId;
		}

		private static Dictionary<string, object> ToDictionary(object _value)
		{
			// Nested data may arrive as an object or as JSON text.
			if (_value is string)
			{
				return MiniJSON.Json.Deserialize((string)_value) as Dictionary<string, object>;
			}
			return _value as Dictionary<string, object>;
		}

		private static List<Dictionary<string, object>> ToList(object _value)
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			object value = _value is string ? MiniJSON.Json.Deserialize((string)_value) : _value;
			IEnumerable<object> entries = value as List<object>;
			if (entries == null && value is Dictionary<string, object>)
			{
				entries = ((Dictionary<string, object>)value).Values;
			}
			if (entries != null)
			{
				foreach (object entry in entries)
				{
					Dictionary<string, object> data = ToDictionary(entry);
					if (data != null)
					{
						list.Add(data);
					}
				}
			}
			return list;
		}
	}
}
