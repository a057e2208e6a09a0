// Stand-in for the MiniJSON library (MiniJSON.Json.Deserialize / Serialize; library not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
	/// <summary>
	/// JSON text to and from plain objects: an object reads as Dictionary&lt;string, object&gt;, an
	/// array as List&lt;object&gt;, a whole number as long, any other number as double, true/false as
	/// bool and null as null.
	/// </summary>
	public static class Json
	{
		/// <summary>Null for null or malformed text.</summary>
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			var parser = new Parser(json);
			object value;
			if (!parser.TryParseValue(out value))
				return null;
			parser.SkipWhite();
			// Text after the first value makes the result null here, while MiniJSON itself parses
			// the first value and ignores whatever follows it.
			return parser.AtEnd ? value : null;
		}

		/// <summary>
		/// Writes dictionaries as objects, other collections as arrays, strings, numbers, bools and
		/// null as such, and anything else as the string of its ToString().
		/// </summary>
		public static string Serialize(object obj)
		{
			var sb = new StringBuilder();
			WriteValue(sb, obj);
			return sb.ToString();
		}

		private static void WriteValue(StringBuilder sb, object value)
		{
			if (value == null)
			{
				sb.Append("null");
			}
			else if (value is string s)
			{
				WriteString(sb, s);
			}
			else if (value is bool b)
			{
				sb.Append(b ? "true" : "false");
			}
			else if (value is IDictionary dict)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in dict)
				{
					if (!first)
						sb.Append(',');
					first = false;
					WriteString(sb, Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					sb.Append(':');
					WriteValue(sb, entry.Value);
				}
				sb.Append('}');
			}
			else if (value is IEnumerable list)
			{
				// Any IEnumerable that is neither a string nor a dictionary is written as an array
				// here; MiniJSON itself does this only for an IList and writes other objects as
				// the string of their ToString().
				sb.Append('[');
				bool first = true;
				foreach (object item in list)
				{
					if (!first)
						sb.Append(',');
					first = false;
					WriteValue(sb, item);
				}
				sb.Append(']');
			}
			else if (value is char c)
			{
				WriteString(sb, c.ToString());
			}
			else if (value is float f)
			{
				sb.Append(f.ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is double d)
			{
				sb.Append(d.ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint
				|| value is long || value is ulong || value is decimal)
			{
				sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else
			{
				WriteString(sb, value.ToString());
			}
		}

		private static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		private sealed class Parser
		{
			private readonly string json;
			private int pos;

			public Parser(string _json)
			{
				json = _json;
			}

			public bool AtEnd
			{
				get { return pos >= json.Length; }
			}

			public void SkipWhite()
			{
				while (pos < json.Length && char.IsWhiteSpace(json[pos]))
					pos++;
			}

			public bool TryParseValue(out object value)
			{
				value = null;
				SkipWhite();
				if (AtEnd)
					return false;
				char c = json[pos];
				switch (c)
				{
					case '{':
						return TryParseObject(out value);
					case '[':
						return TryParseArray(out value);
					case '"':
						string s;
						bool ok = TryParseString(out s);
						value = s;
						return ok;
					case 't':
						value = true;
						return TryWord("true");
					case 'f':
						value = false;
						return TryWord("false");
					case 'n':
						value = null;
						return TryWord("null");
					default:
						if (c == '-' || (c >= '0' && c <= '9'))
							return TryParseNumber(out value);
						return false;
				}
			}

			private bool TryWord(string word)
			{
				if (string.CompareOrdinal(json, pos, word, 0, word.Length) != 0)
					return false;
				pos += word.Length;
				return true;
			}

			private bool TryParseNumber(out object value)
			{
				value = null;
				int start = pos;
				if (json[pos] == '-')
					pos++;
				while (pos < json.Length && "0123456789.eE+-".IndexOf(json[pos]) >= 0)
					pos++;
				string number = json.Substring(start, pos - start);
				// A number with an exponent but no point, such as 1e3, is read here as the double
				// 1000; MiniJSON itself takes only a point as the mark of a double, so 1e3 fails
				// as a long there and gives 0.
				if (number.IndexOfAny(new[] { '.', 'e', 'E' }) < 0)
				{
					long l;
					if (long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
					{
						value = l;
						return true;
					}
				}
				double d;
				if (!double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					return false;
				value = d;
				return true;
			}

			private bool TryParseString(out string value)
			{
				value = null;
				pos++;
				var sb = new StringBuilder();
				while (pos < json.Length)
				{
					char c = json[pos++];
					if (c == '"')
					{
						value = sb.ToString();
						return true;
					}
					if (c != '\\')
					{
						sb.Append(c);
						continue;
					}
					if (pos >= json.Length)
						return false;
					char e = json[pos++];
					switch (e)
					{
						case '"': sb.Append('"'); break;
						case '\\': sb.Append('\\'); break;
						case '/': sb.Append('/'); break;
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'u':
							int code;
							if (pos + 4 > json.Length
								|| !int.TryParse(json.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
								return false;
							sb.Append((char)code);
							pos += 4;
							break;
						default:
							return false;
					}
				}
				return false;
			}

			private bool TryParseArray(out object value)
			{
				value = null;
				pos++;
				var list = new List<object>();
				SkipWhite();
				if (!AtEnd && json[pos] == ']')
				{
					pos++;
					value = list;
					return true;
				}
				while (true)
				{
					object item;
					if (!TryParseValue(out item))
						return false;
					list.Add(item);
					SkipWhite();
					if (AtEnd)
						return false;
					char c = json[pos++];
					if (c == ']')
					{
						value = list;
						return true;
					}
					if (c != ',')
						return false;
				}
			}

			private bool TryParseObject(out object value)
			{
				value = null;
				pos++;
				var dict = new Dictionary<string, object>();
				SkipWhite();
				if (!AtEnd && json[pos] == '}')
				{
					pos++;
					value = dict;
					return true;
				}
				while (true)
				{
					SkipWhite();
					string key;
					if (AtEnd || json[pos] != '"' || !TryParseString(out key))
						return false;
					SkipWhite();
					if (AtEnd || json[pos] != ':')
						return false;
					pos++;
					object item;
					if (!TryParseValue(out item))
						return false;
					dict[key] = item;
					SkipWhite();
					if (AtEnd)
						return false;
					char c = json[pos++];
					if (c == '}')
					{
						value = dict;
						return true;
					}
					if (c != ',')
						return false;
				}
			}
		}
	}
}
