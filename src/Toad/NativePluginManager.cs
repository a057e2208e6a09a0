/*
 * Turns a bit mask of native plugin features into the matching feature objects and routes game
 * calls to them through one shared entry point. Initialize must run first: it stores the mask and
 * creates billing, notification and game service objects only for the bits set at that time,
 * registering notification types and extracting global IDs along the way. EnableFeature and
 * DisableFeature later change only the mask, which drives event registration on a
 * NativePluginWrapper. The public billing, notification and game service calls check only whether
 * their feature object exists. The mask is static, so every instance shares it.
 */
using System.Collections.Generic;

namespace Toad
{
    public class NativePluginManager
    {
        private static NativePluginManager instance = null;
        private static object instanceLock = new object();
        public static NativePluginManager Instance
        {
            get
            {
                // The lock makes the lazy creation happen once, even if several threads read
                // Instance at the same time.
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new NativePluginManager();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Each value is a single bit so that values can be combined; for example, BILLING |
        /// NOTIFICATION is 1 | 8 = 9.
        /// </summary>
        public enum NativePluginFeatures
        {
            NONE = 0,
            BILLING = (1 << 0),				// アプリ内課金
            GAME_SERVICES = (1 << 1),		// ゲームサービス
            MEDIA_LIBRARY = (1 << 2),		// カメラロール
            NOTIFICATION = (1 << 3),		// プッシュ通知
            SOCIAL_NETWORK = (1 << 4),		// ソーシャルネットワーク
        };

        /// <summary>
        /// Static and starts at NONE, so until Initialize runs no events are registered and no
        /// feature objects exist.
        /// </summary>
        private static NativePluginFeatures useFeatures = NativePluginFeatures.NONE;
        public static NativePluginFeatures UseFeatures { get { return useFeatures; } }

        private FeatureBilling featureBilling;
        private FeatureNotification featureNotification;
        private FeatureGameServices featureGameServices;

        public NativePluginManager()
        {
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        public void Initialize(NativePluginFeatures _features)
        {
            // Replaces the whole mask rather than adding to it. MEDIA_LIBRARY and SOCIAL_NETWORK
            // are stored but create no object here.
            useFeatures = _features;

			if ((useFeatures & NativePluginFeatures.BILLING) != 0)
            {
                // Existing objects are reused on repeat calls and are not removed when a later
                // call leaves out their bit.
                if (featureBilling == null)
                {
                    featureBilling = new FeatureBilling();
                }
            }

			// Notification types are registered again on every Initialize call that includes
			// NOTIFICATION, not only when the object is first created.
			if ((useFeatures & NativePluginFeatures.NOTIFICATION) != 0)
            {
                if (featureNotification == null)
                {
                    featureNotification = new FeatureNotification();
                }

                // プッシュ通知の機能を登録
                featureNotification.RegisterNotificationTypes(
					VoxelBusters.NativePlugins.NotificationType.Badge |
					VoxelBusters.NativePlugins.NotificationType.Sound |
					VoxelBusters.NativePlugins.NotificationType.Alert);
            }

			if ((useFeatures & NativePluginFeatures.GAME_SERVICES) != 0)
            {
				if (featureGameServices == null)
                {
					featureGameServices = new FeatureGameServices();
                }

                // Global ID 取得
				featureGameServices.ExtractGlobalIDs();
            }
        }

        /// <summary>
        /// プラグインの機能を有効
        /// </summary>
        public void EnableFeature(NativePluginFeatures _feature)
        {
            // Changes only the mask and creates no feature object. Enabling BILLING after an
            // Initialize without it affects event registration, but the billing calls still do
            // nothing.
            useFeatures |= _feature;
        }

        /// <summary>
        /// プラグインの機能を無効
        /// </summary>
        public void DisableFeature(NativePluginFeatures _feature)
        {
            // Clears the given bits, so a mask of 9 with NOTIFICATION removed becomes 9 & ~8 = 1.
            // The feature object is kept.
            useFeatures &= ~_feature;
        }

        /// <summary>
        /// 各プラグイン機能のイベントを登録
        /// </summary>
        public void RegisterFeaturesEvent(NativePluginWrapper _wrapper)
        {
			// The mask at call time decides which wrapper events are registered, not which feature
			// objects exist.
			if ((useFeatures & NativePluginFeatures.BILLING) != 0)
            {
                _wrapper.RegisterBillingEvent();
            }

			if ((useFeatures & NativePluginFeatures.NOTIFICATION) != 0)
            {
                _wrapper.RegisterNotificationEvent();
            }

			if ((useFeatures & NativePluginFeatures.GAME_SERVICES) != 0)
            {
                _wrapper.RegisterGameServicesEvent();
            }
        }

        /// <summary>
        /// 各プラグイン機能のイベントを解除
        /// </summary>
        public void UnregisterFeaturesEvent(NativePluginWrapper _wrapper)
        {
			// Uses the current mask, so changing the mask between register and unregister leaves
			// some handlers registered or tries to remove ones never added.
			if ((useFeatures & NativePluginFeatures.BILLING) != 0)
            {
                _wrapper.UnregisterBillingEvent();
            }

			if ((useFeatures & NativePluginFeatures.NOTIFICATION) != 0)
            {
                _wrapper.UnregisterNotificationEvent();
            }

			if ((useFeatures & NativePluginFeatures.GAME_SERVICES) != 0)
            {
                _wrapper.UnregisterGameServicesEvent();
            }
        }


        #region FeatureBilling

        /// <summary>
        /// アプリ内課金商品をリクエスト
        /// </summary>
        public void RequestBillingProducts(Dictionary<string, string> _products)
        {
            // Does nothing when BILLING was not set at Initialize. When billing is present, a null
            // dictionary throws in the loop.
            if (featureBilling != null)
            {
                // Resetting first means the request covers only the products passed in this call.
                featureBilling.InitializeProducts();
                foreach (var item in _products)
                {
                    featureBilling.AddProduct(item.Key, item.Value);
                }
                featureBilling.RequestProducts();
            }
        }

        /// <summary>
        /// 決済
        /// </summary>
        public void BuyBillingProduct(string _productIdentifier)
        {
            if (featureBilling != null)
            {
                // Null or empty identifiers are ignored without any error.
                if (!string.IsNullOrEmpty(_productIdentifier))
                {
                    featureBilling.BuyProduct(_productIdentifier);
                }
            }
        }

        /// <summary>
        /// アイテムを消費
        /// </summary>
        public void ConsumeBillingProduct(string _productIdentifier)
        {
            if (featureBilling != null)
            {
                if (!string.IsNullOrEmpty(_productIdentifier))
                {
                    featureBilling.ConsumeProduct(_productIdentifier);
                }
            }
        }

        #endregion


        #region FeatureNotification

        /// <summary>
        /// 設定時刻に一回だけプッシュ通知
        /// </summary>
        public void RegisterNotificationOneTime(long _fireAfterSec)
        {
            if (featureNotification != null)
            {
                // Repeat interval NONE fires once. With 600, the notification fires ten minutes
                // after this call, and its ID is tracked for later cancellation.
                featureNotification.RegisterScheduleLocalNotification(featureNotification.CreateNotification(_fireAfterSec, VoxelBusters.NativePlugins.eNotificationRepeatInterval.NONE));
            }
        }

        #endregion

        #region FeatureGameService

        /// <summary>
        /// GC認証許可を申請
        /// </summary>
        public bool AuthenticateGameServices()
        {
            // Returns false both when GAME_SERVICES was not set at Initialize and when
            // authentication itself returns false.
            if (featureGameServices != null)
                {
                return featureGameServices.Authenticate();
                }
            return false;
        }

        /// <summary>
        /// GCログアウト
        /// </summary>
        public void SignOutGameServices()
        {
            if (featureGameServices != null)
            {
                featureGameServices.SignOut();
            }
        }

        public void ShowGameServiceAchievementList()
        {
        }

        public void ReportGameServiceAchievement(string _achievementId)
        {
        }
        #endregion
    }
}
