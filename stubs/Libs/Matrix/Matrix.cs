// Stand-in for the Matrix XMPP library's Matrix namespace (event arguments, Jid; library not on this machine).
using System;
using Matrix.Xml;

namespace Matrix
{
	public class EventArgs : System.EventArgs
	{
	}

	public class ExceptionEventArgs : EventArgs
	{
		internal ExceptionEventArgs(Exception ex)
		{
			Exception = ex;
		}

		public Exception Exception { get; private set; }
	}

	public class StreamErrorEventArgs : EventArgs
	{
	}

	public class StanzaEventArgs : EventArgs
	{
		internal StanzaEventArgs(XmppXElement stanza)
		{
			Stanza = stanza;
		}

		public XmppXElement Stanza { get; private set; }
	}

	/// <summary>An XMPP address, user@server/resource; the user and resource parts are optional.</summary>
	public class Jid
	{
		public Jid(string jid)
		{
			string rest = jid ?? string.Empty;
			int slash = rest.IndexOf('/');
			if (slash >= 0)
			{
				Resource = rest.Substring(slash + 1);
				rest = rest.Substring(0, slash);
			}
			int at = rest.IndexOf('@');
			if (at >= 0)
			{
				User = rest.Substring(0, at);
				rest = rest.Substring(at + 1);
			}
			Server = rest;
		}

		public string User { get; private set; }

		internal string Server { get; private set; }

		public string Resource { get; private set; }

		public override string ToString()
		{
			string s = Server;
			if (!string.IsNullOrEmpty(User))
				s = User + "@" + s;
			if (!string.IsNullOrEmpty(Resource))
				s = s + "/" + Resource;
			return s;
		}

		public static implicit operator Jid(string jid)
		{
			return jid == null ? null : new Jid(jid);
		}

		public static implicit operator string(Jid jid)
		{
			return jid == null ? null : jid.ToString();
		}
	}
}
