/*
 * An abstract packet that holds a string-keyed dictionary payload along with send, timeout and
 * sequence metadata. Packet converts the payload to MessagePack bytes, while JsonMessage and
 * JsonEncoded give it as JSON. Factory turns received MessagePack bytes back into a PacketMessage.
 */
using System;
using System.Collections.Generic;
using MsgPack;
using MiniJSON;
using SLua;

namespace Saga
{
    [CustomLuaClass]
    public abstract class Message : IMessage
    {
        /// <summary>
        /// String.Empty means "not yet serialized". After the first read, JsonMessage returns the
        /// cached text even if MessageData changes later.
        /// </summary>
        private string _JsonMessage = String.Empty;

        public Message()
        {
            this.PacketType = 0;
        }

        /// <summary>
        /// If the JSON is not an object, the as cast leaves MessageData null.
        /// </summary>
        public Message(String _jsonmsg)
            : this()
        {
            this.JsonMessage = _jsonmsg;
            this.MessageData = Json.Deserialize(_jsonmsg) as Dictionary<string, object>;
        }

        public Message(Dictionary<string, object> _data)
            : this()
        {
            this.MessageData = _data;
        }

        public byte[] PacketData
        {
            get;
            protected set;
        }

        public int PacketType
        {
            get;
            set;
        }

        public Dictionary<string, object> MessageData
        {
            get;
            set;
        }

        public String JsonMessage
        {
            get
			{ 
				// A payload that serializes to an empty string is serialized again on every read.
				if (_JsonMessage == String.Empty)
				{
					_JsonMessage = Saga.JsonUtils.CustomJson.SerializeObject(this.MessageData);
				}
				return _JsonMessage;
			}
            set
            {
                _JsonMessage = value;
            }
        }

        public int StateCode
        {
            get;
            set;
        }

        public bool IsStateOK
        {
            get;
            set;
        }

        public int TimeOutSecond
        {
            get;
            set;
        }

        public DateTime TimeOutStartTime
        {
            get;
            set;
        }

        public long SequenceID
        {
            get;
            protected set;
        }

        public int SendState
        {
            get;
            set;
        }

        public int PacketSize
        {
            get;
            set;
        }

		/// <summary>
		/// Unlike JsonMessage, this serializes on every call and is never cached.
		/// </summary>
		public virtual string JsonEncoded {
			get {
				if (this.MessageData != null) {
					return Saga.JsonUtils.CustomJson.SerializeObject (this.MessageData);
				}
				return String.Empty;
			}
		}

		public virtual byte[] Packet
		{
			get
			{
				// かすかにボックッシング処理をするらしいので BoxingPacker を使う必要がある
				var packer = new BoxingPacker();
				return packer.Pack(this.MessageData);
			}
		}

        /// <summary>
        /// The unpacked value must be a map; any other top-level MessagePack value makes the cast
        /// throw InvalidCastException.
        /// </summary>
        public static IMessage Factory( byte[] _data )
		{
			var packer = new BoxingPacker();
			Dictionary<string,object> datadic = (Dictionary<string,object>)packer.Unpack( _data) ;

            PacketMessage msg = PacketMessage.Deserialize( datadic );
			return msg;
		}
    }
}
