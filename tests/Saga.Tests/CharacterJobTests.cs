using System.IO;
using Saga.Characters;
using StandIn.Server;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The character list reached from the footer menu against the stand-in servers: the held
	/// characters, a level up paid in mana, an evolution paid in soul stones, and the next one
	/// refused for want of them.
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

				// 2 of the 20 soul stones the next star needs: sent anyway, the server refuses it (its error dialog)
				Assert.False(chara.IsEvolutionable());
				SagaPlayer.Program.Call("EvolutionUIView", "Evolution", new[] { "101001" });
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("ModalDialog") != null, 10));
				Assert.Equal(new[] { 4, 2, 9900 }, new[] { chara.star, souls.amount, GameManager.GetPlayer().mana });
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
