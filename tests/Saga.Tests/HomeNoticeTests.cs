using System;
using System.IO;
using StandIn.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The home screen's notices against the stand-in servers' data/home.json: today's login bonus over home,
	/// the two events' banners, and the present box: its entries listed, one received, then the rest, which
	/// the server's state gains and the box no longer lists.
	/// </summary>
	public class HomeNoticeTests : IClassFixture<World>
	{
		static bool Shows(string _text, int _seconds)
		{
			return StartPathTests.Until(() => StartPathTests.Scene().Contains(_text), _seconds);
		}

		[Fact]
		public void LoginBonusBannersAndPresentBoxComeFromTheServersData()
		{
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "saga-home-" + Guid.NewGuid().ToString("N"));
			PlayerLoop.FixedFrameTime = 1f / 30f;
			using (StandInServers servers = StandInServers.Start(new StandInOptions { AuthPort = 0, Log = null }))
			{
				SagaPlayer.Program.Boot(servers);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Start" && StartPathTests.PagesFrom(servers.HttpUrl) && !StartPathTests.LoadingShown(), 60));
				SagaPlayer.Program.Call("StartMain", "OnStartButton", new string[0]);

				// day 3 of the calendar (two received before): 30 gems, given once a day
				Assert.True(Shows("LoginBonusObtain(Clone)/ItemAmount \"x 30\"", 120), StartPathTests.Scene());
				Assert.Equal(new object[] { 330L, 3L }, new object[] { servers.State.Section("player")["gem_free"], servers.State.Section("login_bonus")["current_count"] });
				SagaPlayer.Program.Execute("tap LoginBonusObtain(Clone)/ButtonOK", TextWriter.Null);
				Assert.True(StartPathTests.Until(() => !LoginBonusMain.IsLevelWasLoaded && UnityEngine.Object.FindObjectOfType<LoginBonusMain>() == null, 10));

				// the banner shows the first event's picture, then the second's
				Image banner = SagaPlayer.Program.FindPath("eventBanner/bannerButton").GetComponent<Image>();
				Assert.Equal("event_top_101_s", banner.sprite.name);
				Assert.True(StartPathTests.Until(() => banner.sprite.name == "event_top_102_s", 10));

				SagaPlayer.Program.Execute("call HomeMain PressStashButton", TextWriter.Null);
				Assert.True(Shows("infiniteScroll/1/textComment \"Launch celebration\"", 10), StartPathTests.Scene());
				Assert.Contains("infiniteScroll/0/textComment \"Maintenance apology\"", StartPathTests.Scene());
				SagaPlayer.Program.Execute("tap infiniteScroll/0/receiveButton", TextWriter.Null);
				Assert.True(Shows("ItemReceived(Clone)/textName \"name_11003\"", 10), StartPathTests.Scene());
				Assert.False(StartPathTests.LoadingShown());
				Assert.Equal(5, servers.State.ItemAmount(11003));
				Assert.Equal(5, GameManager.Instance.itemHolder.Get(11003).amount);

				SagaPlayer.Program.Execute("tap Buttons/ButtonOk", TextWriter.Null);
				SagaPlayer.Program.Execute("tap buttonReceiveAll", TextWriter.Null);
				Assert.True(Shows("ItemReceived(Clone)/textAmount \"x 5000\"", 10), StartPathTests.Scene());
				Assert.Equal(17000, GameManager.GetPlayer().mana);
				Assert.Empty(servers.State.ListSection("inbox"));
				Assert.True(Shows("Stash(Clone)/emptyMessage", 5));
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
