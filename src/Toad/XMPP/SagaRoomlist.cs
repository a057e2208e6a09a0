using System.Linq;
using Matrix.Xml;
using Matrix.Xmpp.Client;

namespace Toad.XMPP
{
    /// <summary>
    /// Asks the server for the player's conversations; the result holds one room element per partner and a summary element at the end.
    /// </summary>
    public class SagaRoomlist : XmppXElement
    {
        public const string NAMESPACE   = "saga:iq:roomlist";
        public const string TAGNAME     = "query";

        public SagaRoomlist()
            : base(NAMESPACE, TAGNAME)
        {
        }
    }

    public class SagaRoomlistIq : Iq
    {
        public SagaRoomlist SagaRoomlist
        {
            get { return Elements().OfType<SagaRoomlist>().FirstOrDefault(); }
            set
            {
                SagaRoomlist old = Elements().OfType<SagaRoomlist>().FirstOrDefault();
                if (old != null)
                    old.Remove();
                if (value != null)
                    Add(value);
            }
        }
    }
}
