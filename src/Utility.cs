using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Small helpers shared by the scenes: reading typed values out of parameter tables, text
	/// length checks, colours, the player's holdings of a content type, and debug dumps.
	/// </summary>
	public static class Utility
	{
		private const string RESOURCE_ICON_ROOT = "UI/Common/Icon";
		private const string OPENING_MOVIE_PATH = "opening.mp4";

		/// <summary>
		/// The value under the key as T. A missing key or a null value gives _default; numbers and
		/// numeric text are converted to a numeric T.
		/// </summary>
		public static T GetTableData<T>(IDictionary<string, object> _table, string _key, T _default = default(T))
		{
			object value;
			if (_table == null || !_table.TryGetValue(_key, out value) || value == null)
			{
				return _default;
			}

			if (value is T)
			{
				return (T)value;
			}

			Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (type.IsEnum)
			{
				return (T)Enum.ToObject(type, value.ToLong());
			}
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
			{
				return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			return _default;
		}

		/// <summary>
		/// A colour from 0-255 channels and an alpha in percent.
		/// </summary>
		public static Color RGB(int _r, int _g, int _b, int _alphaPercent = 100)
		{
			return new Color(_r / 255f, _g / 255f, _b / 255f, _alphaPercent / 100f);
		}

		/// <summary>
		/// The number of characters in the text.
		/// </summary>
		public static int GetStringNum(string _text)
		{
			return (_text == null) ? 0 : _text.Length;
		}

		/// <summary>
		/// True when the text fits in _max characters.
		/// </summary>
		public static bool CheckCharacters(string _text, int _max)
		{
			return GetStringNum(_text) <= _max;
		}

		/// <summary>
		/// Full-width digits (０-９) become ASCII digits; everything else is kept.
		/// </summary>
		public static string ZenNum2HanNum(string _text)
		{
			if (_text == null)
			{
				return null;
			}

			StringBuilder result = new StringBuilder(_text.Length);
			foreach (char c in _text)
			{
				if ('０' <= c && c <= '９')
				{
					result.Append((char)('0' + (c - '０')));
				}
				else
				{
					result.Append(c);
				}
			}
			return result.ToString();
		}

		public static void Destroy(UnityEngine.Object _object)
		{
			if (_object == null)
			{
				return;
			}

			// Outside play mode (an editor preview) Destroy is not allowed.
			if (Application.isPlaying)
			{
				UnityEngine.Object.Destroy(_object);
			}
			else
			{
				UnityEngine.Object.DestroyImmediate(_object);
			}
		}

		/// <summary>
		/// How much of the content the player holds: gems, mana and stamina from the player, items
		/// and tokens by their id. Other types count as 0.
		/// </summary>
		public static int GetPlayerContentAmount(ItemConst.ResourceType _type, int _contentId)
		{
			return GetPlayerContentAmount((int)_type, _contentId);
		}

		public static int GetPlayerContentAmount(int _contentType, int _contentId)
		{
			Player player = GameManager.GetPlayer();

			if (_contentType == CommonConst.CONTENT_TYPE_GEM)
			{
				return (player != null) ? player.gem : 0;
			}
			if (_contentType == CommonConst.CONTENT_TYPE_MANA)
			{
				return (player != null) ? player.mana : 0;
			}
			if (_contentType == CommonConst.CONTENT_TYPE_STAMINA)
			{
				return (player != null) ? player.stamina : 0;
			}
			if (_contentType == CommonConst.CONTENT_TYPE_ITEM)
			{
				Item item = (GameManager.Instance.itemHolder != null) ? GameManager.Instance.itemHolder.Get(_contentId) : null;
				return (item != null) ? item.amount : 0;
			}
			if (_contentType == CommonConst.CONTENT_TYPE_TOKEN)
			{
				return (GameManager.Instance.tokenHolder != null) ? GameManager.Instance.tokenHolder.Get(_contentId) : 0;
			}
			return 0;
		}

		/// <summary>
		/// The Resources prefab whose Image shows the resource, for the resources that have one
		/// (gems and mana); null for the rest.
		/// </summary>
		public static string GetContentResourcePath(int _contentType)
		{
			if (_contentType == CommonConst.CONTENT_TYPE_GEM)
			{
				return RESOURCE_ICON_ROOT + "Gem";
			}
			if (_contentType == CommonConst.CONTENT_TYPE_MANA)
			{
				return RESOURCE_ICON_ROOT + "Mana";
			}
			return null;
		}

		/// <summary>
		/// The opening movie, relative to the streaming assets.
		/// </summary>
		public static string GetOpeningMoviePath()
		{
			return OPENING_MOVIE_PATH;
		}

		/// <summary>
		/// Logs the value's contents, nested tables and lists down to _depth levels, and returns
		/// the text.
		/// </summary>
		public static string VarDump(object _value, int _depth = 3, string _name = "")
		{
			StringBuilder text = new StringBuilder();
			if (!string.IsNullOrEmpty(_name))
			{
				text.Append(_name).Append(" = ");
			}
			Dump(text, _value, _depth, 0);
			string result = text.ToString();
			Debug.Log(result);
			return result;
		}

		private static void Dump(StringBuilder _text, object _value, int _depth, int _indent)
		{
			if (_value == null)
			{
				_text.Append("null");
				return;
			}
			if (_value is string)
			{
				_text.Append('"').Append((string)_value).Append('"');
				return;
			}

			string indent = new string(' ', (_indent + 1) * 2);
			IDictionary dictionary = _value as IDictionary;
			if (dictionary != null)
			{
				if (_depth <= 0)
				{
					_text.Append("{...}");
					return;
				}
				_text.Append("{\n");
				foreach (DictionaryEntry entry in dictionary)
				{
					_text.Append(indent).Append(entry.Key).Append(" => ");
					Dump(_text, entry.Value, _depth - 1, _indent + 1);
					_text.Append('\n');
				}
				_text.Append(new string(' ', _indent * 2)).Append('}');
				return;
			}

			IEnumerable list = _value as IEnumerable;
			if (list != null)
			{
				if (_depth <= 0)
				{
					_text.Append("[...]");
					return;
				}
				_text.Append("[\n");
				foreach (object item in list)
				{
					_text.Append(indent);
					Dump(_text, item, _depth - 1, _indent + 1);
					_text.Append('\n');
				}
				_text.Append(new string(' ', _indent * 2)).Append(']');
				return;
			}

			_text.Append(Convert.ToString(_value, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// The JSON text with one member per line, indented by nesting. Text inside strings is
		/// kept as it is.
		/// </summary>
		public static string FormatJson(string _json)
		{
			if (string.IsNullOrEmpty(_json))
			{
				return _json;
			}

			StringBuilder result = new StringBuilder();
			int indent = 0;
			bool inString = false;
			bool escaped = false;
			foreach (char c in _json)
			{
				if (inString)
				{
					result.Append(c);
					if (escaped)
					{
						escaped = false;
					}
					else if (c == '\\')
					{
						escaped = true;
					}
					else if (c == '"')
					{
						inString = false;
					}
					continue;
				}

				switch (c)
				{
					case '"':
						inString = true;
						result.Append(c);
						break;
					case '{':
					case '[':
						indent++;
						result.Append(c).Append('\n').Append(new string(' ', indent * 2));
						break;
					case '}':
					case ']':
						indent = Math.Max(0, indent - 1);
						result.Append('\n').Append(new string(' ', indent * 2)).Append(c);
						break;
					case ',':
						result.Append(c).Append('\n').Append(new string(' ', indent * 2));
						break;
					case ':':
						result.Append(": ");
						break;
					case ' ':
					case '\t':
					case '\r':
					case '\n':
						break;
					default:
						result.Append(c);
						break;
				}
			}
			return result.ToString();
		}
	}
}
