/*
 * Drives a settings screen of paired on/off toggles: graphics quality, camera auto rotation, three
 * vibration options and nine push notification options. On Awake it reads each stored setting,
 * turns on the matching toggle of each pair and colours the pair's two labels. Only after that
 * does it attach onValueChanged listeners, so showing the initial state saves nothing. Each
 * listener acts only when its own toggle turns on: it plays the OK sound, recolours both labels
 * and saves the new value through the matching static settings class. Vibration "on" toggles first
 * check device support and, if it is missing, show a message whose callback flips the pair back to
 * off. DisableGuildBattleNotification can later lock the guild battle pair with neither option
 * shown as chosen.
 */
namespace Saga
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Awake dereferences every serialized field below. An unassigned reference therefore stops
	/// Awake with an exception, and every section after the failing one is neither initialized nor
	/// given listeners.
	/// </summary>
	public class GameSettingsUIView : MonoBehaviour
	{
		/// <summary>
		/// Label colour for the option that is not chosen in a pair. Every initial block and
		/// listener sets it on one label and textColorStyleC on the other, so exactly one label of
		/// a pair looks chosen.
		/// </summary>
		private StyledText.COLORS textColorStyleE = StyledText.COLORS.STYLE_E;
		/// <summary>
		/// Label colour for the chosen option of a pair, the counterpart of textColorStyleE above.
		/// </summary>
		private StyledText.COLORS textColorStyleC = StyledText.COLORS.STYLE_C;

		/// <summary>
		/// One ToggleGroup per setting pair. Awake and the unsupported-vibration callbacks call
		/// SetAllTogglesOff on a group before setting a toggle's isOn, so the pair starts from
		/// neither option being on.
		/// </summary>
		[SerializeField]
		private ToggleGroup graphicSetting;
		[SerializeField]
		private ToggleGroup cameraSetting;
		[SerializeField]
		private ToggleGroup battleVibrationSetting;
		[SerializeField]
		private ToggleGroup gachaVibrationSetting;
		[SerializeField]
		private ToggleGroup connectBattleVibrationSetting;
		[SerializeField]
		private ToggleGroup staminaNotificationSetting;
		[SerializeField]
		private ToggleGroup shop1NotificationSetting;
		[SerializeField]
		private ToggleGroup shop2NotificationSetting;
		[SerializeField]
		private ToggleGroup shop3NotificationSetting;
		[SerializeField]
		private ToggleGroup shop4NotificationSetting;
		[SerializeField]
		private ToggleGroup shop5NotificationSetting;
		[SerializeField]
		private ToggleGroup staminaRecoveryNotificationSetting;
		[SerializeField]
		private ToggleGroup guildBattleNotificationSetting;
		[SerializeField]
		private ToggleGroup towerNotificationSetting;

		/// <summary>
		/// Each setting has an On and an Off toggle, or low/high for quality. The listeners act
		/// only on the true event of the toggle being chosen. The false event from the toggle being
		/// switched off is ignored, so one user choice leads to one save and one sound.
		/// </summary>
		[SerializeField]
		private Toggle lowQuality;
		[SerializeField]
		private Toggle highQuality;
		[SerializeField]
		private Toggle autoRotationCameraOn;
		[SerializeField]
		private Toggle autoRotationCameraOff;
		[SerializeField]
		private Toggle battleEndVibrationOn;
		[SerializeField]
		private Toggle battleEndVibrationOff;
		[SerializeField]
		private Toggle gachaEffectVibrationOn;
		[SerializeField]
		private Toggle gachaEffectVibrationOff;
		[SerializeField]
		private Toggle connectBattleVibrationOn;
		[SerializeField]
		private Toggle connectBattleVibrationOff;
		[SerializeField]
		private Toggle staminaNotificationOn;
		[SerializeField]
		private Toggle staminaNotificationOff;
		[SerializeField]
		private Toggle shop1NotificationOn;
		[SerializeField]
		private Toggle shop1NotificationOff;
		[SerializeField]
		private Toggle shop2NotificationOn;
		[SerializeField]
		private Toggle shop2NotificationOff;
		[SerializeField]
		private Toggle shop3NotificationOn;
		[SerializeField]
		private Toggle shop3NotificationOff;
		[SerializeField]
		private Toggle shop4NotificationOn;
		[SerializeField]
		private Toggle shop4NotificationOff;
		[SerializeField]
		private Toggle shop5NotificationOn;
		[SerializeField]
		private Toggle shop5NotificationOff;
		[SerializeField]
		private Toggle staminaRecoveryNotificationOn;
		[SerializeField]
		private Toggle staminaRecoveryNotificationOff;
		[SerializeField]
		private Toggle guildBattleNotificationOn;
		[SerializeField]
		private Toggle guildBattleNotificationOff;
		[SerializeField]
		private Toggle towerNotificationOn;
		[SerializeField]
		private Toggle towerNotificationOff;

		/// <summary>
		/// Labels match the toggles one to one and are recoloured with SetColor whenever the choice
		/// changes. Each is reached through GetComponent&lt;StyledText&gt;() on its own object
		/// rather than used directly, so the colour goes to the StyledText that lookup finds on
		/// that object.
		/// </summary>
		[SerializeField]
		private StyledText lowQualityText;
		[SerializeField]
		private StyledText highQualityText;
		[SerializeField]
		private StyledText autoRotationCameraOnText;
		[SerializeField]
		private StyledText autoRotationCameraOffText;
		[SerializeField]
		private StyledText battleEndVibrationOnText;
		[SerializeField]
		private StyledText battleEndVibrationOffText;
		[SerializeField]
		private StyledText gachaEffectVibrationOnText;
		[SerializeField]
		private StyledText gachaEffectVibrationOffText;
		[SerializeField]
		private StyledText connectBattleVibrationOnText;
		[SerializeField]
		private StyledText connectBattleVibrationOffText;
		[SerializeField]
		private StyledText staminaNotificationOnText;
		[SerializeField]
		private StyledText staminaNotificationOffText;
		[SerializeField]
		private StyledText shop1NotificationOnText;
		[SerializeField]
		private StyledText shop1NotificationOffText;
		[SerializeField]
		private StyledText shop2NotificationOnText;
		[SerializeField]
		private StyledText shop2NotificationOffText;
		[SerializeField]
		private StyledText shop3NotificationOnText;
		[SerializeField]
		private StyledText shop3NotificationOffText;
		[SerializeField]
		private StyledText shop4NotificationOnText;
		[SerializeField]
		private StyledText shop4NotificationOffText;
		[SerializeField]
		private StyledText shop5NotificationOnText;
		[SerializeField]
		private StyledText shop5NotificationOffText;
		[SerializeField]
		private StyledText staminaRecoveryNotificationOnText;
		[SerializeField]
		private StyledText staminaRecoveryNotificationOffText;
		[SerializeField]
		private StyledText guildBattleNotificationOnText;
		[SerializeField]
		private StyledText guildBattleNotificationOffText;
		[SerializeField]
		private StyledText towerNotificationOnText;
		[SerializeField]
		private StyledText towerNotificationOffText;

		/// <summary>
		/// Runs in two passes. First, every section from graphics to tower copies its stored value
		/// into the toggles and the label colours. Then listeners are attached to all the toggles.
		/// The order matters: isOn assignments made before AddListener do not reach these
		/// delegates, so opening the screen plays no sound and writes nothing back. Moving an
		/// AddListener above its initial block would make the initial isOn write trigger a save and
		/// a button sound.
		/// </summary>
		private void Awake ()
		{
			// 処理の重さ
			this.graphicSetting.SetAllTogglesOff ();
			// Only a stored quality of exactly 0 counts as low. Any other value, for example 1,
			// shows the high toggle on, and the high listener below saves 2, not that value.
			bool isLowQuality = (PerformanceSetting.GetQuality () == 0);
			this.lowQuality.isOn = isLowQuality;
			this.highQuality.isOn = !isLowQuality;
			if (isLowQuality) {
				// The chosen label gets STYLE_C and the other STYLE_E. This convention repeats in
				// every block and listener below.
				this.lowQualityText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
				this.highQualityText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
			} else {
				this.lowQualityText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
				this.highQualityText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
			}
			// カメラ設定
			this.cameraSetting.SetAllTogglesOff ();
			// Only ACTIVE2 shows auto rotation as on. ACTIVE or any other stored camera type shows
			// off. Nothing is saved here, so a stored type other than these two stays as it is
			// until the user picks an option.
			bool isAutoRotationCameraOn = (QuestBattleSetting.GetCameraType () == BattleConst.CameraType.ACTIVE2);
			this.autoRotationCameraOn.isOn = isAutoRotationCameraOn;
			this.autoRotationCameraOff.isOn = !isAutoRotationCameraOn;
			if (isAutoRotationCameraOn) {
				this.autoRotationCameraOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
				this.autoRotationCameraOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
			} else {
				this.autoRotationCameraOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
				this.autoRotationCameraOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
			}
			// バトル終了時の振動
			this.battleVibrationSetting.SetAllTogglesOff ();
			// This read does not check SystemInfo.supportsVibration. A stored true on a device
			// without vibration still shows as on, and the support check happens only when the
			// user turns vibration on.
			bool isBattleEndVibrationOn = (VibrationSetting.GetVibrationSetting (VibrationSetting.VibrationType.BATTLE_END));
			this.battleEndVibrationOn.isOn = isBattleEndVibrationOn;
			this.battleEndVibrationOff.isOn = !isBattleEndVibrationOn;
			if (isBattleEndVibrationOn) {
				this.battleEndVibrationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
				this.battleEndVibrationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
			} else {
				this.battleEndVibrationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
				this.battleEndVibrationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
			}
			// ガチャ演出時の振動
			this.gachaVibrationSetting.SetAllTogglesOff ();
			// The local named for battle end now holds the gacha vibration value, and below it
			// holds the connect battle value. Each block uses it right after assigning it, so no
			// earlier value carries into the next section.
			isBattleEndVibrationOn = (VibrationSetting.GetVibrationSetting (VibrationSetting.VibrationType.GACHA));
			this.gachaEffectVibrationOn.isOn = isBattleEndVibrationOn;
			this.gachaEffectVibrationOff.isOn = !isBattleEndVibrationOn;
			if (isBattleEndVibrationOn) {
				this.gachaEffectVibrationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
				this.gachaEffectVibrationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
			} else {
				this.gachaEffectVibrationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
				this.gachaEffectVibrationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
			}
			// タワー・ボス討伐クエスト戦闘開始時の振動
			this.connectBattleVibrationSetting.SetAllTogglesOff ();
			// Connect battle vibration is read through the same local with its own type, group,
			// toggles and labels.
			isBattleEndVibrationOn = (VibrationSetting.GetVibrationSetting (VibrationSetting.VibrationType.CONNECT_BATTLE));
			this.connectBattleVibrationOn.isOn = isBattleEndVibrationOn;
			this.connectBattleVibrationOff.isOn = !isBattleEndVibrationOn;
			if (isBattleEndVibrationOn) {
				this.connectBattleVibrationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
				this.connectBattleVibrationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
			} else {
				this.connectBattleVibrationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
				this.connectBattleVibrationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
			}
			// スタミナ通知
			this.staminaNotificationSetting.SetAllTogglesOff ();
			// The push notification sections follow the same pattern: clear the group, read the
			// value, set both isOn values and recolour both labels. This local is reused for every
			// notification type down to the tower one.
			bool flgStaminaNotificationOn = (PushNotificationSetting.GetPushNotificationSetting (PushNotificationSetting.PushNotificationType.STAMINA));
			this.staminaNotificationOn.isOn = flgStaminaNotificationOn;
			this.staminaNotificationOff.isOn = !flgStaminaNotificationOn;
			if (flgStaminaNotificationOn) {
				this.staminaNotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
				this.staminaNotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
			} else {
				this.staminaNotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
				this.staminaNotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
			}
			// ショップ1通知
			this.shop1NotificationSetting.SetAllTogglesOff ();
			// SHOP1 to SHOP5 each have their own group, toggle pair and label pair. A change to
			// one shop block has to be repeated in the matching listener pair further down, which
			// writes the same type.
			flgStaminaNotificationOn = (PushNotificationSetting.GetPushNotificationSetting (PushNotificationSetting.PushNotificationType.SHOP1));
			this.shop1NotificationOn.isOn = flgStaminaNotificationOn;
			this.shop1NotificationOff.isOn = !flgStaminaNotificationOn;
			if (flgStaminaNotificationOn) {
				this.shop1NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
				this.shop1NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
			} else {
				this.shop1NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
				this.shop1NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
			}
			// ショップ2通知
			this.shop2NotificationSetting.SetAllTogglesOff ();
			flgStaminaNotificationOn = (PushNotificationSetting.GetPushNotificationSetting (PushNotificationSetting.PushNotificationType.SHOP2));
			this.shop2NotificationOn.isOn = flgStaminaNotificationOn;
			this.shop2NotificationOff.isOn = !flgStaminaNotificationOn;
			if (flgStaminaNotificationOn) {
				this.shop2NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
				this.shop2NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
			} else {
				this.shop2NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
				this.shop2NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
			}
			// ショップ3通知
			this.shop3NotificationSetting.SetAllTogglesOff ();
			flgStaminaNotificationOn = (PushNotificationSetting.GetPushNotificationSetting (PushNotificationSetting.PushNotificationType.SHOP3));
			this.shop3NotificationOn.isOn = flgStaminaNotificationOn;
			this.shop3NotificationOff.isOn = !flgStaminaNotificationOn;
			if (flgStaminaNotificationOn) {
				this.shop3NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
				this.shop3NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
			} else {
				this.shop3NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
				this.shop3NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
			}
			// ショップ4通知
			this.shop4NotificationSetting.SetAllTogglesOff ();
			flgStaminaNotificationOn = (PushNotificationSetting.GetPushNotificationSetting (PushNotificationSetting.PushNotificationType.SHOP4));
			this.shop4NotificationOn.isOn = flgStaminaNotificationOn;
			this.shop4NotificationOff.isOn = !flgStaminaNotificationOn;
			if (flgStaminaNotificationOn) {
				this.shop4NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
				this.shop4NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
			} else {
				this.shop4NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
				this.shop4NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
			}
			// ショップ5通知
			this.shop5NotificationSetting.SetAllTogglesOff ();
			flgStaminaNotificationOn = (PushNotificationSetting.GetPushNotificationSetting (PushNotificationSetting.PushNotificationType.SHOP5));
			this.shop5NotificationOn.isOn = flgStaminaNotificationOn;
			this.shop5NotificationOff.isOn = !flgStaminaNotificationOn;
			if (flgStaminaNotificationOn) {
				this.shop5NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
				this.shop5NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
			} else {
				this.shop5NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
				this.shop5NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
			}
			// スタミナ回復通知
			this.staminaRecoveryNotificationSetting.SetAllTogglesOff ();
			// Stamina recovery uses the STAMINA_RECOVERY type, separate from the STAMINA type read
			// above.
			flgStaminaNotificationOn = (PushNotificationSetting.GetPushNotificationSetting (PushNotificationSetting.PushNotificationType.STAMINA_RECOVERY));
			this.staminaRecoveryNotificationOn.isOn = flgStaminaNotificationOn;
			this.staminaRecoveryNotificationOff.isOn = !flgStaminaNotificationOn;
			if (flgStaminaNotificationOn) {
				this.staminaRecoveryNotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
				this.staminaRecoveryNotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
			} else {
				this.staminaRecoveryNotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
				this.staminaRecoveryNotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
			}
			// ギルド討伐通知
			this.guildBattleNotificationSetting.SetAllTogglesOff ();
			// The guild battle pair is initialized here like the others.
			// DisableGuildBattleNotification, when called, overrides these isOn and colour values.
			flgStaminaNotificationOn = (PushNotificationSetting.GetPushNotificationSetting (PushNotificationSetting.PushNotificationType.GUILD_BATTLE_START));
			this.guildBattleNotificationOn.isOn = flgStaminaNotificationOn;
			this.guildBattleNotificationOff.isOn = !flgStaminaNotificationOn;
			if (flgStaminaNotificationOn) {
				this.guildBattleNotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
				this.guildBattleNotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
			} else {
				this.guildBattleNotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
				this.guildBattleNotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
			}
			// ↓タワー↓
			this.towerNotificationSetting.SetAllTogglesOff ();
			// The tower section reads TOWER_RECOVERY, the same type the tower listeners below
			// write.
			flgStaminaNotificationOn = (PushNotificationSetting.GetPushNotificationSetting (PushNotificationSetting.PushNotificationType.TOWER_RECOVERY));
			this.towerNotificationOn.isOn = flgStaminaNotificationOn;
			this.towerNotificationOff.isOn = !flgStaminaNotificationOn;
			if (flgStaminaNotificationOn) {
				this.towerNotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
				this.towerNotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
			} else {
				this.towerNotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
				this.towerNotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
			}
			// ↑タワー↑
			this.lowQuality.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					// When lowQuality is switched off in favour of highQuality, this delegate
					// receives false and does nothing, so only the high listener saves.
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.lowQualityText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						this.highQualityText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						// Low quality is saved as 0, the single value the initial block treats as
						// low.
						PerformanceSetting.SetQuality (0);
					}
				}
			);
			this.highQuality.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.lowQualityText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						this.highQualityText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						// High quality is saved as 2. The initial block only tests for 0, so
						// reopening the screen shows high for this stored value.
						PerformanceSetting.SetQuality (2);
					}
				}
			);
			this.autoRotationCameraOn.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.autoRotationCameraOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						this.autoRotationCameraOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						// Auto rotation on saves ACTIVE2, the only camera type the initial block
						// shows as on.
						QuestBattleSetting.SetCameraType (BattleConst.CameraType.ACTIVE2);
					}
				}
			);
			this.autoRotationCameraOff.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.autoRotationCameraOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						this.autoRotationCameraOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						// Auto rotation off saves ACTIVE. Reading it back gives "off", because it
						// is not ACTIVE2.
						QuestBattleSetting.SetCameraType (BattleConst.CameraType.ACTIVE);
					}
				}
			);
			this.battleEndVibrationOn.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					if (_toggle) {
						// Device support is checked only when turning vibration on. Turning
						// vibration off never needs the check.
						if (!SystemInfo.supportsVibration) {
							// On this path nothing is saved and no OK sound plays before the
							// message. The On toggle stays on until the message box callback runs.
							// The callback ignores _result, so every way of closing the box takes
							// the same path.
							MessageBox.Show (I18n.Instance.t ("error_unusable_vibration", string.Empty),
							                 delegate(object _sender, MessageBoxConst.MsgBoxResult _result) {
								// OK
								this.battleVibrationSetting.SetAllTogglesOff ();
								// When Off was not already on, setting isOn to true fires the
								// battleEndVibrationOff listener attached below. That listener
								// plays the OK sound, recolours both labels and saves BATTLE_END
								// as false. A device without vibration therefore ends with the
								// setting stored false even if it was true before, and the colour
								// calls that follow repeat what the listener did.
								this.battleEndVibrationOff.isOn = true;
								//トグルの値を更新
								this.battleEndVibrationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
								this.battleEndVibrationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
							},
							                 MessageBoxConst.MsgBoxButton.OK,
							                 MessageBox.WindowSize.DEFAULT);
						} else {
							// With vibration supported, the handler plays the sound, shows On as
							// chosen and then saves true.
							SoundPlayer.Instance.PlayButtonOK ();
							this.battleEndVibrationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
							this.battleEndVibrationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
							VibrationSetting.SetVibrationSetting (VibrationSetting.VibrationType.BATTLE_END, true);
						}
					}
				}
			);
			this.battleEndVibrationOff.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.battleEndVibrationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						this.battleEndVibrationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						// Saving false needs no support check. This listener is also what the
						// unsupported-device callback above relies on to store false for
						// BATTLE_END.
						VibrationSetting.SetVibrationSetting (VibrationSetting.VibrationType.BATTLE_END, false);
					}
				}
			);
			this.gachaEffectVibrationOn.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					if (_toggle) {
						// Gacha vibration uses the same support check and message fallback as
						// battle end vibration, on its own group and with the GACHA type.
						if (!SystemInfo.supportsVibration) {
							MessageBox.Show (I18n.Instance.t ("error_unusable_vibration", string.Empty),
							                 delegate(object _sender, MessageBoxConst.MsgBoxResult _result) {
								// OK
								this.gachaVibrationSetting.SetAllTogglesOff ();
								// As with battle end, this assignment fires the
								// gachaEffectVibrationOff listener, which saves GACHA as false.
								this.gachaEffectVibrationOff.isOn = true;
								//トグルの値を更新
								this.gachaEffectVibrationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
								this.gachaEffectVibrationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
							},
							                 MessageBoxConst.MsgBoxButton.OK,
							                 MessageBox.WindowSize.DEFAULT);
						} else {
							SoundPlayer.Instance.PlayButtonOK ();
							this.gachaEffectVibrationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
							this.gachaEffectVibrationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
							// GACHA is saved as true only on the supported-device branch.
							VibrationSetting.SetVibrationSetting (VibrationSetting.VibrationType.GACHA, true);
						}
					}
				}
			);
			this.gachaEffectVibrationOff.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.gachaEffectVibrationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						this.gachaEffectVibrationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						// This listener also runs from the unsupported-device callback above,
						// storing GACHA as false.
						VibrationSetting.SetVibrationSetting (VibrationSetting.VibrationType.GACHA, false);
					}
				}
			);
			this.connectBattleVibrationOn.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					if (_toggle) {
						// Connect battle vibration repeats the same support check and fallback,
						// for the CONNECT_BATTLE type.
						if (!SystemInfo.supportsVibration) {
							MessageBox.Show (I18n.Instance.t ("error_unusable_vibration", string.Empty),
							                 delegate(object _sender, MessageBoxConst.MsgBoxResult _result) {
								// OK
								this.connectBattleVibrationSetting.SetAllTogglesOff ();
								// This assignment fires the connectBattleVibrationOff listener,
								// which saves CONNECT_BATTLE as false and plays the OK sound.
								this.connectBattleVibrationOff.isOn = true;
								//トグルの値を更新
								this.connectBattleVibrationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
								this.connectBattleVibrationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
							},
							                 MessageBoxConst.MsgBoxButton.OK,
							                 MessageBox.WindowSize.DEFAULT);
						} else {
							SoundPlayer.Instance.PlayButtonOK ();
							this.connectBattleVibrationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
							this.connectBattleVibrationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
							// CONNECT_BATTLE is saved as true only when the device reports
							// vibration support.
							VibrationSetting.SetVibrationSetting (VibrationSetting.VibrationType.CONNECT_BATTLE, true);
						}
					}
				}
			);
			this.connectBattleVibrationOff.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.connectBattleVibrationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						this.connectBattleVibrationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						// This is reached both from a user choice and from the unsupported-device
						// callback above.
						VibrationSetting.SetVibrationSetting (VibrationSetting.VibrationType.CONNECT_BATTLE, false);
					}
				}
			);
			// スタミナ通知
			this.staminaNotificationOn.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					// Notification listeners save without any device or permission check; only the
					// value passed to PushNotificationSetting differs between the On and Off
					// handlers.
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.staminaNotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						this.staminaNotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						//通知の有効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.STAMINA, true);
					}
				}
			);
			this.staminaNotificationOff.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					// The Off handler mirrors the On handler: the same sound, swapped colours and
					// false for STAMINA.
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.staminaNotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						this.staminaNotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						//通知の無効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.STAMINA, false);
					}
				}
			);
			// ショップ1通知
			this.shop1NotificationOn.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					// Each shop listener pair writes only its own SHOP type. The pairs differ only
					// in the toggles, labels and type they use, so they must stay in step with the
					// shop blocks in the first pass.
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.shop1NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						this.shop1NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						//通知の有効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.SHOP1, true);
					}
				}
			);
			this.shop1NotificationOff.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.shop1NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						this.shop1NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						//通知の無効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.SHOP1, false);
					}
				}
			);
			// ショップ2通知
			this.shop2NotificationOn.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					// The SHOP2 pair matches the SHOP1 pair above with its own fields.
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.shop2NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						this.shop2NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						//通知の有効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.SHOP2, true);
					}
				}
			);
			this.shop2NotificationOff.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.shop2NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						this.shop2NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						//通知の無効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.SHOP2, false);
					}
				}
			);
			// ショップ3通知
			this.shop3NotificationOn.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					// The SHOP3 pair, following the same pattern.
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.shop3NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						this.shop3NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						//通知の有効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.SHOP3, true);
					}
				}
			);
			this.shop3NotificationOff.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.shop3NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						this.shop3NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						//通知の無効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.SHOP3, false);
					}
				}
			);
			// ショップ4通知
			this.shop4NotificationOn.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					// The SHOP4 pair, following the same pattern.
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.shop4NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						this.shop4NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						//通知の有効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.SHOP4, true);
					}
				}
			);
			this.shop4NotificationOff.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.shop4NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						this.shop4NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						//通知の無効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.SHOP4, false);
					}
				}
			);
			// ショップ5通知
			this.shop5NotificationOn.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					// The SHOP5 pair, following the same pattern.
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.shop5NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						this.shop5NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						//通知の有効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.SHOP5, true);
					}
				}
			);
			this.shop5NotificationOff.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.shop5NotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						this.shop5NotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						//通知の無効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.SHOP5, false);
					}
				}
			);
			// スタミナ回復通知
			this.staminaRecoveryNotificationOn.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					// These listeners write STAMINA_RECOVERY, the type the stamina recovery
					// initial block reads, and leave the STAMINA setting alone.
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.staminaRecoveryNotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						this.staminaRecoveryNotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						//通知の有効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.STAMINA_RECOVERY, true);
					}
				}
			);
			this.staminaRecoveryNotificationOff.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.staminaRecoveryNotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						this.staminaRecoveryNotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						//通知の無効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.STAMINA_RECOVERY, false);
					}
				}
			);
			// ギルド討伐戦開始通知
			this.guildBattleNotificationOn.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					// Once DisableGuildBattleNotification has made the guild battle toggles
					// non-interactable, user clicks no longer reach these listeners. An isOn
					// change made by code would still invoke them.
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.guildBattleNotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						this.guildBattleNotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						//通知の有効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.GUILD_BATTLE_START, true);
					}
				}
			);
			this.guildBattleNotificationOff.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					// Saves GUILD_BATTLE_START as false only on a true event, so the false events
					// sent by DisableGuildBattleNotification do not reach this save.
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.guildBattleNotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						this.guildBattleNotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						//通知の無効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.GUILD_BATTLE_START, false);
					}
				}
			);
			// ↓タワー↓
			// タワー報酬回復通知
			this.towerNotificationOn.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					// Writes TOWER_RECOVERY, matching the read in the tower initial block.
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.towerNotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						this.towerNotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						//通知の有効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.TOWER_RECOVERY, true);
					}
				}
			);
			this.towerNotificationOff.onValueChanged.AddListener(
				delegate(bool _toggle)
				{
					// Tower off saves false for TOWER_RECOVERY, with the labels recoloured first.
					if (_toggle) {
						SoundPlayer.Instance.PlayButtonOK ();
						this.towerNotificationOnText.GetComponent<StyledText> ().SetColor (this.textColorStyleE);
						this.towerNotificationOffText.GetComponent<StyledText> ().SetColor (this.textColorStyleC);
						//通知の無効化
						PushNotificationSetting.SetPushNotificationSetting (PushNotificationSetting.PushNotificationType.TOWER_RECOVERY, false);
					}
				}
			);
			// ↑タワー↑
		}

        /// <summary>
        /// ギルド討伐戦通知の無効化
        /// </summary>
        public void DisableGuildBattleNotification() {
            // Clearing the group and then both isOn values leaves neither option on. The false
            // events this sends reach the listeners from Awake, which ignore false, so nothing is
            // saved, no sound plays and the stored GUILD_BATTLE_START value stays unchanged. If
            // this is called before Awake has run, Awake's guild battle block later overwrites
            // these isOn and colour changes, while interactable stays false.
            this.guildBattleNotificationSetting.SetAllTogglesOff();
			// Nothing in this class sets interactable back to true, so the lock lasts as long as
			// this view unless other code restores it.
			this.guildBattleNotificationOn.interactable = false;
            this.guildBattleNotificationOff.interactable = false;
            this.guildBattleNotificationOn.isOn = false;
            this.guildBattleNotificationOff.isOn = false;
            // Both labels get STYLE_E, the unchosen colour, so the labels match neither toggle
            // being on.
            this.guildBattleNotificationOffText.GetComponent<StyledText>().SetColor(this.textColorStyleE);
            this.guildBattleNotificationOnText.GetComponent<StyledText>().SetColor(this.textColorStyleE);
        }
    }
}
