// Stand-in for the game's servers: the shop job's state: the merchants' shelves (data/shop.json's "shops"), what a buy spends and gives, and the select tickets held, whose choice goes to the present box (data/home.json's "inbox").
using System.Collections.Generic;
using CommonConst = Saga.CommonConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		/// <summary>
		/// Buys the item in that slot of the merchant's shelf, if it is the one named: its price leaves
		/// the player (mana, gems free ones first, or the medal token), the item is added and the
		/// article marked bought. Refused when it is bought already, the player holds its most
		/// already, or the price is not covered.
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
				if (article == null || Wire.Int(Wire.Get(article, "content_id")) != _contentId || Wire.Int(Wire.Get(article, "content_type")) != CommonConst.CONTENT_TYPE_ITEM)
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				if (Wire.Long(Wire.Get(article, "is_bought")) != 0)
				{
					return StateConst.STATE_SHOP_ALREADY_PURCHASED;
				}
				if (ItemAmount(_contentId) >= Wire.Long(Wire.Get(article, "amount_max")))
				{
					return StateConst.STATE_SHOP_OVER_LIMIT_ITEM;
				}
				int state = Pay(Wire.Int(Wire.Get(article, "sell_content_type")), Wire.Str(Wire.Get(article, "sell_content_id")), Wire.Long(Wire.Get(article, "sell_content_amount")));
				if (state == StateConst.STATE_OK)
				{
					AddReward(CommonConst.CONTENT_TYPE_ITEM, _contentId, Wire.Long(Wire.Get(article, "content_amount")));
					article["is_bought"] = 1L;
				}
				return state;
			}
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
					return SpendMana(_amount) ? StateConst.STATE_OK : StateConst.STATE_PLAYER_LESS_MANA;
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
		/// The present box entry of a select ticket the player holds (data/shop.json's "select_tickets_held"):
		/// the one of that id, or, when the game names none (0), the first.
		/// </summary>
		public Dictionary<string, object> HeldSelectTicket(long _inboxId)
		{
			lock (gate)
			{
				object held = Wire.List(Wire.Get(data, "select_tickets_held")).Find(_entry => _inboxId == 0 || Wire.Long(Wire.Get(Wire.Map(_entry), "inbox_id")) == _inboxId);
				return (Dictionary<string, object>)Wire.Copy(held);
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
				Dictionary<string, object> ticket = HeldSelectTicket(_inboxId);
				if (ticket == null)
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				object choice = Wire.List(Wire.Get(Wire.Map(Wire.Get(Live("select_tickets"), Wire.Str(Wire.Get(ticket, "content_id")))), "details"))
					.Find(_entry => Wire.Int(Wire.Get(Wire.Map(_entry), "detail_id")) == _detailId);
				if (choice == null)
				{
					return StateConst.STATE_NO_MASTER_SELECT_TICKET_LIST_DETAIL;
				}
				List<object> held = Wire.List(Wire.Get(data, "select_tickets_held"));
				held.RemoveAll(_entry => Wire.Long(Wire.Get(Wire.Map(_entry), "inbox_id")) == Wire.Long(Wire.Get(ticket, "inbox_id")));
				data["select_tickets_held"] = held;
				// the choice takes the ticket's place in the box (its id, comment and expiry)
				foreach (KeyValuePair<string, object> field in Wire.Map(Wire.Copy(choice)))
				{
					ticket[field.Key] = field.Value;
				}
				ticket.Remove("detail_id");
				List<object> box = Wire.List(Wire.Get(data, "inbox"));
				box.Add(ticket);
				data["inbox"] = box;
				return StateConst.STATE_OK;
			}
		}
	}
}
