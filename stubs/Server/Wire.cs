// Stand-in for the game's servers: the wire form they share with the game (MessagePack maps, JSON text, plain values).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using MsgPack;

namespace StandIn.Server
{
	/// <summary>
	/// Packs and unpacks the packets as the game does: one MessagePack map per WebSocket message,
	/// through the same BoxingPacker that Saga.Message uses (Message/PacketMessage are still
	/// pending in the game's build, so the packer is called directly). Fields the game reads with
	/// Json.Deserialize(...ToString()) are sent as JSON text.
	/// </summary>
	public static class Wire
	{
		public static byte[] Pack(Dictionary<string, object> _map)
		{
			return new BoxingPacker().Pack(_map);
		}

		public static Dictionary<string, object> Unpack(byte[] _data)
		{
			return new BoxingPacker().Unpack(_data) as Dictionary<string, object>;
		}

		public static string ToJson(object _value)
		{
			return JsonSerializer.Serialize<object>(_value);
		}

		/// <summary>
		/// JSON text to plain values: maps as Dictionary&lt;string, object&gt;, arrays as
		/// List&lt;object&gt;, integers as long, other numbers as double.
		/// </summary>
		public static object FromJson(string _json)
		{
			using (JsonDocument doc = JsonDocument.Parse(_json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				return ToPlain(doc.RootElement);
			}
		}

		private static object ToPlain(JsonElement _e)
		{
			switch (_e.ValueKind)
			{
				case JsonValueKind.Object:
				{
					var map = new Dictionary<string, object>();
					foreach (JsonProperty p in _e.EnumerateObject())
					{
						map[p.Name] = ToPlain(p.Value);
					}
					return map;
				}
				case JsonValueKind.Array:
				{
					var list = new List<object>();
					foreach (JsonElement v in _e.EnumerateArray())
					{
						list.Add(ToPlain(v));
					}
					return list;
				}
				case JsonValueKind.String:
					return _e.GetString();
				case JsonValueKind.Number:
					long l;
					if (_e.TryGetInt64(out l))
					{
						return l;
					}
					return _e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		/// <summary>A deep copy of plain values, so what is sent never shares maps with the state.</summary>
		public static object Copy(object _value)
		{
			var map = _value as IDictionary<string, object>;
			if (map != null)
			{
				var copy = new Dictionary<string, object>();
				foreach (KeyValuePair<string, object> pair in map)
				{
					copy[pair.Key] = Copy(pair.Value);
				}
				return copy;
			}
			if (_value is IList && !(_value is byte[]))
			{
				var list = new List<object>();
				foreach (object v in (IList)_value)
				{
					list.Add(Copy(v));
				}
				return list;
			}
			return _value;
		}

		public static Dictionary<string, object> Map(object _value)
		{
			return _value as Dictionary<string, object>;
		}

		public static List<object> List(object _value)
		{
			var list = new List<object>();
			if (_value is IList && !(_value is byte[]))
			{
				foreach (object v in (IList)_value)
				{
					list.Add(v);
				}
			}
			return list;
		}

		public static long Long(object _value, long _default = 0)
		{
			if (_value == null)
			{
				return _default;
			}
			if (_value is bool)
			{
				return (bool)_value ? 1 : 0;
			}
			try
			{
				return Convert.ToInt64(_value, CultureInfo.InvariantCulture);
			}
			catch (FormatException)
			{
				return _default;
			}
		}

		public static int Int(object _value, int _default = 0)
		{
			return (int)Long(_value, _default);
		}

		public static string Str(object _value, string _default = "")
		{
			return _value == null ? _default : Convert.ToString(_value, CultureInfo.InvariantCulture);
		}

		public static object Get(Dictionary<string, object> _map, string _key)
		{
			object v;
			return _map != null && _map.TryGetValue(_key, out v) ? v : null;
		}
	}
}
