using System;
using System.Runtime.InteropServices;

namespace MGPKCSharp
{
    public static class MGPKGlobal
    {
        /// <summary>
        /// Resolved at first call; the runtime adds the platform prefix and suffix, e.g.
        /// libapssec.so.
        /// </summary>
        public const string libname = "apssec";

        [DllImport(libname)]
        public static extern void mg00(string region_id, string server_id, string account_name, string role_name);

        [DllImport(libname)]
        public static extern bool mg01(byte[] key, int keylen);

        [DllImport(libname)]
        public static extern int mg02(ref IntPtr ptr);

        [DllImport(libname)]
        public static extern int mg03(ref IntPtr ptr, byte[] inbuf, int inlen);
    }
}
