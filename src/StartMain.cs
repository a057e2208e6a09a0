using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using SimpleJSON;
using RalnoTec;
using Saga.Tutorials;
using Frog.AssetBundles;
using Toad;

namespace Saga
{
	/// <summary>
	/// スタート画面のスクリプトです。
	/// </summary>
	public class StartMain : MonoBehaviour
	{
		private const string TEXT_FILE_START = "start";
		private const string TEXT_FILE_ERROR = "error";

		/// <summary>終了確認ページを表示する応答コード</summary>
		private const int EXIT_PAGE_CONFIRM_CODE = -10869613;
		/// <summary>認証完了時のパケットタイプ</summary>
		private const int AUTH_COMPLETE_PACKET_TYPE = 100;

		/// <summary>バージョン情報</summary>
		[SerializeField] private Text versionText;
		/// <summary>ビルド日情報</summary>
		[SerializeField] private Text buildDateText;
		/// <summary>ログテキスト</summary>
		[SerializeField] private GameObject logText;
		/// <summary>お問い合わせボタンテキスト</summary>
		[SerializeField] private Text textSupportButton;
		/// <summary>データ移管ボタンテキスト</summary>
		[SerializeField] private Text textTransferButton;
		/// <summary>Touchテキスト</summary>
		[SerializeField] private GameObject touchText;
		/// <summary>Touch指</summary>
		[SerializeField] private GameObject touchFinger;
		/// <summary>メインロゴ</summary>
		[SerializeField] private GameObject mainLogo;
		/// <summary>ロゴ(簡体字)</summary>
		[SerializeField] private GameObject logo_zh_CN;
		/// <summary>ロゴ(繁体字)</summary>
		[SerializeField] private GameObject logo_zh_TW;
		/// <summary>北米ロゴ</summary>
		[SerializeField] private GameObject kanaLogo;
		/// <summary>認証サーバーURL入力欄</summary>
		[SerializeField] private InputField inputAuthServer;
		/// <summary>リソースサーバーURL入力欄</summary>
		[SerializeField] private InputField inputResServer;
		/// <summary>プレイヤーID入力欄</summary>
		[SerializeField] private InputField inputPlayerId;
		/// <summary>リソースチェックサム評価トグル</summary>
		[SerializeField] private Toggle resHashCheckToggle;
		/// <summary>デバッグウィンドウ</summary>
		[SerializeField] private GameObject debugWindow;

		private SessionBase.EventHandler packetDispatchHandler = null;

		private string authUrl = SystemConst.AUTH_URL;
		private bool isConfirmdTutorial;
		private bool starting;

		private void Awake()
		{
			Input.multiTouchEnabled = false;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			if (Network.Instance.GameServer.IsConnected())
			{
				Network.Instance.GameServer.Disconnect();
			}

			if (Network.Instance.ConnectBattleServer.IsConnected())
			{
				Network.Instance.ConnectBattleServer.Disconnect();
			}

			if (Network.Instance.AuthServer.IsConnected())
			{
				Network.Instance.AuthServer.Disconnect();
			}

			Network.Instance.ParameterInitialization();

			Account account = Account.LoadFromVolatileStorage();

			touchText.SetActive(false);
			touchFinger.SetActive(true);
			kanaLogo.SetActive(false);

			if (I18n.Instance.localeCode == "zh_CN")
			{
				mainLogo.SetActive(false);
				logo_zh_CN.SetActive(true);
				logo_zh_TW.SetActive(false);
			}
			else if (I18n.Instance.localeCode == "zh_TW")
			{
				mainLogo.SetActive(false);
				logo_zh_CN.SetActive(false);
				logo_zh_TW.SetActive(true);
			}
			else
			{
				mainLogo.SetActive(true);
				logo_zh_CN.SetActive(false);
				logo_zh_TW.SetActive(false);
			}

			UIInputCanvas.Initialize(gameObject);

			PerformanceMonitor.Instance.Initialize();

			SchemeReceiver.Instance.Initialize();

			I18n.Instance.UnloadAll();
			I18n.Instance.LoadFromResourcesFolder(TEXT_FILE_START);
			I18n.Instance.LoadFromResourcesFolder(TEXT_FILE_ERROR);

			GameObject uiChatRoot = GameObject.Find("UIChatRoot");
			if (uiChatRoot != null)
			{
				Destroy(uiChatRoot);
			}

			versionText.text = string.Format("Ver {0}", "3.0.7");
			textSupportButton.text = I18n.Instance.t("support", TEXT_FILE_START);
			textTransferButton.text = I18n.Instance.t("transfer", TEXT_FILE_START);
			logText.SetActive(false);

			#if UNITY_ANDROID
			using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				AndroidJavaObject currentActivityObject = player.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaObject intent = currentActivityObject.Call<AndroidJavaObject>("getIntent");

				string scheme = intent.Call<string>("getDataString");
			}
			#endif
													
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			// Google サービスへの接続
			NativePluginManager.Instance.Initialize(
					NativePluginManager.NativePluginFeatures.GAME_SERVICES
			);
			string first_login_cancel_gameservices = EncryptedPlayerPrefs.GetString("first_login_cancel_gameservices", string.Empty);
			if (string.IsNullOrEmpty(first_login_cancel_gameservices))
			{
				NativePluginManager.Instance.AuthenticateGameServices();
			}

			GameManager.Instance.Initialize();
			Tutorial.Kill();
		}

		private IEnumerator Start()
		{
			// GPlus APIの登録
			if (!GHomeUnityAPI.IsInitialized())
			{
				GHomeUnityAPI.Initialize("YOUR_GHOME_APP_ID", delegate(int code, string message, System.Collections.Specialized.NameValueCollection data)
				{
					if (code == WebAPI.CODE_SUCCEED)
					{
						string marketCode = GHomeUnityAPI.GetMarketCode();
						GHomeUnityAPI.curChannelMarketCode = marketCode;
					}
					else
					{
						starting = false;
					}
				});
			}
			else
			{
				string marketCode = GHomeUnityAPI.GetMarketCode();
				GHomeUnityAPI.curChannelMarketCode = marketCode;
			}

			LoadingManager.Instance.ShowLoading();

			GBaseUpdate.Instance.ResetStatus();

			// GUpdate SDKの公式パック（システムパック）にデータのアップデータ
			StartCoroutine(GBaseUpdate.Instance.CheckVersionGUpdate("1", OnGUpdateEvent, OnGUpdateProgress));

			#if UNITY_IOS
			string platformFlag = "1";
			#else
			string platformFlag = "1";
			#endif
			string curSwitchUrl = string.Format("{0}:8080/vc-manager/addr?cVersion={1}&sVersion={2}&platform={3}&device={4}", "http://version-control.example", "3.0.7", 200, platformFlag, SystemInfo.deviceUniqueIdentifier);
			LoadingManager.Instance.ShowLoading();
			WWW switch_www = new WWW(curSwitchUrl);
			yield return switch_www;

			LoadingManager.Instance.HideLoading();
			if (string.IsNullOrEmpty(switch_www.error))
			{
				JSONNode switch_json = JSONNode.Parse(switch_www.text);
				if (switch_json != null)
				{
					JSONNode authUrlNode = switch_json["authUrl"];
					if (authUrlNode.Value != string.Empty)
					{
						SystemConst.AUTH_URL = "ws://" + authUrlNode.Value + ":9003";
						authUrl = SystemConst.AUTH_URL;
						inputAuthServer.text = SystemConst.AUTH_URL;
						Network.Instance.AuthServer.Url = SystemConst.AUTH_URL;
					}

					JSONNode exchangeNode = switch_json["exchange"];
					if(exchangeNode.Value == "false")
					{
						GameManager.Instance.bShowExchangeButton = false;
					}
					else
					{
						GameManager.Instance.bShowExchangeButton = true;
					}
				}
			}
			LoadingManager.Instance.ShowLoading();

			bool isCacheClear = Convert.ToBoolean(EncryptedPlayerPrefs.GetInt("cache_clear", Convert.ToInt32(false)));
			if (isCacheClear)
			{
				EncryptedPlayerPrefs.SetInt("cache_clear", Convert.ToInt32(false));
				EncryptedPlayerPrefs.Save();
				yield return StartCoroutine(CacheClearFromOption());
			}

			// Authサーバへゲーム起動前に確認
			yield return StartCoroutine(Authentication.Instance.AuthVersionCheck(this));
			LoadingManager.Instance.ResetMasters();
			LoadingManager.Instance.HideLoading();

			LoadingManager.Instance.FadeIn(0.2f);

			EncryptedPlayerPrefs.DeleteKey("main_menu_visible");
			PerformanceSetting.Initialize();

			SoundPlayer.Instance.SetBGM(SoundPlayer.BGM.MAIN_THEMA);
		}

		private void Update()
		{
			if (LoadingManager.Instance.IsShowLoading) {
				return;
			}
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (SceneManager.Instance.GetBackKeyActionCount() > 0)
				{
					SceneManager.Instance.CallBackKeyActionEvent();
				}
				else
				{
					GHomeUnityAPI.DoExtend(GHomeCommand.EXTEND_COMMAND_EXIT_PAGE, null, (code, message, data) =>
					{
						if (code == EXIT_PAGE_CONFIRM_CODE)
						{
							MessageBox.Show(I18n.Instance.t("end_confirmation", TEXT_FILE_START), (_sender, _result) => 
								{
									if ((int) _result == (int) MessageBoxConst.MsgBoxResult.YES)
									{
										Application.Quit();
									}
								}, 
								MessageBoxConst.MsgBoxButton.YES_NO, 
								MessageBox.WindowSize.DEFAULT);
						}
						else if (code == WebAPI.CODE_SUCCEED)
						{
							Application.Quit();
						}
					});
				}
			}
		}

		private IEnumerator Authed(Action _resultCallback)
		{
			yield return StartCoroutine(SetUpResourceManager());
			if (_resultCallback != null)
			{
				_resultCallback();
			}
		}

		#region Tutorial
		private IEnumerator ConfirmTutorial()
		{
			isConfirmdTutorial = false;

			while (!Network.Instance.GameServer.IsConnected())
			{
				yield return null;
			}

			SendTutorialGetProgress();

			while (!isConfirmdTutorial)
			{
				yield return null;
			}

			// チュートリアルのマスタ読み込み
			yield return StartCoroutine(Tutorial.LoadDefines());
			while (!Tutorial.ready)
			{
				yield return null;
			}
		}

		/// <summary>
		/// チュートリアルの進捗状態取得要求
		/// </summary>
		public void SendTutorialGetProgress()
		{
			ushort packetType = (ushort)PacketConst.PK_TUTORIAL_GET_PROGRESS;
			PacketMessage packetMessage = PacketMessage.Create(packetType);
			Network.Instance.GameServer.Send(packetMessage);
		}

		/// <summary>
		/// チュートリアルの進捗状態取得通知応答受信
		/// </summary>
		[PacketDispatch((ushort)PacketConst.PK_TUTORIAL_GET_PROGRESS)]
		public PacketResult ReceiveTutorialGetProgress(IMessage _msg)
		{
			if (!_msg.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE;
			}

			Tutorial.InitializeCurrentProgresses((Dictionary<string, object>) _msg.MessageData["tutorials"]);
			isConfirmdTutorial = true;
			return PacketResult.SUCCESS;
		}

		#endregion

		private IEnumerator SetUpResourceManager()
		{
			ResourceManager.Instance.RegisterErrorEventHandler(ResourcesDownloadErrorHandler);
			ResourceManager.Instance.ResetState();
			ResourceManager.Instance.ClearIgnoreList();
			ResourceManager.Instance.UnloadAll();

			if (ResourceManager.Instance.GetUpdateState().state == AssetBundleManager.UpdateState.UNCHECKED)
			{
				ResourceManager.Instance.CheckAssetBundles();
			}
				
			while (ResourceManager.Instance.GetUpdateState().state == AssetBundleManager.UpdateState.UNCHECKED
				   || ResourceManager.Instance.GetUpdateState().state == AssetBundleManager.UpdateState.UPDATE_CHECKING)
			{
				yield return null;
			}

			yield return StartCoroutine(ConfirmTutorial());

			string path = "System/IgnoreUnloadBundle";

			if (ResourceManager.Instance.IsExist(path))
			{
				bool isFontLoaded = false;

				ResourceManager.Instance.GetAssetBundle(path, AssetType.COMMON, true, (obj) =>
				{
					isFontLoaded = true;

					IgnoreUnloadBundleList ignoreUnloadList = null;
					if (obj != null)
					{
						IgnoreUnloadBundleList list = obj as IgnoreUnloadBundleList;
						if (list != null)
						{
							ignoreUnloadList = UnityEngine.Object.Instantiate(list) as IgnoreUnloadBundleList;
							ResourceManager.Instance.SetIgnoreList(ignoreUnloadList);
						}
					}
				},
				false);

				while (!isFontLoaded)
				{
					yield return null;
				}
			}
			else
			{
				IgnoreUnloadBundleList list = new IgnoreUnloadBundleList();
				list.ignoreList = new string[]
				{
					"Fonts/Default"
				};
				ResourceManager.Instance.SetIgnoreList(list);
			}

			// 利用可能言語マスタの読み込み
			yield return StartCoroutine(I18n.UpdateAvailableLanguage("Localized/AvailableLanguageMasterDataCN"));
			I18n.Instance.PreLoad();

			// fallbackフォントの設定
			yield return StartCoroutine(StyledText.LoadAssetBundleFont());

			GameManager.Instance.CheckServerTime();
			while (!GameManager.Instance.IsCheckedServerTime)
			{
				yield return null;
			}

			if (ResourceManager.Instance.GetUpdateState().state == AssetBundleManager.UpdateState.UPDATE)
			{
				bool isDownloadAssets = false;
				ResourceManager.Instance.UpdateAssetBundles(false);
				bool firstLoading = true;

				Dictionary<string,AssetType> loadResourceList = new Dictionary<string, AssetType> ()
				{
					{"Localized/global/Masters/loading_weight", AssetType.COMMON},
					{"Localized/global/Masters/loading_character", AssetType.COMMON},
					{"Localized/global/Masters/loading_tips" , AssetType.COMMON},
					{"Localized/global/Masters/loading_event", AssetType.COMMON}
				};

				ResourceManager.Instance.GetAssetBundle (loadResourceList, false, delegate {
					firstLoading = false;
				},
					false);

				while(firstLoading){
					yield return null;
				}

				LoadingManager.Instance.FadeOutWithDownloading(true);

				while (LoadingManager.Instance.isFadeing)
				{
					yield return null;
				}

				if (isDownloadAssets)
				{
					ResourceManager.Instance.UpdateAssetBundles(true);
				}

				while (ResourceManager.Instance.GetUpdateState().state != AssetBundleManager.UpdateState.UPDATED)
				{
					yield return null;
				}
			}

			ResourceManager.Instance.UnRegisterErrorEventHandler(ResourcesDownloadErrorHandler);
		}

		/// <summary>
		/// キャッシュクリア（起動時）
		/// </summary>
		private IEnumerator CacheClear()
		{
			// インジケータ開く
			LoadingManager.Instance.ShowLoading();

			// ファイルクリア
			yield return StartCoroutine(Singleton<ResourceManager>.Instance.CacheClear());

			// resource manager の状態をリセット
			Singleton<ResourceManager>.Instance.ResetState();

			//インジケータ閉じる
			LoadingManager.Instance.HideLoading();
		}

		/// <summary>
		/// オプションからのキャッシュクリア
		/// </summary>
		private IEnumerator CacheClearFromOption()
		{
			// ファイルクリア
			yield return StartCoroutine(ResourceManager.Instance.CacheClear());

			// resource manager の状態をリセット
			ResourceManager.Instance.ResetState();
		}

		/// <summary>
		/// 「アカウント切り替え」ボタン押下
		/// </summary>
		public void OnChangeAccountButton()
		{
			GHomeUnityAPI.Logout((code, message, data) =>
			{
				if (code == WebAPI.CODE_SUCCEED)
				{
					OnStartButton();
				}
			});
		}

		/// <summary>
		/// 「統合認証」ボタン押下イベント
		/// </summary>
		public void OnStartButton()
		{
			if (starting)
			{
				return;
			}

			starting = true;
			StartCoroutine(StartGameCoroutine());
		}

		// 規約確認画面
		public void CheckTerms(bool newAccount = false)
		{
			if (newAccount || Terms.CheckTerms())
			{
				AboutTermsDialog.Show((sender, result) =>
				{
					if (result == MessageBoxConst.MsgBoxResult.CANCEL)
					{
						MessageBox.Show(I18n.Instance.t("about_terms", TEXT_FILE_START), (_sender, _result) =>
							{
								OnStartButton();
							}
						);
					}
					else
					{
						Terms.IS_CONSENT = true;
						Login();
					}
				}, newAccount);
			}
			else
			{
				Login();
			}
		}

		private IEnumerator StartGameCoroutine()
		{
			LoadingManager.Instance.ShowLoading();

			// G-Update SDKの公式パック（システムパック）にデータのアップデータ
			yield return GBaseUpdate.Instance.CheckVersionGUpdate("1", OnGUpdateEvent, OnGUpdateProgress);
			LoadingManager.Instance.FadeIn(0.2f);
			if (GBaseUpdate.Instance.currentStatus != GUpdateStatus.DONE)
			{
				starting = false;
				yield break;
			}
			// GPlus APIの登録
			if (!GHomeUnityAPI.IsInitialized() || !GHomeUnityAPI.s_Initialized)
			{
				LoadingManager.Instance.ShowLoading();
				GHomeUnityAPI.Initialize("YOUR_GHOME_APP_ID", delegate(int code, string message, System.Collections.Specialized.NameValueCollection data)
				{
					LoadingManager.Instance.HideLoading();
					if (code == WebAPI.CODE_SUCCEED)
					{
						GHomeUnityAPI.s_Initialized = true;
						GHomeIOS.GetInstance()._isInitialized = true;
						DoGHomeLogin();
					}
					else
					{
						GHomeUnityAPI.s_Initialized = false;
						GHomeIOS.GetInstance()._isInitialized = false;
						MessageBox.Show(I18n.Instance.t("初始化失败，请检查网络并重新点击登录/n" + message, TEXT_FILE_ERROR));
						starting = false;
					}
					if (code == (int)WebAPI.ErrorCode.ERROR_INIT_ACCOUNT_INVALID ||
					    code == (int)WebAPI.ErrorCode.ERROR_INIT_SDO_ACCOUNT_INVALID)
					{
						GHomeUnityAPI.Logout((code1,message1,data1)=>
						                     {
							if (code1 == WebAPI.CODE_SUCCEED)
							{
								SceneManager.Instance.LoadScene(SceneManager.SceneId.START);
							}
						});
					}
					else if (code == (int)WebAPI.ErrorCode.ERROR_INIT_ACCOUNT_NOT_LOGIN)
					{
						SceneManager.Instance.LoadScene(SceneManager.SceneId.START);
					}
				});
			}
			else
			{
				DoGHomeLogin();
			}
		}

		/// <summary>
		/// アプリのアップデート確認イベント
		/// </summary>
		/// <param name="uevent">U event.</param>
		/// <param name="code">Code.</param>
		/// <param name="msg">Message.</param>
		private void OnGUpdateEvent(GUpdateEvent uevent, int code, string msg)
		{
			switch (uevent)
			{
			case GUpdateEvent.CHECK_NETWORK:
				{
					if (code == 0)
					{
						MessageBox.Show(I18n.Instance.t("system_update_no_network", TEXT_FILE_ERROR));
					}
					else
					{
						LoadingManager.Instance.ShowLoading();
					}
				}
				break;
			case GUpdateEvent.CHECK_UPDATE_RESULT:
				{
					if (code == 1)
					{
						MessageBox.Show(I18n.Instance.t("system_need_app_update", TEXT_FILE_ERROR), (_sender, _result) =>
							{
								GBaseUpdate.Instance.StartUpdate();

								LoadingManager.Instance.ShowDownloading(false);
								LoadingManager.Instance.SetProgressOverride(true);
							});
					}
					else if (code == 0)
					{
						LoadingManager.Instance.HideLoading();
					}
					else
					{
						MessageBox.Show(string.Format(I18n.Instance.t("system_check_update_error", TEXT_FILE_ERROR), code));
					}
				}
				break;
			case GUpdateEvent.DOWNLOAD_START:
				{
					LoadingManager.Instance.ShowDownloading(false);
					LoadingManager.Instance.SetProgressOverride(true);
					LoadingManager.Instance.SetTextStatus(I18n.Instance.t("loading_gupdate_downloading", TEXT_FILE_START));
				}
				break;
			case GUpdateEvent.DOWNLOAD_PROGRESS:
				{
				}
				break;
			case GUpdateEvent.DOWNLOAD_FINISH:
				{
					if (code == 0)
					{
						LoadingManager.Instance.SetTextStatus(I18n.Instance.t("loading_gupdate_download_fail", TEXT_FILE_START));
					}
				}
				break;
			case GUpdateEvent.CHECK_MD5_START:
				{
					LoadingManager.Instance.SetTextStatus(I18n.Instance.t("loading_gupdate_check_md5", TEXT_FILE_START));
				}
				break;
			case GUpdateEvent.CHECK_MD5_FINISH:
				{
					if (code == 0)
					{
						LoadingManager.Instance.SetTextStatus(I18n.Instance.t("loading_gupdate_checkmd5_fail", TEXT_FILE_START));
					}
					else
					{
						LoadingManager.Instance.SetTextStatus(I18n.Instance.t("loading_gupdate_installing", TEXT_FILE_START));
					}
				}
				break;
			case GUpdateEvent.ERROR:
				{
					MessageBox.Show(I18n.Instance.t("system_app_update_error", TEXT_FILE_ERROR));
				}
				break;
			}
		}

		/// <summary>
		/// アプリのアップデート状況イベント
		/// </summary>
		/// <param name="progress">Progress.</param>
		/// <param name="total">Total.</param>
		private void OnGUpdateProgress(int progress, int total)
		{
			LoadingManager.Instance.SetDownloadingProgress(progress, total);
		}

		private void DoGHomeLogin()
		{
			// ローディング開始
			LoadingManager.Instance.ShowLoading();

			// ログイン処理
			GHomeUnityAPI.Login((code, message, data) =>
			{
				LoadingManager.Instance.HideLoading();
				if (code == WebAPI.CODE_SUCCEED)
				{
					// ログイン結果を取得
					string gaccountId = data["userid"];
					string gaccountTicket = data["ticket"];
					Account account = new Account();
					account.SaveGPlusAcoountID(gaccountId, gaccountTicket);
					Login();
				}
				starting = false;
			});
		}

		private void DoStart()
		{
			Account account = Account.LoadFromVolatileStorage();
			account.DispDebugLog();

			if (account.playerId == 0)
			{
				Account involatileAccount = Account.LoadFromInvolatileStorage();
				if (involatileAccount.isEmpty)
				{
					AboutTermsDialog.Show((sender, result) =>
						{
							if (result == MessageBoxConst.MsgBoxResult.CANCEL)
							{
								MessageBox.Show(I18n.Instance.t("about_terms", TEXT_FILE_START), (_sender, _result) =>
									{
										DoStart();
									}
								);
							}
							else
							{
								CheckAccountMigration();
							}
						}, true);
				}
				else
				{
					CheckAccountMigration();
				}
			}
			else
			{
				CheckAccountMigration();
			}
		}

		/// <summary>
		/// ATEAMIDのデータ移管
		/// </summary>
		private void SyncUserAteamid()
		{
			TransferAteamidPerformPopup popup = TransferAteamidPerformPopup.Show((result) =>
				{
					if (result == MessageBoxConst.MsgBoxResult.YES)
					{
						Singleton<AteamidManager>.Instance.SetSyncUserSettings(authUrl, EndSyncUser);
						InformationPopup infoPopup = InformationPopup.Show(980f, 660f);
						if (infoPopup == null)
						{
							return;
						}
						else
						{
							infoPopup.LoadRequestTransfer();
						}
					}
					else
					{
						// 規約確認画面へ
						CheckTerms(true);
					}
				}
			);
			popup.transform.SetParent(transform, false);
		}

		private void EndSyncUser(object sender, IMessage resultMsg)
		{
			switch (resultMsg.StateCode)
			{
			case 1:
				// データ移管完了
				MessageBox.Show(I18n.Instance.t("transfer_perform_success", TEXT_FILE_START), string.Empty, (sender_success, result_success) =>
					{
						CheckTerms();
					}, TextAnchor.UpperCenter);
				break;
			case 2104:
				TransferAteamidEndDialog.Show(resultMsg.StateCode);
				break;
			default:
				AuthenticationErrorMessages(resultMsg);
				break;
			}
		}

		#region Error Popup
		/// <summary>
		/// アプリのアップデートが必要P.U
		/// </summary>
		private void RequestApplicationUpdate()
		{
			MessageBox.Show(I18n.Instance.t("system_need_app_update", TEXT_FILE_ERROR), (_sender, _result) =>
				{
					#if UNITY_ANDROID
					Application.OpenURL(SystemConst.GOOGLE_PLAY_URL);
					#elif UNITY_IOS
					Application.OpenURL(SystemConst.APP_STORE_URL);
					#endif
				});

			if (Network.Instance.AuthServer.IsConnected())
			{
				Network.Instance.AuthServer.Disconnect();
			}
			Network.Instance.ParameterInitialization();
		}

		/// <summary>
		/// メンテナンス中 P.U
		/// </summary>
		private void UnderMaintenanceServer()
		{
			string errorMessage = I18n.Instance.t("system_maintenace", TEXT_FILE_ERROR);

			if (!string.IsNullOrEmpty(Authentication.Instance.MaintenanceEndDate))
			{
				errorMessage += " \n\n";
				errorMessage += string.Format(I18n.Instance.t("system_maintenace_end_date", TEXT_FILE_ERROR),Authentication.Instance.MaintenanceEndDate);
			}
			MessageBox.Show(errorMessage, null, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.LARGE);
			if (Network.Instance.AuthServer.IsConnected())
			{
				Network.Instance.AuthServer.Disconnect();
			}
			Network.Instance.ParameterInitialization();
			LoadingManager.Instance.HideLoading();
		}

		/// <summary>
		/// 認証のタイムアウト P.U
		/// </summary>
		private void AuthenticationTimeout()
		{
			MessageBox.Show(I18n.Instance.t("error_timeout", TEXT_FILE_ERROR));
			if (Network.Instance.AuthServer.IsConnected())
			{
				Network.Instance.AuthServer.Disconnect();
			}
			Network.Instance.ParameterInitialization();
		}

		/// <summary>
		/// 認証エラー P.U
		/// </summary>
		private void AuthenticationFailure()
		{
			MessageBox.Show(I18n.Instance.t("error_connection", TEXT_FILE_ERROR));
			if (Network.Instance.AuthServer.IsConnected())
			{
				Network.Instance.AuthServer.Disconnect();
			}
			Network.Instance.ParameterInitialization();
		}

		/// <summary>
		/// リソースダウンロードエラー時に実行中の処理を停止します。
		/// </summary>
		private void ResourcesDownloadErrorHandler(string _path, WWWextention.WWWErrorCode _error, string _message)
		{
			StopAllCoroutines();
			ResourceManager.Instance.UnRegisterErrorEventHandler(ResourcesDownloadErrorHandler);
		}
		#endregion

	
		private void CheckAccountMigration()
		{
			Account account = Account.LoadFromVolatileStorage();
			account.DispDebugLog();
			if (account.isEmpty)
			{
				Account involatileAccount = Account.LoadFromInvolatileStorage();
				if (!involatileAccount.isEmpty)
				{
					MessageBox.Show(I18n.Instance.t("system_confirm_transfer",TEXT_FILE_START), null, (sender, result) =>
						{
							if (result == MessageBoxConst.MsgBoxResult.YES)
							{
								involatileAccount.SaveForVolatileStorage(true);
								CheckTerms();
							}
							else
							{
								// ATEAMIDへのデータの移管
								SyncUserAteamid();
							}
						}, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.YES_NO);
				}
				else
				{
					SyncUserAteamid();
				}
			}
			else
			{
				if (account.playerId == 0)
				{
					Account.LoadFromInvolatileStorage();
				}
				CheckTerms();
			}
		}

		private void Login()
		{
			LoadingManager.Instance.ShowLoading();
			logText.GetComponent<Text>().text = I18n.Instance.t("connecting", TEXT_FILE_START);
			logText.SetActive(true);

			Authentication.Instance.Auth(authUrl, (IMessage _msg) =>
				{
					logText.SetActive(false);

					if (!_msg.IsStateOK)
					{
						LoadingManager.Instance.HideLoading();
						AuthenticationErrorMessages(_msg);
					}
					else
					{
						if (_msg.PacketType == PacketConst.PK_GENERAL_ERROR_NOTIFICATION)
						{
							LoadingManager.Instance.HideLoading();
							AuthenticationFailure();
						}
						else if (_msg.PacketType == AUTH_COMPLETE_PACKET_TYPE)
						{
							StartCoroutine(Authed(() =>
								{
									I18n.Instance.Unload(TEXT_FILE_START);
									// 初回起動の場合はチュートリアルへ
									if (Tutorial.isAvailable)
									{
										StartCoroutine(GameManager.Instance.InitializeGameData());
										StartCoroutine(Tutorial.SetUpForTutorial(() =>
											{
												StartCoroutine(Tutorial.StartTutorial());
											}));
									}
									else
									{
										Singleton<ResourceManager>.Instance.Commit();

										HomeUIAnimationController.FromStartScene = true;
										SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
									}

									Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
								}));
						}
					}
				});
		}

		/// <summary>
		/// 認証失敗時のエラーメッセージを表示
		/// </summary>
		private void AuthenticationErrorMessages(IMessage _msg)
		{
			switch (_msg.StateCode)
			{
				case StateConst.STATE_AUTH_VERSION_NEED_UPDATE:
					RequestApplicationUpdate();
					break;
				case StateConst.STATE_SERVER_ON_MAINTENANCE:
				case StateConst.STATE_SERVER_RESERVE_MAINTENANCE:
					UnderMaintenanceServer();
					break;
				case (int)ExceptionType.TIMEOUT:
					AuthenticationTimeout();
					break;
				case StateConst.STATE_AUTH_ACCOUNT_LOCK:
				case StateConst.STATE_AUTH_ACCOUNT_LIMIT_LOCK:
				case StateConst.STATE_AUTH_PLAYER_LOCK:
					AccountBanMessage.Show(_msg);
					break;
				default:
					AuthenticationFailure();
					break;
			}
		}

		/// <summary>
		/// 「お問い合わせ」ボタンイベント
		/// </summary>
		public void OnSupportButton()
		{
			SupportDialog.Show((_sender, _result) =>
			{
				if (_result == MessageBoxConst.MsgBoxResult.CACHE_CLEAR)
				{
					StartCoroutine(CacheClear());
				}
			});
		}

		/// <summary>
		/// 「データ移管」ボタンイベント
		/// </summary>
		public void OnTransferButton()
		{
			AboutAteamidDialog.Show((sender, result) =>
			{
			});
		}

		/// <summary>
		/// 設定値の初期化
		/// </summary>
		public void OnSettingClearButton()
		{
			EncryptedPlayerPrefs.DeleteAll();
		}

		/// <summary>
		/// キャッシュ削除
		/// </summary>
		public void OnCacheClearButton()
		{
			StartCoroutine(CacheClear());
		}

		#region OnPacketDispatch

		[PacketDispatch(PacketConst.PK_CLIENT_DISCONNECT_SERVER)]
		public PacketResult ReceiveDisconnectAuthServer(IMessage _msg)
		{
			// 多重接続エラー以外のdisconnectedは、再接続を試みる。
			if (Network.Instance.IsSessionFail && !Network.Instance.IsLinkSessionFail)
			{
				return PacketResult.SUCCESS;
			}

			MessageBox.Show(I18n.Instance.t("error_connection_retry", TEXT_FILE_ERROR));

			LoadingManager.Instance.HideLoading();
			if (Network.Instance.AuthServer.IsConnected())
			{
				Network.Instance.AuthServer.Disconnect();
			}
			if (Network.Instance.GameServer.IsConnected())
			{
				Network.Instance.GameServer.Disconnect();
			}
			Network.Instance.ParameterInitialization();

			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// エラー通知受信時
		/// </summary>
		[PacketDispatch((ushort)PacketConst.PK_GENERAL_ERROR_NOTIFICATION)]
		public PacketResult ReceiveErrorNotification(IMessage _msg)
		{
			return PacketResult.SUCCESS;
		}
		#endregion
	}
}
