namespace Saga
{
	/// <summary>
	/// The player's vibration choices, one per occasion, kept in the encrypted preferences. An
	/// occasion never chosen is off.
	/// </summary>
	public static class VibrationSetting
	{
		public enum VibrationType
		{
			BATTLE_END,
			GACHA,
			CONNECT_BATTLE,
		}

		private const string KEY_FORMAT = "vibration_{0}";

		public static bool GetVibrationSetting(VibrationType _type)
		{
			return EncryptedPlayerPrefs.GetInt(GetKey(_type), 0) != 0;
		}

		public static void SetVibrationSetting(VibrationType _type, bool _isOn)
		{
			EncryptedPlayerPrefs.SetInt(GetKey(_type), _isOn ? 1 : 0);
			EncryptedPlayerPrefs.Save();
		}

		private static string GetKey(VibrationType _type)
		{
			return string.Format(KEY_FORMAT, _type.ToString().ToLowerInvariant());
		}
	}
}
