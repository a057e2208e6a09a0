namespace Toad.XMPP
{
    /// <summary>
    /// Receives the events of an XMPPWrapper's connection.
    /// </summary>
    public interface XMPPListener
    {
        void OnConnect();

        void OnClose();

        void OnError();

        void OnAuthError();

        void OnReceive(XMPPMessage _message);
    }
}
