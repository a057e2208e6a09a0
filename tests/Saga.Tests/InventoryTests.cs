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
	/// The inventory reached from the home screen's menu against the stand-in servers: a tab's rows of the
	/// server's items, an item's detail from a tap, and its sale, which the list and the mana follow.
	/// </summary>
	public class InventoryTests : IClassFixture<World>
	{
		[Fact]
		public void TabsListTheHeldItemsFourARowAndATappedItemSoldOutLeavesTheListForMana()
		{
			using (StandInServers servers = StartPathTests.Home("inventory"))
			{
				Assert.Equal("ok", SagaPlayer.Program.Call("HomeMainMenu", "PressToItemList", new string[0]));
				// the first tab: the souls (item_type 4)
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Inventory" && Rows().Count > 0, 30), StartPathTests.Scene());
				Assert.Equal(new[] { "4101001 4102001" }, Ids());

				// the items (item_type 1) by their sort key, four a row
				SagaPlayer.Program.Call("InventoryMain", "OnItem", new string[0]);
				Assert.True(StartPathTests.Until(() => Rows().Count == 2, 10));
				Assert.Equal(new[] { "1001 1002 11001 11002", "11003" }, Ids());

				ItemIcon icon = Rows()[1][0];
				string path = icon.name;
				for (Transform t = icon.transform.parent; t != null; t = t.parent)
				{
					path = t.name + "/" + path;
				}
				SagaPlayer.Program.Execute("tap " + path, TextWriter.Null);
				Assert.True(StartPathTests.Until(() => UnityEngine.Object.FindObjectOfType<InventoryDetailPopupUIView>() != null, 5));
				// the plus button stops at the two held
				for (int i = 0; i < 3; i++)
				{
					SagaPlayer.Program.Call("InventoryDetailPopupUIView", "OnPlus", new string[0]);
				}
				Assert.Contains("textSellNum \"2/2\"", StartPathTests.Scene());

				SagaPlayer.Program.Call("InventoryDetailPopupUIView", "OnSell", new string[0]);
				Assert.True(StartPathTests.Until(() => StartPathTests.Scene().Contains("textBody \"message_sold\""), 10));
				Assert.Equal(0, servers.State.ItemAmount(11003));
				Assert.Equal(12000 + 2 * 400, GameManager.GetPlayer().mana);
				Assert.Equal(new[] { "1001 1002 11001 11002" }, Ids());
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}

		/// <summary>The list's shown rows, top first, each with its icons shown with an item.</summary>
		static List<List<ItemIcon>> Rows()
		{
			return UnityEngine.Object.FindObjectsOfType<ItemsListGeneratorRow>()
				.Where(r => r.gameObject.activeInHierarchy && r.transform.parent.GetComponent<InfiniteScroll>() != null)
				.OrderByDescending(r => ((RectTransform)r.transform).anchoredPosition.y)
				.Select(r => r.GetComponentsInChildren<ItemIcon>().Where(i => i.item != null).ToList())
				.Where(r => r.Count > 0).ToList();
		}

		static IEnumerable<string> Ids()
		{
			return Rows().Select(r => string.Join(" ", r.Select(i => i.item.id)));
		}
	}
}
