using System;
using System.Collections.Generic;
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
	/// The arena reached from home and the grand arena against the stand-in servers, as the player drives
	/// them: the server's rivals shown, a rival index out of range sending nothing, a start check opening
	/// the party; the grand arena's start refused in its cool down, which gems then end.
	/// </summary>
	public class ArenaJobTests : IClassFixture<World>
	{
		static bool Shows(string _text)
		{
			return UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(_t => _t.text == _text);
		}

		static bool PartyOpen(int _partyId)
		{
			PartyFormation2 party = UnityEngine.Object.FindObjectOfType<PartyFormation2>();
			return party != null && party.gameObject.activeInHierarchy && party.PartyId == _partyId && !LoadingShown();
		}

		[Fact]
		public void ArenaShowsTheServersRivalsAndOpensThePartyTheGrandArenaRefusesAStartInItsCoolDown()
		{
			using (StandInServers servers = StartPathTests.Home("arena"))
			{

				Program.Call("HomeMain", "PressArenaButton", new string[0]);
				Assert.True(Until(() => ActiveScene() == "Arena" && UnityEngine.Object.FindObjectOfType<ArenaUIView>().IsInitialized && !LoadingShown(), 30));
				Assert.All(Wire.List(servers.State.ArenaInfo("arena")["rivals"]), _rival => Assert.True(Shows(Wire.Str(Wire.Map(_rival)["name"]))));
				Program.Call("ArenaUIView", "PressBattleStart", new[] { "3" });
				Assert.False(LoadingShown());
				Program.Call("ArenaUIView", "PressBattleStart", new[] { "1" });
				Assert.True(Until(() => PartyOpen(5), 30));
				// the battle plays to its end (1804): a win takes the rival's rank, and the cool down starts
				int rivalRank = Wire.Int(Wire.Map(Wire.List(servers.State.ArenaInfo("arena")["rivals"])[1])["ranking"]);
				Program.Call("PartyFormation2", "PressStartButton", new string[0]);
				Assert.True(Until(() => Wire.Int(servers.State.ArenaInfo("arena")["ranking"]) == rivalRank && Wire.Long(servers.State.ArenaInfo("arena")["cool_down_time"]) > 0, 120));
				// back on the arena, the rival shows the rank read back (the player's old one); a start in the cool down is refused
				int ownRank = Wire.Int(Wire.Map(Wire.List(servers.State.ArenaInfo("arena")["rivals"])[1])["ranking"]);
				Assert.True(Until(() => GameManager.GetPlayer().arenaHighestRanking == rivalRank, 30));
				Program.Call("BattleUIView", "OnNextButton", new string[0]);
				Assert.True(Until(() => ActiveScene() == "Arena" && UnityEngine.Object.FindObjectOfType<ArenaUIView>().IsInitialized && !LoadingShown() && Shows(ownRank.ToString()), 60));
				Program.Call("ArenaUIView", "PressBattleStart", new[] { "1" });
				Assert.True(Until(() => Shows("error_connection"), 10));
				Program.Tap("Buttons/Button");

				Program.Execute("load GrandArena", TextWriter.Null);
				Assert.True(Until(() => ActiveScene() == "GrandArena" && UnityEngine.Object.FindObjectOfType<GrandArenaUIView>().IsInitialized && !LoadingShown(), 30));
				Program.Call("GrandArenaUIView", "PressBattleStart", new[] { "0" });
				Assert.True(Until(() => Shows("error_connection"), 10));
				Program.Tap("Buttons/Button");
				int gems = GameManager.GetPlayer().gem;
				Program.Call("GrandArenaUIView", "PressResetCoolDownButton", new string[0]);
				Program.Call("ConfirmUseResourceUIView", "OnOk", new string[0]);
				Assert.True(Until(() => GameManager.GetPlayer().gem == gems - Wire.Int(servers.State.ArenaInfo("grand_arena")["cool_down_reset_price"]), 10));
				Program.Call("GrandArenaUIView", "PressBattleStart", new[] { "0" });
				Assert.True(Until(() => PartyOpen(11), 30));
				// the series: a party for each of its three battles (11-13), each result shown; after the last, more wins swap ranks with the rival, read back on the grand arena
				Dictionary<string, object> before = Wire.Map(Wire.List(servers.State.ArenaInfo("grand_arena")["rivals"])[0]);
				int own = Wire.Int(servers.State.ArenaInfo("grand_arena")["ranking"]);
				for (int n = 0; n < 3; n++)
				{
					Assert.True(Until(() => PartyOpen(11 + n), 30));
					Program.Tap("unlockedGrid/IconChara(Clone)#" + n);
					Program.Call("PartyFormation2", "PressStartButton", new string[0]);
				}
				Assert.True(Until(() => Wire.Long(servers.State.ArenaInfo("grand_arena")["cool_down_time"]) > 0 && UnityEngine.Object.FindObjectOfType<GrandArenaResultUIView>() != null && UnityEngine.Object.FindObjectOfType<GrandArenaResultUIView>().tapScreen.activeSelf, 600));
				Program.Tap("GrandArenaResult(Clone)");
				Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<GrandArenaResultUIView>() == null, 10));
				Program.Call("BattleUIView", "OnNextButton", new string[0]);
				Assert.True(Until(() => ActiveScene() == "Arena" && !LoadingShown(), 60));
				Program.Execute("load GrandArena", TextWriter.Null);
				Assert.True(Until(() => ActiveScene() == "GrandArena" && UnityEngine.Object.FindObjectOfType<GrandArenaUIView>().IsInitialized && !LoadingShown(), 30));
				int rivalAfter = Wire.Int(Wire.Map(Wire.List(servers.State.ArenaInfo("grand_arena")["rivals"]).Find(_r => Wire.Int(Wire.Map(_r)["player_id"]) == Wire.Int(before["player_id"])))["ranking"]);
				int ownAfter = Wire.Int(servers.State.ArenaInfo("grand_arena")["ranking"]);
				Assert.True(ownAfter == own && rivalAfter == Wire.Int(before["ranking"]) || ownAfter == Wire.Int(before["ranking"]) && rivalAfter == own);
				Assert.True(Shows(rivalAfter.ToString()));
				Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
