/*
 * Delegate shapes for native Lua callbacks taking an IntPtr state handle, the thread status codes,
 * and chunk-reader state.
 */
using System;

namespace LuaInterface
{
	public delegate string LuaChunkReader(IntPtr luaState, ref ReaderInfo data, ref uint size);

	public delegate int LuaCSFunction(IntPtr luaState);

	public delegate int LuaFunctionCallback(IntPtr luaState);

	public enum LuaThreadStatus
	{
		LUA_YIELD = 1,
		/// <summary>
		/// Counts up from LUA_YIELD, so LUA_ERRRUN is 2 and LUA_ERRERR is 5.
		/// </summary>
		LUA_ERRRUN,
		LUA_ERRSYNTAX,
		LUA_ERRMEM,
		LUA_ERRERR
	}

	public struct ReaderInfo
	{
		public string chunkData;

		public bool finished;
	}

}
