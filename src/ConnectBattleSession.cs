using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Saga
{
    public class ConnectBattleSession : SessionBase
    {
		/// <summary>
		/// The battle URL exists only once both address and port are set; until then Url is null.
		/// </summary>
		public string serverAddr = null;
		public int serverPort = 0;
		
		private Dictionary<int, IMessage> messageCache = new Dictionary<int, IMessage>();

        public string Url
        {
            get
            {
                if (!ValidUrl())
                {
                    return null;
                }
                // Detailed information can be obtained from packet information
                return string.Format("ws://{0}:{1}", serverAddr, serverPort);
            }
        }

        public bool ValidUrl()
        {
            return !string.IsNullOrEmpty(serverAddr) && serverPort != 0;
        }

		public void ResetUrl()
		{
			serverAddr = null;
			serverPort = 0;
		}

        /// <summary>
        /// Connection processing
        /// </summary>
        public void Connect()
        {
            // When the address is not set, Url is null and is passed to base.Connect as is.
            Connect(Url);
        }

		public override void Connect(string _url)
        {
            // processing in the parent class
			base.Connect(_url);
            if (socket == null)
            {
                return;
            }

            // Delegate registration
            // Process when connecting
            socket.Opened += (object sender, EventArgs args) =>
            {
                // Aligning states with the back end
                state = (int)BattleServerState.CONNECTED;

                #region launch process

                Dictionary<string, object> param = new Dictionary<string, object>()
                {
                    { "account_id", accountId },
                };

                // Same opening packet 5 with account_id as the game session; it is sent straight
                // to the socket and is not cached.
                PacketMessage msg = PacketMessage.Create(5, param);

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
                LinkSession(args.Message);

                // Call the packet receiving process if a handler is registered
                if(handler != null)
                {
                    handler(args.Message);
                }
            };

            socket.Closed += (object sender, SocketErrorEventArgs args) =>
            {
                // Processing when disconnecting
				Disconnect();

                // The battle session sets a GameServerState value here, unlike the auth session,
                // which uses its own state enum.
                state = (int)GameServerState.DISCONNECTED;

                // Register if there is reception handler
                if (handler != null)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>()
                    {
                        { "packet_type", 90002 },
                        { "server_type", 2 },	// Server Tx received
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
                    Dictionary<string, object> param = new Dictionary<string, object>()
                    {
                        { "packet_type", 1 },
                        { "error_code", (int)ErrorCode.WS4NET},	// Server
                        { "message", args.Message},
                        { "exception", args.Exception},
                    };
                    PacketMessage msg = PacketMessage.Create(1, param);
                    handler(msg);
                }
            };

            // Connection
            socket.Connect();
        }
	
        public override void Disconnect()
        {
            if (messageCache != null)
            {
                // Clear message cache
                messageCache.Clear();
            }
				
            base.Disconnect();
        }

        public override void Send(IMessage _msg)
        {
            // Sends while disconnected are silently dropped, with no cache entry and no error.
            if (!IsConnected())
            {
                return;
            }

            // Do not cache resend and resend request packets of recovery purpose
            if (_msg.PacketType == 5011
                || _msg.PacketType == 5012
                || _msg.PacketType == 5015
                || _msg.PacketType == 5038)
            {
                // Do not cache should be recovered
            }
            else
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
            // Unlike the other sessions this checks Count, so an empty cache returns early.
            if (messageCache.Count == 0)
            {
                // No need to do this if there are no messages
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

            // Same timeout scheme as AuthSession: expired requests are turned into TIMEOUT
            // responses and removed after the loop.
            foreach (var pair in messageCache)
            {
                Message message = pair.Value as Message;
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
