// Stand-in for the game's servers: the ranking requests (tabs, each tab's rows and the player's own rank), from data/ranking.json.
using System.Collections.Generic;
using System.Linq;
using PacketConst = Saga.PacketConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>The tabs the ranking screen offers, from "ranking_tabs".</summary>
		[Packet(PacketConst.PK_RANKING_GET_RANKING_TAB)]
		private void RankingTabs(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["tabs"] = State.ListSection("ranking_tabs");
		}

		/// <summary>
		/// One tab's rows from "rankings" under its ranking_type, ranked by score (equal scores share a
		/// rank), and the player's own rank and score among them (rank 0 when the player is not
		/// ranked). A tab whose data holds a state_code answers with that state alone.
		/// </summary>
		[Packet(PacketConst.PK_RANKING_GET_ARENA)]
		[Packet(PacketConst.PK_RANKING_GET_TOTAL_POWER)]
		[Packet(PacketConst.PK_RANKING_GET_GUILD)]
		[Packet(PacketConst.PK_RANKING_GET_ROOKIE_POWER)]
		[Packet(PacketConst.PK_RANKING_GET_GRAND_ARENA)]
		[Packet(PacketConst.PK_RANKING_GET_GUILD_BATTLE)]
		[Packet(PacketConst.PK_RANKING_GET_EVENT_SUMMARY)]
		private void Ranking(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> tab = Wire.Map(Wire.Get(State.Section("rankings"), Wire.Str(Wire.Get(_request, "ranking_type"))));
			if (Wire.Get(tab, "state_code") != null)
			{
				_reply["state_code"] = Wire.Long(Wire.Get(tab, "state_code"));
				return;
			}
			List<Dictionary<string, object>> rows = RankingRows(tab);
			_reply["own_rank"] = 0L;
			_reply["own_score"] = 0L;
			foreach (Dictionary<string, object> row in rows)
			{
				if (Wire.Int(Wire.Get(Wire.Map(row["player"]), "player_id")) == State.PlayerId)
				{
					_reply["own_rank"] = row["rank"];
					_reply["own_score"] = row["score"];
				}
			}
			_reply["ranking"] = rows.ConvertAll<object>(_row => _row);
		}

		/// <summary>A ranked player's details (208), for a ranking row's description.</summary>
		[Packet(PacketConst.PK_PLAYER_OTHER_INFO)]
		private void RankedPlayerInformation(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int playerId = Wire.Int(Wire.Get(_request, "other_player_id"));
			foreach (object tab in State.Section("rankings").Values)
			{
				foreach (Dictionary<string, object> row in RankingRows(Wire.Map(tab)))
				{
					var player = Wire.Map(row["player"]);
					if (Wire.Int(Wire.Get(player, "player_id")) != playerId)
					{
						continue;
					}
					foreach (string key in new string[] { "state", "party", "options" })
					{
						if (!player.ContainsKey(key))
						{
							player[key] = new Dictionary<string, object>();
						}
					}
					_reply["other_player"] = Wire.ToJson(player);
					return;
				}
			}
			_reply["state_code"] = (long)Saga.StateConst.STATE_DB_NO_RESULT;
		}

		/// <summary>A tab's rows by score, each with its rank; the player's own row shows the player's record as it is now.</summary>
		private List<Dictionary<string, object>> RankingRows(Dictionary<string, object> _tab)
		{
			var rows = new List<Dictionary<string, object>>();
			foreach (object value in Wire.List(Wire.Get(_tab, "rows")))
			{
				var row = Wire.Map(value);
				var player = Wire.Map(Wire.Get(row, "player")) ?? new Dictionary<string, object>();
				if (Wire.Int(Wire.Get(player, "player_id")) == State.PlayerId)
				{
					Dictionary<string, object> own = State.Section("player");
					foreach (string key in new string[] { "name", "level", "icon_id", "icon_frame_id", "comment" })
					{
						player[key] = Wire.Get(own, key);
					}
				}
				rows.Add(new Dictionary<string, object>() { { "score", Wire.Long(Wire.Get(row, "score")) }, { "player", player } });
			}
			rows = rows.OrderByDescending(_row => (long)_row["score"]).ToList();
			for (int i = 0; i < rows.Count; i++)
			{
				rows[i]["rank"] = (i > 0 && (long)rows[i]["score"] == (long)rows[i - 1]["score"]) ? rows[i - 1]["rank"] : (long)(i + 1);
			}
			return rows;
		}
	}
}
