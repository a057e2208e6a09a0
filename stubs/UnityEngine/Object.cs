// Stand-in for Unity's UnityEngine.Object (engine not on this machine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int nextInstanceId;
		int instanceId;
		internal bool destroyed;
		internal bool destroyPending;
		string objectName = "";

		public Object()
		{
			instanceId = ++nextInstanceId;
		}

		// a shallow copy with its own instance id (Instantiate of an asset)
		internal Object CloneObject()
		{
			Object o = (Object)MemberwiseClone();
			o.instanceId = ++nextInstanceId;
			o.destroyed = false;
			o.destroyPending = false;
			return o;
		}

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value ?? ""; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return instanceId; }

		public override int GetHashCode() { return instanceId; }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return Compare(this, other as Object);
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal bool IsAlive { get { return !destroyed; } }

		static bool Compare(Object x, Object y)
		{
			bool xNull = (object)x == null;
			bool yNull = (object)y == null;
			if (xNull && yNull) return true;
			if (yNull) return x.destroyed;
			if (xNull) return y.destroyed;
			return ReferenceEquals(x, y);
		}

		public static bool operator ==(Object x, Object y) { return Compare(x, y); }
		public static bool operator !=(Object x, Object y) { return !Compare(x, y); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

		// --- creation and destruction ---

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false, null, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, true, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Instantiate(original, parent, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Instantiate(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, true, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.destroyed) return;
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored here, so an asset is destroyed either way; Unity
		/// refuses to destroy an asset unless the flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go == null) return;
			// The root of the hierarchy is kept here even when target sits under a parent; Unity
			// only warns in that case and keeps nothing.
			go.transform.root.gameObject.keptOnLoad = true;
		}

		// --- finding ---

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindLive(type, false)) return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>(Engine.FindLive(type, false));
			return list.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Engine.FindLive(typeof(T), false)) list.Add((T)o);
			return list.ToArray();
		}

		/// <summary>
		/// Inactive objects and disabled components are included, but assets are skipped, while
		/// Unity's Resources.FindObjectsOfTypeAll also returns loaded assets.
		/// </summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> list = new List<Object>(Engine.FindLive(type, true));
			return list.ToArray();
		}
	}
}
