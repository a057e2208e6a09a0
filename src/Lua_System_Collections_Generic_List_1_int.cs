/*
 * Exposes a .NET List<int> to Lua through SLua. reg collects every wrapper into one type table and
 * binds the constructor and CLR type last. Each wrapper reads the receiver from slot 1 with
 * checkSelf, reads typed arguments from slot 2 onward, calls the list, pushes any result, and
 * returns the number of values pushed. Methods with several .NET overloads test candidate
 * signatures in order with matchType and run the first that fits; when none fits, they raise a "No
 * matched override" error. Lua functions passed to search, filter and sort methods are wrapped as
 * .NET delegates by LuaDelegation.checkDelegate, and any .NET exception becomes a Lua error.
 */
using System;
using SLua;
using LuaInterface;
using System.Collections.Generic;
/// <summary>
/// Lua binding for List&lt;int&gt;, exported under the name ListInt; ListInt() makes an empty list. Indexes
/// are zero-based as in C#.
/// </summary>
public class Lua_System_Collections_Generic_List_1_int : LuaObject {
	/// <summary>
	/// Slot 1 is not read as an argument, so a count of 1 means no arguments were given. An int is
	/// taken as the initial capacity and is tested before the IEnumerable&lt;int&gt; branch, which
	/// copies the source's items into a new list. A negative capacity throws
	/// ArgumentOutOfRangeException, which the catch turns into a Lua error.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int constructor(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (argc == 1) {
				var ret = new System.Collections.Generic.List<int>();
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int))) {
				SLua.LuaObject.checkType(l, 2, out int capacity);
				var ret = new System.Collections.Generic.List<int>(capacity);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(System.Collections.Generic.IEnumerable<int>))) {
				SLua.LuaObject.checkType<System.Collections.Generic.IEnumerable<int>>(l, 2, out System.Collections.Generic.IEnumerable<int> collection);
				var ret = new System.Collections.Generic.List<int>(collection);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			// Reached when neither the count nor the type of the arguments fits a branch above.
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
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Add(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int item);
			self.Add(item);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Appends the items in the collection's order after the current last element; for an empty
	/// collection the list is unchanged.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int AddRange(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType<System.Collections.Generic.IEnumerable<int>>(l, 2, out System.Collections.Generic.IEnumerable<int> collection);
			self.AddRange(collection);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The wrapper is a view over this list, so later changes made through the list remain visible
	/// through it.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int AsReadOnly(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			var ret = self.AsReadOnly();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The list must already be sorted by the same ordering, or the result is undefined. A hit
	/// returns the index of a match. A miss returns the bitwise complement of the insertion point:
	/// searching [1,3,5] for 4 gives ~2, which is -3. The index/count/item/comparer form searches
	/// only that slice, and its slots run index, count, item, comparer.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int BinarySearch(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(int))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int item);
				var ret = self.BinarySearch(item);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(System.Collections.Generic.IComparer<int>))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int item);
				SLua.LuaObject.checkType<System.Collections.Generic.IComparer<int>>(l, 3, out System.Collections.Generic.IComparer<int> comparer);
				var ret = self.BinarySearch(item, comparer);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(int), typeof(int), typeof(System.Collections.Generic.IComparer<int>))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int index);
				SLua.LuaObject.checkType(l, 3, out int count);
				SLua.LuaObject.checkType(l, 4, out int item);
				SLua.LuaObject.checkType<System.Collections.Generic.IComparer<int>>(l, 5, out System.Collections.Generic.IComparer<int> comparer);
				var ret = self.BinarySearch(index, count, item, comparer);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			// Raised when the arguments fit none of the three shapes, such as a lone comparer with
			// no item.
			LuaDLL.luaL_error(l, "No matched override function to call");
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
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			self.Clear();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Contains(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int item);
			var ret = self.Contains(item);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Copies into an existing array. The destination must have room from arrayIndex onward:
	/// copying a 4-item list into a length-5 array at arrayIndex 2 throws ArgumentException. The
	/// four-argument form copies count items starting at list position index, and its slot order
	/// differs from the others: index, array, arrayIndex, count.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int CopyTo(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(int[]))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<int[]>(l, 2, out int[] array);
				self.CopyTo(array);
				return 0;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int[]), typeof(int))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<int[]>(l, 2, out int[] array);
				SLua.LuaObject.checkType(l, 3, out int arrayIndex);
				self.CopyTo(array, arrayIndex);
				return 0;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(int[]), typeof(int), typeof(int))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int index);
				SLua.LuaObject.checkType<int[]>(l, 3, out int[] array);
				SLua.LuaObject.checkType(l, 4, out int arrayIndex);
				SLua.LuaObject.checkType(l, 5, out int count);
				self.CopyTo(index, array, arrayIndex, count);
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
	/// <summary>
	/// The Lua function is called once per element until it returns true. An empty list yields
	/// false.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Exists(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaDelegation.checkDelegate(l, 2, out System.Predicate<int> match);
			var ret = self.Exists(match);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// With no match this pushes default(int), which is 0, so a found 0 cannot be told apart from
	/// no match; use FindIndex, which returns -1 on a miss.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Find(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaDelegation.checkDelegate(l, 2, out System.Predicate<int> match);
			var ret = self.Find(match);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Returns a new list holding the matching items in their original order. The receiver is not
	/// changed.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int FindAll(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaDelegation.checkDelegate(l, 2, out System.Predicate<int> match);
			var ret = self.FindAll(match);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Returns the first matching index or -1. startIndex limits the forward search to
	/// startIndex..Count-1, and with count it checks only count items: startIndex 2 and count 3
	/// tests positions 2, 3 and 4.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int FindIndex(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(System.Predicate<int>))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaDelegation.checkDelegate(l, 2, out System.Predicate<int> match);
				var ret = self.FindIndex(match);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(System.Predicate<int>))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int startIndex);
				SLua.LuaDelegation.checkDelegate(l, 3, out System.Predicate<int> match);
				var ret = self.FindIndex(startIndex, match);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(int), typeof(System.Predicate<int>))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int startIndex);
				SLua.LuaObject.checkType(l, 3, out int count);
				SLua.LuaDelegation.checkDelegate(l, 4, out System.Predicate<int> match);
				var ret = self.FindIndex(startIndex, count, match);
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
	static public int FindLast(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaDelegation.checkDelegate(l, 2, out System.Predicate<int> match);
			var ret = self.FindLast(match);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Searches backward. With startIndex 5 and count 3 it tests positions 5, 4 and 3, and with no
	/// count it goes down to 0. On an empty list, -1 is returned for any start.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int FindLastIndex(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(System.Predicate<int>))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaDelegation.checkDelegate(l, 2, out System.Predicate<int> match);
				var ret = self.FindLastIndex(match);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(System.Predicate<int>))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int startIndex);
				SLua.LuaDelegation.checkDelegate(l, 3, out System.Predicate<int> match);
				var ret = self.FindLastIndex(startIndex, match);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(int), typeof(System.Predicate<int>))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int startIndex);
				SLua.LuaObject.checkType(l, 3, out int count);
				SLua.LuaDelegation.checkDelegate(l, 4, out System.Predicate<int> match);
				var ret = self.FindLastIndex(startIndex, count, match);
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
	/// <summary>
	/// Calls the Lua function once per element in index order. The return value of the action is
	/// ignored.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ForEach(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaDelegation.checkDelegate(l, 2, out System.Action<int> action);
			self.ForEach(action);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The enumerator becomes invalid once the list is modified; a later MoveNext then throws
	/// InvalidOperationException.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetEnumerator(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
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
	/// Returns a new list holding items index..index+count-1. For [10,20,30,40], index 1 and count
	/// 2 gives [20,30]. A range that runs past Count throws ArgumentException.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetRange(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int index);
			SLua.LuaObject.checkType(l, 3, out int count);
			var ret = self.GetRange(index, count);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Searches forward for an equal value and returns its index or -1. The second slot is the item
	/// and the third is the start index. With index 2 and count 3 only positions 2 to 4 are tested.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int IndexOf(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(int))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int item);
				var ret = self.IndexOf(item);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(int))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int item);
				SLua.LuaObject.checkType(l, 3, out int index);
				var ret = self.IndexOf(item, index);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(int), typeof(int))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int item);
				SLua.LuaObject.checkType(l, 3, out int index);
				SLua.LuaObject.checkType(l, 4, out int count);
				var ret = self.IndexOf(item, index, count);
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
	/// <summary>
	/// index may equal Count, which appends. A larger index throws ArgumentOutOfRangeException.
	/// Later items shift up by one.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Insert(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int index);
			SLua.LuaObject.checkType(l, 3, out int item);
			self.Insert(index, item);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Inserts the whole collection before position index. For [1,4], index 1 and [2,3] give
	/// [1,2,3,4].
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int InsertRange(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int index);
			SLua.LuaObject.checkType<System.Collections.Generic.IEnumerable<int>>(l, 3, out System.Collections.Generic.IEnumerable<int> collection);
			self.InsertRange(index, collection);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Searches backward from index. With index 6 and count 3 it tests positions 6, 5 and 4, so
	/// count must not exceed index + 1.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int LastIndexOf(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(int))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int item);
				var ret = self.LastIndexOf(item);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(int))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int item);
				SLua.LuaObject.checkType(l, 3, out int index);
				var ret = self.LastIndexOf(item, index);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(int), typeof(int))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int item);
				SLua.LuaObject.checkType(l, 3, out int index);
				SLua.LuaObject.checkType(l, 4, out int count);
				var ret = self.LastIndexOf(item, index, count);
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
	/// <summary>
	/// Removes only the first equal item: removing 2 from [2,5,2] leaves [5,2]. Pushes false
	/// without error when nothing matched.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Remove(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int item);
			var ret = self.Remove(item);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Removes every element for which the Lua predicate returns true and pushes how many were
	/// removed. Remaining items keep their relative order.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int RemoveAll(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaDelegation.checkDelegate(l, 2, out System.Predicate<int> match);
			var ret = self.RemoveAll(match);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Shifts later items down by one. An index at or past Count throws.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int RemoveAt(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int index);
			self.RemoveAt(index);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Removes count items starting at index: [a,b,c,d,e] with 1 and 2 becomes [a,d,e]. A count of
	/// 0 changes nothing.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int RemoveRange(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int index);
			SLua.LuaObject.checkType(l, 3, out int count);
			self.RemoveRange(index, count);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// With no arguments the whole list is reversed in place. With index 1 and count 3, [1,2,3,4,5]
	/// becomes [1,4,3,2,5].
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Reverse(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (argc == 1) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				self.Reverse();
				return 0;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(int))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int index);
				SLua.LuaObject.checkType(l, 3, out int count);
				self.Reverse(index, count);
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
	/// <summary>
	/// A Lua function arrives as a one-argument call and matches the Comparison&lt;int&gt; branch,
	/// which is tested before IComparer&lt;int&gt;. The comparison must return a negative, zero or
	/// positive number. List.Sort is not stable, so equal elements may change order. The
	/// three-argument form sorts only count items from index.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Sort(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (argc == 1) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				self.Sort();
				return 0;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(System.Comparison<int>))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaDelegation.checkDelegate(l, 2, out System.Comparison<int> comparison);
				self.Sort(comparison);
				return 0;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(System.Collections.Generic.IComparer<int>))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<System.Collections.Generic.IComparer<int>>(l, 2, out System.Collections.Generic.IComparer<int> comparer);
				self.Sort(comparer);
				return 0;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(int), typeof(System.Collections.Generic.IComparer<int>))) {
				System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int index);
				SLua.LuaObject.checkType(l, 3, out int count);
				SLua.LuaObject.checkType<System.Collections.Generic.IComparer<int>>(l, 4, out System.Collections.Generic.IComparer<int> comparer);
				self.Sort(index, count, comparer);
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
	/// <summary>
	/// Returns a new array sized to Count. Later changes to the list do not affect it.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ToArray(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			var ret = self.ToArray();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Shrinks Capacity to Count only when the list uses less than about 90 percent of its
	/// capacity; otherwise it does nothing.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int TrimExcess(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			self.TrimExcess();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes true for an empty list, because no element fails the predicate.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int TrueForAll(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaDelegation.checkDelegate(l, 2, out System.Predicate<int> match);
			var ret = self.TrueForAll(match);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Zero-based, so index must be from 0 to Count-1. Anything else throws
	/// ArgumentOutOfRangeException and becomes a Lua error.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int getItem(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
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
	/// Replaces an existing element only. Unlike a Lua table, setting index Count does not append
	/// and throws instead; use Add or Insert to grow the list.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int setItem(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int index);
			SLua.LuaObject.checkType(l, 3, out int value);
			self[index] = value;
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Capacity(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.Capacity);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Setting Capacity below Count throws ArgumentOutOfRangeException. Setting it to exactly Count
	/// drops the spare room.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Capacity(System.IntPtr l) {
		try {
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int v);
			self.Capacity = v;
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
			System.Collections.Generic.List<int> self = (System.Collections.Generic.List<int>)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.Count);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// getTypeTable must open the table before the addMember calls, and createTypeMetatable must
	/// come last. Capacity is registered with both a getter and a setter, while Count passes null
	/// as the setter, so scripts can read it but no setter is registered.
	/// </summary>
	static public void reg(System.IntPtr l) {
		LuaObject.getTypeTable(l, "ListInt");
		LuaObject.addMember(l, Add);
		LuaObject.addMember(l, AddRange);
		LuaObject.addMember(l, AsReadOnly);
		LuaObject.addMember(l, BinarySearch);
		LuaObject.addMember(l, Clear);
		LuaObject.addMember(l, Contains);
		LuaObject.addMember(l, CopyTo);
		LuaObject.addMember(l, Exists);
		LuaObject.addMember(l, Find);
		LuaObject.addMember(l, FindAll);
		LuaObject.addMember(l, FindIndex);
		LuaObject.addMember(l, FindLast);
		LuaObject.addMember(l, FindLastIndex);
		LuaObject.addMember(l, ForEach);
		LuaObject.addMember(l, GetEnumerator);
		LuaObject.addMember(l, GetRange);
		LuaObject.addMember(l, IndexOf);
		LuaObject.addMember(l, Insert);
		LuaObject.addMember(l, InsertRange);
		LuaObject.addMember(l, LastIndexOf);
		LuaObject.addMember(l, Remove);
		LuaObject.addMember(l, RemoveAll);
		LuaObject.addMember(l, RemoveAt);
		LuaObject.addMember(l, RemoveRange);
		LuaObject.addMember(l, Reverse);
		LuaObject.addMember(l, Sort);
		LuaObject.addMember(l, ToArray);
		LuaObject.addMember(l, TrimExcess);
		LuaObject.addMember(l, TrueForAll);
		LuaObject.addMember(l, getItem);
		LuaObject.addMember(l, setItem);
		LuaObject.addMember(l, "Capacity", get_Capacity, set_Capacity, true);
		LuaObject.addMember(l, "Count", get_Count, null, true);
		LuaObject.createTypeMetatable(l, constructor, typeof(System.Collections.Generic.List<int>));
	}
}
