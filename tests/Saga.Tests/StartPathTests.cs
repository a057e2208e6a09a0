using System;
using System.IO;
using System.Reflection;
using System.Threading;
using StandIn.Server;
using UnityEngine;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The player program's path: splash, CI animation, title, then the start button into the home
	/// screen, against the stand-in servers.
	/// </summary>
	public class StartPathTests : IClassFixture<World>
	{
		[Fact]
		public void StartButtonLeadsHomeShowingThePlayersName()
		{
			// A fresh temp folder made unique by a GUID, so no saved data from an earlier run
			// carries over.
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "saga-start-" + Guid.NewGuid().ToString("N"));
			PlayerLoop.FixedFrameTime = 1f / 30f;
			using (StandInServers servers = StandInServers.Start(new StandInOptions { AuthPort = 0, Log = null }))
			{
				SagaPlayer.Program.Boot(servers);

				Assert.True(Until(() => ActiveScene() == "Start", 60), "the title scene is not reached");
				// the title is ready once its version check brought the server's pages and the loading indicator is gone
				Assert.True(Until(() => PagesFrom(servers.HttpUrl) && !LoadingShown(), 60), "the title's version check does not finish");

				Assert.Equal("ok", SagaPlayer.Program.Call("StartMain", "OnStartButton", new string[0]));

				string name = Wire.Str(Wire.Get(servers.State.Section("player"), "name"));
				Assert.True(Until(() => ActiveScene() == "Home" && Scene().Contains("\"" + name + "\""), 120),
					"the home scene does not show the player's name:\n" + Scene());
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}

		/// <summary>Boots the player on a fresh device against new stand-in servers and presses start, until the home screen is up.</summary>
		internal static StandInServers Home(string _device)
		{
			// The device name only labels the folder; the GUID keeps runs from sharing saved data.
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "saga-" + _device + "-" + Guid.NewGuid().ToString("N"));
			PlayerLoop.FixedFrameTime = 1f / 30f;
			StandInServers servers = StandInServers.Start(new StandInOptions { AuthPort = 0, Log = null });
			SagaPlayer.Program.Boot(servers);
			Assert.True(Until(() => ActiveScene() == "Start" && PagesFrom(servers.HttpUrl) && !LoadingShown(), 60));
			SagaPlayer.Program.Call("StartMain", "OnStartButton", new string[0]);
			Assert.True(Until(() => ActiveScene() == "Home" && !LoadingShown(), 120));
			return servers;
		}

		internal static bool Until(Func<bool> _condition, int _seconds)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(_seconds);
			while (DateTime.UtcNow < end)
			{
				if (_condition()) return true;
				// When a frame cannot be run the loop ends early; either way the condition is
				// checked once more before giving up.
				if (!PlayerLoop.RunFrame()) break;
				Thread.Sleep(2);
			}
			return _condition();
		}

		internal static string ActiveScene()
		{
			return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		}

		internal static string Scene()
		{
			StringWriter print = new StringWriter();
			SagaPlayer.Program.PrintScene(print);
			return print.ToString();
		}

		internal static bool PagesFrom(string _url)
		{
			Type type = SagaPlayer.Program.FindType("Authentication");
			// The private static instance is null until Authentication exists, which counts as no
			// pages yet.
			object auth = type.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			if (auth == null) return false;
			var pages = (System.Collections.Generic.Dictionary<string, string>)type.GetProperty("wwwUrls").GetValue(auth);
			// A terms address starting with these servers' HTTP address shows the version check
			// was answered by them.
			return pages != null && pages["terms_url"].StartsWith(_url);
		}

		internal static bool LoadingShown()
		{
			Type type = SagaPlayer.Program.FindType("LoadingManager");
			object loading = type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static).GetValue(null);
			// Counts as loading while the indicator shows or a fade is still running.
			return (bool)type.GetProperty("IsShowLoading").GetValue(loading) || (bool)type.GetProperty("isFadeing").GetValue(loading);
		}
	}
}
