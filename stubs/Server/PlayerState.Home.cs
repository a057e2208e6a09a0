// Stand-in for the game's servers: the player's state as the home screen's notices change it: the present box's entries received, today's login bonus.
using System;
using System.Collections.Generic;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		/// <summary>Adds a content to the player (the caller holds the gate): mana (1), free gems (2), an item (3) or a token (5) of that id.</summary>
		private void Grant(int _type, int _id, long _amount)
		{
			Dictionary<string, object> player = Live("player");
			string field = _type == 1 ? "mana" : _type == 2 ? "gem_free" : null;
			if (field != null)
			{
				player[field] = Wire.Long(Wire.Get(player, field)) + _amount;
				return;
			}
			string key = _type == 3 ? "items" : _type == 5 ? "tokens" : null;
			if (key == null)
			{
				return;
			}
			Dictionary<string, object> held = Wire.Map(Wire.Get(Live(key), _id.ToString())) ?? new Dictionary<string, object>() { { _type == 3 ? "item_id" : "token_id", (long)_id } };
			held["amount"] = Wire.Long(Wire.Get(held, "amount")) + _amount;
			Live(key)[_id.ToString()] = held;
		}

		private void Grant(Dictionary<string, object> _content)
		{
			Grant(Wire.Int(Wire.Get(_content, "content_type")), Wire.Int(Wire.Get(_content, "content_id")), Wire.Long(Wire.Get(_content, "content_amount")));
		}

		/// <summary>
		/// Takes these entries out of the present box into the player's state and returns them as they were; null
		/// (nothing taken) when one of them is not in the box.
		/// </summary>
		public List<object> ReceiveInbox(List<long> _inboxIds)
		{
			lock (gate)
			{
				List<object> box = Wire.List(Wire.Get(data, "inbox"));
				List<object> taken = box.FindAll(_entry => _inboxIds.Contains(Wire.Long(Wire.Get(Wire.Map(_entry), "inbox_id"))));
				if (_inboxIds.Count == 0 || taken.Count != new HashSet<long>(_inboxIds).Count)
				{
					return null;
				}
				foreach (object entry in taken)
				{
					Grant(Wire.Map(entry));
					box.Remove(entry);
				}
				data["inbox"] = box;
				return (List<object>)Wire.Copy(taken);
			}
		}

		/// <summary>
		/// Today's login bonus: the first time on a UTC day the next day of the calendar (after the last, the first
		/// again) is given to the player and returned; null when today's was given already.
		/// </summary>
		public Dictionary<string, object> TakeLoginBonus()
		{
			string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
			lock (gate)
			{
				Dictionary<string, object> bonus = Live("login_bonus");
				List<object> loop = Wire.List(Wire.Get(bonus, "loop"));
				if (Wire.Str(Wire.Get(bonus, "received_on")) == today || loop.Count == 0)
				{
					return null;
				}
				int count = Wire.Int(Wire.Get(bonus, "current_count")) % loop.Count + 1;
				bonus["current_count"] = (long)count;
				bonus["received_on"] = today;
				Dictionary<string, object> reward = Wire.Map(loop[count - 1]);
				Grant(reward);
				return (Dictionary<string, object>)Wire.Copy(reward);
			}
		}
	}
}
