// Stand-in for the game's servers: the game server and the connect battle server (WebSocket, the game's packet maps).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	/// <summary>
	/// One connection to the game server, as Saga.GameSession and Saga.SocketClient talk to it:
	/// the link (type 5) with the account id the auth server gave, the heartbeat (type 3) that
	/// SocketClient answers, and the requests the game sends from the title to the home screen,
	/// each answered with state_code 1 and the fields its handler reads, taken from the player's
	/// state. A request this server has no data for is answered with state_code 1 alone, so the
	/// game's one-request-at-a-time queue moves on. The connect battle server is the same
	/// connection with its own requests. Each job's requests stand in a file of their own (a
	/// partial class of this one), each handler marked with the packet type it answers.
	/// </summary>
	public partial class GameServer
	{
		private delegate void Handler(Dictionary<string, object> _request, Dictionary<string, object> _reply);

		/// <summary>Marks a handler of a partial file with the packet it answers (on the connect battle server with ConnectBattle).</summary>
		[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
		private class PacketAttribute : Attribute
		{
			public readonly int Type;
			public bool ConnectBattle;

			public PacketAttribute(int _type)
			{
				Type = _type;
			}
		}

		private readonly StandInServers servers;
		private readonly PacketSocket socket;
		private readonly bool connectBattle;
		private readonly Dictionary<int, Handler> handlers;
		private bool linked;

		public GameServer(StandInServers _servers, PacketSocket _socket, bool _connectBattle)
		{
			servers = _servers;
			socket = _socket;
			connectBattle = _connectBattle;
			handlers = connectBattle ? new Dictionary<int, Handler>() : GameHandlers();
			AddMarkedHandlers();
		}

		/// <summary>Adds the handlers marked with [Packet] for this server; they take the place of the ones above.</summary>
		private void AddMarkedHandlers()
		{
			foreach (MethodInfo method in typeof(GameServer).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
			{
				foreach (PacketAttribute packet in method.GetCustomAttributes<PacketAttribute>())
				{
					if (packet.ConnectBattle == connectBattle)
					{
						handlers[packet.Type] = (Handler)method.CreateDelegate(typeof(Handler), this);
					}
				}
			}
		}

		private PlayerState State
		{
			get { return servers.State; }
		}

		public async Task Run(CancellationToken _stop)
		{
			Task heartbeat = Heartbeat(_stop);
			await socket.Run(Handle, _stop).ConfigureAwait(false);
			await heartbeat.ConfigureAwait(false);
		}

		/// <summary>Sends the heartbeat (type 3) at the set interval while the connection is linked.</summary>
		private async Task Heartbeat(CancellationToken _stop)
		{
			if (servers.Options.HeartbeatSeconds <= 0)
			{
				return;
			}
			try
			{
				while (socket.IsOpen && !_stop.IsCancellationRequested)
				{
					await Task.Delay(TimeSpan.FromSeconds(servers.Options.HeartbeatSeconds), _stop).ConfigureAwait(false);
					if (linked && socket.IsOpen)
					{
						await socket.Send(new Dictionary<string, object>()
						{
							{ "packet_type", (long)PacketConst.PK_GENERAL_HEART_BEAT },
							{ PacketSocket.PacketSequenceKey, 0L },
							{ "state_code", (long)StateConst.STATE_OK },
						}).ConfigureAwait(false);
					}
				}
			}
			catch (OperationCanceledException)
			{
			}
		}

		private Task Handle(Dictionary<string, object> _request)
		{
			int type = PacketSocket.PacketType(_request);
			// The game's answer to a heartbeat needs no reply.
			if (type == PacketConst.PK_GENERAL_HEART_BEAT)
			{
				return Task.CompletedTask;
			}

			Dictionary<string, object> reply = PacketSocket.Reply(_request);
			if (type == PacketConst.PK_GENERAL_LINK_SESSION)
			{
				string accountId = Wire.Str(Wire.Get(_request, "account_id"));
				linked = State.IsIssuedAccountId(accountId);
				if (!linked)
				{
					reply["state_code"] = (long)StateConst.STATE_AUTH_INVALID_ACCOUNT_ID;
				}
			}
			else if (!linked)
			{
				reply["state_code"] = (long)StateConst.STATE_SESSION_FAIL;
			}
			else
			{
				// A tutorial progress may ride on any request (Tutorial.AppendTutorialParameter).
				var tutorial = Wire.Get(_request, "tutorial") as Dictionary<string, object>;
				if (tutorial != null)
				{
					State.SaveTutorialProgress(tutorial);
				}
				Handler handler;
				if (handlers.TryGetValue(type, out handler))
				{
					handler(_request, reply);
				}
				else
				{
					servers.Log(socket.Name + ": packet " + type + " has no data here; answered with state_code only");
				}
			}
			servers.Log(socket.Name + ": " + type + " -> state " + reply["state_code"]);
			return SendWithPushes(reply);
		}

		private Dictionary<int, Handler> GameHandlers()
		{
			return new Dictionary<int, Handler>()
			{
				{ PacketConst.PK_GENERAL_GET_SERVER_TIME, ServerTime },
				{ PacketConst.PK_PLAYER_INFO, (q, r) => r["player"] = Wire.ToJson(State.Section("player")) },
				{ PacketConst.PK_PLAYER_PROFILE, PlayerProfile },
				{ PacketConst.PK_PLAYER_CHECK_UNLOCK_FEATURE_ALL, (q, r) => r["features"] = State.Section("features") },
				{ PacketConst.PK_PLAYER_GET_INFO_LATEST_TIME, InfoLatestTime },
				{ PacketConst.PK_PLAYER_SET_INFO_LATEST_TIME, (q, r) => State.ReadInfo() },
				{ PacketConst.PK_CHARACTER_GET_LIST, Characters },
				{ PacketConst.PK_CHARACTER_INITIALIZE, Characters },
				{ PacketConst.PK_EQUIPMENT_GET_ALL, (q, r) => r["equipments"] = Wire.ToJson(State.Section("equipments")) },
				{ PacketConst.PK_EQUIPMENT_SET_GET_ALL, (q, r) => r["equipment_presets"] = Wire.ToJson(State.Section("equipment_presets")) },
				{ PacketConst.PK_ITEM_LIST, (q, r) => r["items"] = Wire.ToJson(State.Section("items")) },
				{ PacketConst.PK_ITEM_LIST_BY_IDS, ItemsByIds },
				{ PacketConst.PK_ITEM_GET_ORB_MASTERS, OrbMasters },
				{ PacketConst.PK_ITEM_SELL, SellItem },
				{ PacketConst.PK_ITEM_SELL_BY_IDS, SellItemsByIds },
				{ PacketConst.PK_TOKEN_GET_TOKENS, (q, r) => r["tokens"] = Wire.ToJson(State.Section("tokens")) },
				{ PacketConst.PK_TOKEN_GET_TOKEN, Token },
				{ PacketConst.PK_PARTY_GET, GetParty },
				{ PacketConst.PK_PARTY_GETS, GetParties },
				{ PacketConst.PK_PARTY_SAVE, SaveParty },
				{ PacketConst.PK_PARTY_SAVES, SaveParties },
				{ PacketConst.PK_QUEST_MAP_INFO, QuestMap },
				{ PacketConst.PK_FRIEND_GET_FOLLOW_COUNT, FollowCount },
				{ PacketConst.PK_RANKING_GET_RANKING_TAB, (q, r) => r["tabs"] = new List<object>() },
				{ PacketConst.PK_ACHIEVEMENT_LIST, (q, r) => r["achievements"] = new List<object>() },
				{ PacketConst.PK_ACHIEVEMENT_CLEAR_IDS, (q, r) => r["clear_achievement_ids"] = new List<object>() },
				{ PacketConst.PK_GACHA_INFO_LIST, (q, r) => r["gacha_info"] = "{}" },
				{ PacketConst.PK_INBOX_LIST, (q, r) => r["inbox_count"] = 0L },
				{ PacketConst.PK_BANNER_TOP, (q, r) => r["banner"] = new List<object>() },
				{ PacketConst.PK_EVENT_TOP, (q, r) => r["event"] = new List<object>() },
				{ PacketConst.PK_RENTAL_GET_REWARD_NOTICE, (q, r) => r["is_notice"] = 0L },
				{ PacketConst.PK_ARENA_GET_REWARD_NOTICE, (q, r) => r["notice"] = 0L },
				{ PacketConst.PK_GRAND_ARENA_GET_REWARD_NOTICE, (q, r) => r["notice"] = 0L },
				{ PacketConst.PK_EVENT_SUMMARY_INFO, (q, r) => r["close_remain_time"] = 0L },
				{ PacketConst.PK_MISSION_EVENT_INFO, (q, r) => r["is_open"] = false },
			};
		}

		private void ServerTime(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["client_time_millis"] = Wire.Long(Wire.Get(_request, "client_time_millis"));
			_reply["server_time_millis"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		private void PlayerProfile(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			foreach (KeyValuePair<string, object> pair in State.Section("player"))
			{
				_reply[pair.Key] = pair.Value;
			}
		}

		private void InfoLatestTime(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> info = State.Section("info");
			_reply["read_time"] = Wire.Long(Wire.Get(info, "read_time"));
			_reply["latest_time"] = Wire.Long(Wire.Get(info, "latest_time"));
		}

		private void Characters(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["characters"] = Wire.ToJson(State.Section("characters"));
		}

		private static List<int> Ids(object _value)
		{
			var ids = new List<int>();
			foreach (object id in Wire.List(_value))
			{
				ids.Add(Wire.Int(id));
			}
			return ids;
		}

		private void ItemsByIds(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["items"] = Wire.ToJson(State.GetItems(Ids(Wire.Get(_request, "item_ids"))));
		}

		/// <summary>The orb details asked for, from the data file's "orb_masters" (none there means no details).</summary>
		private void OrbMasters(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> all = State.Section("orb_masters");
			var orbs = new Dictionary<string, object>();
			foreach (int id in Ids(Wire.Get(_request, "item_ids")))
			{
				object orb;
				if (all.TryGetValue(id.ToString(), out orb))
				{
					orbs[id.ToString()] = orb;
				}
			}
			_reply["orb_masters"] = Wire.ToJson(orbs);
		}

		/// <summary>After a sale the changed item and the player (with the mana) go back, for the game's UpdateGameModels.</summary>
		private void SoldReply(List<int> _itemIds, Dictionary<string, object> _reply)
		{
			_reply["items"] = Wire.ToJson(State.GetItems(_itemIds));
			_reply["player"] = Wire.ToJson(State.Section("player"));
		}

		private void SellItem(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int itemId = Wire.Int(Wire.Get(_request, "item_id"));
			if (!State.SellItem(itemId, Wire.Int(Wire.Get(_request, "amount"))))
			{
				_reply["state_code"] = (long)StateConst.STATE_WRONG_PARAMETERS;
				return;
			}
			SoldReply(new List<int>() { itemId }, _reply);
		}

		private void SellItemsByIds(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			List<int> itemIds = Ids(Wire.Get(_request, "item_ids"));
			foreach (int itemId in itemIds)
			{
				State.SellItem(itemId, (int)State.ItemAmount(itemId));
			}
			SoldReply(itemIds, _reply);
		}

		private void Token(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			string tokenId = Wire.Str(Wire.Get(_request, "token_id"));
			var tokens = new Dictionary<string, object>();
			object token;
			if (State.Section("tokens").TryGetValue(tokenId, out token))
			{
				tokens[tokenId] = token;
			}
			_reply["tokens"] = Wire.ToJson(tokens);
		}

		private void GetParty(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> party = State.GetParty(Wire.Int(Wire.Get(_request, "party_id")));
			foreach (KeyValuePair<string, object> pair in party)
			{
				_reply[pair.Key] = pair.Value;
			}
			servers.Log(socket.Name + ": party read " + Wire.ToJson(party));
		}

		private void GetParties(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var parties = new List<object>();
			foreach (int partyId in Ids(Wire.Get(_request, "party_ids")))
			{
				parties.Add(State.GetParty(partyId));
			}
			_reply["parties"] = parties;
		}

		private void SaveParty(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			State.SaveParty(_request);
			servers.Log(socket.Name + ": party saved " + Wire.ToJson(State.GetParty(Wire.Int(Wire.Get(_request, "party_id")))));
		}

		private void SaveParties(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			foreach (object party in Wire.List(Wire.Get(_request, "parties")))
			{
				var map = party as Dictionary<string, object>;
				if (map == null)
				{
					continue;
				}
				if (!map.ContainsKey("slot") && _request.ContainsKey("slot"))
				{
					map["slot"] = _request["slot"];
				}
				State.SaveParty(map);
			}
		}

		private void QuestMap(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			object chapter = Wire.Get(_request, "chapter_id");
			_reply["map"] = State.GetQuestMap(chapter == null ? (int?)null : Wire.Int(chapter)) ?? new Dictionary<string, object>();
		}

		private void FollowCount(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			foreach (KeyValuePair<string, object> pair in State.Section("follow"))
			{
				_reply[pair.Key] = pair.Value;
			}
		}
	}
}
