// Stand-in for the game's servers: the world chat requests (the player's channel, a page of channels, a channel change), from data/chat.json.
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>The player's world channel and the number of channels.</summary>
		[Packet(PacketConst.PK_CHAT_INFO)]
		private void ChatInfo(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> chat = State.Section("chat");
			_reply["world_room_id"] = Wire.Long(Wire.Get(chat, "world_room_id"));
			_reply["world_room_creation"] = Wire.Long(Wire.Get(chat, "world_room_creation"));
		}

		/// <summary>
		/// The channels channel_from to channel_to: each one's state as JSON text (0 under half full,
		/// 1 from half, 2 full) and the members of those that have any.
		/// </summary>
		[Packet(PacketConst.PK_CHAT_ROOM_INFO)]
		private void ChatRoomInfo(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> chat = State.Section("chat");
			Dictionary<string, object> members = Wire.Map(Wire.Get(chat, "members"));
			int capacity = Wire.Int(Wire.Get(chat, "capacity"));
			var states = new Dictionary<string, object>();
			var values = new List<object>();
			for (int channel = Wire.Int(Wire.Get(_request, "channel_from")); channel <= Wire.Int(Wire.Get(_request, "channel_to")); channel++)
			{
				int count = Wire.Int(Wire.Get(members, channel.ToString()));
				states[channel.ToString()] = (count >= capacity ? 2 : count * 2 >= capacity ? 1 : 0).ToString();
				if (members.ContainsKey(channel.ToString()))
				{
					values.Add(new List<object>() { (long)channel, (long)count });
				}
			}
			_reply["json_room_info"] = Wire.ToJson(states);
			_reply["room_info"] = new Dictionary<string, object>() { { "columns", new List<object>() { "channel", "members" } }, { "values", values } };
		}

		/// <summary>Enters the world channel channel_id, answering the player's channel as 1601 does; a full channel is refused.</summary>
		[Packet(PacketConst.PK_CHAT_CHANGE_WORLD_CHANNEL)]
		private void ChatChangeWorldChannel(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int state = State.ChangeWorldChannel(Wire.Int(Wire.Get(_request, "channel_id")));
			if (state != StateConst.STATE_OK)
			{
				_reply["state_code"] = (long)state;
				return;
			}
			ChatInfo(_request, _reply);
		}
	}
}
