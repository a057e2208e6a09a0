/*
 * Builds the report of what was read: SagaRead is a query element in its own namespace that holds
 * both addresses as attributes, and SagaDeleteIq's twin, SagaReadIq, carries it inside an iq
 * stanza.
 */
using System.Linq;
using Matrix.Xml;
using Matrix.Xmpp.Client;

namespace Toad.XMPP
{
    /// <summary>
    /// Tells the server that ToJid has deleted the messages from FromJid up to now.
    /// </summary>
    public class SagaDelete : XmppXElement
    {
        public const string NAMESPACE   = "saga:iq:delete";
        public const string TAGNAME     = "query";

        public SagaDelete()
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

    public class SagaDeleteIq : Iq
    {
        public SagaDelete SagaDelete
        {
            get { return Elements().OfType<SagaDelete>().FirstOrDefault(); }
            // The first SagaDelete child is removed before the new one is added, so setting
            // through here keeps a single request in the stanza; assigning null only removes it.
            set
            {
                SagaDelete old = Elements().OfType<SagaDelete>().FirstOrDefault();
                if (old != null)
                    old.Remove();
                if (value != null)
                    Add(value);
            }
        }
    }
}
