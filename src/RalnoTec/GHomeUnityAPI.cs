/*
 * Bridges the game to an Android Java SDK through Unity's JNI wrappers. Each public call reads the
 * current activity from UnityPlayer, gets the SDK singleton through getInstance, and invokes a
 * Java method named by one of the string constants. Results come back through GHomeApiCallback,
 * which turns the Java map into a NameValueCollection with GHomeUnityUtil and passes it to the
 * caller's delegate. The static s_Initialized flag is shared by the init-flagged proxy, the JSON
 * handler OnInitialize and IsInitialized. UserInfo and its two wrappers read player state from
 * GameManager, pack it as JSON and submit it through DoExtend.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using SimpleJSON;
using UnityEngine;
using Saga;

namespace RalnoTec
{
	public class GHomeUnityAPI : MonoBehaviour
	{
		///
		/// sdk集成:网游平台分配的游戏Id
		/// 
		public const string SYZH_APPID = "YOUR_GAME_ID";
		
		/// <summary>
		/// Written by OnGHomeInitializeCallback and by any GHomeApiCallback built with
		/// isInitialized true. IsInitialized reads it.
		/// </summary>
		public static bool s_Initialized = false;
		
		private static string ChannelMarketCode = "A1";
		public static string curChannelMarketCode = "A1";

		/// <summary>
		/// Unity runs this once on load, creating a named GameObject with this component.
		/// DontDestroyOnLoad keeps it, and so the instance handlers, alive across scene changes.
		/// </summary>
		[RuntimeInitializeOnLoadMethod]
		private static void AutoInitialize()
		{
			GameObject go = new GameObject("GHomeUnityAPI", typeof(GHomeUnityAPI));
			DontDestroyOnLoad(go);
		}

		/// <summary>
		/// Code 0 marks both this class and GHomeIOS as initialized, and any other code clears
		/// both. Codes 1 and 4 additionally log out and send the player to START. Code 3 only sends
		/// them there, and other nonzero codes do nothing more.
		/// </summary>
		private void OnGHomeInitializeCallback(int code, string message, NameValueCollection data) {
			s_Initialized = code == 0;
			if(code == 0)
			{
				GHomeIOS.GetInstance()._isInitialized = true;
			}
			else
			{
				//初始化失败
				GHomeIOS.GetInstance()._isInitialized = false;
			}
			// The prompt and the return to START happen only if the logout callback reports 0. On
			// a failed logout the player stays where they are.
			if(code == 1 || code == 4)
			{
				Logout(delegate(int code1, string message1, NameValueCollection data1) {
					if(code1 == 0) {
						//弹框提示:请重新登录，返回游戏主界面
						MessageBox.Show("返回首页,请重新登录", delegate(object _obj2, MessageBoxConst.MsgBoxResult _res2) {
							SceneManager.Instance.LoadScene(SceneManager.SceneId.START, null);
						}, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
					}
				});
			} else if(code == 3) {
				// Skipped when already on START, so the prompt does not appear on the scene it
				// would return to.
				if(SceneManager.Instance.CurrentScene != SceneManager.SceneId.START)
				{
					//弹框提示:请重新登录，返回游戏主界面
					MessageBox.Show("返回首页,请重新登录", delegate(object _obj2, MessageBoxConst.MsgBoxResult _res2) {
						SceneManager.Instance.LoadScene(SceneManager.SceneId.START, null);
					}, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
				}
			}

		}
		
		/// <summary>
		/// Expects JSON such as {"code":0,"message":"m","data":{"k":"v"}}, which becomes the
		/// callback (0, "m", {k=v}). A missing code or data, or data that is not an object, returns
		/// without calling the handler. A missing message becomes an empty string.
		/// </summary>
		private void OnInitialize(string param) {
			JSONNode obj = JSONNode.Parse(param);
			if(obj == null) {
				return;
			}
			
			JSONNode code = obj["code"];
			if(code==null) {
				return;
			}
			
			int _code = code.AsInt;
			JSONNode message = obj["message"];
			string _message = string.Empty;
			if(message!=null) {
				_message = message.Value;
			}
			JSONNode data = obj["data"];
			if(data == null) {
				return;
			}
			
			JSONClass _data = data.AsObject;
			if(_data==null) {
				return;
			}
			
			// Each value is flattened to its string form, so the handler sees one string per key.
			NameValueCollection _collection = new NameValueCollection();
			List<string> keys = _data.GetKeys();
			foreach(string key in keys) {
				_collection[key] = _data [key].Value;
			}
			OnGHomeInitializeCallback (_code, _message, _collection);
		}
		
		#region interface methods
		
		public static bool IsInitialized() {
			return s_Initialized;
		}
		
		/// <summary>
		/// The proxy is built with isInitialized true, so s_Initialized is updated from the
		/// returned code before the caller's callback runs.
		/// </summary>
		public static void Initialize(string gameId, Action<int, string, NameValueCollection> callback) {
			// The using blocks dispose only the local Java references once the call returns. The
			// callback proxy is not disposed, so the SDK can still invoke it later.
			using(AndroidJavaObject currentActivity = s_UnityPlayer.GetStatic<AndroidJavaObject>(s_fieldCurrentActivity))
			using(AndroidJavaObject instance = s_GHome.CallStatic<AndroidJavaObject>(s_methodGetInstance))
			{
				instance.Call(s_methodInitialize, currentActivity, gameId, new GHomeApiCallback(callback, true));
			}
		}
		
		/// <summary>
		/// Success or failure comes only through the callback, with no return value.
		/// </summary>
		public static void Login(Action<int, string, NameValueCollection> callback) {
			using(AndroidJavaObject currentActivity = s_UnityPlayer.GetStatic<AndroidJavaObject>(s_fieldCurrentActivity))
			using(AndroidJavaObject instance = s_GHome.CallStatic<AndroidJavaObject>(s_methodGetInstance))
			{
				instance.Call(s_methodLogin, currentActivity, new GHomeApiCallback(callback));
			}
		}
		
		public static void Logout(Action<int, string, NameValueCollection> callback) {
			using(AndroidJavaObject currentActivity = s_UnityPlayer.GetStatic<AndroidJavaObject>(s_fieldCurrentActivity))
			using(AndroidJavaObject instance = s_GHome.CallStatic<AndroidJavaObject>(s_methodGetInstance))
			{
				instance.Call(s_methodLogout, currentActivity, new GHomeApiCallback(callback));
			}
		}

		/// <summary>
		/// The Java method receives the arguments in this order, so their order here must match its
		/// signature.
		/// </summary>
		public static void Pay(string orderId, string areaId, string productId, string extend, Action<int, string, NameValueCollection> callback) {
			using(AndroidJavaObject currentActivity = s_UnityPlayer.GetStatic<AndroidJavaObject>(s_fieldCurrentActivity))
			using(AndroidJavaObject instance = s_GHome.CallStatic<AndroidJavaObject>(s_methodGetInstance))
			{
				instance.Call(s_methodPay, currentActivity, orderId, areaId, productId, extend, new GHomeApiCallback(callback));
			}
		}
		
		public static void GetAreaConfig(Action<int, string, NameValueCollection> callback) {
			using(AndroidJavaObject currentActivity = s_UnityPlayer.GetStatic<AndroidJavaObject>(s_fieldCurrentActivity))
			using(AndroidJavaObject instance = s_GHome.CallStatic<AndroidJavaObject>(s_methodGetInstance))
			{
				instance.Call(s_methodGetAreaConfig, currentActivity, new GHomeApiCallback(callback));
			}
		}
		
		public static void GetProductConfig(Action<int, string, NameValueCollection> callback) {
			using(AndroidJavaObject currentActivity = s_UnityPlayer.GetStatic<AndroidJavaObject>(s_fieldCurrentActivity))
			using(AndroidJavaObject instance = s_GHome.CallStatic<AndroidJavaObject>(s_methodGetInstance))
			{
				instance.Call(s_methodGetProductConfig, currentActivity, new GHomeApiCallback(callback));
			}
		}
		
		/// <summary>
		/// Unlike the other calls, the app id is passed in by the caller rather than taken from
		/// SYZH_APPID.
		/// </summary>
		public static void GetTicket(string appId, string areaId, Action<int, string, NameValueCollection> callback) {
			using(AndroidJavaObject currentActivity = s_UnityPlayer.GetStatic<AndroidJavaObject>(s_fieldCurrentActivity))
			using(AndroidJavaObject instance = s_GHome.CallStatic<AndroidJavaObject>(s_methodGetInstance))
			{
				instance.Call(s_methodGetTicket, currentActivity, appId, areaId, new GHomeApiCallback(callback));
			}
		}
		
		public static void ScanQRCode(string extend, Action<int, string, NameValueCollection> callback) {
			using(AndroidJavaObject currentActivity = s_UnityPlayer.GetStatic<AndroidJavaObject>(s_fieldCurrentActivity))
			using(AndroidJavaObject instance = s_GHome.CallStatic<AndroidJavaObject>(s_methodGetInstance))
			{
				instance.Call(s_methodScanQRCode, currentActivity, extend, new GHomeApiCallback(callback));
			}
		}
		
		/// <summary>
		/// Takes no callback, so the caller gets no result or error code back from the SDK.
		/// </summary>
		public static void LoginArea(string areaId) {
			using(AndroidJavaObject currentActivity = s_UnityPlayer.GetStatic<AndroidJavaObject>(s_fieldCurrentActivity))
			using(AndroidJavaObject instance = s_GHome.CallStatic<AndroidJavaObject>(s_methodGetInstance))
			{
				instance.Call(s_methodLoginArea, currentActivity, areaId);
			}
		}
		
		/// <summary>
		/// The enum is sent as its underlying int, so the Java side must use the same numbering.
		/// </summary>
		public static void ShowFloatIcon(bool show, GHomePosition position) {
			using(AndroidJavaObject currentActivity = s_UnityPlayer.GetStatic<AndroidJavaObject>(s_fieldCurrentActivity))
			using(AndroidJavaObject instance = s_GHome.CallStatic<AndroidJavaObject>(s_methodGetInstance))
			{
				instance.Call(s_methodShowFloatIcon, currentActivity, show, (int)position);
			}
		}

		/// <summary>
		/// The collection is copied into a java.util.HashMap, which is disposed after the call. A
		/// null collection sends a null map.
		/// </summary>
		public static void DoExtend(GHomeCommand command, NameValueCollection data, Action<int, string, NameValueCollection> callback) {
			using(AndroidJavaObject currentActivity = s_UnityPlayer.GetStatic<AndroidJavaObject>(s_fieldCurrentActivity))
			using(AndroidJavaObject instance = s_GHome.CallStatic<AndroidJavaObject>(s_methodGetInstance))
			using(AndroidJavaObject map = GHomeUnityUtil.ConvertCollectionToAndroidMap(data))
			{
				instance.Call(s_methodDoExtend, currentActivity, (int)command, map, new GHomeApiCallback(callback));
			}
		}

		public static void DoExtend(GHomeCommand command, NameValueCollection param, Action<int, string, NameValueCollection> doExtendCallback, Action<int, string, NameValueCollection> doExtendLoginCallback, Action<int, string, NameValueCollection> doExtendLogoutCallback)
		{
		}

		/// <summary>
		/// Returns synchronously, and the activity reference is fetched but not passed to the Java
		/// method.
		/// </summary>
		public static string GetChannelCode() {
			using(AndroidJavaObject currentActivity = s_UnityPlayer.GetStatic<AndroidJavaObject>(s_fieldCurrentActivity))
			using(AndroidJavaObject instance = s_GHome.CallStatic<AndroidJavaObject>(s_methodGetInstance))
			{
				return instance.Call<string>(s_methodGetChannelCode);
			}
		}

		/// <summary>
		/// Calls a static method on the GamePlus class directly, without getInstance.
		/// </summary>
		public static string GetMarketCode() {
			return s_GPlus.CallStatic<string>("getMarketCode");
		}

		/// <summary>
		/// Collects the current role from GameManager and submits it with submitType "levelUp".
		/// Without a guild, the party name falls back to "无".
		/// </summary>
		public static void CommitUserInfo()
		{
			string roleId = GameManager.GetPlayer().playerId.ToString();
			string roleName = GameManager.GetPlayer().name.ToString();
			string roleLevel = GameManager.GetPlayer().level.ToString();
			string roleTime = GameManager.Instance.RoleCreateTime;
			string roleBalance = GameManager.GetPlayer().crystal.ToString();
			string roleUnion = "无";
			GuildData tempGuildData = GameManager.GetGuild().playerGuild;
			if(tempGuildData != null) {
				roleUnion = tempGuildData.name;
			} else {
				roleUnion = "无";
			}
			UserInfo (roleId, roleName, roleLevel, roleTime, roleBalance, roleUnion, "levelUp");
		}
		
		/// <summary>
		/// Uses the name given by the caller instead of the player record, takes balance and party
		/// from GameManager fields, and submits as "createRole".
		/// </summary>
		public static void CommitUserInfoWithName(string curRoleName)
		{
			string roleId = GameManager.GetPlayer().playerId.ToString();
			string roleLevel = GameManager.GetPlayer().level.ToString();
			string roleTime = GameManager.Instance.RoleCreateTime;
			string roleBalance = GameManager.Instance.roleBalance;
			string roleUnion = GameManager.Instance.partyName;
			UserInfo (roleId, curRoleName, roleLevel, roleTime, roleBalance, roleUnion, "createRole");
		}
		
		/// <summary>
		/// Packs the role fields into a JSON object with zoneId fixed at "1" and vipLevel at "0".
		/// It sends the result through DoExtend as the "data" entry next to ucAction
		/// "loginGameRole".
		/// </summary>
		public static void UserInfo(string id, string name, string level, string insert_time, string roleBalance, string partyName, string submitType)
		{
			// Only an empty party name is replaced. A null one passes through unchanged.
			if (partyName != null && partyName == string.Empty) {
				partyName = "无";
			}
			JSONClass obj = new JSONClass ();
			// If building the JSON throws, the method returns and nothing is submitted.
			try {
				obj.Add ("roleId", id);
				obj.Add ("roleName", name);
				obj.Add ("roleLevel", level);
				obj.Add ("zoneId", "1");
				obj.Add ("zoneName", "无");
				obj.Add ("roleCreateTime", insert_time);
				obj.Add ("submitType", submitType);
				obj.Add ("roleBalance", roleBalance);
				obj.Add ("partyName", partyName);
				obj.Add ("vipLevel", "0");
			} catch (Exception) {
				return;
			}
			JSONArray array = new JSONArray();
			array.Add("roleId", id);
			array.Add("roleName", name);
			array.Add("roleLevel", level);
			array.Add("zoneId", "1");
			array.Add("zoneName", "1");
			array.Add("roleCreateTime", insert_time);
			NameValueCollection data = new NameValueCollection();
			data.Add ("ucAction", "loginGameRole");
			data.Add ("data", obj.ToString ());
			
			// The empty callback discards the SDK's result, so submission failures are not
			// reported.
			RalnoTec.GHomeUnityAPI.DoExtend (GHomeCommand.EXTEND_COMMAND_SUBMIT_EXTEND_DATA, data, delegate(int code, string message, NameValueCollection data2) {
			});
		}
		#endregion
		
		#region internal delegates
		/// <summary>
		/// AndroidJavaProxy makes this object implement the Java interface named in the base
		/// constructor. Java invokes its methods by name, which is why toString and callback are
		/// lowercase.
		/// </summary>
		private class GHomeApiCallback : AndroidJavaProxy {
			private Action<int, string, NameValueCollection> m_callback;
			private bool m_isInitialized;
			
			public GHomeApiCallback(Action<int, string, NameValueCollection> callback) : base("com.snda.ghome.sdk.common.IGHomeApi$Callback") {
				m_callback = callback;
				m_isInitialized = false;
			}
			
			/// <summary>
			/// Only this overload can set the flag, and Initialize uses it to make the proxy update
			/// s_Initialized.
			/// </summary>
			public GHomeApiCallback(Action<int, string, NameValueCollection> callback, bool isInitialized) : base("com.snda.ghome.sdk.common.IGHomeApi$Callback") {
				m_callback = callback;
				m_isInitialized = isInitialized;
			}
			
			/// <summary>
			/// Answers Java's toString on the proxy with a fixed name.
			/// </summary>
			string toString() {
				return "RalnoTec.GHomeUnityAPI+GHomeApiCallback";
			}
			
			/// <summary>
			/// Updates s_Initialized before the user delegate runs, so the delegate already sees
			/// the new state. A null map becomes a null collection. When no delegate is set, the
			/// map is not converted.
			/// </summary>
			void callback(int code, string message, AndroidJavaObject data) {
				if (m_isInitialized) {
					s_Initialized = code == 0;
				}
				
				if (m_callback != null) {
					NameValueCollection columnData = GHomeUnityUtil.ConvertAndroidMapToCollection(data);
					m_callback(code, message, columnData);
				}
			}
		}
		#endregion

		/// <summary>
		/// These handles are created when the class is first used. All public calls depend on them
		/// and on the constant names below.
		/// </summary>
		private static readonly AndroidJavaClass s_UnityPlayer            = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		private const string s_classUnityPlayer                           = "com.unity3d.player.UnityPlayer";
		private const string s_fieldCurrentActivity                       = "currentActivity";
		
		private static readonly AndroidJavaClass s_GHome                  = new AndroidJavaClass("com.snda.ghome.sdk.GHome");
		private static readonly AndroidJavaClass s_GPlus                  = new AndroidJavaClass("com.ralnotec.gameplus.GamePlus");
		private const string s_classGHome                                 = "com.snda.ghome.sdk.GHome";
		private const string s_classGamePlus                              = "com.ralnotec.gameplus.GamePlus";
		/// <summary>
		/// Every public call goes through this static accessor to reach the SDK object instead of
		/// caching an instance.
		/// </summary>
		private const string s_methodGetInstance                          = "getInstance";
		
		/// <summary>
		/// These strings must match the Java method names exactly. A mismatch is found only when
		/// the call is made.
		/// </summary>
		private const string s_methodInitialize                           = "initialize";
		private const string s_methodLogin                                = "login";
		private const string s_methodLogout                               = "logout";
		private const string s_methodPay                                  = "pay";
		private const string s_methodGetAreaConfig                        = "getAreaConfig";
		private const string s_methodGetProductConfig                     = "getProductConfig";
		private const string s_methodGetTicket                            = "getTicket";
		private const string s_methodScanQRCode                           = "scanQRCode";
		private const string s_methodLoginArea                            = "loginArea";
		private const string s_methodShowFloatIcon                        = "showFloatIcon";
		private const string s_methodDoExtend                             = "doExtend";
		private const string s_methodGetChannelCode                       = "getChannelCode";
	}
}
