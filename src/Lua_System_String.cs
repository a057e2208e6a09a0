/*
 * Exposes System.String to Lua scripts as a table of C# callbacks. Each callback takes the Lua
 * state pointer, reads its arguments off the Lua stack, calls the matching .NET string member and
 * pushes the result back. Instance wrappers read the receiver from slot 1 through checkSelf and
 * their arguments from slot 2 onward, while the static wrappers read everything from slot 1. Where
 * .NET has several overloads, one wrapper tests argument count and types in a fixed order, runs
 * the first branch that fits, and raises a Lua error when none does. Every wrapper turns a thrown
 * exception into a Lua error, and reg builds the type table, registers the callbacks and
 * properties, and attaches the constructor last.
 */
using System;
using SLua;
using LuaInterface;
using System.Collections.Generic;
/// <summary>
/// Lua binding for System.String, exported under the name String. Lua strings are passed as plain
/// values, so instance methods are called through the class table, as String.Trim(s).
/// </summary>
public class Lua_System_String : LuaObject {
	/// <summary>
	/// Builds a new string from Lua arguments read from slot 2 onward; slot 1 is never read here.
	/// Three .NET constructors are reachable: a whole char array, a char repeated count times, or a
	/// slice of a char array. For example ('a', 3) reaches the second branch and yields "aaa", and
	/// ({'a','b','c'}, 1, 2) reaches the third and yields "bc". A negative count or a slice past
	/// the array end makes .NET throw, and the catch below turns that into a Lua error.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int constructor(System.IntPtr l) {
		try {
			// argc is the number of values on the Lua stack for this call, slot 1 included, and
			// each matchType test below checks it against the shape of one overload.
			int argc = LuaDLL.lua_gettop(l);
			// Branches are tried top to bottom and the first match wins, so moving a branch can
			// change which overload a call reaches when one Lua value could satisfy more than one
			// of the listed types.
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(char[]))) {
				SLua.LuaObject.checkType<char[]>(l, 2, out char[] value);
				var ret = new System.String(value);
				SLua.LuaObject.pushValue(l, ret);
				// Returning 1 tells Lua that one result, the value just pushed, is what the call
				// returns.
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(char), typeof(int))) {
				// The repeated char comes from slot 2 and the repeat count from slot 3; a count of
				// 0 gives an empty string.
				SLua.LuaObject.checkType<char>(l, 2, out char c);
				SLua.LuaObject.checkType(l, 3, out int count);
				var ret = new System.String(c, count);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(char[]), typeof(int), typeof(int))) {
				SLua.LuaObject.checkType<char[]>(l, 2, out char[] value);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				SLua.LuaObject.checkType(l, 4, out int length);
				var ret = new System.String(value, startIndex, length);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			// Reached when no branch matched the count and types of the arguments; the script
			// receives this message as a Lua error rather than a .NET exception.
			LuaDLL.luaL_error(l, "No matched override function to call");
			return 0;
		}
		catch (Exception e) {
			// Any .NET exception, such as ArgumentOutOfRangeException from a bad slice, is
			// reported to Lua with its full ToString text, which includes the exception type,
			// message and stack trace; 0 results are reported if control comes back here.
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Returns String.Clone of the receiver, which in .NET hands back the same string instance
	/// instead of a new copy, so the result equals the input.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Clone(System.IntPtr l) {
		try {
			// checkSelf yields an object, and this cast throws InvalidCastException when slot 1
			// does not hold a string, which the catch reports as a Lua error.
			System.String self = (System.String)SLua.LuaObject.checkSelf(l);
			var ret = self.Clone();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Compares the receiver with one argument and pushes a negative, zero or positive int meaning
	/// before, equal or after in culture-sensitive order. The string branch is tested first, and
	/// the object branch takes what the string test rejects. String.CompareTo(object) throws for a
	/// non-string argument, which becomes a Lua error, while a null object yields a positive
	/// result.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int CompareTo(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(string))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string strB);
				var ret = self.CompareTo(strB);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(object))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<object>(l, 2, out object value);
				var ret = self.CompareTo(value);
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
	/// Pushes true when the argument occurs in the receiver, so "hello" with "ell" gives true. An
	/// empty argument gives true for any receiver, and a null argument makes .NET throw
	/// ArgumentNullException, reported as a Lua error.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Contains(System.IntPtr l) {
		try {
			System.String self = (System.String)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string value);
			var ret = self.Contains(value);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Copies count chars of the receiver, starting at sourceIndex, into destination starting at
	/// destinationIndex. For example receiver "hello" with sourceIndex 1, destinationIndex 0 and
	/// count 3 writes 'e','l','l' into the first three slots. Any range running past the end of
	/// either the receiver or the array throws and surfaces as a Lua error.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int CopyTo(System.IntPtr l) {
		try {
			System.String self = (System.String)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int sourceIndex);
			SLua.LuaObject.checkType<char[]>(l, 3, out char[] destination);
			SLua.LuaObject.checkType(l, 4, out int destinationIndex);
			SLua.LuaObject.checkType(l, 5, out int count);
			self.CopyTo(sourceIndex, destination, destinationIndex, count);
			// 0 because String.CopyTo returns void; its effect is on the array it was given, not
			// on the Lua stack.
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Tests whether the receiver ends with the argument, choosing among three .NET overloads by
	/// what follows the receiver: a plain string, a string with a StringComparison, or a string
	/// with an ignoreCase flag and a CultureInfo. For example "Hello" with "LO" gives false through
	/// the first branch and true through the second with OrdinalIgnoreCase.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int EndsWith(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(string))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				// The one-argument .NET overload compares using the current culture, so its result
				// can depend on the running thread's culture; the next branch lets the script name
				// an explicit comparison mode.
				var ret = self.EndsWith(value);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(System.StringComparison))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				SLua.LuaObject.checkEnum<System.StringComparison>(l, 3, out System.StringComparison comparisonType);
				var ret = self.EndsWith(value, comparisonType);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(bool), typeof(System.Globalization.CultureInfo))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				SLua.LuaObject.checkType(l, 3, out bool ignoreCase);
				SLua.LuaObject.checkType<System.Globalization.CultureInfo>(l, 4, out System.Globalization.CultureInfo culture);
				var ret = self.EndsWith(value, ignoreCase, culture);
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
	/// Pushes whether the receiver equals the argument. The object branch runs when the string test
	/// fails and returns true only for a string holding the same characters.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Equals(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(string))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				// String.Equals(string) is ordinal and case-sensitive, so "abc" against "ABC"
				// gives false here.
				var ret = self.Equals(value);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(object))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<object>(l, 2, out object obj);
				var ret = self.Equals(obj);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(System.StringComparison))) {
				// This branch needs two arguments after the receiver, so the one-argument branches
				// above cannot take its calls; "abc" and "ABC" with OrdinalIgnoreCase give true.
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				SLua.LuaObject.checkEnum<System.StringComparison>(l, 3, out System.StringComparison comparisonType);
				var ret = self.Equals(value, comparisonType);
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
	/// Pushes the CharEnumerator for the receiver as a .NET object; as with any .NET enumerator,
	/// MoveNext must be called before the first Current, and it steps through UTF-16 code units.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetEnumerator(System.IntPtr l) {
		try {
			System.String self = (System.String)SLua.LuaObject.checkSelf(l);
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
	/// Pushes the runtime's int hash of the receiver; equal strings give equal values within one
	/// process, which is all .NET promises about string hashes.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetHashCode(System.IntPtr l) {
		try {
			System.String self = (System.String)SLua.LuaObject.checkSelf(l);
			var ret = self.GetHashCode();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The TypeCode result is pushed through pushEnum as its int value, so the script receives a
	/// number and not a TypeCode object.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetTypeCode(System.IntPtr l) {
		try {
			System.String self = (System.String)SLua.LuaObject.checkSelf(l);
			var ret = self.GetTypeCode();
			SLua.LuaObject.pushEnum(l, (int)ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Finds the first zero-based position of a string or char in the receiver, with -1 when
	/// absent. Nine overloads are reachable, pairing a string or char with an optional start index,
	/// an optional count and, for strings, an optional StringComparison. For example "hello" with
	/// "l" gives 2, and "hello" with "l", startIndex 3 and count 2 searches positions 3 and 4 and
	/// gives 3. An empty search string gives the start index, and a start or count outside the
	/// receiver throws.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int IndexOf(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			// The string branch precedes the char branch of the same arity, so a one-argument call
			// that passes the string test never reaches the char overload.
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(string))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				// IndexOf(string) is culture-sensitive in .NET, while the char overloads compare
				// ordinally.
				var ret = self.IndexOf(value);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(char))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<char>(l, 2, out char value);
				var ret = self.IndexOf(value);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				// startIndex may equal the receiver's length, which finds nothing for a non-empty
				// value; a larger startIndex throws.
				var ret = self.IndexOf(value, startIndex);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(char), typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<char>(l, 2, out char value);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				var ret = self.IndexOf(value, startIndex);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(System.StringComparison))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				SLua.LuaObject.checkEnum<System.StringComparison>(l, 3, out System.StringComparison comparisonType);
				var ret = self.IndexOf(value, comparisonType);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(int), typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				SLua.LuaObject.checkType(l, 4, out int count);
				var ret = self.IndexOf(value, startIndex, count);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(char), typeof(int), typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<char>(l, 2, out char value);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				SLua.LuaObject.checkType(l, 4, out int count);
				var ret = self.IndexOf(value, startIndex, count);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(int), typeof(System.StringComparison))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				SLua.LuaObject.checkEnum<System.StringComparison>(l, 4, out System.StringComparison comparisonType);
				var ret = self.IndexOf(value, startIndex, comparisonType);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(int), typeof(int), typeof(System.StringComparison))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				SLua.LuaObject.checkType(l, 4, out int count);
				SLua.LuaObject.checkEnum<System.StringComparison>(l, 5, out System.StringComparison comparisonType);
				var ret = self.IndexOf(value, startIndex, count, comparisonType);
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
	/// Finds the first position in the receiver holding any char of anyOf, -1 if none occurs,
	/// optionally starting at startIndex and limited to count positions. For example "hello" with
	/// {'l','o'} gives 2, and with startIndex 3 and count 1 gives 3. A null anyOf or an
	/// out-of-range start or count throws and surfaces as a Lua error.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int IndexOfAny(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(char[]))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<char[]>(l, 2, out char[] anyOf);
				var ret = self.IndexOfAny(anyOf);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(char[]), typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<char[]>(l, 2, out char[] anyOf);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				var ret = self.IndexOfAny(anyOf, startIndex);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(char[]), typeof(int), typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<char[]>(l, 2, out char[] anyOf);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				SLua.LuaObject.checkType(l, 4, out int count);
				var ret = self.IndexOfAny(anyOf, startIndex, count);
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
	/// Pushes a new string with value inserted before position startIndex of the receiver, which
	/// itself is unchanged. For example "abc" with startIndex 1 and "X" gives "aXbc"; a startIndex
	/// equal to the length appends, while a null value or a startIndex past the length throws.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Insert(System.IntPtr l) {
		try {
			System.String self = (System.String)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int startIndex);
			SLua.LuaObject.checkType(l, 3, out string value);
			var ret = self.Insert(startIndex, value);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// With only the receiver, checks normalization form C; otherwise slot 2 names the
	/// NormalizationForm to check against, and any other call shape falls through to the Lua error.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int IsNormalized(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			// argc 1 means the stack holds only the receiver, so the parameterless overload
			// applies.
			if (argc == 1) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				var ret = self.IsNormalized();
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(System.Text.NormalizationForm))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkEnum<System.Text.NormalizationForm>(l, 2, out System.Text.NormalizationForm normalizationForm);
				var ret = self.IsNormalized(normalizationForm);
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
	/// Finds the last position of a string or char, searching backward from the end or from
	/// startIndex toward position 0, with -1 when absent; its nine branches mirror IndexOf. For
	/// example "hello" with "l" gives 3; with 'l' and startIndex 2 it gives 2, and with startIndex
	/// 1 it gives -1 because the backward search never reaches position 2. With a count, only count
	/// positions ending at startIndex are searched.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int LastIndexOf(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(string))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				var ret = self.LastIndexOf(value);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(char))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<char>(l, 2, out char value);
				var ret = self.LastIndexOf(value);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				var ret = self.LastIndexOf(value, startIndex);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(char), typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<char>(l, 2, out char value);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				var ret = self.LastIndexOf(value, startIndex);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(System.StringComparison))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				SLua.LuaObject.checkEnum<System.StringComparison>(l, 3, out System.StringComparison comparisonType);
				var ret = self.LastIndexOf(value, comparisonType);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(int), typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				SLua.LuaObject.checkType(l, 4, out int count);
				var ret = self.LastIndexOf(value, startIndex, count);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(char), typeof(int), typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<char>(l, 2, out char value);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				SLua.LuaObject.checkType(l, 4, out int count);
				var ret = self.LastIndexOf(value, startIndex, count);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(int), typeof(System.StringComparison))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				SLua.LuaObject.checkEnum<System.StringComparison>(l, 4, out System.StringComparison comparisonType);
				var ret = self.LastIndexOf(value, startIndex, comparisonType);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(int), typeof(int), typeof(System.StringComparison))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				SLua.LuaObject.checkType(l, 4, out int count);
				SLua.LuaObject.checkEnum<System.StringComparison>(l, 5, out System.StringComparison comparisonType);
				var ret = self.LastIndexOf(value, startIndex, count, comparisonType);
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
	/// Backward counterpart of IndexOfAny: the last position holding any char of anyOf, -1 if none.
	/// For example "hello" with {'l','h'} gives 3; with startIndex 1 the backward search covers
	/// positions 1 and 0 and gives 0.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int LastIndexOfAny(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(char[]))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<char[]>(l, 2, out char[] anyOf);
				var ret = self.LastIndexOfAny(anyOf);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(char[]), typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<char[]>(l, 2, out char[] anyOf);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				var ret = self.LastIndexOfAny(anyOf, startIndex);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(char[]), typeof(int), typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<char[]>(l, 2, out char[] anyOf);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				SLua.LuaObject.checkType(l, 4, out int count);
				var ret = self.LastIndexOfAny(anyOf, startIndex, count);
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
	/// Pushes the receiver normalized to form C when no further argument is given, or to the
	/// NormalizationForm in slot 2; an already normalized string comes back with the same
	/// characters.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Normalize(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (argc == 1) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				var ret = self.Normalize();
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(System.Text.NormalizationForm))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkEnum<System.Text.NormalizationForm>(l, 2, out System.Text.NormalizationForm normalizationForm);
				var ret = self.Normalize(normalizationForm);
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
	/// Pushes the receiver right-aligned in a string totalWidth chars wide, filled on the left with
	/// spaces or with paddingChar. For example "ab" with 5 gives "   ab", and with 5 and '0' gives
	/// "000ab". A totalWidth no larger than the length returns the characters unchanged, and a
	/// negative width throws.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int PadLeft(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int totalWidth);
				var ret = self.PadLeft(totalWidth);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(char))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int totalWidth);
				SLua.LuaObject.checkType<char>(l, 3, out char paddingChar);
				var ret = self.PadLeft(totalWidth, paddingChar);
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
	/// Left-aligns the receiver and fills on the right, so "ab" with 5 and '.' gives "ab..."; the
	/// width rules match PadLeft.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int PadRight(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int totalWidth);
				var ret = self.PadRight(totalWidth);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(char))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int totalWidth);
				SLua.LuaObject.checkType<char>(l, 3, out char paddingChar);
				var ret = self.PadRight(totalWidth, paddingChar);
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
	/// Pushes the receiver with chars deleted: from startIndex to the end in the one-int branch, or
	/// count chars from startIndex in the two-int branch. For example "hello" with 2 gives "he",
	/// and with 1 and 2 gives "hlo". A start or count reaching past the end throws.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Remove(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int startIndex);
				var ret = self.Remove(startIndex);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int startIndex);
				SLua.LuaObject.checkType(l, 3, out int count);
				var ret = self.Remove(startIndex, count);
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
	/// Pushes the receiver with each occurrence of oldValue replaced by newValue, or each oldChar
	/// by newChar. The string branch is tried first, so a call whose two arguments pass the string
	/// test uses the string overload. For example "a-b-c" with "-" and "+" gives "a+b+c"; an empty
	/// or null newValue deletes the matches, and a null or empty oldValue throws.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Replace(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(string))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string oldValue);
				SLua.LuaObject.checkType(l, 3, out string newValue);
				var ret = self.Replace(oldValue, newValue);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(char), typeof(char))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<char>(l, 2, out char oldChar);
				SLua.LuaObject.checkType<char>(l, 3, out char newChar);
				var ret = self.Replace(oldChar, newChar);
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
	/// Splits the receiver into a string array on separator chars or strings. The first five
	/// branches take an explicit array with a count, with options, or with both, and the last
	/// branch gathers loose arguments as separator chars. The count caps the number of pieces and
	/// keeps the rest whole in the last one, so "a,b,c" on ',' with count 2 gives {"a","b,c"}.
	/// RemoveEmptyEntries drops empty pieces, so "a,,b" gives {"a","b"} instead of {"a","","b"}.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Split(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(char[]), typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<char[]>(l, 2, out char[] separator);
				SLua.LuaObject.checkType(l, 3, out int count);
				var ret = self.Split(separator, count);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(char[]), typeof(System.StringSplitOptions))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<char[]>(l, 2, out char[] separator);
				SLua.LuaObject.checkEnum<System.StringSplitOptions>(l, 3, out System.StringSplitOptions options);
				var ret = self.Split(separator, options);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string[]), typeof(System.StringSplitOptions))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				// String separators match whole sequences, so "a--b" split on {"--"} gives
				// {"a","b"}.
				SLua.LuaObject.checkType<string[]>(l, 2, out string[] separator);
				SLua.LuaObject.checkEnum<System.StringSplitOptions>(l, 3, out System.StringSplitOptions options);
				var ret = self.Split(separator, options);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(char[]), typeof(int), typeof(System.StringSplitOptions))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<char[]>(l, 2, out char[] separator);
				SLua.LuaObject.checkType(l, 3, out int count);
				SLua.LuaObject.checkEnum<System.StringSplitOptions>(l, 4, out System.StringSplitOptions options);
				var ret = self.Split(separator, count, options);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string[]), typeof(int), typeof(System.StringSplitOptions))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<string[]>(l, 2, out string[] separator);
				SLua.LuaObject.checkType(l, 3, out int count);
				SLua.LuaObject.checkEnum<System.StringSplitOptions>(l, 4, out System.StringSplitOptions options);
				var ret = self.Split(separator, count, options);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (argc >= 1) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkParams<char>(l, 2, out char[] separator);
				var ret = self.Split(separator);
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
	/// Tests whether the receiver begins with the argument, using the same three overload shapes as
	/// EndsWith. For example "Hello" with "he" gives false through the first branch and true
	/// through the second with OrdinalIgnoreCase; an empty argument gives true.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int StartsWith(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(string))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				// The one-argument .NET overload compares using the current culture, like EndsWith
				// above.
				var ret = self.StartsWith(value);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(System.StringComparison))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				SLua.LuaObject.checkEnum<System.StringComparison>(l, 3, out System.StringComparison comparisonType);
				var ret = self.StartsWith(value, comparisonType);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(bool), typeof(System.Globalization.CultureInfo))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string value);
				SLua.LuaObject.checkType(l, 3, out bool ignoreCase);
				SLua.LuaObject.checkType<System.Globalization.CultureInfo>(l, 4, out System.Globalization.CultureInfo culture);
				var ret = self.StartsWith(value, ignoreCase, culture);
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
	/// Pushes the part of the receiver from startIndex to the end, or length chars from startIndex.
	/// Positions are zero-based, so "hello" with 1 gives "ello", and with 1 and 3 gives "ell". A
	/// startIndex equal to the length gives an empty string, and anything past the end throws.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Substring(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int startIndex);
				var ret = self.Substring(startIndex);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int startIndex);
				SLua.LuaObject.checkType(l, 3, out int length);
				var ret = self.Substring(startIndex, length);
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
	/// Pushes the receiver's chars as a char array, either all of them or the length chars from
	/// startIndex. For example "hello" with 1 and 2 gives {'e','l'}, and a range past the end
	/// throws.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ToCharArray(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (argc == 1) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				var ret = self.ToCharArray();
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(int), typeof(int))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out int startIndex);
				SLua.LuaObject.checkType(l, 3, out int length);
				var ret = self.ToCharArray(startIndex, length);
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
	/// Lowercases with the current culture when only the receiver is given, or with the CultureInfo
	/// in slot 2; results for some letters can differ by culture, which ToLowerInvariant avoids.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ToLower(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (argc == 1) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				var ret = self.ToLower();
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(System.Globalization.CultureInfo))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<System.Globalization.CultureInfo>(l, 2, out System.Globalization.CultureInfo culture);
				var ret = self.ToLower(culture);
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
	/// Lowercases with invariant-culture rules, so the result does not depend on the running
	/// thread's culture.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ToLowerInvariant(System.IntPtr l) {
		try {
			System.String self = (System.String)SLua.LuaObject.checkSelf(l);
			var ret = self.ToLowerInvariant();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes the receiver's own characters; the IFormatProvider overload accepts a provider but
	/// gives the same text, since a string needs no formatting.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ToString(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (argc == 1) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				var ret = self.ToString();
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(System.IFormatProvider))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<System.IFormatProvider>(l, 2, out System.IFormatProvider provider);
				var ret = self.ToString(provider);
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
	/// Uppercases with the current culture, or with the CultureInfo in slot 2, so "abc" gives
	/// "ABC".
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ToUpper(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (argc == 1) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				var ret = self.ToUpper();
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(System.Globalization.CultureInfo))) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<System.Globalization.CultureInfo>(l, 2, out System.Globalization.CultureInfo culture);
				var ret = self.ToUpper(culture);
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
	/// Uppercases with invariant-culture rules, independent of the running thread's culture.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ToUpperInvariant(System.IntPtr l) {
		try {
			System.String self = (System.String)SLua.LuaObject.checkSelf(l);
			var ret = self.ToUpperInvariant();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// With only the receiver, removes leading and trailing white space, so "  hi " gives "hi".
	/// Otherwise every argument after the receiver is gathered as a char to strip from both ends,
	/// so "xxhixx" with 'x' gives "hi".
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Trim(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (argc == 1) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				var ret = self.Trim();
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (argc >= 1) {
				System.String self = (System.String)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkParams<char>(l, 2, out char[] trimChars);
				var ret = self.Trim(trimChars);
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
	/// Strips trailing chars that appear in the arguments after the receiver, so "hi!!" with '!'
	/// gives "hi". There is no argc test here; when the gathered array is null or empty, .NET trims
	/// trailing white space instead.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int TrimEnd(System.IntPtr l) {
		try {
			System.String self = (System.String)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkParams<char>(l, 2, out char[] trimChars);
			var ret = self.TrimEnd(trimChars);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Leading counterpart of TrimEnd: "00042" with '0' gives "42", and with no chars given,
	/// leading white space is removed.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int TrimStart(System.IntPtr l) {
		try {
			System.String self = (System.String)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkParams<char>(l, 2, out char[] trimChars);
			var ret = self.TrimStart(trimChars);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static comparison that reads both strings from slot 1 onward and pushes a negative, zero or
	/// positive int. Eight overloads are reachable, adding an ignoreCase flag, a StringComparison,
	/// a CultureInfo with CompareOptions or with ignoreCase, and substring forms that compare
	/// length chars from indexA and indexB. For example "abc" and "ABC" with ignoreCase true give
	/// 0. A null string sorts before any string.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Compare_s(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 1, typeof(string), typeof(string))) {
				SLua.LuaObject.checkType(l, 1, out string strA);
				SLua.LuaObject.checkType(l, 2, out string strB);
				// This overload is culture-sensitive and case-sensitive.
				var ret = System.String.Compare(strA, strB);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 1, typeof(string), typeof(string), typeof(bool))) {
				SLua.LuaObject.checkType(l, 1, out string strA);
				SLua.LuaObject.checkType(l, 2, out string strB);
				SLua.LuaObject.checkType(l, 3, out bool ignoreCase);
				var ret = System.String.Compare(strA, strB, ignoreCase);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 1, typeof(string), typeof(string), typeof(System.StringComparison))) {
				SLua.LuaObject.checkType(l, 1, out string strA);
				SLua.LuaObject.checkType(l, 2, out string strB);
				SLua.LuaObject.checkEnum<System.StringComparison>(l, 3, out System.StringComparison comparisonType);
				var ret = System.String.Compare(strA, strB, comparisonType);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 1, typeof(string), typeof(string), typeof(System.Globalization.CultureInfo), typeof(System.Globalization.CompareOptions))) {
				SLua.LuaObject.checkType(l, 1, out string strA);
				SLua.LuaObject.checkType(l, 2, out string strB);
				SLua.LuaObject.checkType<System.Globalization.CultureInfo>(l, 3, out System.Globalization.CultureInfo culture);
				SLua.LuaObject.checkType<System.Globalization.CompareOptions>(l, 4, out System.Globalization.CompareOptions options);
				var ret = System.String.Compare(strA, strB, culture, options);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 1, typeof(string), typeof(string), typeof(bool), typeof(System.Globalization.CultureInfo))) {
				SLua.LuaObject.checkType(l, 1, out string strA);
				SLua.LuaObject.checkType(l, 2, out string strB);
				SLua.LuaObject.checkType(l, 3, out bool ignoreCase);
				SLua.LuaObject.checkType<System.Globalization.CultureInfo>(l, 4, out System.Globalization.CultureInfo culture);
				var ret = System.String.Compare(strA, strB, ignoreCase, culture);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 1, typeof(string), typeof(int), typeof(string), typeof(int), typeof(int))) {
				SLua.LuaObject.checkType(l, 1, out string strA);
				SLua.LuaObject.checkType(l, 2, out int indexA);
				SLua.LuaObject.checkType(l, 3, out string strB);
				SLua.LuaObject.checkType(l, 4, out int indexB);
				SLua.LuaObject.checkType(l, 5, out int length);
				// Only length chars are compared from each start, so "xabc", 1, "abc", 0, 3
				// compares "abc" with "abc" and gives 0.
				var ret = System.String.Compare(strA, indexA, strB, indexB, length);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 1, typeof(string), typeof(int), typeof(string), typeof(int), typeof(int), typeof(bool))) {
				SLua.LuaObject.checkType(l, 1, out string strA);
				SLua.LuaObject.checkType(l, 2, out int indexA);
				SLua.LuaObject.checkType(l, 3, out string strB);
				SLua.LuaObject.checkType(l, 4, out int indexB);
				SLua.LuaObject.checkType(l, 5, out int length);
				SLua.LuaObject.checkType(l, 6, out bool ignoreCase);
				var ret = System.String.Compare(strA, indexA, strB, indexB, length, ignoreCase);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 1, typeof(string), typeof(int), typeof(string), typeof(int), typeof(int), typeof(System.StringComparison))) {
				SLua.LuaObject.checkType(l, 1, out string strA);
				SLua.LuaObject.checkType(l, 2, out int indexA);
				SLua.LuaObject.checkType(l, 3, out string strB);
				SLua.LuaObject.checkType(l, 4, out int indexB);
				SLua.LuaObject.checkType(l, 5, out int length);
				SLua.LuaObject.checkEnum<System.StringComparison>(l, 6, out System.StringComparison comparisonType);
				var ret = System.String.Compare(strA, indexA, strB, indexB, length, comparisonType);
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
	/// Compares UTF-16 code unit values without culture rules, so "a" against "B" is positive
	/// because 'a' has a larger code than 'B', although culture-aware Compare puts "a" first. The
	/// five-argument branch compares length chars from indexA and indexB, so "xab", 1, "ab", 0, 2
	/// gives 0.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int CompareOrdinal_s(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 1, typeof(string), typeof(string))) {
				SLua.LuaObject.checkType(l, 1, out string strA);
				SLua.LuaObject.checkType(l, 2, out string strB);
				var ret = System.String.CompareOrdinal(strA, strB);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 1, typeof(string), typeof(int), typeof(string), typeof(int), typeof(int))) {
				SLua.LuaObject.checkType(l, 1, out string strA);
				SLua.LuaObject.checkType(l, 2, out int indexA);
				SLua.LuaObject.checkType(l, 3, out string strB);
				SLua.LuaObject.checkType(l, 4, out int indexB);
				SLua.LuaObject.checkType(l, 5, out int length);
				var ret = System.String.CompareOrdinal(strA, indexA, strB, indexB, length);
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
	/// Gathers every argument from slot 1 onward as an object and concatenates their .NET string
	/// forms, so 1, "a" and true give "1aTrue"; null entries add nothing.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Concat_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkParams<object>(l, 1, out object[] args);
			var ret = System.String.Concat(args);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static equality that reads both strings from slot 1 onward, so nulls are accepted: two nulls
	/// are equal and null never equals a string. The three-argument branch applies a
	/// StringComparison, so "abc" and "ABC" with OrdinalIgnoreCase give true.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Equals_s(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 1, typeof(string), typeof(string))) {
				SLua.LuaObject.checkType(l, 1, out string a);
				SLua.LuaObject.checkType(l, 2, out string b);
				var ret = System.String.Equals(a, b);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 1, typeof(string), typeof(string), typeof(System.StringComparison))) {
				SLua.LuaObject.checkType(l, 1, out string a);
				SLua.LuaObject.checkType(l, 2, out string b);
				SLua.LuaObject.checkEnum<System.StringComparison>(l, 3, out System.StringComparison comparisonType);
				var ret = System.String.Equals(a, b, comparisonType);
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
	/// Formats with .NET composite format items, so "{0}+{1}" with 1 and 2 gives "1+2". Both
	/// branches gather the trailing arguments into one object array.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Format_s(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			// matchType is given 1 in place of argc, so only slot 1 is tested. Any call whose
			// first value is a string takes this branch however many arguments follow, and the
			// provider branch runs only when slot 1 is not a string and at least two values are
			// present.
			if (argc >= 1 && SLua.LuaObject.matchType(l, 1, 1, typeof(string))) {
				SLua.LuaObject.checkType(l, 1, out string format);
				SLua.LuaObject.checkParams<object>(l, 2, out object[] args);
				// A format item naming an index beyond the supplied arguments makes String.Format
				// throw FormatException, which reaches Lua as an error.
				var ret = System.String.Format(format, args);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (argc >= 2 && SLua.LuaObject.matchType(l, 2, 1, typeof(System.IFormatProvider), typeof(string))) {
				SLua.LuaObject.checkType<System.IFormatProvider>(l, 1, out System.IFormatProvider provider);
				SLua.LuaObject.checkType(l, 2, out string format);
				// Provider and format fill slots 1 and 2, so the values to format are gathered
				// from slot 3.
				SLua.LuaObject.checkParams<object>(l, 3, out object[] args);
				var ret = System.String.Format(provider, format, args);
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
	/// Returns the runtime's pooled instance of a string with the same characters, adding str to
	/// the pool if it is absent; a null str throws.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Intern_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out string str);
			var ret = System.String.Intern(str);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Returns the pooled instance when one exists and null otherwise, and never adds str to the
	/// pool.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int IsInterned_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out string str);
			var ret = System.String.IsInterned(str);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes true for null or a zero-length string; a string of spaces gives false here, unlike
	/// IsNullOrWhiteSpace below.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int IsNullOrEmpty_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out string value);
			var ret = System.String.IsNullOrEmpty(value);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes true for null, for an empty string, or for a string made only of white space such as
	/// " \t".
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int IsNullOrWhiteSpace_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out string value);
			var ret = System.String.IsNullOrWhiteSpace(value);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Joins strings with separator between each adjacent pair. The four-argument branch takes
	/// count entries from startIndex of an array, so "-" with {"a","b","c"}, 1, 2 gives "b-c".
	/// Otherwise, when slot 1 is a string, every argument after it is gathered as one of the
	/// strings, so "-", "a", "b" gives "a-b".
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Join_s(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 1, typeof(string), typeof(string[]), typeof(int), typeof(int))) {
				SLua.LuaObject.checkType(l, 1, out string separator);
				SLua.LuaObject.checkType<string[]>(l, 2, out string[] value);
				SLua.LuaObject.checkType(l, 3, out int startIndex);
				SLua.LuaObject.checkType(l, 4, out int count);
				var ret = System.String.Join(separator, value, startIndex, count);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (argc >= 1 && SLua.LuaObject.matchType(l, 1, 1, typeof(string))) {
				SLua.LuaObject.checkType(l, 1, out string separator);
				SLua.LuaObject.checkParams<string>(l, 2, out string[] value);
				var ret = System.String.Join(separator, value);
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
	/// Reads one char of the receiver at a zero-based index, so index 0 of "hello" is 'h'. A
	/// negative index or one equal to the length throws IndexOutOfRangeException, which reaches Lua
	/// as an error.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int getItem(System.IntPtr l) {
		try {
			System.String self = (System.String)SLua.LuaObject.checkSelf(l);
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
	/// Pushes the receiver's length in UTF-16 code units, so a character outside the Basic
	/// Multilingual Plane counts as 2.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Length(System.IntPtr l) {
		try {
			System.String self = (System.String)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.pushValue(l, self.Length);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Reads nothing from the stack and pushes String.Empty.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Empty(System.IntPtr l) {
		try {
			SLua.LuaObject.pushValue(l, System.String.Empty);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Builds the Lua table for System.String: getTypeTable opens the table named String, each
	/// addMember call adds one callback to it, and createTypeMetatable attaches constructor and the
	/// System.String type at the end. Every member is added between those two calls, since
	/// addMember receives only the state and works on the table getTypeTable opened.
	/// </summary>
	static public void reg(System.IntPtr l) {
		LuaObject.getTypeTable(l, "String");
		LuaObject.addMember(l, Clone);
		LuaObject.addMember(l, CompareTo);
		LuaObject.addMember(l, Contains);
		LuaObject.addMember(l, CopyTo);
		LuaObject.addMember(l, EndsWith);
		LuaObject.addMember(l, Equals);
		LuaObject.addMember(l, GetEnumerator);
		LuaObject.addMember(l, GetHashCode);
		LuaObject.addMember(l, GetTypeCode);
		LuaObject.addMember(l, IndexOf);
		LuaObject.addMember(l, IndexOfAny);
		LuaObject.addMember(l, Insert);
		LuaObject.addMember(l, IsNormalized);
		LuaObject.addMember(l, LastIndexOf);
		LuaObject.addMember(l, LastIndexOfAny);
		LuaObject.addMember(l, Normalize);
		LuaObject.addMember(l, PadLeft);
		LuaObject.addMember(l, PadRight);
		LuaObject.addMember(l, Remove);
		LuaObject.addMember(l, Replace);
		LuaObject.addMember(l, Split);
		LuaObject.addMember(l, StartsWith);
		LuaObject.addMember(l, Substring);
		LuaObject.addMember(l, ToCharArray);
		LuaObject.addMember(l, ToLower);
		LuaObject.addMember(l, ToLowerInvariant);
		LuaObject.addMember(l, ToString);
		LuaObject.addMember(l, ToUpper);
		LuaObject.addMember(l, ToUpperInvariant);
		LuaObject.addMember(l, Trim);
		LuaObject.addMember(l, TrimEnd);
		LuaObject.addMember(l, TrimStart);
		LuaObject.addMember(l, Compare_s);
		LuaObject.addMember(l, CompareOrdinal_s);
		LuaObject.addMember(l, Concat_s);
		LuaObject.addMember(l, Equals_s);
		LuaObject.addMember(l, Format_s);
		LuaObject.addMember(l, Intern_s);
		LuaObject.addMember(l, IsInterned_s);
		LuaObject.addMember(l, IsNullOrEmpty_s);
		LuaObject.addMember(l, IsNullOrWhiteSpace_s);
		LuaObject.addMember(l, Join_s);
		LuaObject.addMember(l, getItem);
		// Length and Empty are registered as properties with a getter and no setter, so scripts
		// can read but not assign them; the last flag is true for Length, which reads the
		// receiver, and false for Empty, which reads none.
		LuaObject.addMember(l, "Length", get_Length, null, true);
		LuaObject.addMember(l, "Empty", get_Empty, null, false);
		// constructor is passed here rather than through addMember, tying string creation to the
		// finished type table.
		LuaObject.createTypeMetatable(l, constructor, typeof(System.String));
	}
}
