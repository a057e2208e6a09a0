using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Saga.Tests
{
	/// <summary>
	/// A test class's own world, as a new player process on a fresh install starts it: the game's Lua state
	/// closed, then the engine's world restarted (the old player quits, so Network disconnects its sessions;
	/// every object goes, so GameManager, Network, SceneManager and the other component singletons are made
	/// afresh on their next use), data folders of its own (nothing a class before kept on disk, such as saved
	/// keys or the bundles' saved version, is seen), and the game's plain singletons and I18n's tables dropped.
	/// Every test class takes it as its class fixture (IClassFixture&lt;World&gt;), or derives its own fixture
	/// from it, so it comes before the class's set-up.
	/// </summary>
	public class World
	{
		public World()
		{
			if (Made<LuaManager>.Instance != null)
			{
				LuaManager.Instance.Exit();
			}
			if (Made<EffectManager>.Instance != null)
			{
				EffectManager.Instance.Dispose();
			}
			PlayerLoop.Restart();
			string device = Path.Combine(Path.GetTempPath(), "saga-world-" + Guid.NewGuid().ToString("N"));
			Application.persistentDataPath = Path.Combine(device, "persistent");
			Application.temporaryCachePath = Path.Combine(device, "cache");
			Made<NotificationCenter>.Drop();
			Made<EffectManager>.Drop();
			Made<BattleLogicManager>.Drop();
			Made<LuaManager>.Drop();
			Made<Quest>.Drop();
			Made<LuaBridge>.Drop();
			Made<ResourceManager>.Drop();
			Made<AteamidManager>.Drop();
			// I18n keeps its text tables, loads still pending from the old world among them, and has no teardown
			typeof(I18n).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		/// <summary>A plain singleton's instance as its Instance getter sees it (null while none is made).</summary>
		class Made<T> : Singleton<T> where T : class, new()
		{
			public static new T Instance { get { return instance; } }

			public static void Drop()
			{
				instance = null;
			}
		}
	}
}
