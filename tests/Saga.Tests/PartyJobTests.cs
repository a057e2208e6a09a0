using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn.Server;
using UnityEngine;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The quest party formation against the stand-in servers, opened by the quest detail's start: it lists the held
	/// characters and the saved party, a member taken out and the second slot are saved (401) and read back from the
	/// server (402), and an empty party is refused.
	/// </summary>
	public class PartyJobTests : IClassFixture<World>
	{
		[Fact]
		public void FormationListsTheHeldCharactersSavesAChangedPartyReadsItBackAndRefusesAnEmptyOne()
		{
			using (StandInServers servers = StartPathTests.Home("party"))
			{
				SagaPlayer.Program.Call("HomeMain", "PressQuestButton", new string[0]);
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("Buttons/Button") != null, 10));
				SagaPlayer.Program.Execute("tap Buttons/Button", TextWriter.Null);
				PartyFormation2 formation = OpenedOnTheMap();
				Assert.True(StartPathTests.Until(() => formation.gameObject.activeInHierarchy, 20));
				Assert.Equal(new[] { 101001, 102001, 103001 }, formation.CharacterList.Select(c => c.characterId).OrderBy(i => i));
				Assert.Equal(new[] { 101001, 102001, 103001 }, Members());

				// the last member taken out, the second slot picked in the preset popup, and the party saved
				SagaPlayer.Program.Tap("partyUnitArea/IconChara(Clone)");
				SagaPlayer.Program.Call("PartyFormation2", "PressChangePresetButton", new string[0]);
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.Call("EquipmentPresetsPanelUIView#1", "OnClick", new string[0]) == "ok", 10));
				Assert.Equal("ok", SagaPlayer.Program.Call("PartyFormation2", "PressStartButton", new string[0]));
				Assert.True(StartPathTests.Until(() => !servers.State.GetParty(1).ContainsKey("character_id_3"), 10));
				Assert.Equal(102001L, servers.State.GetParty(1)["character_id_2"]);
				Assert.Equal(2L, servers.State.GetParty(1)["slot"]);

				// the start goes on to the battle; back on the map, the formation reads the party from the server
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "QuestBattle", 20));
				GameManager.Instance.partyHolder.ClearParty(1);
				SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_MAP);
				formation = OpenedOnTheMap();
				Assert.True(StartPathTests.Until(() => formation.gameObject.activeInHierarchy && Members().Count == 2, 20));
				Assert.Equal(new[] { 101001, 102001 }, Members());
				Assert.Contains("changePresetButtonText \"2\"", StartPathTests.Scene());

				// an empty party is not saved
				SagaPlayer.Program.Execute("tap partyUnitArea/IconChara(Clone)", TextWriter.Null);
				SagaPlayer.Program.Execute("frames 1", TextWriter.Null);
				SagaPlayer.Program.Execute("tap partyUnitArea/IconChara(Clone)", TextWriter.Null);
				SagaPlayer.Program.Execute("frames 1", TextWriter.Null);
				Assert.Empty(Members());
				SagaPlayer.Program.Call("PartyFormation2", "PressStartButton", new string[0]);
				Assert.True(StartPathTests.Until(() => StartPathTests.Scene().Contains("\"must_select_character\""), 10));
				Assert.Equal(102001L, servers.State.GetParty(1)["character_id_2"]);
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}

		/// <summary>The quest map's formation, opened by the current quest's detail and its start button.</summary>
		static PartyFormation2 OpenedOnTheMap()
		{
			Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("baseMapIcon(10103)") != null, 60));
			SagaPlayer.Program.Tap("baseMapIcon(10103)");
			Assert.True(StartPathTests.Until(() => StartPathTests.Scene().Contains("titleText \"title_10103\""), 20));
			Assert.Equal("ok", SagaPlayer.Program.Call("QuestMapMain/questMap/questDetail", "QuestStart", new string[0]));
			return (PartyFormation2)typeof(QuestMapMain).GetField("partyFormation", BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(UnityEngine.Object.FindObjectOfType<QuestMapMain>());
		}

		/// <summary>The party strip's members, in order.</summary>
		static List<int> Members()
		{
			return UnityEngine.Object.FindObjectsOfType<CharacterIcon>().Where(i => i.transform.parent.name == "partyUnitArea" && i.gameObject.activeInHierarchy)
				.Select(i => i.character.characterId).ToList();
		}
	}
}
