// Stand-in for SLua's LuaInterface.LuaDLL (SLua runtime not on this machine); its calls go to KeraLua's Lua 5.4 state.
using System;
using System.Text;

namespace LuaInterface
{
	public enum LuaTypes
	{
		LUA_TNONE = -1,
		LUA_TNIL = 0,
		LUA_TBOOLEAN = 1,
		LUA_TLIGHTUSERDATA = 2,
		LUA_TNUMBER = 3,
		LUA_TSTRING = 4,
		LUA_TTABLE = 5,
		LUA_TFUNCTION = 6,
		LUA_TUSERDATA = 7,
		LUA_TTHREAD = 8,
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type t)
		{
		}
	}

	public static class LuaDLL
	{
		// Lua's own luaL_error long-jumps, which must not cross managed frames; the message is held
		// here until the C function returns, and its Lua wrapper raises it as a Lua error then.
		[ThreadStatic]
		internal static string pendingError;

		internal static KeraLua.Lua state(IntPtr l)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(l);
			s.Encoding = Encoding.UTF8;
			return s;
		}

		public static int luaL_error(IntPtr l, string message)
		{
			pendingError = message;
			return 0;
		}

		public static int lua_gettop(IntPtr l)
		{
			return state(l).GetTop();
		}

		public static LuaTypes lua_type(IntPtr l, int index)
		{
			return (LuaTypes)(int)state(l).Type(index);
		}
	}
}
