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

		/// <summary>
		/// A new room for the event's connect battle with the player alone in it, seat fixed (its id the next after the
		/// rooms', its capacity data's "connect_battle_capacity", one seat in solo play); a copy.
		/// </summary>
		public Dictionary<string, object> CreateConnectBattleRoom(Dictionary<string, object> _request)
		{
			lock (gate)
			{
				int roomId = 0;
				foreach (string key in Live("connect_battle_rooms").Keys)
				{
					roomId = System.Math.Max(roomId, Wire.Int(key));
				}
				Dictionary<string, object> player = Section("player");
				var room = new Dictionary<string, object>()
				{
					{ "room_id", (long)(roomId + 1) }, { "event_id", Wire.Get(_request, "event_id") }, { "connectbattle_id", Wire.Get(_request, "connectbattle_id") },
					{ "difficulty", Wire.Get(_request, "difficulty") }, { "play_mode", Wire.Get(_request, "play_mode") }, { "created_at", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") },
					{ "capacity", Wire.Int(Wire.Get(_request, "play_mode")) == 1 ? 1L : Wire.Get(Section("connect_battle"), "capacity") },
					{ "members", new List<object>() { new Dictionary<string, object>() { { "player_id", (long)PlayerId }, { "name", Wire.Get(player, "name") }, { "level", Wire.Get(player, "level") }, { "icon_id", Wire.Get(player, "icon_id") }, { "icon_frame_id", Wire.Get(player, "icon_frame_id") }, { "fixed", true } } } },
				};
				Live("connect_battle_rooms")[(roomId + 1).ToString()] = room;
				Live("connect_battle_joining_room")["room_id"] = (long)(roomId + 1);
				return Wire.Copy(room) as Dictionary<string, object>;
			}
		}

		/// <summary>
		/// The history: each room the player's seat is fixed in, newest first, with its event's boss (the difficulty's boss
		/// enemy), its creator (first member) and its party's state ("state_party", 0 while the battle goes on).
		/// </summary>
		public List<object> ConnectBattleHistory()
		{
			lock (gate)
			{
				var history = new List<object>();
				foreach (object value in Live("connect_battle_rooms").Values)
				{
					var room = Wire.Map(value);
					if (!IsMember(room) || !Wire.List(room["members"]).Exists(m => Wire.Int(Wire.Get(Wire.Map(m), "player_id")) == PlayerId && Wire.Get(Wire.Map(m), "fixed") as bool? == true))
					{
						continue;
					}
					var quest = Wire.Map(Wire.Get(Live("event_quests"), Wire.Str(room["event_id"])));
					var boss = new Dictionary<string, object>();
					foreach (object entry in Wire.List(Wire.Get(quest, "entries")))
					{
						foreach (object enemy in Wire.List(Wire.Get(Wire.Map(entry), "enemies")))
						{
							if (Wire.Int(Wire.Get(Wire.Map(entry), "difficulty")) == Wire.Int(room["difficulty"]) && Wire.Int(Wire.Get(Wire.Map(enemy), "boss")) == 1)
							{
								boss = Wire.Map(enemy);
							}
						}
					}
					var creator = Wire.Map(Wire.List(room["members"])[0]);
					history.Insert(0, new Dictionary<string, object>()
					{
						{ "server_id", 1L }, { "room_id", room["room_id"] }, { "room_created_at", Wire.Str(Wire.Get(room, "created_at")) }, { "difficulty", room["difficulty"] },
						{ "resources_id", Wire.Get(quest, "resources_id") }, { "boss_character_id", Wire.Get(quest, "boss_character_id") }, { "boss_grade", Wire.Get(quest, "boss_grade") },
						{ "boss_star", Wire.Get(boss, "star") }, { "boss_level", Wire.Get(boss, "level") },
						{ "creator_name", creator["name"] }, { "creator_level", creator["level"] }, { "creator_icon_id", Wire.Get(creator, "icon_id") }, { "creator_icon_frame_id", Wire.Get(creator, "icon_frame_id") },
						{ "state_party", Wire.Long(Wire.Get(room, "state_party")) },
					});
				}
				return history;
			}
		}
	}
}
