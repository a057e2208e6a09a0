/*
 * Static methods that forward every argument unchanged to ApsSec and return its result.
 */
using System;
using System.Runtime.InteropServices;

namespace MGPKCSharp
{
    public static class MGPKGlobal
    {
        public const string libname = "apssec";

        public static void mg00(string region_id, string server_id, string account_name, string role_name) { ApsSec.mg00(region_id, server_id, account_name, role_name); }

        public static bool mg01(byte[] key, int keylen) { return ApsSec.mg01(key, keylen); }

        /// <summary>
        /// ptr is passed by ref, so ApsSec can replace the caller's pointer; read it back after the
        /// call.
        /// </summary>
        public static int mg02(ref IntPtr ptr) { return ApsSec.mg02(ref ptr); }

        public static int mg03(ref IntPtr ptr, byte[] inbuf, int inlen) { return ApsSec.mg03(ref ptr, inbuf, inlen); }
    }
}
