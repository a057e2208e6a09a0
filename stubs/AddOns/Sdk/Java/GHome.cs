// Stand-in for the GHome sign-in and payment SDK's Java class com.snda.ghome.sdk.GHome (SDK not on this machine).
using System;
using UnityEngine;

namespace PlatformSdkJava
{
	/// <summary>
	/// Answers as the sign-in service would for a guest on this machine, through the callback
	/// proxy the game hands in (its "callback(code, message, data)"): it initializes, logs in as
	/// the local guest with a fresh ticket, and logs out. It has no store: the product list can
	/// not be fetched and a payment is never made.
	/// </summary>
	public class GHome
	{
		public const int CODE_SUCCEED = WebAPI.CODE_SUCCEED;
		public const int CODE_STORE_UNREACHABLE = -1;
		public const int CODE_PAY_FAILED = -2;
		public const int CODE_NOT_AVAILABLE = -3;
		// answered to a command this service has no page or feature for
		public const int CODE_FEATURE_NOT_IMPLEMENTED = -10869613;

		public const string GUEST_USER_ID = "local-guest";
		public const string CHANNEL_CODE = "A1";

		private static GHome instance;

		private bool initialized;
		private string userId;
		private string ticket;
		private string areaId;

		public static GHome getInstance()
		{
			if (instance == null)
			{
				instance = new GHome();
			}
			return instance;
		}

		public void initialize(Activity _activity, string _gameId, AndroidJavaProxy _callback)
		{
			initialized = true;
			Answer(_callback, CODE_SUCCEED, "initialized", new JavaHashMap());
		}

		public void login(Activity _activity, AndroidJavaProxy _callback)
		{
			if (!initialized)
			{
				Answer(_callback, (int)WebAPI.ErrorCode.ERROR_INIT_ACCOUNT_NOT_LOGIN, "not initialized", new JavaHashMap());
				return;
			}
			userId = GUEST_USER_ID;
			ticket = Guid.NewGuid().ToString("N");
			JavaHashMap data = new JavaHashMap();
			data.put("userid", userId);
			data.put("ticket", ticket);
			Answer(_callback, CODE_SUCCEED, "logged in as guest", data);
		}

		public void logout(Activity _activity, AndroidJavaProxy _callback)
		{
			userId = null;
			ticket = null;
			Answer(_callback, CODE_SUCCEED, "logged out", new JavaHashMap());
		}

		public void pay(Activity _activity, string _orderId, string _areaId, string _productId, string _extend, AndroidJavaProxy _callback)
		{
			JavaHashMap data = new JavaHashMap();
			data.put("orderId", _orderId);
			Answer(_callback, CODE_PAY_FAILED, "payment is not available", data);
		}

		public void getAreaConfig(Activity _activity, AndroidJavaProxy _callback)
		{
			Answer(_callback, CODE_NOT_AVAILABLE, "area config is not available", new JavaHashMap());
		}

		public void getProductConfig(Activity _activity, AndroidJavaProxy _callback)
		{
			Answer(_callback, CODE_STORE_UNREACHABLE, "the store could not be reached", new JavaHashMap());
		}

		/// <summary>
		/// Gives the ticket of the current login; without a login there is none.
		/// </summary>
		public void getTicket(Activity _activity, string _appId, string _areaId, AndroidJavaProxy _callback)
		{
			if (ticket == null)
			{
				Answer(_callback, (int)WebAPI.ErrorCode.ERROR_INIT_ACCOUNT_NOT_LOGIN, "not logged in", new JavaHashMap());
				return;
			}
			JavaHashMap data = new JavaHashMap();
			data.put("userid", userId);
			data.put("ticket", ticket);
			Answer(_callback, CODE_SUCCEED, "ticket", data);
		}

		public void scanQRCode(Activity _activity, string _extend, AndroidJavaProxy _callback)
		{
			Answer(_callback, CODE_NOT_AVAILABLE, "no camera", new JavaHashMap());
		}

		public void loginArea(Activity _activity, string _areaId)
		{
			areaId = _areaId;
		}

		/// <summary>
		/// Nothing is drawn on this machine, so there is no icon to show.
		/// </summary>
		public void showFloatIcon(Activity _activity, bool _show, int _position)
		{
		}

		/// <summary>
		/// Takes the game's extend data; has no exit page of its own.
		/// </summary>
		public void doExtend(Activity _activity, int _command, JavaHashMap _data, AndroidJavaProxy _callback)
		{
			if (_command == (int)GHomeCommand.EXTEND_COMMAND_SUBMIT_EXTEND_DATA)
			{
				Answer(_callback, CODE_SUCCEED, "submitted", new JavaHashMap());
				return;
			}
			Answer(_callback, CODE_FEATURE_NOT_IMPLEMENTED, "not implemented", new JavaHashMap());
		}

		public string getChannelCode()
		{
			return CHANNEL_CODE;
		}

		private static void Answer(AndroidJavaProxy _callback, int _code, string _message, JavaHashMap _data)
		{
			if (_callback != null)
			{
				_callback.Invoke("callback", new object[] { _code, _message, _data });
			}
		}
	}

	/// <summary>
	/// com.ralnotec.gameplus.GamePlus: the market this build is published on.
	/// </summary>
	public class GamePlus
	{
		public static string getMarketCode()
		{
			return GHome.CHANNEL_CODE;
		}
	}
}
