// Stand-in for the game's servers: the friends job's state: whom the player follows (player.json's "follow") and the rental slots (data/friend.json's "rental").
using System.Collections.Generic;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		/// <summary>
		/// Follows another player the server knows, or unfollows one followed (the game sends the
		/// same request for both). The state code: OK, the follow limit reached, or wrong parameters
		/// for a player the server does not know.
		/// </summary>
		public int ToggleFollow(int _playerId)
		{
			lock (gate)
			{
				if (!Live("other_players").ContainsKey(_playerId.ToString()))
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				Dictionary<string, object> follow = Live("follow");
				List<object> ids = Wire.List(Wire.Get(follow, "follow"));
				int at = ids.FindIndex(_id => Wire.Int(_id) == _playerId);
				if (at >= 0)
				{
					ids.RemoveAt(at);
				}
				else if (ids.Count >= Wire.Int(Wire.Get(follow, "limit")))
				{
					return StateConst.STATE_FRIEND_FOLLOW_LIMIT;
				}
				else
				{
					ids.Add((long)_playerId);
				}
				follow["follow"] = ids;
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// Lends a held character in a rental slot (1 to registration_max), or takes the character
		/// back with character id 0. Refused when the slot is not open, the character is not held or
		/// is lent already, or there is nothing to take back.
		/// </summary>
		public int SetRental(int _sort, int _characterId)
		{
			lock (gate)
			{
				Dictionary<string, object> rental = Live("rental");
				List<object> rentals = Wire.List(Wire.Get(rental, "rentals"));
				if (_sort < 1 || _sort > Wire.Int(Wire.Get(rental, "registration_max")) || (_characterId != 0 && !Live("characters").ContainsKey(_characterId.ToString())))
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				while (rentals.Count < _sort)
				{
					rentals.Add(new Dictionary<string, object>() { { "sort", (long)(rentals.Count + 1) }, { "character_id", 0L }, { "amount", 0L }, { "rental_amount", 0L } });
				}
				foreach (object lent in rentals)
				{
					if (_characterId != 0 && Wire.Int(Wire.Get(Wire.Map(lent), "character_id")) == _characterId)
					{
						return StateConst.STATE_CHARACTER_ALREADY_RENTAL;
					}
				}
				Dictionary<string, object> slot = Wire.Map(rentals[_sort - 1]);
				if ((_characterId == 0) == (Wire.Int(Wire.Get(slot, "character_id")) == 0))
				{
					return _characterId == 0 ? StateConst.STATE_CHARACTER_NOT_RENTAL : StateConst.STATE_CHARACTER_RENTAL_ALREADY_SET;
				}
				slot["character_id"] = (long)_characterId;
				rental["rentals"] = rentals;
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// Pays out the medals a rental slot has earned into the player's tokens and empties its
		/// reward; returns the slot as it was, or null when it has earned nothing.
		/// </summary>
		public Dictionary<string, object> TakeRentalReward(int _sort)
		{
			lock (gate)
			{
				Dictionary<string, object> rental = Live("rental");
				List<object> rentals = Wire.List(Wire.Get(rental, "rentals"));
				Dictionary<string, object> slot = _sort >= 1 && _sort <= rentals.Count ? Wire.Map(rentals[_sort - 1]) : null;
				long amount = Wire.Long(Wire.Get(slot, "amount"));
				if (amount <= 0)
				{
					return null;
				}
				var taken = (Dictionary<string, object>)Wire.Copy(slot);
				string tokenId = Wire.Str(Wire.Get(rental, "token_id"));
				Dictionary<string, object> tokens = Live("tokens");
				var token = Wire.Map(Wire.Get(tokens, tokenId)) ?? new Dictionary<string, object>() { { "token_id", Wire.Long(tokenId) } };
				token["amount"] = Wire.Long(Wire.Get(token, "amount")) + amount;
				tokens[tokenId] = token;
				slot["amount"] = 0L;
				slot["rental_amount"] = 0L;
				return taken;
			}
		}
	}
}
