/*
 * A concrete message. Create builds outgoing packets by adding packet_type and a new sequence
 * number to the payload. Deserialize rebuilds incoming ones from an unpacked dictionary. Both go
 * through the private constructor, which derives StateCode and IsStateOK from "state_code".
 */
using System;
using System.Collections.Generic;
using MsgPack;
using SLua;
using UnityEngine;

namespace Saga
{
	[CustomLuaClass]
    public class PacketMessage : Message
	{
		public const int DEFAULT_TIMEOUT = 30;
		public const int PAY_TIMEOUT = 10;

		private PacketMessage( int _type, Dictionary<string, object> _data, long _sequence )
			: base( _data )
		{
			this.PacketType = _type;
			this.SendState = 0;
			this.TimeOutSecond = 0;
			this.TimeOutStartTime = TimeUtil.UtcNow; 
			this.SequenceID = _sequence;

			// For example, "1" gives StateCode 1 and IsStateOK true, and "2" gives false. Text
			// that does not parse leaves StateCode 0 and IsStateOK false, and so does a missing
			// key.
			if ( _data.ContainsKey( "state_code" ))
			{
				int code = 0;
				if (int.TryParse (_data ["state_code"].ToString (), out code))
				{
					this.StateCode = code;
				}
				this.IsStateOK = this.StateCode == 1;
			}
		}

		private static object sequenceIDLockObject = new object();
		private static long currentSequenceID = 0;

		public const string SEQUENCE_ID_KEY = "sequence";

		/// <summary>
		/// The lock keeps IDs unique across threads. The first ID is 1.
		/// </summary>
		private static long IncrimentSequenceID()
		{
			long value;
			lock (sequenceIDLockObject) {
				value = ++currentSequenceID;
			}
			return value;
		}

        public static PacketMessage Create( int _type,
                                              Dictionary<string, object> _data = null, int _timeout = DEFAULT_TIMEOUT)
		{
            // The caller's dictionary is filled in place. A packet_type it already contains is
            // kept.
            if (_data == null) _data = new Dictionary<string, object>();
            if (!_data.ContainsKey("packet_type")) _data.Add("packet_type", _type);

            if (SafeValue.SafeValueFlag.corrupted) _data.Add("pandora", true);

            long sequenceID = IncrimentSequenceID();
            // Add throws ArgumentException if the dictionary already has a sequence key, for
            // example when a dictionary is reused.
            _data.Add( SEQUENCE_ID_KEY, sequenceID );

			// The timeout is set after the constructor, which first sets it to 0.
			return new PacketMessage( _type, _data, sequenceID ) { TimeOutSecond = _timeout };
		}

		/// <summary>
		/// The payload is copied so the caller's dictionary is not changed. A missing packet_type
		/// or sequence gives 0, and int.Parse throws on a non-numeric packet_type.
		/// </summary>
		public static PacketMessage Deserialize( Dictionary<string, object> _data )
		{
			int packetType = 0;
			Dictionary<string, object> msgDic = new Dictionary<string, object>();
			long sequence = 0;

            foreach (var pair in _data)
            {
                msgDic[pair.Key] = pair.Value;
            }

			if ( msgDic.ContainsKey( "packet_type" ) )
			{
				object typeobj = msgDic [ "packet_type" ];
				string strr = Convert.ToString( typeobj );
				packetType = int.Parse( strr );
			}

			if ( msgDic.ContainsKey( SEQUENCE_ID_KEY ) )
			{
				object seq = msgDic [ SEQUENCE_ID_KEY ];
				sequence = Convert.ToInt64 (seq);
			}

			return new PacketMessage( packetType, msgDic, sequence );
		}
    }
}
