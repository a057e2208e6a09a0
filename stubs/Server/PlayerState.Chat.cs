// Stand-in for the game's servers: the chat job's state: the player's world channel and the members in each (data/chat.json's "chat").
using System.Collections.Generic;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		/// <summary>
		/// Moves the player to another world channel (1 to world_room_creation), one member leaving the
		/// old channel and joining the new. Refused for a channel that is not there or that is full.
		/// </summary>
		public int ChangeWorldChannel(int _channel)
		{
			lock (gate)
			{
				Dictionary<string, object> chat = Live("chat");
				Dictionary<string, object> members = Wire.Map(Wire.Get(chat, "members"));
				if (_channel < 1 || _channel > Wire.Int(Wire.Get(chat, "world_room_creation")))
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				if (Wire.Int(Wire.Get(members, _channel.ToString())) >= Wire.Int(Wire.Get(chat, "capacity")))
				{
					return StateConst.STATE_CHAT_ROOM_CAPACITY;
				}
				string old = Wire.Str(Wire.Get(chat, "world_room_id"));
				members[old] = (long)Wire.Int(Wire.Get(members, old)) - 1;
				members[_channel.ToString()] = (long)Wire.Int(Wire.Get(members, _channel.ToString())) + 1;
				chat["world_room_id"] = (long)_channel;
				return StateConst.STATE_OK;
			}
		}
	}
}
