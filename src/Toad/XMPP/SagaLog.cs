using System.Linq;
using Matrix.Xml;
using Matrix.Xmpp.Client;

namespace Toad.XMPP
{
    /// <summary>
    /// Asks the server for the stored chat log; with Jid set, only the log with that player.
    /// </summary>
    public class SagaLog : XmppXElement
    {
        public const string NAMESPACE   = "saga:iq:log";
        public const string TAGNAME     = "query";

        public SagaLog()
            : base(NAMESPACE, TAGNAME)
        {
        }

        public string Jid
        {
            get { return (string)Attribute("jid"); }
            set { SetAttributeValue("jid", value); }
        }
    }

    public class SagaLogIq : Iq
    {
        public SagaLog LogRequest
        {
            get { return Elements().OfType<SagaLog>().FirstOrDefault(); }
            set
            {
                SagaLog old = Elements().OfType<SagaLog>().FirstOrDefault();
                if (old != null)
                    old.Remove();
                if (value != null)
                    Add(value);
            }
        }
    }
}
