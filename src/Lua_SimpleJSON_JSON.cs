/*
 * Gives Lua a static JSON.Parse. Parse_s reads a string from slot 1, because no instance is
 * involved, parses it with SimpleJSON and pushes the resulting node; reg registers no constructor.
 */
using System;
using SLua;
using LuaInterface;
using SimpleJSON;
public class Lua_SimpleJSON_JSON : LuaObject {
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Parse_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out string aString);
			var ret = SimpleJSON.JSON.Parse(aString);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	static public void reg(System.IntPtr l) {
		LuaObject.getTypeTable(l, "SimpleJSON.JSON");
		LuaObject.addMember(l, Parse_s);
		LuaObject.createTypeMetatable(l, null, typeof(SimpleJSON.JSON));
	}
}
