using Matrix;

namespace Toad.XMPP
{
    public static class JidExtensions
    {
        /// <summary>
        /// The node (user) part of the address, so "123@example.com/res" gives "123".
        /// </summary>
        public static string toNode(this Jid _jid)
        {
            if (_jid == null || _jid.User == null)
                return string.Empty;

            return _jid.User;
        }
    }
}
