// Stand-in for the SuiroPlugin native plugin's advertising id (plugin not on this machine).
public static class SuiroPlugin
{
	/// <summary>
	/// The device's advertising identifier. No advertising id service runs here, so this answers
	/// as a device without one (or with ad tracking limited) does: the all-zero identifier.
	/// </summary>
	public static string getIDFA()
	{
		return "00000000-0000-0000-0000-000000000000";
	}
}
