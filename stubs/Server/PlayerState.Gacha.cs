// Stand-in for the game's servers: the player's gacha draws (free-draw counters, the price in gems, what was drawn).
using System;
using System.Collections.Generic;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		private static long Now
		{
			get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
		}

		/// <summary>
		/// The gacha categories of the data file, each gacha with the player's gacha_count: free
		/// draws used (back to 0 free_reset_interval seconds after the last), all draws, and the
		/// seconds until the next free draw (free_cooldown_interval after the last).
		/// </summary>
		public Dictionary<string, object> GachaInfo()
		{
			lock (gate)
			{
				var info = (Dictionary<string, object>)Wire.Copy(Live("gacha_categories"));
				foreach (object category in info.Values)
				{
					foreach (object gacha in (Wire.Map(Wire.Get(Wire.Map(category), "gacha")) ?? new Dictionary<string, object>()).Values)
					{
						Dictionary<string, object> master = Wire.Map(Wire.Get(Wire.Map(gacha), "gacha_master"));
						Dictionary<string, object> count = GachaCount(master);
						long freeAt = Wire.Long(Wire.Get(count, "free_at"));
						Wire.Map(gacha)["gacha_count"] = new Dictionary<string, object>()
						{
							{ "count", Now < freeAt + Wire.Long(Wire.Get(master, "free_reset_interval")) ? Wire.Long(Wire.Get(count, "count")) : 0L },
							{ "total_count", Wire.Long(Wire.Get(count, "total_count")) },
							{ "next_free_remain_time", Math.Max(0L, freeAt + Wire.Long(Wire.Get(master, "free_cooldown_interval")) - Now) },
						};
					}
				}
				return info;
			}
		}

		private Dictionary<string, object> GachaCount(Dictionary<string, object> _master)
		{
			string gachaId = Wire.Str(Wire.Get(_master, "gacha_id"));
			var count = Wire.Map(Wire.Get(Live("gacha_counts"), gachaId));
			if (count == null)
			{
				count = new Dictionary<string, object>();
				Live("gacha_counts")[gachaId] = count;
			}
			return count;
		}

		/// <summary>
		/// One draw of a category's gacha (by button): free while a free draw is left and cooled
		/// down, else paid with the player's gems (free gems first). What is drawn is picked from
		/// the category's display_contents and added to the items. Returns the state code; on
		/// success _drawn holds the pick.
		/// </summary>
		public int DrawGacha(int _categoryId, int _gachaId, int _buttonId, out Dictionary<string, object> _drawn)
		{
			_drawn = null;
			lock (gate)
			{
				Dictionary<string, object> info = GachaInfo();
				Dictionary<string, object> category = Wire.Map(Wire.Get(info, _categoryId.ToString()));
				Dictionary<string, object> gacha = Wire.Map(Wire.Get(Wire.Map(Wire.Get(category, "gacha")), _buttonId.ToString()));
				Dictionary<string, object> master = Wire.Map(Wire.Get(gacha, "gacha_master"));
				List<object> contents = Wire.List(Wire.Get(category, "display_contents"));
				if (master == null || Wire.Int(Wire.Get(master, "gacha_id")) != _gachaId || contents.Count == 0)
				{
					return StateConst.STATE_NO_TRN_GACHA;
				}
				Dictionary<string, object> shown = Wire.Map(gacha["gacha_count"]);
				Dictionary<string, object> count = GachaCount(master);
				if (Wire.Long(Wire.Get(shown, "count")) < Wire.Long(Wire.Get(master, "free_count")) && Wire.Long(Wire.Get(shown, "next_free_remain_time")) == 0)
				{
					count["count"] = Wire.Long(Wire.Get(shown, "count")) + 1;
					count["free_at"] = Now;
				}
				else if (Wire.Int(Wire.Get(master, "content_type")) != (int)Saga.ItemConst.ResourceType.GEM)
				{
					return StateConst.STATE_GACHA_CONTENT_TYPE_OOB;
				}
				else if (!TakeGachaGems(Wire.Long(Wire.Get(master, "content_amount"))))
				{
					return StateConst.STATE_GACHA_FAIL_GEM;
				}
				count["total_count"] = Wire.Long(Wire.Get(count, "total_count")) + 1;
				_drawn = Wire.Map(contents[Random.Shared.Next(contents.Count)]);
				AddGachaItem(_drawn);
				return StateConst.STATE_OK;
			}
		}

		/// <summary>Takes the price from the free gems, then the paid ones; false when they do not cover it.</summary>
		private bool TakeGachaGems(long _price)
		{
			Dictionary<string, object> player = Live("player");
			long free = Wire.Long(Wire.Get(player, "gem_free"));
			long paid = Wire.Long(Wire.Get(player, "gem_paid"));
			if (free + paid < _price)
			{
				return false;
			}
			player["gem_free"] = Math.Max(0L, free - _price);
			player["gem_paid"] = paid - Math.Max(0L, _price - free);
			return true;
		}

		/// <summary>Adds one of a drawn item; an item not held yet starts from the drawn entry's record.</summary>
		private void AddGachaItem(Dictionary<string, object> _drawn)
		{
			string itemId = Wire.Str(Wire.Get(_drawn, "id"));
			var item = Wire.Map(Wire.Get(Live("items"), itemId));
			if (item == null)
			{
				item = new Dictionary<string, object>()
				{
					{ "item_id", Wire.Long(Wire.Get(_drawn, "id")) }, { "amount", 0L }, { "item_type", Wire.Get(_drawn, "item_type") },
					{ "grade", Wire.Get(_drawn, "grade") }, { "sell_price", Wire.Get(_drawn, "sell_price") },
				};
				Live("items")[itemId] = item;
			}
			item["amount"] = Wire.Long(Wire.Get(item, "amount")) + 1;
		}
	}
}
