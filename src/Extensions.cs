using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Conversions for the loosely typed values that arrive from packets, masters and text files
	/// (boxed numbers of any width, numeric strings, booleans), plus small GameObject and
	/// dictionary helpers. Every conversion turns null or an unreadable value into 0 / false.
	/// </summary>
	public static class Extensions
	{
		public static int ToInt(this object _value)
		{
			if (_value == null)
			{
				return 0;
			}
			if (_value is int)
			{
				return (int)_value;
			}
			if (_value is string)
			{
				return (int)ParseNumber((string)_value);
			}
			if (_value is bool)
			{
				return ((bool)_value) ? 1 : 0;
			}
			// Other numbers and enums convert through IConvertible; floating values are truncated.
			IConvertible convertible = _value as IConvertible;
			if (convertible != null)
			{
				return (int)convertible.ToDouble(CultureInfo.InvariantCulture);
			}
			return (int)ParseNumber(_value.ToString());
		}

		public static long ToLong(this object _value)
		{
			if (_value == null)
			{
				return 0;
			}
			if (_value is long)
			{
				return (long)_value;
			}
			if (_value is int)
			{
				return (int)_value;
			}
			if (_value is string)
			{
				string text = ((string)_value).Trim();
				long result;
				// Whole numbers are parsed directly so ids above double's exact range keep every
				// digit.
				if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
				{
					return result;
				}
				return (long)ParseNumber(text);
			}
			if (_value is bool)
			{
				return ((bool)_value) ? 1 : 0;
			}
			if (_value is ulong)
			{
				return (long)(ulong)_value;
			}
			IConvertible convertible = _value as IConvertible;
			if (convertible != null)
			{
				if (_value is float || _value is double || _value is decimal)
				{
					return (long)convertible.ToDouble(CultureInfo.InvariantCulture);
				}
				return convertible.ToInt64(CultureInfo.InvariantCulture);
			}
			return (long)ParseNumber(_value.ToString());
		}

		public static float ToFloat(this object _value)
		{
			if (_value == null)
			{
				return 0f;
			}
			if (_value is float)
			{
				return (float)_value;
			}
			if (_value is string)
			{
				return (float)ParseNumber((string)_value);
			}
			if (_value is bool)
			{
				return ((bool)_value) ? 1f : 0f;
			}
			IConvertible convertible = _value as IConvertible;
			if (convertible != null)
			{
				return (float)convertible.ToDouble(CultureInfo.InvariantCulture);
			}
			return (float)ParseNumber(_value.ToString());
		}

		/// <summary>
		/// true for a true boolean, a non-zero number, or the text "true" (any case) or a non-zero
		/// numeric text.
		/// </summary>
		public static bool ToBool(this object _value)
		{
			if (_value == null)
			{
				return false;
			}
			if (_value is bool)
			{
				return (bool)_value;
			}
			if (_value is string)
			{
				string text = ((string)_value).Trim();
				bool result;
				if (bool.TryParse(text, out result))
				{
					return result;
				}
				return ParseNumber(text) != 0;
			}
			IConvertible convertible = _value as IConvertible;
			if (convertible != null)
			{
				return convertible.ToDouble(CultureInfo.InvariantCulture) != 0;
			}
			return false;
		}

		/// <summary>
		/// The value stored under the key, or _default when the key is missing.
		/// </summary>
		public static TValue GetKeyValue<TKey, TValue>(this IDictionary<TKey, TValue> _dictionary, TKey _key, TValue _default)
		{
			TValue value;
			if (_dictionary != null && _dictionary.TryGetValue(_key, out value))
			{
				return value;
			}
			return _default;
		}

		/// <summary>
		/// The value under the key converted to T (through the conversions above for numbers,
		/// booleans and text), or _default when the key is missing or null.
		/// </summary>
		public static T GetKeyValue<T>(this Dictionary<string, object> _dictionary, string _key, T _default)
		{
			object value;
			if (_dictionary == null || !_dictionary.TryGetValue(_key, out value) || value == null)
			{
				return _default;
			}
			if (value is T)
			{
				return (T)value;
			}
			if (typeof(T) == typeof(int))
			{
				return (T)(object)value.ToInt();
			}
			if (typeof(T) == typeof(long))
			{
				return (T)(object)value.ToLong();
			}
			if (typeof(T) == typeof(float))
			{
				return (T)(object)value.ToFloat();
			}
			if (typeof(T) == typeof(bool))
			{
				return (T)(object)value.ToBool();
			}
			if (typeof(T) == typeof(string))
			{
				return (T)(object)value.ToString();
			}
			if (typeof(T).IsEnum)
			{
				return (T)Enum.ToObject(typeof(T), value.ToInt());
			}
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}

		public static long GetKeyValueToLong(this Dictionary<string, object> _dictionary, string _key, long _default)
		{
			return GetKeyValue<long>(_dictionary, _key, _default);
		}

		public static int GetKeyValueToInt(this Dictionary<string, object> _dictionary, string _key, int _default)
		{
			return GetKeyValue<int>(_dictionary, _key, _default);
		}

		public static string GetKeyValueToString(this Dictionary<string, object> _dictionary, string _key, string _default)
		{
			return GetKeyValue<string>(_dictionary, _key, _default);
		}

		/// <summary>
		/// Negative values are read as 0.
		/// </summary>
		public static uint GetKeyValueToUint(this Dictionary<string, object> _dictionary, string _key, uint _default)
		{
			long value = GetKeyValue<long>(_dictionary, _key, _default);
			return value < 0 ? 0u : (uint)value;
		}

		/// <summary>
		/// Puts the object and every descendant on the layer.
		/// </summary>
		public static void SetLayerRecursively(this GameObject _gameObject, int _layer)
		{
			if (_gameObject == null)
			{
				return;
			}

			_gameObject.layer = _layer;
			foreach (Transform child in _gameObject.transform)
			{
				SetLayerRecursively(child.gameObject, _layer);
			}
		}

		/// <summary>
		/// The transform as a RectTransform; null when it is a plain Transform.
		/// </summary>
		public static RectTransform AsRectTransform(this Transform _transform)
		{
			return _transform as RectTransform;
		}

		private static double ParseNumber(string _text)
		{
			double result;
			if (double.TryParse(_text, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
			return 0;
		}
	}
}
