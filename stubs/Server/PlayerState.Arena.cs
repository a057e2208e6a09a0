// Stand-in for the game's servers: the arena job's state: the arena's and the grand arena's rank, medals, cool down and rivals (data/arena.json's "arena" and "grand_arena").
using System;
using System.Collections.Generic;
using CommonConst = Saga.CommonConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		/// <summary>
		/// The arena ("arena" or "grand_arena") as its info answers it: the cool down left counted
		/// from its end (the data's cool_down_time is what is left at the first read).
		/// </summary>
		public Dictionary<string, object> ArenaInfo(string _arena)
		{
			lock (gate)
			{
				Dictionary<string, object> arena = Live(_arena);
				var info = (Dictionary<string, object>)Wire.Copy(arena);
				info["cool_down_time"] = ArenaCoolDownLeft(arena);
				return info;
			}
		}

		private long ArenaCoolDownLeft(Dictionary<string, object> _arena)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			if (Wire.Get(_arena, "cool_down_end") == null)
			{
				_arena["cool_down_end"] = now + Wire.Long(Wire.Get(_arena, "cool_down_time"));
			}
			return Math.Max(Wire.Long(Wire.Get(_arena, "cool_down_end")) - now, 0);
		}

		/// <summary>
		/// The rival a battle is asked against, with the state code of the start check: refused
		/// while the cool down runs, and when no rival offered holds that id at that rank.
		/// </summary>
		public int ArenaStartCheck(string _arena, int _rivalRanking, int _rivalPlayerId, out Dictionary<string, object> _rival)
		{
			lock (gate)
			{
				Dictionary<string, object> arena = Live(_arena);
				bool grand = _arena == "grand_arena";
				_rival = (Dictionary<string, object>)Wire.Copy(Wire.List(Wire.Get(arena, "rivals")).Find(_entry =>
					Wire.Int(Wire.Get(Wire.Map(_entry), "player_id")) == _rivalPlayerId && Wire.Int(Wire.Get(Wire.Map(_entry), "ranking")) == _rivalRanking));
				if (ArenaCoolDownLeft(arena) > 0)
				{
					return grand ? StateConst.STATE_GRAND_ARENA_COOL_DOWN_TIME : StateConst.STATE_ARENA_COOLDOWN_TIME;
				}
				if (_rival == null)
				{
					return grand ? StateConst.STATE_GRAND_ARENA_CHANGED_RANKING : StateConst.STATE_ARENA_CHANGED_RANKING;
				}
				return StateConst.STATE_OK;
			}
		}

		/// <summary>Ends the cool down for its price in gems; refused when none runs or the gems are short.</summary>
		public int ResetArenaCoolDown(string _arena)
		{
			lock (gate)
			{
				Dictionary<string, object> arena = Live(_arena);
				if (ArenaCoolDownLeft(arena) <= 0)
				{
					return _arena == "grand_arena" ? StateConst.STATE_GRAND_ARENA_NOT_COOL_DOWN_TIME : StateConst.STATE_ARENA_NOT_COOLDOWN_TIME;
				}
				int state = Pay(CommonConst.CONTENT_TYPE_GEM, "", Wire.Long(Wire.Get(arena, "cool_down_reset_price")));
				if (state == StateConst.STATE_OK)
				{
					arena["cool_down_end"] = 0L;
				}
				return state;
			}
		}

		/// <summary>
		/// A battle against an offered rival begins: a key for its end, the rival's characters (those of
		/// player.json's characters the rival's data names) and a seed. Refused as the start check refuses.
		/// </summary>
		public int StartArenaBattle(string _arena, int _rivalRanking, int _rivalPlayerId, out Dictionary<string, object> _battle)
		{
			lock (gate)
			{
				Dictionary<string, object> rival;
				_battle = null;
				int state = ArenaStartCheck(_arena, _rivalRanking, _rivalPlayerId, out rival);
				if (state != StateConst.STATE_OK)
				{
					return state;
				}
				var characters = new List<object>();
				foreach (object id in Wire.List(Wire.Get(rival, "characters")))
				{
					characters.Add(Wire.Copy(Wire.Get(Live("characters"), Wire.Str(id))));
				}
				string key = Guid.NewGuid().ToString("N");
				Live(_arena)["battle"] = new Dictionary<string, object>() { { "ak", key }, { "rival_player_id", (long)_rivalPlayerId } };
				_battle = new Dictionary<string, object>() { { "ak", key }, { "rival_characters", characters }, { "seed", (long)new Random().Next(1, int.MaxValue) },
					{ "arena_stage_id", Wire.Long(Wire.Get(Live(_arena), "arena_stage_id")) }, { "arena_battle_decision", Wire.Long(Wire.Get(Live(_arena), "arena_battle_decision")) } };
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// The battle of that key ends, with its result (ArenaBattleResult). Refused for another key.
		/// </summary>
		public int EndArenaBattle(string _arena, string _key, int _judge, out Dictionary<string, object> _result)
		{
			lock (gate)
			{
				Dictionary<string, object> arena = Live(_arena);
				Dictionary<string, object> battle = Wire.Map(Wire.Get(arena, "battle"));
				_result = new Dictionary<string, object>();
				if (battle == null || Wire.Str(Wire.Get(battle, "ak")) != _key)
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				arena.Remove("battle");
				ArenaBattleResult(_arena, Wire.Long(Wire.Get(battle, "rival_player_id")), _judge == (int)Saga.BattleConst.Judge.WIN, _result);
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// A battle's end: a win over a rival ranked above takes the rival's rank (the rival the player's),
		/// a new best rank is kept in the player's record; either way the cool down starts. The result holds
		/// the rank, and the ranks gained and the old best when it changed.
		/// </summary>
		private void ArenaBattleResult(string _arena, long _rivalPlayerId, bool _won, Dictionary<string, object> _result)
		{
			Dictionary<string, object> arena = Live(_arena);
			arena["cool_down_end"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + Wire.Long(Wire.Get(arena, "cool_down_after_battle"));
			long ranking = Wire.Long(Wire.Get(arena, "ranking"));
			long best = Wire.Long(Wire.Get(arena, "highest_ranking"));
			var rival = Wire.Map(Wire.List(Wire.Get(arena, "rivals")).Find(_entry => Wire.Long(Wire.Get(Wire.Map(_entry), "player_id")) == _rivalPlayerId));
			if (_won && rival != null && Wire.Long(Wire.Get(rival, "ranking")) < ranking)
			{
				arena["ranking"] = rival["ranking"];
				rival["ranking"] = ranking;
				_result["update_ranking_num"] = ranking - Wire.Long(Wire.Get(arena, "ranking"));
				_result["origin_best_" + _arena + "_ranking"] = best;
				if (Wire.Long(Wire.Get(arena, "ranking")) < best)
				{
					arena["highest_ranking"] = arena["ranking"];
					Live("player")[_arena + "_highest_ranking"] = arena["ranking"];
				}
			}
			_result["ranking"] = Wire.Long(Wire.Get(arena, "ranking"));
		}

		/// <summary>
		/// The grand arena's battle against an offered rival, one of three, each with its attack party
		/// (parties 11-13) against the rival's party of that number: the next of the series begun, else a
		/// new series, refused as the start check refuses. The key, both sides' characters, the judges so far and a seed.
		/// </summary>
		public int StartGrandArenaBattle(int _rivalRanking, int _rivalPlayerId, out Dictionary<string, object> _battle)
		{
			lock (gate)
			{
				Dictionary<string, object> arena = Live("grand_arena");
				Dictionary<string, object> battle = Wire.Map(Wire.Get(arena, "battle"));
				Dictionary<string, object> rival;
				_battle = null;
				if (battle == null || Wire.Int(Wire.Get(battle, "rival_player_id")) != _rivalPlayerId)
				{
					int state = ArenaStartCheck("grand_arena", _rivalRanking, _rivalPlayerId, out rival);
					if (state != StateConst.STATE_OK)
					{
						return state;
					}
					battle = new Dictionary<string, object>() { { "gk", Guid.NewGuid().ToString("N") }, { "rival_player_id", (long)_rivalPlayerId }, { "judges", new List<object>() }, { "player_characters", new List<object>() } };
					arena["battle"] = battle;
				}
				rival = Wire.Map(Wire.List(Wire.Get(arena, "rivals")).Find(_entry => Wire.Int(Wire.Get(Wire.Map(_entry), "player_id")) == _rivalPlayerId));
				int count = Wire.List(Wire.Get(battle, "judges")).Count + 1;
				string party = (CommonConst.PARTY_ID_GRAND_ARENA_1 + count - 1).ToString();
				var players = new List<object>();
				foreach (KeyValuePair<string, object> pair in Wire.Map(Wire.Get(Live("parties"), party)) ?? new Dictionary<string, object>())
				{
					if (pair.Key.StartsWith("character_id_"))
					{
						players.Add(Wire.Long(pair.Value));
					}
				}
				var characters = new List<object>();
				foreach (object entry in Wire.List(Wire.Get(Wire.Map(Wire.Get(Wire.Map(Wire.Get(rival, "party")), party)), "characters")))
				{
					var character = (Dictionary<string, object>)Wire.Copy(Wire.Get(Live("characters"), Wire.Str(Wire.Get(Wire.Map(entry), "character_id"))));
					character["level"] = Wire.Get(Wire.Map(entry), "level");
					character["star"] = Wire.Get(Wire.Map(entry), "star");
					characters.Add(character);
				}
				_battle = new Dictionary<string, object>() { { "gk", battle["gk"] }, { "player_character_ids", players }, { "rival_characters", characters },
					{ "max_battle_count", (long)CommonConst.GRAND_ARENA_BATTLE_COUNT }, { "battle_count", (long)count }, { "judges", Wire.Copy(battle["judges"]) },
					{ "seed", (long)new Random().Next(1, int.MaxValue) }, { "grand_arena_stage_id", Wire.Long(Wire.Get(arena, "arena_stage_id")) } };
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// A grand arena battle of that key ends: its judge and party kept; the next battle follows after
		/// the pause, and after the last the series is won by more wins than losses, as one arena battle.
		/// Refused for another key.
		/// </summary>
		public int EndGrandArenaBattle(string _key, int _judge, List<object> _characterIds, out Dictionary<string, object> _result)
		{
			lock (gate)
			{
				Dictionary<string, object> arena = Live("grand_arena");
				Dictionary<string, object> battle = Wire.Map(Wire.Get(arena, "battle"));
				_result = new Dictionary<string, object>();
				if (battle == null || Wire.Str(Wire.Get(battle, "gk")) != _key)
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				var judges = (List<object>)battle["judges"];
				judges.Add((long)_judge);
				((List<object>)battle["player_characters"]).Add(_characterIds);
				if (judges.Count < CommonConst.GRAND_ARENA_BATTLE_COUNT)
				{
					_result["is_next"] = true;
					_result["rest_next_battle_second"] = Wire.Long(Wire.Get(arena, "next_battle_second"));
					return StateConst.STATE_OK;
				}
				arena.Remove("battle");
				int wins = judges.FindAll(_judgeOf => Wire.Int(_judgeOf) == (int)Saga.BattleConst.Judge.WIN).Count;
				_result["total_judge"] = (long)(wins * 2 > judges.Count ? Saga.BattleConst.Judge.WIN : Saga.BattleConst.Judge.FAILED);
				_result["judges"] = judges;
				_result["player_characters"] = battle["player_characters"];
				ArenaBattleResult("grand_arena", Wire.Long(Wire.Get(battle, "rival_player_id")), wins * 2 > judges.Count, _result);
				return StateConst.STATE_OK;
			}
		}
	}
}
