// Stand-in for the game's servers: the shop job's requests (merchant list, shelf, buy; the gem shop's products, purchase start and confirmation, the crystal-to-gem rate; a select ticket's choices and its consumption).
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>The merchants as their tabs read them, without their shelves.</summary>
		[Packet(PacketConst.PK_SHOP_INFO_TAB)]
		private void ShopTabs(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var shops = new List<object>();
			foreach (object shop in State.Section("shops").Values)
			{
				Wire.Map(shop).Remove("items");
				shops.Add(shop);
			}
			_reply["shops"] = Wire.ToJson(shops);
		}

		/// <summary>A merchant with its shelf in slot order.</summary>
		[Packet(PacketConst.PK_SHOP_INFO)]
		private void ShopShelf(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			object shop = Wire.Get(State.Section("shops"), Wire.Str(Wire.Get(_request, "shop_id")));
			if (shop == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_NO_MASTER_SHOP;
				return;
			}
			_reply["shop"] = Wire.ToJson(shop);
		}

		/// <summary>After a buy the shelf, the player (mana, gems) and the items and tokens go back, for the game's UpdateGameModels.</summary>
		[Packet(PacketConst.PK_SHOP_BUY)]
		private void ShopBuy(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int contentId = Wire.Int(Wire.Get(_request, "content_id"));
			_reply["state_code"] = (long)State.BuyShopArticle(Wire.Int(Wire.Get(_request, "shop_id")), Wire.Int(Wire.Get(_request, "position")), contentId);
			if (Wire.Long(_reply["state_code"]) == StateConst.STATE_OK)
			{
				ShopShelf(_request, _reply);
				_reply["player"] = Wire.ToJson(State.Section("player"));
				_reply["items"] = Wire.ToJson(State.GetItems(new[] { contentId }));
				_reply["tokens"] = Wire.ToJson(State.Section("tokens"));
			}
		}

		[Packet(PacketConst.PK_PURCHASE_PRODUCT_LIST)]
		private void PurchaseProducts(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> gemShop = State.Section("gem_shop");
			_reply["purchases"] = Wire.Map(Wire.Get(gemShop, "purchases"));
			_reply["tab_infos"] = Wire.List(Wire.Get(gemShop, "tab_infos"));
		}

		/// <summary>Opens a purchase of a product the gem shop sells; the store takes the payment.</summary>
		[Packet(PacketConst.PK_PURCHASE_START)]
		private void PurchaseStart(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			string productId = Wire.Str(Wire.Get(_request, "product_id"));
			if (Wire.Get(Wire.Map(Wire.Get(State.Section("gem_shop"), "purchases")), productId) == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_PURCHASE_UNREGISTERED_PRODUCT;
				return;
			}
			_reply["product_id"] = productId;
		}

		/// <summary>No store tells this server of a payment, so no order is confirmed and no gems are given.</summary>
		[Packet(PacketConst.PK_PURCHASE_CONFIRM)]
		private void PurchaseConfirm(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["state_code"] = (long)StateConst.STATE_PURCHASE_FAIL_VALIDATE_RECEIPT;
		}

		[Packet(PacketConst.PK_PLAYER_EXCHANGE_GEM_INFO)]
		private void ExchangeGemRate(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["price"] = Wire.Long(Wire.Get(State.Section("gem_shop"), "exchange_price"));
		}

		/// <summary>The choices of a select ticket; with no ticket named (0), of the first the player holds.</summary>
		[Packet(PacketConst.PK_SELECT_TICKET_GET_LIST)]
		private void SelectTicketChoices(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int ticketId = Wire.Int(Wire.Get(_request, "ticket_id"));
			if (ticketId == 0)
			{
				ticketId = Wire.Int(Wire.Get(State.HeldSelectTicket(0), "content_id"));
			}
			object ticket = Wire.Get(State.Section("select_tickets"), ticketId.ToString());
			if (ticket == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_NO_MASTER_SELECT_TICKET;
				return;
			}
			_reply["details"] = Wire.List(Wire.Get(Wire.Map(ticket), "details"));
		}

		/// <summary>The choice goes to the present box, as the game tells the player.</summary>
		[Packet(PacketConst.PK_SELECT_TICKET_CONSUME)]
		private void SelectTicketConsume(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["state_code"] = (long)State.ConsumeSelectTicket(Wire.Long(Wire.Get(_request, "stash_sequence_id")), Wire.Int(Wire.Get(_request, "detail_id")));
		}
	}
}
