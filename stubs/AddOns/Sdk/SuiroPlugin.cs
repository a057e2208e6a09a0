// Stand-in for the SuiroPlugin native plugin's advertising id (plugin not on this machine).
using UnityEngine;

public static class SuiroPlugin
{
	/// <summary>The device's advertising identifier; here the device's own identifier.</summary>
	public static string getIDFA()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
}
