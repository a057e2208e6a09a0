// Stand-in registration for the platform SDKs' Java classes (SDKs not on this machine).
using UnityEngine;
using PlatformSdkJava;

/// <summary>
/// The start program calls Register once, before any game code runs, so the game's
/// AndroidJavaClass and AndroidJavaObject find these Java classes by name.
/// </summary>
public static class PlatformSdk
{
	public static void Register()
	{
		AndroidJavaStandIns.Register("com.unity3d.player.UnityPlayer", typeof(UnityPlayer));
		AndroidJavaStandIns.Register("android.app.Activity", typeof(Activity));
		AndroidJavaStandIns.Register("android.content.Intent", typeof(Intent));
		AndroidJavaStandIns.Register("android.content.pm.PackageManager", typeof(PackageManager));
		AndroidJavaStandIns.Register("android.content.pm.ApplicationInfo", typeof(ApplicationInfo));
		AndroidJavaStandIns.Register("java.util.HashMap", typeof(JavaHashMap));
		AndroidJavaStandIns.Register("com.snda.ghome.sdk.GHome", typeof(GHome));
		AndroidJavaStandIns.Register("com.ralnotec.gameplus.GamePlus", typeof(GamePlus));
	}
}
