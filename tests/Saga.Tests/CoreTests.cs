using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Saga;
using Frog.AssetBundles;
using Saga.SafeValue;
using StandIn.Server;
using UnityEngine;
using Xunit;
using SceneId = Saga.SceneManager.SceneId;

namespace Saga.Tests
{
	/// <summary>
	/// The framework and the game data: packet dispatch, the socket's request order, the auth key
	/// exchange, scenes, the masters and the holders, against the stand-in servers.
	/// </summary>
	public class CoreTests : IClassFixture<CoreTests.Online>
	{
		/// <summary>The stand-in servers, and the game logged in and its data loaded as the title does it.</summary>
		public class Online : World, IDisposable
		{
			public readonly StandInServers Servers;
			bool started;

			public Online()
			{
				Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "saga-core-" + Guid.NewGuid().ToString("N"));
				PlayerLoop.FixedFrameTime = 1f / 30f;
				Servers = StandInServers.Start(new StandInOptions { AuthPort = 0, Log = null });
				PlatformSdk.Register();
				Answers.UiPrefabs();
				SagaPlayer.Program.PointAt(Servers);
			}

			public void Ensure()
			{
				if (!Network.Instance.GameServer.IsConnected())
				{
					IMessage answer = null;
					Authentication.Instance.Auth(Servers.AuthUrl, (IMessage _msg) => answer = _msg);
					Assert.True(Until(() => answer != null && Network.Instance.GameServer.IsConnected()), "not logged in");
				}
				if (ResourceManager.Instance.GetUpdateState().state != AssetBundleManager.UpdateState.UPDATED)
				{
					// the title's resource set-up: the bundle list from the address the version check gave
					ResourceManager.Instance.CheckAssetBundles();
					Assert.True(Until(() => ResourceManager.Instance.GetUpdateState().state == AssetBundleManager.UpdateState.UPDATE), "no bundle list");
					ResourceManager.Instance.UpdateAssetBundles(true);
					Assert.True(Until(() => ResourceManager.Instance.GetUpdateState().state == AssetBundleManager.UpdateState.UPDATED), "the bundles do not load");
				}
				if (!started)
				{
					started = true;
					// the scene's main runs it, as GameManager stops its own coroutines on the way
					SceneManager.Instance.StartCoroutine(GameManager.Instance.InitializeGameData());
				}
				Assert.True(Until(() => GameManager.Instance.IsInitializedGameData), "the game data does not load");
			}

			public void Dispose()
			{
				Network.Instance.GameServer.Disconnect();
				Servers.Dispose();
			}
		}

		readonly Online online;

		public CoreTests(Online _online)
		{
			online = _online;
		}

		static bool Until(Func<bool> _condition, int _seconds = 30)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(_seconds);
			while (DateTime.UtcNow < end)
			{
				if (_condition()) return true;
				PlayerLoop.RunFrame();
				Thread.Sleep(2);
			}
			return _condition();
		}

		[Fact]
		public void RequestIsAnsweredThroughItsDispatchedHandler()
		{
			online.Ensure();
			CharactersHolder holder = GameManager.Instance.charactersHolder;
			holder.UptodateHolder();
			Assert.True(holder.IsWaiting);
			Assert.True(Until(() => !holder.IsWaiting), "the reply to PK_CHARACTER_INITIALIZE does not reach its handler");
		}

		[Fact]
		public void NetworkRoutesRepliesByTheirStateCode()
		{
			online.Ensure();
			Feature feature = GameManager.GetFeature();
			ItemHolder items = GameManager.Instance.itemHolder;
			int amount = items.Get(1001).amount;
			Func<int, Dictionary<string, object>> features = (int _state) => new Dictionary<string, object>()
				{ { "state_code", _state }, { "features", new Dictionary<string, object>() { { "tower", 1 } } } };
			try
			{
				// 11: the session failed; the reply reaches no handler
				Answers.Arrive(PacketMessage.Create(PacketConst.PK_PLAYER_CHECK_UNLOCK_FEATURE_ALL, features(11)));
				Assert.True(Network.Instance.IsSessionFail);
				Assert.False(feature.IsOpened("tower"));
				// 19: maintenance; only the auth packets (101..199) reach handlers
				Answers.Arrive(PacketMessage.Create(PacketConst.PK_PLAYER_CHECK_UNLOCK_FEATURE_ALL, features(19)));
				Assert.True(Network.Instance.IsServerMaintenance);
				Assert.False(feature.IsOpened("tower"));
				// a failing reply its handler reports raises the error notification and a popup
				int notified = 0;
				Action count = () => notified++;
				Network.Instance.errorNotification += count;
				Answers.Arrive(PacketMessage.Create(PacketConst.PK_PLAYER_CHECK_UNLOCK_FEATURE_ALL, features(2)));
				Network.Instance.errorNotification -= count;
				Assert.Equal(1, notified);
				Assert.Single(Answers.TakeMessages());
				// a failing reply updates no holder
				Answers.Arrive(PacketMessage.Create(PacketConst.PK_ITEM_LIST_BY_IDS, new Dictionary<string, object>()
					{ { "state_code", 2 }, { "items", "{\"1001\":{\"item_id\":1001,\"amount\":" + (amount + 7) + "}}" } }));
				Assert.Equal(amount, items.Get(1001).amount);
				// an OK reply reaches both
				Answers.Arrive(PacketMessage.Create(PacketConst.PK_ITEM_LIST_BY_IDS, new Dictionary<string, object>()
					{ { "state_code", 1 }, { "items", "{\"1001\":{\"item_id\":1001,\"amount\":" + (amount + 7) + "}}" } }));
				Assert.Equal(amount + 7, items.Get(1001).amount);
				Answers.Arrive(PacketMessage.Create(PacketConst.PK_PLAYER_CHECK_UNLOCK_FEATURE_ALL, features(1)));
				Assert.True(feature.IsOpened("tower"));
			}
			finally
			{
				Network.Instance.ParameterInitialization();
				feature.CheckUnlockFeatureAll();
				items.SendItemIds(new List<int>() { 1001 });
				Until(() => !feature.waitinig && items.Get(1001).amount == amount, 10);
			}
		}

		/// <summary>The socket without a server: its send path, and a reply arriving as websocket-sharp hands it on.</summary>
		class UnconnectedSocket : SocketClient
		{
			public UnconnectedSocket() : base("ws://127.0.0.1:9") {}
			public void Receive(IMessage _msg) { OnMessageEvent(_msg); }
		}

		static IMessage Reply(IMessage _request)
		{
			return PacketMessage.Deserialize(new Dictionary<string, object>()
				{ { "packet_type", _request.PacketType }, { "sequence", _request.SequenceID }, { "state_code", 1 } });
		}

		[Fact]
		public void SocketSendsOneRequestAtATimeButHeartbeatsAtOnce()
		{
			using (UnconnectedSocket socket = new UnconnectedSocket())
			{
				PacketMessage first = PacketMessage.Create(PacketConst.PK_CHARACTER_GET_LIST);
				PacketMessage second = PacketMessage.Create(PacketConst.PK_ITEM_LIST_BY_IDS);
				PacketMessage third = PacketMessage.Create(PacketConst.PK_PARTY_SAVES);
				PacketMessage heartbeat = PacketMessage.Create(PacketConst.PK_GENERAL_HEART_BEAT);
				socket.Send(first);
				socket.Send(second);
				socket.Send(third);
				socket.Send(heartbeat);
				Assert.Equal(new[] { 2, 1, 1, 2 }, new[] { first.SendState, second.SendState, third.SendState, heartbeat.SendState });

				// a heartbeat or a reply to another request does not release the queue
				socket.Receive(Reply(heartbeat));
				socket.Receive(Reply(third));
				Assert.Equal(1, second.SendState);
				socket.Receive(Reply(first));
				Assert.Equal(2, second.SendState);
				Assert.Equal(1, third.SendState);
				// an aborted request in flight lets the next one go
				socket.OnMessageSendAbort(second);
				Assert.Equal(2, third.SendState);
			}
		}

		[Fact]
		public void AuthExchangesTheSharedKeyAndStoresTheDecryptedAccount()
		{
			online.Ensure();
			RSAUtils.SharedKey = null;
			IMessage answer = null;
			// as the title does it: the auth server's exchange, then the game server
			Authentication.Instance.Auth(online.Servers.AuthUrl, (IMessage _msg) => answer = _msg);
			Assert.True(Until(() => answer != null && Network.Instance.GameServer.IsConnected()), "not logged in");
			Assert.Equal(100, answer.PacketType);
			Assert.True(answer.IsStateOK);
			// the server read the RC4-encrypted auth information, and the game its encrypted answer
			Account account = Account.LoadFromVolatileStorage();
			Assert.Equal(online.Servers.State.AccountId, account.accountId);
			Assert.Equal(online.Servers.State.Hashcode, account.hash);
			Assert.Equal(16, RSAUtils.SharedKey.Length);

			RC4 rc4 = new RC4();
			rc4.SetKey(RSAUtils.SharedKey);
			byte[] sealedText = rc4.Encrypt("{\"score\":12}");
			Assert.NotEqual(System.Text.Encoding.UTF8.GetBytes("{\"score\":12}"), sealedText);
			Assert.Equal("{\"score\":12}", rc4.Decrypt(sealedText));
			// without a shared key Authentication reports the failed decryption
			Assert.Throws<KeyNotException>(() => new RC4().Decrypt(sealedText));
		}

		[Fact]
		public void SceneManagerLoadsScenesByNameKeepsTheirDataAndGoesBack()
		{
			online.Ensure();
			SceneManager scenes = SceneManager.Instance;
			PlayerLoop.RegisterScene("Option");
			PlayerLoop.RegisterScene("Achievement");
			try
			{
				Assert.True(Until(() => scenes.LoadScene(SceneId.OPTION, "from test")));
				Assert.False(scenes.LoadScene(SceneId.ACHIEVEMENT), "a second load starts while one is running");
				Assert.True(Until(() => ActiveScene() == "Option"));
				Assert.Equal(SceneId.OPTION, scenes.CurrentScene);
				Assert.Equal("from test", scenes.LoadSceneData(SceneId.OPTION));

				// no Unity scene of that name, and no scene at all
				Assert.False(scenes.LoadScene(SceneId.BLACKSMITH));
				Assert.False(scenes.LoadScene(SceneId.None));
				Assert.Equal(SceneId.OPTION, scenes.CurrentScene);

				// what the scene registered is disposed when it is left
				System.IO.MemoryStream owned = new System.IO.MemoryStream();
				scenes.SetDisposable(owned);
				Assert.True(scenes.LoadSceneByScheme("scene/?to=achievement&tab=2"));
				Assert.True(Until(() => ActiveScene() == "Achievement"));
				Assert.False(owned.CanRead);
				Assert.Equal("2", ((Dictionary<string, object>)scenes.LoadSceneData(SceneId.ACHIEVEMENT))["tab"]);

				Assert.True(Until(() => scenes.BackScene()));
				Assert.True(Until(() => ActiveScene() == "Option"));
				Assert.Equal(SceneId.OPTION, scenes.CurrentScene);
			}
			finally
			{
				SagaPlayer.Program.RegisterScenes();
			}
		}

		static string ActiveScene()
		{
			return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		}

		[Fact]
		public void MastersLoadFromTheShippedDataWhenTheGameDataLoads()
		{
			online.Ensure();
			Master master = GameManager.Instance.master;
			Assert.True(master.CommonMaster.isInitialized && master.TowerMaster.isInitialized && master.CombineMaster.isInitialized);
			Assert.Equal(3, master.CommonMaster.Data.QUEST_CHANCES_LEFT_MAX);
			Assert.Equal(999999999, master.CommonMaster.Data.MANA_LIMIT);
			Assert.Equal(5, master.CharacterMaster.Data.evolutions.Count);
			Assert.Equal(0, master.EquipmentMaster.Data.levels[0].expAccumulated);
			// look-ups of what the data does not hold answer null
			Assert.Null(master.CharacterOffsetMaster.Data.GetCharacterOffset(999001));
			Assert.Null(master.ShopMaster.Data.GetMedalDataByName("no such medal"));
		}

		[Fact]
		public void HoldersFillFromTheServersAnswers()
		{
			online.Ensure();
			GameManager game = GameManager.Instance;
			Assert.NotNull(game.charactersHolder.Get(101001));
			Assert.Equal(2, game.charactersHolder.Get(103001).level);
			Assert.Null(game.charactersHolder.Get(999999));
			Assert.Equal(5, game.itemHolder.Get(1001).amount);
			Assert.Equal(0, game.itemHolder.Get(999999).amount);
			Assert.Equal(10, game.equipmentHolder.GetCount());
			Assert.Equal(520001, game.equipmentHolder.Get(2).equipmentId);
			Assert.True(GameManager.GetFeature().IsOpened("guild"));
			Assert.True(GameManager.GetFeature().IsOpened("equipment_preset"));
			Assert.False(GameManager.GetFeature().IsOpened("no_such_feature"));
			Assert.Equal(new List<int>() { 101001, 102001, 103001 }, game.partyHolder.Get(1).units);
		}

		[Fact]
		public void TamperedSafeValueIsReportedInEveryPacket()
		{
			PropertyInfo flag = typeof(SafeValueFlag).GetProperty("corrupted");
			try
			{
				SafeInt kept = 120;
				Assert.Equal(120, (int)kept);
				Assert.False(PacketMessage.Create(PacketConst.PK_PARTY_SAVES).MessageData.ContainsKey("pandora"));

				object edited = kept;
				FieldInfo masked = typeof(SafeInt).GetField("masked", BindingFlags.NonPublic | BindingFlags.Instance);
				masked.SetValue(edited, (int)masked.GetValue(edited) ^ 0x40);
				// the edited copy is read, and the disagreement recorded
				Assert.Equal(120 ^ 0x40, (int)(SafeInt)edited);
				Assert.True(SafeValueFlag.corrupted);
				Assert.Equal(true, PacketMessage.Create(PacketConst.PK_PARTY_SAVES).MessageData["pandora"]);
			}
			finally
			{
				flag.SetValue(null, false);
			}
		}
	}
}
