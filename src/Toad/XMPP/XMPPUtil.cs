/*
 * Converts a DateTime to whole seconds since the Unix epoch, in UTC.
 */
using System;
using Matrix;
using Matrix.Xmpp.Client;

namespace Toad.XMPP
{
    public class XMPPUtil
    {
        // UnixTime Epoch.
        private static DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        public static Int64 GetUnixTime(DateTime _datetime)
        {
            _datetime = _datetime.ToUniversalTime();

            // The cast drops fractions, so 90.9 seconds gives 90.
            return (Int64)((_datetime - UNIX_EPOCH).TotalSeconds);
        }

    }
}
