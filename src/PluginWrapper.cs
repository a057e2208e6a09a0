/*
 * Lazily created singleton built on NativePluginWrapper that overrides its billing, notification
 * and game-service callbacks. When a product list arrives, the first product is shown in a message
 * box and is bought through NativePluginManager if the user presses OK. Transaction and consume
 * callbacks only display the first transaction or the purchase token, and every notification and
 * game-service callback is empty.
 */
using System;
using UnityEngine;
using VoxelBusters.NativePlugins;

using Toad;

namespace Saga
{
public class PluginWrapper : NativePluginWrapper
{
	private static PluginWrapper instance = null;
	private static object instanceLock = new object();

	public static PluginWrapper Instance
	{
		get {
			// The lock makes sure that concurrent first reads create a single instance. The
			// constructor is public, though, so other instances can still be created directly.
			lock(instanceLock) {
				if(instance == null) {
					instance = new PluginWrapper();
				}
				return instance;
			}
		}
	}

	public PluginWrapper()
	{
	}

	/// <summary>
	/// Only element 0 is used and _error is not checked, so an empty product array throws here.
	/// </summary>
	protected override void DidFinishProductsRequestEvent (BillingProduct [] _registryProductsList, string _error){
		MessageBox.Show(_registryProductsList[0].ToString(), null, (_sender, _result) => {
			if (MessageBoxConst.MsgBoxResult.OK.Equals(_result))
			{
				NativePluginManager.Instance.BuyBillingProduct(_registryProductsList[0].ProductIdentifier);
			}
		}, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK_CANCEL, MessageBox.WindowSize.DEFAULT);
	}

	protected override void DidReceiveTransactionInfoEvent (BillingTransaction[] _transactionList, string _error, string _responseCode){
		// Only the first transaction is displayed; _error and _responseCode are not examined.
		MessageBox.Show(_transactionList[0].ToString() );
	}

	protected override void DidReceiveConsumeInfoEvent (string _purchaseToken, string _error){
		MessageBox.Show(_purchaseToken);
	}

	protected override void DidLaunchWithLocalNotificationEvent (CrossPlatformNotification _notification){
	}

	protected override void DidLaunchWithRemoteNotificationEvent (CrossPlatformNotification _notification){
	}

	protected override void DidReceiveLocalNotificationEvent (CrossPlatformNotification _notification){
	}

	protected override void DidReceiveRemoteNotificationEvent (CrossPlatformNotification _notification){
	}

	protected override void DidFinishRegisterForRemoteNotificationEvent (string _deviceToken, string _error){
	}

	protected override void DidFinishGameServicesAuthenticateEvent (bool _success, string _error){
	}

	protected override void DidFinishGameServicesSignOutEvent (bool _success, string _error){
	}
}
}
