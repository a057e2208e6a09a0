using UnityEngine;
using SLua;
using Toad;
using Saga.Tutorials;
using System;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

namespace Saga
{
    /// <summary>
    /// Singleton MonoBehaviour that owns the three sessions, marshals their callbacks onto the main
    /// thread and fans queued messages out to registered dispatch handlers.
    /// </summary>
    [CustomLuaClass]
    public class Network : ThreadHandlerBehaviour
    {
        /// <summary>
        /// Signature for a single-packet handler; the returned PacketResult decides which error
        /// popup, if any, CommonPacketConsume shows.
        /// </summary>
        public delegate PacketResult PacketHandler(IMessage message);

        /// <summary>
        /// Set either by the Instance getter or by Awake, whichever runs first; any later Network
        /// object destroys itself in Awake.
        /// </summary>
        private static Network instance = null;

        private GameSession gameSession;
        private ConnectBattleSession connectBattleSession;
        private AuthSession authSession;
        private bool isSessionFail;
        private bool isLinkSessionFail;
        private bool isServerMaintenance;
        /// <summary>
        /// Set in OnApplicationQuit after the sessions are nulled so Update stops touching them.
        /// </summary>
        private bool isQuitting = false;

        // Action, Notification message
        private volatile System.Collections.Generic.Queue<IMessage> messageQueue;
        // Action, Packet delivery
        private SessionBase.EventHandler packetDispatchHandler;

        // Action, Error message display process
        public System.Action errorNotification;

        public GameSession GameServer
        {
            get { return gameSession; }
        }

        public ConnectBattleSession ConnectBattleServer
        {
            get { return connectBattleSession; }
        }

        public AuthSession AuthServer
        {
            get { return authSession; }
        }

        // Whether there is an error in the session
        public bool IsSessionFail
        {
            get { return isSessionFail; }
            set { isSessionFail = value; }
        }

        // Whether there is an error in the link session
        public bool IsLinkSessionFail
        {
            get { return isLinkSessionFail; }
            set { isLinkSessionFail = value; }
        }

        // Whether the server is under maintenance
        public bool IsServerMaintenance
        {
            get { return isServerMaintenance; }
            set { isServerMaintenance = value; }
        }

        // __________________________________________
        // Singleton

        public static Network Instance
        {
            get
            {
                if (instance == null)
                {
                    // Lazy creation path: AddComponent runs Awake synchronously, which assigns
                    // instance and calls Initialize before this line assigns it again.
                    GameObject g = new GameObject();
                    g.name = "Network";
                    instance = g.AddComponent<Network>();
                    DontDestroyOnLoad(g);
                }
                return instance;
            }
        }

        // Initial processing
        void Awake()
        {
            // Only the first Network initializes sessions; a second copy (for example one placed
            // in a loaded scene) is destroyed so the sessions are never created twice.
            if (instance == null)
            {
                instance = this;
                Initialize();
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                // Delete this object because it already exists
                DestroyImmediate(gameObject);
            }
        }
        
        // Processing during initialization
        void Initialize()
        {
            // Sessions must exist before handlers are registered, and messageQueue must exist
            // before any session callback can post into it.
            gameSession = new GameSession();
            connectBattleSession = new ConnectBattleSession();
            authSession = new AuthSession();
            messageQueue = new System.Collections.Generic.Queue<IMessage>();

            // Session callbacks arrive on socket threads; routing them through
            // EnqueueMessageHandler defers them to the main thread.
            gameSession.RegisterEventHandler(EnqueueMessageHandler);
            connectBattleSession.RegisterEventHandler(EnqueueMessageHandler);
            authSession.RegisterEventHandler(EnqueueMessageHandler);
        }

        /// <summary>
        /// Update processing
        /// </summary>
        protected override void Update()
        {
            // The base update is expected to run the actions posted by PostHandler, so enqueued
            // messages from this frame become visible before the drain loop below.
            base.Update();

            // After quit the session fields are null, so the property accesses below would throw.
            if (isQuitting)
            {
                return;
            }
                
            // Processes the received message one by one when it is found in the received queue
            while (0 < messageQueue.Count)
            {
                // Messages are handled in arrival order; all three caches are cleared for every
                // packet type because a response may come back through any session.
                IMessage message = messageQueue.Dequeue();

                // Update of game information
                GameManager.Instance.UpdateGameModels(message);

                // Delete message cache
                GameServer.ClearCachedMessage(message.PacketType);
                // A reply counts as the answer to the cached request of the same packet type, so
                // removing it here stops CheckTimeout from later reporting it as a timeout.
                ConnectBattleServer.ClearCachedMessage(message.PacketType);
                AuthServer.ClearCachedMessage(message.PacketType);

                // Common processing by state code
                // Server connection error
                if (message.StateCode == 11)
                {
                    // State 11 only raises the flag; the message is not passed to dispatch
                    // handlers.
                    IsSessionFail = true;
                }
                // Server under maintenance
                else if (message.StateCode == 19)
                {
                    IsServerMaintenance = true;

                    // During maintenance only packet types 102..199 reach handlers, plus 5001
                    // below; everything else is dropped.
                    if (message.PacketType > 100 && message.PacketType < 200
                        && packetDispatchHandler != null)
                    {
                        // Deliver packet only if notification message receiving process exists
                        packetDispatchHandler(message);
                    }

                    // Forced dispatch of Notice Responses
                    if (message.PacketType == 5001)
                    {
                        // Packet 5001 clears the maintenance flag set a few lines above before it
                        // is delivered.
                        IsServerMaintenance = false;

                        // Deliver packet only if notification message receiving process exists
                        if (packetDispatchHandler != null)
                        {
                            packetDispatchHandler(message);
                        }
                    }
                }
                // Data disagreement
                else if (message.StateCode == 25)
                {
                    // The title shows packet and state, for example " 305-25" for packet 305 with
                    // state 25, inserted into the localized format.
                    string title = string.Format(I18n.Instance.t("error_netowork_state", "error"), string.Format(" {0}-{1}", message.PacketType, message.StateCode));
                    MessageBox.Show(title, (object _obj, MessageBoxConst.MsgBoxResult _res) =>
                        {
                            // restart
                            SceneManager.Instance.LoadScene(SceneManager.SceneId.START);
                        }
                        , MessageBoxConst.MsgBoxButton.OK);
                }
                // Other errors
                else
                {
                    // Is there a destination for notification message
                    if (packetDispatchHandler != null)
                    {
                        // Deliver packet only if notification message receiving process exists
                        packetDispatchHandler(message);
                    }
                }
            }

            // Time-out check for each link destination
            GameServer.CheckTimeout();
            // Timeouts are checked after the queue is drained, so a reply that arrived this frame
            // clears its cache entry before it can be reported as timed out.
            ConnectBattleServer.CheckTimeout();
            AuthServer.CheckTimeout();
        }

        // Application suspension start / cancel processing called by plugin
        void OnApplicationPause(bool pauseStatus)
        {
            // Each session is told about the pause only if it is currently connected.
            if (gameSession != null && gameSession.IsConnected())
            {
                // Notify game server that application hibernation has started
                gameSession.BackgroundPause(pauseStatus);
            }

            if (connectBattleSession != null && connectBattleSession.IsConnected())
            {
                // Notify connect battle server that you started the sleep of the application
                connectBattleSession.BackgroundPause(pauseStatus);
            }

            if (authSession != null && authSession.IsConnected())
            {
                // Notify auth server that application hibernation has started
                authSession.BackgroundPause(pauseStatus);
            }

            // When the application is paused
            if (pauseStatus == true)
            {
                // A pause always marks the session as failed; GameSession's close handler reads
                // this flag to decide whether to keep its cache.
                IsSessionFail = true;
            }
            // When the application is resumed
            else
            {
                // if network cannot reach
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    // Counts the sessions that were already down; 3 means none was connected, so
                    // no popup is shown.
                    int sessionCount = 0;
                    if (gameSession != null && gameSession.IsConnected())
                    {
                        // Disconnection with game server
                        gameSession.Disconnect();
                    }
                    else { sessionCount++; }
                    if (connectBattleSession != null && connectBattleSession.IsConnected())
                    {
                        // Disconnection with connect battle server
                        connectBattleSession.Disconnect();
                    }
                    else { sessionCount++; }
                    if (authSession != null && authSession.IsConnected())
                    {
                        // Disconnection with auth server
                        authSession.Disconnect();
                    }
                    else { sessionCount++; }

                    // If disconnected from at least one server, a restart process is performed.
                    if (sessionCount < 3)
                    {
                        MessageBox.Show(
                            I18n.Instance.t("error_disconnection_back_title", "error"),
                            (object _sender, MessageBoxConst.MsgBoxResult _result) =>
                            {
                                // Back to title
                                SceneManager.Instance.LoadScene(SceneManager.SceneId.START);
                            }
                        );
                    }
                }
            }
        }

        // Application ends automatically on game end
        void OnApplicationQuit()
        {
            // Each session is disconnected and dropped; isQuitting is set last so Update skips
            // from then on.
            if (gameSession != null)
            {
                gameSession.Disconnect();
            }
            gameSession = null;

            if (connectBattleSession != null)
            {
                connectBattleSession.Disconnect();
            }
            connectBattleSession = null;

            if (authSession != null)
            {
                authSession.Disconnect();
            }
            authSession = null;

            isQuitting = true;
        }

        /// <summary>
        /// Create Dispatch Process
        /// </summary>
        public SessionBase.EventHandler GetPacketHandler<T>(T _invokeClass)
        {
            // Maps packet type to every public method tagged for it; one method may carry several
            // PacketDispatch attributes and one type may have several methods.
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MethodInfo>> packets
                = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MethodInfo>>();

            // GetMethods returns public methods only, so non-public tagged methods are never
            // dispatched.
            MethodInfo[] methods = _invokeClass.GetType().GetMethods();
            foreach (var method in methods)
            {
                var attrs = Attribute.GetCustomAttributes(method, typeof(PacketDispatch));
                foreach (var attr in attrs)
                {
                    PacketDispatch dispatch = attr as PacketDispatch;
                    if (dispatch == null)
                    {
                        continue;
                    }
                    if (!packets.ContainsKey(dispatch.packet))
                    {
                        packets.Add(dispatch.packet, new System.Collections.Generic.List<MethodInfo>());
                    }
                    packets[dispatch.packet].Add(method);
                }
            }

            // The returned handler ignores packet types that have no tagged method.
            return (IMessage _msg) =>
            {
                if (!packets.ContainsKey(_msg.PacketType))
                {
                    return;
                }

                Type type = _invokeClass.GetType();
                CommonPacketLog(type, _msg);
                
                var list = packets[_msg.PacketType];
                foreach (var method in list)
                {
                    // The cast yields null when a method does not return PacketResult, and
                    // result.Value then throws.
                    var result = method.Invoke(_invokeClass, new object[] { _msg }) as PacketResult?;
                    CommonPacketConsume(_msg, result.Value);
                }
            };
        }

        // Common process at the time of receipt log
        private void CommonPacketLog(Type type, IMessage _msg)
        {
        }
        
        // Common processing at the time of reception consumption
        private void CommonPacketConsume(IMessage _msg, PacketResult result)
        {
            // SUCCESS and NO_ACITON are silent; any other result triggers errorNotification and
            // may show a popup.
            if (result != PacketResult.SUCCESS && result != PacketResult.NO_ACITON)
            {
                if (errorNotification != null)
                {
                    errorNotification();
                }

                string title = string.Format(I18n.Instance.t("error_netowork_state", "error"), string.Format(" {0}-{1}", _msg.PacketType, _msg.StateCode));

                // Error during the tutorial
                if (Tutorial.isAvailable)
                {
                    // Tutorial appropriate processing
                    Tutorial.OnNetworkError();

                    // Always return to the start
                    result = PacketResult.POPUP_FAILURE_JUMP_START;
                }

                // Results not listed here (for example NONE) get only the notification, with no
                // popup.
                switch (result)
                {
                    case PacketResult.POPUP_FAILURE:
                        MessageBox.Show(title, (string)null, null, TextAnchor.MiddleCenter);
                        break;
                    case PacketResult.POPUP_FAILURE_SCENE_RELOAD:
                        MessageBox.Show(title, (object _obj, MessageBoxConst.MsgBoxResult _res) =>
                        {
                            // Scene reload
                            SceneManager.Instance.LoadScene(SceneManager.Instance.CurrentScene);
                        }
                        , MessageBoxConst.MsgBoxButton.OK);
                        break;
                    case PacketResult.POPUP_FAILURE_JUMP_START:
                        title = I18n.Instance.t("error_connection_back_title", "error");
                        MessageBox.Show(title, (object _obj, MessageBoxConst.MsgBoxResult _res) =>
                        {
                            // restart
                            SceneManager.Instance.LoadScene(SceneManager.SceneId.START);
                        }
                        , MessageBoxConst.MsgBoxButton.OK);
                        break;
                }
            }
        }

        /// <summary>
        /// Create Dispatch Process
        /// (If the dispatch structure is not followed)
        /// </summary>
        public SessionBase.EventHandler GetPacketHandler(Type type, int packetType, PacketHandler handler)
        {
            // Single-type counterpart of the attribute-based overload; packets of other types pass
            // through untouched.
            return (IMessage msg) =>
            {
                // Log when it matches the reception destination
                if (msg.PacketType != packetType)
                {
                    return;
                }
                CommonPacketLog(type, msg);

                PacketResult result = handler(msg);

                // Consuming when it matches the reception destination
                CommonPacketConsume(msg, result);
            };
        }

        // message queue added
        private void EnqueueMessageHandler(IMessage _msg)
        {
            // Enqueueing happens inside the posted action, so messageQueue is only touched from
            // the thread that runs Update.
            PostHandler(() =>
            {
                messageQueue.Enqueue(_msg);
            });
        }

        // Parameter Initialization
        public void ParameterInitialization()
        {
            IsLinkSessionFail = false;
            IsSessionFail = false;
            IsServerMaintenance = false;

            // Drops pending messages along with the failure flags so stale responses are not
            // dispatched after a reset.
            if (messageQueue != null)
            {
                messageQueue.Clear();
            }
            else
            {
                messageQueue = new System.Collections.Generic.Queue<IMessage>();
            }
        }

        // Register dispatch packet
        public void RegisterPacketHandler(SessionBase.EventHandler _handler)
        {
            // Handlers are multicast; registering the same delegate twice makes it run twice per
            // packet.
            packetDispatchHandler += _handler;
        }

        // Dispatch packet exclusion
        public void UnregisterPacketHandler(SessionBase.EventHandler _handler)
        {
            packetDispatchHandler -= _handler;
        }

        // GameServer switching for debugging
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        public void ReplaceGameServerURI()
        {
            // Debug switch of game server
            gameSession.Url = EncryptedPlayerPrefs.GetString("debug_server_uri", "ws://203.0.113.10:9004");
        }

        // Debugging Save Game ServerURI 
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        public void SaveGameServerURI(string _gameUri)
        {
            EncryptedPlayerPrefs.SetString("debug_server_uri", _gameUri);
        }

        // Debug Save Admin ServerURI
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        public void SaveAdminServerURI(string _adminUri)
        {
            EncryptedPlayerPrefs.SetString("debug_admin_server_uri", _adminUri);
        }

    }
}
