namespace Toad.XMPP
{
    /// <summary>
    /// One chat message as XMPPWrapper hands it to its listener.
    /// </summary>
    public class XMPPMessage
    {
        public string fromId;
        public string toId;
        // Empty for a message that did not come from a room.
        public string roomId;
        public string name;
        public string toName;
        public int avatarIcon;
        public int avatarFrame;
        public int toAvatarIcon;
        public int toAvatarFrame;
        public string message;
        public string link;
        // Unix time in seconds.
        public long dateTime;
        public long lastReadTime;
    }
}
