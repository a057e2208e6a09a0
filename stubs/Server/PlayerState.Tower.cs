// Stand-in for the game's servers: the tower job's state: each tower event's floors (data/tower.json's "towers"), the floor a battle is fought on, its clear and rewards.
using System.Collections.Generic;
using BattleConst = Saga.BattleConst;
using CommonConst = Saga.CommonConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		/// <summary>A copy of the tower of that event, or null when none is held.</summary>
		public Dictionary<string, object> GetTower(int _eventId)
		{
			return Wire.Map(Wire.Get(Section("towers"), _eventId.ToString()));
		}

		/// <summary>The index of the first floor not cleared: the open one; the count when all are.</summary>
		public static int OpenFloorIndex(Dictionary<string, object> _tower)
		{
			List<object> floors = Wire.List(Wire.Get(_tower, "floors"));
			int i;
			for (i = 0; i < floors.Count; i++)
			{
				if (!true.Equals(Wire.Get(Wire.Map(floors[i]), "is_clear")))
				{
					break;
				}
			}
			return i;
		}

		/// <summary>The open floor of the event's tower (a copy), or null when there is no tower or all are cleared.</summary>
		public Dictionary<string, object> GetOpenFloor(int _eventId)
		{
			Dictionary<string, object> tower = GetTower(_eventId);
			if (tower == null)
			{
				return null;
			}
			List<object> floors = Wire.List(Wire.Get(tower, "floors"));
			int open = OpenFloorIndex(tower);
			return open < floors.Count ? Wire.Map(floors[open]) : null;
		}

		/// <summary>
		/// Starts the battle of the open floor: refused when it is not a battle floor. The token the battle's end must
		/// bring back is kept.
		/// </summary>
		public int StartTowerBattle(int _eventId, string _token)
		{
			lock (gate)
			{
				Dictionary<string, object> floor = GetOpenFloor(_eventId);
				if (floor == null || Wire.Int(Wire.Get(floor, "type")) != (int)Saga.Tower.EM_FLOOR_TYPE.PASSAGE)
				{
					return StateConst.STATE_TOWER_NOT_BATTLE_FLOOR;
				}
				Wire.Map(Wire.Get(Live("towers"), _eventId.ToString()))["battle_token"] = _token;
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// Ends the battle started with that token: a win clears the open floor and gives its rewards (listed in
		/// _rewards). Refused when no battle was started with the token.
		/// </summary>
		public int EndTowerBattle(int _eventId, string _token, int _judge, List<object> _rewards)
		{
			lock (gate)
			{
				Dictionary<string, object> tower = Wire.Map(Wire.Get(Live("towers"), _eventId.ToString()));
				if (tower == null || _token == null || Wire.Str(Wire.Get(tower, "battle_token")) != _token)
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				tower.Remove("battle_token");
				if (_judge == (int)BattleConst.Judge.WIN)
				{
					ClearOpenFloor(tower, _rewards);
				}
				return StateConst.STATE_OK;
			}
		}

		/// <summary>Takes the treasure of the open floor: refused when it is not a reward floor.</summary>
		public int TakeTowerReward(int _eventId, List<object> _rewards)
		{
			lock (gate)
			{
				Dictionary<string, object> tower = Wire.Map(Wire.Get(Live("towers"), _eventId.ToString()));
				Dictionary<string, object> floor = GetOpenFloor(_eventId);
				if (floor == null || Wire.Int(Wire.Get(floor, "type")) != 1)
				{
					return StateConst.STATE_TOWER_NOT_CHEST_FLOOR;
				}
				ClearOpenFloor(tower, _rewards);
				return StateConst.STATE_OK;
			}
		}

		private void ClearOpenFloor(Dictionary<string, object> _tower, List<object> _rewards)
		{
			List<object> floors = Wire.List(Wire.Get(_tower, "floors"));
			Dictionary<string, object> floor = Wire.Map(floors[OpenFloorIndex(_tower)]);
			floor["is_clear"] = true;
			foreach (object reward in Wire.List(Wire.Get(floor, "rewards")))
			{
				AddReward(Wire.Int(Wire.Get(Wire.Map(reward), "content_type")), Wire.Int(Wire.Get(Wire.Map(reward), "item_id")), Wire.Long(Wire.Get(Wire.Map(reward), "amount")));
				_rewards.Add(Wire.Copy(reward));
			}
		}
	}
}
