// Stand-in for the game's servers: the game server's connect battle rooms: the room the player is in, the room matched and the count of open rooms, each with the address of the connect battle server that holds it.
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>A room as the requester joins it: its id and its server's address (the room's own "server_addr" with port 0, else the stand-in connect battle server).</summary>
		private Dictionary<string, object> RoomAddress(Dictionary<string, object> _room)
		{
			bool own = _room.ContainsKey("server_addr");
			return new Dictionary<string, object>()
			{
				{ "room_id", Wire.Long(Wire.Get(_room, "room_id")) },
				{ "server_addr", own ? Wire.Str(_room["server_addr"]) : StandInServers.Host },
				{ "server_port", own ? 0L : (long)servers.ConnectBattlePort },
			};
		}

		[Packet(PacketConst.PK_CONNECT_BATTLE_UI_GET_JOINING_ROOM)]
		private void JoiningRoom(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> room = State.JoiningRoom();
			if (room != null)
			{
				_reply["room"] = RoomAddress(room);
			}
		}

		[Packet(PacketConst.PK_CONNECT_BATTLE_UI_MATCHING_ROOM)]
		private void MatchingRoom(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> room = State.MatchRoom();
			_reply["room"] = room != null ? RoomAddress(room) : new Dictionary<string, object>();
		}

		[Packet(PacketConst.PK_CONNECT_BATTLE_UI_NOTIFICATION)]
		private void OpenRoomCount(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["count"] = (long)State.OpenRooms().Count;
		}

		/// <summary>A new entry's room, created with the player alone, and its server's address.</summary>
		[Packet(PacketConst.PK_CONNECT_BATTLE_CREATE_ROOM)]
		private void CreateRoom(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["room"] = RoomAddress(State.CreateConnectBattleRoom(_request));
		}

		[Packet(PacketConst.PK_CONNECT_BATTLE_UI_HISTORY)]
		private void History(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["history"] = State.ConnectBattleHistory();
		}
	}
}
