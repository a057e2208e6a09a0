// Stand-in for the game's servers: the player's state as the inventory changes it: a soul sold for soul medals.
using System.Collections.Generic;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		private const int ITEM_TYPE_SOUL = 4;

		/// <summary>Whether the player's item of this id is a soul (item_type 4).</summary>
		public bool IsSoul(int _itemId)
		{
			lock (gate)
			{
				return Wire.Int(Wire.Get(Wire.Get(Live("items"), _itemId.ToString()) as Dictionary<string, object>, "item_type")) == ITEM_TYPE_SOUL;
			}
		}

		/// <summary>
		/// Sells an amount of a soul: the amount leaves the items and its convert_token_amount each is added to the
		/// soul medal token (the data's soul_medal token_id). False when the player does not hold that many.
		/// </summary>
		public bool SellSoul(int _itemId, int _amount)
		{
			lock (gate)
			{
				var item = Wire.Get(Live("items"), _itemId.ToString()) as Dictionary<string, object>;
				long held = Wire.Long(Wire.Get(item, "amount"));
				if (item == null || _amount <= 0 || held < _amount)
				{
					return false;
				}
				item["amount"] = held - _amount;
				long tokenId = Wire.Long(Wire.Get(Live("soul_medal"), "token_id"));
				var token = Wire.Get(Live("tokens"), tokenId.ToString()) as Dictionary<string, object>;
				if (token == null)
				{
					token = new Dictionary<string, object>() { { "token_id", tokenId }, { "amount", 0L } };
					Live("tokens")[tokenId.ToString()] = token;
				}
				token["amount"] = Wire.Long(Wire.Get(token, "amount")) + Wire.Long(Wire.Get(item, "convert_token_amount")) * _amount;
				return true;
			}
		}
	}
}
