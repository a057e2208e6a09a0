using VoxelBusters.NativePlugins;

namespace Toad
{
	/// <summary>
	/// Receiver of the native plugin's events. NativePluginManager registers it for the features
	/// in use; a subclass overrides the handlers it needs, the others do nothing.
	/// </summary>
	public abstract class NativePluginWrapper
	{
		#region Billing
		public void RegisterBillingEvent()
		{
			Billing.DidFinishProductsRequestEvent += DidFinishProductsRequestEvent;
			Billing.DidReceiveTransactionInfoEvent += DidReceiveTransactionInfoEvent;
		}

		public void UnregisterBillingEvent()
		{
			Billing.DidFinishProductsRequestEvent -= DidFinishProductsRequestEvent;
			Billing.DidReceiveTransactionInfoEvent -= DidReceiveTransactionInfoEvent;
		}

		protected virtual void DidFinishProductsRequestEvent(BillingProduct[] _registryProductsList, string _error)
		{
		}

		protected virtual void DidReceiveTransactionInfoEvent(BillingTransaction[] _transactionList, string _error, string _responseCode)
		{
		}

		/// <summary>
		/// The plugin reports no consumption of its own; a purchase consumed by the game comes
		/// back through its transaction information.
		/// </summary>
		protected virtual void DidReceiveConsumeInfoEvent(string _purchaseToken, string _error)
		{
		}
		#endregion

		#region Notification
		public void RegisterNotificationEvent()
		{
			NotificationService.DidLaunchWithLocalNotificationEvent += DidLaunchWithLocalNotificationEvent;
			NotificationService.DidLaunchWithRemoteNotificationEvent += DidLaunchWithRemoteNotificationEvent;
			NotificationService.DidReceiveLocalNotificationEvent += DidReceiveLocalNotificationEvent;
			NotificationService.DidReceiveRemoteNotificationEvent += DidReceiveRemoteNotificationEvent;
			NotificationService.DidFinishRegisterForRemoteNotificationEvent += DidFinishRegisterForRemoteNotificationEvent;
		}

		public void UnregisterNotificationEvent()
		{
			NotificationService.DidLaunchWithLocalNotificationEvent -= DidLaunchWithLocalNotificationEvent;
			NotificationService.DidLaunchWithRemoteNotificationEvent -= DidLaunchWithRemoteNotificationEvent;
			NotificationService.DidReceiveLocalNotificationEvent -= DidReceiveLocalNotificationEvent;
			NotificationService.DidReceiveRemoteNotificationEvent -= DidReceiveRemoteNotificationEvent;
			NotificationService.DidFinishRegisterForRemoteNotificationEvent -= DidFinishRegisterForRemoteNotificationEvent;
		}

		protected virtual void DidLaunchWithLocalNotificationEvent(CrossPlatformNotification _notification)
		{
		}

		protected virtual void DidLaunchWithRemoteNotificationEvent(CrossPlatformNotification _notification)
		{
		}

		protected virtual void DidReceiveLocalNotificationEvent(CrossPlatformNotification _notification)
		{
		}

		protected virtual void DidReceiveRemoteNotificationEvent(CrossPlatformNotification _notification)
		{
		}

		protected virtual void DidFinishRegisterForRemoteNotificationEvent(string _deviceToken, string _error)
		{
		}
		#endregion

		#region Game services
		/// <summary>
		/// Game services answer their calls directly (NativePluginManager.AuthenticateGameServices
		/// returns the result), so there is no plugin event to register.
		/// </summary>
		public void RegisterGameServicesEvent()
		{
		}

		public void UnregisterGameServicesEvent()
		{
		}

		protected virtual void DidFinishGameServicesAuthenticateEvent(bool _success, string _error)
		{
		}

		protected virtual void DidFinishGameServicesSignOutEvent(bool _success, string _error)
		{
		}
		#endregion
	}
}
