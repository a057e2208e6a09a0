// Stand-in for Unity's serializer: Instantiate's deep copy and the blank fill of serialized references that scenes and prefabs would have set (engine not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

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

	// The scene rules: what a scene or prefab would hold in the serialized references that the stand-in has no data for.
	internal static class AutoFill
	{
		const int MaxNesting = 7;
		// the blanks a list or array the scene fills gets: the code indexes such lists up to a digit (0-9)
		const int ListLength = 10;
		// at most this many blank objects for one scene root or prefab, however wide its references fan out
		const int Budget = 2000;
		static int remaining;
		static int active;
		// GameObject lists of listeners, filled once the whole root is built
		static readonly List<KeyValuePair<object, FieldInfo>> listeners = new List<KeyValuePair<object, FieldInfo>>();
		static readonly HashSet<Type> heldSeveral = new HashSet<Type>();

		// fills the null serialized references of a component or asset as a scene/prefab would have
		internal static void Fill(object target)
		{
			if (active == 0) remaining = Budget;
			active++;
			try { Fill(target, target as Component, 0); }
			finally { active--; }
			if (active == 0) FillListeners();
		}

		static void Fill(object target, Component owner, int nesting)
		{
			if (target == null || nesting > MaxNesting) return;
			foreach (FieldInfo f in SerializedFields.Of(target.GetType()))
			{
				Type ft = f.FieldType;
				object value = f.GetValue(target);
				try
				{
					Type element = ft.IsArray && ft.GetArrayRank() == 1 ? ft.GetElementType() : SerializedFields.IsList(ft) ? ft.GetGenericArguments()[0] : null;
					if (typeof(Object).IsAssignableFrom(ft))
					{
						if ((Object)value == null && !FoundWhenNull(target.GetType(), f)) f.SetValue(target, Reference(ft, f, owner));
					}
					// Unity's serializer gives a string the scene leaves unset its empty text, never null
					else if (ft == typeof(string))
					{
						if (value == null) f.SetValue(target, "");
					}
					else if (element != null)
					{
						IList list = (IList)value;
						bool scene = typeof(Object).IsAssignableFrom(element) || (SerializedFields.IsSerializableClass(element) && HoldsObjects(element));
						if (list == null || (scene && list.Count == 0)) list = ft.IsArray ? Array.CreateInstance(element, scene ? ListLength : 0) : (IList)Activator.CreateInstance(ft);
						if (scene && element == typeof(GameObject) && Listens(f.DeclaringType)) listeners.Add(new KeyValuePair<object, FieldInfo>(target, f));
						else if (scene)
						{
							if (list.Count == 0) for (int i = 0; i < ListLength; i++) list.Add(null);
							for (int i = 0; i < list.Count; i++)
							{
								object item = list[i];
								if (item is Object ? (Object)item != null : item != null) continue;
								if (typeof(Object).IsAssignableFrom(element)) list[i] = Numbered(Reference(element, f, owner), i);
								else { list[i] = Activator.CreateInstance(element, true); Fill(list[i], owner, nesting + 1); }
							}
						}
						f.SetValue(target, list);
					}
					else if (SerializedFields.IsSerializableClass(ft))
					{
						if (value == null)
						{
							value = Activator.CreateInstance(ft, true);
							f.SetValue(target, value);
						}
						Fill(value, owner, nesting + 1);
					}
				}
				catch (Exception e)
				{
					Debug.LogWarning("Could not fill " + target.GetType().Name + "." + f.Name + ": " + e.Message);
				}
			}
		}

		// a list's entry as the scene sets it: its own ids (ints named ...Id) left 0 are its place in the list, from 1
		static Object Numbered(Object entry, int index)
		{
			if (entry != null)
				foreach (FieldInfo f in SerializedFields.Of(entry.GetType()))
					if (f.FieldType == typeof(int) && f.Name.EndsWith("Id") && (int)f.GetValue(entry) == 0) f.SetValue(entry, index + 1);
			return entry;
		}

		// a reference of the field's type: the object the scene already holds, else a blank of the kind the owner would hold
		static Object Reference(Type type, FieldInfo f, Component owner)
		{
			Component held = Held(type, owner);
			if (held != null) return held;
			// a prefab holds no scene's object: a scene's main it refers to is left for the code to hand on
			if (remaining <= 0 || (owner != null && owner.transform.root.gameObject.isAsset && SceneManagement.SceneManager.IsSceneMain(type))) return null;
			remaining--;
			Type ownerType = owner == null ? f.DeclaringType : owner.GetType();
			Type kind = CastOf(ownerType, f) ?? Kind(type, ownerType);
			if (Instantiates(ownerType, f)) owner = null;
			// a plain Object the scene sets is a prefab, outside the scene: a blank one, as Resources.Load gives it
			if (kind == typeof(Object)) { kind = typeof(GameObject); owner = null; }
			// an object whose parent the code reaches (to hide a title bar, a frame) sits in an object of its own
			if (owner != null && Parented(ownerType, f))
			{
				GameObject parent = Placeholder(f.Name + "Parent");
				parent.transform.SetParent(owner.transform, false);
				owner = parent.transform;
			}
			return Blank(kind, f.Name, owner, kind != null && (Opens(ownerType, f) || Opens(kind, null)));
		}

		// a game class's object the scene holds: on the owner's parents first; then, for a class the code
		// never holds several of (in a list, or in two fields of one class), anywhere under the owner's root
		// (the scene's main, or the prefab being made) or on a root object (a scene's main, a kept singleton)
		static Component Held(Type type, Component owner)
		{
			if (owner == null || !typeof(Component).IsAssignableFrom(type) || type.Assembly == engineAssembly) return null;
			for (Transform t = owner.transform; t != null; t = t.parent)
				foreach (Component c in t.gameObject.components)
					if (c != owner && !c.destroyed && type.IsInstanceOfType(c)) return c;
			if (HeldSeveral(type)) return null;
			Component held = owner.transform.root.gameObject.FindInChildren(type, true);
			foreach (GameObject go in Engine.LiveObjects())
				if (held == null && go.transform.parent == null) held = go.FindComponent(type);
			return held;
		}

		static bool HeldSeveral(Type type)
		{
			if (heldSeveral.Count == 0)
			{
				foreach (Type t in Engine.KindsOf(typeof(Object)))
				{
					if (t.Assembly == engineAssembly) continue;
					HashSet<Type> seen = new HashSet<Type>();
					foreach (FieldInfo f in SerializedFields.Of(t))
					{
						Type ft = f.FieldType;
						if (ft.IsArray) heldSeveral.Add(ft.GetElementType());
						else if (SerializedFields.IsList(ft)) heldSeveral.Add(ft.GetGenericArguments()[0]);
						else if (!seen.Add(ft)) heldSeveral.Add(ft);
					}
				}
			}
			for (Type t = type; t != null && t.Assembly != engineAssembly; t = t.BaseType) if (heldSeveral.Contains(t)) return true;
			return false;
		}

		// the kind of a game class the scene holds: of the class and its subclasses, the one whose name begins
		// most like the owner's (QuestBattleScene holds a QuestBattleController), else the least derived
		static Type Kind(Type type, Type ownerType)
		{
			if (type.Assembly == engineAssembly || ownerType == null) return Engine.ConcreteType(type);
			Type best = null;
			int bestLength = -1;
			foreach (Type t in Engine.KindsOf(type))
			{
				int n = 0;
				while (n < t.Name.Length && n < ownerType.Name.Length && t.Name[n] == ownerType.Name[n]) n++;
				if (n > bestLength) { best = t; bestLength = n; }
			}
			return best;
		}

		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		static bool HoldsObjects(Type t)
		{
			foreach (FieldInfo f in SerializedFields.Of(t))
				if (typeof(Object).IsAssignableFrom(f.FieldType)) return true;
			return false;
		}

		// a class that declares listener interfaces (IEventSystemHandler) sends to the objects its GameObject lists hold
		static bool Listens(Type t)
		{
			foreach (Type n in t.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
				if (n.IsInterface && typeof(EventSystems.IEventSystemHandler).IsAssignableFrom(n)) return true;
			return false;
		}

		// each GameObject list of listeners holds the scene's objects that implement its class's listener interfaces
		static void FillListeners()
		{
			KeyValuePair<object, FieldInfo>[] pending = listeners.ToArray();
			listeners.Clear();
			foreach (KeyValuePair<object, FieldInfo> p in pending)
			{
				List<GameObject> found = new List<GameObject>();
				foreach (GameObject go in Engine.LiveObjects())
					foreach (Type n in p.Value.DeclaringType.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
						if (n.IsInterface && typeof(EventSystems.IEventSystemHandler).IsAssignableFrom(n) && go.FindComponent(n) != null && !found.Contains(go)) found.Add(go);
				p.Value.SetValue(p.Key, p.Value.FieldType.IsArray ? (object)found.ToArray() : found);
			}
		}

		// a blank object for a reference: components on a new child named after the field (inactive when the code
		// opens it), or with no owner a prefab, which is not in the scene; assets created empty
		internal static Object Blank(Type type, string fieldName, Component owner, bool hidden)
		{
			if (type == null || type == typeof(Object) || type.IsAbstract) return null;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject child = Placeholder(fieldName);
				child.isAsset = owner == null;
				if (hidden) child.SetActiveSilently(false);
				if (owner != null) child.transform.SetParent(owner.transform, false);
				if (type == typeof(GameObject)) return child;
				if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
				Component c = Add(child, type);
				// an Animation comes with its clip, blank as missing art is
				if (c is Animation) ((Animation)c).clip = new AnimationClip() { name = fieldName };
				return c;
			}
			Object asset;
			if (typeof(ScriptableObject).IsAssignableFrom(type)) asset = ScriptableObject.CreateInstance(type);
			else asset = (Object)Engine.Create(type);
			asset.name = fieldName;
			Fill(asset, null, 0);
			return asset;
		}

		// adds a component with those it requires, each filled as the scene or prefab would hold it
		internal static Component Add(GameObject go, Type type)
		{
			int count = go.components.Count;
			Component c = go.AddComponent(type);
			foreach (Component added in go.components.GetRange(count, go.components.Count - count)) Fill(added);
			// a control comes as the UI menu makes it, with an Image as its target graphic
			if (c is UI.Selectable && ((UI.Selectable)c).targetGraphic == null) ((UI.Selectable)c).targetGraphic = (UI.Graphic)(go.FindComponent(typeof(UI.Image)) ?? Add(go, typeof(UI.Image)));
			return c;
		}

		// an object the stand-in makes for content it has no data for: a UI object, whose missing components and
		// children are added when the code asks for them
		internal static GameObject Placeholder(string name)
		{
			GameObject go = new GameObject(name);
			go.fromPlaceholder = true;
			go.AddComponent<RectTransform>();
			return go;
		}

		// what a class's code tells of the objects its fields hold (null: its own object): those it opens with
		// SetActive(true), those it shows again in a method that closes, cancels or goes back (so they were shown
		// before), those it makes copies of, those it hides, those whose parent it reaches, whether it hides its own
		// object when it wakes (so the scene holds it active), the subclass it casts a field to, and the components it
		// looks for on its own object and tests for null (so its prefab may lack them) or uses untested
		class Code
		{
			internal readonly HashSet<Type> optional = new HashSet<Type>();
			internal readonly HashSet<Type> needed = new HashSet<Type>();
			internal readonly HashSet<FieldInfo> opened = new HashSet<FieldInfo>();
			internal readonly HashSet<FieldInfo> reshown = new HashSet<FieldInfo>();
			internal readonly HashSet<FieldInfo> instantiated = new HashSet<FieldInfo>();
			internal readonly HashSet<FieldInfo> hidden = new HashSet<FieldInfo>();
			internal readonly HashSet<FieldInfo> parented = new HashSet<FieldInfo>();
			internal bool hidesOnWake;
			internal readonly Dictionary<FieldInfo, Type> casts = new Dictionary<FieldInfo, Type>();
			internal readonly HashSet<FieldInfo> foundWhenNull = new HashSet<FieldInfo>();
		}

		static readonly Dictionary<Type, Code> codes = new Dictionary<Type, Code>();
		static readonly Dictionary<short, OpCode> opCodes = new Dictionary<short, OpCode>();

		// a scene holds inactive what its code opens, unless it shows it again on the way back
		internal static bool Opens(Type type, FieldInfo field)
		{
			bool opens = false;
			for (Type t = type; t != null && t.Assembly != engineAssembly; t = t.BaseType)
			{
				if (CodeOf(t).reshown.Contains(field) || (field == null && CodeOf(t).hidesOnWake)) return false;
				opens |= CodeOf(t).opened.Contains(field);
			}
			return opens;
		}

		// a field the code makes copies of holds a prefab, unless the code hides it (a template in the scene)
		static bool Instantiates(Type type, FieldInfo field)
		{
			bool copied = false;
			for (Type t = type; t != null && t.Assembly != engineAssembly; t = t.BaseType)
			{
				if (CodeOf(t).hidden.Contains(field)) return false;
				copied |= CodeOf(t).instantiated.Contains(field);
			}
			return copied;
		}

		static bool Parented(Type type, FieldInfo field)
		{
			for (Type t = type; t != null && t.Assembly != engineAssembly; t = t.BaseType)
				if (CodeOf(t).parented.Contains(field)) return true;
			return false;
		}

		static bool FoundWhenNull(Type type, FieldInfo field)
		{
			for (Type t = type; t != null && t.Assembly != engineAssembly; t = t.BaseType)
				if (CodeOf(t).foundWhenNull.Contains(field)) return true;
			return false;
		}

		static Type CastOf(Type type, FieldInfo field)
		{
			Type cast;
			for (Type t = type; t != null && t.Assembly != engineAssembly; t = t.BaseType)
				if (CodeOf(t).casts.TryGetValue(field, out cast)) return cast;
			return null;
		}

		static Code CodeOf(Type type)
		{
			Code found;
			if (codes.TryGetValue(type, out found)) return found;
			codes[type] = found = new Code();
			List<Type> types = new List<Type> { type };
			foreach (Type n in type.GetNestedTypes(BindingFlags.NonPublic)) if (n.Name.StartsWith("<")) types.Add(n);
			foreach (Type t in types)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					string name = t == type ? m.Name : t.Name + m.Name;
					MethodBody body = m.GetMethodBody();
					if (body == null) continue;
					bool closes = name.Contains("Close") || name.Contains("Cancel") || name.Contains("Back") || name.Contains("Hide");
					bool wakes = name == "Awake" || name == "OnEnable" || name == "Start" || name.StartsWith("<Start>");
					List<KeyValuePair<OpCode, int>> code = Instructions(body);
					// if (this.field == null) this.field = ...Find(path)...: the code finds it itself, the scene leaves it unset
					for (int k = 2; k < code.Count; k++)
						if (code[k - 2].Key == OpCodes.Ldfld && code[k - 1].Key == OpCodes.Ldnull && Member(m, code[k]) == "op_Equality"
							&& code.Exists(_c => _c.Key == OpCodes.Stfld && _c.Value == code[k - 2].Value) && code.Exists(_c => Member(m, _c) == "Find"))
							try { found.foundWhenNull.Add(m.Module.ResolveField(code[k - 2].Value, Generic(t), null)); } catch (Exception) { }
					for (int k = 1; k < code.Count; k++)
					{
						try
						{
							// this.GetComponent<T>() tested for null, at once or through a local
							MethodBase called = code[k - 1].Key == OpCodes.Ldarg_0 && Member(m, code[k]) == "GetComponent" ? m.Module.ResolveMethod(code[k].Value, Generic(t), null) : null;
							int n = k + 1;
							if (n + 1 < code.Count && code[n].Key.Name.StartsWith("stloc") && code[n + 1].Key.Name == code[n].Key.Name.Replace("st", "ld")) n += 2;
							if (called != null && called.IsGenericMethod)
								(n + 1 < code.Count && ((code[n].Key == OpCodes.Ldnull && Member(m, code[n + 1]) != null && Member(m, code[n + 1]).EndsWith("quality")) || Member(m, code[n]) == "op_Implicit") ? found.optional : found.needed).Add(called.GetGenericArguments()[0]);
							// this.field as Kind, (Kind)this.field, Instantiate(this.field)
							if (code[k - 1].Key == OpCodes.Ldfld && (code[k].Key == OpCodes.Isinst || code[k].Key == OpCodes.Castclass))
							{
								FieldInfo cf = m.Module.ResolveField(code[k - 1].Value, Generic(t), null);
								Type kind = m.Module.ResolveType(code[k].Value, Generic(t), null);
								// "as" a subclass of a game class that is whole itself only asks which the scene holds
								bool asks = code[k].Key == OpCodes.Isinst && !cf.FieldType.IsAbstract && cf.FieldType.Assembly != engineAssembly;
								if (cf.FieldType.IsAssignableFrom(kind) && !kind.IsAbstract && !asks) found.casts[cf] = kind;
							}
							if (code[k - 1].Key == OpCodes.Ldfld && Member(m, code[k]) == "Instantiate") found.instantiated.Add(m.Module.ResolveField(code[k - 1].Value, Generic(t), null));
							// this.field = Instantiate(...) on a field hidden from the inspector: the code makes it, the scene leaves it unset
							FieldInfo made = Member(m, code[k - 1]) == "Instantiate" && code[k].Key == OpCodes.Stfld ? m.Module.ResolveField(code[k].Value, Generic(t), null) : null;
							if (made != null && made.IsDefined(typeof(HideInInspector), true)) found.foundWhenNull.Add(made);
							// this.field.transform.parent
							if (k >= 2 && code[k - 2].Key == OpCodes.Ldfld && Member(m, code[k - 1]) == "get_transform" && Member(m, code[k]) == "get_parent") found.parented.Add(m.Module.ResolveField(code[k - 2].Value, Generic(t), null));
							// this.field[.gameObject].SetActive(true or false), this.gameObject.SetActive(true or false)
							bool show = code[k - 1].Key == OpCodes.Ldc_I4_1;
							if (k < 2 || (!show && code[k - 1].Key != OpCodes.Ldc_I4_0) || Member(m, code[k]) != "SetActive") continue;
							int j = k - 2;
							bool viaGameObject = Member(m, code[j]) == "get_gameObject";
							if (viaGameObject && --j < 0) continue;
							FieldInfo fi = code[j].Key == OpCodes.Ldfld ? m.Module.ResolveField(code[j].Value, Generic(t), null) : null;
							bool self = viaGameObject && (fi == null ? code[j].Key == OpCodes.Ldarg_0 && t == type : fi.FieldType == type);
							if (!self && (fi == null || fi.FieldType == type || j == 0 || (code[j - 1].Key != OpCodes.Ldarg_0 && code[j - 1].Key != OpCodes.Ldfld))) continue;
							if (show) (closes ? found.reshown : found.opened).Add(self ? null : fi);
							if (!show && self && wakes) found.hidesOnWake = true;
							if (!show && !self) found.hidden.Add(fi);
						}
						catch (Exception) { }
					}
				}
			return found;
		}

		// a component the object's own scripts look for and test for null, and nowhere use untested: a placeholder
		// does not make it up
		internal static bool Optional(GameObject go, Type type)
		{
			bool optional = false;
			foreach (Component c in go.components)
				for (Type t = c.GetType(); t != null && t.Assembly != engineAssembly; t = t.BaseType)
				{
					if (CodeOf(t).needed.Contains(type)) return false;
					optional |= CodeOf(t).optional.Contains(type);
				}
			return optional;
		}

		// each instruction as its opcode and its 4-byte token, if any
		static List<KeyValuePair<OpCode, int>> Instructions(MethodBody body)
		{
			if (opCodes.Count == 0)
				foreach (FieldInfo o in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					OpCode op = (OpCode)o.GetValue(null);
					opCodes[op.Value] = op;
				}
			byte[] il = body.GetILAsByteArray();
			List<KeyValuePair<OpCode, int>> code = new List<KeyValuePair<OpCode, int>>();
			for (int i = 0; i < il.Length; )
			{
				short v = il[i++];
				if (v == 0xFE) v = (short)(0xFE00 | il[i++]);
				OpCode op = opCodes[v];
				int token = 0;
				switch (op.OperandType)
				{
				case OperandType.InlineNone: break;
				case OperandType.ShortInlineBrTarget:
				case OperandType.ShortInlineI:
				case OperandType.ShortInlineVar: i += 1; break;
				case OperandType.InlineVar: i += 2; break;
				case OperandType.InlineI8:
				case OperandType.InlineR: i += 8; break;
				case OperandType.InlineSwitch: i += 4 + 4 * BitConverter.ToInt32(il, i); break;
				default: token = BitConverter.ToInt32(il, i); i += 4; break;
				}
				code.Add(new KeyValuePair<OpCode, int>(op, token));
			}
			return code;
		}

		static HashSet<string> copyNames;

		// the names the code gives the copies it makes of a prefab, after the prefab ("Additional/Tower/RecoverIcon"
		// copied and named "RecoverIcon"): the scene holds no object of such a name, the code makes it
		internal static bool NamesCopy(string name)
		{
			if (copyNames == null)
			{
				copyNames = new HashSet<string>();
				HashSet<Assembly> game = new HashSet<Assembly>();
				foreach (Type t in Engine.KindsOf(typeof(MonoBehaviour))) if (t.Assembly != engineAssembly) game.Add(t.Assembly);
				foreach (Assembly a in game)
					foreach (Type t in Engine.TypesOf(a))
						foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							MethodBody body = m.GetMethodBody();
							if (body == null) continue;
							List<KeyValuePair<OpCode, int>> code = Instructions(body);
							List<string> strings = new List<string>();
							foreach (KeyValuePair<OpCode, int> c in code) if (c.Key == OpCodes.Ldstr) strings.Add(m.Module.ResolveString(c.Value));
							for (int k = 1; k < code.Count; k++)
								if (code[k - 1].Key == OpCodes.Ldstr && Member(m, code[k]) == "set_name" && strings.Exists(s => s.EndsWith("/" + m.Module.ResolveString(code[k - 1].Value)))) copyNames.Add(m.Module.ResolveString(code[k - 1].Value));
						}
			}
			return copyNames.Contains(name);
		}

		static Type[] Generic(Type t) { return t.IsGenericType ? t.GetGenericArguments() : null; }

		static string Member(MethodInfo m, KeyValuePair<OpCode, int> instruction)
		{
			if (instruction.Key.OperandType != OperandType.InlineMethod) return null;
			try { return m.Module.ResolveMethod(instruction.Value).Name; }
			catch (Exception) { return null; }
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
			foreach (KeyValuePair<Component, Component> p in pairs) AutoFill.Fill(p.Value);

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
