/*
 * Schedules device local notifications for the game when the app is paused. Instance lazily
 * creates a persistent GameObject that holds the component. The Initialize coroutine copies
 * localized texts into _textTable and waits for the shop update master before marking the object
 * ready. Each pause cancels all scheduled notifications and, once the object is ready,
 * SetSagaLocalPush reschedules them from the player's push settings. The stamina and tower end
 * times it uses come from the listener methods, which can be called at any time before the pause.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using VoxelBusters.NativePlugins;

namespace Saga
{
	public class LocalNotification : SingletonBehaviour<LocalNotification>, Player.IChangeStaminaMaxTimeListener, NotifyHandler.INotifyListener
	{
		protected const string _TEXT_FILE = "notification";

		static protected LocalNotification _instance = null;
        public static LocalNotification Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The object is created on first access and kept across scene loads, so the
                    // pause handler keeps running after scene changes.
                    GameObject go = new GameObject("LocalNotification");
                    _instance = go.AddComponent<LocalNotification>();
                    DontDestroyOnLoad(go);
                }

                return _instance;
            }
        }

		protected bool _inited = false;
		protected Dictionary<string, string> _textTable = null;
		protected readonly string[] textList = new string[]{
			"notify_android_title",
			"notify_stamina1",
			"notify_stamina2",
			"notify_stamina3",
			"notify_shop1",
			"notify_shop2",
			"notify_shop3",
			"notify_shop4",
			"notify_shop5",
			"notify_stamina_recovery",
			"notify_tower",
		};

		/// <summary>
		/// A default-constructed DateTime is DateTime.MinValue, so until a listener call sets a
		/// time, the recovery checks in SetSagaLocalPush never pass.
		/// </summary>
		protected DateTime _staminaRecoverEndTime = new DateTime();
        protected DateTime _towerRecoverEndTime = new DateTime();


		public IEnumerator Initialize()
		{
			// A call made after initialization has completed returns at once and leaves the table
			// as it is.
			if(_inited) {
				yield break;
			}

			_textTable = new Dictionary<string, string>();

			I18n.Instance.Load(_TEXT_FILE);
			while(!I18n.Instance.IsLoaded(_TEXT_FILE)) {
				yield return null;
			}

			// SetSagaLocalPush and RegisterNotification look up _textTable by these keys, so every
			// text they need must be listed in textList.
			for(int index=0; index<textList.Length; index++) {
				string key = textList[index];
				_textTable[key] = I18n.Instance.t(key, _TEXT_FILE);
			}

			// The strings are already copied into _textTable, which stays usable after the text
			// file is unloaded.
			I18n.Instance.Unload(_TEXT_FILE);

            while (!GameManager.Instance.master.ShopUpdateMaster.isInitialized)
            {
                yield return null;
            }

			// This is set only after both waits, so a pause before then cancels notifications
			// without rescheduling any.
			_inited = true;
		}
        
		void OnApplicationPause(bool pauseStatus)
		{
			// Cancelling first keeps repeated pauses from stacking duplicate notifications. The
			// _inited check keeps _textTable lookups from running before the table is filled.
			if(pauseStatus) {
				CancelAllLocalNotifications();
				if(_inited) {
					SetSagaLocalPush();
				}
			}
		}

		public void CancelAllLocalNotifications()
		{
			NPBinding.NotificationService.CancelAllLocalNotification();
		}

		public string RegisterNotification(DateTime dateTime, string text, eNotificationRepeatInterval repeatInterval = eNotificationRepeatInterval.NONE)
		{
			// DateTime.Parse of a time-only string uses today's date and converts a trailing Z to
			// local time. At UTC+9, 12:00:00Z becomes 21:00 today; if it is already 22:00, the
			// first firing moves to 21:00 tomorrow.
			if(repeatInterval == eNotificationRepeatInterval.DAY && dateTime < DateTime.Now) {
				dateTime = dateTime.AddDays(1.0);
			}

			CrossPlatformNotification.iOSSpecificProperties iOSProperity = new CrossPlatformNotification.iOSSpecificProperties();
			iOSProperity.HasAction = true;
			iOSProperity.AlertAction = "alert action";

			CrossPlatformNotification.AndroidSpecificProperties androidProperity = new CrossPlatformNotification.AndroidSpecificProperties();
			androidProperity.ContentTitle = _textTable["notify_android_title"];
			androidProperity.TickerText = text;
			androidProperity.LargeIcon = "LocalPushIcon.png";

			CrossPlatformNotification notification = new CrossPlatformNotification();
			notification.AlertBody = text;
			notification.FireDate = dateTime;
			notification.RepeatInterval = repeatInterval;
			notification.iOSProperties = iOSProperity;
			notification.AndroidProperties = androidProperity;
			return NPBinding.NotificationService.ScheduleLocalNotification(notification);
		}

		public void SetSagaLocalPush()
		{
			bool shopPush1 = PushNotificationSetting.GetPushNotificationSetting(PushNotificationSetting.PushNotificationType.SHOP1);
			bool shopPush2 = PushNotificationSetting.GetPushNotificationSetting(PushNotificationSetting.PushNotificationType.SHOP2);
			bool shopPush3 = PushNotificationSetting.GetPushNotificationSetting(PushNotificationSetting.PushNotificationType.SHOP3);
			bool shopPush4 = PushNotificationSetting.GetPushNotificationSetting(PushNotificationSetting.PushNotificationType.SHOP4);
			bool shopPush5 = PushNotificationSetting.GetPushNotificationSetting(PushNotificationSetting.PushNotificationType.SHOP5);

			bool staminaPush = PushNotificationSetting.GetPushNotificationSetting(PushNotificationSetting.PushNotificationType.STAMINA);
			bool staminaRecovePush = PushNotificationSetting.GetPushNotificationSetting(PushNotificationSetting.PushNotificationType.STAMINA_RECOVERY);
			bool towerRecovePush = PushNotificationSetting.GetPushNotificationSetting(PushNotificationSetting.PushNotificationType.TOWER_RECOVERY);

			// Shop reminders fire daily at the fixed UTC hours 0, 6, 12 and 18.
			if(shopPush1) {
				RegisterNotification(DateTime.Parse("0:00:00Z"), _textTable["notify_shop1"], eNotificationRepeatInterval.DAY);
			}
			if(shopPush2) {
				RegisterNotification(DateTime.Parse("6:00:00Z"), _textTable["notify_shop2"], eNotificationRepeatInterval.DAY);
			}
			if(shopPush3) {
				RegisterNotification(DateTime.Parse("12:00:00Z"), _textTable["notify_shop3"], eNotificationRepeatInterval.DAY);
			}
			if(shopPush4) {
				RegisterNotification(DateTime.Parse("18:00:00Z"), _textTable["notify_shop4"], eNotificationRepeatInterval.DAY);
			}

			// スタミナ
			if(staminaPush) {
				TimeSpan timeZone = TimeSpan.Zero;
				// When the stored timezone is null, the offset stays zero and the times below are
				// plain UTC.
				string timezone = EncryptedPlayerPrefs.GetString(EncryptedPlayerPrefs.KEY_ACCOUNT_TIME_ZONE, null);
                if (timezone != null)
				{
					timeZone = TimeSpan.FromSeconds(TimeUtil.GetTimeZoneRawOffsetSecond(timezone));
				}
				// Subtracts the account offset. If TimeUtil returns 32400 seconds, 12:00:00Z
				// shifts to 03:00 UTC and 18:00:00Z shifts to 09:00 UTC.
				RegisterNotification(DateTime.Parse("12:00:00Z") - timeZone, _textTable["notify_stamina1"], eNotificationRepeatInterval.DAY);
				RegisterNotification(DateTime.Parse("18:00:00Z") - timeZone, _textTable["notify_stamina2"], eNotificationRepeatInterval.DAY);
			}

			// スタミナ回復
			if(staminaRecovePush && DateTime.Now < _staminaRecoverEndTime) {
				RegisterNotification(_staminaRecoverEndTime, _textTable["notify_stamina_recovery"], eNotificationRepeatInterval.NONE);
			}

			// 塔の中
            if (towerRecovePush && DateTime.Now < _towerRecoverEndTime)
            {
				RegisterNotification(_towerRecoverEndTime, _textTable["notify_tower"], eNotificationRepeatInterval.NONE);
			}

		}

		//Player.IChangeStaminaMaxTimeListener
		public void ChangeStaminaMaxTime(int param)
		{
			// param is a number of seconds from now; the resulting time is used at the next pause.
			_staminaRecoverEndTime = DateTime.Now.AddSeconds(param);
		}

        public void ChangeTowerRecoverMaxTime(long param)
        {
            _towerRecoverEndTime = DateTime.Now.AddSeconds(param);
		}
	}
}
