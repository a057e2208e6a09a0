using UnityEngine;

namespace Saga
{
/// <summary>
/// クエストバトル設定を常駐させておく
/// プレイヤーデータに依存しない設定をここにまとめておく
/// ユーザーデータと違い、ローカル環境毎に設定するためです
/// </summary>
public static class QuestBattleSetting
{
	/// <summary>
	/// クエストバトルの際のカメラタイプ
	/// </summary>
	private static readonly string CAMERA_TYPE = "saga_quest_battle_setting_camera";

    /// <summary>
    ///デバッグ用ダメージ1にする
    /// </summary>
    private static readonly string DEBUG_DAMAGE1 = "saga_quest_battle_setting_debug_damage1";

    /// <summary>
    ///デバッグ用スキルチャージ
    /// </summary>
    private static readonly string DEBUG_SKILL_CHARGE = "saga_quest_battle_setting_debug_skillCharge";

    /// <summary>
    ///デバッグ用ウルトチャージ
    /// </summary>
    private static readonly string DEBUG_ULTIMATE_CHARGE = "saga_quest_battle_setting_debug_ultimateCharge";

    /// <summary>
    ///デバッグ用オートスキル
    /// </summary>
    private static readonly string DEBUG_AUTO_SKILL = "saga_quest_battle_setting_debug_autoSkill";

    /// <summary>
    /// utl:有効カメラ2になっている?
    /// </summary>
    private static BattleConst.CameraType cameraType = BattleConst.CameraType.NONE;

	/// <summary>
	/// バトルカメラの取得
	/// </summary>
	public static BattleConst.CameraType GetCameraType()
	{
		// A stored value equal to NONE would be read again from prefs on every call.
		if( cameraType == BattleConst.CameraType.NONE )
		{
			// Defaults to ACTIVE2 when nothing has been saved.
			cameraType = (BattleConst.CameraType)EncryptedPlayerPrefs.GetInt(CAMERA_TYPE, (int)BattleConst.CameraType.ACTIVE2);
		}
		return cameraType;
	}

	/// <summary>
	/// バトルカメラの設定
	/// </summary>
	public static void SetCameraType( BattleConst.CameraType _type = BattleConst.CameraType.ACTIVE2 )
	{
		QuestBattleSetting.cameraType = _type;
		// Unlike the other settings, no Save is called here, so when the value reaches disk
		// depends on EncryptedPlayerPrefs.
		EncryptedPlayerPrefs.SetInt( QuestBattleSetting.CAMERA_TYPE, (int)_type );
	}

    /// <summary>
    /// デバッグ用ダメージ1にするやつ
    /// </summary>
    public static int GetDebugDamage1()
    {
        // Always returns 0, whatever was passed to the setter.
        return 0;
    }

    /// <summary>
    /// デバッグ用ダメージ1にするやつ
    /// </summary>
    public static void SetDebugDamage1(int _flag)
    {
    }

    /// <summary>
    /// デバッグ用スキルチャージするやつ
    /// </summary>
    public static void SetDebugSkillCharge( int _flag )
    {
    }

    /// <summary>
    /// デバッグ用スキルチャージするやつ
    /// </summary>
    public static int GetDebugSkillCharge()
    {
        // Always returns 0.
        return 0;
    }

    /// <summary>
    /// デバッグ用ウルトチャージするやつ
    /// </summary>
    public static void SetDebugUltimateCharge( int _flag )
    {
    }
    /// <summary>
    /// デバッグ用ウルトチャージするやつ
    /// </summary>
    public static int GetDebugUltimateCharge()
    {
        // Always returns 0.
        return 0;
    }

    /// <summary>
    /// デバッグ用オートスキル
    /// </summary>
    public static void SetDebugAutoSkill( int _flag )
    {
    }

    /// <summary>
    /// デバッグ用オートスキル
    /// </summary>
    public static int GetDebugAutoSkill()
    {
        // Always returns 0.
        return 0;
    }

}
}
