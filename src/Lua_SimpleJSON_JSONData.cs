/*
 * Exposes the JSON value type to Lua. It provides a constructor that builds a value from a string,
 * bool or number, a binary Serialize call, and a read-write Value property. reg installs these
 * under JSONNode as parent.
 */
using System;
using SLua;
using LuaInterface;
using System.Collections.Generic;
using SimpleJSON;
/// <summary>
/// Lua binding for JSONData, a single JSON value, registered as a subtype of JSONNode. A Lua number
/// takes the double constructor, which covers whole numbers too.
/// </summary>
public class Lua_SimpleJSON_JSONData : LuaObject {
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int constructor(System.IntPtr l) {
		try {
			// Slot 1 holds the called class table, because a Lua __call metamethod receives that
			// table first, so the value is looked for in slot 2. The three types are tested in
			// order and the first match builds the node; any other argument count or type reaches
			// the error.
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(string))) {
				SLua.LuaObject.checkType(l, 2, out string aData);
				var ret = new SimpleJSON.JSONData(aData);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(bool))) {
				SLua.LuaObject.checkType(l, 2, out bool aData);
				var ret = new SimpleJSON.JSONData(aData);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(double))) {
				SLua.LuaObject.checkType(l, 2, out double aData);
				var ret = new SimpleJSON.JSONData(aData);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			LuaDLL.luaL_error(l, "No matched override function to call");
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Serialize(System.IntPtr l) {
		try {
			SimpleJSON.JSONData self = (SimpleJSON.JSONData)SLua.LuaObject.checkSelf(l);
			// Serialize writes into the BinaryWriter passed in slot 2 and pushes nothing back.
			SLua.LuaObject.checkType<System.IO.BinaryWriter>(l, 2, out System.IO.BinaryWriter aWriter);
			self.Serialize(aWriter);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Value(System.IntPtr l) {
		try {
			SimpleJSON.JSONData self = (SimpleJSON.JSONData)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.Value);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Value(System.IntPtr l) {
		try {
			SimpleJSON.JSONData self = (SimpleJSON.JSONData)SLua.LuaObject.checkSelf(l);
			// The setter reads slot 2 as a string, the same type the getter pushes.
			SLua.LuaObject.checkType(l, 2, out string v);
			self.Value = v;
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	static public void reg(System.IntPtr l) {
		LuaObject.getTypeTable(l, "SimpleJSON.JSONData");
		LuaObject.addMember(l, Serialize);
		LuaObject.addMember(l, "Value", get_Value, set_Value, true);
		// Unlike JSONNode, a constructor is passed here, so calling the class table creates a
		// value.
		LuaObject.createTypeMetatable(l, constructor, typeof(SimpleJSON.JSONData), typeof(SimpleJSON.JSONNode));
	}
}
