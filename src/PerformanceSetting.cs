using UnityEngine;

namespace Saga
{
/// <summary>
/// パフォーマンス設定を常駐させておく
/// プレイヤーデータに依存しない設定をここにまとめておく
/// ユーザーデータと違い、ローカル環境毎に設定するためです
/// </summary>
public static class PerformanceSetting
{
	/// <summary>
	/// 低品質
	/// </summary>
	public const int QUALITY_LOW = 0;
	/// <summary>
	/// 中品質
	/// </summary>
	public const int QUALITY_MIDDLE = 1;
	/// <summary>
	/// 高品質
	/// </summary>
	public const int QUALITY_HIGH = 2;

	/// <summary>
	/// パフォーマンスに伴うレベル取得のプレファレンスキー
	/// </summary>
	private const string PERFORMANCE_QUALITY = "saga_performance_setting_quality";

	/// <summary>
	/// 初期化
	/// </summary>
	public static void Initialize()
	{
		// アスペクト比による解像度の変更
		SetResolution();

		// 保存された値を読み出してパフォーマンスのレベルを最適化する
		int qualityLevel = GetQuality();
		// This writes the loaded value back, so the first run stores QUALITY_HIGH.
		SetQuality(qualityLevel);

		// FPSの制御
		SetFrameRate();
	}

	/// <summary>
	/// ゲオンしているパフォーマンスレベルを取得する
	/// </summary>
	/// <returns>The performance.</returns>
	public static int GetQuality()
	{
		// Returns QUALITY_HIGH when nothing has been saved.
		return EncryptedPlayerPrefs.GetInt(PERFORMANCE_QUALITY, QUALITY_HIGH);
	}

	/// <summary>
	/// 指定したパフォーマンスレベルをセットする
	/// </summary>
	/// <param name="_level">クオリティレベル（定数）</param>
	public static void SetQuality(int _level = 2)
	{
		// No range check is done. The level is passed to Unity and saved unchanged.
		QualitySettings.SetQualityLevel(_level, true);

		// 保存
		EncryptedPlayerPrefs.SetInt(PERFORMANCE_QUALITY, _level);
		EncryptedPlayerPrefs.Save();
	}

	/// <summary>
	/// 低品質で固定されてるかどうか
	/// </summary>
	/// <returns><c>true</c> if is low quality; otherwise, <c>false</c>.</returns>
	public static bool IsLowQuality()
	{
		// Any stored value of 0 or less counts as low quality.
		return GetQuality() <= QUALITY_LOW;
	}

	/// <summary>
	/// 解像度設定.
	/// </summary>
	/// <returns>The resolution.</returns>
	public static void SetResolution()
	{
		// Wide screens are scaled down to a width of 1136. For example, 2272x1280 gives ratio 0.5,
		// which makes 1136x640.
		float ratio = 1136.0f / Screen.width;
		if( ratio > 1.0f )
		{
			// Screens narrower than 1136 are never scaled up.
			ratio = 1.0f;
		}
		int width = (int)(Screen.width * ratio);
		int height = (int)(Screen.height * ratio);
		Screen.SetResolution( width, height, true, 30 );
	}

	/// <summary>
	/// FPSの制御設定を行う
	/// </summary>
	/// <returns>The frame rate.</returns>
	public static void SetFrameRate()
	{
		// Matches the 30 Hz refresh rate passed in SetResolution.
		Application.targetFrameRate = 30;
	}
}
}
