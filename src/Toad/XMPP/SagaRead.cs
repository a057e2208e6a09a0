/*
 * Builds the read report: SagaRead is a query element in its own namespace with both addresses as
 * attributes, and SagaReadIq carries it inside an iq stanza.
 */
using System.Linq;
using Matrix.Xml;
using Matrix.Xmpp.Client;

namespace Toad.XMPP
{
    /// <summary>
    /// Tells the server that ToJid has read the messages from FromJid up to now.
    /// </summary>
    public class SagaRead : XmppXElement
    {
        public const string NAMESPACE   = "saga:iq:read";
        public const string TAGNAME     = "query";

        public SagaRead()
            : base(NAMESPACE, TAGNAME)
        {
        }

        /// <summary>
        /// Reads null while the attribute has not been set.
        /// </summary>
        public string ToJid
        {
            get { return (string)Attribute("toJid"); }
            set { SetAttributeValue("toJid", value); }
        }

        public string FromJid
        {
            get { return (string)Attribute("fromJid"); }
            set { SetAttributeValue("fromJid", value); }
        }
    }

    public class SagaReadIq : Iq
    {
        public SagaRead SagaRead
        {
            get { return Elements().OfType<SagaRead>().FirstOrDefault(); }
            // The first SagaRead child is removed before the new one is added, so the stanza holds
            // one report when set through here; assigning null only removes it.
            set
            {
                SagaRead old = Elements().OfType<SagaRead>().FirstOrDefault();
                if (old != null)
                    old.Remove();
                if (value != null)
                    Add(value);
            }
        }
    }
}
