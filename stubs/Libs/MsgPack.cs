// Stand-in for the MsgPack library's BoxingPacker (library not on this machine); the wire format is the MessagePack package's.
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Globalization;
using MessagePack;
using MessagePack.Resolvers;

namespace MsgPack
{
	/// <summary>
	/// Packs any object graph to MessagePack and unpacks MessagePack to boxed values: integers as
	/// int when they fit (else long, or ulong above long's range), float32 as float, float64 as
	/// double, strings as string, binary as byte[], arrays as List&lt;object&gt; (the game casts them so) and maps as
	/// Dictionary&lt;string, object&gt;.
	/// </summary>
	public class BoxingPacker
	{
		public byte[] Pack(object o)
		{
			return MessagePackSerializer.Serialize<object>(o, ContractlessStandardResolver.Options);
		}

		public object Unpack(byte[] buf)
		{
			var reader = new MessagePackReader(new ReadOnlySequence<byte>(buf));
			return ReadObject(ref reader);
		}

		private static object ReadObject(ref MessagePackReader reader)
		{
			switch (reader.NextMessagePackType)
			{
				case MessagePackType.Nil:
					reader.ReadNil();
					return null;
				case MessagePackType.Boolean:
					return reader.ReadBoolean();
				case MessagePackType.Integer:
					if (reader.NextCode == MessagePackCode.UInt64)
					{
						ulong u = reader.ReadUInt64();
						if (u > long.MaxValue)
							return u;
						return BoxInteger((long)u);
					}
					return BoxInteger(reader.ReadInt64());
				case MessagePackType.Float:
					if (reader.NextCode == MessagePackCode.Float32)
						return reader.ReadSingle();
					return reader.ReadDouble();
				case MessagePackType.String:
					return reader.ReadString();
				case MessagePackType.Binary:
					return reader.ReadBytes()?.ToArray();
				case MessagePackType.Array:
				{
					int count = reader.ReadArrayHeader();
					var list = new List<object>(count);
					for (int i = 0; i < count; i++)
						list.Add(ReadObject(ref reader));
					return list;
				}
				case MessagePackType.Map:
				{
					int count = reader.ReadMapHeader();
					var map = new Dictionary<string, object>(count);
					for (int i = 0; i < count; i++)
					{
						string key = Convert.ToString(ReadObject(ref reader), CultureInfo.InvariantCulture);
						map[key] = ReadObject(ref reader);
					}
					return map;
				}
				case MessagePackType.Extension:
				{
					MessagePackReader peek = reader.CreatePeekReader();
					ExtensionHeader header = peek.ReadExtensionFormatHeader();
					if (header.TypeCode == ReservedMessagePackExtensionTypeCode.DateTime)
						return reader.ReadDateTime();
					throw new MessagePackSerializationException("MessagePack extension type " + header.TypeCode + " cannot be unpacked");
				}
				default:
					throw new MessagePackSerializationException("Unknown MessagePack code " + reader.NextCode);
			}
		}

		private static object BoxInteger(long v)
		{
			if (v >= int.MinValue && v <= int.MaxValue)
				return (int)v;
			return v;
		}
	}
}
