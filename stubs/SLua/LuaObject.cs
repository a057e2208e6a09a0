// Stand-in for SLua's SLua.LuaObject (SLua runtime not on this machine): the bindings' base, with their registration and stack helpers over KeraLua.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using KeraLua;
using LuaInterface;

namespace SLua
{
	public class LuaObject
	{
		internal class ClassInfo
		{
			public string name;
			public Type type;
			public Dictionary<string, int> methods = new Dictionary<string, int>();
			public Dictionary<string, int> staticMethods = new Dictionary<string, int>();
			public Dictionary<string, KeraLua.LuaFunction> getters = new Dictionary<string, KeraLua.LuaFunction>();
			public Dictionary<string, KeraLua.LuaFunction> setters = new Dictionary<string, KeraLua.LuaFunction>();
			public Dictionary<string, KeraLua.LuaFunction> staticGetters = new Dictionary<string, KeraLua.LuaFunction>();
			public Dictionary<string, KeraLua.LuaFunction> staticSetters = new Dictionary<string, KeraLua.LuaFunction>();
			public KeraLua.LuaFunction getItem;
			public KeraLua.LuaFunction setItem;
		}

		// Returns the error marker, the wrapper that turns a C function's (marker, message) result
		// into a Lua error, and the traceback handler used by protected calls.
		const string helperChunk = @"
local E = {}
local error, rawequal, select, tostring, traceback = error, rawequal, select, tostring, debug.traceback
local function pass(...)
	if rawequal((...), E) then error((select(2, ...)), 0) end
	return ...
end
local function wrap(f)
	return function(...) return pass(f(...)) end
end
local function onerror(msg)
	return traceback(tostring(msg), 2)
end
return E, wrap, onerror
";

		static readonly KeraLua.LuaFunction dispatcher = dispatch;

		const BindingFlags memberFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

		internal static void init(LuaState ls)
		{
			KeraLua.Lua lua = ls.lua;
			if(lua.LoadString(helperChunk, "slua") != LuaStatus.OK)
				throw new LuaException(lua.ToString(-1, false));
			lua.Call(0, 3);
			ls.tracebackRef = lua.Ref(LuaRegistry.Index);
			ls.wrapRef = lua.Ref(LuaRegistry.Index);
			ls.errorMarkerRef = lua.Ref(LuaRegistry.Index);

			lua.NewTable();
			lua.NewTable();
			lua.PushString("v");
			lua.SetField(-2, "__mode");
			lua.SetMetaTable(-2);
			ls.userdataCacheRef = lua.Ref(LuaRegistry.Index);

			lua.NewTable();
			setFunction(ls, "__index", objectIndex);
			setFunction(ls, "__newindex", objectNewIndex);
			setFunction(ls, "__gc", objectGc);
			setFunction(ls, "__tostring", objectToString);
			setFunction(ls, "__eq", objectEquals);
			setFunction(ls, "__len", objectLength);
			ls.objectMetaRef = lua.Ref(LuaRegistry.Index);

			pushFunction(ls, import);
			lua.SetGlobal("import");

			lua.PushGlobalTable();
			lua.NewTable();
			setFunction(ls, "__index", globalIndex);
			lua.SetMetaTable(-2);
			lua.Pop(1);
		}

		static void setFunction(LuaState ls, string name, KeraLua.LuaFunction f)
		{
			pushFunction(ls, f);
			ls.lua.SetField(-2, name);
		}

		// Pushes f as a Lua function; an error it reports through luaL_error or an exception is raised in Lua.
		internal static void pushFunction(LuaState ls, KeraLua.LuaFunction f)
		{
			KeraLua.Lua lua = ls.lua;
			int idx = ls.functions.Count;
			ls.functions.Add(f);
			lua.RawGetInteger(LuaRegistry.Index, ls.wrapRef);
			lua.PushInteger(idx);
			lua.PushCClosure(dispatcher, 1);
			lua.Call(1, 1);
		}

		static int functionRef(LuaState ls, KeraLua.LuaFunction f)
		{
			pushFunction(ls, f);
			return ls.lua.Ref(LuaRegistry.Index);
		}

		static int dispatch(IntPtr l)
		{
			KeraLua.Lua lua = LuaDLL.state(l);
			LuaState ls = LuaState.get(l);
			int n;
			try {
				int idx = (int)lua.ToInteger(KeraLua.Lua.UpValueIndex(1));
				n = ls.functions[idx](l);
			}
			catch(Exception e) {
				LuaDLL.pendingError = e is LuaException ? e.Message : e.ToString();
				n = 0;
			}
			string err = LuaDLL.pendingError;
			if(err != null) {
				LuaDLL.pendingError = null;
				lua.SetTop(0);
				lua.RawGetInteger(LuaRegistry.Index, ls.errorMarkerRef);
				lua.PushString(err);
				return 2;
			}
			return n;
		}

		//-----------------
		//  Registration
		//-----------------
		public static void getTypeTable(IntPtr l, string t)
		{
			LuaState ls = LuaState.get(l);
			ls.building = new ClassInfo();
			ls.building.name = t;
		}

		/// <summary>
		/// The member name is the function's name; a trailing "_s" marks a static member, and
		/// getItem/setItem serve indexing with keys that name no member.
		/// </summary>
		public static void addMember(IntPtr l, KeraLua.LuaFunction func)
		{
			LuaState ls = LuaState.get(l);
			ClassInfo ci = ls.building;
			string name = func.Method.Name;
			if(name.EndsWith("_s")) {
				ci.staticMethods[name.Substring(0, name.Length - 2)] = functionRef(ls, func);
			}
			else if(name == "getItem") {
				ci.getItem = func;
			}
			else if(name == "setItem") {
				ci.setItem = func;
			}
			else {
				ci.methods[name] = functionRef(ls, func);
			}
		}

		public static void addMember(IntPtr l, string name, KeraLua.LuaFunction get, KeraLua.LuaFunction set, bool instance)
		{
			ClassInfo ci = LuaState.get(l).building;
			if(get != null)
				(instance ? ci.getters : ci.staticGetters)[name] = get;
			if(set != null)
				(instance ? ci.setters : ci.staticSetters)[name] = set;
		}

		public static void createTypeMetatable(IntPtr l, KeraLua.LuaFunction con, Type self)
		{
			createTypeMetatable(l, con, self, null);
		}

		/// <summary>
		/// Ends the registration begun by getTypeTable: the class table, holding the static
		/// members and called as the constructor, is set at the type's dotted name under the
		/// globals. Members the type's table lacks are looked up in the registered base types.
		/// </summary>
		public static void createTypeMetatable(IntPtr l, KeraLua.LuaFunction con, Type self, Type parent)
		{
			LuaState ls = LuaState.get(l);
			KeraLua.Lua lua = ls.lua;
			ClassInfo ci = ls.building;
			ls.building = null;
			ci.type = self;
			ls.classes[self] = ci;
			ls.classLookup.Clear();

			int top = lua.GetTop();
			pushClassTable(ls, ci, con);
			string[] parts = ci.name.Split('.');
			pushNamespace(ls, parts, parts.Length - 1);
			lua.PushString(parts[parts.Length - 1]);
			lua.PushCopy(top + 1);
			lua.RawSet(-3);
			lua.SetTop(top);
		}

		// Pushes the class table: static methods as fields, other static members through its metatable, con as its call.
		static void pushClassTable(LuaState ls, ClassInfo ci, KeraLua.LuaFunction con)
		{
			KeraLua.Lua lua = ls.lua;
			lua.NewTable();
			foreach(KeyValuePair<string, int> m in ci.staticMethods) {
				lua.PushString(m.Key);
				lua.RawGetInteger(LuaRegistry.Index, m.Value);
				lua.RawSet(-3);
			}
			lua.NewTable();
			setFunction(ls, "__index", delegate(IntPtr s) { return classIndex(s, ci); });
			setFunction(ls, "__newindex", delegate(IntPtr s) { return classNewIndex(s, ci); });
			if(con != null)
				setFunction(ls, "__call", con);
			pushObject(ls.L, ci.type);
			lua.SetField(-2, "__type");
			lua.SetMetaTable(-2);
		}

		// Pushes the table of the namespace named by the first n parts, making the missing ones.
		static void pushNamespace(LuaState ls, string[] parts, int n)
		{
			KeraLua.Lua lua = ls.lua;
			lua.PushGlobalTable();
			string ns = null;
			for(int i = 0; i < n; i++) {
				ns = ns == null ? parts[i] : ns + "." + parts[i];
				lua.PushString(parts[i]);
				lua.RawGet(-2);
				if(lua.Type(-1) != LuaType.Table) {
					lua.Pop(1);
					newNamespaceTable(ls, ns);
					lua.PushString(parts[i]);
					lua.PushCopy(-2);
					lua.RawSet(-4);
				}
				lua.Remove(-2);
			}
		}

		//-----------------
		//  Unbound types
		//-----------------
		// Types without a binding (such as the engine's) are found by reflection when a script
		// names them in their namespace table, as UnityEngine.Debug.
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		static HashSet<string> namespaces;

		static void newNamespaceTable(LuaState ls, string ns)
		{
			KeraLua.Lua lua = ls.lua;
			lua.NewTable();
			lua.NewTable();
			lua.PushString(ns);
			lua.SetField(-2, "namespace");
			setFunction(ls, "__index", namespaceIndex);
			lua.SetMetaTable(-2);
		}

		static int namespaceIndex(IntPtr l)
		{
			LuaState ls = LuaState.get(l);
			KeraLua.Lua lua = LuaDLL.state(l);
			if(lua.Type(2) != LuaType.String) {
				lua.PushNil();
				return 1;
			}
			lua.GetMetaTable(1);
			lua.GetField(-1, "namespace");
			string name = lua.ToString(-1, false) + "." + lua.ToString(2, false);
			lua.Pop(2);
			if(!pushUnboundType(ls, name)) {
				if(!namespaceExists(name)) {
					lua.PushNil();
					return 1;
				}
				newNamespaceTable(ls, name);
			}
			lua.PushCopy(2);
			lua.PushCopy(-2);
			lua.RawSet(1);
			return 1;
		}

		// Globals a script reads without defining them are looked for in the namespaces it
		// imported, and as the root of a namespace.
		static int globalIndex(IntPtr l)
		{
			LuaState ls = LuaState.get(l);
			KeraLua.Lua lua = LuaDLL.state(l);
			if(lua.Type(2) == LuaType.String) {
				string name = lua.ToString(2, false);
				foreach(string ns in ls.imported) {
					if(pushUnboundType(ls, ns + "." + name)) {
						lua.PushCopy(2);
						lua.PushCopy(-2);
						lua.RawSet(1);
						return 1;
					}
				}
				if(namespaceExists(name)) {
					newNamespaceTable(ls, name);
					lua.PushCopy(2);
					lua.PushCopy(-2);
					lua.RawSet(1);
					return 1;
				}
			}
			lua.PushNil();
			return 1;
		}

		static bool pushUnboundType(LuaState ls, string fullName)
		{
			Type t = findType(fullName);
			if(t == null)
				return false;
			ClassInfo ci = new ClassInfo();
			ci.name = fullName;
			ci.type = t;
			pushClassTable(ls, ci, delegate(IntPtr s) { return constructReflected(s, t); });
			return true;
		}

		static Type findType(string fullName)
		{
			lock(typeCache) {
				Type t;
				if(typeCache.TryGetValue(fullName, out t))
					return t;
				foreach(Assembly asm in AppDomain.CurrentDomain.GetAssemblies()) {
					t = asm.GetType(fullName);
					if(t != null && t.IsPublic)
						break;
					t = null;
				}
				typeCache[fullName] = t;
				return t;
			}
		}

		static bool namespaceExists(string ns)
		{
			lock(typeCache) {
				if(namespaces == null) {
					namespaces = new HashSet<string>();
					foreach(Assembly asm in AppDomain.CurrentDomain.GetAssemblies()) {
						Type[] types;
						try {
							types = asm.GetExportedTypes();
						}
						catch(Exception) {
							continue;
						}
						foreach(Type t in types) {
							for(string n = t.Namespace; !string.IsNullOrEmpty(n); n = n.LastIndexOf('.') < 0 ? null : n.Substring(0, n.LastIndexOf('.')))
								namespaces.Add(n);
						}
					}
				}
				return namespaces.Contains(ns);
			}
		}

		// Type(...) on an unbound type runs the first public constructor that takes the arguments.
		static int constructReflected(IntPtr l, Type t)
		{
			int argc = LuaDLL.lua_gettop(l) - 1;
			object[] raw = new object[argc];
			for(int i = 0; i < argc; i++)
				raw[i] = checkVar(l, i + 2);
			if(argc == 0 && t.IsValueType) {
				pushVar(l, Activator.CreateInstance(t));
				return 1;
			}
			foreach(ConstructorInfo c in t.GetConstructors()) {
				object[] args;
				if(!convertArgs(c.GetParameters(), raw, out args))
					continue;
				try {
					pushVar(l, c.Invoke(args));
				}
				catch(TargetInvocationException e) {
					throw e.InnerException;
				}
				return 1;
			}
			throw new LuaException("no constructor of " + t.FullName + " takes these " + argc + " arguments");
		}

		static bool convertArgs(ParameterInfo[] ps, object[] raw, out object[] args)
		{
			args = new object[ps.Length];
			if(raw.Length > ps.Length)
				return false;
			for(int i = 0; i < ps.Length; i++) {
				if(i >= raw.Length) {
					if(!ps[i].HasDefaultValue)
						return false;
					args[i] = ps[i].DefaultValue;
					continue;
				}
				try {
					args[i] = changeType(raw[i], ps[i].ParameterType);
				}
				catch(InvalidCastException) {
					return false;
				}
			}
			return true;
		}

		static ClassInfo findClass(LuaState ls, Type t)
		{
			if(t == null)
				return null;
			ClassInfo ci;
			if(ls.classLookup.TryGetValue(t, out ci))
				return ci;
			for(Type b = t; b != null && ci == null; b = b.BaseType)
				ls.classes.TryGetValue(b, out ci);
			ls.classLookup[t] = ci;
			return ci;
		}

		static ClassInfo parentClass(LuaState ls, ClassInfo ci)
		{
			return findClass(ls, ci.type.BaseType);
		}

		static int classIndex(IntPtr l, ClassInfo ci)
		{
			LuaState ls = LuaState.get(l);
			KeraLua.Lua lua = LuaDLL.state(l);
			if(lua.Type(2) == LuaType.String) {
				string name = lua.ToString(2, false);
				int r;
				KeraLua.LuaFunction g;
				for(ClassInfo c = ci; c != null; c = parentClass(ls, c)) {
					if(c.staticGetters.TryGetValue(name, out g))
						return g(l);
					if(c.staticMethods.TryGetValue(name, out r) || c.methods.TryGetValue(name, out r)) {
						lua.RawGetInteger(LuaRegistry.Index, r);
						return 1;
					}
				}
				// Static members the binding leaves out, such as an unbound base class's, are reached by reflection.
				foreach(MemberInfo m in ci.type.GetMember(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)) {
					PropertyInfo p = m as PropertyInfo;
					if(p != null && p.CanRead && p.GetIndexParameters().Length == 0) {
						pushVar(l, p.GetValue(null, null));
						return 1;
					}
					FieldInfo f = m as FieldInfo;
					if(f != null) {
						pushVar(l, f.GetValue(null));
						return 1;
					}
					if(m is MethodInfo) {
						pushReflectedMethod(ls, ci.type, name, true);
						return 1;
					}
				}
			}
			lua.PushNil();
			return 1;
		}

		static int classNewIndex(IntPtr l, ClassInfo ci)
		{
			LuaState ls = LuaState.get(l);
			KeraLua.Lua lua = LuaDLL.state(l);
			if(lua.Type(2) == LuaType.String) {
				string name = lua.ToString(2, false);
				KeraLua.LuaFunction s;
				for(ClassInfo c = ci; c != null; c = parentClass(ls, c)) {
					if(c.staticSetters.TryGetValue(name, out s)) {
						lua.Remove(2);
						return s(l);
					}
					if(c.staticGetters.ContainsKey(name))
						throw new LuaException(name + " of " + ci.name + " is read-only");
				}
				PropertyInfo p = ci.type.GetProperty(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
				if(p != null && p.CanWrite) {
					p.SetValue(null, changeType(checkVar(l, 3), p.PropertyType), null);
					return 0;
				}
				FieldInfo f = ci.type.GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
				if(f != null && !f.IsInitOnly && !f.IsLiteral) {
					f.SetValue(null, changeType(checkVar(l, 3), f.FieldType));
					return 0;
				}
			}
			lua.RawSet(1);
			return 0;
		}

		//-----------------
		//  Objects
		//-----------------
		static int objectIndex(IntPtr l)
		{
			LuaState ls = LuaState.get(l);
			KeraLua.Lua lua = LuaDLL.state(l);
			object o = checkObj(l, 1);
			if(o == null)
				throw new LuaException("attempt to index a released object");
			LuaType kt = lua.Type(2);
			ClassInfo ci = findClass(ls, o.GetType());
			if(kt == LuaType.String) {
				string name = lua.ToString(2, false);
				int r;
				KeraLua.LuaFunction g;
				for(ClassInfo c = ci; c != null; c = parentClass(ls, c)) {
					if(c.methods.TryGetValue(name, out r)) {
						lua.RawGetInteger(LuaRegistry.Index, r);
						return 1;
					}
					if(c.getters.TryGetValue(name, out g))
						return g(l);
				}
			}
			for(ClassInfo c = ci; c != null; c = parentClass(ls, c)) {
				if(c.getItem != null)
					return c.getItem(l);
			}
			return reflectIndex(ls, l, o, kt);
		}

		static int objectNewIndex(IntPtr l)
		{
			LuaState ls = LuaState.get(l);
			KeraLua.Lua lua = LuaDLL.state(l);
			object o = checkObj(l, 1);
			if(o == null)
				throw new LuaException("attempt to index a released object");
			LuaType kt = lua.Type(2);
			ClassInfo ci = findClass(ls, o.GetType());
			if(kt == LuaType.String) {
				string name = lua.ToString(2, false);
				KeraLua.LuaFunction s;
				for(ClassInfo c = ci; c != null; c = parentClass(ls, c)) {
					if(c.setters.TryGetValue(name, out s)) {
						lua.Remove(2);
						return s(l);
					}
					if(c.getters.ContainsKey(name))
						throw new LuaException(name + " of " + c.name + " is read-only");
				}
			}
			for(ClassInfo c = ci; c != null; c = parentClass(ls, c)) {
				if(c.setItem != null)
					return c.setItem(l);
			}
			return reflectNewIndex(l, o, kt);
		}

		// Members of types without a binding, and of the unbound bases of bound ones, are reached by reflection.
		static int reflectIndex(LuaState ls, IntPtr l, object o, LuaType kt)
		{
			KeraLua.Lua lua = LuaDLL.state(l);
			Type t = o.GetType();
			if(kt == LuaType.String) {
				string name = lua.ToString(2, false);
				bool method = false;
				foreach(MemberInfo m in t.GetMember(name, memberFlags)) {
					PropertyInfo p = m as PropertyInfo;
					if(p != null && p.CanRead && p.GetIndexParameters().Length == 0) {
						pushVar(l, p.GetValue(p.GetGetMethod().IsStatic ? null : o, null));
						return 1;
					}
					FieldInfo f = m as FieldInfo;
					if(f != null) {
						pushVar(l, f.GetValue(f.IsStatic ? null : o));
						return 1;
					}
					method |= m is MethodInfo;
				}
				if(method) {
					pushReflectedMethod(ls, t, name, false);
					return 1;
				}
			}
			IDictionary dict = o as IDictionary;
			if(dict != null) {
				pushVar(l, dict[changeType(checkVar(l, 2), collectionTypes(t, 0))]);
				return 1;
			}
			IList list = o as IList;
			if(list != null && kt == LuaType.Number) {
				pushVar(l, list[(int)checkInteger(l, 2)]);
				return 1;
			}
			throw new LuaException("no member " + lua.ToString(2, false) + " in " + t.FullName);
		}

		static int reflectNewIndex(IntPtr l, object o, LuaType kt)
		{
			KeraLua.Lua lua = LuaDLL.state(l);
			Type t = o.GetType();
			if(kt == LuaType.String) {
				string name = lua.ToString(2, false);
				foreach(MemberInfo m in t.GetMember(name, memberFlags)) {
					PropertyInfo p = m as PropertyInfo;
					if(p != null && p.CanWrite && p.GetIndexParameters().Length == 0) {
						p.SetValue(p.GetSetMethod().IsStatic ? null : o, changeType(checkVar(l, 3), p.PropertyType), null);
						return 0;
					}
					FieldInfo f = m as FieldInfo;
					if(f != null && !f.IsInitOnly && !f.IsLiteral) {
						f.SetValue(f.IsStatic ? null : o, changeType(checkVar(l, 3), f.FieldType));
						return 0;
					}
				}
			}
			IDictionary dict = o as IDictionary;
			if(dict != null) {
				dict[changeType(checkVar(l, 2), collectionTypes(t, 0))] = changeType(checkVar(l, 3), collectionTypes(t, 1));
				return 0;
			}
			IList list = o as IList;
			if(list != null && kt == LuaType.Number) {
				list[(int)checkInteger(l, 2)] = changeType(checkVar(l, 3), collectionTypes(t, list is IDictionary ? 1 : 0));
				return 0;
			}
			throw new LuaException("no writable member " + lua.ToString(2, false) + " in " + t.FullName);
		}

		// The n-th generic argument of the collection interface t implements (key or value type), object when not generic.
		static Type collectionTypes(Type t, int n)
		{
			foreach(Type i in t.GetInterfaces()) {
				if(!i.IsGenericType)
					continue;
				Type d = i.GetGenericTypeDefinition();
				if(d == typeof(IDictionary<,>) || d == typeof(IList<>) && n == 0)
					return i.GetGenericArguments()[n];
			}
			return typeof(object);
		}

		static void pushReflectedMethod(LuaState ls, Type t, string name, bool isStatic)
		{
			string key = t.AssemblyQualifiedName + (isStatic ? "." : ":") + name;
			int r;
			if(!ls.reflectedMethods.TryGetValue(key, out r)) {
				r = functionRef(ls, delegate(IntPtr s) { return invokeReflected(s, t, name, isStatic); });
				ls.reflectedMethods[key] = r;
			}
			ls.lua.RawGetInteger(LuaRegistry.Index, r);
		}

		// Called as obj:Name(...), or Type.Name(...) when static; the first overload whose
		// parameters take the arguments is invoked.
		static int invokeReflected(IntPtr l, Type t, string name, bool isStatic)
		{
			KeraLua.Lua lua = LuaDLL.state(l);
			int from = isStatic ? 1 : 2;
			object self = isStatic ? null : checkObj(l, 1);
			int argc = lua.GetTop() - from + 1;
			object[] raw = new object[Math.Max(0, argc)];
			for(int i = 0; i < argc; i++)
				raw[i] = checkVar(l, i + from);
			foreach(MethodInfo m in t.GetMethods(memberFlags)) {
				if(m.Name != name || m.IsGenericMethodDefinition || isStatic && !m.IsStatic)
					continue;
				object[] args;
				if(!convertArgs(m.GetParameters(), raw, out args))
					continue;
				object ret;
				try {
					ret = m.Invoke(m.IsStatic ? null : self, args);
				}
				catch(TargetInvocationException e) {
					throw e.InnerException;
				}
				if(m.ReturnType == typeof(void))
					return 0;
				pushVar(l, ret);
				return 1;
			}
			throw new LuaException("no overload of " + t.FullName + "." + name + " takes these " + argc + " arguments");
		}

		static int objectGc(IntPtr l)
		{
			LuaState ls = LuaState.get(l);
			KeraLua.Lua lua = LuaDLL.state(l);
			int id = Marshal.ReadInt32(lua.ToUserData(1));
			object o;
			if(ls.objects.TryGetValue(id, out o)) {
				ls.objects.Remove(id);
				int cur;
				if(ls.objectIds.TryGetValue(o, out cur) && cur == id)
					ls.objectIds.Remove(o);
			}
			return 0;
		}

		static int objectToString(IntPtr l)
		{
			object o = checkObj(l, 1);
			LuaDLL.state(l).PushString(o == null ? "nil" : o.ToString());
			return 1;
		}

		static int objectEquals(IntPtr l)
		{
			LuaDLL.state(l).PushBoolean(Equals(checkObj(l, 1), checkObj(l, 2)));
			return 1;
		}

		static int objectLength(IntPtr l)
		{
			ICollection c = checkObj(l, 1) as ICollection;
			if(c == null)
				throw new LuaException("attempt to get length of an object that is no collection");
			LuaDLL.state(l).PushInteger(c.Count);
			return 1;
		}

		// import "Namespace" copies the namespace table's entries into the globals.
		static int import(IntPtr l)
		{
			LuaState ls = LuaState.get(l);
			KeraLua.Lua lua = LuaDLL.state(l);
			string ns;
			checkType(l, 1, out ns);
			int top = lua.GetTop();
			lua.PushGlobalTable();
			int g = lua.GetTop();
			lua.PushCopy(g);
			string[] parts = ns.Split('.');
			for(int i = 0; i < parts.Length; i++) {
				lua.PushString(parts[i]);
				lua.RawGet(-2);
				if(lua.Type(-1) != LuaType.Table) {
					string name = string.Join(".", parts, 0, i + 1);
					if(!namespaceExists(name))
						throw new LuaException("expect " + ns + " is type table");
					lua.Pop(1);
					newNamespaceTable(ls, name);
					lua.PushString(parts[i]);
					lua.PushCopy(-2);
					lua.RawSet(-4);
				}
				lua.Remove(-2);
			}
			if(!ls.imported.Contains(ns))
				ls.imported.Add(ns);
			int t = lua.GetTop();
			lua.PushNil();
			while(lua.Next(t)) {
				lua.PushCopy(-2);
				lua.Insert(-2);
				lua.RawSet(g);
			}
			lua.SetTop(top);
			return 0;
		}

		//-----------------
		//  Stack helpers
		//-----------------
		// The object a userdata made by pushValue holds, or null for any other value.
		public static object checkObj(IntPtr l, int p)
		{
			KeraLua.Lua lua = LuaDLL.state(l);
			p = lua.AbsIndex(p);
			if(lua.Type(p) != LuaType.UserData || !lua.GetMetaTable(p))
				return null;
			LuaState ls = LuaState.get(l);
			lua.RawGetInteger(LuaRegistry.Index, ls.objectMetaRef);
			bool ours = lua.RawEqual(-1, -2);
			lua.Pop(2);
			if(!ours)
				return null;
			object o;
			ls.objects.TryGetValue(Marshal.ReadInt32(lua.ToUserData(p)), out o);
			return o;
		}

		static void pushObject(IntPtr l, object o)
		{
			LuaState ls = LuaState.get(l);
			KeraLua.Lua lua = LuaDLL.state(l);
			bool byRef = !o.GetType().IsValueType;
			int id;
			if(byRef && ls.objectIds.TryGetValue(o, out id)) {
				lua.RawGetInteger(LuaRegistry.Index, ls.userdataCacheRef);
				lua.RawGetInteger(-1, id);
				if(lua.Type(-1) == LuaType.UserData) {
					lua.Remove(-2);
					return;
				}
				lua.Pop(2);
			}
			id = ls.nextObjectId++;
			ls.objects[id] = o;
			if(byRef)
				ls.objectIds[o] = id;
			IntPtr mem = lua.NewUserData(4);
			Marshal.WriteInt32(mem, id);
			lua.RawGetInteger(LuaRegistry.Index, ls.objectMetaRef);
			lua.SetMetaTable(-2);
			lua.RawGetInteger(LuaRegistry.Index, ls.userdataCacheRef);
			lua.PushCopy(-2);
			lua.RawSetInteger(-2, id);
			lua.Pop(1);
		}

		/// <summary>
		/// Lua to C#: numbers come as double, tables as LuaTable, functions as LuaFunction and
		/// pushed objects as themselves.
		/// </summary>
		public static object checkVar(IntPtr l, int p)
		{
			KeraLua.Lua lua = LuaDLL.state(l);
			switch(lua.Type(p)) {
				case LuaType.Boolean:
					return lua.ToBoolean(p);
				case LuaType.Number:
					return lua.ToNumber(p);
				case LuaType.String:
					return lua.ToString(p, false);
				case LuaType.Table:
					// a class table stands for its type, as in go:GetComponent(UnityEngine.UI.Button)
					if(lua.GetMetaTable(p)) {
						lua.GetField(-1, "__type");
						Type t = checkObj(l, -1) as Type;
						lua.Pop(2);
						if(t != null)
							return t;
					}
					lua.PushCopy(p);
					return new LuaTable(LuaState.get(l), lua.Ref(LuaRegistry.Index));
				case LuaType.Function:
					lua.PushCopy(p);
					return new LuaFunction(LuaState.get(l), lua.Ref(LuaRegistry.Index));
				case LuaType.UserData:
					return checkObj(l, p);
				case LuaType.LightUserData:
					return lua.ToUserData(p);
				default:
					return null;
			}
		}

		/// <summary>
		/// C# to Lua: numbers, strings and booleans as Lua values, enums as integers, byte[] as a
		/// string, LuaVars as their value and other objects as userdata.
		/// </summary>
		public static void pushVar(IntPtr l, object o)
		{
			KeraLua.Lua lua = LuaDLL.state(l);
			if(o == null) {
				lua.PushNil();
				return;
			}
			switch(o) {
				case string s: lua.PushString(s); return;
				case bool b: lua.PushBoolean(b); return;
				case int i: lua.PushInteger(i); return;
				case long i: lua.PushInteger(i); return;
				case float f: pushNumber(lua, f); return;
				case double d: pushNumber(lua, d); return;
				case short i: lua.PushInteger(i); return;
				case ushort i: lua.PushInteger(i); return;
				case byte i: lua.PushInteger(i); return;
				case sbyte i: lua.PushInteger(i); return;
				case uint i: lua.PushInteger(i); return;
				case ulong i: lua.PushInteger((long)i); return;
				case char c: lua.PushInteger(c); return;
				case decimal d: lua.PushNumber((double)d); return;
				case Enum e: lua.PushInteger(Convert.ToInt64(e)); return;
				case LuaVar v: v.push(l); return;
				case byte[] bytes: lua.PushBuffer(bytes); return;
				case IntPtr p: lua.PushLightUserData(p); return;
				case UnityEngine.Object uo when uo == null: lua.PushNil(); return;
			}
			pushObject(l, o);
		}

		// A whole number goes to Lua as an integer, so it prints as 4 and not 4.0 after a trip
		// through C# as a double.
		static void pushNumber(KeraLua.Lua lua, double d)
		{
			if(d == Math.Floor(d) && Math.Abs(d) < 9007199254740992d)
				lua.PushInteger((long)d);
			else
				lua.PushNumber(d);
		}

		/// <summary>
		/// Converts a value read by checkVar to t: numbers to any numeric or enum type, tables to
		/// arrays, lists and dictionaries, functions to delegates. Throws InvalidCastException.
		/// </summary>
		internal static object changeType(object v, Type t)
		{
			Type u = Nullable.GetUnderlyingType(t) ?? t;
			if(v == null) {
				if(!t.IsValueType || u != t)
					return null;
				throw new InvalidCastException("nil given for " + t.Name);
			}
			if(t.IsInstanceOfType(v))
				return v;
			if(u == typeof(char)) {
				string s = v as string;
				if(s != null && s.Length == 1)
					return s[0];
				if(v is double)
					return (char)(double)v;
			}
			if(v is double) {
				if(u.IsEnum)
					return Enum.ToObject(u, (long)(double)v);
				if(u.IsPrimitive && u != typeof(bool) || u == typeof(decimal))
					return Convert.ChangeType(v, u);
			}
			LuaTable table = v as LuaTable;
			if(table != null) {
				if(u.IsArray) {
					Type e = u.GetElementType();
					int n = table.length();
					Array a = Array.CreateInstance(e, n);
					for(int i = 0; i < n; i++)
						a.SetValue(changeType(table[i + 1], e), i);
					return a;
				}
				if(u.IsGenericType) {
					Type d = u.GetGenericTypeDefinition();
					Type[] args = u.GetGenericArguments();
					if(d == typeof(List<>) || d == typeof(IList<>) || d == typeof(IEnumerable<>) || d == typeof(ICollection<>)) {
						IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(args));
						int n = table.length();
						for(int i = 0; i < n; i++)
							list.Add(changeType(table[i + 1], args[0]));
						return list;
					}
					if(d == typeof(Dictionary<,>) || d == typeof(IDictionary<,>)) {
						IDictionary dict = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(args));
						foreach(LuaTable.TablePair pair in table)
							dict[changeType(pair.key, args[0])] = changeType(pair.value, args[1]);
						return dict;
					}
				}
			}
			LuaFunction func = v as LuaFunction;
			if(func != null && typeof(Delegate).IsAssignableFrom(u))
				return LuaDelegation.makeDelegate(func, u);
			throw new InvalidCastException("cannot convert " + v.GetType().Name + " to " + t.Name);
		}

		static string typeName(IntPtr l, int p)
		{
			KeraLua.Lua lua = LuaDLL.state(l);
			return lua.TypeName(lua.Type(p));
		}

		static long checkInteger(IntPtr l, int p)
		{
			long? v = LuaDLL.state(l).ToIntegerX(p);
			if(v == null)
				throw new LuaException("arg " + p + " expects an integer, got " + typeName(l, p));
			return v.Value;
		}

		static double checkNumber(IntPtr l, int p)
		{
			double? v = LuaDLL.state(l).ToNumberX(p);
			if(v == null)
				throw new LuaException("arg " + p + " expects a number, got " + typeName(l, p));
			return v.Value;
		}

		public static bool checkType(IntPtr l, int p, out int v)
		{
			v = (int)checkInteger(l, p);
			return true;
		}

		public static bool checkType(IntPtr l, int p, out long v)
		{
			v = checkInteger(l, p);
			return true;
		}

		public static bool checkType(IntPtr l, int p, out float v)
		{
			v = (float)checkNumber(l, p);
			return true;
		}

		public static bool checkType(IntPtr l, int p, out double v)
		{
			v = checkNumber(l, p);
			return true;
		}

		public static bool checkType(IntPtr l, int p, out bool v)
		{
			KeraLua.Lua lua = LuaDLL.state(l);
			if(lua.Type(p) != LuaType.Boolean)
				throw new LuaException("arg " + p + " expects a boolean, got " + typeName(l, p));
			v = lua.ToBoolean(p);
			return true;
		}

		public static bool checkType(IntPtr l, int p, out string v)
		{
			KeraLua.Lua lua = LuaDLL.state(l);
			switch(lua.Type(p)) {
				case LuaType.None:
				case LuaType.Nil:
					v = null;
					return true;
				case LuaType.String:
				case LuaType.Number:
					v = lua.ToString(p, false);
					return true;
			}
			v = checkObj(l, p) as string;
			if(v == null)
				throw new LuaException("arg " + p + " expects a string, got " + typeName(l, p));
			return true;
		}

		public static bool checkType(IntPtr l, int p, out byte[] v)
		{
			KeraLua.Lua lua = LuaDLL.state(l);
			LuaType t = lua.Type(p);
			if(t == LuaType.String) {
				v = lua.ToBuffer(p, false);
				return true;
			}
			v = (byte[])changeType(checkVar(l, p), typeof(byte[]));
			return true;
		}

		public static bool checkType<T>(IntPtr l, int p, out T v)
		{
			v = (T)changeType(checkVar(l, p), typeof(T));
			return true;
		}

		// A struct (such as DateTime) held in a userdata.
		public static bool checkValueType<T>(IntPtr l, int p, out T v) where T : struct
		{
			v = (T)changeType(checkVar(l, p), typeof(T));
			return true;
		}

		// The arguments from p to the top, each converted to T, for a params parameter.
		public static bool checkParams<T>(IntPtr l, int p, out T[] pars)
		{
			int top = LuaDLL.lua_gettop(l);
			pars = new T[Math.Max(0, top - p + 1)];
			for(int i = 0; i < pars.Length; i++)
				pars[i] = (T)changeType(checkVar(l, p + i), typeof(T));
			return true;
		}

		public static bool checkEnum<T>(IntPtr l, int p, out T v) where T : struct
		{
			object o = checkObj(l, p);
			if(o is T) {
				v = (T)o;
				return true;
			}
			v = (T)Enum.ToObject(typeof(T), checkInteger(l, p));
			return true;
		}

		/// <summary>
		/// Slot 1 must hold the object a method is called on (obj:Method()); a Lua string is taken
		/// as a System.String self.
		/// </summary>
		public static object checkSelf(IntPtr l)
		{
			object o = checkObj(l, 1);
			if(o != null)
				return o;
			if(LuaDLL.state(l).Type(1) == LuaType.String)
				return LuaDLL.state(l).ToString(1, false);
			throw new LuaException("arg 1 expect self, but get null");
		}

		public static bool matchType(IntPtr l, int total, int from, params Type[] types)
		{
			if(total - from + 1 != types.Length)
				return false;
			for(int i = 0; i < types.Length; i++) {
				if(!matchType(l, from + i, LuaDLL.lua_type(l, from + i), types[i]))
					return false;
			}
			return true;
		}

		public static bool matchType(IntPtr l, int p, LuaTypes lt, Type t)
		{
			if(t == typeof(object))
				return true;
			Type u = Nullable.GetUnderlyingType(t) ?? t;
			switch(lt) {
				case LuaTypes.LUA_TNONE:
				case LuaTypes.LUA_TNIL:
					return !t.IsValueType || u != t;
				case LuaTypes.LUA_TNUMBER:
					return u.IsPrimitive && u != typeof(bool) || u.IsEnum || u == typeof(decimal);
				case LuaTypes.LUA_TSTRING:
					return t == typeof(string) || t == typeof(byte[]) || u == typeof(char);
				case LuaTypes.LUA_TBOOLEAN:
					return u == typeof(bool);
				case LuaTypes.LUA_TTABLE:
					return t == typeof(LuaTable) || t.IsArray || t.IsGenericType && (typeof(IList).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t) || t.IsInterface);
				case LuaTypes.LUA_TFUNCTION:
					return t == typeof(LuaFunction) || typeof(Delegate).IsAssignableFrom(t);
				case LuaTypes.LUA_TUSERDATA:
					object o = checkObj(l, p);
					return o != null && t.IsInstanceOfType(o);
			}
			return false;
		}

		public static void pushValue(IntPtr l, int v)
		{
			LuaDLL.state(l).PushInteger(v);
		}

		public static void pushValue(IntPtr l, long v)
		{
			LuaDLL.state(l).PushInteger(v);
		}

		public static void pushValue(IntPtr l, float v)
		{
			pushNumber(LuaDLL.state(l), v);
		}

		public static void pushValue(IntPtr l, double v)
		{
			pushNumber(LuaDLL.state(l), v);
		}

		public static void pushValue(IntPtr l, bool v)
		{
			LuaDLL.state(l).PushBoolean(v);
		}

		public static void pushValue(IntPtr l, string v)
		{
			pushVar(l, v);
		}

		public static void pushValue(IntPtr l, object v)
		{
			pushVar(l, v);
		}

		// Exact for any other static type, so a value with implicit conversions (a JSONNode) is
		// pushed as itself and not converted to a number or string.
		public static void pushValue<T>(IntPtr l, T v)
		{
			pushVar(l, v);
		}

		public static void pushEnum(IntPtr l, int e)
		{
			LuaDLL.state(l).PushInteger(e);
		}
	}
}
