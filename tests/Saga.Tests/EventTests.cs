/*
 * Checks the event, summary, mission, achievement, login bonus calendar and ranking requesters by
 * handing them answers built with Answers.Make or Answers.Dict instead of a live server. Each test
 * sends a request, delivers a success or failure answer, then reads what the requester kept and
 * counts the messages that Answers.TakeMessages drains. State code 1 is the success case; 2 stands
 * for a failure that clears the data and shows one message.
 */
using System.Collections.Generic;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// Events, event summary, missions, achievements, the login bonus calendar and ranking, fed the
	/// server's answers through Network's packet dispatch.
	/// </summary>
	public class EventTests : IClassFixture<World>
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts with the UI prefabs in
		/// place and the message queue already drained.
		/// </summary>
		public EventTests()
		{
			Answers.UiPrefabs();
			Answers.TakeMessages();
		}

		[Fact]
		public void EventListAnswerOpensTheListedEventsOnly()
		{
			EventCheck check = new EventCheck();
			check.SendRequest();
			// Waiting holds from the request until the answer is delivered.
			Assert.True(check.waiting);
			Answers.Deliver(check, Answers.Make(PacketConst.PK_EVENT_TOP, 1, "event", new List<object> {
				Answers.Dict("event_id", 5, "resources_id", 50), Answers.Dict("event_id", 6) }));
			Assert.False(check.waiting);
			// Only event 5, which carries a resources_id, reads as enabled; event 6 is listed
			// without one and does not.
			Assert.True(check.IsCheckEventEnable(5));
			Assert.False(check.IsCheckEventEnable(6));

			// a new request forgets the list; a failed answer shows the error
			check.SendRequest();
			// The failed answer clears the earlier list, so event 5 stops being enabled.
			Answers.Deliver(check, Answers.Make(PacketConst.PK_EVENT_TOP, 2));
			Assert.False(check.IsCheckEventEnable(5));
			Assert.Single(Answers.TakeMessages());
			check.Dispose();
		}

		/// <summary>
		/// States 1, 11001 and not implemented keep the status with no message; state 2 drops it
		/// and shows exactly one.
		/// </summary>
		[Theory]
		[InlineData(1, true)]
		[InlineData(11001, true)]
		[InlineData(StateConst.STATE_PACKET_NOT_IMPLEMENTED, true)]
		[InlineData(2, false)]
		public void EventSummaryStatusIsKeptForTheHomeButtonUnlessTheAnswerFails(int _state, bool _kept)
		{
			GameEventSummaryChecher checker = new GameEventSummaryChecher();
			checker.CheckStart();
			Answers.Deliver(checker, Answers.Make(PacketConst.PK_EVENT_SUMMARY_INFO, _state, "event_summary_id", 9, "close_remain_time", 3600, "exist_rewards", true));
			Assert.True(checker.IsCompleted);
			Assert.Equal(_kept, checker.isEventPacketExist);
			Assert.Equal(_kept ? 0 : 1, Answers.TakeMessages().Count);
			if (_kept)
			{
				// The home data is rebuilt from the kept message, so the answer's id, remaining
				// time and rewards flag must come through.
				EventSummaryHomeData home = new EventSummaryHomeData(checker.eventSummaryHomeDataMessage.MessageData);
				Assert.Equal(9, home.eventSummaryId);
				Assert.Equal(3600, home.closeRemainTime);
				Assert.True(home.existRewards);
			}
			checker.Dispose();
		}

		[Fact]
		public void MissionEventNoticeIsReadAndAFailedAnswerReportsClosed()
		{
			GameMissionEventChecker checker = new GameMissionEventChecker();
			checker.CheckMissionEventNotify();
			Answers.Deliver(checker, Answers.Make(PacketConst.PK_MISSION_EVENT_INFO, 1, "is_open", 1, "new", 0, "cleared", 4));
			Assert.True(checker.IsCompleted);
			Assert.True(checker.IsOpen());
			Assert.False(checker.IsNewEvent());
			Assert.Equal(4, checker.MissionAchieveCount());

			// A new request resets IsCompleted until its answer arrives.
			checker.CheckMissionEventNotify();
			Assert.False(checker.IsCompleted);
			// Although the failed answer lists is_open 1 and cleared 4, the checker reports closed
			// with a count of 0.
			Answers.Deliver(checker, Answers.Make(PacketConst.PK_MISSION_EVENT_INFO, 2, "is_open", 1, "cleared", 4));
			Assert.True(checker.IsCompleted);
			Assert.False(checker.IsOpen());
			Assert.Equal(0, checker.MissionAchieveCount());
			checker.Dispose();
		}

		/// <summary>
		/// Builds one achievement entry; type 1 entries land in the DAILY tab in the test below.
		/// </summary>
		static Dictionary<string, object> Mission(int _id, int _type, bool _achieved, int _sort)
		{
			return Answers.Dict("achievement_id", _id, "achievement_type", _type, "is_achieved", _achieved, "sort", _sort);
		}

		[Fact]
		public void AchievementsAnswerSortsEachTabFinishedFirstAndCountsThem()
		{
			CharacterTests.Game();
			AchievementHolder holder = GameManager.Instance.achievementHolder;
			holder.GetAchievementFromServer();
			// Before any answer the tab's list is null, not empty.
			Assert.Null(holder.GetAchievementDataList(AchievementConst.AchievementCategory.DAILY));

			Answers.Deliver(holder, Answers.Make(2601, 1, "achievements", new List<object> {
				Mission(1, 1, false, 1), Mission(2, 1, true, 5), Mission(3, 1, true, 3), Mission(4, 2, true, 1), Mission(5, 1, false, 0) },
				"enable_type", new List<object> { 1, 2 }));

			List<AchievementData> daily = holder.GetAchievementDataList(AchievementConst.AchievementCategory.DAILY);
			// Finished entries come first, each group by sort ascending: achieved 3 (sort 3) and 2
			// (sort 5), then 5 (sort 0) and 1 (sort 1).
			Assert.Equal(new[] { 3, 2, 5, 1 }, daily.ConvertAll(d => d.id).ToArray());
			// Three achieved entries across all tabs: ids 2, 3 and 4.
			Assert.Equal(3, holder.GetCountAchievedMission());
			Assert.Equal(3, GameManager.GetGameAnnounce().MissionCount);
			// enable_type lists 1 and 2; TOTAL is expected among them and LIMITED is not.
			Assert.True(holder.IsEnabledCategory(AchievementConst.AchievementCategory.TOTAL));
			Assert.False(holder.IsEnabledCategory(AchievementConst.AchievementCategory.LIMITED));
		}

		[Fact]
		public void LoginBonusCalendarAnswerGivesEachDaysRewardAndAFailureKeepsWaiting()
		{
			PKLoginBonusCalendarGetInfo request = new PKLoginBonusCalendarGetInfo(3);
			// DummySend applies the dictionary as the answer directly, with no packet dispatch.
			request.DummySend(Answers.Dict("state_code", 1, "calendar_login_bonus", Answers.Dict("category_id", 3, "current_count", 2,
				"login_bonus_list", new List<object> {
					Answers.Dict("content_type", 1, "content_id", 10, "content_amount", 100, "count", 1, "obtained", true),
					Answers.Dict("content_type", 2, "content_id", 20, "content_amount", 1, "count", 2, "obtained", true, "star", 4) })));
			Assert.False(request.keepWaiting);
			CalendarLoginBonusData calendar = request.bonusData;
			Assert.Equal(2, calendar.currentCount);
			// The rewards keep the answer's order, with day counts 1 and 2.
			Assert.Equal(new[] { 1, 2 }, calendar.rewards.ConvertAll(r => r.Count).ToArray());
			Assert.Equal(4, calendar.rewards[1].Star);
			Assert.True(calendar.rewards[0].Obtained);

			PKLoginBonusCalendarGetInfo failed = new PKLoginBonusCalendarGetInfo(3);
			failed.DummySend(Answers.Dict("state_code", 2));
			// A failed answer leaves the request waiting and no calendar built.
			Assert.True(failed.keepWaiting);
			Assert.Null(failed.bonusData);
		}

		[Fact]
		public void RankingTabsFailureOffersAReload()
		{
			CharacterTests.Game();
			RankingHolder ranking = GameManager.Instance.rankingHolder;
			ranking.GetRankingTab();
			// The failed tab answer still clears waiting and shows one message.
			Answers.Deliver(ranking, Answers.Make(PacketConst.PK_RANKING_GET_RANKING_TAB, 2));
			Assert.False(ranking.waiting);
			Assert.Single(Answers.TakeMessages());
		}
	}
}
