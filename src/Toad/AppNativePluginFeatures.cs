/*
 * Wraps the VoxelBusters native plugin features used by NativePluginManager: billing, game
 * services and local notifications. FeatureNotification calls through to
 * NPBinding.NotificationService and keeps the IDs of the notifications it scheduled, so single
 * ones can be cancelled later. Its list matches the service only for calls made through this
 * class. FeatureBilling holds a product list that is rebuilt before each product request.
 * FeatureGameServices answers queries whose results NativePluginManager passes back to its
 * callers.
 */
using VoxelBusters.NativePlugins;

namespace Toad
{
    ///<summary>
    /// プロダクト一覧を管理
    ///</summary>
    public class FeatureBilling
    {
		/// <summary>
		/// Null until InitializeProducts runs; NativePluginManager calls that before adding
		/// products for each request.
		/// </summary>
		private	System.Collections.Generic.List<BillingProduct>		products;
        public FeatureBilling()
        {
        }

		public void InitializeProducts()
		{
			// A new list is made on every call, so products from an earlier request are dropped
			// rather than merged.
			products = new System.Collections.Generic.List<BillingProduct>();
		}

        public void AddProduct(string _productId, string _name)
        {
        }

        public void RequestProducts()
        {
        }

        public void RestoreCompletedTransactions()
        {
        }

        public void BuyProduct(string _productIdentifier)
        {
        }

        public void ConsumeProduct(string _purchaseToken)
        {
        }

        public bool IsProductPurchased(string _productIdentifier)
        {
            return true;
        }
    }

    ///<summary>
    /// ゲームサービス（GC）を管理
    ///</summary>
    public class FeatureGameServices
    {
        public FeatureGameServices()
        {
        }

        /// <summary>
        /// NativePluginManager.AuthenticateGameServices returns this result unchanged.
        /// </summary>
        public bool Authenticate()
        {
            return false;
        }

        public bool IsAvailable()
        {
            return false;
        }

        public void SignOut()
        {
        }

        public void LoadFriend()
        {
        }

        public void LoadUsers()
        {
        }

        /// <summary>
        /// NativePluginManager.Initialize calls this on every call that includes GAME_SERVICES,
        /// including repeat calls on the same instance.
        /// </summary>
        public void ExtractGlobalIDs()
        {
        }

        public void ShowLeaderboardUIWithGlobalID(string _leaderboardGID, eLeaderboardTimeScope _timeScope)
        {
        }

        public void ReportScoreWithGlobalID(string _leaderboardGID, int _score)
        {
        }

        /// <summary>
        /// Returns null, so callers need a null check before using the leaderboard.
        /// </summary>
        public Leaderboard CreateLeaderboardWithGlobalID(string _leaderboardGID)
        {
			return null;
        }

        public void LoadPlayerCenteredScores()
        {
        }

        public void LoadTopScores()
        {
        }

        public void LoadMoreScores(eLeaderboardPageDirection _direction)
        {
        }

		private void OnLoadScoresFinished(Score[] _scores, Score _localUserScore, string _error)
		{
		}
        
        public bool ContainsGlobalID(string _globalId)
        {
			return false;
        }

        public void ShowAchievementsUI()
        {
        }
        
        public void ReportProgressWithGlobalID(string _achievementGID, int _point)
        {
        }

        /// <summary>
        /// Returns null, so callers need a null check before using the achievement.
        /// </summary>
        public Achievement CreateAchievementWithGlobalID(string _achievementGID)
        {
			return null;
        }

        public void LoadAchievementDescriptions()
        {
        }

        public void LoadAchievements()
        {
        }
    }

    ///<summary>
    /// プッシュ通知を管理
    ///</summary>
    public class FeatureNotification
    {
		/// <summary>
		/// Holds the IDs returned by ScheduleLocalNotification, oldest first, as strings. It only
		/// knows about notifications scheduled through this instance.
		/// </summary>
		private	System.Collections.ArrayList	scheduledNotifycationIDList = new System.Collections.ArrayList();
        public FeatureNotification()
        {
        }

        public void RegisterNotificationTypes(NotificationType _notificationTypes)
        {
            NPBinding.NotificationService.RegisterNotificationTypes(_notificationTypes);
        }

        public void RegisterRemoteNotifications()
        {
            NPBinding.NotificationService.RegisterForRemoteNotifications();
        }

        public void UnregisterRemoteNotifications()
        {
            NPBinding.NotificationService.UnregisterForRemoteNotifications();
        }

        public void RegisterScheduleLocalNotification(CrossPlatformNotification _notification)
        {
            // The ID returned by the service is the only handle for cancelling this notification
            // later, which is why it is kept in the list.
            string notifyId = NPBinding.NotificationService.ScheduleLocalNotification(_notification);
			scheduledNotifycationIDList.Add(notifyId);
        }

        public void CancelLocalNotification()
        {
			// Cancels only the oldest tracked notification, and does nothing when the list is
			// empty. With IDs A then B tracked, the first call cancels A and leaves B.
			if(scheduledNotifycationIDList.Count > 0)
			{
				var id = scheduledNotifycationIDList[0] as string;
				CancelLocalNotification(id);
			}
        }

		public void CancelLocalNotification(string _notificationId)
		{
			// The service is asked to cancel even when the ID is not tracked, so IDs scheduled
			// elsewhere can be cancelled too. The list is then trimmed if it held the ID.
			NPBinding.NotificationService.CancelLocalNotification(_notificationId);
			if(scheduledNotifycationIDList.Contains(_notificationId) == true)
			{
				scheduledNotifycationIDList.Remove(_notificationId);
			}
		}

        public void CancelAllLocalNotification()
        {
			// Clearing the list here keeps later single cancels from targeting IDs that the
			// service has already dropped.
			scheduledNotifycationIDList.Clear();
            NPBinding.NotificationService.CancelAllLocalNotification();
        }

        public void ClearNotifications()
        {
            // Unlike the cancel methods, this leaves the tracked ID list untouched.
            NPBinding.NotificationService.ClearNotifications();
        }

        /// <summary>
        /// Builds the notification but does not schedule it; pass the result to
        /// RegisterScheduleLocalNotification. FireDate uses local DateTime.Now, so a _fireAfterSec
        /// of 3600 fires one hour after this call.
        /// </summary>
        public CrossPlatformNotification CreateNotification(long _fireAfterSec, eNotificationRepeatInterval _repeatInterval)
        {
            // A dictionary consisting of key-value pairs can be sent to app and these will be available along with notification data.
            System.Collections.IDictionary dict = new System.Collections.Generic.Dictionary<string, string>();
            dict.Add("data", "custom data");
            
            var iosSpecificProperties = new CrossPlatformNotification.iOSSpecificProperties();
            iosSpecificProperties.HasAction = true;
            iosSpecificProperties.AlertAction = "alert action";
            
            var androidSpecificProperties = new CrossPlatformNotification.AndroidSpecificProperties();
            androidSpecificProperties.ContentTitle = "content title";
            androidSpecificProperties.TickerText = "ticker ticks over here";
            androidSpecificProperties.LargeIcon = "NativePlugins.png";
            
            // Create a notification object
            CrossPlatformNotification notification = new CrossPlatformNotification()
            {
                AlertBody       = "alert body",
                FireDate        = System.DateTime.Now.AddSeconds(_fireAfterSec),
                RepeatInterval  = _repeatInterval,
                SoundName       = "Notification.mp3",
                UserInfo        = dict,
                iOSProperties   = iosSpecificProperties,
                AndroidProperties   = androidSpecificProperties
            };
            return notification;
        }
    }
}
