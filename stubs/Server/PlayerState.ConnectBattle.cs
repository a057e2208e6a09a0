// Stand-in for the game's servers: the player's state in the connect battle rooms (issue 47): the room joined at home, the room matched, a seat reserved, fixed or cancelled.
using System.Collections.Generic;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		public const int CONNECT_BATTLE_NO_ROOM = 5001;
		public const int CONNECT_BATTLE_ROOM_FULL = 5009;

		private Dictionary<string, object> Room(int _roomId)
		{
			return Wire.Get(Live("connect_battle_rooms"), _roomId.ToString()) as Dictionary<string, object>;
		}

		private bool IsMember(Dictionary<string, object> _room)
		{
			foreach (object member in Wire.List(Wire.Get(_room, "members")))
			{
				if (Wire.Int(Wire.Get(Wire.Map(member), "player_id")) == PlayerId)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>The room the player is in (data's "connect_battle_joining_room"), a copy; null when none.</summary>
		public Dictionary<string, object> JoiningRoom()
		{
			lock (gate)
			{
				return Wire.Copy(Room(Wire.Int(Wire.Get(Live("connect_battle_joining_room"), "room_id")))) as Dictionary<string, object>;
			}
		}

		/// <summary>The rooms the player is not in that have a seat left, in room id order.</summary>
		public List<Dictionary<string, object>> OpenRooms()
		{
			lock (gate)
			{
				var rooms = new SortedDictionary<int, Dictionary<string, object>>();
				foreach (KeyValuePair<string, object> pair in Live("connect_battle_rooms"))
				{
					var room = Wire.Map(pair.Value);
					if (!IsMember(room) && Wire.List(Wire.Get(room, "members")).Count < Wire.Int(Wire.Get(room, "capacity")))
					{
						rooms[Wire.Int(pair.Key)] = Wire.Copy(room) as Dictionary<string, object>;
					}
				}
				return new List<Dictionary<string, object>>(rooms.Values);
			}
		}

		/// <summary>The first open room not matched yet, marked matched; null when none is left.</summary>
		public Dictionary<string, object> MatchRoom()
		{
			lock (gate)
			{
				foreach (Dictionary<string, object> room in OpenRooms())
				{
					if (!Live("connect_battle_matched").ContainsKey(Wire.Str(room["room_id"])))
					{
						Live("connect_battle_matched")[Wire.Str(room["room_id"])] = true;
						return room;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Reserves the player a seat in the room (the player joins its members, unfixed): the room's copy, or null with
		/// the state code when there is no such room (5001) or no seat left (5009). A member already in it keeps the seat.
		/// </summary>
		public Dictionary<string, object> ReserveConnectBattle(int _roomId, out int _stateCode)
		{
			lock (gate)
			{
				_stateCode = 0;
				Dictionary<string, object> room = Room(_roomId);
				if (room == null)
				{
					_stateCode = CONNECT_BATTLE_NO_ROOM;
					return null;
				}
				List<object> members = Wire.List(Wire.Get(room, "members"));
				if (!IsMember(room))
				{
					if (members.Count >= Wire.Int(Wire.Get(room, "capacity")))
					{
						_stateCode = CONNECT_BATTLE_ROOM_FULL;
						return null;
					}
					Dictionary<string, object> player = Section("player");
					members.Add(new Dictionary<string, object>() { { "player_id", (long)PlayerId }, { "name", Wire.Get(player, "name") }, { "level", Wire.Get(player, "level") }, { "fixed", false } });
					room["members"] = members;
				}
				return Wire.Copy(room) as Dictionary<string, object>;
			}
		}

		/// <summary>Fixes (true) or cancels (false) the player's seat; false when the player holds none in the room.</summary>
		public bool FixConnectBattle(int _roomId, bool _fix)
		{
			lock (gate)
			{
				Dictionary<string, object> room = Room(_roomId);
				if (room == null || !IsMember(room))
				{
					return false;
				}
				List<object> members = Wire.List(Wire.Get(room, "members"));
				foreach (object member in members.ToArray())
				{
					var map = Wire.Map(member);
					if (Wire.Int(Wire.Get(map, "player_id")) != PlayerId)
					{
						continue;
					}
					if (_fix)
					{
						map["fixed"] = true;
						Live("connect_battle_joining_room")["room_id"] = (long)_roomId;
					}
					else
					{
						members.Remove(member);
					}
				}
				room["members"] = members;
				return true;
			}
		}
	}
}
