// Stand-in for the game's servers: the events: an open event's difficulties and detail, the event summary, the mission events and the campaign landing page, answered from data/event.json.
using System;
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>A connect battle event's boss and difficulties; an event not open (closed, unknown) is refused as having no data.</summary>
		[Packet(PacketConst.PK_CONNECT_BATTLE_UI_DIFFICULTY_LEVEL)]
		private void EventDifficulties(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> quests = State.GetOpenEventQuests(Wire.Int(Wire.Get(_request, "event_id")));
			if (quests == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_NO_MASTER_DATA;
				return;
			}
			foreach (KeyValuePair<string, object> pair in quests)
			{
				_reply[pair.Key] = pair.Value;
			}
		}

		/// <summary>One difficulty of an open connect battle event: its stamina, enemies and rewards.</summary>
		[Packet(PacketConst.PK_CONNECT_BATTLE_UI_DETAIL)]
		private void EventDetail(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> quests = State.GetOpenEventQuests(Wire.Int(Wire.Get(_request, "event_id")));
			object entry = Wire.List(Wire.Get(quests, "entries")).Find(e => Wire.Int(Wire.Get(Wire.Map(e), "difficulty")) == Wire.Int(Wire.Get(_request, "difficulty")));
			if (entry == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_NO_MASTER_DATA;
				return;
			}
			foreach (string key in new string[] { "event_id", "connect_battle_id", "resources_id", "boss_character_id" })
			{
				_reply[key] = quests[key];
			}
			foreach (KeyValuePair<string, object> pair in Wire.Map(entry))
			{
				_reply[pair.Key] = pair.Value;
			}
		}

		/// <summary>The event summary of the home button: its id, the seconds its season has left and whether rewards wait.</summary>
		[Packet(PacketConst.PK_EVENT_SUMMARY_INFO)]
		private void EventSummaryInfo(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> summary = State.Section("event_summary");
			_reply["event_summary_id"] = Wire.Get(summary, "event_summary_id");
			_reply["close_remain_time"] = Math.Max(0L, Wire.Long(Wire.Get(summary, "season_end_at")) - DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			_reply["exist_rewards"] = State.UnacquiredRewardSeasons().Count > 0;
			_reply["exist_badge"] = Wire.List(Wire.Get(summary, "banners")).Exists(b => Wire.Long(Wire.Get(Wire.Map(b), "is_enable_badge_icon")) != 0);
		}

		/// <summary>The event summary's season, score, ranking, banners and the seasons whose reward waits.</summary>
		[Packet(PacketConst.PK_EVENT_SUMMARY_TOP)]
		private void EventSummaryTop(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> summary = State.Section("event_summary");
			foreach (KeyValuePair<string, object> pair in summary)
			{
				_reply[pair.Key] = pair.Value;
			}
			_reply.Remove("seasons");
			_reply["is_event_finished"] = Wire.Long(Wire.Get(summary, "acquire_deadline")) <= DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			_reply["unacquired_reward_seasons"] = State.UnacquiredRewardSeasons();
		}

		/// <summary>A season's place and rewards, for the reward popup.</summary>
		[Packet(PacketConst.PK_EVENT_SUMMARY_GET_RANKING_REWARD)]
		private void EventSummaryReward(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var season = Wire.Get(Wire.Map(Wire.Get(State.Section("event_summary"), "seasons")), Wire.Str(Wire.Get(_request, "season"))) as Dictionary<string, object>;
			if (season == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_EVENT_SUMMARY_DO_NOT_FIXED_RANKING;
				return;
			}
			foreach (KeyValuePair<string, object> pair in season)
			{
				_reply[pair.Key] = pair.Value;
			}
		}

		/// <summary>Receives a season's rewards (receive_content), given to the player once.</summary>
		[Packet(PacketConst.PK_EVENT_SUMMARY_SEND_RANKING_REWARD)]
		private void EventSummaryReceive(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var received = new List<object>();
			_reply["state_code"] = (long)State.ReceiveSeasonReward(Wire.Int(Wire.Get(_request, "season")), received);
			_reply["receive_content"] = received;
			GrantedReply(received, _reply);
			servers.Log(socket.Name + ": event summary season " + Wire.Get(_request, "season") + " rewards " + received.Count + "; player " + Wire.ToJson(State.Section("player")));
		}

		[Packet(PacketConst.PK_EVENT_SUMMARY_UPDATE_DISPLAYED_FLAG)]
		private void EventSummaryBannerSeen(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			State.FlushBanner("event_summary", null, "event_summary_banner_id", Wire.Int(Wire.Get(_request, "event_summary_banner_id")));
		}

		/// <summary>The home's mission event button: open while a mission event is, with the finished missions not received.</summary>
		[Packet(PacketConst.PK_MISSION_EVENT_INFO)]
		private void MissionEventInfo(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			List<object> events = State.GetMissionEvents();
			long cleared = 0;
			events.ForEach(e => cleared += Wire.Long(Wire.Get(Wire.Map(e), "cleared_count")));
			_reply["is_open"] = events.Count > 0 ? 1L : 0L;
			_reply["new"] = 0L;
			_reply["cleared"] = cleared;
		}

		[Packet(PacketConst.PK_MISSION_EVENT_TAB)]
		private void MissionEventTabs(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["mission_events"] = State.GetMissionEvents();
		}

		/// <summary>A mission event's missions not received; a closed or unknown one is refused as out of service.</summary>
		[Packet(PacketConst.PK_MISSION_EVENT_LIST)]
		private void MissionEventMissions(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int id = Wire.Int(Wire.Get(_request, "mission_event_id"));
			List<object> missions = State.GetMissions(id);
			if (missions == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_MISSION_EVENT_OUT_OF_SERVICE;
				return;
			}
			_reply["missions"] = missions;
			_reply["is_cleared"] = missions.Count == 0;
			_reply["receive_all_switch"] = Wire.Get(Wire.Map(Wire.Get(State.Section("mission_events"), id.ToString())), "receive_all_switch");
		}

		[Packet(PacketConst.PK_MISSION_EVENT_REWARD_GET)]
		[Packet(PacketConst.PK_MISSION_EVENT_REWARD_GET_BY_MISSION_EVENT_ID)]
		private void MissionEventReward(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var received = new List<object>();
			_reply["state_code"] = (long)State.ReceiveMission(Wire.Int(Wire.Get(_request, "mission_event_id")), Wire.Int(Wire.Get(_request, "mission_id")), received);
			_reply["receive_content"] = received;
			GrantedReply(received, _reply);
			servers.Log(socket.Name + ": mission event rewards " + received.Count + "; player " + Wire.ToJson(State.Section("player")));
		}

		/// <summary>A campaign landing page's banners and items; an unknown page is refused.</summary>
		[Packet(PacketConst.PK_LANDING_PAGE_LOAD)]
		private void LandingPage(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var page = Wire.Get(State.Section("landing_pages"), Wire.Str(Wire.Get(_request, "landing_page_id"))) as Dictionary<string, object>;
			if (page == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_NO_MASTER_LANDING_PAGE;
				return;
			}
			foreach (KeyValuePair<string, object> pair in page)
			{
				_reply[pair.Key] = pair.Value;
			}
		}

		[Packet(PacketConst.PK_LANDING_PAGE_FLUSH_BANNER_BADGES)]
		private void LandingPageBannerSeen(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			State.FlushBanner("landing_pages", Wire.Str(Wire.Get(_request, "landing_page_id")), "landing_page_banner_id", Wire.Int(Wire.Get(_request, "landing_page_banner_id")));
		}
	}
}
