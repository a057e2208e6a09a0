// Stand-in for the game's servers: the shop job's state: the merchants' shelves (data/shop.json's "shops"), what a buy spends and gives, and the select tickets held in the present box ("inbox").
using System.Collections.Generic;
using CommonConst = Saga.CommonConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		/// <summary>
		/// Buys the article in that slot of the merchant's shelf, if it is the one named: its price
		/// leaves the player (mana, gems free ones first, or the medal token) and what it gives is
		/// added, and the article is marked bought. Refused when it is bought already, the player
		/// holds its most already, or the price is not covered.
		/// </summary>
		public int BuyShopArticle(int _shopId, int _position, int _contentId)
		{
			lock (gate)
			{
				Dictionary<string, object> article = null;
				foreach (object entry in Wire.List(Wire.Get(Wire.Map(Wire.Get(Live("shops"), _shopId.ToString())), "items")))
				{
					if (Wire.Int(Wire.Get(Wire.Map(entry), "position")) == _position)
					{
						article = Wire.Map(entry);
					}
				}
				int type = Wire.Int(Wire.Get(article, "content_type"));
				string id = Wire.Str(Wire.Get(article, "content_id"));
				if (article == null || Wire.Int(id) != _contentId || (type != CommonConst.CONTENT_TYPE_ITEM && type != CommonConst.CONTENT_TYPE_TOKEN))
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				if (Wire.Long(Wire.Get(article, "is_bought")) != 0)
				{
					return StateConst.STATE_SHOP_ALREADY_PURCHASED;
				}
				if (type == CommonConst.CONTENT_TYPE_ITEM && ItemAmount(Wire.Int(id)) >= Wire.Long(Wire.Get(article, "amount_max")))
				{
					return StateConst.STATE_SHOP_OVER_LIMIT_ITEM;
				}
				int state = Pay(Wire.Int(Wire.Get(article, "sell_content_type")), Wire.Str(Wire.Get(article, "sell_content_id")), Wire.Long(Wire.Get(article, "sell_content_amount")));
				if (state == StateConst.STATE_OK)
				{
					Dictionary<string, object> held = Held(type == CommonConst.CONTENT_TYPE_ITEM ? "items" : "tokens", id);
					held["amount"] = Wire.Long(Wire.Get(held, "amount")) + Wire.Long(Wire.Get(article, "content_amount"));
					article["is_bought"] = 1L;
				}
				return state;
			}
		}

		/// <summary>The player's entry of an item or token (items or tokens), made when not held.</summary>
		private Dictionary<string, object> Held(string _section, string _id)
		{
			Dictionary<string, object> entry = Wire.Map(Wire.Get(Live(_section), _id));
			if (entry == null)
			{
				entry = new Dictionary<string, object>() { { _section == "items" ? "item_id" : "token_id", Wire.Long(_id) }, { "amount", 0L } };
				Live(_section)[_id] = entry;
			}
			return entry;
		}

		/// <summary>Takes a price from the player; the state code of the shortage when it is not covered.</summary>
		private int Pay(int _type, string _id, long _amount)
		{
			Dictionary<string, object> player = Live("player");
			long free = Wire.Long(Wire.Get(player, "gem_free"));
			long paid = Wire.Long(Wire.Get(player, "gem_paid"));
			switch (_type)
			{
				case CommonConst.CONTENT_TYPE_MANA:
					if (Wire.Long(Wire.Get(player, "mana")) < _amount)
					{
						return StateConst.STATE_PLAYER_LESS_MANA;
					}
					player["mana"] = Wire.Long(Wire.Get(player, "mana")) - _amount;
					return StateConst.STATE_OK;
				case CommonConst.CONTENT_TYPE_GEM:
					if (free + paid < _amount)
					{
						return StateConst.STATE_PLAYER_LESS_GEM;
					}
					player["gem_free"] = System.Math.Max(free - _amount, 0);
					player["gem_paid"] = paid - System.Math.Max(_amount - free, 0);
					return StateConst.STATE_OK;
				case CommonConst.CONTENT_TYPE_TOKEN:
					Dictionary<string, object> token = Wire.Map(Wire.Get(Live("tokens"), _id));
					if (Wire.Long(Wire.Get(token, "amount")) < _amount)
					{
						return StateConst.STATE_TOKEN_LESS_TOKEN;
					}
					token["amount"] = Wire.Long(Wire.Get(token, "amount")) - _amount;
					return StateConst.STATE_OK;
			}
			return StateConst.STATE_WRONG_PARAMETERS;
		}

		/// <summary>
		/// The present box entry holding a select ticket: the one of that id, or, when the game names
		/// none (0), the first select ticket held, of that ticket id when one is named.
		/// </summary>
		public Dictionary<string, object> HeldSelectTicket(long _inboxId, int _ticketId)
		{
			lock (gate)
			{
				foreach (KeyValuePair<string, object> entry in Live("inbox"))
				{
					Dictionary<string, object> held = Wire.Map(entry.Value);
					if (Wire.Int(Wire.Get(held, "content_type")) == CommonConst.CONTENT_TYPE_SELECT_TICKET && (_inboxId != 0 ? Wire.Long(entry.Key) == _inboxId : _ticketId == 0 || Wire.Int(Wire.Get(held, "content_id")) == _ticketId))
					{
						return (Dictionary<string, object>)Wire.Copy(held);
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Spends a held select ticket on one of its choices: the ticket leaves the present box and
		/// the choice comes into it. Refused when the entry holds no select ticket or the choice is
		/// not one of its ticket's.
		/// </summary>
		public int ConsumeSelectTicket(long _inboxId, int _detailId)
		{
			lock (gate)
			{
				Dictionary<string, object> ticket = HeldSelectTicket(_inboxId, 0);
				if (ticket == null)
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				Dictionary<string, object> choice = null;
				foreach (object entry in Wire.List(Wire.Get(Wire.Map(Wire.Get(Live("select_tickets"), Wire.Str(Wire.Get(ticket, "content_id")))), "details")))
				{
					choice = Wire.Int(Wire.Get(Wire.Map(entry), "detail_id")) == _detailId ? (Dictionary<string, object>)Wire.Copy(entry) : choice;
				}
				if (choice == null)
				{
					return StateConst.STATE_NO_MASTER_SELECT_TICKET_LIST_DETAIL;
				}
				Dictionary<string, object> inbox = Live("inbox");
				long inboxId = 0;
				foreach (string key in inbox.Keys)
				{
					inboxId = System.Math.Max(inboxId, Wire.Long(key) + 1);
				}
				inbox.Remove(Wire.Str(Wire.Get(ticket, "inbox_id")));
				choice.Remove("detail_id");
				choice["inbox_id"] = inboxId;
				choice["content_amount"] = 1L;
				inbox[inboxId.ToString()] = choice;
				return StateConst.STATE_OK;
			}
		}
	}
}
