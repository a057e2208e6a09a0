/*
 * Links the player to an external account through an authorization redirect that comes back as a
 * custom URL scheme. It has two flows, and the shared processId field picks which one
 * RunProcessByScheme follows. In the REGIST_USER flow the redirect's code goes to the game server,
 * and a successful reply chains into a user-registration request. In the SYNC_USER flow,
 * SetSyncUserSettings must run first to store the auth URL and callback. The redirect then starts
 * Authentication, and SendSyncUser sends the stored code to the auth server; the reply saves the
 * returned account. A loading indicator is shown when each flow starts and is hidden on its
 * failure or final reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Saga
{
	public class AteamidManager : Singleton<AteamidManager>
	{
		public enum ProcessId
		{
			REGIST_USER,
			SYNC_USER
		}

		/// <summary>
		/// 通信結果取得処理デリゲート
		/// </summary>
		public delegate PacketResult receiveDelegate(IMessage _msg);

		public string clientId { get; private set; }
		public string ateamidUrl { get; private set; }
		public string ateamidHomeUrl { get; private set; }
		public bool initilized { get; private set; }
		/// <summary>
		/// True from the moment a SYNC_USER redirect is accepted until SendSyncUser runs.
		/// </summary>
		public bool syncUserFlag { get; private set; }
		/// <summary>The authorization request's state, which its redirect must bring back.</summary>
		public string state { get; private set; }
		/// <summary>
		/// Holds the whole matching segment with its prefix, for example "code=cd2346", not only
		/// the value.
		/// </summary>
		private string code;
		private string authUrl;

		private System.Action<object, int>		registResultCallback;
		private System.Action<object, IMessage>	performResultCallback;
		private SessionBase.EventHandler		packetDispatchHandler = null;

		/// <summary>
		/// Defaults to REGIST_USER. CheckToken and SetSyncUserSettings overwrite it, so whichever
		/// ran last decides how the next redirect is handled.
		/// </summary>
		private AteamidManager.ProcessId		processId = AteamidManager.ProcessId.REGIST_USER;

		public AteamidManager() 
		{
			initilized = false;
			Initilize();
		}

		public void Initilize() 
		{
			syncUserFlag = false;
			// A new state is made on every Initilize, so a redirect answering an earlier request
			// fails the check in RunProcessByScheme.
			state = Guid.NewGuid().ToString("N");
			// The guard keeps repeated Initilize calls from registering the packet handler a
			// second time.
			if (this.packetDispatchHandler == null)
			{
				this.packetDispatchHandler = Network.Instance.GetPacketHandler<AteamidManager>(this);
				Network.Instance.RegisterPacketHandler(this.packetDispatchHandler);
			}
			clientId = String.Empty;
			ateamidUrl = String.Empty;
			ateamidHomeUrl = String.Empty;
			if (Debug.isDebugBuild)
			{
				clientId = String.Empty;
				ateamidUrl = String.Empty;
				ateamidHomeUrl = String.Empty;
			}
		}

		/// <summary>
		/// When a callback is given, the loading indicator stays visible after the reply; hiding it
		/// is then left to the callback.
		/// </summary>
		public void CheckToken(System.Action<object, int> _resultCallback=null, AteamidManager.ProcessId _processId=AteamidManager.ProcessId.REGIST_USER)
		{
			LoadingManager.Instance.ShowLoading(1f);
			this.processId = _processId;
			registResultCallback = _resultCallback;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_ZALTEVIK_ID_CONFIRM_ACCESS_TOKEN));
		}

		[PacketDispatch(PacketConst.PK_ZALTEVIK_ID_CONFIRM_ACCESS_TOKEN)]
		public PacketResult ReceivedCheckToken(IMessage _msg)
		{
			if (registResultCallback != null)
			{
				registResultCallback(this, _msg.StateCode);
			}
			else {
				LoadingManager.Instance.HideLoading();
			}
			return PacketResult.SUCCESS;
		}

		public void SetSyncUserSettings(
			string authUrl
			, System.Action<object, IMessage> _resultCallback = null
		) {
			this.authUrl = authUrl;
			this.performResultCallback = _resultCallback;
			this.processId = ProcessId.SYNC_USER;
		}

		public bool RunProcessByScheme(string _scheme)
		{
			LoadingManager.Instance.ShowLoading(1f);
			//ateamid://?code=cd2346
			string[] _splitByQuestion = _scheme.Split(new char[] { '/', '?', '&' });
			// The first segment must equal "ateamid" exactly, and one segment must equal "state="
			// plus the current state exactly.
			if (_splitByQuestion.Length < 2 || _splitByQuestion[0] != "ateamid" || Array.IndexOf(_splitByQuestion, "state=" + state) < 0) {
				LoadingManager.Instance.HideLoading();
				return false;
			}

			foreach (string _s in _splitByQuestion) {
				// Contains is used, so the first segment holding "code=" anywhere is taken, and
				// the method returns right after it.
				if (_s.Contains("code=")) {
					code = _s;
					switch (this.processId) {
					case ProcessId.REGIST_USER:
						Dictionary<string, object> _data = new Dictionary<string, object>() {
							{ "code", _s }
						};
						// The value sent is the full segment, still carrying its "code=" prefix.
						Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_ZALTEVIK_ID_REGIST_ACCESS_TOKEN, _data));
						return true;
					case AteamidManager.ProcessId.SYNC_USER:
						this.syncUserFlag = true;
						Authentication.Instance.Auth(authUrl);
						return true;
					default:
						break;
					}
				}
			}
			// Reached when no segment holds "code=".
			LoadingManager.Instance.HideLoading();
			return false;
		}

		[PacketDispatch(PacketConst.PK_ZALTEVIK_ID_REGIST_ACCESS_TOKEN)]
		public PacketResult ReceivedGetToken(IMessage _msg)
		{
			// On success the loading indicator stays up, because the chain continues;
			// ReceivedRegistUser hides it.
			bool isSuccess = false;
			if ( _msg.IsStateOK )
			{
				isSuccess = true;
				this.SendRegistUser();
			}
			else {
				TransferAteamidEndDialog.Show(_msg.StateCode, null);
			}
			if (!isSuccess)
			{
				LoadingManager.Instance.HideLoading();
			}
			return PacketResult.SUCCESS;
		}

		public void SendRegistUser()
		{
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_ZALTEVIK_ID_REGIST_USER));
		}

		[PacketDispatch(PacketConst.PK_ZALTEVIK_ID_REGIST_USER)]
		public PacketResult ReceivedRegistUser(IMessage _msg)
		{
			if (_msg.IsStateOK)
			{
				// The registered marker is stored only on success, but the result dialog is shown
				// with the state code either way.
				EncryptedPlayerPrefs.SetString("transfer_registered", "transfer_registered");
				EncryptedPlayerPrefs.Save();
			}
			TransferAteamidEndDialog.Show(_msg.StateCode, null);
			LoadingManager.Instance.HideLoading();
			return PacketResult.SUCCESS;
		}

		public void SendSyncUser()
		{
			this.syncUserFlag = false;
			// The Dictionary indexer throws KeyNotFoundException if any of the read keys is
			// missing.
			Dictionary<string, string> _deviceInfo = DeviceInfo.GetDeviceInfo();
			var _osVersion = _deviceInfo["operatingSystem"];
			var _deviceName = _deviceInfo["deviceModel"];
			Network.Instance.AuthServer.Send(
				PacketMessage.Create(PacketConst.PK_ZALTEVIK_ID_SYNC_USER,
				new Dictionary<string, object>() {
				{ "code", code },
				{ "device_id", _deviceInfo["deviceUniqueIdentifier"] },
				{ "platform_id", SystemConst.PLATFORM_ANDROID },
				{ "os_version", _osVersion },
				{ "device_name", _deviceName },
				{ "locale_id", _deviceInfo["localeId"].ToInt() },
				{ "locale", _deviceInfo["locale"] },
				{ "time_zone", _deviceInfo["timeZone"] }
			}));
		}

		[PacketDispatch(PacketConst.PK_ZALTEVIK_ID_SYNC_USER)]
		public PacketResult ReceivedSyncUser(IMessage _msg)
		{
			if (_msg.IsStateOK)
			{
				Account _account = new Account();
				// AccountId
				if (_msg.MessageData.ContainsKey("account_id")) {
					// Each value is Base64-decoded and then RC4-decrypted with the shared key. A
					// field the reply lacks keeps the Account default.
					byte[] _bytes = System.Convert.FromBase64String(_msg.MessageData["account_id"].ToString());
					RC4 _rc4DecodeA = new RC4();
					_rc4DecodeA.SetKey(RSAUtils.SharedKey);
					_account.accountId = _rc4DecodeA.Decrypt(_bytes);
				}
				// Hash
				if (_msg.MessageData.ContainsKey("hashcode")) {
					byte[] _bytes = System.Convert.FromBase64String(_msg.MessageData["hashcode"].ToString());
					RC4 _rc4DecodeA = new RC4();
					_rc4DecodeA.SetKey(RSAUtils.SharedKey);
					_account.hash = _rc4DecodeA.Decrypt(_bytes);
				}
				if (_msg.MessageData.ContainsKey("player_id")) {
					// Convert.ToInt32 throws if the value is not an integer string.
					_account.playerId = System.Convert.ToInt32(_msg.MessageData["player_id"].ToString());
				}
				if (_msg.MessageData.ContainsKey("time_zone")) {
					_account.timeZone = _msg.MessageData["time_zone"].ToString();
				}

				//保存
				_account.SaveForVolatileStorage(true);
				_account.SaveForInvolatileStorage(true);
				EncryptedPlayerPrefs.SetString("transfer_registered", "transfer_registered");
				EncryptedPlayerPrefs.Save();
			}
			// This runs on both success and failure, and the callback gets the raw message so it
			// can check the state itself.
			LoadingManager.Instance.HideLoading();
			if (this.performResultCallback != null) {
				this.performResultCallback(this, _msg);
			}

			return PacketResult.SUCCESS;
		}
	}
}
