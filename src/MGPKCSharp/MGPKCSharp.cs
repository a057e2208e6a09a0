/*
 * Wraps a native library for a Unity Android build. The constructor has Java's System.loadLibrary
 * load "apssec", and the static methods forward to MGPKGlobal. The two methods that return bytes
 * get back a native pointer and a length, copy that many bytes into a new managed array, and
 * return null when the length is zero.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using UnityEngine;

namespace MGPKCSharp
{
	class MGPKCSharp
	{
		public MGPKCSharp()
		{
			AndroidJavaClass systemClass=new AndroidJavaClass("java.lang.System");
			systemClass.CallStatic("loadLibrary","apssec");
		}

		public static void apsSetUserInfo(string region_id, string server_id, string account_name, string role_name)
		{
			MGPKGlobal.mg00(region_id, server_id, account_name, role_name);
		}
		
		public static bool apsSetServerKey(byte[] key, Int32 keylen)
		{
			return MGPKGlobal.mg01(key, keylen);
		}
		
		public static byte[] apsGetClientKey()
		{
			IntPtr outbuf = IntPtr.Zero;
			int outlen = MGPKGlobal.mg02(ref outbuf);
			
			if(outlen == 0)
				return null;
			
			byte[] retbuf = new byte[outlen];
			Marshal.Copy(outbuf, retbuf, 0, outlen);
			
			return retbuf;
		}
		
		public static byte[] apsProcessAuth(byte[] inbuf)
		{
			IntPtr outbuf = IntPtr.Zero;
			// inbuf must not be null, because its Length is read before the call.
			int outlen = MGPKGlobal.mg03(ref outbuf, inbuf, inbuf.Length);
			
			if(outlen == 0)
				return null;
			
			byte[] retbuf = new byte[outlen];
			Marshal.Copy(outbuf, retbuf, 0, outlen);
			
			return retbuf;
		}
	}
}
