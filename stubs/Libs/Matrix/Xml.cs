// Stand-in for the Matrix XMPP library's Matrix.Xml namespace (XmppXElement, Factory; library not on this machine).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Matrix.Xml
{
	/// <summary>An XML element of an XMPP stream.</summary>
	public class XmppXElement : XElement
	{
		public XmppXElement(string ns, string tagName)
			: base(XName.Get(tagName, ns ?? string.Empty))
		{
		}

		/// <summary>The first child element with this local name, or null.</summary>
		public XElement GetTagXElement(string tagName)
		{
			return Elements().FirstOrDefault(e => e.Name.LocalName == tagName);
		}

		/// <summary>The text of the first child element with this local name, or null when there is none.</summary>
		public string GetTag(string tagName)
		{
			XElement e = GetTagXElement(tagName);
			return e == null ? null : e.Value;
		}

		/// <summary>Sets the text of the named child in this element's namespace; null removes the child.</summary>
		internal void SetTag(string tagName, string value)
		{
			XElement e = GetTagXElement(tagName);
			if (value == null)
			{
				if (e != null)
					e.Remove();
				return;
			}
			if (e == null)
			{
				e = new XElement(Name.Namespace + tagName);
				Add(e);
			}
			e.Value = value;
		}

		internal void SetAttribute(string name, string value)
		{
			SetAttributeValue(name, value);
		}

		internal string GetAttribute(string name)
		{
			XAttribute a = Attribute(name);
			return a == null ? null : a.Value;
		}
	}

	/// <summary>Which element class stands for which namespace and tag when stanzas are built from a stream.</summary>
	public static class Factory
	{
		private static readonly Dictionary<XName, Type> types = new Dictionary<XName, Type>();

		public static void RegisterElement<T>(string ns, string tagName) where T : XmppXElement
		{
			lock (types)
			{
				types[XName.Get(tagName, ns ?? string.Empty)] = typeof(T);
			}
		}
	}
}
