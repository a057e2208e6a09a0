using System.IO;
using StandIn.Server;
using Xunit;
using Category = Saga.AchievementConst.AchievementCategory;

namespace Saga.Tests
{
	/// <summary>
	/// The mission screen reached from the home menu against the stand-in servers: the server's
	/// missions listed, one reward and then a tab's rewards received into the player, the mission
	/// count following, and the rewards the server refuses.
	/// </summary>
	public class AchievementTests : IClassFixture<World>
	{
		[Fact]
		public void MissionRewardsReachThePlayerAndTheMissionCountFollows()
		{
			using (StandInServers servers = StartPathTests.Home("achievement"))
			{
				AchievementHolder holder = GameManager.Instance.achievementHolder;
				Assert.Equal("ok", SagaPlayer.Program.Call("HomeMainMenu", "PressToMission", new string[0]));
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Achievement" && holder.IsInitializedAchievement() && !StartPathTests.LoadingShown(), 30));
				int count = servers.State.GetClearAchievementIds().Count;
				Assert.Equal(count, GameManager.GetGameAnnounce().MissionCount);
				SagaPlayer.Program.Call("AchievementUIView", "PressCategoryTab", new[] { "2" });
				Assert.Equal(new[] { 201, 202, 203 }, holder.GetAchievementDataList(Category.TOTAL).ConvertAll(_a => _a.id).ToArray());
				// the unfinished mission's row offers no reward
				Assert.Null(SagaPlayer.Program.FindPath("achievementScrollContent/2/receiveButton"));

				Player player = GameManager.GetPlayer();
				int mana = player.mana;
				SagaPlayer.Program.Tap("achievementScrollContent/0/receiveButton");
				Assert.True(StartPathTests.Until(() => GameManager.GetGameAnnounce().MissionCount == count - 1 && !StartPathTests.LoadingShown(), 10));
				Assert.Equal(mana + 5000, player.mana);
				int items = GameManager.Instance.itemHolder.Get(1002).amount;
				SagaPlayer.Program.Call("AchievementUIView", "PressReceiveAllAchievementRewards", new string[0]);
				Assert.True(StartPathTests.Until(() => GameManager.GetGameAnnounce().MissionCount == count - 2 && !StartPathTests.LoadingShown(), 10));
				Assert.Equal(203, Assert.Single(holder.GetAchievementDataList(Category.TOTAL)).id);
				Assert.Equal(items + 1, GameManager.Instance.itemHolder.Get(1002).amount);
				Assert.Equal(player.mana, Wire.Long(servers.State.Section("player")["mana"]));

				// the server refuses a mission not finished and one already received, and gives nothing
				foreach (int[] refused in new[] { new[] { 203, StateConst.STATE_ACHIEVEMENT_LESS_TARGET_VALUE }, new[] { 201, StateConst.STATE_ACHIEVEMENT_ALREADY_GET_REWARD } })
				{
					holder.GetRewardFromServer(refused[0]);
					Assert.True(StartPathTests.Until(() => !holder.waiting, 10));
					Assert.Equal(refused[1], holder.state);
				}
				Assert.Equal(mana + 5000, Wire.Long(servers.State.Section("player")["mana"]));
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
