// Stand-in for SLua's SLua.LuaState (SLua runtime not on this machine): one KeraLua Lua 5.4 state.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using KeraLua;

namespace SLua
{
	public class LuaState : IDisposable
	{
		static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();

		public IntPtr L;

		internal KeraLua.Lua lua;

		// C# functions that Lua may call, found by the index in their closure's upvalue.
		internal readonly List<KeraLua.LuaFunction> functions = new List<KeraLua.LuaFunction>();
		internal readonly Dictionary<Type, LuaObject.ClassInfo> classes = new Dictionary<Type, LuaObject.ClassInfo>();
		internal readonly Dictionary<Type, LuaObject.ClassInfo> classLookup = new Dictionary<Type, LuaObject.ClassInfo>();
		internal readonly Dictionary<string, int> reflectedMethods = new Dictionary<string, int>();
		internal LuaObject.ClassInfo building;
		internal readonly List<string> imported = new List<string>();

		// Objects handed to Lua, by the id their userdata holds.
		internal readonly Dictionary<int, object> objects = new Dictionary<int, object>();
		internal readonly Dictionary<object, int> objectIds = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
		internal int nextObjectId = 1;

		// Registry references of LuaVars collected by the .NET GC, released on the Lua thread.
		internal readonly ConcurrentQueue<int> pendingUnrefs = new ConcurrentQueue<int>();

		internal int errorMarkerRef;
		internal int wrapRef;
		internal int objectMetaRef;
		internal int userdataCacheRef;
		internal int tracebackRef;

		public LuaState()
		{
			lua = new KeraLua.Lua(true);
			lua.Encoding = Encoding.UTF8;
			L = lua.Handle;
			lock(states) {
				states[L] = this;
			}
			LuaObject.init(this);
		}

		public static LuaState get(IntPtr l)
		{
			IntPtr mainThread = KeraLua.Lua.FromIntPtr(l).MainThread.Handle;
			lock(states) {
				LuaState ls;
				states.TryGetValue(mainThread, out ls);
				return ls;
			}
		}

		// Releases the references of LuaVars the .NET GC has collected; run once a frame.
		public void checkRef()
		{
			int r;
			while(pendingUnrefs.TryDequeue(out r))
				lua.Unref(LuaRegistry.Index, r);
		}

		public object doString(string str)
		{
			return doString(str, "string");
		}

		public object doString(string str, string chunkname)
		{
			return doBuffer(Encoding.UTF8.GetBytes(str), chunkname);
		}

		/// <summary>
		/// Loads and runs a chunk; returns its single result, an object[] of several, or null. Load
		/// and run errors throw a LuaException carrying Lua's message and traceback.
		/// </summary>
		public object doBuffer(byte[] bytes, string chunkname)
		{
			checkRef();
			int top = lua.GetTop();
			lua.RawGetInteger(LuaRegistry.Index, tracebackRef);
			LuaStatus status = lua.LoadBuffer(bytes, chunkname);
			if(status != LuaStatus.OK) {
				string err = lua.ToString(-1, false);
				lua.SetTop(top);
				throw new LuaException(err);
			}
			return LuaFunction.pcall(this, top + 1, 0);
		}

		public object this[string path]
		{
			get {
				int top = lua.GetTop();
				try {
					if(!pushPath(path))
						return null;
					return LuaObject.checkVar(L, -1);
				}
				finally {
					lua.SetTop(top);
				}
			}
			set {
				int top = lua.GetTop();
				try {
					int dot = path.LastIndexOf('.');
					if(dot < 0) {
						lua.PushGlobalTable();
					}
					else if(!pushPath(path.Substring(0, dot)) || lua.Type(-1) != LuaType.Table) {
						throw new LuaException("no table at " + path.Substring(0, dot));
					}
					lua.PushString(dot < 0 ? path : path.Substring(dot + 1));
					LuaObject.pushVar(L, value);
					lua.RawSet(-3);
				}
				finally {
					lua.SetTop(top);
				}
			}
		}

		// Pushes the value at a dotted global path; false (with nothing pushed) when a step is not a table.
		bool pushPath(string path)
		{
			lua.PushGlobalTable();
			foreach(string part in path.Split('.')) {
				if(lua.Type(-1) != LuaType.Table) {
					lua.Pop(1);
					return false;
				}
				lua.PushString(part);
				lua.RawGet(-2);
				lua.Remove(-2);
			}
			return true;
		}

		public LuaFunction getFunction(string path)
		{
			return this[path] as LuaFunction;
		}

		public LuaTable getTable(string path)
		{
			return this[path] as LuaTable;
		}

		public void Dispose()
		{
			if(lua == null)
				return;
			lua.Close();
			lock(states) {
				states.Remove(L);
			}
			lua = null;
			L = IntPtr.Zero;
		}
	}
}
