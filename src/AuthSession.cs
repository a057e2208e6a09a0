using UnityEngine;
using System;
using System.Collections.Generic;

namespace Saga
{
    public class AuthSession : SessionBase
    {
        /// <summary>
        /// Last sent message per packet type; a newer send of the same type replaces the older one
        /// and restarts its timeout tracking.
        /// </summary>
        private Dictionary<int, IMessage> messageCache = new Dictionary<int, IMessage>();
        public string Url { get; set; }

        public AuthSession()
        {
            Url = SystemConst.AUTH_URL;
        }

        /// <summary>
        /// Connection processing
        /// </summary>
        public void Connect()
        {
            Connect(Url);
        }

		public override void Connect(string _url)
        {
            // processing in the parent class
			base.Connect(_url);
            // The base class may leave socket null, for example on a bad URL; then no events are
            // wired.
            if (socket == null)
            {
                return;
            }

            // Delegate registration
            // Process when connecting
            socket.Opened += (object sender, EventArgs args) =>
            {
                // Aligning states with the back end
                state = (int)AuthServerState.CONNECTED;

				#region launch process

				Dictionary<string, object> param = new Dictionary<string, object>()
				{
					{ "platform_id", 2 },
					{ "version", 200 },
					{ "debug_use_admin_assets", Authentication.IsDeveloperMode },
				};

                // First packet sent on open, before anything the caller sends; it goes straight to
                // the socket, so it is not cached and has no timeout.
                PacketMessage msg = PacketMessage.Create(105, param);

                // Auth imitation points (submit the first packet yourself)
                socket.Send(msg);

				#endregion
            };

            // processing when receiving
            socket.Message += (object sender, SocketMessageEventArgs args) =>
            {
                // Delegate processing is left to another thread
                // Do not use UI API in delegate, you may angry at threads

                // Aligning states with the back end
                state = (int)AuthServerState.RECEIVE_MESSAGE;

                // Call the packet receiving process if a handler is registered
                if(handler != null)
                {
                    // Runs on the socket thread; Network's handler only posts the message to the
                    // main thread.
                    handler(args.Message);
                }
            };

            // Disconnect runs first and the DISCONNECTED state is set afterward, so whatever the
            // base Disconnect does to state is overwritten.
            socket.Closed += (object sender, SocketErrorEventArgs args) =>
            {
                // Processing when disconnecting
				Disconnect();

				state = (int)AuthServerState.DISCONNECTED;

                // Register if there is reception handler
                if (handler != null)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>()
                    {
                        { "packet_type", 90002 },
                        { "server_type", 3 },	// Server Tx received
                    };
                    PacketMessage msg = PacketMessage.Create(90002, param);
                    handler(msg);
                }
            };

            socket.Error += (object sender, SocketErrorEventArgs args) =>
            {
                // Processing when an error occurs

                // Register if there is reception handler
                if (handler != null)
                {
                    // Socket errors are turned into a packet-type-1 message so they flow through
                    // the same queue as server replies.
                    Dictionary<string, object> param = new Dictionary<string, object>()
                    {
                        { "packet_type", 1 },
                        { "error_code", (int)ErrorCode.WS4NET },	// Server
                        { "message", args.Message} ,
                        { "exception", args.Exception },
                    };
                    PacketMessage msg = PacketMessage.Create(1, param);
                    handler(msg);
                }
            };

            // Connection
            socket.Connect();
        }
		
        public override bool IsConnected()
        {
            if (socket != null)
            {
                return socket.IsConnected;
            }
            return false;
        }
		
        public override void Disconnect()
        {
            // Pending requests are dropped on disconnect, so they never produce timeout messages.
            if (messageCache != null)
            {
                // Clear message cache
                messageCache.Clear();
            }
				
            base.Disconnect();
        }

        public override void Send(IMessage _msg)
        {
            // Save individual sent messages
            if (messageCache != null)
            {
                if (messageCache.ContainsKey(_msg.PacketType))
                {
                    messageCache[_msg.PacketType] = _msg;
                }
                else
                {
                    messageCache.Add(_msg.PacketType, _msg);
                }
            }
            base.Send(_msg);
        }

        public void ClearCachedMessage(int _packetId)
        {
            if (messageCache == null)
            {
                // No need to do this if there is not a message cache
                return;
            }

            if (messageCache.ContainsKey(_packetId))
            {
                messageCache.Remove(_packetId);
            }
        }

        public void CheckTimeout()
        {
            if (messageCache == null)
            {
                return;
            }

            // Create a temporary list for deletion
            List<int> deleteList = new List<int>();

            // The cache is not modified inside this loop; expired entries are collected and
            // removed afterward, because Dictionary enumeration fails if the cache changes.
            foreach (var pair in messageCache)
            {
                Message message = pair.Value as Message;
                // Entries that are not Message, or that have no positive timeout, never expire.
                if (message == null || message.TimeOutSecond <= 0)
                {
                    continue;
                }

                // Processing when overtime has passed since starting the link
                // Calculate elapsed time from current time and time outStartTime
                double elapsedSecond = (TimeUtil.UtcNow - message.TimeOutStartTime).TotalSeconds;

                //　If the elapsed time from the start to the present exceeds the timeout time in seconds
                if (elapsedSecond > message.TimeOutSecond)
                {
                    // Replace response with self-made time-out response										
                    if (message.MessageData.ContainsKey("state_code"))
                    {
                        // The cached request is rewritten in place into a failed response and
                        // handed to the handler as if the server had sent it.
                        message.MessageData["state_code"] = (int)ExceptionType.TIMEOUT;
                    }
                    else
                    {
                        message.MessageData.Add("state_code", (int)ExceptionType.TIMEOUT);
                    }

                    // Time-out
                    message.StateCode = (int)ExceptionType.TIMEOUT;
                    // Response Failure
                    message.IsStateOK = false;

                    if (message.MessageData.ContainsKey("client_error"))
                    {
                        message.MessageData["client_error"] = string.Format("Client TimeOut, SendState:{0}", message.SendState);
                    }
                    else
                    {
                        message.MessageData.Add("client_error", string.Format("Client TimeOut, SendState:{0}", message.SendState));
                    }

                    // If there is response handler registered
                    if (handler != null)
                    {
                        handler(message);
                    }

                    // Register to delete list
                    deleteList.Add(message.PacketType);

                    // Make communication outage fail
                    if (socket != null)
                    {
                        // Tells the socket to abandon the send of the message that timed out.
                        socket.OnMessageSendAbort(message);
                    }
                }
            }

            // Delete the registered message cache
            for (int i = 0; i < deleteList.Count; i++)
            {
                ClearCachedMessage(deleteList[i]);
            }
        }
    }
}
