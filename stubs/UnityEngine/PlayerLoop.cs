// Stand-in for Unity's player loop and UnityEngine.Time: the frame loop that the start program drives (engine not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;

// the test suite starts each of its classes in a new world (PlayerLoop.Restart)
[assembly: InternalsVisibleTo("Saga.Tests")]

namespace UnityEngine
{
	// The start program drives the game with this: register scenes, load the first one, then call RunFrame until it returns false.
	public static class PlayerLoop
	{
		// seconds a frame advances the game clock; 0 = the real time elapsed since the previous frame
		public static float FixedFrameTime = 0f;

		public static bool QuitRequested { get { return Engine.quitRequested; } }

		// a scene of the game: its name and the root components built for it, each on its own root GameObject
		public static void RegisterScene(string sceneName, params Type[] rootComponents)
		{
			SceneManagement.SceneManager.Register(sceneName, rootComponents, null);
		}

		// the same with a name for each root (null: its component's class name); a Transform root is a plain object
		public static void RegisterScene(string sceneName, string[] rootNames, Type[] rootComponents)
		{
			SceneManagement.SceneManager.Register(sceneName, rootComponents, rootNames);
		}

		public static void LoadFirstScene(string sceneName)
		{
			SceneManagement.SceneManager.LoadScene(sceneName);
		}

		// the world a new player process starts with: the old one quits, every object goes (DontDestroyOnLoad
		// ones and loaded prefabs too) with the frame work left pending, and the scene table and the kept keys start over
		internal static void Restart()
		{
			Engine.Restart();
			FixedFrameTime = 0f;
			Time.timeScale = 1f;
			SceneManagement.SceneManager.Restart();
			PlayerPrefs.StoragePath = null;
		}

		// runs one frame; false once Application.Quit was called
		public static bool RunFrame()
		{
			Engine.RunFrame(FixedFrameTime);
			return !Engine.quitRequested;
		}

		// the player going to the background (true) or coming back (false): OnApplicationPause / OnApplicationFocus to every script
		public static void SetPaused(bool paused)
		{
			Application.RaiseFocus(!paused);
			foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
			{
				if (mb.destroyed || !mb.awoken) continue;
				Messages.Send(mb, "OnApplicationFocus", !paused);
				Messages.Send(mb, "OnApplicationPause", paused);
			}
		}

		// runs frames until quit or until maxFrames (0 = no limit) have run; on the real clock it keeps
		// to Application.targetFrameRate (30 when unset, as on a phone)
		public static void Run(int maxFrames)
		{
			for (int i = 0; maxFrames <= 0 || i < maxFrames; i++)
			{
				double start = Time.clock.Elapsed.TotalSeconds;
				if (!RunFrame()) break;
				if (FixedFrameTime > 0f) continue;
				double period = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
				double left = period - (Time.clock.Elapsed.TotalSeconds - start);
				if (left > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(left));
			}
		}

		// runs frames until the condition holds or maxFrames have run; true if it held
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				if (!RunFrame()) return condition();
			}
			return condition();
		}
	}

	public static class Time
	{
		internal static float timeValue, deltaTimeValue, unscaledTimeValue, unscaledDeltaTimeValue, levelLoadTime;
		internal static int frameCountValue;
		internal static readonly Stopwatch clock = Stopwatch.StartNew();

		public static float time { get { return timeValue; } }
		public static float deltaTime { get { return deltaTimeValue; } }
		public static float unscaledTime { get { return unscaledTimeValue; } }
		public static float unscaledDeltaTime { get { return unscaledDeltaTimeValue; } }
		public static float smoothDeltaTime { get { return deltaTimeValue; } }
		public static float fixedTime { get { return timeValue; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedUnscaledTime { get { return unscaledTimeValue; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get { return frameCountValue; } }
		public static int renderedFrameCount { get { return frameCountValue; } }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
		public static float timeSinceLevelLoad { get { return timeValue - levelLoadTime; } }
		public static int captureFramerate { get; set; }
	}

	// The stand-in's engine state: every GameObject, the lifecycle, coroutines, deferred destroys.
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly HashSet<MonoBehaviour> invokers = new HashSet<MonoBehaviour>();
		internal static readonly List<Action> pollers = new List<Action>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static bool quitRequested;
		static double lastFrameClock = -1;

		// --- registry ---

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.isAsset && !go.transform.root.gameObject.isAsset) yield return go;
		}

		internal static IEnumerable<Object> FindLive(Type type, bool includeInactive)
		{
			if (type == typeof(GameObject) || type == typeof(Object))
			{
				foreach (GameObject go in LiveObjects())
					if (includeInactive || go.activeInHierarchy) yield return go;
				if (type == typeof(GameObject)) yield break;
			}
			foreach (GameObject go in LiveObjects())
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (c.destroyed || !type.IsInstanceOfType(c)) continue;
					if (!includeInactive && c is Behaviour && !((Behaviour)c).enabled) continue;
					yield return c;
				}
			}
		}

		internal static int RootSiblingIndex(Transform t)
		{
			int i = 0;
			foreach (GameObject go in LiveObjects())
			{
				if (go.transform.parent != null || go.sceneHandle != t.gameObject.sceneHandle) continue;
				if (go.transform == t) return i;
				i++;
			}
			return 0;
		}

		internal static object Create(Type type)
		{
			return Activator.CreateInstance(type, true);
		}

		static readonly Dictionary<Type, List<Type>> concrete = new Dictionary<Type, List<Type>>();

		// the kind a scene would most likely hold for an abstract reference
		static readonly Dictionary<string, string> preferred = new Dictionary<string, string>
		{
			{ "UnityEngine.Renderer", "UnityEngine.MeshRenderer" },
			{ "UnityEngine.Collider", "UnityEngine.BoxCollider" },
			{ "UnityEngine.UI.Graphic", "UnityEngine.UI.Image" },
			{ "UnityEngine.UI.MaskableGraphic", "UnityEngine.UI.Image" },
			{ "UnityEngine.UI.Selectable", "UnityEngine.UI.Button" },
		};

		internal static IEnumerable<Type> TypesOf(Assembly a)
		{
			Type[] types;
			try { types = a.GetTypes(); }
			catch (ReflectionTypeLoadException e) { types = e.Types; }
			foreach (Type t in types) if (t != null) yield return t;
		}

		// a non-abstract class for an abstract type (Renderer, Collider, Graphic, uTweener...): the preferred one, else the first of its kinds
		internal static Type ConcreteType(Type type)
		{
			if (!type.IsAbstract && !type.IsInterface) return type;
			List<Type> kinds = KindsOf(type);
			string want;
			if (type.FullName != null && preferred.TryGetValue(type.FullName, out want))
				foreach (Type t in kinds) if (t.FullName == want) return t;
			return kinds.Count > 0 ? kinds[0] : null;
		}

		// the non-abstract classes of a type (itself among them), the least derived first
		internal static List<Type> KindsOf(Type type)
		{
			List<Type> found;
			if (concrete.TryGetValue(type, out found)) return found;
			found = new List<Type>();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (Type t in TypesOf(a))
					if (!t.IsAbstract && !t.IsGenericTypeDefinition && type.IsAssignableFrom(t) && typeof(Object).IsAssignableFrom(t)) found.Add(t);
			found.Sort((x, y) =>
			{
				int dx = Depth(x), dy = Depth(y);
				return dx != dy ? dx.CompareTo(dy) : string.CompareOrdinal(x.FullName, y.FullName);
			});
			concrete[type] = found;
			return found;
		}

		static int Depth(Type t)
		{
			int d = 0;
			for (; t != null; t = t.BaseType) d++;
			return d;
		}

		// --- lifecycle ---

		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> lifecycleCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal static MethodInfo Lifecycle(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!lifecycleCache.TryGetValue(type, out byName)) lifecycleCache[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (!byName.TryGetValue(name, out m))
			{
				m = Messages.FindNoArgs(type, name);
				byName[name] = m;
			}
			return m;
		}

		internal static object CallLifecycle(MonoBehaviour mb, string name)
		{
			MethodInfo m = Lifecycle(mb.GetType(), name);
			if (m == null) return null;
			return Messages.Call(mb, m, null);
		}

		internal static void OnComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			behaviours.Add(mb);
			Refresh(mb);
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb != null) Refresh(mb);
		}

		// brings a script's Awake/OnEnable/OnDisable state in line with its object's activity and its enabled flag
		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb.go == null) return;
			bool active = !mb.destroyed && !mb.destroyPending && mb.go.activeInHierarchy;
			if (active && !mb.awoken)
			{
				mb.awoken = true;
				CallLifecycle(mb, "Awake");
				active = !mb.destroyed && mb.go.activeInHierarchy;
			}
			if (!active && !mb.destroyed)
				foreach (Coroutine c in mb.coroutines.ToArray()) c.Stop();
			bool shouldBeEnabled = active && mb.enabled;
			if (shouldBeEnabled && !mb.onEnableCalled)
			{
				mb.onEnableCalled = true;
				CallLifecycle(mb, "OnEnable");
			}
			else if (!shouldBeEnabled && mb.onEnableCalled)
			{
				mb.onEnableCalled = false;
				CallLifecycle(mb, "OnDisable");
			}
		}

		// after SetActive or a reparent: every script under the object, in hierarchy order
		internal static void RefreshTree(GameObject go)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			Collect(go, list);
			foreach (MonoBehaviour mb in list) Refresh(mb);
		}

		static void Collect(GameObject go, List<MonoBehaviour> list)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) list.Add((MonoBehaviour)c);
			foreach (Transform t in go.transform.children.ToArray()) Collect(t.gameObject, list);
		}

		// --- destruction ---

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (delay <= 0f) obj.destroyPending = true;
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) { DestroyGameObject(go); return; }
			Transform tr = obj as Transform;
			if (tr != null) { DestroyGameObject(tr.gameObject); return; }
			Component c = obj as Component;
			if (c != null) { DestroyComponent(c); return; }
			obj.destroyed = true;
			Messages.Send(obj, "OnDestroy", null);
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed) return;
			// scripts see OnDisable for the whole tree first, then the tree goes away child-first
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			Collect(go, list);
			foreach (MonoBehaviour mb in list)
			{
				if (mb.onEnableCalled)
				{
					mb.onEnableCalled = false;
					CallLifecycle(mb, "OnDisable");
				}
			}
			DestroyTree(go);
			Transform parent = go.transform.parentTr;
			if (parent != null) parent.children.Remove(go.transform);
			go.transform.parentTr = null;
		}

		// a parent's scripts go first, so that their OnDestroy still finds the children
		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is Transform) continue;
				DestroyComponent(c);
			}
			foreach (Transform t in go.transform.children.ToArray()) DestroyTree(t.gameObject);
			go.transform.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.onEnableCalled)
				{
					mb.onEnableCalled = false;
					CallLifecycle(mb, "OnDisable");
				}
				foreach (Coroutine co in mb.coroutines.ToArray()) co.Stop();
				mb.invokes.Clear();
				bool wasAwake = mb.awoken;
				mb.destroyed = true;
				behaviours.Remove(mb);
				if (wasAwake) CallLifecycle(mb, "OnDestroy");
			}
			c.destroyed = true;
			if (c.go != null) c.go.components.Remove(c);
		}

		// --- the frame ---

		internal static void RunFrame(float fixedFrameTime)
		{
			double now = Time.clock.Elapsed.TotalSeconds;
			float dt;
			if (fixedFrameTime > 0f) dt = fixedFrameTime;
			else dt = lastFrameClock < 0 ? 0.02f : (float)(now - lastFrameClock);
			lastFrameClock = now;
			if (dt > Time.maximumDeltaTime) dt = Time.maximumDeltaTime;
			Time.frameCountValue++;
			Time.unscaledDeltaTimeValue = dt;
			Time.unscaledTimeValue += dt;
			Time.deltaTimeValue = dt * Time.timeScale;
			Time.timeValue += Time.deltaTimeValue;

			foreach (Action p in pollers.ToArray()) Guard(p);

			Guard(SceneManagement.SceneManager.RunPendingLoad);

			// Start before the first Update
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.started || !mb.onEnableCalled || mb.destroyed) continue;
				mb.started = true;
				object r = CallLifecycle(mb, "Start");
				if (r is IEnumerator && !mb.destroyed && mb.go.activeInHierarchy) mb.StartCoroutine((IEnumerator)r);
			}

			MonoBehaviour[] snapshot = behaviours.ToArray();
			foreach (MonoBehaviour mb in snapshot)
				if (mb.started && mb.onEnableCalled && !mb.destroyed) CallLifecycle(mb, "FixedUpdate");
			foreach (MonoBehaviour mb in snapshot)
				if (mb.started && mb.onEnableCalled && !mb.destroyed) CallLifecycle(mb, "Update");

			RunInvokes();

			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.Stop(); continue; }
				if (c.wait != Coroutine.Wait.EndOfFrame && c.ReadyInUpdate()) c.Step();
			}
			coroutines.RemoveAll(c => c.done);

			foreach (MonoBehaviour mb in snapshot)
				if (mb.started && mb.onEnableCalled && !mb.destroyed) CallLifecycle(mb, "LateUpdate");

			// canvases are brought up to date before the frame would be drawn
			Guard(Canvas.ForceUpdateCanvases);

			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.wait != Coroutine.Wait.EndOfFrame || Time.frameCount < c.readyFrame - 1) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.Stop(); continue; }
				c.Step();
			}
			coroutines.RemoveAll(c => c.done);

			RunDestroys();
			Input.EndFrame();
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in new List<MonoBehaviour>(invokers))
			{
				if (mb.destroyed) { invokers.Remove(mb); continue; }
				foreach (Invocation inv in mb.invokes.ToArray())
				{
					if (Time.time < inv.due || !mb.invokes.Contains(inv)) continue;
					if (inv.repeat > 0f) inv.due += inv.repeat;
					else mb.invokes.Remove(inv);
					MethodInfo m = Messages.FindNoArgs(mb.GetType(), inv.method);
					if (m == null) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.method + " couldn't be called.");
					else Messages.Call(mb, m, null);
					if (mb.destroyed) break;
				}
				if (mb.invokes.Count == 0) invokers.Remove(mb);
			}
		}

		static void RunDestroys()
		{
			List<KeyValuePair<Object, float>> due = pendingDestroys.FindAll(p => p.Value <= Time.time);
			pendingDestroys.RemoveAll(p => p.Value <= Time.time);
			foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
		}

		// a scene change: every root object not kept with DontDestroyOnLoad goes
		internal static void DestroySceneObjects()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.isAsset && go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
		}

		internal static void Restart()
		{
			Quit();
			// newest first, so a scene's OnDestroy still reaches the kept objects; a singleton remade on the way goes in the next pass
			for (int pass = 0; pass < 10 && objects.Count > 0; pass++)
			{
				List<GameObject> roots = objects.FindAll(go => go.transform.parentTr == null);
				roots.Reverse();
				foreach (GameObject go in roots) DestroyNow(go);
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokers.Clear();
			pendingDestroys.Clear();
			quitRequested = false;
			lastFrameClock = -1;
		}

		internal static void Quit()
		{
			if (quitRequested) return;
			quitRequested = true;
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.awoken) CallLifecycle(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
		}
	}
}
