/*
 * Drives the on-screen interface of a cooperative battle. It builds and tears down the player
 * header rows, character icons, boss and break gauges, battle log, damage numbers, emoticons,
 * standby countdown, pause options and result screen. Battle code pushes changes in through the
 * Notify and GlobalNotify methods. Button handlers send user intent back out by broadcasting
 * IUIViewListener calls through the NotifyHandler created in Awake. Character views are registered
 * with both their actor model's handler and this view's handler, and kept by actor id for the
 * burst-combo and mode-switch code. The result flow is a coroutine chain that loads assets, shows
 * the result view, waits on its steps and popups, and then offers a first-meet reward.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Saga
{
	public class ConnectBattleUIView : MonoBehaviour, System.IDisposable, ConnectBattleModel.IChangeParamListener, BattleModel.IChangeUIStatusListener, NotifyHandler.INotifyListener
	{
		#region Interface
		/// <summary>
		/// Outgoing callbacks. Button handlers and the result flow raise these through notify
		/// instead of changing battle flow themselves.
		/// </summary>
		public interface IUIViewListener : NotifyHandler.INotifyListener
		{
			void NotifyAutoBattle();
			void NotifyBackHome();
			void NotifyBattleStart();
			void NotifyResultHome();
			void NotifyResultRetry();
			void NotifySendEmoticon(string _message);
			void NotifyPlayerLevelup();
			void NotifyForceWin();
			void NotifySwitchCameraPlacement();
		}
		#endregion

		[SerializeField]
		private UnityEngine.Camera mainCamera;
		[SerializeField]
		private UnityEngine.Camera uiCamera;

		[SerializeField]
		private GameObject partyArea;
		[SerializeField]
		private GameObject headerArea;
		[SerializeField]
		private Transform damageArea;
		[SerializeField]
		private Transform cameraTouchArea;

		[SerializeField]
		private Button autoButton;
		[SerializeField]
		private Transform pressAutoButton;

		[SerializeField]
		private Text textTime;
		[SerializeField]
		private SkillDetails skillDetails;

		[SerializeField]
		private BattleLogUIView[] logViews;
		/// <summary>
		/// Number of log rows. NotifyShowLogMessage treats index MAX_BATTLE_LOG - 1 as the newest
		/// row and shifts older text toward index 0.
		/// </summary>
		private const int MAX_BATTLE_LOG = 3;

		[SerializeField]
		private GameObject LockedDescription;
		[SerializeField]
		private StyledText textLockedDescription;

		[SerializeField]
		private BossUIView bossUIView;
		[SerializeField]
		private BreakGuageUIView breakGuage;

		[SerializeField]
		private GameObject optionsView;

		[SerializeField]
		private StandbyUIView standbyView;

		[SerializeField]
		private GameObject popupRoot;

		[SerializeField]
		private GameObject burstName;

		[SerializeField]
		private GameObject fastButton;

		[SerializeField]
		private GameObject emoticonView;
		[SerializeField]
		private Transform emoticonContainer;
		[SerializeField]
		private Animator emoticonAnimator;

		[SerializeField]
		private GameObject roarEffect;//咆哮・強化状態解除演出
		[SerializeField]
		private Image roarImage1;
		[SerializeField]
		private Image roarImage2;

		/// <summary>
		/// Supplied at runtime by SetBattleStartEffect rather than the Inspector. It is reparented
		/// under popupRoot and destroyed in Dispose.
		/// </summary>
		private Animator battleEffect;

		[SerializeField]
		public ConnectBattleResultUIView resultView;
		/// <summary>
		/// Stamina a retirement would cost. SetConsumedStaminaWhenFailure clamps it to zero or
		/// more, and it is passed to the retire popup.
		/// </summary>
		private int stamina = 0;

		[SerializeField]
		public UltimateGuageUIView ultimateGuage;
		/// <summary>
		/// Which face the ultimate button shows. OnCharacterModeChange flips it, and
		/// GlobalNotifyChangeUltimateButtonMode compares incoming requests against it.
		/// </summary>
		bool isCharacterMode = true;

		[SerializeField]
		public GameObject cutinCamera;
        [SerializeField]
        private RawImage cutinImage;
        [SerializeField]
        private GameObject cutinOff;
		[SerializeField]
		private GameObject cutinOn;

		[SerializeField]
		private I18nText textCutInOff;
		[SerializeField]
		private I18nText textCutInOn;

		/// <summary>
		/// UpdateCutInSetting gives the label of the currently chosen cut-in option STYLE_C and the
		/// other label STYLE_E.
		/// </summary>
		private StyledText.COLORS colorStyleC = StyledText.COLORS.STYLE_C;
		private StyledText.COLORS colorStyleE = StyledText.COLORS.STYLE_E;

		/// <summary>
		/// Last accepted emoticon tap and battle-start tap. Both start at DateTime.MinValue, so the
		/// first tap of each kind passes its debounce check.
		/// </summary>
		private DateTime timeInputtableNext;
		private DateTime timeBattleStartNext;

		[HideInInspector]
		public int currentPlayerExp = 0;
		[HideInInspector]
		public string cutInActorId;

		/// <summary>
		/// Header rows in join order. Both relayout loops walk this list to assign slots.
		/// </summary>
		private List<PlayerUIView> playerList;
		private Dictionary<string, CharacterUIView> characterUIList = new Dictionary<string, CharacterUIView>();

		/// <summary>
		/// Count of icons placed so far. It is used only to pick each new icon's horizontal slot
		/// and is never decremented.
		/// </summary>
		private int characterCount = 0;

		/// <summary>
		/// Static, so the last auto-play choice outlives this instance. SetAutoPlay copies it into
		/// the model.
		/// </summary>
		private static bool isAutoPlay = false;

		/// <summary>
		/// Everything this view broadcasts goes through this handler, and so do the character views
		/// added in NotifyAddCharacterIcon.
		/// </summary>
		public NotifyHandler notify { get; private set; }

		/// <summary>
		/// Read by SetAutoPlay, the result setup, burst-combo updates and mode changes, so it has
		/// to be assigned before any of them runs.
		/// </summary>
		public BattleModel model;

		/// <summary>
		/// Creates the notify handler first, so listeners can register with it before any
		/// notification is sent. Gives the cut-in RawImage its own outline material, which
		/// ShowCutinImage refills for each actor.
		/// </summary>
		private void Awake()
		{
			notify = new NotifyHandler();

			this.UpdateCutInSetting();
			this.HighSpeedButtonLockedDescription();
			this.playerList = new List<PlayerUIView>();
			this.currentPlayerExp = GameManager.GetPlayer().currentExp;

			// カットイン準備
			this.cutinImage.material = Character.CreateStandingOutlineMaterialInstance();
			Camera camera = this.cutinCamera.GetComponent<Camera>();
			camera.clearFlags = CameraClearFlags.SolidColor;
			camera.orthographic = false;
			this.cutinImage.transform.position = new Vector3(0, 0, 120);
		}

		/// <summary>
		/// Character and player views are disposed and destroyed immediately. The boss, result and
		/// standby views are only disposed and their objects stay in the hierarchy. The effect
		/// objects are destroyed. Every field touched here is nulled afterwards.
		/// </summary>
		public void Dispose()
		{
			if( this.notify != null )
			{
				this.notify.Dispose();
				this.notify = null;
			}

			this.model = null;

			this.logViews = null;
			this.breakGuage = null;

			foreach( KeyValuePair<string, CharacterUIView> character in this.characterUIList )
			{
				character.Value.Dispose();
				GameObject.DestroyImmediate(character.Value.gameObject);
			}
			this.characterUIList.Clear();
			this.characterUIList = null;

			if( this.playerList != null )
			{
				for( int i = 0; i < this.playerList.Count; i++ )
				{
					this.playerList[i].Dispose();
					GameObject.DestroyImmediate(this.playerList[i].gameObject);
				}
				this.playerList.Clear();
				this.playerList = null;
			}

			if( this.bossUIView != null )
			{
				this.bossUIView.Dispose();
				this.bossUIView = null;
			}

			if( this.resultView != null )
			{
				this.resultView.Dispose();
				this.resultView = null;
			}

			if( this.standbyView != null )
			{
				this.standbyView.Dispose();
				this.standbyView = null;
			}

			if( this.battleEffect != null )
			{
				GameObject.DestroyImmediate(this.battleEffect.gameObject);
				this.battleEffect = null;
			}

			if( this.roarEffect != null )
			{
				GameObject.DestroyImmediate(this.roarEffect.gameObject);
				this.roarEffect = null;
			}

			// The retire popup has no field, so it is found under popupRoot by the name that
			// ShowConnectBattleRetirePopup gives it, and destroyed at the end of the frame.
			Transform retirePopup = this.popupRoot.transform.Find("retirePopup");
			if( retirePopup != null )
			{
				GameObject.Destroy(retirePopup.gameObject);
			}
		}

		/// <summary>
		/// Negative input is stored as 0, so -5 becomes 0 and 12 stays 12. The retire popup
		/// therefore never receives a negative cost.
		/// </summary>
		public void SetConsumedStaminaWhenFailure(int _stamina)
		{
			if (_stamina < 0)
			{
				_stamina = 0;
			}
			this.stamina = _stamina;
		}

		#region Setting
		/// <summary>
		/// Restores the auto-play choice from the static isAutoPlay into the model and lights the
		/// pressed overlay to match.
		/// </summary>
		public void SetAutoPlay()
		{
			this.model.autoPlay = isAutoPlay;
			this.pressAutoButton.gameObject.SetActive(this.model.autoPlay);
		}

		/// <summary>
		/// In multiplayer, fills the emoticon panel through InitEmoticon. Otherwise it only hides
		/// the panel.
		/// </summary>
		public void SetEmoticon(bool _isMultiPlay = true)
		{
			if (_isMultiPlay)
			{
				StartCoroutine("InitEmoticon");
				return;
			}

			if (this.emoticonView != null)
			{
				this.emoticonView.SetActive(false);
			}
		}

		/// <summary>
		/// Polls once per frame until the EmoticonDB singleton exists. Then it clones each stored
		/// emoticon whose name matches PATTERN_EMOTICON, moves the clone's image into
		/// emoticonContainer, and hooks up the tap handler.
		/// </summary>
		private IEnumerator InitEmoticon()
		{
			while (EmoticonDB.Instance == null)
			{
				yield return null;
			}
			
			foreach (EmoticonUIView emoticon in EmoticonDB.Instance.emoticons)
			{
				if (emoticon != null &&
				    Regex.IsMatch(emoticon.name, PATTERN_EMOTICON))
				{
					EmoticonUIView view = GameObject.Instantiate(emoticon);
					// Yielding the clone makes Unity wait one frame, which spreads the
					// instantiations over several frames.
					yield return view;

					// Unity's object truth test skips a clone that was destroyed during the frame
					// just waited.
					if (!!view)
					{
						// The "(Clone)" suffix is removed because OnClickEmoticonImage sends this
						// name as the emoticon symbol.
						view.name = view.name.Replace("(Clone)", string.Empty);
						view.ImageRectTransform.SetParent(this.emoticonContainer, false);
						view.AddClickListener(OnClickEmoticonImage);
					}
				}
			}
		}
		/// <summary>
		/// Shared by InitEmoticon and OnClickEmoticonImage. Regex.IsMatch searches anywhere in the
		/// name, and the bracketed part matches one character from that set followed by one to
		/// three digits, so "Emoticon12" matches through "n12".
		/// </summary>
		private static string PATTERN_EMOTICON = @"[Emoticon]{1}\d{1,3}";

		/// <summary>
		/// _currentSecond drives the battle clock and _intervalSecond drives the standby countdown.
		/// For example, 75 becomes a TimeSpan of 1 minute 15 seconds before formatting.
		/// </summary>
		public void TimeUpdate(int _intervalSecond, int _currentSecond)
		{
			if( this.textTime != null )
			{
				TimeSpan time = new TimeSpan(0, 0, _currentSecond);
				this.textTime.text = StringCommon.FormatTimeSpan(time);
			}
			if (this.standbyView != null)
			{
				TimeSpan time = new TimeSpan(0, 0, _intervalSecond);
				this.standbyView.UpdateRemainingTimeUpToStart(StringCommon.FormatTimeSpan(time));

				// At zero or below, the standby screen is hidden and at most one confirmation
				// object, found by name, is destroyed per call. StartConfirmation is tried before
				// StartImmediately.
				if (_intervalSecond <= 0)
				{
					this.standbyView.gameObject.SetActive(false);

					GameObject confirmation = GameObject.Find("StartConfirmation");
					if (confirmation != null && confirmation.activeSelf)
					{
						GameObject.DestroyImmediate(confirmation);
						return;
					}

					confirmation = GameObject.Find("StartImmediately");
					if (confirmation != null && confirmation.activeSelf)
					{
						GameObject.DestroyImmediate(confirmation);
						return;
					}
				}
				else
				{
					// The standby screen is set again on every tick, so it reappears whenever a
					// later tick reports a positive interval.
					this.standbyView.gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Parents the animator under popupRoot as the first sibling, so it is drawn behind the
		/// other popups. ShowBattleStartEffect and Dispose use it later.
		/// </summary>
		public void SetBattleStartEffect(Animator _animator)
		{
			battleEffect = _animator;

			if (battleEffect != null)
			{
				this.battleEffect.transform.SetParent(this.popupRoot.transform, false);
				this.battleEffect.transform.SetAsFirstSibling();
			}
		}

		/// <summary>
		/// Maps an effect child name to an animator state and plays it. For example, "next_wave"
		/// plays "2nd", and any unlisted name returns without playing.
		/// </summary>
		public void ShowBattleStartEffect(string _effectName)
		{
			if (battleEffect == null)
			{
				return;
			}

			GameObject effect = this.battleEffect.transform.Find(_effectName).gameObject;
			if (effect != null)
			{
				string triggerName = null;

				switch (_effectName)
				{
				case "battle_start":
					triggerName = "start";
					break;

				case "next_wave":
					triggerName = "2nd";
					break;

				case "final_battle":
					triggerName = "final";
					break;

				default:
					return;
				}

				this.battleEffect.Play(triggerName);
			}
		}

		/// <summary>
		/// Initializes the result view with the current model before passing server, room and
		/// creation details. SetupResultView initializes it again later.
		/// </summary>
		public void SetResultViewServerInformation(int _serverId, int _roomId, string _createdAt)
		{
			resultView.Init(model);
			resultView.SetServerInformation(_serverId, _roomId, _createdAt);
		}

		/// <summary>
		/// Hides the battle-only overlays and reparents the emoticon panel directly under this
		/// object. Then it gives the result view the rewards and the experience captured in Awake,
		/// and plays the win sound for WIN and the lose sound for any other judge. Finally it hands
		/// off to CoroutineShowResultView.
		/// </summary>
		public void SetupResultView(BattleConst.Judge _judge, SceneMainBase _scene, Dictionary<string, object> _rewards = null)
		{
			resultView.Init(model);
            this.burstName.SetActive(false);
			this.battleEffect.gameObject.SetActive(false);
			this.LockedDescription.SetActive(false);
			if (this.emoticonView != null)
			{
				this.emoticonView.transform.SetParent(this.transform, false);
			}

			this.resultView.SetParamater(_rewards);
			this.resultView.SetCurrentPlayerExp(currentPlayerExp);
			this.resultView.SetUp(_judge, _scene);

			if (_judge == BattleConst.Judge.WIN)
			{
				SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_WIN);
			}
			else
			{
				SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_LOSE);
			}

			StartCoroutine(CoroutineShowResultView(_rewards));
		}
		// リザルト画像読み込み
		private IEnumerator LoadRewardTypeImage()
		{
			// The asset callback sets this flag and the loop below polls it each frame. This turns
			// the callback-based load into a coroutine that CoroutineShowResultView can wait on.
			bool isImageLoaded = false;
			string localizedPath = I18n.GetI18nPath("Localized/{LCID}/UI/Battle/Result/result");
			
			Singleton<ResourceManager>.Instance.GetAssetBundle(localizedPath, AssetType.SPRITESHEET, false, (UnityEngine.Object _object) =>
				{
					if (this == null || resultView == null)
					{
						return;
					}
					
					// Fills slots 0, 1 and 2 of rewardTypeSprites with the damage, victory and
					// leader sprites by sub-asset name. A name that is not found leaves null in
					// its slot.
					UnityEngine.Object[] resultObjects = Singleton<ResourceManager>.Instance.FetchWithSubAssets<UnityEngine.Sprite>(localizedPath, "result");
					if (resultObjects != null)
					{
						resultView.rewardTypeSprites[0] = Array.Find<UnityEngine.Object > (resultObjects, delegate(UnityEngine.Object res) {
							return res.name == "moji_damage";
						}) as Sprite;
						resultView.rewardTypeSprites[1] = Array.Find<UnityEngine.Object >(resultObjects, delegate(UnityEngine.Object res) {
							return res.name == "moji_victory";
						}) as Sprite;
						resultView.rewardTypeSprites[2] = Array.Find<UnityEngine.Object > (resultObjects, delegate(UnityEngine.Object res) {
							return res.name == "moji_leader";
						}) as Sprite;
					}
					resultObjects = null;

					isImageLoaded = true;
				}, false);

			while (!isImageLoaded)
			{
				yield return null;
			}
		}
		// リザルト：マルチ部屋アイコン
		private IEnumerator LoadRewardMultiIcon()
		{
			// Ends at once when the path is not registered, leaving rewardMultiPlayIcon unset.
			// Otherwise it stores the loaded prefab itself, not an instance.
			string prefabPath = "Additional/ConnectBattle/MultiPlayIcon";
			if (!Singleton<ResourceManager>.Instance.IsExist(prefabPath))
			{
				yield break;
			}
			
			bool isMultiIconLoaded = false;
			Singleton<ResourceManager>.Instance.GetAssetBundle(prefabPath, AssetType.COMMON, false, (UnityEngine.Object asset) =>
				{
					if (this == null || resultView == null)
					{
						return;
					}
					resultView.rewardMultiPlayIcon = Singleton<ResourceManager>.Instance.Fetch(prefabPath) as GameObject;
					isMultiIconLoaded = true;
				}, false);

			while (!isMultiIconLoaded)
			{
				yield return null;
			}
		}
		// リザルト：ダメージ詳細ポップアップ
		private IEnumerator LoadTotalDamagePopup()
		{
			// Ends at once when the path is not registered. Otherwise it instantiates the popup
			// under the result view, keeps its TotalAttackValuesPopup component on the result
			// view, and leaves the object hidden.
			string prefabPath = "Additional/ConnectBattle/TotalDamagePopup";
			if (!Singleton<ResourceManager>.Instance.IsExist(prefabPath))
			{
				yield break;
			}
			
			bool isTotalDamagePopupLoaded = false;
			Singleton<ResourceManager>.Instance.GetAssetBundle(prefabPath, AssetType.COMMON, false, (UnityEngine.Object asset) =>
				{
					if (this == null || resultView == null)
					{
						return;
					}

					GameObject prefabObj = Singleton<ResourceManager>.Instance.Fetch(prefabPath) as GameObject;
					if (prefabObj != null)
					{
						GameObject damagePopupObj = GameObject.Instantiate(prefabObj);
						if (damagePopupObj != null)
						{
							damagePopupObj.transform.SetParent(resultView.transform, false);
							resultView.totalAttackValuesPopup = damagePopupObj.GetComponent<TotalAttackValuesPopup>();
							damagePopupObj.SetActive(false); // Initialize()までは非表示
						}
					}
					isTotalDamagePopupLoaded = true;
				}, false);

			while (!isTotalDamagePopupLoaded)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Each stage waits for the one before it. First it loads the sprites, plus the multi icon
		/// and damage popup when the solo_connectbattle feature is open. It then turns off skill
		/// gauges, burst effects and the ultimate max effect, and shows the result. After that it
		/// waits for the result steps, the level-up notification, any open popup and the result
		/// view's own completion, and only then shows the first-meet reward.
		/// </summary>
		private IEnumerator CoroutineShowResultView(Dictionary<string, object> _rewards)
		{
			yield return StartCoroutine(LoadRewardTypeImage());
			if (GameManager.GetFeature().IsOpened("solo_connectbattle"))
			{
				yield return StartCoroutine(LoadRewardMultiIcon());
				yield return StartCoroutine(LoadTotalDamagePopup());
			}

			foreach (KeyValuePair<string, CharacterUIView> character in this.characterUIList)
			{
				character.Value.NotifyEnableSkillGuage(false);
				character.Value.BurstEffectActive(false);
			}

			ultimateGuage.SetMaxEffect(false);

			resultView.Show();

			// Relies on STEP ordering: any value above NONE counts as still running.
			while (resultView.step > ConnectBattleResultUIView.STEP.NONE)
			{
				yield return null;
			}

			// Level-up handling is raised only after the result steps stop running. The next loop
			// then waits for any popup that handling opens.
			notify.Notify<IUIViewListener>((listener) =>
			{
				listener.NotifyPlayerLevelup();
			});

			while (PopupManager.Instance.isShowing)
			{
				yield return null;
			}

			while (!resultView.StepComplete())
			{
				yield return null;
			}

			ShowFirstMeetRewards(_rewards);
		}

		/// <summary>
		/// Expects _rewards["remain_first_meet"] to be a dictionary holding is_valid and remains,
		/// and _rewards["reward_items"] to be a list of dictionaries. When is_valid parses as a
		/// boolean, that value is used; otherwise any non-empty string counts as true. So "True"
		/// gives true, "False" gives false, and "1" gives true.
		/// </summary>
		private void ShowFirstMeetRewards(Dictionary<string, object> _rewards)
		{
			// 初回報酬配布ポップアップを表示
			if (_rewards == null) { return; }
			if (!_rewards.ContainsKey("remain_first_meet")) { return; }
			var firstMeet = _rewards["remain_first_meet"] as Dictionary<string, object>;
			if (firstMeet == null) { return; }
			bool isValid = false;
			if (!bool.TryParse(firstMeet["is_valid"].ToString(), out isValid))
			{
				isValid = !string.IsNullOrEmpty(firstMeet["is_valid"].ToString());
			}
			if (!isValid) { return; } // 報酬配布解禁済みの場合のみ表示

			var rewardItems = _rewards["reward_items"] as List<object>;
			if (rewardItems == null) { return; }

			int amount = 0;
			int remains = 0;
			// Takes the amount from the first item whose reward_flag equals the constant and stops
			// there. If no item matches, amount stays 0 and no popup is shown.
			for (int i = 0; i < rewardItems.Count; i++)
			{
				var ri = rewardItems[i] as Dictionary<string, object>;
				if (ri == null) { continue; }
				if (ri.ContainsKey("reward_flag"))
				{
					// [特撰]物語の終焉の情景（東西南中:全属性初回報酬）限定施策
					const int RewardFlagFirstMeetConnectBattle = 3;
					if (Extensions.ToInt(ri["reward_flag"]) == RewardFlagFirstMeetConnectBattle)
					{
						amount = Extensions.ToInt(ri["amount"]);
						remains = Extensions.ToInt(firstMeet["remains"]);
						break;
					}
				}
			}

			if (amount > 0)
			{
				// The manager receives a factory, and the popup is built under popupRoot with the
				// amount and remains found above.
				PopupManager.Instance.AddImmediately(() =>
				{
					var popup = ReceiveFirstTimeRewardPopup.Show(amount, remains, popupRoot.transform);
					return popup.gameObject;
				});
			}
		}

		/// <summary>
		/// Does nothing when the options are already hidden. Because of that guard, the back-key
		/// handler pushed by ShowConnectBattleOption is removed only once per opening. Any retire
		/// popup is hidden along with the options.
		/// </summary>
		public void HideConnectBattleOption()
		{
			if (this.optionsView.activeSelf)
			{
				Transform retirePopup = this.popupRoot.transform.Find("retirePopup");
				if (retirePopup != null)
				{
					retirePopup.gameObject.SetActive(false);
				}
				this.optionsView.SetActive(false);
				SceneManager.Instance.RemoveBackKeyActionEvent();
			}
		}

		/// <summary>
		/// Registers the back-key handler only on the closed-to-open transition. This keeps it
		/// paired one-to-one with the removal in HideConnectBattleOption and OnHideOptionsView.
		/// </summary>
		private void ShowConnectBattleOption()
		{
			if (!this.optionsView.activeSelf)
			{
				this.optionsView.SetActive(true);
				SceneManager.Instance.AddBackKeyActionEvent(HideConnectBattleOption);
			}
		}

		/// <summary>
		/// OK asks listeners to return home. Any other result calls _calcelCallback if one was
		/// given.
		/// </summary>
		public void ShowConnectBattleRetirePopup(bool _toGuild = false, System.Action _calcelCallback = null)
		{
			var popup = ConnectBattleRetirePopup.Show(this.popupRoot.transform, stamina, _toGuild, (_retire) =>
				{
					if (_retire == MessageBoxConst.MsgBoxResult.OK)
					{
						notify.Notify< IUIViewListener >((listener) =>
						{
							listener.NotifyBackHome();
						});
					}
					else if (_calcelCallback != null)
					{
						_calcelCallback();
					}
				});
			
			if (popup != null)
			{
				// Renamed so that Dispose and HideConnectBattleOption can find it under popupRoot.
				popup.gameObject.name = "retirePopup";
			}
		}

		/// <summary>
		/// Adds an EventTrigger to the fast button at runtime. The locked-feature description shows
		/// while the pointer is held down and hides on release.
		/// </summary>
		private void HighSpeedButtonLockedDescription()
		{
			// ポップアップ表示
			textLockedDescription.text = I18n.Instance.t("high_speed_locked_description");

			EventTrigger.Entry eventTriggerDown = new EventTrigger.Entry();
			eventTriggerDown.eventID = EventTriggerType.PointerDown;
			eventTriggerDown.callback.AddListener((EventData) =>
			{
				LockedDescription.SetActive(true);
			});

			EventTrigger.Entry eventTriggerUp = new EventTrigger.Entry();
			eventTriggerUp.eventID = EventTriggerType.PointerUp;
			eventTriggerUp.callback.AddListener((EventData) =>
			{
				LockedDescription.SetActive(false);
			});
			EventTrigger eventTrigger = fastButton.AddComponent<EventTrigger>();
			eventTrigger.triggers.Add(eventTriggerDown);
			eventTrigger.triggers.Add(eventTriggerUp);
		}
		#endregion

		#region Notification
		/// <summary>
		/// Each new icon goes one slot further left: offset = -(count * 145) - 80, so the first
		/// three sit at x = -80, -225 and -370. The view subscribes to both its actor's handler and
		/// this view's handler. Dictionary.Add throws on a repeated actor id.
		/// </summary>
		public void NotifyAddCharacterIcon(CharacterBaseModel _model, int _combo, int _eventId)
		{
			float offset = -(characterCount * 145) - 80;
			var character = CharacterUIView.Create(
                _model.info,
				_model.actorId,
				_model.info.ultimeteSkillId,
				_model.info.actionSkillId,
                _eventId: _eventId
			);
            character.transform.SetParent(this.partyArea.transform, false);
            character.transform.localPosition = new Vector3(offset, -15, 0);
            character.SkillDetails = skillDetails;
			character.battleModel = model;

			// The combo is only set when it is above 1; otherwise the icon keeps whatever
			// CharacterUIView.Create gave it.
			if(_combo > 1)
			{
				character.SetBurstCombo(_combo);
			}

			_model.notify.AddListener(character);
			notify.AddListener(character);
			characterUIList.Add(_model.actorId, character);

			++characterCount;
		}

		/// <summary>
		/// The boss gauge is initialized only when _max is positive, but the boss view subscribes
		/// to the model's notifications either way.
		/// </summary>
		public void NotifyAddBossIcon(CharacterBaseModel _model, int _max, int _first, int _second)
		{
			if (_max > 0)
			{
				bossUIView.Initialize(_max, _first, _second);
			}
			_model.notify.AddListener(bossUIView);
		}

		/// <summary>
		/// A player id that is already listed is ignored. Otherwise the player is added to the
		/// standby screen and the header, and every row is laid out again.
		/// </summary>
		public void NotifyAddPlayerInfo(int _playerId, string _name, int _level, int _iconId, int _frameId, bool _isLocal, int _placement)
		{
			for (int i = 0; i < playerList.Count; i++)
			{
				PlayerUIView player = playerList[i];

				if (player != null)
				{
					if (player.playerId == _playerId)
					{
						// すでに同じPlayerIDが存在している場合にはadd処理を行わないで終了します。
						return;
					}
				}
			}
			
			this.standbyView.AddPlayer(_playerId, _name, _level, _iconId, _frameId, false);

			PlayerUIView view = PlayerUIView.Create(_playerId, _name, _level, _iconId, _frameId, _isLocal, _placement);
			view.transform.SetParent(this.headerArea.transform, false);
			this.playerList.Add(view);

			// 参加ユーザーをテーブル内に並び替え
			int placement = 1;
			for (int i = 0; i < this.playerList.Count; i++)
			{
				PlayerUIView player = playerList[i];
				if (player == null)
				{
					continue;
				}
				if (player.playerId == GameManager.GetPlayer().playerId)
				{
					player.placement = 0;
					player.transform.localPosition = new Vector3(-465, -45 - (75 * player.placement), 0);
				}
				else
				{
					player.placement = placement;
					player.transform.localPosition = new Vector3(-470, -45 - (75 * player.placement), 0);
					if (player.placement == 2)
					{
						player.transform.localPosition = new Vector3(player.transform.localPosition.x,
											   						player.transform.localPosition.y + 5,
											   						player.transform.localPosition.z);
					}
					++placement;
				}
			}

			// Moves the skill details panel to the end of its sibling list so it draws above the
			// header rows.
			if (_isLocal)
			{
				skillDetails.transform.SetAsLastSibling();
			}
		}

		/// <summary>
		/// Destroys the row for the id, removes the player from the standby screen and the list,
		/// and then lays out the remaining rows.
		/// </summary>
		public void NotifyRemovePlayerInfo(int _playerId)
		{
			int index = -1;

			if (playerList == null)
			{
				return;
			}

			for (int i = 0; i < playerList.Count; i++)
			{
				PlayerUIView player = playerList[i];
				if (player == null)
				{
					continue;
				}
					
				if (player.playerId == _playerId)
				{
					index = i;

					if (player.gameObject != null)
					{
						Destroy(player.gameObject);
					}
				}
			}

			if (this.standbyView != null)
			{
				this.standbyView.RemovePlayer(_playerId);
			}

			if (0 <= index && index < this.playerList.Count)
			{
				this.playerList.RemoveAt(index);
			}

			// 参加ユーザーをテーブル内に並び替え
			int placement = 1;
			for (int i = 0; i < this.playerList.Count; i++)
			{
				PlayerUIView player = playerList[i];
				if (player == null)
				{
					continue;
				}
				if (player.playerId == GameManager.GetPlayer().playerId)
				{
					player.transform.localPosition = new Vector3(-465, -45, 0);
				}
				else
				{
					player.placement = placement;
					player.transform.localPosition = new Vector3(-470, -45 - (75 * player.placement), 0);
					++placement;
				}
			}
		}

		public void NotifyChangeBattleStartButton(int _playerId, string _key)
		{
			if (this.standbyView != null)
			{
				this.standbyView.UpdateStartButton(_playerId, _key);
			}
		}

		public void NotifyChangeBattleReadyIcon(int _playerId, bool _isReady)
		{
			if (this.standbyView != null)
			{
				this.standbyView.UpdateReadyIcon(_playerId, _isReady);
			}
		}

		/// <summary>
		/// Looks up the image asynchronously by symbol. While the standby screen is visible the
		/// image goes there, afterwards it goes to the player's header row, and nothing is shown if
		/// the id has no row.
		/// </summary>
		public void NotifyShowEmoticon(int _playerId, string _symbol)
		{
			EmoticonDB.Instance.GetEmoticonImage(_symbol, (_view) =>
				{
					if (_view != null && this.playerList != null)
					{
						for (int i = 0; i < playerList.Count; ++i)
						{
							PlayerUIView player = this.playerList[i];
							if (player.playerId == _playerId)
							{
								// ゲーム開始前はゲーム開始画面に表示
								if (this.standbyView.gameObject.activeSelf)
								{
									this.standbyView.ShowEmoticon(_playerId, _view);
								}
								else // ゲーム開始後はバトル画面に表示
								{
									player.AddEmoticon(_view);
								}
								
								return;
							}
						}
					}
				});
		}

		/// <summary>
		/// At or above max, GlobalNotifyShowCharacterSerif is called with 15 and every icon is
		/// marked ultimate-ready. At zero or below every icon is cleared. Values in between only
		/// update the gauge.
		/// </summary>
		public void NotifyAddUltimateGuage(int _max, int _current)
		{
			ultimateGuage.AddUltimateGuage(_max, _current);
			if (_current >= _max)
			{
				model.GlobalNotifyShowCharacterSerif(15, false);	// for Saga
				foreach (KeyValuePair<string, CharacterUIView> character in this.characterUIList)
				{
					character.Value.SetUltimateMax(_current >= _max);
				}
			}
			else if ( _current <= 0 )
			{
				foreach (KeyValuePair<string, CharacterUIView> character in this.characterUIList)
				{
					character.Value.SetUltimateMax(_current >= _max);
				}
			}
		}

		public void NotifyAddMana()
		{
		}

		/// <summary>
		/// Removes any child named Ailment under the boss view, then anchors the new icons at (90,
		/// -32) with right alignment. A later call replaces this object only if its own name is
		/// Ailment.
		/// </summary>
		public void MoveAilmentIcons(GameObject _icons)
		{
			if (_icons == null)
			{
				return;
			}
			if( this.bossUIView != null )
			{
				Transform oldIcons = this.bossUIView.transform.Find("Ailment");
				if( oldIcons != null )
				{
					GameObject.DestroyImmediate(oldIcons.gameObject);
				}
				
				_icons.transform.SetParent(this.bossUIView.transform, false);
				_icons.transform.localPosition = new Vector2(90, -32);
				_icons.transform.localRotation = Quaternion.identity;
				GridLayoutGroup grid = _icons.GetComponent<GridLayoutGroup>();
				if( grid != null )
				{
					grid.childAlignment = TextAnchor.MiddleRight;
				}
			}
		}

	    /// <summary>
	    /// Every row whose id matches is updated. It animates when asked and sets the value
	    /// instantly otherwise.
	    /// </summary>
	    public void NotifyUpdateLife(int _playerId, int _max, int _current, bool _isAnimation)
		{
			for( int i = 0; i < this.playerList.Count; i++ )
			{
				if( this.playerList[i].playerId == _playerId )
				{
					if( _isAnimation )
					{
						this.playerList[i].UpdateLife(_max, _current);
					}
					else
					{
						this.playerList[i].SetLife(_max, _current);
					}
				}
			}
		}

	    /// <summary>
	    /// _isAnimation chooses between an animated gauge change and an instant one.
	    /// </summary>
	    public void NotifyUpdateBreakGuage(int _max, int _current, bool _isAnimation)
		{
			if( _isAnimation )
			{
				this.breakGuage.UpdateGuage(_max, _current);
			}
			else
			{
				this.breakGuage.UpdateInstantly(_max, _current);
			}
		}

		/// <summary>
		/// The newest message always goes into the last row.
		/// </summary>
		public void NotifyShowLogMessage(string _name, string _message, StyledText.COLORS _color)
		{
			if( this.logViews == null )
			{
				return;
			}

			if( !this.logViews[MAX_BATTLE_LOG - 1].IsShow())
			{
				this.logViews[MAX_BATTLE_LOG - 1].Show(_message, 0, _color);
			}
			else
			{
				// When the last row is busy, each row copies the log, time and color of the row
				// below it. The copy is shown if that row was showing and stored silently if not.
				// With three rows, the old row 0 text is dropped, rows 1 and 2 move up, and the
				// new message lands in row 2 with time 0.
				for( int i = 0; i < MAX_BATTLE_LOG - 1; i++ )
				{
					if( this.logViews[i + 1].IsShow() )
					{
						this.logViews[i].Show(this.logViews[i + 1].GetLog(),
						                      this.logViews[i + 1].GetTime(),
						                      this.logViews[i + 1].GetColor());
					}
					else
					{
						this.logViews[i].SetLog(this.logViews[i + 1].GetLog(),
						                        this.logViews[i + 1].GetTime(),
						                        this.logViews[i + 1].GetColor());
					}
				}
				this.logViews[MAX_BATTLE_LOG - 1].Show(_message, 0, _color);
			}
		}

		//  咆哮・強化状態解除演出
		private IEnumerator RoarEffect()
		{
			// After a one-second wait, both images pulse for about 1.2 seconds of frame time. Each
			// frame fades alpha by 0.03 and grows the scale by j / 10. The second image pulses
			// only during the first second and is then collapsed to scale 0.
			if(this.roarEffect == null || this.roarImage1 == null || this.roarImage2 == null)
			{
				yield break;
			}

			yield return new WaitForSeconds(1);

			this.roarImage1.gameObject.SetActive(true);
			this.roarImage2.gameObject.SetActive(true);

			var i = 0;
			var j = 0;

			var endTime = (float)0;

			// 演出終了時間まで続ける
			while (endTime < 1.2f)
			{
				endTime += Time.deltaTime;

				// 透明度
				Color alpha = new Color (0f, 0f, 0f, 0.03f);
				this.roarImage1.color -= alpha;

				// X
				Vector3 scale = new Vector3(j / 10.0f, j / 10.0f, j / 10.0f);
				this.roarImage1.gameObject.transform.localScale += scale;

				// 一連の演出終了
				i = i + 1;
				// The counter resets once it passes 10, that is, every 11 frames. Each reset
				// restarts the pulse at alpha 0.3 and a fixed scale.
				if (i > 10)
				{
					this.roarImage1.color = new Color (1f, 1f, 1f, 0.3f);
					this.roarImage1.gameObject.transform.localScale = new Vector3 (2.2f, 2.2f, 2.2f);
					i = 0;
				}

				if (endTime < 1f)
				{
					// 透明度
					Color alpha2 = new Color (0f, 0f, 0f, 0.03f);
					this.roarImage2.color -= alpha2;

					// X
					Vector3 scale2 = new Vector3(j / 10.0f, j / 10.0f, j / 10.0f);
					this.roarImage2.gameObject.transform.localScale += scale2;

					// 一連の演出終了
					j = j + 1;
					if (j > 10)
					{
						this.roarImage2.color = new Color (1f, 1f, 1f, 0.3f);
						this.roarImage2.gameObject.transform.localScale = new Vector3 (2f, 2f, 2f);
						j = 0;
					}
				} else {
					this.roarImage2.gameObject.transform.localScale = new Vector3(0, 0, 0);
				}

				yield return null;
			}

			roarEffect.SetActive(false);
		}

		/// <summary>
		/// Runs RoarEffect as a coroutine, so this call returns immediately.
		/// </summary>
		public void NotifyBossRoarEffect()
		{
			StartCoroutine("RoarEffect");
		}

		/// <summary>
		/// Projects the world position to the screen through the first camera whose name contains
		/// Cam_EF_Battle, or mainCamera when there is none. It then maps that point into
		/// damageArea's plane through uiCamera.
		/// </summary>
		[GlobalNotification]
		public void GlobalNotifyShowDamageText(Vector3 _pos, string _text, BattleConst.DamageTextType _textType, BattleConst.Element _elementType, BattleConst.Bonus _weak, BattleConst.COUNTER _counter)
		{
			Camera[] cameras = Camera.allCameras;
			Camera camera = this.mainCamera;

			for (int i = 0; i < cameras.Length; i++)
			{
				if (cameras[i].name.Contains("Cam_EF_Battle"))
				{
					camera = cameras[i];
					break;
				}
			}

			if (camera == null)
			{
				return;
			}

			GameObject textObj = Singleton<EffectManager>.Instance.Get(I18n.GetI18nPath("Localized/{LCID}/UI/Battle/Prefab/damage_text"));
			
			if (textObj == null)
			{
				return;
			}

			textObj.transform.SetParent(this.damageArea, false);
			DamageText damageText = textObj.GetComponent<DamageText>();

			Vector3 screenPoint = camera.WorldToScreenPoint(_pos);
			Vector3 uiPos = Vector3.zero;

			RectTransformUtility.ScreenPointToWorldPointInRectangle(damageText.transform.parent as RectTransform,
			                                                        screenPoint,
			                                                        this.uiCamera,
			                                                        out uiPos);
			damageText.SetPosition(uiPos);

			// Text landing above local y 270 is moved to a random height. Random.Range with ints
			// excludes the maximum, so the result is 190 to 209.
			if (damageText.transform.localPosition.y > 270)
			{
				Vector3 tempPos = damageText.transform.localPosition;
				tempPos.y = UnityEngine.Random.Range(190, 210);
				damageText.transform.localPosition = tempPos;
			}

			// DODGE, MISS, INVALID and COVER show fixed text, HEAL shows the heal text, and every
			// other type shows the full damage display.
			if (_textType == BattleConst.DamageTextType.DODGE ||
			    _textType == BattleConst.DamageTextType.MISS ||
			    _textType == BattleConst.DamageTextType.INVALID ||
			    _textType == BattleConst.DamageTextType.COVER)
			{
				damageText.ShowText(_textType);
			}
			else if (_textType == BattleConst.DamageTextType.HEAL)
			{
				damageText.ShowHeal(_text);
			}
			else
			{
				damageText.ShowDamageText(_text, _textType, _elementType, _weak, _counter);
			}
		}

		/// <summary>
		/// Acts only when the requested mode differs, because OnCharacterModeChange flips the flag
		/// rather than setting it.
		/// </summary>
		[GlobalNotification]
		public void GlobalNotifyChangeUltimateButtonMode(bool _isCharacterMode)
		{
			if( this.isCharacterMode == _isCharacterMode )
			{
				return;
			}

			OnCharacterModeChange();
		}

		/// <summary>
		/// Runs only when _actorId belongs to the player party. Every party actor needs an entry in
		/// characterUIList, because the lookups below index it directly.
		/// </summary>
		[GlobalNotification]
		public void GlobalNotifyUpdateBurstCombo(string _actorId = null)
		{
			List<Actor> playerParty = model.partyManager.playerParty;

			if (playerParty.Find(x => x.ActorId == _actorId) == null)
			{
				return;
			}

			// 敵が全員消滅していた場合は更新しない
			bool isEnemyEnable = false;
			for (int i = 0; i < model.partyManager.enemyParty.Count; ++i)
			{
				Actor actor = model.partyManager.enemyParty[i];
				
				if (actor == null)
				{
					continue;
				}

				CharacterBaseController controller = actor.controller as CharacterBaseController;
				if (controller.model.IsInvalidTarget() || !actor.controller.IsEnable())
				{
					continue;
				}
				
				isEnemyEnable = true;
			}

			// バーストが同じものをカウントする
			Dictionary<int, int> burstCounter = new Dictionary<int, int>();

			for (int i = 0; i < playerParty.Count; i++)
			{
				Actor actor = playerParty[i];
				if (actor == null)
				{
					continue;
				}

				CharacterBaseController controller = actor.controller as CharacterBaseController;
				if (!controller.model.IsEnableSkill() || !actor.controller.IsEnable())
				{
					continue;
				}

				if (!(burstCounter.ContainsKey(controller.model.info.ultimeteSkillId)))
				{
					burstCounter.Add(controller.model.info.ultimeteSkillId, 0);
				}

				burstCounter[controller.model.info.ultimeteSkillId] ++;
			}

			for (int i = 0; i < playerParty.Count; i++)
			{
				Actor actor = playerParty[i];
				if (actor == null)
				{
					continue;
				}

				CharacterBaseController controller = actor.controller as CharacterBaseController;
				// Unusable members get their burst effect switched off. When no enemy is both
				// targetable and enabled, every member does.
				if (!isEnemyEnable || !controller.model.IsEnableSkill() || !actor.controller.IsEnable())
				{
					this.characterUIList[actor.ActorId].BurstEffectActive(false);
					continue;
				}

				int count = burstCounter[controller.model.info.ultimeteSkillId];

				this.characterUIList[actor.ActorId].SetBurstCombo(count);
			}
		}
		#endregion

		#region Event
		public void OnHomeButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			this.notify.Notify< IUIViewListener >((listener) =>
				{
					listener.NotifyResultHome();
				});
		}

		public void OnRetryDetailButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			this.notify.Notify< IUIViewListener >((listener) =>
				{
					listener.NotifyResultRetry();
				});
		}

		public void OnPauseButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			ShowConnectBattleOption();
		}

		/// <summary>
		/// Flips auto-play. The pressed overlay and the sound reflect the new state, and the new
		/// value is stored in the static isAutoPlay. model.autoPlay is not changed here; listeners
		/// are only notified.
		/// </summary>
		public void OnAutoButton()
		{
			Transform press = this.autoButton.transform.Find("Press");
			press.gameObject.SetActive(!this.model.autoPlay);
			if( !this.model.autoPlay )
			{
				SoundPlayer.Instance.PlayButtonOK();
			}
			else
			{
				SoundPlayer.Instance.PlayButtonCancel();
			}

			isAutoPlay = !this.model.autoPlay;
			this.notify.Notify< IUIViewListener >((listener) =>
				{
					listener.NotifyAutoBattle();
				});
		}

		/// <summary>
		/// Returns true and records the time only when at least _wait seconds have passed since the
		/// last accepted start tap. For example, taps at 0.0 s and 0.6 s with a wait of 1 accept
		/// only the first.
		/// </summary>
		private bool IsMultipleInputBattleStart(double _wait)
		{
			DateTime now = TimeUtil.UtcNow;
			if ((now - this.timeBattleStartNext).TotalSeconds < _wait)
			{
				return false;
			}
			
			this.timeBattleStartNext = now;
			return true;
		}

		public void OnBattleStartButton()
		{
			if (IsMultipleInputBattleStart(1))
			{
				SoundPlayer.Instance.PlayButtonOK();
				this.notify.Notify<IUIViewListener>((listener) =>
					{
						listener.NotifyBattleStart();
					});
			}
		}

		/// <summary>
		/// Inverts the animator's isVisible flag on each press. When the flag was false,
		/// HideTrigger fires with the cancel sound and the flag becomes true. When it was true,
		/// ShowTrigger fires with the OK sound and the flag becomes false.
		/// </summary>
		public void OnEmoticonButton()
		{
			bool isVisible = !this.emoticonAnimator.GetBool("isVisible");
			if (isVisible)
			{
				SoundPlayer.Instance.PlayButtonCancel();
				this.emoticonAnimator.SetTrigger("HideTrigger");
			}
			else
			{
				SoundPlayer.Instance.PlayButtonOK();
				this.emoticonAnimator.SetTrigger("ShowTrigger");
			}

			this.emoticonAnimator.SetBool("isVisible", isVisible);
		}

		/// <summary>
		/// The same debounce as IsMultipleInputBattleStart, but it uses its own timestamp, so
		/// emoticon taps and start taps do not block each other.
		/// </summary>
		private bool IsMultipleInputConfirmation(double _wait)
		{
			DateTime now = TimeUtil.UtcNow;
			if ((now - this.timeInputtableNext).TotalSeconds < _wait)
			{
				return false;
			}
			
			this.timeInputtableNext = now;
			return true;
		}

		/// <summary>
		/// Accepts only a named view matching the pattern, and only at least 0.5 s after the last
		/// accepted tap. In an offline connect battle the emoticon is shown locally for the local
		/// player. Otherwise, including when the model is not a ConnectBattleModel, listeners are
		/// asked to send the name.
		/// </summary>
		private void OnClickEmoticonImage(EmoticonUIView _view)
		{
			if (_view != null &&
			    _view.name != null &&
			    Regex.IsMatch(_view.name, PATTERN_EMOTICON) &&
			    IsMultipleInputConfirmation(0.5))
			{
				SoundPlayer.Instance.PlayButtonOK();
				var connectModel = this.model as ConnectBattleModel;
				if (connectModel != null && connectModel.IsOffline)
				{
					NotifyShowEmoticon(GameManager.GetPlayer().playerId, _view.name);
				}
				else
				{
					this.notify.Notify<IUIViewListener>((listener) =>
						{
							listener.NotifySendEmoticon(_view.name);
						});
				}
			}
		}

		public void OnCharacterModeChange()
		{
			//isCharacterModeチェンジ
			bool b = true;
			// XOR with true flips the flag.
			isCharacterMode^=b;

			//マークチェンジ
			ultimateGuage.ChangeImage();

			//combo更新
			GlobalNotifyUpdateBurstCombo(model.partyManager.playerParty[0].ActorId);//左端はステラで固定されてるので
			
			//アイコン更新
			foreach( KeyValuePair<string, CharacterUIView> character in this.characterUIList )
			{
				// 該当キャラクタのモデル参照を探して、必殺可能かを調べる(nullで安全に扱う)
				bool enable = true;

				var actor = this.model.FindActor(character.Value.ActorId);
				if (actor != null)
				{
					var charBaseModel = actor.model as CharacterBaseModel;
					if (charBaseModel != null)
					{
						enable = charBaseModel.IsEnableSkill();
					}
				}

				// Shows the other face of each icon. An icon whose actor or model cannot be found
				// is treated as skill-enabled.
				character.Value.SwitchIcon(!isCharacterMode, enable);	
			}

			SoundPlayer.Instance.PlaySE(SoundPlayer.SE.ULTIMATE_BURST_PUSH);

		}

		public void OnHideOptionsView()
		{
			if (this.optionsView.activeSelf)
			{
				this.optionsView.SetActive(false);
				SceneManager.Instance.RemoveBackKeyActionEvent();
			}
		}

		public void OnRetryButton()
		{
			SoundPlayer.Instance.PlayButtonCancel();
			OnHideOptionsView();
		}

		public void OnRetireButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			ShowConnectBattleRetirePopup();
		}

		/// <summary>
		/// Low quality forces the same look as ACTIVE, whatever camera type is stored. Otherwise
		/// ACTIVE means cut-in off and ACTIVE2 means cut-in on: the chosen option's overlay is
		/// hidden and its label turns STYLE_C. For any other camera type both overlays show.
		/// </summary>
		private void UpdateCutInSetting()
		{
			if (PerformanceSetting.IsLowQuality())
			{
				this.cutinOff.gameObject.SetActive(false);
				this.cutinOn.gameObject.SetActive(true);
				this.textCutInOn.SetColor(this.colorStyleE);
				this.textCutInOff.SetColor(this.colorStyleC);
			}
			else
			{
				this.cutinOff.gameObject.SetActive(QuestBattleSetting.GetCameraType() != BattleConst.CameraType.ACTIVE);
				this.cutinOn.gameObject.SetActive(QuestBattleSetting.GetCameraType() != BattleConst.CameraType.ACTIVE2);
				this.textCutInOn.SetColor(this.colorStyleE);
				this.textCutInOff.SetColor(this.colorStyleE);
				switch (QuestBattleSetting.GetCameraType())
				{
				case BattleConst.CameraType.ACTIVE:
					this.textCutInOff.SetColor(this.colorStyleC);
					break;
				case BattleConst.CameraType.ACTIVE2:
					this.textCutInOn.SetColor(this.colorStyleC);
					break;
				}
			}
		}

		/// <summary>
		/// At low quality only the sound plays and the stored camera type is left as it is.
		/// </summary>
		public void OnCutinOnButton()
		{
			if (PerformanceSetting.IsLowQuality())
			{
				SoundPlayer.Instance.PlayButtonOK();
				return;
			}

			QuestBattleSetting.SetCameraType(BattleConst.CameraType.ACTIVE2);
			SoundPlayer.Instance.PlayButtonOK();
			UpdateCutInSetting();
		}

		/// <summary>
		/// Allowed at any quality. It stores ACTIVE and refreshes the buttons.
		/// </summary>
		public void OnCutinOffButton()
		{
			QuestBattleSetting.SetCameraType(BattleConst.CameraType.ACTIVE);
			SoundPlayer.Instance.PlayButtonOK();
			UpdateCutInSetting();
		}

        #region モック用ボタン
        public void OnForceWinButton()
        {
        }

        public void OnMaxSkillGaugeButton()
        {
        }

        public void OnMaxUltimateburstGaugeButton()
        {
        }

        public void OnSwitchCameraPlacementButton()
        {
        }
        #endregion

        /// <summary>
        /// Hides the cut-in image until the actor's outline material is ready. Damage text and
        /// camera touch input stay disabled until EndCutinImage.
        /// </summary>
        public void ShowCutinImage( string _actorId, CharacterBaseController charaController)
        {
            cutInActorId = _actorId;

            cutinImage.gameObject.SetActive(false);
            Character.CreateStandingOutlineMaterial(charaController.model.info.characterId, charaController.model.info.DisplayLevel, () => { 
                this.cutinImage.color = UnityEngine.Color.white;
                this.cutinImage.gameObject.SetActive(true); 
            }, this.cutinImage.material);

            CharacterController characterController = charaController.view.GetCharacterController;
            Vector3 targetPos = charaController.view.transform.position;
            targetPos.y = charaController.view.Hips.position.y;

            // 距離
            float distanceFromTarget = characterController.radius / 0.6f * 0.4f + 3f;
            // デフォルト位置
            float targetAngleY = charaController.view.transform.eulerAngles.y - 150;
            if (targetAngleY < 0)
            {
                targetAngleY += 360;
            }
            Vector2 direction = new Vector2(10, targetAngleY);
            Vector3 offset = Quaternion.Euler(direction.x, direction.y, 0) * new Vector3(0, 0, -distanceFromTarget);

            cutinCamera.transform.position = targetPos + offset;
            cutinCamera.transform.LookAt(targetPos);
            cutinCamera.SetActive(true);

            Animator anim = cutinCamera.transform.GetComponent<Animator>();
            anim.SetTrigger("CutinStart");

            damageArea.gameObject.SetActive(false);
            cameraTouchArea.gameObject.SetActive(false);
        }

        /// <summary>
        /// Reverses ShowCutinImage by hiding the camera, restoring damage text and touch input, and
        /// clearing the actor id. The cut-in RawImage itself is left as it is.
        /// </summary>
        public void EndCutinImage()
        {
            cutinCamera.SetActive(false);
            damageArea.gameObject.SetActive(true);
            cameraTouchArea.gameObject.SetActive(true);
            cutInActorId = null;
        }
        #endregion

    }
}
