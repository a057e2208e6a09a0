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
		/// The battle of that key ends: a win over a rival ranked above takes the rival's rank (the rival
		/// the player's), a new best rank is kept in the player's record; either way the cool down starts.
		/// The result holds the rank, and the ranks gained and the old best when it changed. Refused for another key.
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
				arena["cool_down_end"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + Wire.Long(Wire.Get(arena, "cool_down_after_battle"));
				long ranking = Wire.Long(Wire.Get(arena, "ranking"));
				long best = Wire.Long(Wire.Get(arena, "highest_ranking"));
				var rival = Wire.Map(Wire.List(Wire.Get(arena, "rivals")).Find(_entry => Wire.Long(Wire.Get(Wire.Map(_entry), "player_id")) == Wire.Long(Wire.Get(battle, "rival_player_id"))));
				if (_judge == (int)Saga.BattleConst.Judge.WIN && rival != null && Wire.Long(Wire.Get(rival, "ranking")) < ranking)
				{
					arena["ranking"] = rival["ranking"];
					rival["ranking"] = ranking;
					_result["update_ranking_num"] = ranking - Wire.Long(Wire.Get(arena, "ranking"));
					_result["origin_best_arena_ranking"] = best;
					if (Wire.Long(Wire.Get(arena, "ranking")) < best)
					{
						arena["highest_ranking"] = arena["ranking"];
						Live("player")[_arena + "_highest_ranking"] = arena["ranking"];
					}
				}
				_result["ranking"] = Wire.Long(Wire.Get(arena, "ranking"));
				return StateConst.STATE_OK;
			}
		}
	}
}
