/*
 * Binds SimpleJSON.JSONArray for Lua through SLua. Lua can construct an empty array, add and
 * remove children, read and write children by index or key, serialize to a BinaryWriter, and read
 * Count and Childs. Overloaded C# members are chosen at call time by testing argument 2 against
 * candidate types in a fixed order. The first test that passes decides the overload, and a "No
 * matched override function to call" error follows if none does. reg names JSONNode as parent, so
 * array values also reach JSONNode's bindings.
 */
using System;
using SLua;
using LuaInterface;
using System.Collections.Generic;
using SimpleJSON;
public class Lua_SimpleJSON_JSONArray : LuaObject {
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int constructor(System.IntPtr l) {
		try {
			var ret = new SimpleJSON.JSONArray();
			// The new array is pushed typed as its base JSONNode, the same type named as parent in
			// createTypeMetatable.
			SLua.LuaObject.pushValue(l, (SimpleJSON.JSONNode)ret);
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
			SimpleJSON.JSONArray self = (SimpleJSON.JSONArray)SLua.LuaObject.checkSelf(l);
			// Slot 2 is a string name and slot 3 a JSONNode; both go unchanged to JSONArray.Add.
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
			// argc counts every value on the stack, self included. For example, arr:Remove(3)
			// gives argc 2: self plus the one argument that matchType tests from slot 2.
			int argc = LuaDLL.lua_gettop(l);
			// The JSONNode overload is tried before the int one, so a node argument takes the node
			// overload and a Lua number takes the position overload; either way, whatever Remove
			// returns is pushed back.
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(SimpleJSON.JSONNode))) {
				SimpleJSON.JSONArray self = (SimpleJSON.JSONArray)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<SimpleJSON.JSONNode>(l, 2, out SimpleJSON.JSONNode node);
				var ret = self.Remove(node);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int))) {
				SimpleJSON.JSONArray self = (SimpleJSON.JSONArray)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int index);
				var ret = self.Remove(index);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			// Reached only when argument 2 passes neither the JSONNode test nor the int test.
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
			SimpleJSON.JSONArray self = (SimpleJSON.JSONArray)SLua.LuaObject.checkSelf(l);
			// Slot 2 must hold a BinaryWriter object that already lives on the Lua side; the array
			// writes into it and nothing is pushed.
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
			SimpleJSON.JSONArray self = (SimpleJSON.JSONArray)SLua.LuaObject.checkSelf(l);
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
			SimpleJSON.JSONArray self = (SimpleJSON.JSONArray)SLua.LuaObject.checkSelf(l);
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
			SimpleJSON.JSONArray self = (SimpleJSON.JSONArray)SLua.LuaObject.checkSelf(l);
			// The Lua type of slot 2 is read once and reused by both matchType tests.
			var luaType = LuaDLL.lua_type(l, 2);
			// The int indexer is tried first, so arr:getItem(0) reads by position and
			// arr:getItem("k") falls to the string indexer; the child node found is pushed.
			if (SLua.LuaObject.matchType(l, 2, luaType, typeof(int))) {
				SLua.LuaObject.checkType(l, 2, out int index);
				var ret = self[index];
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, 2, luaType, typeof(string))) {
				SLua.LuaObject.checkType(l, 2, out string key);
				var ret = self[key];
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
	static public int setItem(IntPtr l) {
		try {
			SimpleJSON.JSONArray self = (SimpleJSON.JSONArray)SLua.LuaObject.checkSelf(l);
			var luaType = LuaDLL.lua_type(l, 2);
			if (SLua.LuaObject.matchType(l, 2, luaType, typeof(int))) {
				SLua.LuaObject.checkType(l, 2, out int index);
				// Slot 3 must hold a JSONNode in both branches; the assignment goes through the
				// indexer picked by the type of slot 2.
				SLua.LuaObject.checkType<SimpleJSON.JSONNode>(l, 3, out SimpleJSON.JSONNode value);
				self[index] = value;
				return 0;
			}
			else if (SLua.LuaObject.matchType(l, 2, luaType, typeof(string))) {
				SLua.LuaObject.checkType(l, 2, out string key);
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
		LuaObject.getTypeTable(l, "SimpleJSON.JSONArray");
		LuaObject.addMember(l, Add);
		LuaObject.addMember(l, Remove);
		LuaObject.addMember(l, Serialize);
		LuaObject.addMember(l, getItem);
		LuaObject.addMember(l, setItem);
		// Count and Childs get a null setter, so Lua can read them but not assign them.
		LuaObject.addMember(l, "Count", get_Count, null, true);
		LuaObject.addMember(l, "Childs", get_Childs, null, true);
		// Unlike the tutorial module, a constructor is registered here, so Lua can create empty
		// arrays.
		LuaObject.createTypeMetatable(l, constructor, typeof(SimpleJSON.JSONArray), typeof(SimpleJSON.JSONNode));
	}
}
