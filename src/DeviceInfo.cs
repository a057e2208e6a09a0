/*
 * Gathers device, platform and locale details into a string dictionary that is built once and
 * cached in a static field. The time zone and locale come from a static Java helper through JNI,
 * and fall back to fixed defaults whenever that call throws. ResetLocale refreshes only the cached
 * localeId entry, and does nothing before GetDeviceInfo has run. The external storage path comes
 * from android.os.Environment and is null unless storage is mounted.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// デバイス情報を管理します。
	/// </summary>
	public static class DeviceInfo
	{
		/// <summary>
		/// デフォルトのタイムゾーン。
		/// </summary>
		private const string defaultTimezone = "Asia/Tokyo";
		/// <summary>
		/// デフォルトのロケール。
		/// </summary>
		private const string defaultLocale   = "ja-JP";

		/// <summary>
		/// システム定義済みのデバイス情報。
		/// </summary>
		private static Dictionary<string, string> sysDeviceInfo = null;

		/// <summary>
		/// デバイス情報を取得する。
		/// </summary>
		/// <returns>デバイス情報。</returns>
		public static Dictionary<string, string> GetDeviceInfo()
		{
			// The first call fills the cache and every later call returns that same dictionary, so
			// values never refresh on their own and a caller's edits are seen by all callers.
			if (sysDeviceInfo != null) {
				return sysDeviceInfo;
			}

			sysDeviceInfo = new Dictionary<string, string>();

			// デバイス情報設定
			sysDeviceInfo.Add("operatingSystem", SystemInfo.operatingSystem);
			sysDeviceInfo.Add("deviceUniqueIdentifier", SuiroPlugin.getIDFA());
			sysDeviceInfo.Add("deviceModel", SystemInfo.deviceModel);
			sysDeviceInfo.Add("deviceName", SystemInfo.deviceName);
			sysDeviceInfo.Add("graphicsDeviceName", SystemInfo.graphicsDeviceName);
			sysDeviceInfo.Add("graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor);
			sysDeviceInfo.Add("processorType", SystemInfo.processorType);
			// Sizes are stored as text so every value has the same string type.
			sysDeviceInfo.Add("graphicsMemorySize", SystemInfo.graphicsMemorySize.ToString());
			sysDeviceInfo.Add("systemMemorySize", SystemInfo.systemMemorySize.ToString());
			sysDeviceInfo.Add("timeZone", DeviceInfo.GetTimeZone());
			sysDeviceInfo.Add("localeId", I18n.Instance.localeId.ToString());
			sysDeviceInfo.Add("locale", DeviceInfo.GetLocale());

			return sysDeviceInfo;
		}

		/// <summary>
		/// タイムゾーンを取得する。
		/// </summary>
		/// <returns>タイムゾーン名。</returns>
		public static string GetTimeZone()
		{
			string timezone = defaultTimezone;
			// Any exception here, such as the Java class not being reachable, is swallowed and the
			// default above is returned.
			try {
				using (var plugin = new AndroidJavaObject("jp.co.atm.vcon.NativeHelper")) {
					timezone = plugin.CallStatic<string>("GetCurrentTimeZone");
				}
			} catch (Exception) {
			}
			return timezone;
		}

		/// <summary>
		/// ロケールを取得する。
		/// </summary>
		/// <returns>ロケール名。</returns>
		public static string GetLocale()
		{
			string locale = defaultLocale;
			try {
				using (var plugin = new AndroidJavaObject("jp.co.atm.vcon.NativeHelper")) {
					locale = plugin.CallStatic<string>("GetCurrentLocale");
				}
			} catch (Exception) {
			}
			return locale;
		}

		/// <summary>
		/// ロケールの変更をデバイス情報に反映する。
		/// </summary>
		public static void ResetLocale()
		{
			// The check makes this do nothing until the cache exists; the "locale" entry keeps its
			// first value.
			if (sysDeviceInfo != null && sysDeviceInfo.ContainsKey("localeId")) {
				sysDeviceInfo["localeId"] = I18n.Instance.localeId.ToString();
			}
		}

		/// <summary>
		/// 外部ファイルディレクトリのパスを取得する。
		/// </summary>
		/// <returns>外部ファイルディレクトリのパス。</returns>
		public static string GetExternalFilesDir()
		{
			string filesDir = null;
			using (AndroidJavaClass environmentClass = new AndroidJavaClass("android.os.Environment"))
			{
				string mediaMounted = environmentClass.GetStatic<string>("MEDIA_MOUNTED");
				string externalStorageState = environmentClass.CallStatic<string>("getExternalStorageState");
				
				// Any state other than MEDIA_MOUNTED leaves filesDir null.
				if (externalStorageState.Equals(mediaMounted))
				{
					using (AndroidJavaObject externalStorageDirectory = environmentClass.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
					{
						filesDir = externalStorageDirectory.Call<string>("getCanonicalPath");
					}
				}
			}
			return filesDir;
		}
	}
}
