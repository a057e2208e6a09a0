// Stand-in for the game's servers: the connect battle server's rooms (issue 47): a seat reserved, cancelled and fixed, and the room joined with its members.
using System.Collections.Generic;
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

		/// <summary>The room joined: its battle and its members (the player's seat fixed), as the battle scene matches them.</summary>
		[Packet(PacketConst.PK_CONNECT_BATTLE_JOIN_ROOM, ConnectBattle = true)]
		private void JoinRoom(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int stateCode;
			Dictionary<string, object> room = State.ReserveConnectBattle(Wire.Int(Wire.Get(_request, "room_id")), out stateCode);
			if (room == null)
			{
				_reply["state_code"] = (long)stateCode;
				return;
			}
			foreach (KeyValuePair<string, object> pair in room)
			{
				_reply[pair.Key] = pair.Value;
			}
			servers.Log("connect battle: room " + room["room_id"] + " joined, " + Wire.List(room["members"]).Count + " members");
		}
	}
}
