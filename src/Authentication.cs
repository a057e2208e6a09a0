/*
 * Runs the client's login handshake with the authentication server and keeps the web page URLs and
 * maintenance state that the server reports. AuthVersionCheck is a coroutine that connects, waits
 * up to 30 seconds for a version-check reply, applies the resource address, web URLs and any new
 * auth server address, and repeats against the new server when one is given. Auth instead clears
 * every connection, registers this object's PacketDispatch methods and connects. Replies then
 * drive a chain: version check, hello, RSA key exchange, RC4-encrypted account data, and finally
 * the account reply. That reply saves the account, points the game server at the returned address
 * and reports to the stored callback.
 */
using MiniJSON;
using Saga;
using RalnoTec;
using System;
using System.Collections;
using System.Collections.Generic;
using Toad.XMPP;
using UnityEngine;

namespace Saga
{
    /// <summary>
    /// A Unity singleton component that stays inactive except while an Auth handshake is running.
    /// </summary>
    public class Authentication : MonoBehaviour
    {
        /// <summary>
        /// The one live component, set either by the Instance getter or by the first Awake.
        /// </summary>
        private static Authentication instance = null;

        private string authUrl;

        /// <summary>
        /// Receives every end of an Auth handshake: a failed reply passed straight through, or a
        /// synthetic message built in ReceiveAuthInformation.
        /// </summary>
        private Action<IMessage> authCallback; 
        /// <summary>
        /// Six web page URLs, starting from fixed defaults; SetWwwUrls replaces them per key with
        /// values from a server reply.
        /// </summary>
        public Dictionary<string, string> wwwUrls { get; private set; } 
        /// <summary>
        /// Non-null while this object's dispatch methods are registered with Network; Auth
        /// registers them once and ReceiveAuthInformation unregisters them.
        /// </summary>
        private SessionBase.EventHandler packetDispatchHandler;

        public static bool IsDeveloperMode = false;

        /// <summary>
        /// Filled by VersionCheckHandler, where the first matching packet wins, then read and
        /// cleared by AuthVersionCheckCoroutine.
        /// </summary>
        private IMessage versionCheckResultMsg;
        /// <summary>
        /// A single deadline covers both connecting and waiting for the reply, so a slow connect
        /// leaves less time for the reply.
        /// </summary>
        private const float VersionCheckTimeoutSeconds = 30f;
        public static Authentication Instance
        {
            get
            {
                // AddComponent runs Awake at once on the new active object, so Awake assigns
                // instance and calls Initialize before this assignment stores the same component
                // again.
                if (instance == null)
                {
                    var go = new GameObject();
                    go.name = "Authentication";
                    instance = go.AddComponent<Authentication>();
                    DontDestroyOnLoad(go);
                }
                return instance;
            }
        }

        public int MaintenanceMode
        {
            get; private set;
        }

        public string MaintenanceEndDate
        {
            get; private set;
        }

        /// <summary>
        /// Keeps the first component. Any later duplicate, for example one placed in a scene,
        /// destroys its own GameObject.
        /// </summary>
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                Initialize();
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Clears callback and maintenance state and deactivates the object. Auth reactivates it,
        /// which matters because ExchangeKey is started with this object's StartCoroutine, and
        /// Unity cannot start a coroutine on an inactive object.
        /// </summary>
        private void Initialize()
        {
			this.authCallback = null;
			this.MaintenanceMode = 0;
			this.MaintenanceEndDate = null;

            gameObject.SetActive(false);

			wwwUrls = new Dictionary<string, string>()
			{
				{ "information_url", string.Format("{0}/information/top", "http://203.0.113.10/web/saga") },
				{ "terms_url", string.Format("{0}/terms/top", "http://203.0.113.10/web/saga") },
				{ "terms_ver_url", string.Format("{0}/terms/version", "http://203.0.113.10/web/saga") },
				{ "support_url", string.Format("{0}/support/top", "http://203.0.113.10/web/saga") },
				{ "help_top_url", string.Format("{0}/help/top", "http://203.0.113.10/web/saga") },
				{ "help_detail_url", string.Format("{0}/help/detail", "http://203.0.113.10/web/saga") }
			};
		}

		/// <summary>
		/// Does nothing when no callback was given to Auth.
		/// </summary>
		public void NotifyAuthCallback(IMessage _msg)
        {
            if (authCallback != null)
            {
                authCallback(_msg);
            }
        }

        /// <summary>
        /// Sets the auth server address before checking, so the first connection goes to _authUrl.
        /// </summary>
        public IEnumerator AuthVersionCheck(string _authUrl, MonoBehaviour _loader, Action _callback)
        {
            Network.Instance.AuthServer.Url = _authUrl;
            yield return AuthVersionCheck(_loader, _callback);
        }

        /// <summary>
        /// _callback runs after the check whatever its outcome, including when there is no network
        /// or the wait timed out.
        /// </summary>
        public IEnumerator AuthVersionCheck(MonoBehaviour _loader, Action _callback = null)
        {
            yield return AuthVersionCheckCoroutine(_loader);
            if (_callback != null) _callback();
        }

        /// <summary>
        /// Performs one version check. A reply that carries a new auth server address makes it
        /// recurse against that server.
        /// </summary>
        private IEnumerator AuthVersionCheckCoroutine(MonoBehaviour _loader)
        {
            Debug.Log("AuthVersionCheckCoroutine()");

            bool needVersionCheck = false;

            // ネットワークに接続していない場合は何もしない
            if (!(Application.internetReachability != NetworkReachability.NotReachable)) yield break;

            // The handler is registered before connecting so a reply that arrives right after
            // connect is not missed, and the old result is cleared so a stale reply is never used.
            Network.Instance.AuthServer.RegisterEventHandler(VersionCheckHandler);
            versionCheckResultMsg = null;

            // Drops any open connection so that the check runs on a fresh connection to the
            // current Url.
            if (Network.Instance.AuthServer.IsConnected())
            {
                Debug.Log("SAGA AUTH HTTP DISCONNECT");
                Network.Instance.AuthServer.Disconnect();
            }

            // For example, if this starts at realtimeSinceStartup 10 the deadline is 40; if
            // connecting takes 5 seconds, 25 seconds remain for the reply. Real time is not
            // affected by Time.timeScale.
            float deadline = Time.realtimeSinceStartup + VersionCheckTimeoutSeconds;
            Network.Instance.AuthServer.Connect();
            // If the connection never opens, this loop ends at the deadline, the next loop ends at
            // once, and msg stays null, so nothing is applied.
            while (!(Network.Instance.AuthServer.IsConnected()) && Time.realtimeSinceStartup < deadline)
            {
                yield return null;
            }

            while (versionCheckResultMsg == null && Time.realtimeSinceStartup < deadline)
            {
                yield return null;
            }
            // The result is taken and the field cleared together, so a late reply during the
            // recursion below is not used twice.
            IMessage msg = versionCheckResultMsg;
            versionCheckResultMsg = null;

            // レスポンスを受け取ったならばそれを解析する
            if (msg != null && msg.IsStateOK)
            {
                
				// resource
				if (msg.MessageData.ContainsKey("res_addr") && msg.MessageData.ContainsKey("res_hash"))
                {
                    // The resource address and hash are applied only when both keys are present.
                    Singleton<ResourceManager>.Instance.SetResUrl(msg.MessageData["res_addr"].ToString(), msg.MessageData["res_hash"].ToString());
                }

                // The web URLs are applied on every OK reply, even one that also redirects.
                SetWwwUrls(msg);

                if (msg.MessageData.ContainsKey("auth_addr") && msg.MessageData.ContainsKey("auth_port"))
                {
                    authUrl = string.Format("ws://{0}:{1}", msg.MessageData["auth_addr"].ToString(), msg.MessageData["auth_port"].ToString());
                    EncryptedPlayerPrefs.SetString("vcon_auth_server", authUrl);

                    Network.Instance.AuthServer.Url = authUrl;

                    // The check repeats each time a reply carries both auth_addr and auth_port.
                    needVersionCheck = true;
                }
            }

            // The connection is closed after every check, whether it succeeded or not.
            if (Network.Instance.AuthServer.IsConnected())
            {
                Debug.Log("SAGA AUTH HTTP DISCONNECT");
                Network.Instance.AuthServer.Disconnect();
            }

            // The handler is unregistered before recursing; the nested call registers it again.
            Network.Instance.AuthServer.UnregisterEventHandler(VersionCheckHandler);

            if (needVersionCheck)
            {
                yield return AuthVersionCheckCoroutine(_loader);
            }
        }

        /// <summary>
        /// Only version-check packets count, and only the first one after the field was cleared.
        /// </summary>
        private void VersionCheckHandler(IMessage _msg)
        {
            // VersionCheckResult でなければ何もしない
            if (_msg.PacketType != PacketConst.PK_AUTH_VERSION_CHECK) return;
            // 既に受け取っているのだったら何もしない
            if (versionCheckResultMsg != null) return;
            // 受け取っていなかったるんるん♪
            versionCheckResultMsg = _msg;
        }

        /// <summary>
        /// Rebuilds the defaults on each call, so any key missing from this message goes back to
        /// its default instead of keeping a value from an earlier reply.
        /// </summary>
        private void SetWwwUrls(IMessage _msg)
        {
				wwwUrls = new Dictionary<string, string>()
				{
					{ "information_url", string.Format("{0}/information/top", "http://203.0.113.10/web/saga") },
					{ "terms_url", string.Format("{0}/terms/top", "http://203.0.113.10/web/saga") },
					{ "terms_ver_url", string.Format("{0}/terms/version", "http://203.0.113.10/web/saga") },
					{ "support_url", string.Format("{0}/support/top", "http://203.0.113.10/web/saga") },
					{ "help_top_url", string.Format("{0}/help/top", "http://203.0.113.10/web/saga") },
					{ "help_detail_url", string.Format("{0}/help/detail", "http://203.0.113.10/web/saga") }
				};

			// The keys are copied into a list first, because assigning through the dictionary
			// while enumerating its Keys would throw InvalidOperationException.
			List<string> urlList = new List<string>(wwwUrls.Keys);
            for (int i = 0; i < urlList.Count; ++i)
            {
                string urlKey = urlList[i];
                // Only the six known keys are read; other keys in the message are ignored.
                if (!_msg.MessageData.ContainsKey(urlKey)) continue;

                wwwUrls[urlKey] = _msg.MessageData[urlKey].ToString();
            }
        }

        /// <summary>
        /// Starts the handshake. All three connections are closed so that no earlier session
        /// overlaps it. The reply to the connection then enters the chain through
        /// ReceiveVersionCheck.
        /// </summary>
        public void Auth(string _authUrl, Action<IMessage> _authCallback = null)
        {
            if (Network.Instance.AuthServer.IsConnected())
            {
                Debug.Log("SAGA AUTH HTTP DISCONNECT");
                Network.Instance.AuthServer.Disconnect();
            }

            if (Network.Instance.GameServer.IsConnected())
            {
                Network.Instance.GameServer.Disconnect();
            }

            if (Network.Instance.ConnectBattleServer.IsConnected())
            {
                Debug.Log("ConnectBattleServer Disconnect()");
                Network.Instance.ConnectBattleServer.Disconnect();
            }

            // The object is activated here so that ReceiveAuthHello can start its coroutine later.
            if (!gameObject.activeSelf) gameObject.SetActive(true);

            // The guard prevents double registration when Auth is called again from
            // ReceiveVersionCheck to follow a redirect.
            if (packetDispatchHandler == null)
            {
                packetDispatchHandler = Network.Instance.GetPacketHandler<Authentication>(this);
                Network.Instance.RegisterPacketHandler(packetDispatchHandler);
            }

            // This replaces any earlier callback. A redirect passes the current callback back in,
            // so the callback is kept.
            this.authCallback = _authCallback;

            Network.Instance.AuthServer.Url = _authUrl;
            Network.Instance.AuthServer.Connect();
        }

        /// <summary>
        /// The first step of the handshake chain.
        /// </summary>
        [PacketDispatch(PacketConst.PK_AUTH_VERSION_CHECK)]
        public PacketResult ReceiveVersionCheck(IMessage _msg)
        {
            // A failed state ends the chain. The raw reply goes to the callback and the connection
            // is left as it is.
            if (!_msg.IsStateOK)
            {
				NotifyAuthCallback(_msg);
                return PacketResult.SUCCESS;
            }

            if (_msg.MessageData.ContainsKey("res_addr") && _msg.MessageData.ContainsKey("res_hash"))
            {
                Singleton<ResourceManager>.Instance.SetResUrl(_msg.MessageData["res_addr"].ToString(), _msg.MessageData["res_hash"].ToString());
            }

            // A redirect reconnects through Auth to the new server and skips hello; that server's
            // version check starts the chain again. The web URLs are not updated on this path.
            if (_msg.MessageData.ContainsKey("auth_addr") && _msg.MessageData.ContainsKey("auth_port"))
            {
                authUrl = string.Format("ws://{0}:{1}", _msg.MessageData["auth_addr"].ToString(), _msg.MessageData["auth_port"].ToString());
                EncryptedPlayerPrefs.SetString("vcon_auth_server", authUrl);
                Auth(authUrl, authCallback);
                return PacketResult.SUCCESS;
            }

			SetWwwUrls(_msg);

            var deviceInfo = DeviceInfo.GetDeviceInfo();

            // Hello carries only the device's time zone.
            Network.Instance.AuthServer.Send(PacketMessage.Create(PacketConst.PK_AUTH_HELLO,
                new Dictionary<string, object>{{"time_zone", deviceInfo["timeZone"]}}));

            return PacketResult.SUCCESS;
        }

        /// <summary>
        /// A new RSA key pair is made for each handshake. The coroutine polls once per frame, with
        /// no time limit, until the pair exists, then sends the public key as PEM.
        /// </summary>
        private IEnumerator ExchangeKey()
        {
            RSAUtils.ClearKeyPair();
            RSAUtils.CreatePublicAndPrivateKeyPair();

            while (RSAUtils.RsaKeyPair == null)
            {
                yield return null;
            }

            Network.Instance.AuthServer.Send(PacketMessage.Create(PacketConst.PK_AUTH_KEY_EXCHANGE,
                                                                    new Dictionary<string, object> { { "rsa_public_key", RSAUtils.PublicKeyPem } }));
        }

        /// <summary>
        /// An OK reply starts the key exchange as a coroutine on this object, which Auth made
        /// active.
        /// </summary>
        [PacketDispatch(PacketConst.PK_AUTH_HELLO)]
        public PacketResult ReceiveAuthHello(IMessage _msg)
        {
            if (!_msg.IsStateOK)
            {
                NotifyAuthCallback(_msg);
                return PacketResult.SUCCESS;
            }

            StartCoroutine(ExchangeKey());

            return PacketResult.SUCCESS;
        }

        /// <summary>
        /// Reads the stored account and device data, serializes them to JSON, encrypts the JSON
        /// with RC4 under RSAUtils.SharedKey, and sends it Base64-encoded as the single "__enc__"
        /// field.
        /// </summary>
        private void SendAuthorizationInformation(IMessage _msg)
        {
            Dictionary<string, object> authData = new Dictionary<string, object>();
            Dictionary<string, object> encData = new Dictionary<string, object>();

			Account account = Account.LoadFromVolatileStorage();

            
			Dictionary<string, string> deviceInfo = DeviceInfo.GetDeviceInfo();

            encData.Add("account_id", account.accountId);
            encData.Add("ticket_id", account.ticketID);
            encData.Add("hashcode", account.hash);
            encData.Add("player_id", account.playerId);
            // Without a stored account the device time zone is sent; otherwise the account's saved
            // time zone is sent.
            if (account.isEmpty)
            {
                encData.Add("time_zone", deviceInfo["timeZone"]);
            }
            else
            {
                encData.Add("time_zone", account.timeZone);
            }
            encData.Add("device_id", SystemInfo.deviceUniqueIdentifier);
            encData.Add("platform_id", 2);
            encData.Add("version", 200);
            encData.Add("channel_id", RalnoTec.GHomeUnityAPI.curChannelMarketCode);
            encData.Add("os_version", deviceInfo["operatingSystem"]);
            encData.Add("device_name", deviceInfo["deviceModel"]);
            encData.Add("locale_id", deviceInfo["localeId"].ToInt());
            encData.Add("locale", deviceInfo["locale"]);

			// The terms locale and version are sent only after the user has consented.
			if (Terms.IS_CONSENT)
            {
				encData.Add ("terms_locale_id", I18n.ConvertLocaleCodeToLocaleId (Terms.TERMS_LOCALE_CODE));
                encData.Add("terms_version_id", Terms.TERMS_VERSION_ID);
            }
            RC4 rc4 = new RC4();
            // The key comes from ReceiveExchangeKey. If that reply had no shared_key, whatever key
            // RSAUtils held before is used.
            rc4.SetKey(RSAUtils.SharedKey);



            string jsonEndData = Saga.JsonUtils.CustomJson.SerializeObject(encData);
            byte[] encDataBin = rc4.Encrypt(jsonEndData);
            // Base64 lets the encrypted bytes travel as a string value.
            string bin64Data = System.Convert.ToBase64String(encDataBin);
            authData.Add("__enc__", bin64Data);

            Network.Instance.AuthServer.Send(PacketMessage.Create(PacketConst.PK_AUTH_INFORMATION, authData));
        }

        /// <summary>
        /// The server returns the RC4 key encrypted with the public key sent by ExchangeKey. It is
        /// Base64-decoded and decrypted with the matching private key.
        /// </summary>
        [PacketDispatch(PacketConst.PK_AUTH_KEY_EXCHANGE)]
        public PacketResult ReceiveExchangeKey(IMessage _msg)
        {
            if (!_msg.IsStateOK)
            {
                NotifyAuthCallback(_msg);
                return PacketResult.SUCCESS;
            }

            if (_msg.MessageData.ContainsKey("shared_key"))
            {
                byte[] encSharedKey = System.Convert.FromBase64String(_msg.MessageData["shared_key"].ToString());
                byte[] rc4Key = RSAUtils.Decrypt(encSharedKey);

                RSAUtils.SharedKey = rc4Key;
            }

            // The account data is sent even when no shared_key was present.
            SendAuthorizationInformation(_msg);

            return PacketResult.SUCCESS;
        }

        /// <summary>
        /// The final step. It reads the account and player fields, decrypts the fields listed under
        /// "__enc__", ends the auth connection, saves the account, connects the game server and
        /// reports the result.
        /// </summary>
        [PacketDispatch(PacketConst.PK_AUTH_INFORMATION)]
        public PacketResult ReceiveAuthInformation(IMessage _msg)
        {
            if (!_msg.IsStateOK)
            {
                NotifyAuthCallback(_msg);
                return PacketResult.SUCCESS;
            }

            string encAccountID = string.Empty;
            string accountID = string.Empty;
            string hashcode = string.Empty;
            int playerId = 0;
			string farmURL = null;
			string adminFarmURL = null;

            var timeZone = ""; // ゲーム内で表示する際のタイムゾーン
			string local_maintenance_str_begin;
			string local_maintenance_str_end;

            string player_name = string.Empty; //new iOS Analytics [userName] param
            string player_level = string.Empty; //new iOS Analytics [level] param
            string create_player_time = string.Empty; //new iOS Analytics [createTime] param

            string crystal_num = string.Empty; //new iOS Analytics [Vip] param
            string guild_name = string.Empty; //new iOS Analytics [corp_name] param
            // account_id starts out as both the stored encrypted value and the plain value. The
            // plain value is replaced below if the key is listed in "__enc__" and decrypts.
            if (_msg.MessageData.ContainsKey("account_id"))
            {
                encAccountID = _msg.MessageData["account_id"].ToString();
                accountID = encAccountID;
            }
            if (_msg.MessageData.ContainsKey("hashcode"))
            {
                hashcode = _msg.MessageData["hashcode"].ToString();
            }
            // Convert.ToInt32 throws FormatException when player_id is not numeric.
            if (_msg.MessageData.ContainsKey("player_id"))
            {
                playerId = Convert.ToInt32(_msg.MessageData["player_id"].ToString());
            }
            if (_msg.MessageData.ContainsKey("create_time"))    //new iOS Analytics [createTime] param
            {
                // The value is scaled by 0.001 and stored as the text of a double, so 1500 becomes
                // "1.5".
                GameManager.Instance.RoleCreateTime = (Convert.ToInt64(_msg.MessageData["create_time"].ToString()) * 0.001).ToString();
                create_player_time = (Convert.ToInt64(_msg.MessageData["create_time"].ToString()) * 0.001).ToString();
            }
            if (_msg.MessageData.ContainsKey("player_level"))    //new iOS Analytics [level] param
            {
                player_level = _msg.MessageData["player_level"].ToString();
            }
            if (_msg.MessageData.ContainsKey("player_name"))    //new iOS Analytics [userName] param
            {
                player_name = _msg.MessageData["player_name"].ToString();
            }
            // The crystal count, guild name and server area are also stored on GameManager.
            if (_msg.MessageData.ContainsKey("crystal_num"))    //new iOS Analytics [Vip] param
            {
                GameManager.Instance.roleBalance = _msg.MessageData["crystal_num"].ToString();
                crystal_num = _msg.MessageData["crystal_num"].ToString();
            }
            if (_msg.MessageData.ContainsKey("guild_name"))    //new iOS Analytics [corp_name] param
            {
                GameManager.Instance.partyName = _msg.MessageData["guild_name"].ToString();
                guild_name = _msg.MessageData["guild_name"].ToString();
            }
            if (_msg.MessageData.ContainsKey("server_area"))    //new iOS Analytics [areaId] param
            {
                GameManager.Instance.serverArea = _msg.MessageData["server_area"].ToString();
            }
			if (_msg.MessageData.ContainsKey("local_maintenance_begin_date"))    // localMaintenanceBeginDate param
			{
				local_maintenance_str_begin = _msg.MessageData["local_maintenance_begin_date"].ToString();
				GameManager.Instance.RoleMaintenanceDateBegin = local_maintenance_str_begin;

			}
			if (_msg.MessageData.ContainsKey("local_maintenance_end_date"))    // localMaintenanceEndDate param
			{
				local_maintenance_str_end = _msg.MessageData["local_maintenance_end_date"].ToString();
				GameManager.Instance.RoleMaintenanceDateEnd = local_maintenance_str_end;
			}

			// The player fields go to two platform SDK calls. Any field whose key was missing is
			// passed as an empty string.
			RalnoTec.GHomeUnityAPI.UserInfo(playerId.ToString(), player_name, player_level, create_player_time, crystal_num, guild_name, "enterServer");
            MGPKCSharp.MGPKCSharp.apsSetUserInfo ("1", GameManager.Instance.serverArea, encAccountID, player_name);

			// farmURL is set only when both the address and the port are present; otherwise it
			// stays null and the failure path below is taken.
			if (_msg.MessageData.ContainsKey("server_addr") && _msg.MessageData.ContainsKey("server_port"))
            {
                farmURL = string.Format("ws://{0}:{1}", _msg.MessageData["server_addr"].ToString(), _msg.MessageData["server_port"].ToString());

				string hostname = _msg.MessageData["server_addr"].ToString();
				// A server address that starts with "review" marks the session through
				// GameManager.IsReview.
				if (hostname.StartsWith("review")) {
					GameManager.Instance.IsReview = true;
				}
            }

			// The admin server address is read only in debug builds.
			if (Debug.isDebugBuild)
            {
				if (_msg.MessageData.ContainsKey("admin_server_addr") && _msg.MessageData.ContainsKey("admin_server_port"))
                {
					adminFarmURL = string.Format("ws://{0}:{1}", _msg.MessageData["admin_server_addr"].ToString(), _msg.MessageData["admin_server_port"].ToString());
                }
            }
            
			// The XMPP chat server address and port are stored in static fields on XMPPWrapper.
			if (_msg.MessageData.ContainsKey("openfire_addr"))
            {
                XMPPWrapper.serverUri = _msg.MessageData["openfire_addr"].ToString();
            }

			if (_msg.MessageData.ContainsKey("openfire_port"))
            {
                XMPPWrapper.port = _msg.MessageData["openfire_port"].ToInt();
            }

            if (_msg.MessageData.ContainsKey("time_zone"))
            {
                timeZone = _msg.MessageData["time_zone"].ToString();
            }

			bool decFlag = false;

			// "__enc__" lists other keys whose values are Base64 RC4 ciphertext. Only decrypted
			// account_id and hashcode are kept. The cast throws if the value is not a list, and a
			// KeyNotException from any field sets decFlag.
			if (_msg.MessageData.ContainsKey("__enc__")) {
				IList encList = (IList)_msg.MessageData ["__enc__"];
                // 復号化するカラム名を取り出す
				foreach (String encKey in encList) {
                    if (_msg.MessageData.ContainsKey(encKey))
                    {
                        byte[] encData = System.Convert.FromBase64String(_msg.MessageData[encKey].ToString());
                        RC4 rc4 = new RC4();
                        rc4.SetKey(RSAUtils.SharedKey);
                        try {
                            string decStr = rc4.Decrypt(encData);
                            if ("account_id".Equals(encKey))
                            {
                                accountID = decStr;
                            }
                            else if ("hashcode".Equals(encKey))
                            {
                                hashcode = decStr;
                            }
                        } catch (KeyNotException) {
                            decFlag = true;
                        }
                    }
				}
			}

            // The handler is unregistered and the auth connection closed before the result is
            // decided, so every path below ends the handshake.
            if (packetDispatchHandler != null)
            {
                Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
                packetDispatchHandler = null;
            }

			Network.Instance.AuthServer.Disconnect();

            // A decryption failure is reported as a synthetic type-100 message with state_code 2,
            // so IsStateOK is false; no account is saved.
            if (decFlag) {
				NotifyAuthCallback(PacketMessage.Create(100, new Dictionary<string, object>{
					{"state_code", 2},
					{"result", 2},
				}));
				return PacketResult.SUCCESS;
            }
			
			// A new Account is built only from this reply and saved to both storages, replacing
			// the stored one.
			Account account = new Account();
			account.playerId = playerId;
			account.accountId = accountID;
			account.hash = hashcode;
			account.timeZone = timeZone;

			account.DispDebugLog();

            account.SaveForVolatileStorage(true);
            account.SaveForInvolatileStorage(true);

			// The history entry is keyed by the auth server URL used for this login.
			AccountDebug.AccountHistory.AddHistory (Network.Instance.AuthServer.Url, account);

            EncryptedPlayerPrefs.SetString("account_timezone", timeZone);
            // The account id is saved exactly as received, before decryption.
            EncryptedPlayerPrefs.SetString("enc_account_id", encAccountID);
            EncryptedPlayerPrefs.Save();

			// The game server URL changes only when it differs, and Connect is called in both
			// cases. Without a server address the callback gets a type-1 message with state_code
			// 2, and the object stays active with the terms not saved.
			if (!String.IsNullOrEmpty (farmURL)) {
				if (!Network.Instance.GameServer.Url.Equals (farmURL)) {
					// ゲームサーバの URL が異なったる場合、ゲームサーバ再接続
					Network.Instance.GameServer.Url = farmURL;
				}
				Network.Instance.GameServer.Connect ();
			} else {
				NotifyAuthCallback (PacketMessage.Create (1, new Dictionary<string, object> {
					{ "state_code", 2 }
				}));
				return PacketResult.SUCCESS;
			}

			// state_code 1 makes PacketMessage set IsStateOK to true, which is how the callback
			// tells that the login succeeded.
			NotifyAuthCallback(PacketMessage.Create(100, new Dictionary<string, object>{
				{"state_code", 1},
				{"result", 1},
			}));

			// The terms are saved, and the object deactivated, only on success.
			Terms.SaveTerms();

			gameObject.SetActive(false);
			return PacketResult.SUCCESS;
        }

        /// <summary>
        /// Both values are reset first, so a notification without a key clears the value from an
        /// earlier notification.
        /// </summary>
        [PacketDispatch(PacketConst.PK_GENERAL_MAINTENANCE_NOTIFICATION)]
        public PacketResult ReceiveMaintenanceNotification(IMessage _msg)
        {
			MaintenanceMode = 0;
			if (_msg.MessageData.ContainsKey("maintenance_mode")) {
				MaintenanceMode = _msg.MessageData["maintenance_mode"].ToInt();
			}

			MaintenanceEndDate = null;
			if (_msg.MessageData.ContainsKey("local_maintenance_end_date")) {
				MaintenanceEndDate = _msg.MessageData["local_maintenance_end_date"].ToString();
			}

            return PacketResult.SUCCESS;
        }
    }
}
