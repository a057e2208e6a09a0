/*
 * Exposes a .NET Dictionary<int,string> to Lua through SLua. reg builds a type table, attaches
 * each wrapper as a member, and finishes with a metatable tied to the constructor and the CLR
 * type. Each wrapper follows the same pattern: it reads the receiver from stack slot 1 with
 * checkSelf, reads typed arguments from slot 2 onward, calls the dictionary, pushes any result,
 * and returns how many values it pushed. A .NET exception is caught and re-raised as a Lua error,
 * so failures such as a missing key reach the script as ordinary Lua errors.
 */
using System;
using SLua;
using LuaInterface;
using System.Collections.Generic;
/// <summary>
/// Lua binding for Dictionary&lt;int, string&gt;, exported under the name DictIntStr; DictIntStr() makes an
/// empty dictionary. TryGetValue returns the found flag and then the value.
/// </summary>
public class Lua_System_Collections_Generic_Dictionary_2_int_string : LuaObject {
	/// <summary>
	/// Picks an overload by argument count and type. Slot 1 is not read as an argument, so a count
	/// of 1 means the script passed nothing. The capacity test runs before the IDictionary test.
	/// For example, DictIntStr(16) presizes an empty map, and passing another dictionary copies its
	/// entries into a new, independent one that does not see later changes to the source. A
	/// negative capacity throws ArgumentOutOfRangeException, which the catch turns into a Lua
	/// error.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int constructor(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (argc == 1) {
				var ret = new System.Collections.Generic.Dictionary<int,string>();
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int))) {
				SLua.LuaObject.checkType(l, 2, out int capacity);
				var ret = new System.Collections.Generic.Dictionary<int,string>(capacity);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(System.Collections.Generic.IDictionary<int,string>))) {
				SLua.LuaObject.checkType<System.Collections.Generic.IDictionary<int,string>>(l, 2, out System.Collections.Generic.IDictionary<int,string> dictionary);
				var ret = new System.Collections.Generic.Dictionary<int,string>(dictionary);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			// Reached when no branch matches, for example when a string or two extra arguments are
			// passed.
			LuaDLL.luaL_error(l, "No matched override function to call");
			return 0;
		}
		catch (Exception e) {
			// ToString carries the exception type, message and stack trace into the Lua error
			// text.
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Throws ArgumentException if the key is already present, so adding key 3 twice fails on the
	/// second call; use setItem to overwrite instead. Nothing is pushed, so it returns 0.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Add(System.IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<int,string> self = (System.Collections.Generic.Dictionary<int,string>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int key);
			SLua.LuaObject.checkType(l, 3, out string value);
			self.Add(key, value);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Clear(System.IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<int,string> self = (System.Collections.Generic.Dictionary<int,string>)SLua.LuaObject.checkSelf(l);
			self.Clear();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ContainsKey(System.IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<int,string> self = (System.Collections.Generic.Dictionary<int,string>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int key);
			var ret = self.ContainsKey(key);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Unlike ContainsKey's hashed lookup, this scans every stored value, so its cost grows with
	/// Count.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ContainsValue(System.IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<int,string> self = (System.Collections.Generic.Dictionary<int,string>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string value);
			var ret = self.ContainsValue(value);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The enumerator becomes invalid once the dictionary is modified; a later MoveNext then throws
	/// InvalidOperationException.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetEnumerator(System.IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<int,string> self = (System.Collections.Generic.Dictionary<int,string>)SLua.LuaObject.checkSelf(l);
			var ret = self.GetEnumerator();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes true only when the key was present; removing a missing key is not an error and pushes
	/// false.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Remove(System.IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<int,string> self = (System.Collections.Generic.Dictionary<int,string>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int key);
			var ret = self.Remove(key);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Both pushes happen in every case and return 2 tells Lua to take both. On a miss the out
	/// value is the string default, null, so this is the non-throwing alternative to getItem.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int TryGetValue(System.IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<int,string> self = (System.Collections.Generic.Dictionary<int,string>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int key);
			string value;
			var ret = self.TryGetValue(key, out value);
			SLua.LuaObject.pushValue(l, ret);
			SLua.LuaObject.pushValue(l, value);
			return 2;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The index is a key, not a position. If only key 3 is stored, asking for key 7 throws
	/// KeyNotFoundException and surfaces as a Lua error.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int getItem(System.IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<int,string> self = (System.Collections.Generic.Dictionary<int,string>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int index);
			var ret = self[index];
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Adds the key or overwrites it, unlike Add. Setting key 3 to two strings in turn leaves the
	/// second one.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int setItem(System.IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<int,string> self = (System.Collections.Generic.Dictionary<int,string>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int index);
			SLua.LuaObject.checkType(l, 3, out string value);
			self[index] = value;
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The constructors here take no comparer argument, so the default int equality comparer is
	/// used.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Comparer(System.IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<int,string> self = (System.Collections.Generic.Dictionary<int,string>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.Comparer);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Count(System.IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<int,string> self = (System.Collections.Generic.Dictionary<int,string>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.Count);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Keys and Values are live views of the dictionary, not snapshots, so later changes show
	/// through them.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Keys(System.IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<int,string> self = (System.Collections.Generic.Dictionary<int,string>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.Keys);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Values(System.IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<int,string> self = (System.Collections.Generic.Dictionary<int,string>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.Values);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// getTypeTable must open the table before the addMember calls, and createTypeMetatable must
	/// come last to bind the constructor and CLR type. The four property entries pass null as the
	/// setter, so scripts can read them but no setter is registered.
	/// </summary>
	static public void reg(System.IntPtr l) {
		LuaObject.getTypeTable(l, "DictIntStr");
		LuaObject.addMember(l, Add);
		LuaObject.addMember(l, Clear);
		LuaObject.addMember(l, ContainsKey);
		LuaObject.addMember(l, ContainsValue);
		LuaObject.addMember(l, GetEnumerator);
		LuaObject.addMember(l, Remove);
		LuaObject.addMember(l, TryGetValue);
		LuaObject.addMember(l, getItem);
		LuaObject.addMember(l, setItem);
		LuaObject.addMember(l, "Comparer", get_Comparer, null, true);
		LuaObject.addMember(l, "Count", get_Count, null, true);
		LuaObject.addMember(l, "Keys", get_Keys, null, true);
		LuaObject.addMember(l, "Values", get_Values, null, true);
		LuaObject.createTypeMetatable(l, constructor, typeof(System.Collections.Generic.Dictionary<int,string>));
	}
}
