/*
 * Turns any value into JSON text by recursing through Write, which picks the output form by
 * testing the runtime type in a fixed order. Strings and chars go first because a string is also
 * IEnumerable and would otherwise become an array. Dictionaries are tested before other
 * enumerables for the same reason.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Saga.JsonUtils
{
	/// <summary>
	/// Writes packet data as JSON: tables become objects (keys as text), lists become arrays,
	/// enums their numbers, and numbers are written with the invariant culture so a decimal point
	/// never turns into a comma.
	/// </summary>
	public static class CustomJson
	{
		public static string SerializeObject(object _value)
		{
			StringBuilder json = new StringBuilder();
			Write(json, _value);
			return json.ToString();
		}

		private static void Write(StringBuilder _json, object _value)
		{
			if (_value == null)
			{
				_json.Append("null");
			}
			else if (_value is string || _value is char)
			{
				WriteString(_json, _value.ToString());
			}
			else if (_value is bool)
			{
				_json.Append((bool)_value ? "true" : "false");
			}
			else if (_value is Enum)
			{
				// An enum member is written as its number, so a member with value 2 becomes 2.
				_json.Append(Convert.ToInt64(_value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
			}
			else if (_value is float)
			{
				// "R" keeps enough digits to read back the same value, and the invariant culture
				// gives '.' as the decimal point.
				_json.Append(((float)_value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (_value is double)
			{
				_json.Append(((double)_value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (_value is IFormattable && _value.GetType().IsPrimitive || _value is decimal)
			{
				// Covers the remaining primitives, such as int, long and byte, plus decimal.
				_json.Append(((IFormattable)_value).ToString(null, CultureInfo.InvariantCulture));
			}
			else if (_value is IDictionary)
			{
				_json.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in (IDictionary)_value)
				{
					if (!first)
					{
						_json.Append(',');
					}
					first = false;
					// JSON object keys must be strings, so a key of 5 is written as "5".
					WriteString(_json, Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					_json.Append(':');
					Write(_json, entry.Value);
				}
				_json.Append('}');
			}
			else if (_value is IEnumerable)
			{
				_json.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)_value)
				{
					if (!first)
					{
						_json.Append(',');
					}
					first = false;
					Write(_json, item);
				}
				_json.Append(']');
			}
			else
			{
				// Any other object is written as its quoted string form.
				WriteString(_json, Convert.ToString(_value, CultureInfo.InvariantCulture));
			}
		}

		private static void WriteString(StringBuilder _json, string _text)
		{
			_json.Append('"');
			foreach (char c in _text)
			{
				switch (c)
				{
					case '"': _json.Append("\\\""); break;
					case '\\': _json.Append("\\\\"); break;
					case '\b': _json.Append("\\b"); break;
					case '\f': _json.Append("\\f"); break;
					case '\n': _json.Append("\\n"); break;
					case '\r': _json.Append("\\r"); break;
					case '\t': _json.Append("\\t"); break;
					default:
						if (c < ' ')
						{
							_json.Append("\\u").Append(((int)c).ToString("x4"));
						}
						else
						{
							_json.Append(c);
						}
						break;
				}
			}
			_json.Append('"');
		}
	}
}
