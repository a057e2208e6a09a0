// Stand-in for Unity's UnityEngine.GameObject, Component and Behaviour (engine not on this machine).
// An instance of a placeholder prefab adds the component GetComponent asks for, as if the prefab had carried it, except
// one that a script on the object looks for on its own object and tests for null, and none uses untested (a model's
// CharacterPattern, which CharacterBaseView reads only when present): the code tells that its prefab may lack it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's scene objects in plain managed code. A GameObject owns its Transform and a
	/// list of components, and its lookups walk that list and the Transform tree. Named messages
	/// reach scripts by reflection through Messages, which caches the methods it finds for each
	/// type and name.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

	public sealed class GameObject : Object
	{
		internal Transform tr;
		internal readonly List<Component> components = new List<Component>();
		bool activeSelfValue = true;
		string tagValue = "Untagged";
		// true for prefabs and placeholders loaded as assets: they are not in a scene and get no lifecycle
		internal bool isAsset;
		// an instance of a placeholder prefab: GetComponent<T> adds the missing T (the prefab's content is not written),
		// unless the object's scripts test their own lookup of T for null
		internal bool fromPlaceholder;
		internal bool keptOnLoad;
		internal int sceneHandle;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, Type.EmptyTypes) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			sceneHandle = SceneManagement.SceneManager.ActiveHandle;
			tr = new Transform();
			AttachInternal(tr);
			Engine.Register(this);
			if (components != null)
				foreach (Type t in components) AddComponent(t);
		}

		internal void AttachInternal(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelfValue) return false;
				Transform p = tr.parent;
				if (p == null) return !isAsset;
				return p.gameObject.activeInHierarchy;
			}
		}

		// active in its hierarchy, counting a prefab asset's tree as active (searches in prefabs find their components)
		internal bool ActiveIgnoringAsset
		{
			get { return !destroyed && activeSelfValue && (tr.parent == null || tr.parent.gameObject.ActiveIgnoringAsset); }
		}

		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			Engine.RefreshTree(this);
		}

		internal void SetActiveSilently(bool value) { activeSelfValue = value; }

		public bool isStatic { get; set; }

		public string tag { get { return tagValue; } set { tagValue = value ?? "Untagged"; } }
		public bool CompareTag(string tag) { return tagValue == tag; }
		/// <summary>
		/// A plain property: any number is stored, whereas Unity accepts only layers 0 to 31 and
		/// logs an error for others.
		/// </summary>
		public int layer { get; set; }

		public SceneManagement.Scene scene { get { return new SceneManagement.Scene(transform.root.gameObject.keptOnLoad ? -1 : transform.root.gameObject.sceneHandle); } }

		// --- components ---

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (destroyed) return null;
			if (componentType == typeof(Transform)) return tr;
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType.IsInstanceOfType(tr)) return tr;
				Transform replacement = (Transform)Engine.Create(componentType);
				tr.ReplaceWith(replacement);
				return replacement;
			}
			// Unity refuses to add an abstract type and logs an error; this stub instead swaps in
			// whatever type Engine.ConcreteType gives and returns null only when that is null.
			if (componentType.IsAbstract) componentType = Engine.ConcreteType(componentType);
			if (componentType == null) return null;
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type need in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (need != null && FindComponent(need) == null) AddComponent(need);
			}
			Component c = (Component)Engine.Create(componentType);
			AttachInternal(c);
			Engine.OnComponentAdded(c);
			return c;
		}

		// the component if present, never adding one (the stand-in's own lookups)
		internal Component FindComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			if (fromPlaceholder && typeof(Component).IsAssignableFrom(type) && !destroyed && !AutoFill.Optional(this, type))
			{
				// the component is filled before its Awake, as if the prefab had carried it
				bool wasActive = activeSelfValue;
				activeSelfValue = false;
				Component added = AutoFill.Add(this, type);
				activeSelfValue = wasActive;
				if (wasActive) Engine.RefreshTree(this);
				return added;
			}
			return null;
		}

		public T GetComponent<T>() { object c = GetComponent(typeof(T)); return c == null ? default(T) : (T)c; }

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}

		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			GetComponents(list);
			return list.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (Component c in components)
				if (!c.destroyed && c is T) results.Add((T)(object)c);
		}

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

		// a placeholder adds the component to itself only when no child holds one
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component c = FindInChildren(type, includeInactive);
			if (c == null && (includeInactive || ActiveIgnoringAsset)) c = GetComponent(type);
			return c;
		}

		internal Component FindInChildren(Type type, bool includeInactive)
		{
			if (includeInactive || ActiveIgnoringAsset)
			{
				Component c = FindComponent(type);
				if (c != null) return c;
			}
			foreach (Transform child in tr.children)
			{
				Component c = child.gameObject.FindInChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { object c = GetComponentInChildren(typeof(T), includeInactive); return c == null ? default(T) : (T)c; }

		public Component GetComponentInParent(Type type)
		{
			// Unity's GetComponentInParent returns only components on active objects; this walk
			// checks no activeness, so an inactive object or ancestor still yields its component.
			for (Transform t = tr; t != null; t = t.parent)
			{
				Component c = t.gameObject.FindComponent(type);
				if (c != null) return c;
			}
			return GetComponent(type);
		}

		public T GetComponentInParent<T>() { object c = GetComponentInParent(typeof(T)); return c == null ? default(T) : (T)c; }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}

		internal void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			// Only each object's own flag is tested, so with includeInactive false an active
			// object under an inactive parent still gives its components. Unity returns none for
			// objects that are not active in the hierarchy.
			if (!includeInactive && !activeSelfValue) return;
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			foreach (Transform child in tr.children) child.gameObject.CollectInChildren(type, includeInactive, list);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			GetComponentsInChildren(includeInactive, list);
			return list.ToArray();
		}

		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			List<Component> list = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, list);
			foreach (Component c in list) results.Add((T)(object)c);
		}

		public Component[] GetComponentsInParent(Type type) { return GetComponentsInParent(type, false); }

		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			for (Transform t = tr; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject.components)
						if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach (Component c in GetComponentsInParent(typeof(T), includeInactive)) list.Add((T)(object)c);
			return list.ToArray();
		}

		// --- messages ---

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					received |= Messages.Send(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = tr; t != null; t = t.parent)
				foreach (Component c in t.gameObject.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed)
						received |= Messages.Send(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in GetComponentsInChildren(typeof(MonoBehaviour), false))
				received |= Messages.Send(c, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// --- finding ---

		// a path's first object is an active root; the objects under it are found shown or hidden (Transform.Find)
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.Contains("/"))
			{
				bool rooted = name.StartsWith("/");
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Engine.LiveObjects())
				{
					if (go.tr.parent != null || go.name != first || !go.activeInHierarchy) continue;
					if (slash < 0) return go;
					Transform t = go.tr.Find(path.Substring(slash + 1));
					if (t != null) return t.gameObject;
				}
				if (rooted) return null;
				foreach (GameObject go in Engine.LiveObjects())
				{
					if (!go.activeInHierarchy) continue;
					Transform t = go.tr.Find(path);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.LiveObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.LiveObjects())
				if (go.tagValue == tag && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects())
				if (go.tagValue == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			// Unity's CreatePrimitive also assigns the shape's mesh and adds a matching collider
			// (box, sphere, capsule or mesh). Here the object gets only an empty MeshFilter and
			// MeshRenderer, so the type sets just its name.
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			return go;
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.tr; } }

		public override string name
		{
			get { return go == null ? base.name : go.name; }
			set { if (go != null) go.name = value; else base.name = value; }
		}

		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string tag) { return go.CompareTag(tag); }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public bool TryGetComponent<T>(out T component) { return go.TryGetComponent(out component); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public void GetComponents<T>(List<T> results) { go.GetComponents(results); }
		public Component GetComponentInChildren(Type t) { return go.GetComponentInChildren(t); }
		public Component GetComponentInChildren(Type t, bool includeInactive) { return go.GetComponentInChildren(t, includeInactive); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type t) { return go.GetComponentsInChildren(t); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return go.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(List<T> results) { go.GetComponentsInChildren(results); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { go.GetComponentsInChildren(includeInactive, results); }
		public Component GetComponentInParent(Type t) { return go.GetComponentInParent(t); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public Component[] GetComponentsInParent(Type t) { return go.GetComponentsInParent(t); }
		public Component[] GetComponentsInParent(Type t, bool includeInactive) { return go.GetComponentsInParent(t, includeInactive); }
		public T[] GetComponentsInParent<T>() { return go.GetComponentsInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return go.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName) { go.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { go.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { go.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { go.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { go.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				Engine.OnEnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return enabledValue && go != null && go.activeInHierarchy; } }
	}

	// Finds and calls the messages (SendMessage, Invoke) a script declares, whatever their access.
	internal static class Messages
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		internal static MethodInfo[] Find(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!cache.TryGetValue(type, out byName)) cache[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(All))
					if (m.Name == name && !m.IsGenericMethodDefinition && !list.Exists(x => SameSignature(x, m))) list.Add(m);
			}
			found = list.ToArray();
			byName[name] = found;
			return found;
		}

		static bool SameSignature(MethodInfo a, MethodInfo b)
		{
			ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
			if (pa.Length != pb.Length) return false;
			for (int i = 0; i < pa.Length; i++) if (pa[i].ParameterType != pb[i].ParameterType) return false;
			return true;
		}

		internal static MethodInfo FindNoArgs(Type type, string name)
		{
			foreach (MethodInfo m in Find(type, name))
				if (m.GetParameters().Length == 0) return m;
			return null;
		}

		// calls name(value) or name() on target; true if a method was found
		internal static bool Send(object target, string name, object value)
		{
			MethodInfo chosen = null;
			foreach (MethodInfo m in Find(target.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) { chosen = m; break; }
				if (ps.Length == 0 && chosen == null) chosen = m;
			}
			if (chosen == null) return false;
			Call(target, chosen, chosen.GetParameters().Length == 0 ? null : new object[] { value });
			return true;
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}
	}
}
