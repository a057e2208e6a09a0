// Stand-in for the game's servers: the guild battle job's state (data/guildbattle.json's "guild_battle"): the battle of the player's guild, its end fixed at the first read from the seconds it has left, the rival's map, the player's action points and characters used, and the cells' battles the player enters.
using System;
using System.Collections.Generic;
using GuildConst = Saga.GuildConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		/// <summary>
		/// The guild battle as the player's guild sees it, a copy, with battle_rest_time the seconds
		/// left to its end; null when the player is in no guild. An open battle whose time is up is closed.
		/// </summary>
		public Dictionary<string, object> GuildBattle()
		{
			lock (gate)
			{
				if (PlayerGuildId() == 0)
				{
					return null;
				}
				Dictionary<string, object> battle = Live("guild_battle");
				long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				if (!battle.ContainsKey("end_at"))
				{
					battle["end_at"] = now + Wire.Long(Wire.Get(battle, "battle_rest_time"));
				}
				var copy = (Dictionary<string, object>)Wire.Copy(battle);
				copy["battle_rest_time"] = Math.Max(0L, Wire.Long(battle["end_at"]) - now);
				if (Wire.Long(copy["battle_rest_time"]) == 0 && Wire.Int(Wire.Get(copy, "battle_state")) == 2)
				{
					copy["battle_state"] = 0L;
				}
				return copy;
			}
		}

		/// <summary>The player's role in the player's guild (0: none).</summary>
		public int GuildRole()
		{
			Dictionary<string, object> guild = PlayerGuild();
			foreach (object member in Wire.List(Wire.Get(guild, "members")))
			{
				if (Wire.Int(Wire.Get(Wire.Map(member), "player_id")) == PlayerId)
				{
					return Wire.Int(Wire.Get(Wire.Map(member), "role"));
				}
			}
			return 0;
		}

		/// <summary>
		/// The player enters the battle on a rival player's cell with these characters: refused when
		/// no battle is open (8003), the cell holds no player one may attack (8020), another battle
		/// is on it (8021), the action points are short (8027) or a character was used (8032);
		/// else the cell is in battle, locked by the player, the points spent and the characters
		/// used, the key of its end kept. Returns the state code and, when entered, the map's update.
		/// </summary>
		public int EnterGuildBattleCell(int _cellId, List<int> _characterIds, out Dictionary<string, object> _update)
		{
			_update = null;
			Dictionary<string, object> open = GuildBattle();
			lock (gate)
			{
				if (open == null || Wire.Int(Wire.Get(open, "battle_state")) != 2)
				{
					return StateConst.STATE_GUILD_BATTLE_NOT_IN_BATTLE;
				}
				Dictionary<string, object> battle = Live("guild_battle");
				Dictionary<string, object> map = Wire.Map(battle["map"]);
				Dictionary<string, object> cell = Wire.List(map["cells"]).ConvertAll(Wire.Map).Find(_cell => Wire.Int(_cell["cell_id"]) == _cellId);
				if (cell != null && Wire.Int(cell["state"]) == (int)Saga.GuildBattleConst.CellState.InBattle)
				{
					return StateConst.STATE_GUILD_BATTLE_TARGET_LOCK_FAILED;
				}
				if (cell == null || Wire.Int(cell["state"]) != (int)Saga.GuildBattleConst.CellState.EnableBattle || Wire.Int(cell["object_type"]) != (int)Saga.GuildBattleConst.ObjectType.Player)
				{
					return StateConst.STATE_GUILD_BATTLE_TARGET_DISABLE_BATTLE;
				}
				Dictionary<string, object> points = Wire.Map(battle["attack_player_info"]);
				long spend = Wire.Long(Wire.Get(battle, "spend_action_point"));
				if (Wire.Long(points["active_block_count"]) < spend)
				{
					return StateConst.STATE_GUILD_BATTLE_LESS_ACTION_POINT;
				}
				List<object> used = Wire.List(battle["used_character_ids"]);
				if (_characterIds.Exists(_id => used.Exists(_used => Wire.Int(_used) == _id)))
				{
					return StateConst.STATE_GUILD_BATTLE_SAME_CHARACTER_IS_NOT_USABLE;
				}
				points["active_block_count"] = Wire.Long(points["active_block_count"]) - spend;
				_characterIds.ForEach(_id => used.Add((long)_id));
				battle["used_character_ids"] = used;
				cell["state"] = (long)Saga.GuildBattleConst.CellState.InBattle;
				cell["lock_player_info"] = GuildPlayer(PlayerId);
				battle["entry"] = new Dictionary<string, object>() { { "gbk", Guid.NewGuid().ToString("N") }, { "cell_id", (long)_cellId } };
				_update = MapUpdate(map, cell);
				return StateConst.STATE_OK;
			}
		}

		private static Dictionary<string, object> MapUpdate(Dictionary<string, object> _map, Dictionary<string, object> _cell)
		{
			_map["update_id"] = Wire.Long(_map["update_id"]) + 1;
			Dictionary<string, object> update = new Dictionary<string, object>()
			{
				{ "update_id", _map["update_id"] }, { "complete_rate", _map["complete_rate"] }, { "cells", new List<object>() { Wire.Copy(_cell) } },
			};
			object standing = Wire.List(_map["objects"]).Find(_object => Wire.Int(Wire.Map(_object)["cell_id"]) == Wire.Int(_cell["cell_id"]));
			update["objects"] = new List<object>() { Wire.Copy(standing) };
			return update;
		}

		/// <summary>
		/// The battle the player entered ends (its key, the judge): refused for a key of no entry
		/// (8021). A win defeats the rival on the cell (its hp 0) and the map's completion grows by
		/// "complete_rate_per_player" and "win_rewards" are given (listed in _results); else the cell
		/// can be attacked again. Returns the state code and, when ended, the map's update.
		/// </summary>
		public int EndGuildBattleCell(string _key, int _judge, List<object> _results, out Dictionary<string, object> _update)
		{
			_update = null;
			lock (gate)
			{
				Dictionary<string, object> battle = Live("guild_battle");
				Dictionary<string, object> entry = Wire.Map(Wire.Get(battle, "entry"));
				if (entry == null || Wire.Str(entry["gbk"]) != _key)
				{
					return StateConst.STATE_GUILD_BATTLE_TARGET_LOCK_FAILED;
				}
				battle.Remove("entry");
				Dictionary<string, object> map = Wire.Map(battle["map"]);
				Dictionary<string, object> cell = Wire.List(map["cells"]).ConvertAll(Wire.Map).Find(_cell => Wire.Int(_cell["cell_id"]) == Wire.Int(entry["cell_id"]));
				cell.Remove("lock_player_info");
				bool win = _judge == (int)Saga.BattleConst.Judge.WIN;
				cell["state"] = (long)(win ? Saga.GuildBattleConst.CellState.Defeat : Saga.GuildBattleConst.CellState.EnableBattle);
				if (win)
				{
					Wire.List(map["objects"]).ConvertAll(Wire.Map).Find(_object => Wire.Int(_object["cell_id"]) == Wire.Int(cell["cell_id"]))["hp_total"] = 0L;
					map["complete_rate"] = Math.Min(100L, Wire.Long(map["complete_rate"]) + Wire.Long(Wire.Get(battle, "complete_rate_per_player")));
					foreach (Dictionary<string, object> reward in Wire.List(Wire.Get(battle, "win_rewards")).ConvertAll(Wire.Map))
					{
						AddReward(Wire.Int(reward["type"]), Wire.Int(reward["id"]), Wire.Long(reward["amount"]));
						_results.Add(Wire.Copy(reward));
					}
				}
				_update = MapUpdate(map, cell);
				return StateConst.STATE_OK;
			}
		}
	}
}
