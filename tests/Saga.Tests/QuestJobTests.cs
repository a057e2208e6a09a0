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
	/// The quests (issues 29, 30) reached from home against the stand-in servers: the map's closed quest
	/// takes no tap, the current one's detail comes from the server's quest, and its start spends the
	/// stamina and brings the battle of the quest's waves.
	/// </summary>
	public class QuestJobTests : IClassFixture<World>
	{
		[Fact]
		public void CurrentQuestStartsItsBattleOfTheServersWavesAndSpendsItsStamina()
		{
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "saga-questjob-" + Guid.NewGuid().ToString("N"));
			PlayerLoop.FixedFrameTime = 1f / 30f;
			using (StandInServers servers = StandInServers.Start(new StandInOptions { AuthPort = 0, Log = null }))
			{
				var quest = (Dictionary<string, object>)servers.State.Section("quests")["10103"];
				long stamina = Wire.Long(servers.State.Section("player")["stamina"]);
				SagaPlayer.Program.Boot(servers);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Start" && StartPathTests.PagesFrom(servers.HttpUrl) && !StartPathTests.LoadingShown(), 60));
				SagaPlayer.Program.Call("StartMain", "OnStartButton", new string[0]);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Home" && GameManager.Instance.IsInitializedGameData, 120));
				SagaPlayer.Program.Call("HomeMain", "PressQuestButton", new string[0]);
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("Buttons/Button") != null, 10));
				SagaPlayer.Program.Tap("Buttons/Button");
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("baseMapIcon(10103)") != null, 60));

				// a cleared quest of stars, not large: the map's rule keeps it closed
				Assert.StartsWith("nothing takes a tap", SagaPlayer.Program.Tap("baseMapIcon(10101)"));
				SagaPlayer.Program.Tap("baseMapIcon(10103)");
				Assert.True(StartPathTests.Until(() => StartPathTests.Scene().Contains("questDetail/titleText \"title_10103\""), 20));
				Assert.Contains("questDetail/staminaText \"" + quest["spend_stamina"] + "\"", StartPathTests.Scene());

				SagaPlayer.Program.Call("QuestMapMain/questMap/questDetail", "QuestStart", new string[0]);
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.Call("PartyFormation2", "PressStartButton", new string[0]) == "ok", 20));
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "QuestBattle", 20));
				QuestBattleScene scene = UnityEngine.Object.FindObjectOfType<QuestBattleScene>();
				Assert.True(StartPathTests.Until(() => scene.controller.model != null && scene.controller.model.partyManager.enemyStackParty.Count == 2, 30));
				Assert.Equal(stamina - Wire.Long(quest["spend_stamina"]), Wire.Long(servers.State.Section("player")["stamina"]));
				List<object> waves = Wire.List(quest["waves"]);
				for (int wave = 1; wave <= waves.Count; wave++)
				{
					Assert.Equal(Wire.List(waves[wave - 1]).Select(e => Wire.Int(((Dictionary<string, object>)e)["character_id"])).OrderBy(i => i),
						scene.controller.model.partyManager.enemyStackParty[wave].Select(a => ((CharacterBaseModel)a.model).info.characterId).OrderBy(i => i));
				}
				Assert.IsType<QuestBattleController>(scene.controller);
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
