using UnityEngine;
using Saga.Tutorials;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Saga
{
    public class GameSession : SessionBase
    {
		private Dictionary<int, IMessage> messageCache = new Dictionary<int, IMessage>();

        public string Url { get; set; }
        public string RedirectUrl { get; set; }
        public bool IsMaintenanceReservation { get; set; }

		public GameSession()
		{
	        // Default URL has no host; a real address must be assigned to Url before Connect.
	        Url = "ws://:9004";
            RedirectUrl = String.Empty;
            IsMaintenanceReservation = false;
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
            if (socket == null)
            {
                return;
            }
			
            // Delegate registration
            // Process when connecting
            socket.Opened += (object sender, EventArgs args) =>
            {
                // Aligning states with the back end
                state = (int)GameServerState.CONNECTED;

                #region launch process

                Dictionary<string, object> param = new Dictionary<string, object>()
                {
                    { "account_id", accountId },
                };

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
                bool isMessageClear = true;
                // Keep the message cache when the session failed without a link failure or maintenance
                if (Network.Instance.IsSessionFail && !Network.Instance.IsLinkSessionFail && !Network.Instance.IsServerMaintenance)
                {
                    isMessageClear = false;
                }

                Disconnection(isMessageClear);

                state = (int)GameServerState.DISCONNECTED;
                // Processing according to disconnection factors
				if (args.ErrorCode > 0)
                {
                    // A close with a positive error code is recorded as LOSTED instead of
                    // DISCONNECTED.
                    state = (int)GameServerState.LOSTED;
                }

                // Register if there is reception handler
                if (handler != null)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>()
                    {
                        { "packet_type", 90002 },
                        { "server_type", 1 },	// Server Tx received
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
                        { "error_code", (int)ErrorCode.WS4NET },	// Server
                        { "message", args.Message },
                        { "exception", args.Exception },
                    };
                    PacketMessage msg = PacketMessage.Create(1, param);
                    handler(msg);
                }
            };

            // Connection
            socket.Connect();
        }

        // Processing when disconnecting (parent processing)
        // This processing when you disconnect from the outside
        public override void Disconnect()
        {
            // External Disconnect always clears the cache, whereas Disconnection can keep it.
            if (messageCache != null)
            {
                // Clear message cache
                messageCache.Clear();
            }
				
            RedirectUrl = String.Empty;
            IsMaintenanceReservation = false;
				
            base.Disconnect();
        }

        // Processing when disconnecting (internal)
        public void Disconnection(bool _isMessageClear = true)
        {
            if (messageCache != null && _isMessageClear)
            {
                // Clear message cache
                messageCache.Clear();
            }

            RedirectUrl = String.Empty;
            IsMaintenanceReservation = false;

            base.Disconnect();
        }

        public override void Send(IMessage _msg)
        {
            // Sending while disconnected sends the player to the home scene, and the message is
            // not sent.
            if (!IsConnected())
            {
                // Return to home when not connected
                SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
                return;
            }

            // Save individual sent messages
            if (messageCache != null)
            {
                // Cache only dispatch packet requests and packets above 200
                if (_msg.PacketType == 4
                    || _msg.PacketType > 200)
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
            }

            // Tutorial parameters are added after caching, and the cache holds this same message
            // object.
            if (Tutorial.isAvailable)
            {
                // Add Tutorial specific parameters to packets
                Tutorial.AppendTutorialParameter(_msg);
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
                    // A timed-out dispatch packet is treated as a connection error
                    if (message.PacketType == 4)
                    {
                        PacketMessage msg = PacketMessage.Create(90002, new Dictionary<string, object>()
                            { 
                                { "packet_type", 90002 },
                                { "server_type", 1 }, 
                            });
                        if (handler != null)
                        {
                            handler(msg);
                        }
                            
                        ClearCachedMessage(message.PacketType);
                        // This returns from inside the foreach, so other expired entries wait for
                        // the next check and the deleteList gathered so far is not cleared this
                        // call; this also keeps the Remove above from breaking the loop.
                        return;
                    }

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
