// Stand-in for Unity's serializer: Instantiate's deep copy and the blank fill of serialized references that scenes and prefabs would have set (engine not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class SerializedFields
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		// the fields Unity would serialize: public or [SerializeField], not static/readonly/[NonSerialized].
		// The stand-in's own classes take part only through [SerializeField] fields.
		internal static FieldInfo[] Of(Type type)
		{
			FieldInfo[] found;
			if (cache.TryGetValue(type, out found)) return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				bool engineType = t.Assembly == engineAssembly;
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
					bool marked = f.IsDefined(typeof(SerializeField), true);
					if (engineType ? !marked : !(f.IsPublic || marked)) continue;
					list.Add(f);
				}
			}
			found = list.ToArray();
			cache[type] = found;
			return found;
		}

		internal static bool IsSerializableClass(Type t)
		{
			if (!t.IsClass || t.IsAbstract || t == typeof(string) || t.IsArray || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			if (!t.IsDefined(typeof(SerializableAttribute), false)) return false;
			if (t.IsGenericTypeDefinition) return false;
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static bool IsEventType(Type t) { return t.Namespace == "UnityEngine.Events"; }
	}

	internal static class AutoFill
	{
		internal const int MaxDepth = 3;
		const int MaxNesting = 7;
		// at most this many blank objects for one scene root or prefab, however wide its references fan out
		const int Budget = 2000;
		static int remaining;
		static int active;

		// fills the null serialized references of a component or asset as a scene/prefab would have
		internal static void Fill(object target, int depth)
		{
			if (active == 0) remaining = Budget;
			active++;
			try { Fill(target, depth, target as Component, 0); }
			finally { active--; }
		}

		static void Fill(object target, int depth, Component owner, int nesting)
		{
			if (target == null || nesting > MaxNesting) return;
			foreach (FieldInfo f in SerializedFields.Of(target.GetType()))
			{
				Type ft = f.FieldType;
				object value = f.GetValue(target);
				try
				{
					if (typeof(Object).IsAssignableFrom(ft))
					{
						if (value == null && depth > 0 && remaining > 0)
						{
							remaining--;
							Object blank = Blank(ft, f.Name, owner, depth - 1);
							if (blank != null) f.SetValue(target, blank);
						}
					}
					else if (ft.IsArray)
					{
						if (value == null && ft.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					}
					else if (SerializedFields.IsList(ft))
					{
						if (value == null) f.SetValue(target, Activator.CreateInstance(ft));
					}
					else if (SerializedFields.IsSerializableClass(ft))
					{
						if (value == null)
						{
							value = Activator.CreateInstance(ft, true);
							f.SetValue(target, value);
						}
						Fill(value, depth, owner, nesting + 1);
					}
				}
				catch (Exception e)
				{
					Debug.LogWarning("Could not fill " + target.GetType().Name + "." + f.Name + ": " + e.Message);
				}
			}
		}

		// a blank object for a reference: components on a new child named after the field, assets created empty
		internal static Object Blank(Type type, string fieldName, Component owner, int depth)
		{
			if (type == typeof(Object) || (type.IsAbstract && Engine.ConcreteType(type) == null)) return null;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				Transform parent = owner == null ? null : owner.transform;
				GameObject child = new GameObject(fieldName);
				if (parent != null)
				{
					child.transform.SetParent(parent, false);
					if (parent is RectTransform) child.AddComponent<RectTransform>();
				}
				if (type == typeof(GameObject)) { child.fromPlaceholder = true; return child; }
				if (typeof(Transform).IsAssignableFrom(type)) return child.AddComponent(type);
				Component c = child.AddComponent(type);
				if (c != null) Fill(c, depth);
				return c;
			}
			Type concrete = Engine.ConcreteType(type);
			if (concrete == null) return null;
			Object asset;
			if (typeof(ScriptableObject).IsAssignableFrom(concrete)) asset = ScriptableObject.CreateInstance(concrete);
			else asset = (Object)Engine.Create(concrete);
			asset.name = fieldName;
			Fill(asset, depth, null, 0);
			return asset;
		}
	}

	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if (srcGo == null && original is Component) srcGo = ((Component)original).gameObject;
			if (srcGo == null)
			{
				Object copy = original.CloneObject();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(srcGo, map, pairs);
			clone.name = srcGo.name + "(Clone)";
			clone.SetActiveSilently(false);

			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			foreach (KeyValuePair<Component, Component> p in pairs) AutoFill.Fill(p.Value, AutoFill.MaxDepth);

			if (parent != null)
			{
				clone.transform.SetParent(parent, false);
				if (worldSpace && !position.HasValue)
				{
					clone.transform.position = srcGo.transform.position;
					clone.transform.rotation = srcGo.transform.rotation;
				}
			}
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;

			if (srcGo.activeSelf) clone.SetActive(true);
			if (original is GameObject) return clone;
			object result;
			return map.TryGetValue(original, out result) ? (Object)result : null;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name);
			dst.SetActiveSilently(src.activeSelf);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.isStatic = src.isStatic;
			dst.fromPlaceholder = src.fromPlaceholder;
			map[src] = dst;
			if (src.transform is RectTransform) dst.AddComponent<RectTransform>();
			dst.transform.CopyValuesFrom(src.transform);
			map[src.transform] = dst.transform;
			foreach (Component c in src.components.ToArray())
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = (Component)Engine.Create(c.GetType());
				nc.name = c.name;
				dst.AttachInternal(nc);
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform child in src.transform.children.ToArray())
			{
				if (child.gameObject.destroyed) continue;
				GameObject cc = CloneTree(child.gameObject, map, pairs);
				cc.transform.parentTr = dst.transform;
				dst.transform.children.Add(cc.transform);
			}
			return dst;
		}

		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			if (src is Behaviour) ((Behaviour)dst).enabled = ((Behaviour)src).enabled;
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				if (t.Assembly == engineAssembly)
				{
					// the stand-in's own components copy their whole state
					foreach (FieldInfo f in t.GetFields(Flags))
						if (!f.IsStatic && !f.IsLiteral && !f.IsInitOnly)
							f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, 0));
				}
				else
				{
					foreach (FieldInfo f in SerializedFields.Of(t))
						if (f.DeclaringType == t) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, 0));
				}
			}
			if (dst is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)dst);
		}

		static object CopyValue(object value, Type declared, Dictionary<object, object> map, int nesting)
		{
			if (value == null) return null;
			if (value is Object)
			{
				object mapped;
				if (map.TryGetValue(value, out mapped)) return mapped;
				return value;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType || nesting > 8) return value;
			if (SerializedFields.IsEventType(t))
			{
				try { return Activator.CreateInstance(t, true); } catch (Exception) { return value; }
			}
			if (t.IsArray)
			{
				Array a = (Array)value;
				if (a.Rank != 1) return value;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, nesting + 1), i);
				return copy;
			}
			if (SerializedFields.IsList(t))
			{
				IList src = (IList)value;
				IList copy = (IList)Activator.CreateInstance(t);
				Type elem = t.GetGenericArguments()[0];
				foreach (object o in src) copy.Add(CopyValue(o, elem, map, nesting + 1));
				return copy;
			}
			if (SerializedFields.IsSerializableClass(t))
			{
				object copy = Activator.CreateInstance(t, true);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(Flags))
						if (!f.IsStatic && !f.IsLiteral && !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
							f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map, nesting + 1));
				return copy;
			}
			return value;
		}
	}
}
