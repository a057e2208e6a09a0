// Stand-in for the Matrix XMPP library's Matrix.Xmpp.Sasl namespace (SaslEventArgs; library not on this machine).
namespace Matrix.Xmpp.Sasl
{
	public class SaslEventArgs : Matrix.EventArgs
	{
	}
}
