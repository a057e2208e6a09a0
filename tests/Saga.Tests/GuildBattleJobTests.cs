using System;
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
	/// map and its players, a rival's cell opens the battle's party, and its entry locks the cell.
	/// </summary>
	public class GuildBattleJobTests : IClassFixture<World>
	{
		[Fact]
		public void OpenBattleShowsItsTimeTheRivalsMapAndARivalsCellOpensTheParty()
		{
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "saga-guildbattle-" + Guid.NewGuid().ToString("N"));
			PlayerLoop.FixedFrameTime = 1f / 30f;
			using (StandInServers servers = StandInServers.Start(new StandInOptions { AuthPort = 0, Log = null }))
			{
				// the player is in the guild that takes anyone
				Assert.Equal(StateConst.STATE_OK, servers.State.EnrollGuild(30001, false));
				Program.Boot(servers);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Start" && StartPathTests.PagesFrom(servers.HttpUrl) && !StartPathTests.LoadingShown(), 60));
				Program.Call("StartMain", "OnStartButton", new string[0]);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Home" && !StartPathTests.LoadingShown(), 120));
				Assert.NotNull(Program.FindPath("guildBattleBanner/bannerStateOpen"));

				Assert.Equal("ok", Program.Call("HomeMain", "PressGuildBattleButton", new string[0]));
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "GuildBattle" && GuildJobTests.Text("view/guildFlag/guildNameText") != null && !StartPathTests.LoadingShown(), 30));
				GuildBattleMain main = UnityEngine.Object.FindObjectOfType<GuildBattleMain>();
				Assert.Equal(GuildBattleConst.BattleState.Open, main.battleState);
				Assert.InRange((main.battleEndTime - TimeUtil.UtcNow).TotalSeconds, 10800 - 120, 10800);
				Assert.Matches("^(03:00:00|02:5)", GuildJobTests.Text("progressView/remainTimeText"));
				Assert.Equal("Knights of the Vale", GuildJobTests.Text("view/guildFlag/guildNameText"));
				Assert.Equal("20%", GuildJobTests.Text("progressView/completeRateText"));
				Assert.Equal(20003, main.mapData.GetObjectDataFromCellId(2).player.playerId);

				Program.Call("GuildMapCellView#1", "OnCellClick", new string[0]);
				Assert.True(StartPathTests.Until(() => GuildJobTests.Text("battleDetailView/rivalNameText") == "Corvin" && !StartPathTests.LoadingShown(), 10));
				Program.Call("GuildBattleBattleDetailView", "OnClickBattleStart", new string[0]);
				Assert.True(StartPathTests.Until(() => Program.FindPath("view/partyFormation") != null, 10));

				// the entry (8016) with one character spends the points the data names and locks the cell, which the map reads back in battle
				Program.Tap("unlockedGrid/IconChara(Clone)");
				Program.Call("PartyFormation2", "PressStartButton", new string[0]);
				Assert.True(StartPathTests.Until(() => Wire.Int(Wire.Map(servers.State.GuildBattle()["attack_player_info"])["active_block_count"]) == 3 - 1
					&& UnityEngine.Object.FindObjectOfType<GuildBattleBattleController>() is GuildBattleBattleController battle && !battle.waiting, 30));
				Program.Execute("load Home", TextWriter.Null);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Home" && !StartPathTests.LoadingShown(), 60));
				Program.Call("HomeMain", "PressGuildBattleButton", new string[0]);
				Assert.True(StartPathTests.Until(() => UnityEngine.Object.FindObjectOfType<GuildBattleMain>()?.mapData != null, 30));
				GuildBattleMapCellData cell = UnityEngine.Object.FindObjectOfType<GuildBattleMain>().mapData.GetCellData(2);
				Assert.Equal(GuildBattleConst.CellState.InBattle, cell.state.state);
				Assert.Equal(servers.State.PlayerId, cell.state.lockPlayer.playerId);
				Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
