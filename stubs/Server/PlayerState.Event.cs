// Stand-in for the game's servers: the events' state: an event's quests, the event summary's seasons, the mission events' missions and the campaign landing pages, from data/event.json; the open events are home.json's "events".
using System;
using System.Collections.Generic;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		/// <summary>The quests of an event listed open (its end_at not past), or null.</summary>
		public Dictionary<string, object> GetOpenEventQuests(int _eventId)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			foreach (object e in ListSection("events"))
			{
				if (Wire.Int(Wire.Get(Wire.Map(e), "event_id")) == _eventId && Wire.Long(Wire.Get(Wire.Map(e), "end_at")) > now)
				{
					return Wire.Map(Wire.Get(Section("event_quests"), _eventId.ToString()));
				}
			}
			return null;
		}

		/// <summary>The seasons whose reward is not yet received.</summary>
		public List<object> UnacquiredRewardSeasons()
		{
			var seasons = new List<object>();
			foreach (object season in Wire.Map(Wire.Get(Section("event_summary"), "seasons")).Values)
			{
				if (Wire.Long(Wire.Get(Wire.Map(season), "received")) == 0)
				{
					seasons.Add(Wire.Get(Wire.Map(season), "season"));
				}
			}
			return seasons;
		}

		/// <summary>Gives a season's rewards once; the state code says why not otherwise (no such season, received).</summary>
		public int ReceiveSeasonReward(int _season, List<object> _received)
		{
			lock (gate)
			{
				var season = Wire.Get(Wire.Map(Wire.Get(Live("event_summary"), "seasons")), _season.ToString()) as Dictionary<string, object>;
				if (season == null)
				{
					return StateConst.STATE_EVENT_SUMMARY_DO_NOT_FIXED_RANKING;
				}
				if (Wire.Long(Wire.Get(season, "received")) != 0)
				{
					return StateConst.STATE_EVENT_SUMMARY_ALREADY_RECEIVED;
				}
				season["received"] = true;
				foreach (object reward in Wire.List(Wire.Get(season, "rewards")))
				{
					AddReward(Wire.Int(Wire.Get(Wire.Map(reward), "content_type")), Wire.Int(Wire.Get(Wire.Map(reward), "content_id")), Wire.Long(Wire.Get(Wire.Map(reward), "content_amount")));
					_received.Add(Wire.Copy(reward));
				}
				return StateConst.STATE_OK;
			}
		}

		/// <summary>An open mission event (its end_at not past), or null.</summary>
		private Dictionary<string, object> OpenMissionEvent(int _missionEventId)
		{
			var missionEvent = Wire.Get(Live("mission_events"), _missionEventId.ToString()) as Dictionary<string, object>;
			long endAt = Wire.Long(Wire.Get(missionEvent, "end_at"));
			return missionEvent != null && (endAt <= 0 || endAt > DateTimeOffset.UtcNow.ToUnixTimeSeconds()) ? missionEvent : null;
		}

		/// <summary>The open mission events, each with its finished missions not received (cleared_count) and is_cleared (all received).</summary>
		public List<object> GetMissionEvents()
		{
			var list = new List<object>();
			lock (gate)
			{
				foreach (string id in Live("mission_events").Keys)
				{
					Dictionary<string, object> missionEvent = OpenMissionEvent(Wire.Int(id));
					if (missionEvent != null)
					{
						var entry = (Dictionary<string, object>)Wire.Copy(missionEvent);
						entry.Remove("missions");
						List<object> missions = GetMissions(Wire.Int(id));
						entry["cleared_count"] = (long)missions.FindAll(m => (bool)Wire.Map(m)["is_achieved"]).Count;
						entry["is_cleared"] = missions.Count == 0;
						list.Add(entry);
					}
				}
			}
			return list;
		}

		/// <summary>A mission event's missions whose reward is not yet received, each with is_achieved; null when it is not open.</summary>
		public List<object> GetMissions(int _missionEventId)
		{
			lock (gate)
			{
				Dictionary<string, object> missionEvent = OpenMissionEvent(_missionEventId);
				if (missionEvent == null)
				{
					return null;
				}
				var list = new List<object>();
				foreach (object value in Wire.Map(Wire.Get(missionEvent, "missions")).Values)
				{
					var mission = (Dictionary<string, object>)Wire.Copy(value);
					if (Wire.Long(Wire.Get(mission, "received")) == 0)
					{
						mission["is_achieved"] = IsAchieved(mission);
						list.Add(mission);
					}
				}
				return list;
			}
		}

		/// <summary>
		/// Gives the reward of a finished mission (or of every finished one when _missionId is 0) and marks it
		/// received; the state code says why not otherwise (event closed, not finished, received).
		/// </summary>
		public int ReceiveMission(int _missionEventId, int _missionId, List<object> _received)
		{
			lock (gate)
			{
				Dictionary<string, object> missionEvent = OpenMissionEvent(_missionEventId);
				if (missionEvent == null)
				{
					return StateConst.STATE_MISSION_EVENT_OUT_OF_SERVICE;
				}
				int state = StateConst.STATE_MISSION_EVENT_LESS_TARGET_VALUE;
				foreach (object value in Wire.Map(Wire.Get(missionEvent, "missions")).Values)
				{
					var mission = (Dictionary<string, object>)value;
					if (_missionId != 0 && Wire.Int(Wire.Get(mission, "mission_id")) != _missionId)
					{
						continue;
					}
					if (Wire.Long(Wire.Get(mission, "received")) != 0)
					{
						state = _missionId != 0 ? StateConst.STATE_MISSION_EVENT_ALREADY_GET_REWARD : state;
						continue;
					}
					if (!IsAchieved(mission))
					{
						continue;
					}
					mission["received"] = true;
					AddReward(Wire.Int(Wire.Get(mission, "reward_content_type")), Wire.Int(Wire.Get(mission, "reward_content_id")), Wire.Long(Wire.Get(mission, "reward_content_amount")));
					_received.Add(new Dictionary<string, object>()
					{
						{ "content_type", Wire.Get(mission, "reward_content_type") },
						{ "content_id", Wire.Get(mission, "reward_content_id") },
						{ "content_amount", Wire.Get(mission, "reward_content_amount") },
					});
					state = StateConst.STATE_OK;
				}
				return state;
			}
		}

		/// <summary>Clears the new and badge marks of a banner once it is tapped (an event summary's or a landing page's).</summary>
		public void FlushBanner(string _section, string _pageId, string _idKey, int _bannerId)
		{
			lock (gate)
			{
				Dictionary<string, object> page = _pageId == null ? Live(_section) : Wire.Map(Wire.Get(Live(_section), _pageId));
				foreach (object banner in Wire.List(Wire.Get(page, "banners")))
				{
					if (Wire.Int(Wire.Get(Wire.Map(banner), _idKey)) == _bannerId)
					{
						Wire.Map(banner)["is_enable_new_icon"] = false;
						Wire.Map(banner)["is_enable_badge_icon"] = false;
					}
				}
			}
		}
	}
}
