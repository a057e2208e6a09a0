using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn.Server;
using UnityEngine;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The tower of home.json's tower event, reached by its scene link against the stand-in servers: its floors in the
	/// server's order with their treasures, a floor not yet open refused, the open floor's enemy, its battle won
	/// and the map back from it moved to the floor read back cleared.
	/// </summary>
	public class TowerJobTests : IClassFixture<World>
	{
		[Fact]
		public void FloorsShowInOrderWithTreasuresAndOnlyTheOpenFloorShowsItsEnemy()
		{
			using (StandInServers servers = StartPathTests.Home("tower"))
			{
				SagaPlayer.Program.Call("SceneManager", "LoadSceneByScheme", new[] { "scene/?to=tower&event_id=101&tower_id=15001" });
				List<object> floors = Wire.List(servers.State.GetTower(101)["floors"]);
				Assert.True(StartPathTests.Until(() => UnityEngine.Object.FindObjectsOfType<FloorIcon>().Length == floors.Count, 30), StartPathTests.Scene());

				string scene = StartPathTests.Scene();
				string[] numbers = floors.Select(Wire.Map).Where(f => f.ContainsKey("battle_floor_no")).Select(f => f["battle_floor_no"] + "\"").ToArray();
				Assert.Equal(numbers, scene.Split('\n').Select(l => l.Trim()).Where(l => l.Contains("/floorText")).Select(l => l.Substring(l.IndexOf('"') + 1)).ToArray());
				Assert.Equal(floors.Count(f => Wire.Map(f).ContainsKey("appeal_reward")), scene.Split('\n').Count(l => l.Trim().EndsWith("/balloon/DropItem/IconEmitter/ItemIcon(Clone)")));

				// the last floor (a large door, its number on floorTextLarge) is not open: its tap asks nothing; the open one's shows its enemy
				int open = PlayerState.OpenFloorIndex(servers.State.GetTower(101));
				SagaPlayer.Program.Execute("tap floorIconPrefab(Clone)/button#" + (floors.Count - 1), TextWriter.Null);
				SagaPlayer.Program.Execute("frames 30", TextWriter.Null);
				Assert.DoesNotContain("floorDetail/enemyNameText", StartPathTests.Scene());
				SagaPlayer.Program.Execute("tap floorIconPrefab(Clone)/button#" + open, TextWriter.Null);
				string name = Wire.Str(Wire.Map(Wire.Map(floors[open])["rival"])["name"]);
				Assert.True(StartPathTests.Until(() => StartPathTests.Scene().Contains("floorDetail/enemyNameText \"" + name + "\""), 10), StartPathTests.Scene());

				// its battle, won by three members, clears it: back on the map, the tower read back (6001) moves its icons, one more door cleared
				foreach (string line in new[] { "call FloorDetailUIView OnClickQuestStart", "frames 400", "tap unlockedGrid/IconChara(Clone)#0", "tap unlockedGrid/IconChara(Clone)#1", "tap unlockedGrid/IconChara(Clone)#2", "call PartyFormation2 PressStartButton" })
					SagaPlayer.Program.Execute(line, TextWriter.Null);
				Assert.True(StartPathTests.Until(() => PlayerState.OpenFloorIndex(servers.State.GetTower(101)) == open + 1 && SagaPlayer.Program.FindPath("ResultView/Win/ButtnNext") != null, 120));
				SagaPlayer.Program.Call("BattleUIView", "OnNextButton", new string[0]);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Tower" && StartPathTests.Scene().Split('\n').Count(l => l.Trim().EndsWith("floorIconPrefab(Clone)/clearIcon")) == open + 1, 60), StartPathTests.Scene());
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
