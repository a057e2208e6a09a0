/*
 * Binds SimpleJSON.JSONClass, the keyed JSON node, for Lua through SLua. Lua can construct an
 * empty node, test for and list keys, and add children. It can remove a child by node, position or
 * key, read and write children by key or index, and serialize into a BinaryWriter. Count and
 * Childs are read-only properties. Overloads are resolved at call time by testing argument 2
 * against candidate types in a fixed order; the first test that passes wins, and otherwise a "No
 * matched override function to call" error is raised. JSONNode is registered as the parent type.
 */
using System;
using SLua;
using LuaInterface;
using System.Collections.Generic;
using SimpleJSON;
public class Lua_SimpleJSON_JSONClass : LuaObject {
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int constructor(System.IntPtr l) {
		try {
			var ret = new SimpleJSON.JSONClass();
			// As with JSONArray, the new node is pushed typed as JSONNode, the parent type given
			// to createTypeMetatable.
			SLua.LuaObject.pushValue(l, (SimpleJSON.JSONNode)ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ContainsKey(System.IntPtr l) {
		try {
			SimpleJSON.JSONClass self = (SimpleJSON.JSONClass)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string aKey);
			// The bool result reaches Lua as true or false; the key is read from slot 2 as a
			// string.
			var ret = self.ContainsKey(aKey);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Add(System.IntPtr l) {
		try {
			SimpleJSON.JSONClass self = (SimpleJSON.JSONClass)SLua.LuaObject.checkSelf(l);
			// Slot 2 supplies the name and slot 3 the child node; both are forwarded as they are,
			// and nothing is returned.
			SLua.LuaObject.checkType(l, 2, out string aName);
			SLua.LuaObject.checkType<SimpleJSON.JSONNode>(l, 3, out SimpleJSON.JSONNode item);
			self.Add(aName, item);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Remove(IntPtr l) {
		try {
			// argc, the count of all stack values including self, limits the values matchType
			// checks from slot 2.
			int argc = LuaDLL.lua_gettop(l);
			// The three overloads are tried in the order node, int, string, and the first test
			// that accepts argument 2 runs. Each branch pushes back whatever its Remove returns.
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(SimpleJSON.JSONNode))) {
				SimpleJSON.JSONClass self = (SimpleJSON.JSONClass)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<SimpleJSON.JSONNode>(l, 2, out SimpleJSON.JSONNode aItem);
				var ret = self.Remove(aItem);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int))) {
				SimpleJSON.JSONClass self = (SimpleJSON.JSONClass)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int aIndex);
				var ret = self.Remove(aIndex);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string))) {
				SimpleJSON.JSONClass self = (SimpleJSON.JSONClass)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string aKey);
				var ret = self.Remove(aKey);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			// Reached when argument 2 passes none of the three tests.
			LuaDLL.luaL_error(l, "No matched override function to call");
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetKeys(System.IntPtr l) {
		try {
			SimpleJSON.JSONClass self = (SimpleJSON.JSONClass)SLua.LuaObject.checkSelf(l);
			// The key collection from GetKeys is pushed as one value, so the wrapper returns 1.
			var ret = self.GetKeys();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Serialize(System.IntPtr l) {
		try {
			SimpleJSON.JSONClass self = (SimpleJSON.JSONClass)SLua.LuaObject.checkSelf(l);
			// Slot 2 must hold a BinaryWriter; the node writes into it and nothing is pushed.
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
	static public int get_Count(System.IntPtr l) {
		try {
			SimpleJSON.JSONClass self = (SimpleJSON.JSONClass)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.Count);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Childs(System.IntPtr l) {
		try {
			SimpleJSON.JSONClass self = (SimpleJSON.JSONClass)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.Childs);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int getItem(IntPtr l) {
		try {
			SimpleJSON.JSONClass self = (SimpleJSON.JSONClass)SLua.LuaObject.checkSelf(l);
			var luaType = LuaDLL.lua_type(l, 2);
			// Unlike JSONArray.getItem, the string key is tested before the int index. For
			// example, obj:getItem("id") takes the string indexer and obj:getItem(2) takes the int
			// indexer.
			if (SLua.LuaObject.matchType(l, 2, luaType, typeof(string))) {
				SLua.LuaObject.checkType(l, 2, out string key);
				var ret = self[key];
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, 2, luaType, typeof(int))) {
				SLua.LuaObject.checkType(l, 2, out int key);
				var ret = self[key];
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			// Reached when slot 2 is neither accepted as a string nor as an int.
			LuaDLL.luaL_error(l, "No matched override function to call");
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int setItem(IntPtr l) {
		try {
			SimpleJSON.JSONClass self = (SimpleJSON.JSONClass)SLua.LuaObject.checkSelf(l);
			var luaType = LuaDLL.lua_type(l, 2);
			// The same string-then-int order as getItem applies, and slot 3 must hold the JSONNode
			// to store.
			if (SLua.LuaObject.matchType(l, 2, luaType, typeof(string))) {
				SLua.LuaObject.checkType(l, 2, out string key);
				SLua.LuaObject.checkType<SimpleJSON.JSONNode>(l, 3, out SimpleJSON.JSONNode value);
				self[key] = value;
				return 0;
			}
			else if (SLua.LuaObject.matchType(l, 2, luaType, typeof(int))) {
				SLua.LuaObject.checkType(l, 2, out int key);
				SLua.LuaObject.checkType<SimpleJSON.JSONNode>(l, 3, out SimpleJSON.JSONNode value);
				self[key] = value;
				return 0;
			}
			LuaDLL.luaL_error(l, "No matched override function to call");
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	static public void reg(System.IntPtr l) {
		LuaObject.getTypeTable(l, "SimpleJSON.JSONClass");
		LuaObject.addMember(l, ContainsKey);
		LuaObject.addMember(l, Add);
		LuaObject.addMember(l, Remove);
		LuaObject.addMember(l, GetKeys);
		LuaObject.addMember(l, Serialize);
		LuaObject.addMember(l, getItem);
		LuaObject.addMember(l, setItem);
		// Count and Childs are registered with a getter only, so they are read-only from Lua.
		LuaObject.addMember(l, "Count", get_Count, null, true);
		LuaObject.addMember(l, "Childs", get_Childs, null, true);
		// Registering a constructor lets Lua create empty nodes; JSONNode as parent links this
		// metatable to the base type's bindings.
		LuaObject.createTypeMetatable(l, constructor, typeof(SimpleJSON.JSONClass), typeof(SimpleJSON.JSONNode));
	}
}
