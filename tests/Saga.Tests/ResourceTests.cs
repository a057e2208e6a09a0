using System;
using System.Collections.Concurrent;
using System.Threading;
using StandIn.Server;
using UnityEngine;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The web pages: the news popup's web view fetches its page from the stand-in servers, and its
	/// finished event reaches the popup's view.
	/// </summary>
	public class ResourceTests : IClassFixture<World>
	{
		[Fact]
		public void NewsPopupShowsItsPageFromTheWebPages()
		{
			PlayerLoop.FixedFrameTime = 1f / 30f;
			ConcurrentQueue<string> log = new ConcurrentQueue<string>();
			using (StandInServers servers = StandInServers.Start(new StandInOptions { AuthPort = 0, Log = log.Enqueue }))
			{
				SagaPlayer.Program.PointAt(servers);
				InformationPopup popup = InformationPopup.Show(980, 660);
				popup.LoadRequestInfo();

				// the view shows the loading indicator when the page starts and hides it when it has finished
				Assert.True(Until(() => LoadingManager.Instance.IsShowLoading), "the page does not start loading");
				Assert.True(Until(() => !LoadingManager.Instance.IsShowLoading), "the page does not finish");
				Assert.Contains("[server] web pages: information/top", log);
				// a page that never finishes times out, which closes the popup
				PlayerLoop.Run(31 * 30);
				Assert.True(popup != null, "the popup timed out");
			}
		}

		static bool Until(Func<bool> _condition)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(30);
			while (DateTime.UtcNow < end)
			{
				if (_condition()) return true;
				PlayerLoop.RunFrame();
				Thread.Sleep(2);
			}
			return _condition();
		}
	}
}
