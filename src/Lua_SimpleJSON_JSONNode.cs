/*
 * Exposes the base JSON node type to Lua. It covers key and index lookup, adding children,
 * parsing, binary and text output, and typed reads of a node's value. Instance wrappers read the
 * node from slot 1 with checkSelf and their arguments from slot 2 onward; Parse_s is the only
 * static entry and takes the JSON text from slot 1. getItem and setItem choose between integer and
 * string access by the Lua type of slot 2.
 */
using System;
using SLua;
using LuaInterface;
using System.Collections.Generic;
using SimpleJSON;
/// <summary>
/// Lua binding for JSONNode, the base type of every JSON value; its subtypes are registered with it
/// as parent, so scripts reach these members on any node.
/// </summary>
public class Lua_SimpleJSON_JSONNode : LuaObject {
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ContainsKey(System.IntPtr l) {
		try {
			SimpleJSON.JSONNode self = (SimpleJSON.JSONNode)SLua.LuaObject.checkSelf(l);
			// The key is read from slot 2 as a string, and the boolean result is the one value
			// pushed back.
			SLua.LuaObject.checkType(l, 2, out string aKey);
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
			// Two overloads share the name, and the keyed form is tested first. For node:Add("a",
			// child), argc is 3 and slots 2 and 3 match string and node. For node:Add(child), argc
			// is 2, so the keyed test fails and the second branch runs.
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(SimpleJSON.JSONNode))) {
				SimpleJSON.JSONNode self = (SimpleJSON.JSONNode)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string aKey);
				SLua.LuaObject.checkType<SimpleJSON.JSONNode>(l, 3, out SimpleJSON.JSONNode aItem);
				self.Add(aKey, aItem);
				return 0;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(SimpleJSON.JSONNode))) {
				SimpleJSON.JSONNode self = (SimpleJSON.JSONNode)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<SimpleJSON.JSONNode>(l, 2, out SimpleJSON.JSONNode aItem);
				self.Add(aItem);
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
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Serialize(System.IntPtr l) {
		try {
			SimpleJSON.JSONNode self = (SimpleJSON.JSONNode)SLua.LuaObject.checkSelf(l);
			// Serialize writes the node into the BinaryWriter from slot 2; the text form is
			// available separately through ToString.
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
	static public int ToString(System.IntPtr l) {
		try {
			SimpleJSON.JSONNode self = (SimpleJSON.JSONNode)SLua.LuaObject.checkSelf(l);
			// The node's text form is pushed as a Lua string.
			var ret = self.ToString();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Parse_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out string aJSON);
			// Any exception Parse throws on malformed text reaches the script as a Lua error
			// through the catch below.
			var ret = SimpleJSON.JSONNode.Parse(aJSON);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int getItem(System.IntPtr l) {
		try {
			SimpleJSON.JSONNode self = (SimpleJSON.JSONNode)SLua.LuaObject.checkSelf(l);
			// The Lua type of slot 2 decides the overload. A number, as in node[0], selects
			// positional access, and a string, as in node["id"], selects keyed access. A key that
			// fails both tests raises the error.
			var luaType = LuaDLL.lua_type(l, 2);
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
	static public int setItem(System.IntPtr l) {
		try {
			SimpleJSON.JSONNode self = (SimpleJSON.JSONNode)SLua.LuaObject.checkSelf(l);
			// The key is dispatched the same way as in getItem, and slot 3 is read as a JSONNode
			// object rather than as a plain Lua value.
			var luaType = LuaDLL.lua_type(l, 2);
			if (SLua.LuaObject.matchType(l, 2, luaType, typeof(int))) {
				SLua.LuaObject.checkType(l, 2, out int index);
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
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Count(System.IntPtr l) {
		try {
			SimpleJSON.JSONNode self = (SimpleJSON.JSONNode)SLua.LuaObject.checkSelf(l);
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
			SimpleJSON.JSONNode self = (SimpleJSON.JSONNode)SLua.LuaObject.checkSelf(l);
			// Childs is pushed as the library returns it, with no conversion to a Lua table.
			SLua.LuaObject.pushValue(l, self.Childs);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Value(System.IntPtr l) {
		try {
			SimpleJSON.JSONNode self = (SimpleJSON.JSONNode)SLua.LuaObject.checkSelf(l);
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
			SimpleJSON.JSONNode self = (SimpleJSON.JSONNode)SLua.LuaObject.checkSelf(l);
			// Value is set from a string in slot 2, so every node value written through Lua
			// arrives as text.
			SLua.LuaObject.checkType(l, 2, out string v);
			self.Value = v;
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_AsInt(System.IntPtr l) {
		try {
			SimpleJSON.JSONNode self = (SimpleJSON.JSONNode)SLua.LuaObject.checkSelf(l);
			// The As getters return the node's value as converted by SimpleJSON and add no
			// conversion of their own. For text that is not a number, the result is whatever the
			// library's AsInt gives.
			SLua.LuaObject.pushValue(l, self.AsInt);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_AsFloat(System.IntPtr l) {
		try {
			SimpleJSON.JSONNode self = (SimpleJSON.JSONNode)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.AsFloat);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_AsDouble(System.IntPtr l) {
		try {
			SimpleJSON.JSONNode self = (SimpleJSON.JSONNode)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.AsDouble);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_AsBool(System.IntPtr l) {
		try {
			SimpleJSON.JSONNode self = (SimpleJSON.JSONNode)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.AsBool);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_AsArray(System.IntPtr l) {
		try {
			SimpleJSON.JSONNode self = (SimpleJSON.JSONNode)SLua.LuaObject.checkSelf(l);
			// AsArray and AsObject push node objects back, so the script can keep calling node
			// members on the result.
			SLua.LuaObject.pushValue(l, self.AsArray);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_AsObject(System.IntPtr l) {
		try {
			SimpleJSON.JSONNode self = (SimpleJSON.JSONNode)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.AsObject);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	static public void reg(System.IntPtr l) {
		// Every property is registered with the instance flag set to true. Count, Childs and the
		// As getters have no setter, so Value is the only property scripts can assign.
		LuaObject.getTypeTable(l, "SimpleJSON.JSONNode");
		LuaObject.addMember(l, ContainsKey);
		LuaObject.addMember(l, Add);
		LuaObject.addMember(l, Serialize);
		LuaObject.addMember(l, ToString);
		LuaObject.addMember(l, Parse_s);
		LuaObject.addMember(l, getItem);
		LuaObject.addMember(l, setItem);
		LuaObject.addMember(l, "Count", get_Count, null, true);
		LuaObject.addMember(l, "Childs", get_Childs, null, true);
		LuaObject.addMember(l, "Value", get_Value, set_Value, true);
		LuaObject.addMember(l, "AsInt", get_AsInt, null, true);
		LuaObject.addMember(l, "AsFloat", get_AsFloat, null, true);
		LuaObject.addMember(l, "AsDouble", get_AsDouble, null, true);
		LuaObject.addMember(l, "AsBool", get_AsBool, null, true);
		LuaObject.addMember(l, "AsArray", get_AsArray, null, true);
		LuaObject.addMember(l, "AsObject", get_AsObject, null, true);
		// Neither a constructor nor a parent type is given, so JSONNode is the root that JSONData
		// names as its parent.
		LuaObject.createTypeMetatable(l, null, typeof(SimpleJSON.JSONNode));
	}
}
