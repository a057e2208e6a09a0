using System;
using System.Collections.Generic;
using System.IO;
using StandIn.Server;
using UnityEngine;
using Xunit;
using Program = SagaPlayer.Program;

namespace Saga.Tests
{
	/// <summary>
	/// The guild battle reached from the home screen by a player of a guild against the stand-in
	/// servers: the home banner and the screen show the open battle and its time left, the rival's
	/// map and its players, a rival's cell opens the battle's party; its entry spends the points,
	/// the battle is won and the map reads the cell back defeated; with no points left an attack is refused.
	/// </summary>
	public class GuildBattleJobTests : IClassFixture<World>
	{
		/// <summary>A player of the guild that takes anyone boots against the servers and opens the guild battle's map.</summary>
		internal static void ToMap(StandInServers servers)
		{
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "saga-guildbattle-" + Guid.NewGuid().ToString("N"));
			PlayerLoop.FixedFrameTime = 1f / 30f;
			// the player is in the guild that takes anyone
			Assert.Equal(StateConst.STATE_OK, servers.State.EnrollGuild(30001, false));
			Program.Boot(servers);
			Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Start" && StartPathTests.PagesFrom(servers.HttpUrl) && !StartPathTests.LoadingShown(), 60));
			Program.Call("StartMain", "OnStartButton", new string[0]);
			Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Home" && !StartPathTests.LoadingShown(), 120));
			Assert.NotNull(Program.FindPath("guildBattleBanner/bannerStateOpen"));

			Assert.Equal("ok", Program.Call("HomeMain", "PressGuildBattleButton", new string[0]));
			Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "GuildBattle" && GuildJobTests.Text("view/guildFlag/guildNameText") != null && !StartPathTests.LoadingShown(), 30));
		}

		/// <summary>The rival player's cell 2: its detail, then its attack's party.</summary>
		internal static void ToParty()
		{
			Program.Call("GuildMapCellView#1", "OnCellClick", new string[0]);
			Assert.True(StartPathTests.Until(() => GuildJobTests.Text("battleDetailView/rivalNameText") == "Corvin" && !StartPathTests.LoadingShown(), 10));
			Program.Call("GuildBattleBattleDetailView", "OnClickBattleStart", new string[0]);
			Assert.True(StartPathTests.Until(() => Program.FindPath("view/partyFormation") != null, 10));
		}

		[Fact]
		public void OpenBattleShowsItsTimeTheRivalsMapAndAWonBattleDefeatsTheCell()
		{
			using (StandInServers servers = StandInServers.Start(new StandInOptions { AuthPort = 0, Log = null }))
			{
				ToMap(servers);
				GuildBattleMain main = UnityEngine.Object.FindObjectOfType<GuildBattleMain>();
				Assert.Equal(GuildBattleConst.BattleState.Open, main.battleState);
				Assert.InRange((main.battleEndTime - TimeUtil.UtcNow).TotalSeconds, 10800 - 120, 10800);
				Assert.Matches("^(03:00:00|02:5)", GuildJobTests.Text("progressView/remainTimeText"));
				Assert.Equal("Knights of the Vale", GuildJobTests.Text("view/guildFlag/guildNameText"));
				Assert.Equal("20%", GuildJobTests.Text("progressView/completeRateText"));
				Assert.Equal(20003, main.mapData.GetObjectDataFromCellId(2).player.playerId);
				// the rival player's face on cell 2 shows at the map's first display, not tinted clear
				Assert.Equal(Color.white, UnityEngine.Object.FindObjectsOfType<GuildMapCellView>()[1].transform.Find("avatarRect/AvatarIcon(Clone)/faceImage").GetComponent<UnityEngine.UI.Image>().color);

				ToParty();

				Func<long> held = () => Wire.Long(Wire.Get(Wire.Map(Wire.Get(servers.State.Section("items"), "1001")), "amount"));
				long before = held();
				// the entry (8016) with three characters spends the points the data names and locks the cell; the battle, on auto, is won (8017)
				foreach (string n in new[] { "0", "1", "2" }) Program.Tap("unlockedGrid/IconChara(Clone)#" + n);
				Program.Call("PartyFormation2", "PressStartButton", new string[0]);
				Assert.True(StartPathTests.Until(() => Wire.Int(Wire.Map(servers.State.GuildBattle()["attack_player_info"])["active_block_count"]) == 1 - 1
					&& UnityEngine.Object.FindObjectOfType<GuildBattleBattleController>() is GuildBattleBattleController battle && !battle.waiting && battle.uiView.notify != null, 30));
				Assert.Equal("ok", Program.Call("BattleUIView", "OnAutoButton", new string[0]));
				Assert.True(StartPathTests.Until(() => Program.FindPath("ResultView/Win/ButtnNext") != null, 300));
				Program.Call("BattleUIView", "OnNextButton", new string[0]);
				// back on the map the cell reads back defeated, the completion grown, the points spent, the reward held
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "GuildBattle" && GuildJobTests.Text("progressView/completeRateText") == "40%" && !StartPathTests.LoadingShown(), 60));
				Assert.Equal(GuildBattleConst.CellState.Defeat, UnityEngine.Object.FindObjectOfType<GuildBattleMain>().mapData.GetCellData(2).state.state);
				Assert.Equal("0/5", GuildJobTests.Text("userInfoView/actionPointText"));
				Assert.Equal(before + 2, held());
				// with no points left the next rival's attack is refused on the map
				Program.Call("GuildMapCellView#3", "OnCellClick", new string[0]);
				Assert.True(StartPathTests.Until(() => GuildJobTests.Text("battleDetailView/rivalNameText") == "Dalia" && !StartPathTests.LoadingShown(), 10));
				Program.Call("GuildBattleBattleDetailView", "OnClickBattleStart", new string[0]);
				Assert.Equal("message_not_enough_action_point", GuildJobTests.Text("GuildBattleHowToGet(Clone)/Message"));
				Program.Execute("quit", TextWriter.Null);
			}
		}
	}

	public class GuildBattleRefusalTests : IClassFixture<World>
	{
		/// <summary>The server refuses an entry when the points were spent meanwhile (8027); the client says so and goes back to the map.</summary>
		[Fact]
		public void EntryWithThePointsSpentIsRefused()
		{
			using (StandInServers servers = StandInServers.Start(new StandInOptions { AuthPort = 0, Log = null }))
			{
				GuildBattleJobTests.ToMap(servers);
				GuildBattleJobTests.ToParty();
				Dictionary<string, object> update;
				// the player's last point is spent on cell 4 elsewhere while the party is open
				Assert.Equal(StateConst.STATE_OK, servers.State.EnterGuildBattleCell(4, new List<int>(), out update));
				Program.Tap("unlockedGrid/IconChara(Clone)");
				Program.Call("PartyFormation2", "PressStartButton", new string[0]);
				Assert.True(StartPathTests.Until(() => StartPathTests.Scene().Contains("\"error_connection\""), 30));
				Program.Tap("Buttons/Button");
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "GuildBattle" && GuildJobTests.Text("userInfoView/actionPointText") == "0/5" && !StartPathTests.LoadingShown(), 60));
				Assert.Equal(GuildBattleConst.CellState.EnableBattle, UnityEngine.Object.FindObjectOfType<GuildBattleMain>().mapData.GetCellData(2).state.state);
				Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
