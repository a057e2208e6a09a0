// Stand-in for the apssec native anti-tamper library (GSafe) that MGPKGlobal calls (library not on this machine).
using System;

/// <summary>
/// This machine has no anti-tamper service: the player's details are kept, a server key is taken,
/// and no client key or heartbeat answer is made (length 0, which the callers read as none).
/// </summary>
public static class ApsSec
{
	public static string RegionId { get; private set; }
	public static string ServerId { get; private set; }
	public static string AccountName { get; private set; }
	public static string RoleName { get; private set; }
	public static byte[] ServerKey { get; private set; }

	public static void mg00(string region_id, string server_id, string account_name, string role_name)
	{
		RegionId = region_id;
		ServerId = server_id;
		AccountName = account_name;
		RoleName = role_name;
	}

	public static bool mg01(byte[] key, int keylen)
	{
		if (key == null || keylen <= 0 || keylen > key.Length) return false;
		ServerKey = new byte[keylen];
		Array.Copy(key, ServerKey, keylen);
		return true;
	}

	public static int mg02(ref IntPtr ptr)
	{
		ptr = IntPtr.Zero;
		return 0;
	}

	public static int mg03(ref IntPtr ptr, byte[] inbuf, int inlen)
	{
		ptr = IntPtr.Zero;
		return 0;
	}
}
