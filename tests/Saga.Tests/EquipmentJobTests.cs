using System.IO;
using StandIn.Server;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The blacksmith reached from the footer menu against the stand-in servers: an enhance with no material
	/// refused, then one with two materials that levels the equipment by the master's bonus rate and spends the
	/// level's mana, an evolution, and two pieces sold for their crystals.
	/// </summary>
	public class EquipmentJobTests : IClassFixture<World>
	{
		[Fact]
		public void BlacksmithEnhancesEvolvesAndSellsAndTheServerRefusesAnEnhanceWithNoMaterial()
		{
			using (StandInServers servers = StartPathTests.Home("equipment"))
			{
				SagaPlayer.Program.Call("HomeMainMenu", "PressToBlacksmith", new string[0]);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Blacksmith" && UnityEngine.Object.FindObjectsOfType<EquipmentIcon>().Length == 10, 60));
				EquipmentHolder holder = GameManager.Instance.equipmentHolder;

				// the equipment alone: refused for want of material (1707), its error dialog
				SagaPlayer.Program.Call("EquipmentIcon#2", "CallClicked", new string[0]);
				SagaPlayer.Program.Call("BlacksmithMain", "PressEnhance", new string[0]);
				Assert.True(StartPathTests.Until(() => SagaPlayer.Program.FindPath("ModalDialog") != null, 10));
				Assert.Equal(1, holder.Get(3).level);

				// two star 1 materials of 100 exp each, times the data's only drawn rate 1.5: 300 exp, level 3, 100 mana
				SagaPlayer.Program.Call("EquipmentIcon#5", "CallClicked", new string[0]);
				SagaPlayer.Program.Call("EquipmentIcon#6", "CallClicked", new string[0]);
				SagaPlayer.Program.Call("BlacksmithMain", "PressEnhance", new string[0]);
				Assert.True(StartPathTests.Until(() => holder.Get(3).level == 3, 10));
				Assert.Equal(new long[] { 300, 11900, 8 }, new long[] { holder.Get(3).exp, GameManager.GetPlayer().mana, holder.GetCount() });

				SagaPlayer.Program.Call("EquipmentIcon#2", "CallClicked", new string[0]);
				SagaPlayer.Program.Call("EquipmentIcon#5", "CallClicked", new string[0]);
				SagaPlayer.Program.Call("BlacksmithMain", "PressEvolution", new string[0]);
				Assert.True(StartPathTests.Until(() => holder.Get(3).star == 2, 10));
				Assert.Equal(new long[] { 6, 10900 }, new long[] { holder.Get(3).maxLevel, GameManager.GetPlayer().mana });

				SagaPlayer.Program.Call("EquipmentIcon#5", "CallClicked", new string[0]);
				SagaPlayer.Program.Call("EquipmentIcon#6", "CallClicked", new string[0]);
				SagaPlayer.Program.Call("BlacksmithMain", "PressSell", new string[0]);
				SagaPlayer.Program.Execute("tap ButtonOK", TextWriter.Null);
				Assert.True(StartPathTests.Until(() => holder.Get(9) == null && holder.Get(10) == null, 10));
				Assert.Equal(13, GameManager.Instance.tokenHolder.Get(5002));
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
