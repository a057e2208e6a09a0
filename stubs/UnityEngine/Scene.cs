// Stand-in for Unity's UnityEngine.SceneManagement: scenes are built from a table of scene name -> root components that the start program fills (engine not on this machine).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		readonly int handleValue;

		internal Scene(int handle) { handleValue = handle; }

		public int handle { get { return handleValue; } }
		public string name { get { return SceneManager.NameOf(handleValue); } }
		public int buildIndex { get { return SceneManager.BuildIndexOf(handleValue); } }
		/// <summary>
		/// The path is always built from the name under Assets/Scenes, whatever folder the scene
		/// would sit in within a Unity project.
		/// </summary>
		public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
		public bool isLoaded { get { return SceneManager.IsLoaded(handleValue); } }
		public bool IsValid() { return handleValue > 0; }
		public int rootCount { get { return GetRootGameObjects().Length; } }

		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects())
				if (go.transform.parent == null && !go.keptOnLoad && go.sceneHandle == handleValue) list.Add(go);
			return list.ToArray();
		}

		public static bool operator ==(Scene a, Scene b) { return a.handleValue == b.handleValue; }
		public static bool operator !=(Scene a, Scene b) { return a.handleValue != b.handleValue; }
		public override bool Equals(object other) { return other is Scene && ((Scene)other).handleValue == handleValue; }
		public override int GetHashCode() { return handleValue; }
	}

	public static class SceneManager
	{
		class Entry
		{
			public string name;
			public Type[] roots;
			public string[] names;
		}

		class PendingLoad
		{
			public int index;
			public LoadSceneMode mode;
			public AsyncOperation op;
		}

		static readonly List<Entry> table = new List<Entry>();
		static readonly Dictionary<int, int> handleToIndex = new Dictionary<int, int>();
		static readonly List<int> loaded = new List<int>();
		static int nextHandle = 1;
		static int activeHandle;
		static readonly List<PendingLoad> pending = new List<PendingLoad>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		// the handle new root objects go into (a scene of its own before the first load)
		internal static int ActiveHandle
		{
			get
			{
				// Before any load, asking for the active scene creates a handle with build index
				// -1 and no name, whereas a Unity player always starts with its first scene
				// loaded.
				if (activeHandle == 0)
				{
					activeHandle = nextHandle++;
					handleToIndex[activeHandle] = -1;
					loaded.Add(activeHandle);
				}
				return activeHandle;
			}
		}

		internal static void Register(string sceneName, Type[] roots, string[] names)
		{
			int i = IndexOf(sceneName);
			if (i >= 0) { table[i].roots = roots ?? Type.EmptyTypes; table[i].names = names; }
			else table.Add(new Entry { name = sceneName, roots = roots ?? Type.EmptyTypes, names = names });
		}

		// a class some scene holds as its main (a root object's component)
		internal static bool IsSceneMain(Type type)
		{
			foreach (Entry e in table) if (Array.IndexOf(e.roots, type) >= 0 && type != typeof(Transform)) return true;
			return false;
		}

		internal static int IndexOf(string sceneName)
		{
			if (sceneName == null) return -1;
			string n = sceneName;
			int slash = n.LastIndexOf('/');
			if (slash >= 0) n = n.Substring(slash + 1);
			if (n.EndsWith(".unity")) n = n.Substring(0, n.Length - 6);
			for (int i = 0; i < table.Count; i++) if (table[i].name == n) return i;
			return -1;
		}

		internal static string NameOf(int handle)
		{
			int i;
			if (handle == -1) return "DontDestroyOnLoad";
			if (handleToIndex.TryGetValue(handle, out i) && i >= 0) return table[i].name;
			return "";
		}

		internal static int BuildIndexOf(int handle)
		{
			int i;
			if (handleToIndex.TryGetValue(handle, out i)) return i;
			return -1;
		}

		// a new player process: no scene in the table, loaded or on its way, and no listeners
		internal static void Restart()
		{
			table.Clear();
			handleToIndex.Clear();
			loaded.Clear();
			pending.Clear();
			activeHandle = 0;
			sceneLoaded = null;
			sceneUnloaded = null;
			activeSceneChanged = null;
		}

		internal static bool IsLoaded(int handle) { return loaded.Contains(handle); }

		internal static bool LoadPending { get { return pending.Count > 0; } }

		public static int sceneCount { get { return loaded.Count; } }
		public static int sceneCountInBuildSettings { get { return table.Count; } }

		public static Scene GetActiveScene() { return new Scene(ActiveHandle); }

		public static bool SetActiveScene(Scene scene)
		{
			if (!loaded.Contains(scene.handle)) return false;
			Scene old = GetActiveScene();
			activeHandle = scene.handle;
			if (activeSceneChanged != null) activeSceneChanged(old, scene);
			return true;
		}

		public static Scene GetSceneAt(int index) { return new Scene(loaded[index]); }

		public static Scene GetSceneByName(string name)
		{
			foreach (int h in loaded) if (NameOf(h) == name) return new Scene(h);
			return new Scene(0);
		}

		public static Scene GetSceneByBuildIndex(int buildIndex)
		{
			foreach (int h in loaded) if (BuildIndexOf(h) == buildIndex) return new Scene(h);
			return new Scene(0);
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			int i = IndexOf(sceneName);
			if (i < 0) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings."); return; }
			Queue(i, mode, null);
		}

		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= table.Count) { Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded."); return; }
			Queue(sceneBuildIndex, mode, null);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			int i = IndexOf(sceneName);
			if (i < 0) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings."); return null; }
			AsyncOperation op = new AsyncOperation();
			Queue(i, mode, op);
			return op;
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= table.Count) { Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded."); return null; }
			AsyncOperation op = new AsyncOperation();
			Queue(sceneBuildIndex, mode, op);
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			Scene s = GetSceneByName(sceneName);
			AsyncOperation op = new AsyncOperation();
			// The scene is dropped at once and the operation is already complete; Unity unloads
			// over later frames and refuses to unload the only loaded scene.
			if (s.IsValid()) Unload(s.handle);
			op.Complete();
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			AsyncOperation op = new AsyncOperation();
			if (scene.IsValid()) Unload(scene.handle);
			op.Complete();
			return op;
		}

		public static bool UnloadScene(string sceneName)
		{
			Scene s = GetSceneByName(sceneName);
			if (!s.IsValid()) return false;
			Unload(s.handle);
			return true;
		}

		static void Queue(int index, LoadSceneMode mode, AsyncOperation op)
		{
			pending.Add(new PendingLoad { index = index, mode = mode, op = op });
		}

		static void Unload(int handle)
		{
			foreach (GameObject go in new Scene(handle).GetRootGameObjects()) Engine.DestroyNow(go);
			loaded.Remove(handle);
			if (sceneUnloaded != null) sceneUnloaded(new Scene(handle));
			if (activeHandle == handle) activeHandle = loaded.Count > 0 ? loaded[0] : 0;
		}

		// the frame loop loads what was asked for during the previous frame
		internal static void RunPendingLoad()
		{
			if (pending.Count == 0) return;
			PendingLoad[] loads = pending.ToArray();
			pending.Clear();
			foreach (PendingLoad p in loads)
			{
				if (p.op != null && !p.op.allowSceneActivation) { pending.Add(p); p.op.progressValue = 0.9f; continue; }
				Build(p.index, p.mode);
				if (p.op != null) p.op.Complete();
			}
		}

		static void Build(int index, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				Scene old = activeHandle == 0 ? new Scene(0) : new Scene(activeHandle);
				Engine.DestroySceneObjects();
				foreach (int h in loaded.ToArray())
				{
					loaded.Remove(h);
					if (sceneUnloaded != null) sceneUnloaded(new Scene(h));
				}
				activeHandle = 0;
				Resources.UnloadUnusedAssets();
			}
			int handle = nextHandle++;
			handleToIndex[handle] = index;
			loaded.Add(handle);
			int previousActive = activeHandle;
			activeHandle = handle;
			Time.levelLoadTime = Time.time;

			// every root first with its fields filled, then activated so Awake/OnEnable see a whole scene
			List<GameObject> roots = new List<GameObject>();
			string[] names = table[index].names;
			// Each root is a blank placeholder holding one component of the listed type, with its
			// serialized references filled by AutoFill, not objects read from a scene file as
			// Unity does.
			foreach (Type t in table[index].roots)
			{
				GameObject go = AutoFill.Placeholder(names != null && names[roots.Count] != null ? names[roots.Count] : t.Name);
				go.SetActiveSilently(false);
				roots.Add(go);
				try
				{
					Component c = go.AddComponent(t);
					if (c != null && !(c is Transform)) AutoFill.Fill(c);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			// a named object whose code opens it (a panel) is held inactive, as the scene holds it
			for (int i = 0; i < roots.Count; i++) roots[i].SetActiveSilently(names == null || names[i] == null || !AutoFill.Opens(table[index].roots[i], null));
			foreach (GameObject go in roots) Engine.RefreshTree(go);
			if (mode == LoadSceneMode.Additive && previousActive != 0) activeHandle = previousActive;

			Scene scene = new Scene(handle);
			foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
				if (!mb.destroyed && mb.awoken) Messages.Send(mb, "OnLevelWasLoaded", index);
			if (sceneLoaded != null) sceneLoaded(scene, mode);
		}
	}
}
