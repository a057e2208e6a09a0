/*
 * Wraps a WebSocketSharp connection with a background sender thread and a pipeline that sends
 * requests one at a time. Outgoing packets go through Send: types in
 * PacketConst.IGNORE_DEPLICATE_CHECK_TYPES are queued for the wire at once, while the others wait
 * in messagePool until OnMessageEvent sees the reply that matches the in-flight sequence ID and
 * releases the next one. The thread started in the constructor drains messageSendQueue only while
 * the socket is open, and it stops once Close sets that queue to null. Incoming frames are parsed
 * by Saga.Message.Factory, answered automatically for heartbeat and key packet types, and then
 * raised through the Message event.
 */
using System;
using System.Text;
using System.Threading;
using System.Collections.Generic;

using WebSocketSharp;

namespace Saga
{
    public class SocketClient : IDisposable
    {
        /// <summary>
        /// The lock is static, so Connect calls on every SocketClient instance are serialized
        /// against one another, not just within one instance.
        /// </summary>
        private static readonly object lockobj = new object();

        private int retryConnectionCount = 0;
        private int retryConnectionAttempts = 0;

        protected Uri uri;
        protected WebSocket wsClient;

        /// <summary>
        /// There are two locks: one guards the byte queue that the sender thread shares, and the
        /// other guards messagePool together with currentSequenceID.
        /// </summary>
        private object messageSendQueueLockObj = new object();
        private object messagePoolLockObj = new object();

        private bool isBackgroundPause = false;

        public string lastErrorMessage = string.Empty;
        /// <summary>
        /// Connect resets this event and OnOpen sets it; while the socket isn't open, the sender
        /// thread waits on it for up to 2000 ms at a time.
        /// </summary>
        public ManualResetEvent ConnectionOpenEvent = new ManualResetEvent(false);

        /// <summary>
        /// Holds the bytes for the sender thread; Close sets it to null, which ends that thread's
        /// loop and makes SendImmediate drop every later packet.
        /// </summary>
        private Queue<byte[]> messageSendQueue;
        private Queue<IMessage> messagePool;

        /// <summary>
        /// Holds the sequence ID of the pooled request awaiting its reply; 0 means nothing is in
        /// flight, so the next pooled send goes straight out.
        /// </summary>
        private long currentSequenceID = 0;

        public SocketClient(string _url)
        {
            uri = new Uri(_url);
            messageSendQueue = new Queue<byte[]>();
            messagePool = new Queue<IMessage>();

            // The sender thread starts before any connection exists, and packets enqueued now stay
            // in the queue until the socket opens.
            dequeueMessageTask = new Thread(DequeueOutboundMessage);
            dequeueMessageTask.Start();
        }

        public event EventHandler Opened;
        public event EventHandler<SocketMessageEventArgs> Message;
        public event EventHandler<SocketErrorEventArgs> Closed;
        public event EventHandler<SocketErrorEventArgs> Error;

        /// <summary>
        /// This event is triggered every time the SocketClient fails to connect and retries to connect.
        /// </summary>
        public event EventHandler SocketConnectionRetryAttempt;

        public event EventHandler HeardbeatTimerEvent;

        public WebSocketState ReadyState
        {
            // Reports Closed when no client exists, for example before Connect or after
            // CloseWebSocketClient.
            get { return wsClient != null ? wsClient.ReadyState : WebSocketState.Closed; }
        }

        public bool IsConnected
        {
            get { return ReadyState == WebSocketState.Open; }
        }

        /// <summary>
        /// Retry connection attempts to server on closed or error
        /// </summary>
        public int RetryConnectionAttempts
        {
            get { return retryConnectionAttempts; }
            set { retryConnectionAttempts = value; }
        }

        public bool IsBackgroundPaused
        {
            get { return isBackgroundPause; }
            set { isBackgroundPause = value; }
        }

        public void Connect()
        {
            lock (lockobj)
            {
                // Returning early while a connection is in progress or open keeps repeated calls
                // from opening a second socket.
                if (ReadyState == WebSocketState.Connecting || ReadyState == WebSocketState.Open)
                {
                    return;
                }

                try
                {
                    // Clearing the event makes the sender thread block until the new socket's
                    // OnOpen fires.
                    ConnectionOpenEvent.Reset();

                    string scheme = uri.Scheme == Uri.UriSchemeHttps ? "wss" : "ws";
                    wsClient = new WebSocket(string.Format("{0}://{1}:{2}", scheme, uri.Host, uri.Port));

                    wsClient.OnOpen += WebSocketClientOpenEvent;
                    wsClient.OnMessage += WebSocketClientMessageReceived;
                    wsClient.OnError += WebSocketClientError;
                    wsClient.OnClose += WebSocketClientClosed;

                    // This call doesn't wait: success arrives through OnOpen and failure through
                    // OnError or OnClose.
                    wsClient.ConnectAsync();
                }
                catch (Exception ex)
                {
                    // Exceptions raised while building or starting the client reach callers
                    // through the Error event instead of being thrown.
                    OnErrorEvent(this, new SocketErrorEventArgs("Threw an exception", ex));
                }
            }
        }

        protected void ReConnect()
        {
            // The attempt is counted and subscribers are notified before the client is replaced.
            retryConnectionCount++;
            OnConnectionRetryAttempt(this, EventArgs.Empty);

            CloseWebSocketClient();
            Connect();
        }

        public void CloseWebSocketClient()
        {
            if (this.wsClient != null)
            {
                // The handlers are detached first, so the close started below doesn't call back
                // into WebSocketClientClosed, run Close or raise Closed for this socket.
                wsClient.OnClose -= WebSocketClientClosed;
                wsClient.OnMessage -= WebSocketClientMessageReceived;
                wsClient.OnError -= WebSocketClientError;
                wsClient.OnOpen -= WebSocketClientOpenEvent;
                

                if (wsClient.ReadyState == WebSocketState.Connecting || wsClient.ReadyState == WebSocketState.Open)
                {
                    try
                    {
                        // Exceptions from closing are discarded, and the reference is dropped
                        // either way.
                        wsClient.CloseAsync();
                    }
                    catch
                    {
                    }
                }
                wsClient = null;
            }
        }

        protected void CloseDequeueOutbound()
        {
            // Nothing in this class recreates the queue after this, so the sender thread ends and
            // SendImmediate ignores later packets.
            messageSendQueue = null;     
            currentSequenceID = 0;
            // Pooled requests are discarded and currentSequenceID returns to 0, so nothing is left
            // waiting on a reply.
            messagePool.Clear();
        }

        private Thread dequeueMessageTask = null;

        /// <summary>
        /// Close websocket connection
        /// </summary>
        /// <returns>pooled message count to resend login next time</returns>
        public int Close()
        {
            retryConnectionCount = 0;
            // The count is taken before CloseDequeueOutbound clears the pool, so it is the number
            // of pooled requests that were never sent.
            int resendMessageCount = this.messagePool.Count;

            CloseDequeueOutbound();
            CloseWebSocketClient();

            return resendMessageCount;
        }

        public void Send(IMessage _msg)
        {
            // Listed packet types skip sequencing and go straight to the send queue; every other
            // type waits its turn in the pool.
            if (PacketConst.IGNORE_DEPLICATE_CHECK_TYPES.Contains(_msg.PacketType))
            {
                SendImmediate(_msg);
            }
            else
            {
                AddMessagePool(_msg);
            }
        }

        private void AddMessagePool(IMessage _msg)
        {
            lock (this.messagePoolLockObj)
            {
                // For example, with nothing in flight a request with SequenceID 5 goes out at once
                // and becomes current. A following request with SequenceID 6 is pooled with
                // SendState 1 until the reply carrying 5 arrives.
                if (currentSequenceID == 0)
                {
                    SendMessagePool(_msg);
                }
                else
                {
                    _msg.SendState = 1;
                    this.messagePool.Enqueue(_msg);
                }
            }
        }

        private void SendMessagePool(IMessage _msg)
        {
            // The monitor is re-entered when this is called from AddMessagePool or
            // SendNextPoolMessage, which C# locks allow. A message is queued only if nothing is
            // current or it is the current one itself; otherwise nothing is sent.
            lock (this.messagePoolLockObj)
            {
                if (currentSequenceID == 0)
                {
                    currentSequenceID = _msg.SequenceID;
                    SendImmediate(_msg);
                }
                else if (currentSequenceID == _msg.SequenceID)
                {
                    SendImmediate(_msg);
                }
            }
        }

        private void SendImmediate(IMessage _msg)
        {
            lock (this.messageSendQueueLockObj)
            {
                if (messageSendQueue != null)
                {
                    // SendState 2 is set only when the packet actually reaches the queue, so after
                    // Close a message keeps its earlier state.
                    _msg.SendState = 2;
                    this.messageSendQueue.Enqueue(_msg.Packet);
                }
            }
        }

        void WebSocketClientOpenEvent(object sender, EventArgs args)
        {
            // Setting the event wakes the sender thread waiting in DequeueOutboundMessage, and any
            // exception from an Opened subscriber is discarded.
            ConnectionOpenEvent.Set();

            if (Opened != null)
            {
                try
                {
                    Opened(this, EventArgs.Empty);
                }
                catch (Exception)
                {
				}
            }
        }

        void WebSocketClientMessageReceived(object sender, MessageEventArgs args)
        {
            byte[] data = args.RawData;

            IMessage message = Saga.Message.Factory(data);
            OnMessageEvent(message);
        }

        void WebSocketClientClosed(object sender, CloseEventArgs args)
        {
            // Close empties the pool and returns the number of dropped requests, and that number
            // is passed to Closed as the error code.
            int resendMessageCount = Close();
            Closed(this, new SocketErrorEventArgs("SocketClient Closed", resendMessageCount));
        }

        void WebSocketClientError(object sender, ErrorEventArgs args)
        {
            OnErrorEvent(sender, new SocketErrorEventArgs(String.Format("SocketClient error : {0}, {1}", args.Message, this.uri)));
        }

        protected void OnMessageEvent(IMessage _msg)
        {
            //       平常時に定期的なpacket_type:3が送信されているので、バックグラウンド移管時
            //       定期的に返却しないようにしています。
            if (_msg.PacketType == 3 && !IsBackgroundPaused)
            {
                // The heartbeat reply skips the pool so it never waits behind a pending request;
                // while IsBackgroundPaused is true, incoming type 3 packets go unanswered.
                PacketMessage reply = PacketMessage.Create(3, null, 0);
                UnityEngine.Debug.Log("Reply HeartBeat " + reply.SequenceID);
                SendImmediate(reply);

			}
            //周期包
            if (_msg.PacketType==10000002)
            {
                UnityEngine.Debug.Log("----------------------------------------GSafe心跳包");
                byte[] key = null;
                byte[] data = null;
                string key1 = null;
                string data1 = null;
                if (_msg.MessageData.ContainsKey("key"))
                {

                    // The server key arrives as Base64 text and is decoded before it is handed to
                    // the native library.
                    key1 = _msg.MessageData["key"].ToString();

                    key = GetBytes(key1);
                    
                    UnityEngine.Debug.Log("----------------------------------------服务器传回GSafeKey");
                }
                UnityEngine.Debug.Log("----------------------------------------准备调用apsProcessAuth处理心跳包数据，传入的参数长度" + key.Length);
                // The native result goes back Base64-encoded under client_key with the same packet
                // type, and a null result sends no reply.
                data = MGPKCSharp.MGPKCSharp.apsProcessAuth(key);
                UnityEngine.Debug.Log("----------------------------------------完成apsProcessAuth心跳包数据的处理");

                if (data!=null)
                {
                    UnityEngine.Debug.Log("----------------------------------------正确：通过apsProcessAuth获取的心跳数据不为null");
                    data1 = GetString(data);
                    PacketMessage reply = PacketMessage.Create(10000002, new Dictionary<string, object>() { { "client_key", data1 } }, 0);
                    UnityEngine.Debug.Log("----------------------------------------向服务器回应GSafe心跳包：" + reply.SequenceID);
                    SendImmediate(reply);
                }
                else
                {
                    UnityEngine.Debug.Log("----------------------------------------错误：通过apsProcessAuth获取的心跳数据为null");
                }
            }

            //秘钥
            if (_msg.PacketType == 10000001)
            {
                UnityEngine.Debug.Log("----------------------------------------GSafe秘钥Key");
                byte[] key = null;
                byte[] data = null;
                string key1 = null;
                string data1 = null;
  
                
                if (_msg.MessageData.ContainsKey("key"))
                {
                    // The decoded key is passed with its length to apsSetServerKey, and
                    // apsGetClientKey is asked for reply bytes only when that call returns true. A
                    // packet with no key gets no reply.
                    key1 = _msg.MessageData["key"].ToString();

                    key = GetBytes(key1);
                    UnityEngine.Debug.Log("----------------------------------------服务器传回GSafeKey，之后准备进行apsSetServerKey处理:" + "转成byte数组长度" + key.Length);
                    bool isKEYSET = MGPKCSharp.MGPKCSharp.apsSetServerKey(key, key.Length);
                    if (isKEYSET)
                    {
                        UnityEngine.Debug.Log("----------------------------------------正确：这里apsSetServerKey处理之后的布尔值为true，准备进行apsGetClientKey");
                        data = MGPKCSharp.MGPKCSharp.apsGetClientKey();
                        if (data!=null)
                        {
                            UnityEngine.Debug.Log("----------------------------------------正确：这里apsGetClientKey获取的byte数组有值" + data.Length);
                            data1 = GetString(data);

                            PacketMessage reply = PacketMessage.Create(10000001, new Dictionary<string, object>() { { "client_key", data1 } }, 0);
                            UnityEngine.Debug.Log("----------------------------------------向服务器回应GSafe客户端秘钥 " + reply.SequenceID);
                            SendImmediate(reply);
                        }
                        else
                        {
                            UnityEngine.Debug.Log("----------------------------------------错误：这里apsGetClientKey获取的byte数组为null");
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.Log("----------------------------------------错误：这里apsSetServerKey处理之后的布尔值为false");
                    }

                    
                }
               
            }
            // Only replies to sequenced types advance the pool, and this message's SequenceID is
            // matched against the request in flight.
            if (!PacketConst.IGNORE_DEPLICATE_CHECK_TYPES.Contains(_msg.PacketType))
            {
                SendNextPoolMessage(_msg);
            }

            // Subscribers see every message, including heartbeat and key packets that were already
            // answered above.
            if (Message != null)
            {
                Message(this, new SocketMessageEventArgs(_msg));
            }
        }

        /// <summary>
        /// Base64字符串转换byte[]
        /// </summary>
        public static byte[] GetBytes(string str)
        {
            return Convert.FromBase64String(str);
        }

        /// <summary>
        /// byte[]转换Base64字符串
        /// </summary>
        public static string GetString(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// FromBase64String runs outside the try, so malformed Base64 throws to the caller; only a
        /// failure in encodeType's decoding falls back to returning the input unchanged.
        /// </summary>
        public static string Base64Decode(Encoding encodeType, string result)
        {
            string decode = string.Empty;
            byte[] bytes = Convert.FromBase64String(result);
            try
            {
                decode = encodeType.GetString(bytes);
            }
            catch
            {
                decode = result;
            }
            return decode;
        }

        /// <summary>
        /// Called with a reply or an aborted request, it proceeds only when that SequenceID equals
        /// currentSequenceID, so stray or duplicate replies change nothing. A null argument matches
        /// only when nothing is in flight.
        /// </summary>
        private void SendNextPoolMessage(IMessage prevMessage)
        {
            long prevMessgaeId = 0;

            if (prevMessage != null)
            {
                prevMessgaeId = prevMessage.SequenceID;
            }
            lock (this.messagePoolLockObj)
            {
                if (this.currentSequenceID == prevMessgaeId)
                {
                    IMessage nextMessage = null;
                    if (this.messagePool.Count > 0)
                    {
                        nextMessage = this.messagePool.Dequeue();
                        // The dequeued message becomes current before it is sent, so the equality
                        // check in SendMessagePool lets it through.
                        currentSequenceID = nextMessage.SequenceID;
                    }
                    else
                    {
                        currentSequenceID = 0;
                    }
                    if (nextMessage != null)
                    {
                        // A pooled message whose state is no longer 1 is skipped, because
                        // recursing with it as the previous message moves on to the next one. For
                        // example, with pool [B(6, state 101), C(7, state 1)], the reply to 5
                        // makes B current, the recursion dequeues C, current becomes 7 and C is
                        // sent.
                        if (nextMessage.SendState == 1)
                        {
                            SendMessagePool(nextMessage);
                        }
                        else
                        {
                            SendNextPoolMessage(nextMessage);
                        }
                    }
                }
            }
        }

        public void OnMessageSendAbort(IMessage _msg)
        {
            UnityEngine.Debug.Log("SocketClient.OnMessageSendAbort");
            // The message is marked 101 and the pool moves on as if its reply had arrived. If it
            // isn't the current message, only its state changes, and it is skipped later when
            // dequeued.
            _msg.SendState = 101;
            SendNextPoolMessage(_msg);
        }

        protected void OnErrorEvent(object _sender, SocketErrorEventArgs _args)
        {
			// The last error text is kept in lastErrorMessage, and exceptions from Error
			// subscribers are discarded.
			this.lastErrorMessage = _args.Message;

            if (Error != null)
            {
                try
                {
                    Error(this, _args);
                }
                catch
                {
                }

            }
        }

        protected void OnSocketConnectionClosed(object _sender, SocketErrorEventArgs _args)
        {
            if (Closed != null)
            {
                try
                {
                    Closed(_sender, _args);
                }
                catch
                {
                }
            }
        }

        protected void OnConnectionRetryAttempt(object _sender, EventArgs _args)
        {
            if (SocketConnectionRetryAttempt != null)
            {
                try
                {
                    SocketConnectionRetryAttempt(_sender, _args);
                }
                catch (Exception)
                {
				}
            }
        }

        protected void DequeueOutboundMessage()
        {
            // Runs on the thread started in the constructor until messageSendQueue becomes null;
            // while the socket isn't open, it waits up to 2000 ms for ConnectionOpenEvent.
            while (messageSendQueue != null)
            {
                if (ReadyState == WebSocketState.Open)
                {
                    try
                    {                        
                        byte[] buffer = null;
                        lock (this.messageSendQueueLockObj)
                        {
                            // Dequeue on an empty queue throws InvalidOperationException, which
                            // the catch below absorbs, so the loop simply polls again after the 10
                            // ms sleep.
                            buffer = messageSendQueue.Dequeue();
                        }

                        if (buffer != null)
                        {
                            wsClient.Send(buffer);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    ConnectionOpenEvent.WaitOne(2000);
                }
                Thread.Sleep(10);
            }
        }

        private void EndAsyncEvent(IAsyncResult _result)
        {
            // The handler is expected as the async state of a BeginInvoke call, and exceptions
            // from EndInvoke are discarded.
            EventHandler handler = (EventHandler)_result.AsyncState;

            try
            {
                handler.EndInvoke(_result);
            }
            catch
            {
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool _disposing)
        {
            // Close stops the sender thread and drops the socket before the wait handle is
            // released, and a false argument does nothing.
            if (_disposing)
            {
                Close();
                ConnectionOpenEvent.Close();
            }
        }
    }
}
