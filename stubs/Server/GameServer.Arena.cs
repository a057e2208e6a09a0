// Stand-in for the game's servers: the arena's and the grand arena's packets, from data/arena.json.
using System;
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>The arena's rank, medals, cool down, group and rivals (the rivals as JSON text, which the handler parses).</summary>
		[Packet(PacketConst.PK_ARENA_GET_INFO)]
		[Packet(PacketConst.PK_GRAND_ARENA_GET_INFO)]
		private void ArenaInfo(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> info = State.ArenaInfo(ArenaOf(_request));
			foreach (string key in new string[] { "ranking", "reward", "reward_per_hour", "cool_down_time", "cool_down_reset_price", "arena_group_no", "grand_arena_group_no" })
			{
				_reply[key] = Wire.Long(Wire.Get(info, key));
			}
			_reply["best_grand_arena_ranking"] = Wire.Long(Wire.Get(info, "highest_ranking"));
			// a rival's follow state, parties and options, which OtherPlayer reads, are empty where the data gives none
			foreach (object rival in Wire.List(Wire.Get(info, "rivals")))
			{
				foreach (string key in new string[] { "state", "party", "options" })
				{
					if (Wire.Get(Wire.Map(rival), key) == null)
					{
						Wire.Map(rival)[key] = new Dictionary<string, object>();
					}
				}
			}
			_reply["rivals"] = Wire.ToJson(Wire.Get(info, "rivals"));
			servers.Log(socket.Name + ": " + ArenaOf(_request) + " rank " + _reply["ranking"] + ", medals " + _reply["reward"] + ", cool down " + _reply["cool_down_time"] + " s, rivals "
				+ string.Join(", ", Wire.List(Wire.Get(info, "rivals")).ConvertAll(_rival => Wire.Str(Wire.Get(Wire.Map(_rival), "name")) + " (rank " + Wire.Get(Wire.Map(_rival), "ranking") + ")")));
		}

		/// <summary>
		/// The start check against one rival: the rival's details and the time the party may take, or the state
		/// code refusing it (cool down running, rival no longer at that rank).
		/// </summary>
		[Packet(PacketConst.PK_ARENA_BATTLE_START_CHECK)]
		[Packet(PacketConst.PK_GRAND_ARENA_BATTLE_START_CHECK)]
		private void ArenaStartCheck(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			string arena = ArenaOf(_request);
			Dictionary<string, object> rival;
			int state = State.ArenaStartCheck(arena, Wire.Int(Wire.Get(_request, "rival_ranking")), Wire.Int(Wire.Get(_request, "rival_player_id")), out rival);
			servers.Log(socket.Name + ": " + arena + " battle start check against " + Wire.Get(_request, "rival_player_id") + (state == StateConst.STATE_OK ? ": passed" : ": refused"));
			if (state != StateConst.STATE_OK)
			{
				_reply["state_code"] = (long)state;
				return;
			}
			Dictionary<string, object> info = State.ArenaInfo(arena);
			string prefix = arena == "grand_arena" ? "rival_" : "";
			_reply[prefix + "ranking"] = Wire.Long(Wire.Get(rival, "ranking"));
			_reply[prefix + "player_id"] = Wire.Long(Wire.Get(rival, "player_id"));
			_reply[arena == "grand_arena" ? "rival_name" : "player_name"] = Wire.Str(Wire.Get(rival, "name"));
			_reply[prefix + "icon_id"] = Wire.Long(Wire.Get(rival, "icon_id"));
			_reply[prefix + "icon_frame_id"] = Wire.Long(Wire.Get(rival, "icon_frame_id"));
			_reply["time"] = Wire.Long(Wire.Get(info, "time"));
			_reply[arena + "_quest_id"] = Wire.Long(Wire.Get(info, arena + "_quest_id"));
		}

		/// <summary>The cool down ended for gems: the time left (none) and the player with the gems spent.</summary>
		[Packet(PacketConst.PK_ARENA_RESET_COOLDOWN_TIME)]
		[Packet(PacketConst.PK_GRAND_ARENA_RESET_COOL_DOWN_TIME)]
		private void ArenaResetCoolDown(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			string arena = ArenaOf(_request);
			int state = State.ResetArenaCoolDown(arena);
			if (state != StateConst.STATE_OK)
			{
				_reply["state_code"] = (long)state;
				return;
			}
			_reply["cool_down_time"] = Wire.Long(Wire.Get(State.ArenaInfo(arena), "cool_down_time"));
			_reply["player"] = Wire.ToJson(State.Section("player"));
		}

		/// <summary>The battle against the rival begins: its key, the rival's characters, stage and seed RC4-encrypted under "enc".</summary>
		[Packet(PacketConst.PK_ARENA_BATTLE_START)]
		private void ArenaBattleStart(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> battle;
			int state = State.StartArenaBattle(ArenaOf(_request), Wire.Int(Wire.Get(_request, "ranking")), Wire.Int(Wire.Get(_request, "player_id")), out battle);
			_reply["state_code"] = (long)state;
			if (state == StateConst.STATE_OK)
			{
				_reply["enc"] = Convert.ToBase64String(QuestCipher().Encrypt(Wire.ToJson(battle)));
			}
		}

		/// <summary>The battle's end (key and judge, encrypted) read back: the rank after it and the player with the best rank.</summary>
		[Packet(PacketConst.PK_ARENA_BATTLE_END)]
		private void ArenaBattleEnd(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var end = Wire.Map(Wire.FromJson(QuestCipher().Decrypt(Convert.FromBase64String(Wire.Str(Wire.Get(_request, "enc"))))));
			Dictionary<string, object> result;
			int state = State.EndArenaBattle(ArenaOf(_request), Wire.Str(Wire.Get(end, "ak")), Wire.Int(Wire.Get(end, "judge")), out result);
			_reply["state_code"] = (long)state;
			foreach (KeyValuePair<string, object> pair in result)
			{
				_reply[pair.Key] = pair.Value;
			}
			_reply["player"] = Wire.ToJson(State.Section("player"));
			servers.Log(socket.Name + ": " + ArenaOf(_request) + " battle end judge " + Wire.Get(end, "judge") + " -> rank " + Wire.Get(result, "ranking"));
		}

		/// <summary>The grand arena's battle (one of three) begins: its key, both sides' characters, the judges so far and a seed, RC4-encrypted under "enc".</summary>
		[Packet(PacketConst.PK_GRAND_ARENA_BATTLE_START)]
		private void GrandArenaBattleStart(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> battle;
			int state = State.StartGrandArenaBattle(Wire.Int(Wire.Get(_request, "rival_ranking")), Wire.Int(Wire.Get(_request, "rival_player_id")), out battle);
			_reply["state_code"] = (long)state;
			if (state == StateConst.STATE_OK)
			{
				_reply["enc"] = Convert.ToBase64String(QuestCipher().Encrypt(Wire.ToJson(battle)));
				servers.Log(socket.Name + ": grand_arena battle " + battle["battle_count"] + " of " + battle["max_battle_count"] + " against " + Wire.Get(_request, "rival_player_id"));
			}
		}

		/// <summary>A grand arena battle's end (key, judge, party; encrypted): the next battle's pause, or after the last the judges, the parties and the rank after them.</summary>
		[Packet(PacketConst.PK_GRAND_ARENA_BATTLE_END)]
		private void GrandArenaBattleEnd(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var end = Wire.Map(Wire.FromJson(QuestCipher().Decrypt(Convert.FromBase64String(Wire.Str(Wire.Get(_request, "enc"))))));
			Dictionary<string, object> result;
			int state = State.EndGrandArenaBattle(Wire.Str(Wire.Get(end, "gk")), Wire.Int(Wire.Get(end, "judge")), Wire.List(Wire.Get(end, "character_ids")), out result);
			_reply["state_code"] = (long)state;
			foreach (KeyValuePair<string, object> pair in result)
			{
				_reply[pair.Key] = pair.Value;
			}
			_reply["player"] = Wire.ToJson(State.Section("player"));
			servers.Log(socket.Name + ": grand_arena battle end judge " + Wire.Get(end, "judge") + (result.ContainsKey("ranking") ? " -> total " + result["total_judge"] + ", rank " + result["ranking"] : ", next"));
		}

		/// <summary>The grand arena's packets are numbered from 2900, the arena's from 1800.</summary>
		private static string ArenaOf(Dictionary<string, object> _request)
		{
			return PacketSocket.PacketType(_request) >= PacketConst.PK_GRAND_ARENA ? "grand_arena" : "arena";
		}
	}
}
