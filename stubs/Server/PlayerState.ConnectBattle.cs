// Stand-in for the game's servers: the player's state in the connect battle rooms: the room joined at home, the room matched, a seat reserved, fixed or cancelled.
using System;
using System.Collections.Generic;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		public const int CONNECT_BATTLE_NO_ROOM = 5001;
		public const int CONNECT_BATTLE_ROOM_FULL = 5009;
		// a battle's end as the history's "state_party" reads it: the boss defeated, the party defeated, the time over
		public const int CONNECT_BATTLE_WON = 6;
		public const int CONNECT_BATTLE_LOST = 3;
		public const int CONNECT_BATTLE_TIME_OVER = 7;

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

		/// <summary>A copy of the player's character of that id as a fighter: its connect parameters (actor id, hp, boss, NPC), an enemy's level and stars over its own.</summary>
		private Dictionary<string, object> Fighter(object _characterId, string _actorId, Dictionary<string, object> _enemy, bool _npc)
		{
			var character = Wire.Map(Wire.Copy(Wire.Get(Live("characters"), Wire.Str(_characterId))));
			foreach (string key in new[] { "level", "star", "init_star" })
			{
				if (Wire.Get(_enemy, key) != null)
				{
					character[key] = _enemy[key];
				}
			}
			character["connect_parameters"] = new Dictionary<string, object>()
			{
				{ "actor_id", _actorId }, { "hp", Wire.Get(Wire.Map(Wire.Get(character, "base_parameters")), "hp") }, { "is_boss", Wire.Int(Wire.Get(_enemy, "boss")) == 1 }, { "is_npc", _npc },
			};
			return character;
		}

		/// <summary>
		/// The room joined (a seat reserved as ReserveConnectBattle does) with its battle: each member's characters as
		/// fighters (the player's the ids it joins with, kept on its seat; a stand-in member's from its data, played as
		/// an NPC), the event difficulty's enemies (data/event.json), the master (the player) and the battle's seconds
		/// (data's "connect_battle"). The battle's actors are kept in the room for the bridge; a copy, or null with the state code.
		/// </summary>
		public Dictionary<string, object> JoinConnectBattle(int _roomId, List<object> _characterIds, out int _stateCode)
		{
			lock (gate)
			{
				Dictionary<string, object> copy = ReserveConnectBattle(_roomId, out _stateCode);
				if (copy == null)
				{
					return null;
				}
				Dictionary<string, object> room = Room(_roomId);
				var actors = new Dictionary<string, object>();
				List<object> members = Wire.List(copy["members"]);
				for (int i = 0; i < members.Count; i++)
				{
					var member = Wire.Map(members[i]);
					int playerId = Wire.Int(member["player_id"]);
					if (playerId == PlayerId)
					{
						member["characters"] = _characterIds;
						Wire.Map(Wire.List(room["members"])[i])["characters"] = _characterIds;
					}
					var fighters = new List<object>();
					foreach (object id in Wire.List(Wire.Get(member, "characters")))
					{
						string actorId = (playerId * 10L + fighters.Count).ToString();
						fighters.Add(Fighter(id, actorId, null, playerId != PlayerId));
						actors[actorId] = (long)playerId;
					}
					member["characters"] = fighters;
				}
				var enemies = new List<object>();
				foreach (object entry in Wire.List(Wire.Get(Wire.Map(Wire.Get(Live("event_quests"), Wire.Str(room["event_id"]))), "entries")))
				{
					if (Wire.Int(Wire.Get(Wire.Map(entry), "difficulty")) != Wire.Int(room["difficulty"]))
					{
						continue;
					}
					foreach (object enemy in Wire.List(Wire.Get(Wire.Map(entry), "enemies")))
					{
						string actorId = (900000L + Wire.Int(Wire.Get(Wire.Map(enemy), "enemy_id"))).ToString();
						enemies.Add(Fighter(Wire.Get(Wire.Map(enemy), "character_id"), actorId, Wire.Map(enemy), false));
						actors[actorId] = Wire.Int(Wire.Get(Wire.Map(enemy), "boss")) == 1 ? "boss" : "enemy";
					}
				}
				room["battle"] = new Dictionary<string, object>() { { "actors", actors }, { "defeated", new List<object>() } };
				copy["enemies"] = enemies;
				copy["master_player_id"] = (long)PlayerId;
				copy["battle_time"] = Wire.Get(Section("connect_battle"), "battle_time");
				return copy;
			}
		}

		/// <summary>The battle starts: its start time kept; false when the player joined no battle in the room.</summary>
		public bool StartConnectBattle(int _roomId)
		{
			lock (gate)
			{
				var battle = Wire.Map(Wire.Get(Room(_roomId), "battle"));
				if (battle == null)
				{
					return false;
				}
				battle["started_at"] = DateTime.UtcNow.ToString("o");
				return true;
			}
		}

		/// <summary>
		/// The commands the client bridges: each actor's defeat ("ChangePhaseDefeat") is kept; the boss defeated wins,
		/// all the player's characters defeated loses, the battle's seconds past is the time over. The end is kept as
		/// the room's "state_party" and returned (0 while the battle goes on). A win gives the event difficulty's rewards
		/// (one each where no amount is given; those flagged for multiplayer only in a room of more than one seat).
		/// </summary>
		public int BridgeConnectBattle(int _roomId, List<object> _commands, List<object> _rewards)
		{
			lock (gate)
			{
				Dictionary<string, object> room = Room(_roomId);
				var battle = Wire.Map(Wire.Get(room, "battle"));
				if (battle == null || Wire.Get(battle, "started_at") == null || Wire.Int(Wire.Get(room, "state_party")) != 0)
				{
					return 0;
				}
				List<object> defeated = Wire.List(battle["defeated"]);
				foreach (object command in _commands)
				{
					string actorId = Wire.Str(Wire.Get(Wire.Map(command), "actorId"));
					if (Wire.Str(Wire.Get(Wire.Map(command), "method")) == "ChangePhaseDefeat" && !defeated.Contains(actorId))
					{
						defeated.Add(actorId);
					}
				}
				battle["defeated"] = defeated;
				var actors = Wire.Map(battle["actors"]);
				bool bossDown = false, partyDown = true;
				foreach (KeyValuePair<string, object> actor in actors)
				{
					bossDown |= Wire.Str(actor.Value) == "boss" && defeated.Contains(actor.Key);
					partyDown &= Wire.Str(actor.Value) != PlayerId.ToString() || defeated.Contains(actor.Key);
				}
				int state = bossDown ? CONNECT_BATTLE_WON : partyDown ? CONNECT_BATTLE_LOST : 0;
				if (state == 0 && (DateTime.UtcNow - DateTime.Parse(Wire.Str(battle["started_at"]), null, System.Globalization.DateTimeStyles.RoundtripKind)).TotalSeconds > Wire.Int(Wire.Get(Section("connect_battle"), "battle_time")))
				{
					state = CONNECT_BATTLE_TIME_OVER;
				}
				room["state_party"] = (long)state;
				foreach (object entry in Wire.List(Wire.Get(Wire.Map(Wire.Get(Live("event_quests"), Wire.Str(room["event_id"]))), "entries")))
				{
					foreach (object value in Wire.List(Wire.Get(Wire.Map(entry), "rewards")))
					{
						var reward = Wire.Map(Wire.Copy(value));
						if (state == CONNECT_BATTLE_WON && Wire.Int(Wire.Get(Wire.Map(entry), "difficulty")) == Wire.Int(room["difficulty"]) && (Wire.Int(Wire.Get(reward, "reward_flag")) == 0 || Wire.Int(room["capacity"]) > 1))
						{
							reward["amount"] = Wire.Long(Wire.Get(reward, "amount"), 1);
							AddReward(Wire.Int(reward["content_type"]), Wire.Int(reward["item_id"]), Wire.Long(reward["amount"]));
							_rewards.Add(reward);
						}
					}
				}
				return state;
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
