// Stand-in for VoxelBusters Native Plugins' NPBinding and its services (plugin not on this machine).
using System.Collections.Generic;

namespace VoxelBusters.NativePlugins
{
	public static class NPBinding
	{
		public static readonly NotificationService NotificationService = new NotificationService();
		public static readonly Utility Utility = new Utility();
		public static readonly Billing Billing = new Billing();
	}

	/// <summary>
	/// The device's notification service is not on this machine: nothing is registered or
	/// scheduled, scheduling gives no notification id, and no notification ever arrives.
	/// </summary>
	public class NotificationService
	{
		public delegate void ReceivedNotificationResponse(CrossPlatformNotification _notification);
		public delegate void RegisterForRemoteNotificationCompletion(string _deviceToken, string _error);

#pragma warning disable 67
		public static event ReceivedNotificationResponse DidLaunchWithLocalNotificationEvent;
		public static event ReceivedNotificationResponse DidLaunchWithRemoteNotificationEvent;
		public static event ReceivedNotificationResponse DidReceiveLocalNotificationEvent;
		public static event ReceivedNotificationResponse DidReceiveRemoteNotificationEvent;
#pragma warning restore 67
		public static event RegisterForRemoteNotificationCompletion DidFinishRegisterForRemoteNotificationEvent;

		public const string NOT_AVAILABLE = "Notifications are not available on this device.";

		public void RegisterNotificationTypes(NotificationType _notificationTypes)
		{
		}

		/// <summary>
		/// Answers at once that no device token can be had.
		/// </summary>
		public void RegisterForRemoteNotifications()
		{
			if (DidFinishRegisterForRemoteNotificationEvent != null)
			{
				DidFinishRegisterForRemoteNotificationEvent(null, NOT_AVAILABLE);
			}
		}

		public void UnregisterForRemoteNotifications()
		{
		}

		public string ScheduleLocalNotification(CrossPlatformNotification _notification)
		{
			return null;
		}

		public void CancelLocalNotification(string _notificationId)
		{
		}

		public void CancelAllLocalNotification()
		{
		}

		public void ClearNotifications()
		{
		}
	}

	/// <summary>
	/// There is no store application on this machine, so a store link opens nothing.
	/// </summary>
	public class Utility
	{
		public void OpenStoreLink(string _applicationID)
		{
		}
	}

	/// <summary>
	/// Billing answers as a device whose store cannot be reached: a product request comes back
	/// empty with an error, and a purchase fails unless a test has allowed that product itself.
	/// </summary>
	public class Billing
	{
		public delegate void ProductsRequestCompletion(BillingProduct[] _products, string _error);
		public delegate void TransactionInfoCompletion(BillingTransaction[] _transactions, string _error, string _responseCode);

		public const string STORE_UNREACHABLE = "The store could not be reached.";

		public static event ProductsRequestCompletion DidFinishProductsRequestEvent;
		public static event TransactionInfoCompletion DidReceiveTransactionInfoEvent;

		private readonly HashSet<string> allowedPurchases = new HashSet<string>();

		public void RequestForBillingProducts(BillingProduct[] _products)
		{
			if (DidFinishProductsRequestEvent != null)
			{
				DidFinishProductsRequestEvent(new BillingProduct[0], STORE_UNREACHABLE);
			}
		}

		/// <summary>
		/// For tests: lets the next purchases of this product go through.
		/// </summary>
		public void AllowPurchase(string _productIdentifier)
		{
			allowedPurchases.Add(_productIdentifier);
		}

		public void BuyProduct(string _productIdentifier)
		{
			BillingTransaction transaction = new BillingTransaction();
			transaction.ProductIdentifier = _productIdentifier;
			string error = null;
			if (allowedPurchases.Contains(_productIdentifier))
			{
				transaction.TransactionState = eBillingTransactionState.PURCHASED;
			}
			else
			{
				transaction.TransactionState = eBillingTransactionState.FAILED;
				transaction.Error = STORE_UNREACHABLE;
				error = STORE_UNREACHABLE;
			}
			if (DidReceiveTransactionInfoEvent != null)
			{
				DidReceiveTransactionInfoEvent(new BillingTransaction[] { transaction }, error, null);
			}
		}
	}

	public static class NPSettings
	{
		public class ApplicationSettings
		{
			public string StoreIdentifier { get; set; }
		}

		public static readonly ApplicationSettings Application = new ApplicationSettings();
	}
}
