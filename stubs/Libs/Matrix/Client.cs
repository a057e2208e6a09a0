// Stand-in for the Matrix XMPP library's Matrix.Xmpp.Client namespace (XmppClient, MucManager, RosterManager, stanzas; library not on this machine).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Matrix.License;
using Matrix.Xml;
using Matrix.Xmpp.Base;
using Matrix.Xmpp.Sasl;

namespace Matrix.Xmpp.Client
{
	public class Message : XmppXElementWithAddress
	{
		public Message()
			: base(XmppClient.NAMESPACE, "message")
		{
		}

		public MessageType Type
		{
			get
			{
				MessageType t;
				return Enum.TryParse(GetAttribute("type"), out t) ? t : MessageType.normal;
			}
			set { SetAttribute("type", value.ToString()); }
		}

		public string Body
		{
			get { return GetTag("body"); }
			set { SetTag("body", value); }
		}

		/// <summary>The delayed-delivery stamp of a message that was stored before it was delivered, or null.</summary>
		public Delay Delay
		{
			get
			{
				XElement e = Element(XName.Get("delay", Delay.NAMESPACE));
				if (e == null)
					return null;
				return e as Delay ?? new Delay(e);
			}
		}
	}

	public class Iq : XmppXElementWithAddress
	{
		public Iq()
			: base(XmppClient.NAMESPACE, "iq")
		{
		}

		public IqType Type
		{
			get
			{
				IqType t;
				return Enum.TryParse(GetAttribute("type"), out t) ? t : IqType.get;
			}
			set { SetAttribute("type", value.ToString()); }
		}

		/// <summary>The iq's payload: its first child element, or null.</summary>
		public XmppXElement Query
		{
			get { return Elements().OfType<XmppXElement>().FirstOrDefault(); }
		}
	}

	public class MessageEventArgs : Matrix.EventArgs
	{
		internal MessageEventArgs(Message message)
		{
			Message = message;
		}

		public Message Message { get; private set; }
	}

	public class IqEventArgs : Matrix.EventArgs
	{
		internal IqEventArgs(Iq iq)
		{
			Iq = iq;
		}

		public Iq Iq { get; private set; }
	}

	public class RosterEventArgs : Matrix.EventArgs
	{
		internal RosterEventArgs(Matrix.Xmpp.Roster.RosterItem item)
		{
			RosterItem = item;
		}

		public Matrix.Xmpp.Roster.RosterItem RosterItem { get; private set; }
	}

	/// <summary>Sends iq requests and keeps the callback that is to get each one's answer, by the iq's id.</summary>
	public class IqFilter
	{
		private readonly XmppClient client;
		private readonly Dictionary<string, EventHandler<IqEventArgs>> pending = new Dictionary<string, EventHandler<IqEventArgs>>();
		private static int lastId;

		internal IqFilter(XmppClient client)
		{
			this.client = client;
		}

		public void SendIq(Iq iq, EventHandler<IqEventArgs> callback)
		{
			string id = iq.GetAttribute("id");
			if (string.IsNullOrEmpty(id))
			{
				id = "MX_" + Interlocked.Increment(ref lastId);
				iq.SetAttribute("id", id);
			}
			lock (pending)
			{
				pending[id] = callback;
			}
			client.Send(iq);
		}
	}

	/// <summary>
	/// An XMPP client connection. Before it connects, Open checks the licence key given to
	/// LicenseManager; without a valid one it raises OnError and does not connect. No key is valid
	/// here, so the client never has an open stream: stanzas given to Send are not sent, and no
	/// login, message, iq or roster event is ever raised.
	/// </summary>
	public class XmppClient
	{
		internal const string NAMESPACE = "jabber:client";

		public XmppClient()
		{
			Port = 5222;
			IqFilter = new IqFilter(this);
		}

		public string XmppDomain { get; set; }

		public int Port { get; set; }

		public string Username { get; set; }

		public string Password { get; set; }

		public IqFilter IqFilter { get; private set; }

		public event EventHandler<Matrix.EventArgs> OnLogin;
		public event EventHandler<Matrix.EventArgs> OnClose;
		public event EventHandler<ExceptionEventArgs> OnError;
		public event EventHandler<SaslEventArgs> OnAuthError;
		public event EventHandler<StreamErrorEventArgs> OnStreamError;
		public event EventHandler<IqEventArgs> OnBindStart;
		public event EventHandler<IqEventArgs> OnBindError;
		public event EventHandler<StanzaEventArgs> OnStreamHeader;
		public event EventHandler<RosterEventArgs> OnRosterItem;
		public event EventHandler<MessageEventArgs> OnMessage;
		public event EventHandler<IqEventArgs> OnIq;

		/// <summary>Connects to XmppDomain:Port and logs in, once the licence check passes.</summary>
		public void Open()
		{
			string reason;
			if (!LicenseManager.IsValid(out reason))
			{
				UnityEngine.Debug.Log("[Matrix] " + reason + " OnError raised; not connecting to " + XmppDomain + ":" + Port);
				if (OnError != null)
					OnError(this, new ExceptionEventArgs(new InvalidOperationException(reason)));
				return;
			}
		}

		/// <summary>Ends the stream. Open never connects, so there is no stream to end.</summary>
		public void Close()
		{
		}

		/// <summary>Writes the stanza to the open stream. Open never connects, so nothing is sent.</summary>
		public void Send(XmppXElement stanza)
		{
		}
	}

	/// <summary>Multi-user chat: joins and leaves rooms with directed presence to room/nickname.</summary>
	public class MucManager
	{
		private const string MUC_NAMESPACE = "http://jabber.org/protocol/muc";

		private readonly XmppClient client;

		public MucManager(XmppClient client)
		{
			this.client = client;
		}

		public void EnterRoom(Jid room, string nickname)
		{
			var presence = new XmppXElementWithAddress(XmppClient.NAMESPACE, "presence");
			presence.To = new Jid(room.User + "@" + room.Server + "/" + nickname);
			presence.Add(new XElement(XName.Get("x", MUC_NAMESPACE)));
			client.Send(presence);
		}

		public void ExitRoom(Jid room, string nickname)
		{
			var presence = new XmppXElementWithAddress(XmppClient.NAMESPACE, "presence");
			presence.To = new Jid(room.User + "@" + room.Server + "/" + nickname);
			presence.SetAttributeValue("type", "unavailable");
			client.Send(presence);
		}
	}

	/// <summary>Changes the user's contact list (roster) on the server.</summary>
	public class RosterManager
	{
		private const string ROSTER_NAMESPACE = "jabber:iq:roster";

		private readonly XmppClient client;

		public RosterManager(XmppClient client)
		{
			this.client = client;
		}

		public void Add(Jid jid)
		{
			var iq = new Iq { Type = IqType.set };
			var query = new XElement(XName.Get("query", ROSTER_NAMESPACE));
			query.Add(new XElement(XName.Get("item", ROSTER_NAMESPACE), new XAttribute("jid", jid.ToString())));
			iq.Add(query);
			client.Send(iq);
		}
	}
}
