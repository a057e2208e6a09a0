// Stand-in for the game's servers: the connect battle server's rooms: a seat reserved, cancelled and fixed, and the room joined with its members.
using System.Collections.Generic;
using System.Linq;
using PacketConst = Saga.PacketConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>A seat in the room for the party formation: the room's battle and the seconds to form the party; refused with 5001 or 5009.</summary>
		[Packet(PacketConst.PK_CONNECT_BATTLE_RESERVE, ConnectBattle = true)]
		private void ReserveRoom(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int stateCode;
			Dictionary<string, object> room = State.ReserveConnectBattle(Wire.Int(Wire.Get(_request, "room_id")), out stateCode);
			if (room == null)
			{
				_reply["state_code"] = (long)stateCode;
				return;
			}
			foreach (string key in new[] { "room_id", "event_id", "connectbattle_id", "difficulty", "play_mode", "time_reserve" })
			{
				_reply[key] = room[key];
			}
			servers.Log("connect battle: room " + room["room_id"] + " reserved, " + Wire.List(room["members"]).Count + " members");
		}

		[Packet(PacketConst.PK_CONNECT_BATTLE_RESERVE_CANCEL, ConnectBattle = true)]
		private void CancelRoom(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			State.FixConnectBattle(Wire.Int(Wire.Get(_request, "room_id")), false);
		}

		[Packet(PacketConst.PK_CONNECT_BATTLE_RESERVE_FIXING, ConnectBattle = true)]
		private void FixRoom(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			if (!State.FixConnectBattle(Wire.Int(Wire.Get(_request, "room_id")), true))
			{
				_reply["state_code"] = (long)PlayerState.CONNECT_BATTLE_NO_ROOM;
			}
		}

		/// <summary>The room joined: its battle and its members (the player's seat fixed) with their characters, and the enemies, as the battle scene makes them.</summary>
		[Packet(PacketConst.PK_CONNECT_BATTLE_JOIN_ROOM, ConnectBattle = true)]
		private void JoinRoom(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int stateCode;
			Dictionary<string, object> room = State.JoinConnectBattle(Wire.Int(Wire.Get(_request, "room_id")), Wire.List(Wire.Get(_request, "characters")), out stateCode);
			if (room == null)
			{
				_reply["state_code"] = (long)stateCode;
				return;
			}
			foreach (KeyValuePair<string, object> pair in room)
			{
				_reply[pair.Key] = pair.Value;
			}
			servers.Log("connect battle: room " + room["room_id"] + " joined, " + Wire.List(room["members"]).Count + " members, " + Wire.List(room["members"]).ConvertAll(m => Wire.List(Wire.Map(m)["characters"]).Count).Sum()
				+ " characters; enemies " + string.Join(", ", Wire.List(room["enemies"]).ConvertAll(e => Wire.Get(Wire.Map(e), "character_id") + " level " + Wire.Get(Wire.Map(e), "level") + (Wire.Map(Wire.Map(e)["connect_parameters"])["is_boss"] as bool? == true ? " (boss)" : ""))));
		}

		[Packet(PacketConst.PK_CONNECT_BATTLE_START, ConnectBattle = true)]
		private void StartBattle(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			if (!State.StartConnectBattle(Wire.Int(Wire.Get(_request, "room_id"))))
			{
				_reply["state_code"] = (long)PlayerState.CONNECT_BATTLE_NO_ROOM;
			}
		}

		/// <summary>The commands bridged: once the battle ends on them (the boss or the party defeated, the time over), its end is pushed (5020).</summary>
		[Packet(PacketConst.PK_CONNECT_BATTLE_BRIDGE, ConnectBattle = true)]
		private void Bridge(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var rewards = new List<object>();
			int state = State.BridgeConnectBattle(Wire.Int(Wire.Get(_request, "room_id")), Wire.List(Wire.Get(_request, "commands")), rewards);
			if (state != 0)
			{
				var judge = state == PlayerState.CONNECT_BATTLE_WON ? Saga.BattleConst.Judge.WIN : state == PlayerState.CONNECT_BATTLE_LOST ? Saga.BattleConst.Judge.FAILED : Saga.BattleConst.Judge.TIMEOUT;
				Push(PacketConst.PK_CONNECT_BATTLE_FINISH_NOTIFICATION, new Dictionary<string, object>() { { "judge", (long)judge }, { "state_party", (long)state },
					{ "rewards", new Dictionary<string, object>() { { "level", Wire.Get(State.Section("player"), "level") }, { "reward_items", rewards } } } });
				servers.Log("connect battle: room " + Wire.Get(_request, "room_id") + " finished, " + judge + " (state_party " + state + "), rewards " + Wire.ToJson(rewards));
			}
		}
	}
}
