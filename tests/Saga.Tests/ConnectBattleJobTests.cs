using System;
using System.IO;
using System.Linq;
using StandIn.Server;
using UnityEngine;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The connect battle rooms against the stand-in servers: the badge's first match has an unusable address
	/// ("invalid_connectbattle", then home); the next reserves a seat in the open room, the party's start
	/// fixes it and the battle scene seats the room's members from data/connectbattle.json, makes their characters and the
	/// event's enemies and, started from the standby, plays to the server's end of the battle, whose result's home goes home; a new entry from the
	/// event's party gets a room of its own, and the history lists the rooms.
	/// </summary>
	public class ConnectBattleJobTests : IClassFixture<World>
	{
		[Fact]
		public void UnusableAddressGoesHomeAndMatchingReservesFixesAndSeatsTheRoom()
		{
			using (StandInServers servers = StartPathTests.Home("connectbattle"))
			{
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("connectBadge") != null, 120));
				SagaPlayer.Program.Execute("tap connectBadge", TextWriter.Null);
				Assert.True(StartPathTests.Until(() => StartPathTests.Scene().Contains("\"invalid_connectbattle\""), 20));
				SagaPlayer.Program.Execute("tap Buttons/Button", TextWriter.Null);

				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Home" && SagaPlayer.Program.FindPath("connectBadge") != null, 120));
				SagaPlayer.Program.Execute("tap connectBadge", TextWriter.Null);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Party" && UnityEngine.Object.FindObjectOfType<PartyFormation2>()?.IsInitialized == true, 60));
				SagaPlayer.Program.Call("PartyFormation2", "PressStartButton", new string[0]);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "ConnectBattle" && UnityEngine.Object.FindObjectOfType<ConnectBattleMain>()?.model?.PlayerCount == 3, 60));

				var seated = UnityEngine.Object.FindObjectOfType<ConnectBattleMain>().model.Players.Select(p => p.Name).ToList();
				var room = (System.Collections.Generic.Dictionary<string, object>)servers.State.Section("connect_battle_rooms")["7002"];
				Assert.Equal(Wire.List(room["members"]).Select(m => Wire.Str(Wire.Map(m)["name"])).OrderBy(n => n), seated.OrderBy(n => n));
				Assert.Equal(true, Wire.Map(Wire.List(room["members"]).Last())["fixed"]);
				Assert.Equal(7002, Wire.Int(servers.State.Section("connect_battle_joining_room")["room_id"]));
				// The fighters made from the join answer play to the server's end of it (the boss or the party defeated), which the result view shows.
				Assert.Equal(5, UnityEngine.Object.FindObjectOfType<ConnectBattleMain>().model.Players.Sum(p => p.ActorCount));
				Assert.True(StartPathTests.Until(() => UnityEngine.Object.FindObjectOfType<ConnectBattleMain>().model.BattleTime > 0, 30));
				SagaPlayer.Program.Call("ConnectBattleUIView", "OnBattleStartButton", new string[0]);
				Assert.True(StartPathTests.Until(() => Wire.Int(Wire.Get(Wire.Map(servers.State.Section("connect_battle_rooms")["7002"]), "state_party")) != 0, 120));
				int end = Wire.Int(Wire.Get(Wire.Map(servers.State.Section("connect_battle_rooms")["7002"]), "state_party"));
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath(end == PlayerState.CONNECT_BATTLE_WON ? "resultView/Win/Victory" : "resultView/Failed/Failed") != null, 30));

				// The result's home goes home; a new entry from the event's party: the game server makes its room (the player alone) and the scene joins it; the history lists both rooms.
				SagaPlayer.Program.Call("ConnectBattleUIView", "OnHomeButton", new string[0]);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Home" && !StartPathTests.LoadingShown(), 60));
				SagaPlayer.Program.Call("HomeMain", "PressConnectBattleButton", new string[0]);
				Assert.True(StartPathTests.Until(() => GameObject.Find("eventScrollContent")?.transform.childCount > 1 && !StartPathTests.LoadingShown(), 30));
				SagaPlayer.Program.Execute("tap eventScrollContent/1", TextWriter.Null);
				Assert.True(StartPathTests.Until(() => UnityEngine.Object.FindObjectsOfType<EventDifficultyUIView>().Length > 0, 10));
				SagaPlayer.Program.Call("difficultyScrollContent/0", "PressEventDetailButton", new string[0]);
				Assert.True(StartPathTests.Until(() => GameObject.Find("textDetailStamina") != null && !StartPathTests.LoadingShown(), 10));
				SagaPlayer.Program.Call("EventMain", "PressPartySelectButton", new string[0]);
				Assert.True(StartPathTests.Until(() => UnityEngine.Object.FindObjectOfType<PartyFormation2>()?.IsInitialized == true && SagaPlayer.Program.FindPath("formationView/unlockedGrid/IconChara(Clone)") != null, 30));
				SagaPlayer.Program.Execute("tap formationView/unlockedGrid/IconChara(Clone)", TextWriter.Null);
				SagaPlayer.Program.Call("PartyFormation2", "PressStartButton", new string[0]);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "ConnectBattle" && UnityEngine.Object.FindObjectOfType<ConnectBattleMain>()?.model?.PlayerCount == 1, 60));
				int created = Wire.Int(servers.State.Section("connect_battle_joining_room")["room_id"]);
				Assert.Equal(new[] { "Stand-in Player" }, Wire.List(Wire.Map(servers.State.Section("connect_battle_rooms")[created.ToString()])["members"]).Select(m => Wire.Str(Wire.Map(m)["name"])));
				SagaPlayer.Program.Execute("load Event", TextWriter.Null);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Event" && !StartPathTests.LoadingShown(), 30));
				SagaPlayer.Program.Call("EventMain", "PressConnectHistoryButton", new string[0]);
				var creators = servers.State.ConnectBattleHistory().Select(h => Wire.Str(Wire.Map(h)["creator_name"])).ToList();
				Assert.Equal(new[] { "Stand-in Player", "Aldo" }, creators);
				Assert.True(StartPathTests.Until(() => UnityEngine.Object.FindObjectsOfType<ConnectBattleHistoryUIView>().Select(v => v.transform.Find("textPlayerName").GetComponent<UnityEngine.UI.Text>().text).Where(t => t != "").OrderBy(t => t).SequenceEqual(creators.OrderBy(t => t)), 10));
				Assert.Contains(UnityEngine.Object.FindObjectsOfType<ConnectBattleHistoryUIView>(), v => v.transform.Find("textPlayerName").GetComponent<UnityEngine.UI.Text>().text == "Aldo" && v.transform.Find(end == PlayerState.CONNECT_BATTLE_WON ? "victoryIcon" : "defeatIcon").gameObject.activeSelf);
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
