// Stand-in for SLua's LuaVar, LuaFunction and LuaTable (SLua runtime not on this machine): registry references into a KeraLua state.
using System;
using System.Collections;
using System.Collections.Generic;
using KeraLua;

namespace SLua
{
	public class LuaVar : IDisposable
	{
		protected LuaState state;
		protected int valueref;

		public LuaVar(LuaState l, int r)
		{
			state = l;
			valueref = r;
		}

		~LuaVar()
		{
			if(valueref != 0 && state != null)
				state.pendingUnrefs.Enqueue(valueref);
		}

		public void Dispose()
		{
			if(valueref != 0 && state != null && state.lua != null)
				state.lua.Unref(LuaRegistry.Index, valueref);
			valueref = 0;
			GC.SuppressFinalize(this);
		}

		public void push(IntPtr l)
		{
			LuaInterface.LuaDLL.state(l).RawGetInteger(LuaRegistry.Index, valueref);
		}
	}

	public class LuaFunction : LuaVar
	{
		public LuaFunction(LuaState l, int r) : base(l, r)
		{
		}

		/// <summary>
		/// Calls the function protected; returns null for no result, the value for one, and an
		/// object[] for several. A Lua error throws a LuaException with the traceback.
		/// </summary>
		public object call(params object[] args)
		{
			state.checkRef();
			KeraLua.Lua lua = state.lua;
			int top = lua.GetTop();
			lua.RawGetInteger(LuaRegistry.Index, state.tracebackRef);
			lua.RawGetInteger(LuaRegistry.Index, valueref);
			int n = args == null ? 0 : args.Length;
			for(int i = 0; i < n; i++)
				LuaObject.pushVar(state.L, args[i]);
			return pcall(state, top + 1, n);
		}

		// Runs the function above the traceback handler at errIndex with n arguments, then leaves the stack as before errIndex.
		internal static object pcall(LuaState state, int errIndex, int n)
		{
			KeraLua.Lua lua = state.lua;
			LuaStatus status = lua.PCall(n, -1, errIndex);
			if(status != LuaStatus.OK) {
				string err = lua.ToString(-1, false);
				lua.SetTop(errIndex - 1);
				throw new LuaException(err);
			}
			int results = lua.GetTop() - errIndex;
			object ret = null;
			if(results == 1) {
				ret = LuaObject.checkVar(state.L, errIndex + 1);
			}
			else if(results > 1) {
				object[] list = new object[results];
				for(int i = 0; i < results; i++)
					list[i] = LuaObject.checkVar(state.L, errIndex + 1 + i);
				ret = list;
			}
			lua.SetTop(errIndex - 1);
			return ret;
		}
	}

	public class LuaTable : LuaVar, IEnumerable<LuaTable.TablePair>
	{
		public struct TablePair
		{
			public object key;
			public object value;
		}

		public LuaTable(LuaState l, int r) : base(l, r)
		{
		}

		public object this[string key]
		{
			get { return get(key); }
			set { set(key, value); }
		}

		public object this[int index]
		{
			get { return get((long)index); }
			set { set((long)index, value); }
		}

		object get(object key)
		{
			KeraLua.Lua lua = state.lua;
			int top = lua.GetTop();
			lua.RawGetInteger(LuaRegistry.Index, valueref);
			LuaObject.pushVar(state.L, key);
			lua.RawGet(-2);
			object ret = LuaObject.checkVar(state.L, -1);
			lua.SetTop(top);
			return ret;
		}

		void set(object key, object value)
		{
			KeraLua.Lua lua = state.lua;
			int top = lua.GetTop();
			lua.RawGetInteger(LuaRegistry.Index, valueref);
			LuaObject.pushVar(state.L, key);
			LuaObject.pushVar(state.L, value);
			lua.RawSet(-3);
			lua.SetTop(top);
		}

		public int length()
		{
			KeraLua.Lua lua = state.lua;
			lua.RawGetInteger(LuaRegistry.Index, valueref);
			int n = (int)lua.RawLen(-1);
			lua.Pop(1);
			return n;
		}

		// The pairs are read all at once, in lua_next order, so the table may change while they are walked.
		public IEnumerator<TablePair> GetEnumerator()
		{
			KeraLua.Lua lua = state.lua;
			List<TablePair> pairs = new List<TablePair>();
			int top = lua.GetTop();
			lua.RawGetInteger(LuaRegistry.Index, valueref);
			lua.PushNil();
			while(lua.Next(-2)) {
				TablePair pair;
				pair.key = LuaObject.checkVar(state.L, -2);
				pair.value = LuaObject.checkVar(state.L, -1);
				pairs.Add(pair);
				lua.Pop(1);
			}
			lua.SetTop(top);
			return pairs.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
