/*
 * Exposes SLua.Lua to Lua scripts. Each static function reads its arguments from the Lua stack at
 * l, calls the same-named member of the SLua.Lua object, pushes any result and returns how many
 * values it pushed. Each function also catches C# exceptions and raises them as Lua errors that
 * carry the exception text. reg builds the type table from these functions and attaches the
 * constructor, so it has to run before scripts use SLua.Lua.
 */
using System;
using SLua;
using LuaInterface;
using System.Collections.Generic;
/// <summary>
/// Lua binding for the game's Lua handle; its indexer reads and writes globals by dotted path.
/// </summary>
public class Lua_SLua_Lua : LuaObject {
	/// <summary>
	/// The attribute marks the static function as a LuaCSFunction callback that native Lua code
	/// calls into. Ahead-of-time compiled Unity builds need this on each such function.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int constructor(System.IntPtr l) {
		try {
			// The constructor reads its arguments from stack indexes 2 and 3 and leaves index 1
			// unread. If checkType finds the wrong type, the catch turns its exception into a Lua
			// error.
			SLua.LuaObject.checkType<SLua.LuaState>(l, 2, out SLua.LuaState luaState);
			SLua.LuaObject.checkType<System.IntPtr>(l, 3, out System.IntPtr ptr);
			var ret = new SLua.Lua(luaState, ptr);
			SLua.LuaObject.pushValue(l, ret);
			// Returning 1 tells Lua that one value, the new SLua.Lua, was pushed.
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int DoFile(System.IntPtr l) {
		try {
			// checkSelf takes the object at index 1, so scripts call these members with method
			// syntax, as in obj:DoFile(name). The explicit cast throws on any object that is not
			// an SLua.Lua.
			SLua.Lua self = (SLua.Lua)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string fileName);
			var ret = self.DoFile(fileName);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int DoString(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			// The overload is chosen from the argument count and the types starting at index 2. A
			// lone string runs the plain DoString. A byte array followed by a string runs the byte
			// overload, with the string as the chunk name. The string form is tested first.
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(string))) {
				SLua.Lua self = (SLua.Lua)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string chunk);
				var ret = self.DoString(chunk);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(byte[]), typeof(string))) {
				SLua.Lua self = (SLua.Lua)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out byte[] chunk);
				SLua.LuaObject.checkType(l, 3, out string chunkName);
				var ret = self.DoString(chunk, chunkName);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			// Any other argument shape ends here with a Lua error and no result.
			LuaDLL.luaL_error(l, "No matched override function to call");
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetFunction(System.IntPtr l) {
		try {
			SLua.Lua self = (SLua.Lua)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string fullPath);
			var ret = self.GetFunction(fullPath);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetNumber(System.IntPtr l) {
		try {
			SLua.Lua self = (SLua.Lua)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string fullPath);
			var ret = self.GetNumber(fullPath);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetString(System.IntPtr l) {
		try {
			SLua.Lua self = (SLua.Lua)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string fullPath);
			var ret = self.GetString(fullPath);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetTable(System.IntPtr l) {
		try {
			SLua.Lua self = (SLua.Lua)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string fullPath);
			var ret = self.GetTable(fullPath);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int SafeCall(System.IntPtr l) {
		try {
			SLua.Lua self = (SLua.Lua)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType<SLua.LuaFunction>(l, 2, out SLua.LuaFunction func);
			// The call's arguments arrive as a single object[] at index 3. The value at index 4 is
			// converted into a System.Action, which SafeCall receives as its error callback.
			SLua.LuaObject.checkType<object[]>(l, 3, out object[] args);
			SLua.LuaDelegation.checkDelegate(l, 4, out System.Action onError);
			var ret = self.SafeCall(func, args, onError);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Dispose(System.IntPtr l) {
		try {
			SLua.Lua self = (SLua.Lua)SLua.LuaObject.checkSelf(l);
			self.Dispose();
			// Dispose pushes nothing, so it reports 0 results.
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int getItem(System.IntPtr l) {
		try {
			SLua.Lua self = (SLua.Lua)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string key);
			// getItem and setItem carry the indexer into Lua. The key at index 2 is passed to
			// self[key] unchanged.
			var ret = self[key];
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int setItem(System.IntPtr l) {
		try {
			SLua.Lua self = (SLua.Lua)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string key);
			SLua.LuaObject.checkType<object>(l, 3, out object value);
			self[key] = value;
			// A write leaves nothing on the stack, so it returns 0.
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	static public void reg(System.IntPtr l) {
		// getTypeTable opens the table named SLua.Lua, and the addMember calls fill it with the
		// functions above under their method names. createTypeMetatable then ties the table to the
		// C# type, with constructor as its constructor, which is why it comes last.
		LuaObject.getTypeTable(l, "SLua.Lua");
		LuaObject.addMember(l, DoFile);
		LuaObject.addMember(l, DoString);
		LuaObject.addMember(l, GetFunction);
		LuaObject.addMember(l, GetNumber);
		LuaObject.addMember(l, GetString);
		LuaObject.addMember(l, GetTable);
		LuaObject.addMember(l, SafeCall);
		LuaObject.addMember(l, Dispose);
		LuaObject.addMember(l, getItem);
		LuaObject.addMember(l, setItem);
		LuaObject.createTypeMetatable(l, constructor, typeof(SLua.Lua));
	}
}
