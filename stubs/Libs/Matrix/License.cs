// Stand-in for the Matrix XMPP library's licence check (Matrix.License.LicenseManager; library not on this machine).
namespace Matrix.License
{
	/// <summary>
	/// Holds the licence key that the client checks before it connects. This stand-in has no way
	/// to verify a key, so no key is taken as valid and the client never connects.
	/// </summary>
	public static class LicenseManager
	{
		private static string license;

		public static void SetLicense(string _license)
		{
			license = _license;
		}

		/// <summary>False for every key; the reason says why.</summary>
		internal static bool IsValid(out string reason)
		{
			if (string.IsNullOrEmpty(license))
				reason = "No Matrix license key has been set.";
			else
				reason = "The Matrix license key is not valid.";
			return false;
		}
	}
}
