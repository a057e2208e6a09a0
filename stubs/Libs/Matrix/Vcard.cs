// Stand-in for the Matrix XMPP library's Matrix.Xmpp.Vcard namespace (vcard-temp, XEP-0054; library not on this machine).
using System;
using System.Linq;
using Matrix.Xml;
using Matrix.Xmpp.Client;

namespace Matrix.Xmpp.Vcard
{
	public enum ImageFormat
	{
		Jpeg
	}

	public class Vcard : XmppXElement
	{
		public const string NAMESPACE = "vcard-temp";

		public Vcard()
			: base(NAMESPACE, "vCard")
		{
		}

		public string Nickname
		{
			get { return GetTag("NICKNAME"); }
			set { SetTag("NICKNAME", value); }
		}

		public string Description
		{
			get { return GetTag("DESC"); }
			set { SetTag("DESC", value); }
		}

		public Photo Photo
		{
			get { return Elements().OfType<Photo>().FirstOrDefault(); }
			set
			{
				XmppXElement old = Elements().OfType<Photo>().FirstOrDefault();
				if (old != null)
					old.Remove();
				if (value != null)
					Add(value);
			}
		}
	}

	/// <summary>The vCard's picture: its MIME type and its bytes in Base64.</summary>
	public class Photo : XmppXElement
	{
		public Photo(byte[] image, ImageFormat format)
			: base(Vcard.NAMESPACE, "PHOTO")
		{
			SetTag("TYPE", "image/jpeg");
			SetTag("BINVAL", Convert.ToBase64String(image));
		}
	}

	/// <summary>An iq that carries a vCard: get asks for one, set stores the user's own.</summary>
	public class VcardIq : Iq
	{
		public VcardIq()
		{
			Add(new Vcard());
		}

		public Vcard Vcard
		{
			get { return Elements().OfType<Vcard>().FirstOrDefault(); }
		}
	}
}
