/*
 * Builds the unread-messages query element, with its two JIDs kept as XML attributes, and the IQ
 * stanza that carries it as a child element.
 */
using System.Linq;
using Matrix.Xml;
using Matrix.Xmpp.Client;

namespace Toad.XMPP
{
    /// <summary>
    /// Asks the server for unread messages: to ToJid (a player's own) or from FromJid (a room).
    /// </summary>
    public class SagaUnread : XmppXElement
    {
        public const string NAMESPACE   = "saga:iq:unread";
        public const string TAGNAME     = "query";

        public SagaUnread()
            : base(NAMESPACE, TAGNAME)
        {
        }

        public string ToJid
        {
            // A missing attribute reads as null, and setting null removes it.
            get { return (string)Attribute("toJid"); }
            set { SetAttributeValue("toJid", value); }
        }

        public string FromJid
        {
            get { return (string)Attribute("fromJid"); }
            set { SetAttributeValue("fromJid", value); }
        }
    }

    public class SagaUnreadIq : Iq
    {
        public SagaUnread SagaUnread
        {
            get { return Elements().OfType<SagaUnread>().FirstOrDefault(); }
            set
            {
                // The current query is removed before the new one is added, so setting twice still
                // leaves one query; null only removes it.
                SagaUnread old = Elements().OfType<SagaUnread>().FirstOrDefault();
                if (old != null)
                    old.Remove();
                if (value != null)
                    Add(value);
            }
        }
    }
}
