using System;
using System.Collections.Generic;
using System.IO;
using StandIn.Server;
using UnityEngine;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// A new player's tutorial (new-player.json, no progress yet) from the start button: the Lua core script runs the
	/// scenario's steps one after another, each progress saved by the server once its answer reaches the script; a
	/// tap out of its step moves nothing; the last step returns to the title, which reads the progress back as done
	/// and goes home.
	/// </summary>
	public class TutorialTests : IClassFixture<World>
	{
		static long Phase(StandInServers _servers)
		{
			return Wire.Long(Wire.Get(Wire.Map(_servers.State.Section("tutorials")["beginner"]), "phase"));
		}

		static bool Title(StandInServers _servers)
		{
			return StartPathTests.ActiveScene() == "Start" && StartPathTests.PagesFrom(_servers.HttpUrl) && !StartPathTests.LoadingShown();
		}

		[Fact]
		public void StepsSaveTheirProgressInOrderAndTheTitleThenGoesHome()
		{
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "saga-tutorial-" + Guid.NewGuid().ToString("N"));
			PlayerLoop.FixedFrameTime = 1f / 30f;
			StandInOptions options = new StandInOptions { AuthPort = 0, Log = null, PlayerDataPath = Path.Combine(AppContext.BaseDirectory, "new-player.json") };
			using (StandInServers servers = StandInServers.Start(options))
			{
				SagaPlayer.Program.Boot(servers);
				Assert.True(StartPathTests.Until(() => Title(servers), 60));
				PlayerInfoTests.Play("call StartMain OnStartButton");
				Assert.True(StartPathTests.Until(() => OptionTests.Message() == "resource_download_completed", 120));
				PlayerInfoTests.Play("tap Buttons/Button");
				Assert.True(StartPathTests.Until(() => OptionTests.Message() == "tutorial_opening", 30));
				Assert.Empty(servers.State.Section("tutorials"));

				PlayerInfoTests.Play("tap Buttons/Button");
				StartPathTests.Until(() => false, 1);
				PlayerInfoTests.Play("tap StartMain/touchFinger");
				Assert.True(StartPathTests.Until(() => OptionTests.Message() == "tutorial_finished", 30));
				Assert.Equal(1L, Phase(servers));

				// the first step's target tapped again during the last step: ignored
				PlayerInfoTests.Play("tap StartMain/touchFinger");
				StartPathTests.Until(() => false, 1);
				Assert.Equal("tutorial_finished", OptionTests.Message());
				Assert.Equal(1L, Phase(servers));

				PlayerInfoTests.Play("tap Buttons/Button");
				Assert.True(StartPathTests.Until(() => Phase(servers) == 9999 && UnityEngine.Object.FindObjectOfType<Tutorials.Tutorial>() == null && Title(servers), 60));
				PlayerInfoTests.Play("call StartMain OnStartButton");
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Home" && !StartPathTests.LoadingShown(), 120));
				Assert.False(Tutorials.Tutorial.isAvailable);
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
			}
		}
	}
}
