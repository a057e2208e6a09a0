/*
 * Reads and writes a per-type on/off flag for push notifications. Most types map to a fixed key
 * stored through EncryptedPlayerPrefs, with a default of on. The guild battle start flag lives
 * only in a static field, so it is off again each time the app starts. The getter and setter
 * switch over the same enum, so a new type needs a key constant and a case in both.
 */
using UnityEngine;

namespace Saga
{
/// <summary>
/// プッシュ通知設定を常駐させておくスクリプト
/// プレイヤーデータに依存しない設定をここに纏めておく
/// ユーザーデータと違い共通の設定のためです
/// </summary>
public static class PushNotificationSetting
{
    /// <summary>
    /// ARENA has no key constant and no case in either switch. Reading it returns false, and
    /// setting it only saves the preferences.
    /// </summary>
    public enum PushNotificationType : int
    {
        STAMINA = 0,            // スタミナ回復通知
        SHOP1 = 1,              // ショップ1 リセット通知
        SHOP2 = 2,              // ショップ2 リセット通知
        SHOP3 = 3,              // ショップ3 リセット通知
        SHOP4 = 4,              // ショップ4 リセット通知
        SHOP5 = 5,              // ショップ5 リセット通知
        STAMINA_RECOVERY = 6,   // スタミナ最大回復通知
        ARENA = 7,              // アリーナ上位に侵略されたよ
        GUILD_BATTLE_START = 8, // ギルドバトル予告通知
        TOWER_RECOVERY = 9,     // タワーのスタミナ回復通知
    };

    /// <summary>
    /// These key strings must stay unchanged, because a renamed key reads back as the default on
    /// instead of the saved choice.
    /// </summary>
    private const string PUSH_NOTIFICATION_STAMINA = "saga_push_notification_setting_stamina";
    private const string PUSH_NOTIFICATION_SHOP1 = "saga_push_notification_setting_shop1";
    private const string PUSH_NOTIFICATION_SHOP2 = "saga_push_notification_setting_shop2";
    private const string PUSH_NOTIFICATION_SHOP3 = "saga_push_notification_setting_shop3";
    private const string PUSH_NOTIFICATION_SHOP4 = "saga_push_notification_setting_shop4";
    private const string PUSH_NOTIFICATION_SHOP5 = "saga_push_notification_setting_shop5";
    private const string PUSH_NOTIFICATION_STAMINA_RECOVERY = "saga_push_notification_setting_staminarecovery";
    private const string PUSH_NOTIFICATION_TOWER_RECOVERY = "saga_push_notification_setting_towerrecovery";

    /// <summary>
    /// 通知設定の初期値（1:通知する）
    /// </summary>
    private const int DEFAULT_VALUE = 1;

    /// <summary>
    /// 全体の一時データ
    /// PlayerPrefとして保存するほどの数でもないので常駐しておく
    /// ギルドバトル
    /// </summary>
    private static bool GuildBattleStartPushNotification = false;

    /// <summary>
    /// 各プッシュ通知のGetter
    /// </summary>
    /// <returns>The push notification setting.</returns>
    /// <param name="_type">Type.</param>
    public static bool GetPushNotificationSetting(PushNotificationType _type)
    {
        // Starts as false, which is also the result for any type without a case.
        bool result = false;
        // Each persisted case reads its own key with a default of 1, so on a fresh install every
        // persisted type reports on.
        switch (_type)
        {
            case PushNotificationType.STAMINA:
                // Convert.ToBoolean treats any nonzero stored int as true, so a missing key gives
                // 1 and reads as on.
                result = System.Convert.ToBoolean(EncryptedPlayerPrefs.GetInt(PUSH_NOTIFICATION_STAMINA, DEFAULT_VALUE));
                break;
            case PushNotificationType.SHOP1:
                result = System.Convert.ToBoolean(EncryptedPlayerPrefs.GetInt(PUSH_NOTIFICATION_SHOP1, DEFAULT_VALUE));
                break;
            case PushNotificationType.SHOP2:
                result = System.Convert.ToBoolean(EncryptedPlayerPrefs.GetInt(PUSH_NOTIFICATION_SHOP2, DEFAULT_VALUE));
                break;
            case PushNotificationType.SHOP3:
                result = System.Convert.ToBoolean(EncryptedPlayerPrefs.GetInt(PUSH_NOTIFICATION_SHOP3, DEFAULT_VALUE));
                break;
            case PushNotificationType.SHOP4:
                result = System.Convert.ToBoolean(EncryptedPlayerPrefs.GetInt(PUSH_NOTIFICATION_SHOP4, DEFAULT_VALUE));
                break;
            case PushNotificationType.SHOP5:
                result = System.Convert.ToBoolean(EncryptedPlayerPrefs.GetInt(PUSH_NOTIFICATION_SHOP5, DEFAULT_VALUE));
                break;
            case PushNotificationType.STAMINA_RECOVERY:
                result = System.Convert.ToBoolean(EncryptedPlayerPrefs.GetInt(PUSH_NOTIFICATION_STAMINA_RECOVERY, DEFAULT_VALUE));
                break;
            // Guild battle start is not persisted: it reads the static field, which stays false
            // until it is set in this session.
            case PushNotificationType.GUILD_BATTLE_START:
                result = GuildBattleStartPushNotification;
                break;
            case PushNotificationType.TOWER_RECOVERY:
                result = System.Convert.ToBoolean(EncryptedPlayerPrefs.GetInt(PUSH_NOTIFICATION_TOWER_RECOVERY, DEFAULT_VALUE));
                break;
        }
        return result;
    }

    /// <summary>
    /// 各プッシュ通知のSetter
    /// </summary>
    /// <param name="_type">更新対象</param>
    /// <param name="_isPushNotification">true:通知 = on, false:未通知　= off</param>
    public static void SetPushNotificationSetting(PushNotificationType _type, bool _isPushNotification)
    {
        switch (_type)
        {
            case PushNotificationType.STAMINA:
                // Each persisted case writes its own key and then breaks to the shared Save call
                // below.
                EncryptedPlayerPrefs.SetInt(PUSH_NOTIFICATION_STAMINA, _isPushNotification.ToInt());
                break;
            case PushNotificationType.SHOP1:
                EncryptedPlayerPrefs.SetInt(PUSH_NOTIFICATION_SHOP1, _isPushNotification.ToInt());
                break;
            case PushNotificationType.SHOP2:
                EncryptedPlayerPrefs.SetInt(PUSH_NOTIFICATION_SHOP2, _isPushNotification.ToInt());
                break;
            case PushNotificationType.SHOP3:
                EncryptedPlayerPrefs.SetInt(PUSH_NOTIFICATION_SHOP3, _isPushNotification.ToInt());
                break;
            case PushNotificationType.SHOP4:
                EncryptedPlayerPrefs.SetInt(PUSH_NOTIFICATION_SHOP4, _isPushNotification.ToInt());
                break;
            case PushNotificationType.SHOP5:
                EncryptedPlayerPrefs.SetInt(PUSH_NOTIFICATION_SHOP5, _isPushNotification.ToInt());
                break;
            case PushNotificationType.STAMINA_RECOVERY:
                EncryptedPlayerPrefs.SetInt(PUSH_NOTIFICATION_STAMINA_RECOVERY, _isPushNotification.ToInt());
                break;
            case PushNotificationType.GUILD_BATTLE_START:
                // Stored as the bool itself, so the value is lost when the app restarts.
                GuildBattleStartPushNotification = _isPushNotification;
                // Uses return rather than break so that Save is skipped, since only the static
                // field changed.
                return;
            case PushNotificationType.TOWER_RECOVERY:
                EncryptedPlayerPrefs.SetInt(PUSH_NOTIFICATION_TOWER_RECOVERY, _isPushNotification.ToInt());
                break;
        }
        // Reached by every persisted case and by types without a case; the latter save without
        // changing anything.
        EncryptedPlayerPrefs.Save();
    }
}
}
