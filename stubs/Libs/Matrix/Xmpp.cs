// Stand-in for the Matrix XMPP library's Matrix.Xmpp and Matrix.Xmpp.Base namespaces (library not on this machine).
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Matrix.Xml;

namespace Matrix.Xmpp
{
	public enum MessageType
	{
		normal,
		chat,
		groupchat,
		headline,
		error
	}

	public enum IqType
	{
		get,
		set,
		result,
		error
	}

	/// <summary>Delayed delivery (XEP-0203): when the message was first sent.</summary>
	public class Delay : XmppXElement
	{
		public const string NAMESPACE = "urn:xmpp:delay";

		internal Delay(XElement source)
			: base(NAMESPACE, "delay")
		{
			ReplaceAttributes(source.Attributes());
		}

		/// <summary>The "stamp" attribute as a UTC time; DateTime.MinValue when absent or unreadable.</summary>
		public DateTime Stamp
		{
			get
			{
				DateTime t;
				string s = GetAttribute("stamp");
				if (s != null && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out t))
					return t;
				return DateTime.MinValue;
			}
		}
	}
}

namespace Matrix.Xmpp.Base
{
	/// <summary>An element with "from" and "to" addresses.</summary>
	public class XmppXElementWithAddress : XmppXElement
	{
		public XmppXElementWithAddress(string ns, string tagName)
			: base(ns, tagName)
		{
		}

		public Jid From
		{
			get { return GetAttribute("from"); }
			set { SetAttribute("from", value); }
		}

		public Jid To
		{
			get { return GetAttribute("to"); }
			set { SetAttribute("to", value); }
		}
	}
}
