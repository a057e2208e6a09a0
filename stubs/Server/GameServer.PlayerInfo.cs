// Stand-in for the game's servers: the player information job's requests (change the name, the comment, the avatar).
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>The state code, and on a change the player as changed, which the game's UpdateGameModels reads.</summary>
		private void PlayerChanged(int _state, Dictionary<string, object> _reply)
		{
			_reply["state_code"] = (long)_state;
			if (_state == StateConst.STATE_OK)
			{
				_reply["player"] = Wire.ToJson(State.Section("player"));
			}
		}

		/// <summary>A name of spaces only is refused as empty.</summary>
		[Packet(PacketConst.PK_PLAYER_CHANGE_NAME)]
		private void ChangeName(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			string name = Wire.Str(Wire.Get(_request, "name"));
			PlayerChanged(name.Trim().Length == 0 ? StateConst.STATE_PLAYER_NAME_EMPTY : State.ChangePlayerText("name", name, StateConst.STATE_PLAYER_NAME_INVALID_LENGTH, StateConst.STATE_PLAYER_SAME_NAME), _reply);
		}

		[Packet(PacketConst.PK_PLAYER_CHANGE_COMMENT)]
		private void ChangeComment(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			PlayerChanged(State.ChangePlayerText("comment", Wire.Str(Wire.Get(_request, "comment")), StateConst.STATE_PLAYER_COMMENT_INVALID_LENGTH, StateConst.STATE_PLAYER_SAME_COMMENT), _reply);
		}

		[Packet(PacketConst.PK_PLAYER_CHANGE_ICON)]
		private void ChangeIcon(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			PlayerChanged(State.ChangeIcon(Wire.Int(Wire.Get(_request, "icon_id"))), _reply);
		}
	}
}
