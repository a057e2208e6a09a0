using System.IO;
using StandIn.Server;
using UnityEngine;
using Xunit;
using static Saga.Tests.StartPathTests;

namespace Saga.Tests
{
	/// <summary>
	/// The gacha screen reached from home with the player's commands, against the stand-in server's
	/// categories (stubs/Server/data/gacha.json).
	/// </summary>
	public class GachaTests : IClassFixture<World>
	{
		static void Run(string _command)
		{
			SagaPlayer.Program.Execute(_command, TextWriter.Null);
		}

		/// <summary>Presses the shown category's draw button, confirms, skips the effect and closes the result.</summary>
		static void Draw()
		{
			Run("tap gachaButtons");
			Assert.True(Until(() => Scene().Contains("ConfirmUseResource(Clone)"), 10), "no confirmation:\n" + Scene());
			Run("call ConfirmUseResourceUIView OnOk");
			Assert.True(Until(() => Scene().Contains("UIRoot/skipButton"), 30), "the draw's effect does not start:\n" + Scene());
			Run("call GachaUIView SkipAllGachaEffect");
			Assert.True(Until(() => Scene().Contains("ItemGrid/ItemIcon(Clone)"), 30), "the drawn item is not shown:\n" + Scene());
			Run("frames 10");
			Run("call GachaUIView FinishGachaEffect");
			Assert.True(Until(() => !Scene().Contains("ItemGrid/ItemIcon(Clone)"), 10), "the result does not close");
		}

		static int Held(params int[] _itemIds)
		{
			int amount = 0;
			foreach (int id in _itemIds)
			{
				amount += GameManager.Instance.itemHolder.Has(id) ? GameManager.Instance.itemHolder.Get(id).amount : 0;
			}
			return amount;
		}

		[Fact]
		public void FreeAndPaidDrawsAddTheServersPickSpendGemsAndADrawShortOfGemsIsRefused()
		{
			using (StandInServers servers = Home("gacha"))
			{
				Run("call HomeMainMenu PressToSummon");
				// the daily category shows its free draw; the premium one has none
				Assert.True(Until(() => Scene().Contains("MenuDaily(Clone)/rollableBadge\n") && Scene().Contains("contentAmount \"free_chance\""), 60), Scene());
				Assert.DoesNotContain("MenuPremium(Clone)/rollableBadge", Scene());

				int gems = GameManager.GetPlayer().gem;
				int daily = Held(1001, 1003);
				Draw();
				Assert.Equal(gems, GameManager.GetPlayer().gem);
				Assert.Equal(daily + 1, Held(1001, 1003));
				// the list fetched again shows the free draw used: no mark, and the price
				Assert.True(Until(() => !Scene().Contains("MenuDaily(Clone)/rollableBadge\n"), 10), Scene());
				Assert.Contains("contentAmount \"50\"", Scene());

				Run("tap MenuPremium(Clone)");
				Assert.True(Until(() => Scene().Contains("contentAmount \"250\""), 10), Scene());
				int premium = Held(1002, 1004);
				Draw();
				Assert.Equal(gems - 250, GameManager.GetPlayer().gem);
				Assert.Equal(premium + 1, Held(1002, 1004));

				// the gems left do not cover 250: the game offers gems instead of sending the draw
				Run("tap gachaButtons");
				Assert.True(Until(() => Scene().Contains("/textBody \"confirm_purchase_gem\""), 10), Scene());
				var player = servers.State.Section("player");
				Assert.Equal(gems - 250, Wire.Long(Wire.Get(player, "gem_free")) + Wire.Long(Wire.Get(player, "gem_paid")));
				Run("quit");
			}
		}
	}
}
