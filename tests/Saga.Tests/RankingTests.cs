using System;
using System.IO;
using System.Threading;
using StandIn.Server;
using UnityEngine;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The ranking screen as the player reaches it from home, against the stand-in servers' ranking data.
	/// </summary>
	public class RankingTests : IClassFixture<World>
	{
		[Fact]
		public void TabsShowTheServersRowsAndOwnRankAndAFailedTabOffersAReload()
		{
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "saga-ranking-" + Guid.NewGuid().ToString("N"));
			PlayerLoop.FixedFrameTime = 1f / 30f;
			using (StandInServers servers = StandInServers.Start(new StandInOptions { AuthPort = 0, Log = null }))
			{
				SagaPlayer.Program.Boot(servers);
				// the title is ready once its version check brought the server's pages and the loading indicator is gone
				Assert.True(Until(() => ActiveScene() == "Start", 60));
				Assert.True(Until(() => Authentication.Instance.wwwUrls["terms_url"].StartsWith(servers.HttpUrl) && !LoadingManager.Instance.IsShowLoading && !LoadingManager.Instance.isFadeing, 60));
				Assert.Equal("ok", Run("call StartMain OnStartButton").Trim());
				Assert.True(Until(() => ActiveScene() == "Home" && Scene().Contains("\"Stand-in Player\""), 120), "home is not reached");
				Run("call HomeMain PressRankingButton");

				// the total power tab: the rows by score, the player's own row 4th with its score
				Assert.True(Until(() => Scene().Contains("rankingScroll/4/playerNameText \"Brann\""), 60), Scene());
				string scene = Scene();
				Assert.Contains("rankingScroll/0/playerNameText \"Marika\"", scene);
				Assert.Contains("rankingScroll/0/messageText \"48200\"", scene);
				Assert.Contains("rankingScroll/4/playerRankText \"5\"", scene);
				Assert.Contains("playerItem/playerRankText \"4\"", scene);
				Assert.Contains("playerItem/messageText \"3100\"", scene);

				// the event tab: its own rows and rank
				Assert.StartsWith("tapped", Run("tap Tab10"));
				Assert.True(Until(() => Scene().Contains("rankingScroll/0/playerNameText \"Vesna\""), 30), Scene());
				Assert.Contains("playerItem/messageText \"980\"", Scene());

				// a row's description shows that player's details
				Run("tap rankingScroll/1/descriptionButton");
				Assert.True(Until(() => Scene().Contains("OtherPlayerInformation(Clone)/playerNameText \"Tobin\""), 30), Scene());
				Run("tap Popup/CloseButton");

				// the tab whose answer fails offers a reload, which asks for the tabs again
				Run("tap Tab3");
				Assert.True(Until(() => Scene().Contains("ModalDialog/Buttons/Button"), 30), Scene());
				Run("tap ModalDialog/Buttons/Button");
				Assert.True(Until(() => Scene().Contains("rankingScroll/0/playerNameText \"Marika\""), 60), Scene());
				Run("quit");
			}
		}

		static string Run(string _command)
		{
			StringWriter output = new StringWriter();
			SagaPlayer.Program.Execute(_command, output);
			return output.ToString();
		}

		static bool Until(Func<bool> _condition, int _seconds)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(_seconds);
			while (DateTime.UtcNow < end)
			{
				if (_condition()) return true;
				if (!PlayerLoop.RunFrame()) break;
				Thread.Sleep(2);
			}
			return _condition();
		}

		static string ActiveScene()
		{
			return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		}

		static string Scene()
		{
			return Run("scene");
		}
	}
}
