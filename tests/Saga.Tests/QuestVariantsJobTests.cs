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
	/// The quest map's variants against the stand-in servers, as the player reaches them: the map's star
	/// chest received into the items, the character quests and the locked quests with the keys held (the
	/// server's data), a character's locked difficulties, and a difficulty whose key is not held refused
	/// by the game with its offer of the character quests, and a held key spent by a locked quest's start.
	/// </summary>
	public class QuestVariantsJobTests : IClassFixture<World>
	{
		[Fact]
		public void TheMapsChestTheCharacterAndLockedQuestListsAndAMissingKey()
		{
			using (StandInServers servers = StartPathTests.Home("questvariants"))
			{
				Program.Call("HomeMain", "PressQuestButton", new string[0]);
				Until(() => ActiveScene() == "QuestMap" || Program.FindPath("Buttons/Button") != null, 30);
				Program.Tap("Buttons/Button");
				QuestMapMain main = null;
				// (the map's character model, which the quests job loads, leaves the loading shown here)
				Assert.True(Until(() => (main = UnityEngine.Object.FindObjectOfType<QuestMapMain>()) != null && Program.FindPath("starTreasure/textStarNum")?.GetComponent<UnityEngine.UI.Text>().text == "4/9", 60));

				// the chest of 4 stars (the chapter's quests hold 3 + 1) gives two of item 1001
				long held = GameManager.Instance.itemHolder.Get(1001).amount;
				Program.Tap("starTreasure/treasures/button");
				Assert.True(Until(() => GameManager.Instance.itemHolder.Get(1001).amount == held + 2, 10));
				Assert.Equal(held + 2, servers.State.ItemAmount(1001));

				Program.Call("QuestMapMain", "PressCharacterQuestButton", new string[0]);
				Assert.True(Until(() => main.state == QuestMapMain.STATE.CHARACTER_QUEST_LIST, 30));
				Assert.Equal(servers.State.Section("character_quests").Keys.Select(int.Parse).OrderBy(_id => _id), GameManager.Instance.questMapHolder.CharacterQuests.Select(_q => _q.characterId).OrderBy(_id => _id));
				// 101001's map (3 stars, its chests at 2 and 3): 2101012 won (2504, 604) passes the last goal, the star gauge not empty
				Program.Call("CharacterQuestListPanelUIView#1", "OnTap", new string[0]);
				Assert.True(Until(() => Program.FindPath("characterQuestMap/map/baseMapIcon(2101012)") != null && Program.FindPath("starTreasure/textStarNum")?.GetComponent<UnityEngine.UI.Text>().text == "3/6", 30));
				Program.Tap("baseMapIcon(2101012)");
				Assert.True(Until(() => Program.FindPath("questDetail/titleText")?.GetComponent<UnityEngine.UI.Text>().text == "title_2101012", 30));
				Program.Call("QuestMapMain/questMap/questDetail", "QuestStart", new string[0]);
				Assert.True(Until(() => Program.Call("PartyFormation2", "PressStartButton", new string[0]) == "ok", 30));
				Assert.True(Until(() => ActiveScene() == "QuestBattle" && Program.Call("BattleUIView", "OnAutoButton", new string[0]) == "ok", 60));
				Assert.True(Until(() => Program.FindPath("ResultView/Win/ButtnNext") != null, 120));
				Program.Call("BattleUIView", "OnNextButton", new string[0]);
				Assert.True(Until(() => (main = UnityEngine.Object.FindObjectOfType<QuestMapMain>()) != null && Program.FindPath("starTreasure/textStarNum")?.GetComponent<UnityEngine.UI.Text>().text == "6/6", 60));
				Assert.True(Program.FindPath("starTreasure/trnTreasureGauge").GetComponent<RectTransform>().sizeDelta.x > 0f, "the star gauge shows empty with every goal passed (6/6)");

				Program.Call("QuestMapMain", "PressLockedQuestButton", new string[0]);
				Assert.True(Until(() => main.state == QuestMapMain.STATE.LOCKED_QUEST_LIST, 30));
				var rows = GameManager.Instance.questMapHolder.CharacterQuests;
				Assert.Equal(new[] { 101001, 103001 }, rows.Select(_q => _q.characterId).OrderBy(_id => _id));
				Assert.All(rows, _q => Assert.Equal(2, _q.lockedQuestData.normalKeyAmount));

				// 101001's second difficulty takes a gold key, which the player lacks (and no super key)
				Program.Call("CharacterQuestListPanelUIView#2", "OnTap", new string[0]);
				Assert.True(Until(() => main.state == QuestMapMain.STATE.LOCKED_QUEST_DIFFICULTY, 30));
				Assert.Equal(new[] { 1, 2 }, GameManager.Instance.questMapHolder.LockedQuestData.questList.Select(_q => _q.Difficulty));
				Program.Call("LockedQuestDifficultyPanel#1", "OnTap", new string[0]);
				Assert.True(Until(() => main.state == QuestMapMain.STATE.LOCKED_QUEST_DETAIL, 30));
				Program.Call("QuestMapMain/questMap/questDetail", "QuestStart", new string[0]);
				Assert.True(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(_t => _t.text == "locked_quest_goto_character_quest"));
				Assert.Equal(2, servers.State.ItemAmount(621001));

				// the first difficulty's silver key is held: its start through the party spends one (10004)
				Program.Call("LockedQuestDifficultyPanel#0", "OnTap", new string[0]);
				Assert.True(Until(() => Program.FindPath("questDetail/titleText")?.GetComponent<UnityEngine.UI.Text>().text == "name_101001 event_star", 30));
				Program.Call("QuestMapMain/questMap/questDetail", "QuestStart", new string[0]);
				Assert.True(Until(() => Program.FindPath("partyFormation/StartButton") != null, 30));
				Program.Call("PartyFormation2", "PressStartButton", new string[0]);
				Assert.True(Until(() => ActiveScene() == "QuestBattle" && servers.State.ItemAmount(621001) == 1, 60));
				Program.Execute("quit", TextWriter.Null);
			}
		}
	}

	/// <summary>
	/// A scenario event's map from its banner, its current quest played through the party to its end (6103, 6104),
	/// and its chapter list in order with the completed ones marked, the quest's chapter now among them.
	/// </summary>
	public class ScenarioQuestJobTests : IClassFixture<World>
	{
		[Fact]
		public void TheScenarioEventsQuestToItsEndAndItsChapterList()
		{
			using (StandInServers servers = StartPathTests.Home("scenario"))
			{
				Program.Call("HomeMain", "PressConnectBattleButton", new string[0]);
				Assert.True(Until(() => Program.FindPath("eventScrollContent/3") != null, 60));
				Program.Tap("eventScrollContent/3");
				// event 301's map opens on its first chapter not cleared, with its quest
				Assert.True(Until(() => Program.FindPath("ScenarioQuestMap/chapterName")?.GetComponent<UnityEngine.UI.Text>().text == "chapter_60011_1_2" && Program.FindPath("ScenarioQuestMap/map/baseMapIcon(4301021)") != null, 60));
				Program.Tap("baseMapIcon(4301021)");
				Assert.True(Until(() => Program.FindPath("QuestMapMain/ScenarioQuestDetail") != null, 30));
				Program.Call("QuestMapMain/ScenarioQuestDetail", "QuestStart", new string[0]);
				Assert.True(Until(() => Program.FindPath("unlockedGrid/IconChara(Clone)") != null, 30));
				Enumerable.Range(0, 3).ToList().ForEach(_i => Program.Tap("unlockedGrid/IconChara(Clone)#" + _i));
				Program.Call("PartyFormation2", "PressStartButton", new string[0]);
				Assert.True(Until(() => Program.Call("BattleUIView", "OnAutoButton", new string[0]) == "ok", 60));
				// its end (6104) reads the chapter back cleared
				Assert.True(Until(() => Program.FindPath("ResultView/Win/ButtnNext") != null && Wire.Get(Wire.Map(Wire.List(Wire.Get(Wire.Map(servers.State.Section("scenario_quests")["301"]), "maps"))[1]), "is_clear") is true, 120));
				Program.Call("BattleUIView", "OnNextButton", new string[0]);
				Assert.True(Until(() => Program.FindPath("ScenarioQuestMap/map/baseMapIcon(4301021)/imageStars") != null, 120));
				Program.Call("ScenarioQuestMapUIView", "OnChapterList", new string[0]);
				Assert.True(Until(() => Program.FindPath("ScenarioChapterListPopup(Clone)/content/elementTemplate(Clone)") != null, 30));
				Transform content = Program.FindPath("ScenarioChapterListPopup(Clone)/content").transform;
				var rows = Enumerable.Range(0, content.childCount).Select(_i => content.GetChild(_i)).Where(_r => _r.gameObject.activeSelf).ToList();
				Assert.Equal(new[] { "chapter_60011_1_1", "chapter_60011_1_2" }, rows.Select(_r => _r.Find("Text").GetComponent<UnityEngine.UI.Text>().text));
				Assert.Equal(new[] { true, true }, rows.Select(_r => _r.Find("Complete").gameObject.activeSelf));
				Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
