using System.Collections.Generic;

namespace Saga
{
    /// <summary>
    /// Base class of session that provide connection with server.
    /// </summary>
    public abstract class SessionBase : ISession
    {
        /// <summary>
        /// Event handler for server messages.
        /// </summary>
        /// <param name="_msg">Recived message.</param>
        public delegate void EventHandler(IMessage _msg);

        /// <summary>
        /// Session state after a successful link.
        /// </summary>
        protected const int SESSION_STATE_STATE_OK = 2;

        /// <summary>
        /// Session state after disconnection.
        /// </summary>
        protected const int SESSION_STATE_NONE = 3;

        /// <summary>
        /// Socket for connect with server.
        /// </summary>
        protected SocketClient socket = null;

        /// <summary>
        /// Account identifier string.
        /// </summary>
        protected string accountId = string.Empty;

        /// <summary>
        /// Link session flag. (true:connected, false:disconnected)
        /// </summary>
        protected bool isLinkSession = false;

        /// <summary>
        /// Session state.
        /// </summary>
        protected int state;

        /// <summary>
        /// Event handler called when recived messages from server.
        /// </summary>
        protected EventHandler handler = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionBase"/> class.
        /// </summary>
        public SessionBase()
        {
        }

        /// <summary>
        /// Connect with server.
        /// </summary>
        /// <remarks>Once disconnected the server before connecting.</remarks>
        /// <param name="_url">URL of server.</param>
        public virtual void Connect(string _url)
        {
            // Any previous socket is closed first, so state is reset to SESSION_STATE_NONE before
            // each attempt, even one that fails below.
            Disconnect();

            // The stored account id is reloaded on every connect; an empty string is the default
            // when none has been saved.
            accountId = EncryptedPlayerPrefs.GetString("enc_account_id", string.Empty);

            // Reachability is checked before the URL, so an offline device gets the offline path
            // even when the URL is empty.
            if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
            {
                // With a handler registered, the offline case is reported as a synthetic packet
                // 90002 and no dialog is shown, leaving the registered handler to decide what to
                // do.
                if (this.handler != null)
                {
                    // The packet type 90002 is also repeated in the payload's "packet_type" field,
                    // so handlers that read either one see the same value.
                    PacketMessage message = PacketMessage.Create(90002, new Dictionary<string, object>() { { "packet_type", 90002 }, { "server_type", 1 } }, 30);
                    this.handler(message);
                    return;
                }
                else
                {
                    // With no handler registered, the only feedback is the error dialog, which
                    // returns the player to the start scene.
                    NetworkConnectionErrorMessage();
                    return;
                }
            }
            if (string.IsNullOrEmpty(_url))
            {
                NetworkConnectionErrorMessage();
                return;
            }

            // The socket is only created here; Connect on SocketClient is not called, so callers
            // still have to open it.
            socket = new SocketClient(_url);

            if (socket == null)
            {
                NetworkConnectionErrorMessage();
                return;
            }
        }

        /// <summary>
        /// Disonnect with server.
        /// </summary>
        public virtual void Disconnect()
        {
            // Close also drops any pooled outbound messages and stops the send loop of the old
            // client.
            if (socket != null)
            {
                socket.Close();
            }
            socket = null;
            isLinkSession = false;
            // SESSION_STATE_NONE (3) is set even when there was no socket, so SessionState reads 3
            // after any disconnect.
            state = SESSION_STATE_NONE;
        }

        /// <summary>
        /// Send message to server.
        /// </summary>
        /// <param name="_msg">Message.</param>
        public virtual void Send(IMessage _msg)
        {
            // Messages sent while there is no socket are dropped and nothing is reported.
            if (socket == null)
            {
                return;
            }
            socket.Send(_msg);
        }

        /// <summary>
        /// Determines whether this socket client is connected.
        /// </summary>
        /// <returns><c>true</c> if this instance is connected; otherwise, <c>false</c>.</returns>
        public virtual bool IsConnected()
        {
            // Both conditions must hold: the WebSocket is open and the server has accepted the
            // link packet (type 5).
            return ((socket != null) ? socket.IsConnected && isLinkSession : false);
        }

        /// <summary>
        /// Backgrounds the pause.
        /// </summary>
        /// <param name="_isPause">If set to <c>true</c> is pause.</param>
        public virtual void BackgroundPause(bool _isPause)
        {
            // This needs a socket, so it must only be called after Connect has created one.
            socket.IsBackgroundPaused = _isPause;
        }

        /// <summary>
        /// Registers the event handler.
        /// </summary>
        /// <param name="_handler">Handler.</param>
        public void RegisterEventHandler(EventHandler _handler)
        {
            // Handlers are combined as a multicast delegate; registering the same handler twice
            // means it is called twice.
            handler += _handler;
        }

        /// <summary>
        /// Unregisters the event handler.
        /// </summary>
        /// <param name="_handler">Handler.</param>
        public void UnregisterEventHandler(EventHandler _handler)
        {
            handler -= _handler;
        }

        /// <summary>
        /// Try session connect.
        /// </summary>
        /// <param name="_msg">Response message of LinkSessionRequest.</param>
        public void LinkSession(IMessage _msg)
        {
            // First time set session
            if (_msg.PacketType == 5)
            {
                // Only an OK reply to packet type 5 marks the session linked; any other packet
                // type leaves the state unchanged.
                if (_msg.IsStateOK)
                {
                    isLinkSession = true;
                    state = SESSION_STATE_STATE_OK;
                }
                else
                {
                    // A rejected link is reported through a global flag and not through the
                    // session state, which keeps its previous value.
                    Network.Instance.IsLinkSessionFail = true;
                }
            }
        }

        private void NetworkConnectionErrorMessage()
        {
            // Pressing OK on this dialog always returns to the start scene.
            MessageBox.Show(I18n.Instance.t("error_disconnection_back_title", "error"), delegate(object _sender, MessageBoxConst.MsgBoxResult _result)
            {
                SceneManager.Instance.LoadScene(SceneManager.SceneId.START, null);

            }, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
        }

        /// <summary>
        /// Gets the state of the session.
        /// </summary>
        /// <value>The state of the session.</value>
        public int SessionState
        {
            get { return state; }
        }
    }
}
