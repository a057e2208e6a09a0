// Stand-in for the Matrix XMPP library's Matrix.Xmpp.Roster namespace (RosterItem; library not on this machine).
using Matrix.Xml;

namespace Matrix.Xmpp.Roster
{
	/// <summary>One contact of the roster.</summary>
	public class RosterItem : XmppXElement
	{
		internal RosterItem()
			: base("jabber:iq:roster", "item")
		{
		}

		public Jid Jid
		{
			get { return GetAttribute("jid"); }
		}
	}
}
