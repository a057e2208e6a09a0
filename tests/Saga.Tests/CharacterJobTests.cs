using System.IO;
using Saga.Characters;
using StandIn.Server;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The character list reached from the footer menu against the stand-in servers: the held
	/// characters, a level up paid in mana, an evolution paid in soul stones and its effect, and the next one
	/// refused for want of them; an orb set, equipment worn in two preset slots and applied, and a skin.
	/// </summary>
	public class CharacterJobTests : IClassFixture<World>
	{
		[Fact]
		public void CharacterListLevelsUpAndEvolvesAndTheServerRefusesAnEvolutionShortOfSoulStones()
		{
			using (StandInServers servers = StartPathTests.Home("characters"))
			{
				SagaPlayer.Program.Call("HomeMainMenu", "PressToCharacterList", new string[0]);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "CharacterList" && UnityEngine.Object.FindObjectOfType<CharactersMain>().isInitialized, 60));

				// the held characters, highest level first
				HorizonScrollCharacters list = UnityEngine.Object.FindObjectOfType<HorizonScrollCharacters>();
				Assert.Equal(new[] { 103001, 101001, 102001 }, new[] { list.GetCharacterAt(0).characterId, list.GetCharacterAt(1).characterId, list.GetCharacterAt(2).characterId });
				SagaPlayer.Program.Execute("tap infiniteScroll/1/IconChara(Clone)", TextWriter.Null);
				Character chara = GameManager.Instance.charactersHolder.Get(101001);
				Assert.Equal(101001, list.currentCharacterId);

				// held down, the gauge fills to the player's level; released, the mana it took is sent
				SagaPlayer.Program.Call("CharactersViewState", "OnEnhancePointerDown", new string[0]);
				SagaPlayer.Program.Execute("frames 60", TextWriter.Null);
				SagaPlayer.Program.Call("CharactersViewState", "OnEnhancePointerUp", new string[0]);
				Assert.True(StartPathTests.Until(() => chara.level == 2, 10));
				Assert.Equal(11900, GameManager.GetPlayer().mana);

				Item souls = GameManager.Instance.itemHolder.Get(chara.GetEvolutionItemId());
				SagaPlayer.Program.Call("CharactersViewState", "OnEvolution", new string[0]);
				SagaPlayer.Program.Call("ConfirmUseResourceUIView", "OnOk", new string[0]);
				Assert.True(StartPathTests.Until(() => chara.star == 4, 10));
				Assert.Equal(new[] { 2, 9900 }, new[] { souls.amount, GameManager.GetPlayer().mana });
				// its effect plays to its end, held there until a tap's release; then its popup
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.Tap("CharacterEvolutionFrontUI(Clone)") != null && SagaPlayer.Program.FindPath("GradeUp(Clone)/Message") != null, 30));
				Assert.Contains("GradeUp(Clone)/Message \"complete_evolution\"", StartPathTests.Scene());

				// 2 of the 20 soul stones the next star needs: sent anyway, the server refuses it (its error dialog)
				Assert.False(chara.IsEvolutionable());
				SagaPlayer.Program.Call("EvolutionUIView", "Evolution", new[] { "101001" });
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("ModalDialog") != null, 10));
				Assert.Equal(new[] { 4, 2, 9900 }, new[] { chara.star, souls.amount, GameManager.GetPlayer().mana });
				// the refusal gives the back key back
				Assert.True(SceneManager.Instance.IsEnabledBackKeyEvent(), "the back key stays disabled after the refused evolution");
				// the first orb set into its slot (306), one orb spent
				Item orb = GameManager.Instance.itemHolder.Get(chara.GetOrbId(0));
				int orbs = orb.amount;
				SagaPlayer.Program.Call("CharactersViewState", "OnPressOrb", new string[0]);
				SagaPlayer.Program.Call("OrbUIView", "OnPressOrb", new[] { "0" });
				SagaPlayer.Program.Execute("frames 30", TextWriter.Null);
				SagaPlayer.Program.Call("ItemWizard", "PressEuipButton", new string[0]);
				Assert.True(StartPathTests.Until(() => chara.GetOrbState(0) == Character.OrbState.EQUIPED, 10));
				Assert.Equal(orbs - 1, orb.amount);

				// the equipment view: the free accessory (9) into the empty accessory place of preset slot 1 (309), then in
				// slot 2 the gear 3; slot 1 applied again wears gear 1 and accessory 9, slot 2 gear 3 alone
				SagaPlayer.Program.Call("CharactersViewState", "OnPressEquip", new string[0]);
				SagaPlayer.Program.Execute("frames 30", TextWriter.Null);
				SagaPlayer.Program.Execute("tap scrollContentPrefab(Clone)/iconObject#1", TextWriter.Null);
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("listGenerator/infiniteScroll/0/EquipmentIcon(Clone)") != null, 10));
				SagaPlayer.Program.Execute("tap listGenerator/infiniteScroll/0/EquipmentIcon(Clone)#1", TextWriter.Null);
				SagaPlayer.Program.Call("EquipmentsUIView", "OnEquip", new string[0]);
				Assert.True(StartPathTests.Until(() => chara.GetAccessory(0) != null && chara.GetAccessory(0).id == 9, 10));
				SagaPlayer.Program.Call("EquipmentsUIView", "ChangePresets", new[] { "2" });
				Assert.Null(chara.GetGear(0));
				SagaPlayer.Program.Execute("tap scrollContentPrefab(Clone)/iconObject#0", TextWriter.Null);
				SagaPlayer.Program.Execute("frames 30", TextWriter.Null);
				SagaPlayer.Program.Execute("tap listGenerator/infiniteScroll/0/EquipmentIcon(Clone)#1", TextWriter.Null);
				SagaPlayer.Program.Call("EquipmentsUIView", "OnEquip", new string[0]);
				Assert.True(StartPathTests.Until(() => chara.GetGear(0) != null && chara.GetGear(0).id == 3, 10));
				SagaPlayer.Program.Call("EquipmentsUIView", "ChangePresets", new[] { "1" });
				Assert.Equal(new long[] { 1, 9 }, new long[] { chara.GetGear(0).id, chara.GetAccessory(0).id });
				SagaPlayer.Program.Call("EquipmentsUIView", "ChangePresets", new[] { "2" });
				Assert.Equal(3, chara.GetGear(0).id);
				Assert.Null(chara.GetAccessory(0));

				// a skin of the character's (315), confirmed in its preview
				SagaPlayer.Program.Execute("tap skinContent/iconObject", TextWriter.Null);
				SagaPlayer.Program.Execute("frames 30", TextWriter.Null);
				SagaPlayer.Program.Execute("tap listGenerator/infiniteScroll/0/EquipmentIcon(Clone)#0", TextWriter.Null);
				SagaPlayer.Program.Call("EquipmentsUIView", "OnEquip", new string[0]);
				Assert.True(StartPathTests.Until(() => UnityEngine.Object.FindObjectOfType<ChangeSkinConfirmUIView>() != null, 10));
				SagaPlayer.Program.Call("ChangeSkinConfirmUIView", "OnPressOK", new string[0]);
				Assert.True(StartPathTests.Until(() => chara.GetSkinEquipment() != null && chara.GetSkinEquipment().id == 4, 10));
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}
	}

	/// <summary>A new player's evolution hint, locked quests not open yet (its own world: the tutorial first).</summary>
	public class CharacterEvolutionHintTests : IClassFixture<World>
	{
		[Fact]
		public void EvolutionHintOfANewPlayerWithoutLockedQuestsShowsOnePopup()
		{
			UnityEngine.Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "saga-evolutionhint-" + System.Guid.NewGuid().ToString("N"));
			UnityEngine.PlayerLoop.FixedFrameTime = 1f / 30f;
			using (StandInServers servers = StandInServers.Start(new StandInOptions { AuthPort = 0, Log = null, PlayerDataPath = Path.Combine(System.AppContext.BaseDirectory, "new-player.json") }))
			{
				// the new player's tutorial, then home
				SagaPlayer.Program.Boot(servers);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Start" && StartPathTests.PagesFrom(servers.HttpUrl) && !StartPathTests.LoadingShown(), 60));
				SagaPlayer.Program.Call("StartMain", "OnStartButton", new string[0]);
				Assert.True(StartPathTests.Until(() => OptionTests.Message() == "resource_download_completed", 120));
				SagaPlayer.Program.Tap("Buttons/Button");
				Assert.True(StartPathTests.Until(() => OptionTests.Message() == "tutorial_opening", 30));
				SagaPlayer.Program.Tap("Buttons/Button");
				StartPathTests.Until(() => false, 1);
				SagaPlayer.Program.Tap("StartMain/touchFinger");
				Assert.True(StartPathTests.Until(() => OptionTests.Message() == "tutorial_finished", 30));
				SagaPlayer.Program.Tap("Buttons/Button");
				Assert.True(StartPathTests.Until(() => UnityEngine.Object.FindObjectOfType<Tutorials.Tutorial>() == null && StartPathTests.ActiveScene() == "Start" && !StartPathTests.LoadingShown(), 60));
				SagaPlayer.Program.Call("StartMain", "OnStartButton", new string[0]);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Home" && !StartPathTests.LoadingShown(), 120));

				// 102001, 3 of the 8 soul stones its next star needs; locked quests closed: only the character quest hint
				SagaPlayer.Program.Call("HomeMainMenu", "PressToCharacterList", new string[0]);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "CharacterList" && UnityEngine.Object.FindObjectOfType<CharactersMain>().isInitialized, 60));
				SagaPlayer.Program.Execute("tap infiniteScroll/2/IconChara(Clone)", TextWriter.Null);
				Assert.Equal(102001, UnityEngine.Object.FindObjectOfType<HorizonScrollCharacters>().currentCharacterId);
				SagaPlayer.Program.Call("CharactersViewState", "OnEvolution", new string[0]);
				Assert.True(StartPathTests.Until(() => UnityEngine.Object.FindObjectsOfType<RecommendPopup>().Length > 0, 10));
				Assert.Single(UnityEngine.Object.FindObjectsOfType<RecommendPopup>());
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
