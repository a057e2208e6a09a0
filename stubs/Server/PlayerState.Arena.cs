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
	}
}
