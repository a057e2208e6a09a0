/*
 * Runs the options scene. Awake loads a shared background, hides the shop push setting and starts
 * Initialize. Initialize waits for readyForStart, hides several menu buttons, asks the server
 * which login bonus calendars are enabled, and shows only their buttons before fading in. Panels
 * switch by toggling the option menu, game settings and official information objects, and
 * PressBackButton unwinds them before handing over to the base class. Game settings use packets
 * 215 and 216: the open and close coroutines set isWaiting and poll it until the matching
 * PacketDispatch handler clears it.
 */
using Toad;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Xml.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Saga
{
	public class OptionMain : SceneMainBase
	{
		[SerializeField]
		private GameObject optionMenu;

		[SerializeField]
		private GameObject gameSetting;

		// 公式情報.
		[SerializeField]
		private GameObject officialInformation;

		// ゲームサービスのテキスト
		[SerializeField]
		private Text textSocial;
		[SerializeField]
		private Image imageSocial;

		[SerializeField]
		private Image background;

		[SerializeField]
		private Sprite spriteIOS;
		[SerializeField]
		private Sprite spriteAndroid;

		[SerializeField]
		private Text textJAM;

		[SerializeField]
		private GameObject changeLocaleButton;

		[SerializeField]
		private GameObject jamButton;

		/// <summary>
		/// Defaults to an empty array, so the enable loop in Initialize runs zero times when none
		/// are assigned.
		/// </summary>
		[SerializeField]
		private CalendarLoginBonusButton[] loginBonusButtons = new CalendarLoginBonusButton[0];

		[SerializeField]
		private GameObject pushSettingShop5;

		[SerializeField]
		private Transform uiRoot;

		/// <summary>
		/// Set after the first config request finishes, so packet 215 is sent only once per scene
		/// instance.
		/// </summary>
		private bool isGameSettingInitialized;

		/// <summary>
		/// Snapshot of the guild battle start push flag, taken each time the settings panel opens.
		/// On close, a change against it triggers packet 216.
		/// </summary>
		private bool prevGuildBattleStartPushNotification;

		/// <summary>
		/// Shared between the settings coroutines and the packet handlers. The coroutines loop each
		/// frame until a handler clears it.
		/// </summary>
		private bool isWaiting;

		/// <summary>
		/// Becomes true only when packet 215 returns an OK state. Until then, opening the settings
		/// disables the guild battle notification option.
		/// </summary>
		private bool isGuildBattleEnabled;

		public override string GetTutorialName()
		{
			return "option";
		}

		protected override void Awake()
		{
			base.Awake();

			this.SetBackground();

			this.pushSettingShop5.SetActive(false);

			this.StartCoroutine(this.Initialize());
		}

		/// <summary>
		/// Starts the background fully transparent, then makes it opaque white once the sprite
		/// arrives, so nothing is shown before the sprite. ResourceDownload calls it again to pick
		/// up replaced resources.
		/// </summary>
		private void SetBackground()
		{
			if( this.background != null ){
				this.background.color = new Color( 0f, 0f, 0f, 0f );
			}
			string bgPath = "Additional/Images/Backgrounds/bg_common";
			ResourceManager.Instance.GetAssetBundle( bgPath, AssetType.SPRITE, false, delegate( UnityEngine.Object _res ) {
				// The load completes later, so the image is checked again inside the callback.
				if( this.background != null ){
					this.background.sprite = ResourceManager.Instance.Fetch<Sprite>( bgPath );
					this.background.color = new Color( 1f, 1f, 1f, 1f );
				}
			} );
		}

		private IEnumerator Initialize()
		{
			while(!this.readyForStart){
				yield return null;
			}

			textSocial.text = I18n.Instance.t("google_play", string.Empty);
			// The social label and sprite are always set for Google Play here, whatever the
			// platform.
			imageSocial.sprite = spriteAndroid;

			// JAMは現在対応していないので非表示化
			jamButton.SetActive(false);
			if( this.textJAM != null ){
				this.textJAM.text = I18n.Instance.t( "jam", string.Empty );
			}

			transform
				.Find("OptionMenu/OptionButtons/Viewport/Contents/JamButton")
				.gameObject
				.SetActive(false);

			this.transform.Find("OptionMenu/OptionButtons/Viewport/Contents/SocialButton").gameObject.SetActive(false);

			this.transform.Find("OptionMenu/OptionButtons/Viewport/Contents/TermsButton").gameObject.SetActive(false);

			// The change locale button stays visible only when the game manager allows it.
			if(!GameManager.Instance.bShowExchangeButton){
				this.transform.Find("OptionMenu/OptionButtons/Viewport/Contents/ChangeLocaleButton").gameObject.SetActive(false);
			}

			this.transform.Find("OptionMenu/OptionButtons/Viewport/Contents/TransferButton").gameObject.SetActive(false);

			transform
				.Find("OptionMenu/OptionButtons/Viewport/Contents/HelpButton")
				.gameObject
				.SetActive(false);

			SoundPlayer.Instance.SetBGM(SoundPlayer.BGM.HOME);

			// Yielding the packet waits for its reply. The using block disposes it once the
			// buttons are set.
			using(var pk = new PKLoginBonusCalendarEnableCategoryIds()){
				pk.Send();
				yield return pk;

				for(int i = 0; i < loginBonusButtons.Length; i++){
					// Buttons for categories the server did not return are hidden. Only enabled
					// ones get the click handler.
					if(pk.categoryIds.Contains(loginBonusButtons[i].categoryId)){
						loginBonusButtons[i].gameObject.SetActive(true);
						loginBonusButtons[i].SetDelegate(OnClickLoginBonusButton);
					}else{
						loginBonusButtons[i].gameObject.SetActive(false);
					}
				}
			}

			// The screen fades in only after the calendar request has completed.
			LoadingManager.Instance.FadeIn();
		}

		public override void Dispose()
		{
			if( this.background != null ){
				this.background.sprite = null;
			}
			base.Dispose();
		}

		protected override void Update()
		{
			base.Update();
		}

		private void OnClickLoginBonusButton(int categoryId)
		{
			this.StartCoroutine(OpenCalendarLoginBonus(categoryId));
		}

		/// <summary>
		/// Shows loading and hides chat, then fetches the bonus data and the view prefab and
		/// initializes the view with that data. It then waits for the view to be destroyed before
		/// showing chat again.
		/// </summary>
		private IEnumerator OpenCalendarLoginBonus(int categoryId)
		{
			LoadingManager.Instance.ShowLoading();
			ChatRoot.Instance.ChatWindow.SetVisible(false);

			CalendarLoginBonusView view = null;
			using(var pk = new PKLoginBonusCalendarGetInfo(categoryId)){
				pk.Send();
				yield return pk;

				var request = new ResourceLoadRequest(
					"Additional/CalendarLoginBonus/CalendarLoginBonusView",
					AssetType.COMMON
				);
				yield return request;

				var prefab = request.loadObject as GameObject;
				view = Instantiate(prefab).GetComponent<CalendarLoginBonusView>();
				view.transform.SetParent(this.uiRoot, false);

				yield return StartCoroutine(view.Initialize(pk.bonusData));
			}

			LoadingManager.Instance.HideLoading();

			// Unity's == treats a destroyed object as null, so this loop ends once the view is
			// destroyed.
			while(view != null){
				yield return null;
			}

			ChatRoot.Instance.ChatWindow.SetVisible(true);
		}

		public override void PressBackButton()
		{
			SoundPlayer.Instance.PlayButtonCancel();

			// Unwinds one level at a time. If game settings are open, they close through the save
			// coroutine. Otherwise the menu is restored, and if official information was open it
			// closes and nothing more happens. In every other case the base class handles the
			// press.
			if( !this.optionMenu.activeSelf ){
				if (this.gameSetting.activeSelf) {
					StartCoroutine(this.CloseGameSettingCoroutin());
					return;
				} else {
					this.optionMenu.SetActive(true);
					
					if (this.officialInformation.activeSelf) {
						this.officialInformation.SetActive(false);
						return;
					}
				}
			}

			base.PressBackButton();
		}

		/// <summary>
		/// コードの入力ボタンを押下したとき
		/// </summary>
		public void PressRedeemCodeButton()
		{
		}
		/// <summary>
		/// アイテム一覧ボタンを押下したとき
		/// </summary>
		public void PressItemListButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			SceneManager.Instance.LoadScene(SceneManager.SceneId.INVENTORY);
		}

		public void PressGameSettingButton()
		{
			StartCoroutine(OpenGameSettingCoroutin());
		}

		private IEnumerator OpenGameSettingCoroutin()
		{
			SoundPlayer.Instance.PlayButtonOK();

			// The first open waits for the server's config reply, which may update the stored push
			// setting before the snapshot below.
			if (!this.isGameSettingInitialized) {
				LoadingManager.Instance.ShowLoading();
				this.isWaiting = true;
				Network.Instance.GameServer
					.Send(PacketMessage.Create(
						215,
						null,
						30)
					);

				while (this.isWaiting) {
					yield return null;
				}
				LoadingManager.Instance.HideLoading();
				this.isGameSettingInitialized = true;
			}

			// The snapshot is taken after any server value has been applied, so only the user's
			// own edits count as a change.
			this.prevGuildBattleStartPushNotification = PushNotificationSetting.GetPushNotificationSetting(PushNotificationSetting.PushNotificationType.GUILD_BATTLE_START);

			this.gameSetting.SetActive(true);
			this.optionMenu.SetActive(false);

			if (!this.isGuildBattleEnabled) {
				gameSetting.GetComponent<GameSettingsUIView>().DisableGuildBattleNotification();
			}
		}

		[PacketDispatch(215)]
		public PacketResult ReceivePlayerGetConfig(IMessage _msg)
		{
			// State code 26 ends the wait as a success but leaves isGuildBattleEnabled false. Any
			// other failure returns POPUP_FAILURE_JUMP_START.
			if (!_msg.IsStateOK) {
				if (_msg.StateCode == 26)
				{
					this.isWaiting = false;
					return PacketResult.SUCCESS;
				}

				return PacketResult.POPUP_FAILURE_JUMP_START;
			}

			this.isGuildBattleEnabled = true;

			// A missing or non-list config_list still ends the wait, keeping the local settings.
			if (!_msg.MessageData.ContainsKey("config_list"))
			{
				this.isWaiting = false;
				return PacketResult.SUCCESS;
			}

			List<object> configList = _msg.MessageData["config_list"] as List<object>;
			if (configList == null)
			{
				this.isWaiting = false;
				return PacketResult.SUCCESS;
			}

			for (int i = 0; i < configList.Count; i++)
			{
				Dictionary<string, object> configMsg = configList[i] as Dictionary<string, object>;
				if (configMsg == null)
				{
					continue;
				}

				// Entries that are not dictionaries, or lack either field, are skipped.
				if (!configMsg.ContainsKey("config_id") || 
					!configMsg.ContainsKey("config_value"))
				{
					continue;
				}

				int configId = Extensions.ToInt(configMsg["config_id"]);
				int configValue = Extensions.ToInt(configMsg["config_value"]);
				// Only config id 1 is applied, as the guild battle start push flag, where any
				// nonzero value means on. Other ids are ignored.
				switch (configId)
				{
					case 1:
                        PushNotificationSetting.SetPushNotificationSetting(PushNotificationSetting.PushNotificationType.GUILD_BATTLE_START, configValue != 0);
						break;
				}
			}

			this.isWaiting = false;

			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// ヘルプボタン押下
		/// </summary>
		public void PressHelpButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			// If the popup cannot be created, nothing is loaded.
			var helpPopup = InformationPopup.Show(980.0f, 660.0f);
			if (helpPopup == null)
			{
				return;
			}
			helpPopup.LoadRequestHelp();
		}

		// 公式情報ボタン押下.
		public void PressOfficialInformationButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			officialInformation.SetActive(true);
			optionMenu.SetActive(false);
		}

		/// <summary>
		/// サービスボタン押下
		/// </summary>
		public void PressSocialButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			NativePluginManager.Instance.ShowGameServiceAchievementList();
		}

		/// <summary>
		/// 利用規約ボタン押下
		/// </summary>
		public void PressTermsButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			var termsPopup = InformationPopup.Show(980.0f, 660.0f);
			if (termsPopup == null)
			{
				return;
			}
			termsPopup.LoadRequestTerms();
		}
		
		/// <summary>
		/// アカウント移行ポップアップを開く
		/// </summary>
		public void PressTransferButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			var transferPopup = TransferAteamidPopup.Show(this.transform, null);
			// The transfer popup is parented under this scene's transform, without keeping its
			// world position.
			transferPopup.transform.SetParent(this.transform, false);
		}
		
		/// <summary>
		/// コードの入力ボタンを押下したとき
		/// </summary>
		public void PressChangeLocaleButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			// Despite the method name, this opens the redeem code popup.
			RedeemCodePopup popup = RedeemCodePopup.Create();
			popup.transform.SetParent(this.transform, false);
			popup.SetContents();
		}

		/// <summary>
		/// お問い合わせボタンをタップ
		/// </summary>
		public void PressContactButton()
		{
			// The current player's id is appended as the user query value.
			Application.OpenURL(
				"http://support.example/default.aspx?gm=GAME_ID&source=SOURCE_ID&user="
				+ GameManager.GetPlayer().playerId
			);
		}

		/// <summary>
		/// JAMボタンをタップ
		/// </summary>
		public void PressJamButton()
		{
			PackageChecker checker = new PackageChecker();
			if (checker != null && checker.CheckInstalledPackage("com.ateamid.jam"))
			{
				Application.OpenURL(string.Empty);
			}
			else
			{
				string jamLink = string.Empty;
				if (!string.IsNullOrEmpty(jamLink))
				{
					Application.OpenURL(jamLink);
				}
			}
		}
		
		/// <summary>
		/// タイトルへ戻るポップアップを開く
		/// </summary>
		public void PressTitleButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			// Only an OK result leaves for the START scene.
			MessageBox.Show(I18n.Instance.t("confirm_back_to_title"), null, delegate(System.Object sender, MessageBoxConst.MsgBoxResult result) {
				if (result == MessageBoxConst.MsgBoxResult.OK)
				{
					SceneManager.Instance.LoadScene(SceneManager.SceneId.START);
				}
			});
		}

		public void PressCacheClearButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			MessageBox.Show(I18n.Instance.t("confirm_cache_clear"), null, delegate( System.Object sender, MessageBoxConst.MsgBoxResult result ) {
				if( result == MessageBoxConst.MsgBoxResult.OK ){
					// The flag is saved before the START scene loads, so it persists across the
					// reload.
					EncryptedPlayerPrefs.SetInt("cache_clear", 1);
					EncryptedPlayerPrefs.Save();
					SceneManager.Instance.LoadScene(SceneManager.SceneId.START);
				}
			});
		}
		
		/// <summary>
		/// リソースダウンロードボタンを押した
		/// </summary>
		public void PressDownloadButton()
		{
			// 確認のためメッセージボックス
			MessageBox.Show(I18n.Instance.t("option_download_start"), null, delegate(System.Object sender, MessageBoxConst.MsgBoxResult result) {
				if (result == MessageBoxConst.MsgBoxResult.OK)
				{
					StartCoroutine(ResourceDownload());
				}
			});
		}

		/// <summary>
		/// リソースのダウンロード
		/// </summary>
		private IEnumerator ResourceDownload()
		{
			// ロード画面表示
			LoadingManager.Instance.FadeOutWithDownloading(false);

			// リソースの状態をリセット
			ResourceManager.Instance.ResetState();
			ResourceManager.Instance.UpdateAssetBundles(false);
			bool firstLoading = true;
			
			// 最初の画面に必要なリソースを先にロード
			Dictionary<string, AssetType> loadResourceList = new Dictionary<string, AssetType>()
			{
				{ "Localized/global/Masters/loading_weight",    AssetType.COMMON },
				{ "Localized/global/Masters/loading_character", AssetType.COMMON },
				{ "Localized/global/Masters/loading_tips",      AssetType.COMMON },
				{ "Localized/global/Masters/loading_event",     AssetType.COMMON }
			};
			
			// リソース取得
			ResourceManager.Instance.GetAssetBundle(loadResourceList, false, delegate(string[] _pathes) {
				// The callback runs when all four masters are ready, which releases the wait loop
				// below.
				firstLoading = false;
			}, false);
			
			while (firstLoading)
			{
				yield return null;
			}

			// ロード画面表示
			LoadingManager.Instance.FadeOutWithDownloading(false);
			
			// フェードアウトが終わるまで待つ
			while (LoadingManager.Instance.isFadeing)
			{
				yield return null;
			}
			
			// 背景部分を非表示にする.
			if(background != null){
				background.color = new Color(0, 0, 0, 0);
			}
			
			// リソースダウンロード開始
			ResourceManager.Instance.UpdateAssetBundles(true);
			
			// プログレスを通知
			while(ResourceManager.Instance.GetUpdateState().state != Frog.AssetBundles.AssetBundleManager.UpdateState.UPDATED){
				yield return null;
			}
			// リソースを差し替え
			this.SetBackground();

			// ロード画面非表示
			LoadingManager.Instance.FadeIn();
		}

		/// <summary>
		/// Saves the volume settings, then sends packet 216 only if the guild battle push flag
		/// differs from the snapshot taken on open. The ids and values lists line up by index, with
		/// id 1 paired with the current flag. The menu comes back only after any reply has cleared
		/// isWaiting.
		/// </summary>
		private IEnumerator CloseGameSettingCoroutin()
		{
			SoundPlayer.Instance.SaveVolumeSetting();

			var isPushNotification = PushNotificationSetting.GetPushNotificationSetting(PushNotificationSetting.PushNotificationType.GUILD_BATTLE_START);
			if (this.prevGuildBattleStartPushNotification != isPushNotification) {
				var configIds = new List<int>() {
					1
				};
				var configValues = new List<int>() {
					Extensions.ToInt(isPushNotification)
				};
				LoadingManager.Instance.ShowLoading();
				this.isWaiting = true;
				Network.Instance.GameServer
					.Send(PacketMessage.Create(
						216,
						new Dictionary<string, object>() { { "config_ids", configIds }, { "config_values", configValues } },
						30)
					);

				while (this.isWaiting) {
					yield return null;
				}
				LoadingManager.Instance.HideLoading();
			}

			this.optionMenu.SetActive(true);
			this.gameSetting.SetActive(false);
		}

		[PacketDispatch(216)]
		public PacketResult ReceivePlayerChangeConfig(IMessage _msg)
		{
			// As with packet 215, state code 26 ends the wait as a success, and any other failure
			// returns POPUP_FAILURE_JUMP_START.
			if (!_msg.IsStateOK) {

				if (_msg.StateCode == 26)
				{
					this.isWaiting = false;
					return PacketResult.SUCCESS;
				}

				return PacketResult.POPUP_FAILURE_JUMP_START;
			}

			this.isWaiting = false;

			return PacketResult.SUCCESS;
		}
	}
}
