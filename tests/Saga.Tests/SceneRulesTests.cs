using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Saga.Characters;
using StandIn.Server;
using UnityEngine;
using Xunit;

namespace Saga.Tests
{
	/// <summary>
	/// The engine stand-in's scene rules: what a scene loaded through SceneManager after the start path holds
	/// in the serialized references that no scene file gives.
	/// </summary>
	public class SceneRulesTests : IClassFixture<SceneRulesTests.Home>
	{
		/// <summary>The player booted against the stand-in servers and taken from the title to the home screen.</summary>
		public class Home : World, IDisposable
		{
			readonly StandInServers servers;

			public Home()
			{
				Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "saga-scenes-" + Guid.NewGuid().ToString("N"));
				PlayerLoop.FixedFrameTime = 1f / 30f;
				servers = StandInServers.Start(new StandInOptions { AuthPort = 0, Log = null });
				SagaPlayer.Program.Boot(servers);
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Start" && StartPathTests.PagesFrom(servers.HttpUrl) && !StartPathTests.LoadingShown(), 60), "the title is not ready");
				Assert.Equal("ok", SagaPlayer.Program.Call("StartMain", "OnStartButton", new string[0]));
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == "Home", 120), "home is not reached");
				PlayerLoop.Run(150);
			}

			public void Dispose()
			{
				SagaPlayer.Program.Execute("quit", TextWriter.Null);
				servers.Dispose();
			}
		}

		public SceneRulesTests(Home _home)
		{
		}

		/// <summary>Loads the scene as a button does, and gives its main once it has settled, with the exceptions logged on the way.</summary>
		static T Load<T>(SceneManager.SceneId _id, string _scene, List<string> _exceptions) where T : SceneMainBase
		{
			Application.LogCallback log = (string _text, string _stack, LogType _type) =>
			{
				if (_type == LogType.Exception) _exceptions.Add(_text + "\n" + _stack);
			};
			Application.logMessageReceived += log;
			try
			{
				Assert.True(StartPathTests.Until(() => SceneManager.Instance.LoadScene(_id), 30));
				Assert.True(StartPathTests.Until(() => StartPathTests.ActiveScene() == _scene, 60), _scene + " is not reached");
				PlayerLoop.Run(150);
			}
			finally
			{
				Application.logMessageReceived -= log;
			}
			UnityEngine.Object[] mains = UnityEngine.Object.FindObjectsOfTypeAll(typeof(SceneMainBase));
			Assert.Single(mains);
			return Assert.IsType<T>(mains[0]);
		}

		static object Field(object _owner, string _name)
		{
			for (Type type = _owner.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(_name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (field != null) return field.GetValue(_owner);
			}
			throw new MissingFieldException(_owner.GetType().Name, _name);
		}

		[Fact]
		public void CharacterListHoldsOneMainAndLiveNestedViewsListsAndTweens()
		{
			List<string> exceptions = new List<string>();
			CharactersMain main = Load<CharactersMain>(SceneManager.SceneId.CHARACTER_LIST, "CharacterList", exceptions);
			Assert.Empty(exceptions);

			// a reference back to what the scene holds is that object, not a second blank one
			CharactersViewState viewState = (CharactersViewState)Field(main, "viewStateForRestore");
			Assert.Same(main, Field(viewState, "mainScript"));
			Assert.Same(viewState, Field(Field(viewState, "viewModel"), "viewState"));
			EquipmentsUIView equipments = (EquipmentsUIView)Field(main, "equipmentsUIView");
			Assert.Same(equipments, Field(viewState, "equipUIView"));
			Assert.Same(main, Field(equipments, "mainScriptForBackButton"));

			// the abstract tween is a concrete one; the listeners' list holds the views that listen
			Assert.IsAssignableFrom<uTools.uTweener>(Field(viewState, "statusTweener"));
			Assert.Contains(viewState.gameObject, main.notifyGameObjects);

			// no depth cut: the equipment view's scroll has its cell prototype, as a UI object
			InfiniteScroll scroll = (InfiniteScroll)Field(Field(equipments, "horizonScroll"), "infiniteScroll");
			Assert.IsType<RectTransform>(scroll.transform);
			Assert.NotNull(Field(scroll, "m_itemBase"));
		}

		[Fact]
		public void PanelsTheCodeOpensStayInactiveUntilOpened()
		{
			OptionMain main = Load<OptionMain>(SceneManager.SceneId.OPTION, "Option", new List<string>());
			GameObject menu = (GameObject)Field(main, "optionMenu");
			GameObject official = (GameObject)Field(main, "officialInformation");
			Assert.True(menu.activeSelf, "the menu, which only a back press shows again, is shown at start");
			Assert.False(official.activeSelf);
			Assert.False(((GameObject)Field(main, "gameSetting")).activeSelf);

			main.PressOfficialInformationButton();
			Assert.True(official.activeSelf);
			Assert.False(menu.activeSelf);
			main.PressBackButton();
			Assert.True(menu.activeSelf);
			Assert.False(official.activeSelf);
		}
	}
}
