/*
 * Drives the events screens through SagaPlayer.Program against the servers started by Home,
 * comparing the game's views with the server's state. A single test runs the flow in order:
 * mission reward, then event summary reward, then the connect battle list, a difficulty detail,
 * and the closed event. Each step waits through Until for its view to exist and the loading screen
 * to be gone before the next call, because every press answers only after a round trip.
 */
using System;
using System.IO;
using System.Linq;
using Program = SagaPlayer.Program;
using StandIn.Server;
using UnityEngine;
using Xunit;
using static Saga.Tests.StartPathTests;

namespace Saga.Tests
{
	/// <summary>
	/// The events reached from the home screen against the stand-in servers, as the player drives them:
	/// the event list's banners, a connect battle event's difficulties and detail, the closed event
	/// refused, a mission's reward received and the event summary's season reward received.
	/// </summary>
	public class EventJobTests : IClassFixture<World>
	{
		[Fact]
		public void EventsListDifficultiesRefuseTheClosedOneAndGiveMissionAndSeasonRewards()
		{
			using (StandInServers servers = StartPathTests.Home("event"))
			{
				Player player = GameManager.GetPlayer();

				// Read once: the mission reward adds 30 and the season reward 100 more, so the
				// later checks expect gems + 30, then gems + 130.
				int gems = player.gem;
				Program.Call("MissionEventButton", "PressMissionEventButton", new string[0]);
				MissionEventUIView missions = null;
				// The assignment inside the lambda keeps the found view for later checks; the wait
				// also needs the three missions loaded and no loading screen.
				Assert.True(Until(() => (missions = UnityEngine.Object.FindObjectOfType<MissionEventUIView>()) != null && missions.missionEvent != null && missions.missionEvent.missionList.Count == 3 && !LoadingShown(), 30));
				Program.Tap("achievementScrollContent/0/receiveButton");
				// Receiving the first mission's reward takes it off the list, so 3 becomes 2.
				Assert.True(Until(() => missions.missionEvent.missionList.Count == 2 && !LoadingShown(), 10));
				Assert.Equal(gems + 30, player.gem);

				Program.Call("MissionEventMain", "PressBackButton", new string[0]);
				Assert.True(Until(() => ActiveScene() == "Home" && !LoadingShown(), 60));
				Program.Call("UIEventSummary", "OnPressEventSummaryButton", new string[0]);
				EventSummaryMain summary = null;
				// The summary is captured the same way; its season, score and ranking come from
				// the server's data.
				Assert.True(Until(() => (summary = UnityEngine.Object.FindObjectOfType<EventSummaryMain>()) != null && summary.eventSummary != null && !LoadingShown(), 30));
				Assert.Equal(new[] { 2, 12500, 42 }, new[] { summary.eventSummary.season, summary.eventSummary.score, summary.eventSummary.ranking });
				Program.Call("EventSummaryUIView", "OnClickGetRewardButton", new[] { "1" });
				// Once the reward is received the summary has none left, so the wait ends only
				// after the answer is applied.
				Assert.True(Until(() => !summary.eventSummary.IsRewardExist() && !LoadingShown(), 10));
				Assert.Equal(gems + 130, player.gem);
				Program.Call("EventSummaryMain", "PressBackButton", new string[0]);
				Assert.True(Until(() => ActiveScene() == "Home" && !LoadingShown(), 60));

				Program.Call("HomeMain", "PressConnectBattleButton", new string[0]);
				// The list must show one row for each event in the server's events section.
				int events = servers.State.ListSection("events").Count;
				Assert.True(Until(() => GameObject.Find("eventScrollContent") != null && GameObject.Find("eventScrollContent").transform.childCount == events && !LoadingShown(), 30));
				Program.Tap("eventScrollContent/1");
				// The difficulty views expected for the tapped event are counted from the entries
				// of event_quests key 102 in the server's data.
				int entries = Wire.List(Wire.Map(Wire.Map(servers.State.Section("event_quests"))["102"])["entries"]).Count;
				Assert.True(Until(() => UnityEngine.Object.FindObjectsOfType<EventDifficultyUIView>().Length == entries, 10));
				Program.Call("difficultyScrollContent/0", "PressEventDetailButton", new string[0]);
				Assert.True(Until(() => GameObject.Find("textDetailStamina") != null && GameObject.Find("textDetailStamina").GetComponent<UnityEngine.UI.Text>().text == "10", 10));

				// the closed event is refused as having no data: the event list says it does not exist
				Program.Call("EventMain", "PressBackButton", new string[0]);
				// Back is pressed twice to return to the event list before the closed event is
				// tapped.
				Program.Call("EventMain", "PressBackButton", new string[0]);
				Program.Tap("eventScrollContent/2");
				// The error is matched by its text key among all UI texts on screen.
				Assert.True(Until(() => UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(_t => _t.text == "error_event_notexists"), 10));

				Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
