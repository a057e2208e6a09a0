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
	/// The shop and the select ticket reached from the home screen against the stand-in servers, as the
	/// player drives them: the server's shelf in slot order and a buy, an article the player cannot afford,
	/// the gem shop's purchase left unpaid, and the select ticket scene (whose own Start hides
	/// SceneMainBase's) spending the held ticket once.
	/// </summary>
	public class ShopJobTests : IClassFixture<World>
	{
		static bool Shows(string _text)
		{
			return UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(_t => _t.text == _text);
		}

		[Fact]
		public void ShopSellsFromTheServersShelfTheGemShopStaysUnpaidAndATicketIsSpentOnce()
		{
			using (StandInServers servers = StartPathTests.Home("shop"))
			{
				Player player = GameManager.GetPlayer();
				int gems = player.gem;

				Program.Call("HomeMain", "PressShopButton", new string[0]);
				ShopMain main = null;
				Assert.True(Until(() => (main = UnityEngine.Object.FindObjectOfType<ShopMain>()) != null && main.shop.IsInitialized() && !LoadingShown(), 30));
				Assert.Equal(new[] { 1001, 1002, 1003, 1004 }, main.shop.Get(1).GetAllItems().Select(_i => _i.contentId));
				// an article's icon held past its long press shows the item's information, and the release opens no purchase
				ItemIcon icon = UnityEngine.Object.FindObjectOfType<UIShopItem>().GetComponentInChildren<ItemIcon>();
				icon.OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null));
				float pressed = Time.time;
				Assert.True(Until(() => Time.time > pressed + 0.7f && UnityEngine.Object.FindObjectOfType<ItemInformationPopup>() != null, 10));
				icon.OnPointerUp(new UnityEngine.EventSystems.PointerEventData(null));
				Assert.Null(UnityEngine.Object.FindObjectOfType<ShopItemPopup>());
				Program.Call("UIShopItem", "OnClick", new string[0]);
				Program.Tap("buttonBuy");
				Assert.True(Until(() => main.shop.Get(1).GetAllItems()[0].isBought && !main.shop.waiting && !LoadingShown(), 10));
				Assert.Equal(new[] { 11500, 6 }, new[] { player.mana, GameManager.Instance.itemHolder.Get(1001).amount });

				// a gem offer dialog's buy button opens the gem shop over the shop; its close button shuts it
				MessageBox.Show("gem_short", null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.JUMP_TO_GEM_SHOP);
				Program.Tap("Buttons/Button(Clone)");
				Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<UINewGemShop>() != null && !LoadingShown(), 30), "no gem shop in " + ActiveScene());
				Assert.Equal("Shop", ActiveScene());
				Program.Tap("Popup/CloseButton");
				Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<UINewGemShop>() == null, 10));

				// the last article costs more gems than held: nothing is sent, the gem offer leads to the gem shop
				Program.Call("UIShopItem#3", "OnClick", new string[0]);
				Program.Tap("buttonBuy");
				Assert.False(main.shop.waiting);
				Program.Call("UIRecommend", "OnOk", new string[0]);
				Program.Call("ExchangeGemUIView", "OnClickShowCrystalShop", new string[0]);
				Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<UINewGemShop>() != null && !LoadingShown(), 30));
				Program.Call("PaymentManager", "Purchase", new[] { "gem_pack_60" });
				Assert.True(Until(() => Shows("purchase_failed"), 10));
				Assert.Equal(gems, player.gem);
				Assert.Equal((long)gems, Convert.ToInt64(servers.State.Section("player")["gem_free"]));

				Program.Call("ShopMain", "PressBackButton", new string[0]);
				Assert.True(Until(() => ActiveScene() == "Home" && !LoadingShown(), 30));
				Program.Call("HomeMain", "ToSelectTicket", new string[0]);
				Assert.True(Until(() => ActiveScene() == "SelectTicket" && !LoadingShown() && UnityEngine.Object.FindObjectsOfType<SelectTicketContentItemButton>().Count(_b => _b.itemData != null) == 2, 30));
				Program.Call("SelectTicketMain", "SendTicketConsume", new string[0]);
				Assert.True(Until(() => Shows("send_present_box"), 10));
				Program.Call("SelectTicketMain", "SendTicketConsume", new string[0]);
				Assert.True(Until(() => Shows("error_netowork_state"), 10));
				Assert.Equal(510003L, Convert.ToInt64(Wire.Map(servers.State.ListSection("inbox").Last())["content_id"]));
				Assert.Empty(servers.State.ListSection("select_tickets_held"));
				Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
