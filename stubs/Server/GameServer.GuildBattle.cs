// Stand-in for the game's servers: the guild battle job's requests (the battle's state, the rival's map, the support skills, a cell's battle detail, the entry into a cell's battle and its end, numbered 8016 and 8017 as the battle's controller sends them) and the notifications pushed after them, from data/guildbattle.json and the guilds of data/guild.json.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GuildConst = Saga.GuildConst;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>The notifications a request gives rise to, pushed (sequence 0) after its answer, in order.</summary>
		private readonly List<Dictionary<string, object>> pushes = new List<Dictionary<string, object>>();

		private async Task SendWithPushes(Dictionary<string, object> _reply)
		{
			await socket.Send(_reply).ConfigureAwait(false);
			foreach (Dictionary<string, object> push in pushes.ToArray())
			{
				servers.Log(socket.Name + ": push " + push["packet_type"]);
				await socket.Send(push).ConfigureAwait(false);
			}
			pushes.Clear();
		}

		private void Push(int _type, Dictionary<string, object> _data)
		{
			_data["packet_type"] = (long)_type;
			_data[PacketSocket.PacketSequenceKey] = 0L;
			_data["state_code"] = (long)StateConst.STATE_OK;
			pushes.Add(_data);
		}

		/// <summary>The battle's state and the seconds left; a player in no guild has it closed (8035).</summary>
		[Packet(PacketConst.PK_GUILD_BATTLE_INFO)]
		private void GuildBattleInfo(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> battle = State.GuildBattle();
			if (battle == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_GUILD_BATTLE_CLOSE;
				return;
			}
			foreach (string key in new[] { "battle_state", "battle_rest_time", "start_waiting_time" })
			{
				_reply[key] = battle[key];
			}
			_reply["is_first_view"] = 0L;
			servers.Log(socket.Name + ": guild battle " + battle["guild_battle_id"] + " state " + battle["battle_state"] + ", " + battle["battle_rest_time"] + " s left");
		}

		/// <summary>The player's action points and the start, end and win permissions of the player's role.</summary>
		private void GuildBattlePlayer(Dictionary<string, object> _battle, Dictionary<string, object> _reply)
		{
			int role = State.GuildRole();
			bool leader = role == (int)GuildConst.ROLE.MASTER || role == (int)GuildConst.ROLE.SUB_MASTER;
			_reply["attack_player_info"] = _battle["attack_player_info"];
			_reply["has_start_permission"] = leader ? 1L : 0L;
			_reply["has_end_permission"] = leader ? 1L : 0L;
			_reply["enable_win"] = Wire.Long(Wire.Get(Wire.Map(_battle["map"]), "complete_rate")) >= 100 ? 1L : 0L;
		}

		/// <summary>The rival's map (the rival guild's players as they stand on its cells, with their roles), the rival guild and the player's points.</summary>
		[Packet(PacketConst.PK_GUILD_BATTLE_RIVAL_MAP_VIEW_INFO)]
		private void GuildBattleRivalMap(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> battle = State.GuildBattle();
			if (battle == null || Wire.Int(battle["battle_state"]) != 2)
			{
				_reply["state_code"] = (long)StateConst.STATE_GUILD_BATTLE_NOT_IN_BATTLE;
				return;
			}
			Dictionary<string, object> rival = Wire.Map(Wire.Get(State.Section("guilds"), Wire.Str(battle["rival_guild_id"])));
			Dictionary<string, object> map = Wire.Map(battle["map"]);
			map["guild_battle_id"] = battle["guild_battle_id"];
			foreach (object entry in Wire.List(map["objects"]))
			{
				Dictionary<string, object> mapObject = Wire.Map(entry);
				if (Wire.Int(mapObject["object_type"]) == 1)
				{
					mapObject["player_info"] = GuildMemberJson(RivalMember(rival, Wire.Int(mapObject["object_id"])), rival);
				}
			}
			_reply["map_info"] = map;
			_reply["json_guild"] = Wire.ToJson(GuildJson(rival));
			// no activity yet: the newest reads as none (action type 0)
			_reply["activity_info"] = new Dictionary<string, object>() { { "action_type", 0L }, { "remain_second", battle["battle_rest_time"] } };
			_reply["is_new_activity"] = 0L;
			GuildBattlePlayer(battle, _reply);
			servers.Log(socket.Name + ": guild battle map of " + rival["name"] + ", " + Wire.List(map["cells"]).Count + " cells, complete " + map["complete_rate"] + "%");
		}

		private static Dictionary<string, object> RivalMember(Dictionary<string, object> _rival, int _playerId)
		{
			return Wire.List(_rival["members"]).ConvertAll(Wire.Map).Find(_member => Wire.Int(_member["player_id"]) == _playerId)
				?? new Dictionary<string, object>() { { "player_id", (long)_playerId } };
		}

		[Packet(PacketConst.PK_GUILD_BATTLE_SKILL_LIST)]
		private void GuildBattleSkills(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> battle = State.GuildBattle();
			_reply["skill_data"] = battle == null ? new List<object>() : battle["skills"];
		}

		/// <summary>A rival player's cell: the player, the role, the characters defending it, the points an attack spends and the characters the player has used.</summary>
		[Packet(PacketConst.PK_GUILD_BATTLE_BATTLE_DETAIL)]
		private void GuildBattleBattleDetail(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> battle = State.GuildBattle();
			Dictionary<string, object> cell = battle == null ? null : Wire.List(Wire.Map(battle["map"])["cells"]).ConvertAll(Wire.Map)
				.Find(_cell => Wire.Int(_cell["cell_id"]) == Wire.Int(Wire.Get(_request, "target_cell_id")) && Wire.Int(_cell["object_type"]) == 1);
			if (cell == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_GUILD_BATTLE_TARGET_IS_NOT_PLAYER;
				return;
			}
			Dictionary<string, object> rival = Wire.Map(Wire.Get(State.Section("guilds"), Wire.Str(battle["rival_guild_id"])));
			Dictionary<string, object> member = RivalMember(rival, Wire.Int(cell["object_id"]));
			_reply["rival_player_info"] = State.GuildPlayer(Wire.Int(cell["object_id"]));
			_reply["rival_role"] = Wire.Get(member, "role") ?? 0L;
			_reply["rival_characters"] = Wire.Get(Wire.Map(battle["rival_characters"]), Wire.Str(cell["object_id"])) ?? new List<object>();
			_reply["spend_action_point"] = battle["spend_action_point"];
			_reply["used_character_ids"] = battle["used_character_ids"];
		}
		/// <summary>The entry into a rival player's cell with the party: the battle (key, the rival's characters, stage, time, seed) RC4-encrypted under "enc"; the map's change pushed (6344).</summary>
		[Packet(8016)]
		private void GuildBattleBattleStart(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> update;
			int cellId = Wire.Int(Wire.Get(_request, "target_cell_id"));
			List<int> characterIds = Wire.List(Wire.Get(Wire.Map(Wire.Get(_request, "party")), "own")).ConvertAll(_id => Wire.Int(_id));
			int state = State.EnterGuildBattleCell(cellId, characterIds, out update);
			_reply["state_code"] = (long)state;
			servers.Log(socket.Name + ": guild battle entry into cell " + cellId + " -> state " + state);
			if (state != StateConst.STATE_OK)
			{
				return;
			}
			Dictionary<string, object> battle = State.GuildBattle();
			Dictionary<string, object> cell = Wire.Map(Wire.List(update["cells"])[0]);
			_reply["enc"] = Convert.ToBase64String(QuestCipher().Encrypt(Wire.ToJson(new Dictionary<string, object>()
			{
				{ "gbk", Wire.Map(battle["entry"])["gbk"] }, { "rival_characters", Wire.Get(Wire.Map(battle["rival_characters"]), Wire.Str(cell["object_id"])) },
				{ "guild_battle_stage_id", battle["guild_battle_stage_id"] }, { "battle_timeout_sec", battle["battle_timeout_sec"] }, { "seed", (long)new Random().Next(1, int.MaxValue) },
			})));
			Push(PacketConst.PK_GUILD_BATTLE_RIVAL_MAP_SITUATION_CHANGE_NOTIFICATION, new Dictionary<string, object>() { { "map_update_info", update } });
		}

		/// <summary>The battle's end (key and judge, encrypted) read back, a win's rewards answered ("results"); the map's change pushed (6344).</summary>
		[Packet(8017)]
		private void GuildBattleBattleEnd(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> end = Wire.Map(Wire.FromJson(QuestCipher().Decrypt(Convert.FromBase64String(Wire.Str(Wire.Get(_request, "enc"))))));
			Dictionary<string, object> update;
			var results = new List<object>();
			int state = State.EndGuildBattleCell(Wire.Str(Wire.Get(end, "gbk")), Wire.Int(Wire.Get(end, "judge")), results, out update);
			_reply["state_code"] = (long)state;
			_reply["results"] = results;
			servers.Log(socket.Name + ": guild battle end on cell " + Wire.Get(end, "target_cell_id") + ", judge " + Wire.Get(end, "judge") + " -> state " + state + ", results " + Wire.ToJson(results));
			if (state == StateConst.STATE_OK)
			{
				Push(PacketConst.PK_GUILD_BATTLE_RIVAL_MAP_SITUATION_CHANGE_NOTIFICATION, new Dictionary<string, object>() { { "map_update_info", update } });
			}
		}
	}
}
