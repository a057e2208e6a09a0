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
	/// The quests reached from home against the stand-in servers: the map's closed quest
	/// takes no tap, the current one's detail comes from the server's quest, and its start spends the
	/// stamina and brings the battle of the quest's waves; auto plays it to the end (604), after which the
	/// map reads back the quest cleared and the next one open. A weak party's loss leaves it uncleared.
	/// </summary>
	public class QuestJobTests : IClassFixture<World>
	{
		[Fact]
		public void CurrentQuestStartsItsBattleOfTheServersWavesAndSpendsItsStamina()
		{
			using (StandInServers servers = StartPathTests.Home("questjob"))
			{
				var quest = (Dictionary<string, object>)servers.State.Section("quests")["10103"];
				long stamina = Wire.Long(servers.State.Section("player")["stamina"]);
				ToDetail();
				// a cleared quest of stars, not large: the map's rule keeps it closed
				Assert.StartsWith("nothing takes a tap", SagaPlayer.Program.Tap("baseMapIcon(10101)"));
				Assert.Contains("questDetail/staminaText \"" + quest["spend_stamina"] + "\"", StartPathTests.Scene());

				QuestBattleScene scene = Start();
				Assert.Equal(stamina - Wire.Long(quest["spend_stamina"]), Wire.Long(servers.State.Section("player")["stamina"]));
				List<object> waves = Wire.List(quest["waves"]);
				for (int wave = 1; wave <= waves.Count; wave++)
				{
					Assert.Equal(Wire.List(waves[wave - 1]).Select(e => Wire.Int(((Dictionary<string, object>)e)["character_id"])).OrderBy(i => i),
						scene.controller.model.partyManager.enemyStackParty[wave].Select(a => ((CharacterBaseModel)a.model).info.characterId).OrderBy(i => i));
				}
				Assert.IsType<QuestBattleController>(scene.controller);

				Assert.True(StartPathTests.Until(() => scene.controller.model.autoPlay || SagaPlayer.Program.Call("BattleUIView", "OnAutoButton", new string[0]) == null, 30));
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("ResultView/Win/ButtnNext") != null, 300));
				Assert.Equal(Wire.Long(quest["exp_player"]), Wire.Long(servers.State.Section("player")["exp"]));
				SagaPlayer.Program.Call("BattleUIView", "OnNextButton", new string[0]);
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("baseMapIcon(10104)/imageArrow") != null, 60));
				SagaPlayer.Program.Tap("baseMapIcon(10104)");
				Assert.True(StartPathTests.Until(() => StartPathTests.Scene().Contains("questDetail/titleText \"title_10104\""), 20));
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}

		/// <summary>From home to the current quest's detail.</summary>
		internal static void ToDetail()
		{
			SagaPlayer.Program.Call("HomeMain", "PressQuestButton", new string[0]);
			Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("Buttons/Button") != null, 10));
			SagaPlayer.Program.Tap("Buttons/Button");
			Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("baseMapIcon(10103)") != null, 60));
			SagaPlayer.Program.Tap("baseMapIcon(10103)");
			Assert.True(StartPathTests.Until(() => StartPathTests.Scene().Contains("questDetail/titleText \"title_10103\""), 20));
		}

		/// <summary>The detail's start, the party's members taken off and its start, to the battle's parties made.</summary>
		internal static QuestBattleScene Start(params string[] _taken)
		{
			SagaPlayer.Program.Call("QuestMapMain/questMap/questDetail", "QuestStart", new string[0]);
			Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("partyUnitArea/IconChara(Clone)") != null, 20));
			Array.ForEach(_taken, t => Assert.StartsWith("tapped", SagaPlayer.Program.Tap(t)));
			Assert.True(StartPathTests.Until(() => SagaPlayer.Program.Call("PartyFormation2", "PressStartButton", new string[0]) == "ok", 20));
			Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "QuestBattle", 20));
			QuestBattleScene scene = UnityEngine.Object.FindObjectOfType<QuestBattleScene>();
			Assert.True(StartPathTests.Until(() => scene.controller.model != null && scene.controller.model.partyManager.enemyStackParty.Count == 2, 30));
			return scene;
		}
	}

	/// <summary>A weak party's loss of the current quest (604 with judge FAILED).</summary>
	public class QuestLossTests : IClassFixture<World>
	{
		[Fact]
		public void WeakPartysLossLeavesTheQuestUnclearedAndTheStaminaSpent()
		{
			using (StandInServers servers = StartPathTests.Home("questloss"))
			{
				long stamina = Wire.Long(servers.State.Section("player")["stamina"]);
				QuestJobTests.ToDetail();
				QuestBattleScene scene = QuestJobTests.Start("partyUnitArea/IconChara(Clone)#2", "partyUnitArea/IconChara(Clone)#0");
				Assert.True(StartPathTests.Until(() => scene.controller.model.autoPlay || SagaPlayer.Program.Call("BattleUIView", "OnAutoButton", new string[0]) == null, 30));
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("ResultView/Failed/ButtnNext") != null, 300));
				// the defeated member's result icon is greyed
				Assert.StartsWith("GrayScale", UnityEngine.Object.FindObjectOfType<ResultUnitUIView>().Icon.transform.Find("Icon").GetComponent<UnityEngine.UI.Image>().material.name);
				var info = (Dictionary<string, object>)((Dictionary<string, object>)servers.State.QuestChapter(1)["quest_infos"])["10103"];
				Assert.Equal(new object[] { false, true, 1L }, new[] { info["is_clear"], info["is_current"], info["play_count"] });
				Assert.Equal(stamina - Wire.Long(((Dictionary<string, object>)servers.State.Section("quests")["10103"])["spend_stamina"]), Wire.Long(servers.State.Section("player")["stamina"]));
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
