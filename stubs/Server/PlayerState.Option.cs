// Stand-in for the game's servers: the options job's state: the game settings the server keeps, the redeem codes used and their rewards, the account transfer's registration.
using System.Collections.Generic;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		/// <summary>The saved settings ("player_config", id to value) as the game reads them.</summary>
		public List<object> GetConfigs()
		{
			lock (gate)
			{
				var list = new List<object>();
				foreach (KeyValuePair<string, object> pair in Live("player_config"))
				{
					list.Add(new Dictionary<string, object>() { { "config_id", Wire.Long(pair.Key) }, { "config_value", Wire.Long(pair.Value) } });
				}
				return list;
			}
		}

		/// <summary>Saves each value under the id of the same index; refused when an id is not a setting the server keeps.</summary>
		public int ChangeConfigs(List<object> _ids, List<object> _values)
		{
			lock (gate)
			{
				Dictionary<string, object> config = Live("player_config");
				if (_ids.Count != _values.Count || _ids.Exists(_id => !config.ContainsKey(Wire.Str(_id))))
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				for (int i = 0; i < _ids.Count; i++)
				{
					config[Wire.Str(_ids[i])] = Wire.Long(_values[i]);
				}
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// Redeems a code of "redeem_codes" once: its reward's amounts are added to the player's held items
		/// (their ids into _itemIds). Gives 0 and the reward's message, or the refusal's state code
		/// (17 not known, 18 used) and its text from "redeem_refusals".
		/// </summary>
		public int Redeem(string _code, List<int> _itemIds, out string _message)
		{
			lock (gate)
			{
				Dictionary<string, object> reward = Wire.Map(Wire.Get(Live("redeem_codes"), _code));
				int refused = reward == null ? StateConst.STATE_NO_RESULT : Live("redeem_used").ContainsKey(_code) ? StateConst.STATE_DB_ALREADY_EXISTS : 0;
				_message = Wire.Str(refused == 0 ? Wire.Get(reward, "message") : Wire.Get(Live("redeem_refusals"), refused.ToString()));
				if (refused != 0)
				{
					return refused;
				}
				Live("redeem_used")[_code] = 1L;
				foreach (KeyValuePair<string, object> pair in Wire.Map(Wire.Get(reward, "items")))
				{
					Dictionary<string, object> item = Wire.Map(Wire.Get(Live("items"), pair.Key));
					item["amount"] = Wire.Long(Wire.Get(item, "amount")) + Wire.Long(pair.Value);
					_itemIds.Add(Wire.Int(pair.Key));
				}
				return 0;
			}
		}

		/// <summary>
		/// The account transfer: confirms the player holds the sign-in service's access token ("transfer"), and
		/// with it registers the player for transfer; without one, refused with the code given.
		/// </summary>
		public int Transfer(bool _register, int _refused)
		{
			lock (gate)
			{
				Dictionary<string, object> transfer = Live("transfer");
				if (Wire.Str(Wire.Get(transfer, "access_token")) == "")
				{
					return _refused;
				}
				if (_register)
				{
					transfer["registered"] = 1L;
				}
				return StateConst.STATE_OK;
			}
		}
	}
}
