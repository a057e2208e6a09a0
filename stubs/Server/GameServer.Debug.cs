// Stand-in for the game's servers: the debug requests of the debug and test scenes.
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>SuperUser's equipment page: an equipment of the id added; the equipments go back. An id the data lacks is refused.</summary>
		[Packet(PacketConst.PK_DEBUG_EQUIPMENT_ADD_EQUIPMENT)]
		private void DebugAddEquipment(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			long sequenceId = State.AddDebugEquipment(Wire.Int(Wire.Get(_request, "id")));
			if (sequenceId == 0)
			{
				_reply["state_code"] = (long)StateConst.STATE_WRONG_PARAMETERS;
				return;
			}
			servers.Log(socket.Name + ": debug equipment " + Wire.Get(_request, "id") + " added as " + sequenceId);
			_reply["equipments"] = Wire.ToJson(State.Section("equipments"));
		}

		/// <summary>SuperUser's present box page: a content (content_type, content_id, content_amount) sent to the present box.</summary>
		[Packet(PacketConst.PK_DEBUG_INBOX_SEND)]
		private void DebugInboxSend(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			if (!State.SendInbox(Wire.Int(Wire.Get(_request, "content_type")), Wire.Int(Wire.Get(_request, "content_id")), Wire.Long(Wire.Get(_request, "content_amount"))))
			{
				_reply["state_code"] = (long)StateConst.STATE_WRONG_PARAMETERS;
				return;
			}
			servers.Log(socket.Name + ": debug present sent: " + Wire.ToJson(_request["content_id"]) + " x" + Wire.ToJson(_request["content_amount"]));
		}

		/// <summary>The server time, with the loading screens' display items (data/debug.json's "loading_master") that TestLoading lists.</summary>
		[Packet(PacketConst.PK_GENERAL_GET_SERVER_TIME)]
		private void ServerTimeAndLoadingMaster(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			ServerTime(_request, _reply);
			_reply["loading_master"] = State.Section("loading_master");
		}
	}
}
