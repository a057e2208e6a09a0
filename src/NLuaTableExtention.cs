/*
 * Flattens Lua tables into .NET arrays in table iteration order and drops the keys.
 */
using System;
using System.Collections.Generic;

using SLua;
using SLuaTable = SLua.LuaTable;

namespace Saga
{
	public static class NLuaTableExtention
	{
		public static object[] ToObjectArray(this LuaTable _table)
		{
			List<object> list = new List<object>();

			foreach(LuaTable.TablePair valPair in _table) {
				object obj = valPair.value;
				// Only string values are inspected, so "12to_i" becomes int 12, "3to_l" long 3 and
				// "1.5to_f" float 1.5; other strings pass through unchanged.
				if(obj.GetType() == typeof(string)) {
					obj = CastByString(obj.ToString());
				}
				list.Add(obj);
			}

			object[] array = new object[list.Count];
			list.CopyTo(array, 0);
			return array;
		}

		public static int[] ToIntArray(this LuaTable _table)
		{
			List<int> list = new List<int>();

			foreach(LuaTable.TablePair valPair in _table) {
				int num = valPair.value.ToInt();
				list.Add(num);
			}

			int[] array = new int[list.Count];
			list.CopyTo(array, 0);
			return array;
		}

		private static object CastByString(string _val)
		{
			// Strings shorter than a suffix are returned as is; the search starts four characters
			// from the end, so only a trailing suffix counts.
			if(_val.Length < 4)
				return _val;

			int index = 0;
			if((index = _val.IndexOf("to_i", _val.Length - 4)) != -1) {
				return _val.Substring(0, index).ToInt();
			} else if((index = _val.IndexOf("to_l", _val.Length - 4)) != -1) {
				return _val.Substring(0, index).ToLong();
			} else if((index = _val.IndexOf("to_f", _val.Length - 4)) != -1) {
				return _val.Substring(0, index).ToFloat();
			}

			return _val;
		}
	}
}
