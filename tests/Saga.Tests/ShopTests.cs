/*
 * Checks the shop, the item limit, the select ticket consume and the gacha list against hand-built
 * answers, with no servers running. Answers are nested dictionaries whose shop, player and gacha
 * parts are serialized to JSON strings inside the outer dictionary, handed on through the imported
 * Deliver or Answer. OpenShop readies a shop in the order the game needs: the tab list first,
 * which leaves it waiting, then the shelf. Gacha tests put GachaMain on a throwaway GameObject and
 * destroy it in finally so it does not outlive the test.
 */
using System.Collections.Generic;
using MiniJSON;
using Saga;
using Xunit;
using static Saga.Tests.CharacterTests;

namespace Saga.Tests
{
	/// <summary>
	/// Shop, gacha, select ticket and payment, fed answers as Network hands them on (see
	/// CharacterTests.Deliver).
	/// </summary>
	public class ShopTests : IClassFixture<World>
	{
		/// <summary>
		/// is_bought goes on the wire as 1 or 0, and amount_max of 99 is the holding cap the limit
		/// test measures against.
		/// </summary>
		static Dictionary<string, object> Article(int _position, int _itemId, bool _bought)
		{
			return new Dictionary<string, object>() {
				{ "position", _position }, { "content_type", 3 }, { "content_id", _itemId }, { "content_amount", 1 },
				{ "sell_content_type", 2 }, { "sell_content_id", 0 }, { "sell_content_amount", 30 },
				{ "is_bought", _bought ? 1 : 0 }, { "amount_max", 99 },
			};
		}

		/// <summary>
		/// The articles keep the order given, so callers can pass them out of slot order.
		/// </summary>
		static Dictionary<string, object> Shelf(params Dictionary<string, object>[] _articles)
		{
			return new Dictionary<string, object>() {
				{ "shop", Json.Serialize(new Dictionary<string, object>() { { "shop_id", 1 }, { "items", new List<object>(_articles) } }) },
			};
		}

		static Shop OpenShop()
		{
			Game();
			var shop = new Shop();
			shop.Initialize(1);
			Deliver(shop, PacketConst.PK_SHOP_INFO_TAB, new Dictionary<string, object>() {
				{ "shops", new List<object>() { new Dictionary<string, object>() { { "shop_id", 1 }, { "is_open", 1 } } } },
			});
			Assert.True(shop.waiting);		// the starting merchant's shelf follows the list
			// Slot 2 arrives before slot 1, so reading 701, 702 back shows the shop sorts by
			// position rather than by arrival.
			Deliver(shop, PacketConst.PK_SHOP_INFO, Shelf(Article(2, 702, false), Article(1, 701, false)));
			return shop;
		}

		[Fact]
		public void ShopListsTheShelfInSlotOrderAndABuyMarksTheArticleBought()
		{
			Shop shop = OpenShop();
			Assert.True(shop.IsInitialized());
			Assert.False(shop.waiting);
			List<ShopItem> items = shop.Get(1).GetAllItems();
			Assert.Equal(new[] { 701, 702 }, items.ConvertAll(i => i.contentId));

			// The buy leaves the shop waiting until PK_SHOP_BUY answers with the whole shelf
			// again, now with slot 1 bought, plus the player's gems.
			shop.Buy(items[0]);
			Assert.True(shop.waiting);
			var answer = Shelf(Article(1, 701, true), Article(2, 702, false));
			// gem_free 20 with gem_paid 0 is expected to read back as a gem total of 20.
			answer["player"] = Json.Serialize(new Dictionary<string, object>() { { "gem_free", 20 }, { "gem_paid", 0 } });
			Deliver(shop, PacketConst.PK_SHOP_BUY, answer);

			Assert.False(shop.waiting);
			Assert.Equal(1, shop.state);
			Assert.True(shop.Get(1).GetAllItems()[0].isBought);
			Assert.False(shop.Get(1).GetAllItems()[1].isBought);
			Assert.Equal(20, GameManager.GetPlayer().gem);
			shop.Dispose();
		}

		[Theory]
		[InlineData(208)]		// not enough gems
		[InlineData(805)]		// holding limit
		[InlineData(2)]
		public void RefusedBuyLeavesTheShelfAndReportsItsState(int _state)
		{
			Shop shop = OpenShop();
			shop.Buy(shop.Get(1).GetAllItems()[0]);
			// The refusal carries a one-article shelf with slot 1 bought, yet the asserts expect
			// none of it applied: two articles remain and the first is still unbought.
			shop.ReceiveShopBuy(Answer(PacketConst.PK_SHOP_BUY, Shelf(Article(1, 701, true)), _state));

			Assert.False(shop.waiting);
			Assert.Equal(_state, shop.state);
			Assert.Equal(2, shop.Get(1).GetAllItems().Count);
			Assert.False(shop.Get(1).GetAllItems()[0].isBought);
			shop.Dispose();
		}

		[Fact]
		public void ShopArticleIsRefusedOnceTheHeldAmountReachesItsMaximum()
		{
			Game();
			// Item 801 is held at 99 and 802 at 98; against the article's amount_max of 99, only
			// 801 has reached its limit.
			Deliver(null, PacketConst.PK_ITEM_LIST, new Dictionary<string, object>() {
				{ "items", Json.Serialize(new Dictionary<string, object>() {
					{ "801", new Dictionary<string, object>() { { "item_id", 801 }, { "amount", 99 } } },
					{ "802", new Dictionary<string, object>() { { "item_id", 802 }, { "amount", 98 } } },
				}) },
			});
			Assert.True(LimitChecker.IsShopItemLimit(ShopItem.Create(Article(1, 801, false))));
			Assert.False(LimitChecker.IsShopItemLimit(ShopItem.Create(Article(1, 802, false))));
		}

		[Fact]
		public void SelectTicketConsumeEndsOnlyOnTheServersConsent()
		{
			Game();
			var choice = new SelectTicketItemData(new Dictionary<string, object>() {
				{ "detail_id", 7 }, { "content_type", 4 }, { "content_id", 1001 }, { "star", 3 },
			});
			Assert.Equal(1001, choice.character.characterId);
			Assert.Equal(3, choice.character.star);

			// Each consume is built afresh and disposed by using: state_code 1 makes DummySend
			// return true and ends the wait, while state_code 3 leaves keepWaiting true and the
			// received packet not OK.
			using (var consume = new PKSelectTicketConsume(55, choice))
			{
				Assert.True(consume.DummySend(new Dictionary<string, object>() { { "state_code", 1 } }));
				Assert.False(consume.keepWaiting);
			}
			using (var refused = new PKSelectTicketConsume(55, choice))
			{
				refused.DummySend(new Dictionary<string, object>() { { "state_code", 3 } });
				Assert.True(refused.keepWaiting);
				Assert.False(refused.recivePacket.IsStateOK);
			}
		}

		/// <summary>
		/// One category holding one gacha whose master allows one free draw; _freeUsed is the used
		/// count and _nextFree the seconds until the next free draw.
		/// </summary>
		static Dictionary<string, object> Category(int _id, int _freeUsed, int _nextFree, bool _complete = true)
		{
			var category = new Dictionary<string, object>() {
				{ "gacha_category_id", _id }, { "sort", _id }, { "button", "menu" }, { "layout_no", 1 }, { "balloon_type", 0 },
				{ "gacha", new Dictionary<string, object>() { { "1", new Dictionary<string, object>() {
					{ "gacha_master", new Dictionary<string, object>() { { "button_id", 1 }, { "gacha_id", 10 + _id }, { "content_type", 2 }, { "free_count", 1 }, { "content_amount", 1 } } },
					{ "gacha_count", new Dictionary<string, object>() { { "count", _freeUsed }, { "next_free_remain_time", _nextFree } } },
				} } } },
			};
			// Leaving out the banner key makes the category incomplete, which the last theory row
			// expects to keep the free draw mark off.
			if (_complete) category["banner"] = "banner";
			return new Dictionary<string, object>() { { "gacha_info", Json.Serialize(new Dictionary<string, object>() { { _id.ToString(), category } }) } };
		}

		[Fact]
		public void GrantedGachaDrawRefetchesTheListWhichThenShowsTheFreeDrawUsed()
		{
			Game();
			var scene = new UnityEngine.GameObject("GachaMain");
			try
			{
				GachaMain main = scene.AddComponent<GachaMain>();
				Deliver(main, PacketConst.PK_GACHA_INFO_LIST, Category(1, 0, 0));
				Assert.False(main.waitForReceiveGachaInfoList);
				Assert.True(GameManager.GetGameAnnounce().EnableOperationGacha);

				// the result view waits for the list the granted draw fetches again
				var view = new UnityEngine.GameObject("UIRoot");
				view.SetActive(false);
				Serialized(main, "view", view.AddComponent<GachaUIView>());
				// The draw answer sets waitForReceiveGachaInfoList, and only the next list clears
				// it; that list has the free draw used with 3600 seconds to wait, so the mark goes
				// off.
				Deliver(main, PacketConst.PK_GACHA_PLAY, new Dictionary<string, object>() {
					{ "gacha_result", Json.Serialize(new List<object>() { new Dictionary<string, object>() { { "type", 3 }, { "id", 501 } } }) },
				});
				Assert.True(main.waitForReceiveGachaInfoList);
				Deliver(main, PacketConst.PK_GACHA_INFO_LIST, Category(1, 1, 3600));
				Assert.False(main.waitForReceiveGachaInfoList);
				Assert.False(GameManager.GetGameAnnounce().EnableOperationGacha);
				UnityEngine.Object.DestroyImmediate(view);
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(scene);
			}
		}

		/// <summary>
		/// Only the first row expects the mark; a used count of 1 against free_count 1, 600 seconds
		/// of cool-down, or a missing banner each turn it off.
		/// </summary>
		[Theory]
		[InlineData(0, 0, true, true)]			// a free draw is ready
		[InlineData(0, 600, true, false)]		// cooling down
		[InlineData(1, 0, true, false)]			// the day's free draws are used
		[InlineData(0, 0, false, false)]		// a category missing a key is left out of the menu
		public void GachaFreeDrawMarkFollowsTheCountersAndCompleteCategories(int _used, int _next, bool _complete, bool _free)
		{
			Game();
			var scene = new UnityEngine.GameObject("GachaMain");
			try
			{
				Deliver(scene.AddComponent<GachaMain>(), PacketConst.PK_GACHA_INFO_LIST, Category(2, _used, _next, _complete));
				Assert.Equal(_free, GameManager.GetGameAnnounce().EnableOperationGacha);
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(scene);
			}
		}
	}
}
