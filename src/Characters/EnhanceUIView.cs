/*
 * Drives a press-and-hold character enhancement. While a press is held, each frame turns player
 * mana into experience for one character and fills a gauge that levels the character up when full;
 * on release the result is sent to the game server. OnPointerDown builds an EnhanceProgress
 * snapshot and starts the effect. Update then calls AddExp while pressed, or HabitSub after
 * release to drain the gauge back, and ends the session with FinishEffect. OnPointerUp stops the
 * particles and calls SendCharacterEnhance, whose reply arrives in ReceiveCharacterEnhance and
 * runs the stored enhancedAction. Presses are ignored until InitEffect has finished loading the
 * effect prefab asynchronously and set isEffectInit.
 */
namespace Saga.Characters
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    using System.Collections.Generic;

    /// <summary> 強化UI </summary>
    public class EnhanceUIView : MonoBehaviour, IDisposable
    {
        private const float CIRCLING_SECOND = 0.5f; // 1回転の秒数
        private const float MAX_CIRCLING_SECOND = 0.1f; // 最大回転時の秒数
        private const float SUB_CIRCLING_SECOND = 0.1f; // 回転時の秒数短縮パラメータ
        private const float ENHANCE_CIRCLE_WAIT_TIME = 0.6f; // 1回転後に次の回転までのウェイト時間
        private const int MOD_CIRCLING_LEVEL = 2; // 2レベル毎に強化速度を上げる

        #region 「強化の進捗情報」クラス
        /// <summary>
        /// Snapshot of one enhancement session: the character's level and experience at press time
        /// plus running counters. currentMana is all mana consumed so far, including the partial
        /// gauge; usedMana holds only the part committed by completed level-ups.
        /// </summary>
        private class EnhanceProgress
        {
            /// <summary>
            /// Per-frame outcome of AddExp; LEVEL_LIMIT and MANA_EMPTY are reported before any
            /// experience is added.
            /// </summary>
            public enum AddResult
            {
                NONE = 0,
                LEVEL_UP = 1,
                LEVEL_LIMIT = 2,
                MANA_EMPTY = 3,
            }

            /// <summary>
            /// maxMana and maxLevel are read from the player when the session is built, so the
            /// character can't pass the player's level and the session can't spend more than the
            /// player's mana at that moment.
            /// </summary>
            public EnhanceProgress(int _characterId, int _level, int _currentExp)
            {
                this.characterId = _characterId;
                var level = _level;
                this.currentLevel = level;
                this.startLevel = level;
                var exp = _currentExp;
                this.currentExp = exp;
                this.startExp = exp;
                this.toNextExp = Character.GetToNextLevelExp(this.currentLevel);
                var player = GameManager.GetPlayer();
                this.maxMana = player.mana;
                this.maxLevel = player.level;
            }

            public int characterId { get; private set; }
            public int startLevel { get; private set; }
            public int currentLevel { get; private set; }
            public int maxLevel { get; private set; }
            public int startExp { get; private set; }
            public int currentExp { get; private set; }
            public int toNextExp { get; private set; }
            public int currentMana { get; private set; }
            public int usedMana { get; private set; }
            public int maxMana { get; private set; }

            /// <summary>
            /// Fraction of the current level's gauge, or 0 when toNextExp is zero or the player's
            /// level cap is reached; e.g. currentExp 30 of toNextExp 120 gives 0.25.
            /// </summary>
            public float progress
            {
                get
                {
                    return (this.toNextExp > 0 && this.maxLevel > this.currentLevel) ? (float)this.currentExp / (float)this.toNextExp : 0;
                }
            }

            /// <summary>
            /// Adds a slice proportional to frame time so that a full level takes _circlingSecond.
            /// For example, toNextExp 200, deltaTime 0.016 and _circlingSecond 0.5 give rate 0.032
            /// and floor(6.4) = 6, never less than 1. Mana is spent one-for-one with the experience
            /// added.
            /// </summary>
            public AddResult AddExp(float _circlingSecond)
            {
                var rate = Time.deltaTime / _circlingSecond;
                var exp = Mathf.Max(1, (int)Mathf.Floor(this.toNextExp * rate));
                if (this.maxLevel <= this.currentLevel)
                {
                    return AddResult.LEVEL_LIMIT;
                }

                // The check uses the would-be total, so a slice that would exceed maxMana is
                // refused entirely rather than trimmed, and the gauge stops just short.
                if (this.maxMana < this.currentMana + exp)
                {
                    return AddResult.MANA_EMPTY;
                }

                this.currentExp += exp;
                this.currentMana += exp;
                // Any overflow beyond toNextExp carries into the next level inside LevelUp.
                if (this.toNextExp <= this.currentExp)
                {
                    LevelUp();
                    return AddResult.LEVEL_UP;
                }

                return AddResult.NONE;
            }

            /// <summary>
            /// Drains the gauge after release at the base CIRCLING_SECOND rate, whatever speed was
            /// reached while pressed. currentMana is lowered alongside but never below usedMana, so
            /// mana committed by level-ups is kept while the partial gauge is refunded; once the
            /// gauge is empty it snaps to usedMana.
            /// </summary>
            public void HabitSub()
            {
                var rate = Time.deltaTime / CIRCLING_SECOND;
                var exp = Mathf.Max(1, (int)Mathf.Floor(this.toNextExp * rate));
                this.currentExp = Mathf.Max(0, this.currentExp - exp);
                if (0 >= this.progress)
                {
                    this.currentMana = this.usedMana;
                }
                else
                {
                    this.currentMana = Mathf.Max(this.usedMana, this.currentMana - exp);
                }
            }

            /// <summary>
            /// Commits the mana of one completed level. On the first level-up only the gap from the
            /// starting experience counts, and later ones count in full. For example, starting at
            /// 40 of 100 and levelling up adds 60 to usedMana. Resetting startExp to 0 makes any
            /// later level-up in the same session add a full toNextExp.
            /// </summary>
            public void LevelUp()
            {
                if (this.startLevel == this.currentLevel)
                {
                    this.usedMana += this.toNextExp - this.startExp;
                }
                else
                {
                    this.usedMana += this.toNextExp;
                }

                this.startExp = 0;
                this.currentExp = this.currentExp - this.toNextExp;
                ++this.currentLevel;
                this.toNextExp = Character.GetToNextLevelExp(this.currentLevel);

                SoundPlayer.Instance.PlaySE(SoundPlayer.SE.LEVELUP_SE01);
            }

            /// <summary>
            /// True once at least one level was gained; this decides whether release sends a
            /// request or only shows a popup.
            /// </summary>
            public bool IsSend()
            {
                return this.startLevel != this.currentLevel;
            }
        }
        #endregion

        [SerializeField]
        private ParticleSystem enhanceToParticle = default;
        [SerializeField]
        private ParticleSystem enhanceToTail = default;
        [SerializeField]
        private ParticleSystem enhanceFromParticle = default;
        [SerializeField]
        private ParticleSystem enhanceTopParticle = default;

        /// <summary>
        /// These fields are filled in by InitEffect's load callback from the instantiated effect
        /// prefab and stay null until that load completes.
        /// </summary>
        private GameObject enhanceAnimGo = null;
        private Image enhanceCircle = null;
        private ImageChanger enhanceLevelOneDigitText = null;
        private ImageChanger enhanceLevelTwoDigitText = null;
        private ImageChanger enhanceLevelThreeDigitText = null;
        private Animator enhanceAnimator = null;
        /// <summary>
        /// Remaining pause after a level-up, during which the gauge is drawn full and no experience
        /// is added.
        /// </summary>
        private float enhanceCircleWait = 0;
        /// <summary>
        /// Seconds per full gauge; shortened as levels are gained and reset by StartEffect.
        /// </summary>
        private float currentCirclingSecond = CIRCLING_SECOND;

        [SerializeField]
        private Text manaValue = null;
        [SerializeField]
        private CharactersUIViewModel viewModel = default;
        [SerializeField]
        private CharacterStatusSummary statusSummary = default;
        [SerializeField]
        private GlobalPlayerHeader playerHeader = default;
        [SerializeField]
        private LevelUpCharacterUIView levelUpUiView = default;

        /// <summary>
        /// Registered in Awake and unregistered in Dispose.
        /// </summary>
        SessionBase.EventHandler packetDispatchHandler;
        private EnhanceProgress progress = null;
        /// <summary>
        /// Last blocking result seen while pressed, used on release to pick the popup and to decide
        /// whether the particles are stopped forcibly.
        /// </summary>
        private EnhanceProgress.AddResult enhanceResult = 0;
        private bool isPress = false;
        private bool isEffectInit = false;

        /// <summary>
        /// Set in SendCharacterEnhance just before sending, and run by ReceiveCharacterEnhance when
        /// the reply arrives.
        /// </summary>
        private System.Action enhancedAction = null;


        public EnhanceUIView()
        {
            this.packetDispatchHandler = null;
        }

        /// <summary>
        /// Registers this view for packet dispatch so ReceiveCharacterEnhance receives the enhance
        /// reply, and hands itself to the scene manager as an IDisposable.
        /// </summary>
        private void Awake()
        {
            this.packetDispatchHandler = Network.Instance.GetPacketHandler(this);
            Network.Instance.RegisterPacketHandler(this.packetDispatchHandler);
            SceneManager.Instance.SetDisposable(this);
        }

        private void Start()
        {
            this.SetManaText(false);
            this.StopEffect();
        }

        private void OnEnable()
        {
            this.InitEffect();
        }

        /// <summary>
        /// Loads the level-up effect prefab once. If the asset is absent, nothing happens and
        /// presses stay disabled. Otherwise the bundle loads asynchronously, with a localized
        /// sprite sheet added outside Japanese. The callback instantiates the prefab under this
        /// view, caches its gauge, animator and three digit images, and hides it. When the prefab
        /// already exists, as on a later OnEnable, only the flag is set.
        /// </summary>
        private void InitEffect()
        {
            if (this.isEffectInit)
            {
                return;
            }

            if (null == this.enhanceAnimGo)
            {
                string effectPath = "Additional/Effects/Scenes/Characters/CharaLevelup";
                if (!Singleton<ResourceManager>.Instance.IsExist(effectPath))
                {
                    return;
                }

                Dictionary<string, AssetType> effectDict = new Dictionary<string, AssetType>();
                effectDict.Add(effectPath, AssetType.COMMON);
                if (!I18n.Instance.isJapanese)
                {
                    string i18nPath = I18n.GetI18nPath("Localized/{LCID}/UI/Characters/chara_effect_UI");
                    if (Singleton<ResourceManager>.Instance.IsExist(i18nPath))
                    {
                        effectDict.Add(i18nPath, AssetType.SPRITESHEET);
                    }
                }

                Singleton<ResourceManager>.Instance.GetAssetBundle(effectDict, false, (_loadedPaths) =>
                {
                    // The view may have been destroyed before the load finished; Unity's
                    // overloaded null check on the object catches that case.
                    if (null == this || null == this.gameObject)
                    {
                        return;
                    }

                    var obj = (GameObject)Singleton<ResourceManager>.Instance.Fetch(effectPath);
                    if (null == obj)
                    {
                        // Left uninitialized when fetch fails, since enhanceAnimGo and
                        // enhanceCircle stay null and presses must be ignored.
                        this.isEffectInit = false;
                        return;
                    }

                    GameObject effect = (GameObject)Instantiate(obj);
                    effect.transform.SetParent(this.transform, false);

                    this.enhanceAnimGo = effect;
                    this.enhanceAnimator = this.enhanceAnimGo.GetComponent<Animator>();
                    this.enhanceCircle = this.enhanceAnimGo.transform.FindChild("gage").GetComponent<Image>();
                    this.enhanceLevelOneDigitText = this.enhanceAnimGo.transform.FindChild("level/Value1").GetComponent<ImageChanger>();
                    this.enhanceLevelTwoDigitText = this.enhanceAnimGo.transform.FindChild("level/Value2").GetComponent<ImageChanger>();
                    this.enhanceLevelThreeDigitText = this.enhanceAnimGo.transform.FindChild("level/Value3").GetComponent<ImageChanger>();
                    this.enhanceAnimGo.SetActive(false);

                    this.isEffectInit = true;
                });
            }
            else
            {
                this.isEffectInit = true;
            }
        }

        /// <summary>
        /// Does nothing without an active session. While pressed, it waits out any level-up pause
        /// and then adds experience and reacts to the result. After release, it drains the gauge
        /// each frame until FinishEffect ends the session.
        /// </summary>
        private void Update()
        {
            if (null == this.progress)
            {
                return;
            }

            if (this.isPress)
            {
                if (0 < this.enhanceCircleWait)
                {
                    this.enhanceCircleWait -= Time.deltaTime;
                    this.UpdateEffect();
                    return;
                }

                this.enhanceCircleWait = 0;
                var result = this.progress.AddExp(this.currentCirclingSecond);
                switch (result)
                {
                case EnhanceProgress.AddResult.NONE:
                    // Returns the gauge to white if it had been tinted.
                    if (Color.white != this.enhanceCircle.color)
                    {
                        this.enhanceCircle.color = Color.white;
                    }
                    break;
                case EnhanceProgress.AddResult.LEVEL_UP:
                    this.enhanceAnimator.SetTrigger("LevelUp");
                    // The pause and the animator speed scale with the current speed. At 0.3 s per
                    // level, the pause is 0.6 × 0.3 / 0.5 = 0.36 s and the animator runs at 0.5 /
                    // 0.3 ≈ 1.67×.
                    this.enhanceCircleWait = ENHANCE_CIRCLE_WAIT_TIME * (this.currentCirclingSecond / CIRCLING_SECOND);
                    this.enhanceAnimator.speed = 1f * (CIRCLING_SECOND / this.currentCirclingSecond);
                    this.SetEhnahceLevelText(this.progress.currentLevel);
                    // Every MOD_CIRCLING_LEVEL levels gained since the press, the gauge gets
                    // SUB_CIRCLING_SECOND faster, down to MAX_CIRCLING_SECOND. 0.5 s becomes 0.4
                    // after 2 levels and 0.3 after 4, and stays at 0.1 from 8 on.
                    if ((this.progress.currentLevel - this.progress.startLevel) % MOD_CIRCLING_LEVEL == 0)
                    {
                        this.currentCirclingSecond = Mathf.Max(MAX_CIRCLING_SECOND, this.currentCirclingSecond - SUB_CIRCLING_SECOND);
                    }
                    break;
                case EnhanceProgress.AddResult.LEVEL_LIMIT:
                case EnhanceProgress.AddResult.MANA_EMPTY:
                    // Blocked: the gauge turns yellow and holds its fill. AddExp keeps returning
                    // the same result each frame until release.
                    this.enhanceCircle.color = Color.yellow;
                    this.enhanceResult = result;
                    break;
                }
            }
            else
            {
                this.enhanceCircleWait = 0;
                this.progress.HabitSub();
                // Stops when the gauge is empty, which also happens at once after the level cap is
                // reached. It also stops when no level was gained and experience has fallen back
                // to its starting value; FinishEffect then restores the exact starting fill.
                if (this.progress.progress <= 0f ||
                    (!this.progress.IsSend() && this.progress.currentExp <= this.progress.startExp))
                {
                    this.UpdateEffect();
                    this.FinishEffect();
                    return;
                }
            }

            this.UpdateEffect();
        }


        /// <summary>
        /// Shows the player's mana minus everything the session has consumed, partial gauge
        /// included, with thousands separators. The global header is also updated unless false is
        /// passed, as Start and UpdateManaText do.
        /// </summary>
        private void SetManaText(bool _updateGlobalHeader = true)
        {
            int mana = 0;
            var player = GameManager.GetPlayer();
            if (null == this.progress)
            {
                mana = player.mana;
            }
            else
            {
                mana = player.mana - this.progress.currentMana;
            }

            this.manaValue.text = mana.ToString("#,0");
            if (_updateGlobalHeader)
            {
                this.playerHeader.ChangeMana(mana);
            }
        }

        public void UpdateManaText()
        {
            this.SetManaText(false);
        }

        /// <summary>
        /// Needs InitEffect to have finished, because it uses the cached prefab parts;
        /// OnPointerDown checks isEffectInit before calling it. Resets the gauge to empty and the
        /// per-level speed to its base.
        /// </summary>
        private void StartEffect()
        {
            this.SetEhnahceLevelText(this.progress.currentLevel);
            this.enhanceAnimGo.SetActive(true);
            this.enhanceAnimator.SetTrigger("Enhancing");
            this.enhanceCircle.fillAmount = 0;
            this.enhanceCircle.gameObject.SetActive(true);
            this.enhanceToParticle.Play();
            this.enhanceToTail.Play();
            this.enhanceTopParticle.Play();
            this.currentCirclingSecond = CIRCLING_SECOND;
        }

        /// <summary>
        /// Splits the level into decimal digits shown by three images and hides the leading ones.
        /// For example, 57 shows 7 and 5 and hides the hundreds image. A level of 1000 or more
        /// shows only its last three digits.
        /// </summary>
        private void SetEhnahceLevelText(int _level)
        {
            this.enhanceLevelOneDigitText.Change(_level % 10, false);
            if (10 <= _level)
            {
                this.enhanceLevelTwoDigitText.gameObject.SetActive(true);
                this.enhanceLevelTwoDigitText.Change((_level / 10) % 10, false);
            }
            else
            {
                this.enhanceLevelTwoDigitText.gameObject.SetActive(false);
            }

            if (100 <= _level)
            {
                this.enhanceLevelThreeDigitText.gameObject.SetActive(true);
                this.enhanceLevelThreeDigitText.Change((_level / 100) % 10, false);
            }
            else
            {
                this.enhanceLevelThreeDigitText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// During a level-up pause the gauge is drawn full. Otherwise it follows progress with a
        /// small random jitter: up to 0.025 above, or up to 0.01 below when exactly full. Each call
        /// also feeds the status summary preview and refreshes the mana text.
        /// </summary>
        private void UpdateEffect()
        {
            if (0 < this.enhanceCircleWait)
            {
                this.enhanceCircle.fillAmount = 1;
            }
            else
            {
                if (0 != this.progress.progress)
                {
                    this.enhanceCircle.fillAmount = (1 == this.progress.progress) ? this.progress.progress + UnityEngine.Random.Range(0, -0.01f) :
                            this.progress.progress + UnityEngine.Random.Range(0, 0.025f);
                }
                else
                {
                    this.enhanceCircle.fillAmount = 0;
                }
            }

            this.statusSummary.SimulateEnhance(this.progress.currentLevel, this.progress.progress);
            this.SetManaText();
        }

        /// <summary>
        /// Stops the charging particles. When a session exists and the stop isn't forced, it plays
        /// the release particle and stops it after half the current progress in seconds, e.g. 0.4 s
        /// for a 0.8 gauge. A forced stop, used when mana ran out, also clears particles already
        /// emitted.
        /// </summary>
        private void StopEffect(bool _force = false)
        {
            this.enhanceToParticle.Stop(true);
            this.enhanceToTail.Stop(true);
            this.enhanceTopParticle.Stop(true);
            if (null == this.progress)
            {
                this.enhanceFromParticle.Stop(true);
            }
            else if (!_force)
            {
                this.enhanceFromParticle.Play(true);
                // Invoke looks the method up by name, so StopFromEffect must keep that name.
                Invoke("StopFromEffect", this.progress.progress / 2f);
            }

            if (_force)
            {
                this.enhanceToParticle.Clear(true);
                this.enhanceToTail.Clear(true);
                this.enhanceTopParticle.Clear(true);
            }
        }

        /// <summary>
        /// If a level was gained, the preview shows the new level with an empty gauge. Otherwise
        /// the gauge and preview return to the starting fraction startExp / toNextExp. Clearing
        /// progress ends the session, so Update goes idle and SetManaText falls back to the
        /// player's own mana value.
        /// </summary>
        private void FinishEffect()
        {
            if (this.progress.IsSend())
            {
                this.statusSummary.SimulateEnhance(this.progress.currentLevel, 0f, true);
            }
            else
            {
                float _progress = 0;
                if (0 != this.progress.toNextExp)
                {
                    _progress = (float)this.progress.startExp / (float)this.progress.toNextExp;
                }

                this.enhanceCircle.fillAmount = _progress;
                this.statusSummary.SimulateEnhance(this.progress.currentLevel, _progress, true);
            }

            this.progress = null;
            this.enhanceCircle.gameObject.SetActive(false);
            this.enhanceAnimGo.SetActive(false);
            this.SetManaText();
        }

        private void StopFromEffect()
        {
            this.enhanceFromParticle.Stop(true);
        }

        /// <summary>
        /// Without a level gained, only the popup for the blocking result is shown. Otherwise it
        /// shows loading, records the character's parameters before the result, prepares
        /// enhancedAction, and sends the character id with usedMana. Only mana from completed
        /// levels is sent; the partial gauge is not.
        /// </summary>
        private void SendCharacterEnhance()
        {
            if (null != this.progress && !this.progress.IsSend())
            {
                OnPointeUpPopup(this.enhanceResult);
                return;
            }

            LoadingManager.Instance.ShowLoading(1);
            int id = this.progress.characterId;
            LevelUpCharacterUIView.AddCharactersParamBeforeResult(id);
            // Cleared first so that the += leaves exactly one handler from this send.
            this.enhancedAction = null;
            this.enhancedAction += () =>
            {
                this.viewModel.OnEnhance(id);
                this.levelUpUiView.gameObject.SetActive(true);
                this.levelUpUiView.Initialize();
                this.levelUpUiView.AddLevelUpCharacterId(id);
                this.levelUpUiView.StartAnimation();
                this.viewModel.SortCharaIcon.ActSort();

                StartCoroutine(WaitForLevelUpAnimation(null));
            };
            Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_CHARACTER_ENHANCE, new Dictionary<string, object>() { { "character_id", id }, { "mana", this.progress.usedMana } }, 30));
        }

        /// <summary>
        /// For the four listed error states, shows a message whose OK loads the home scene, then
        /// continues into the steps below. Any other error finalizes the level-up view and returns
        /// POPUP_FAILURE before the loading indicator is hidden here.
        /// </summary>
        [PacketDispatch(PacketConst.PK_CHARACTER_ENHANCE)]
        public PacketResult ReceiveCharacterEnhance(IMessage _msg)
        {
            if (!_msg.IsStateOK)
            {
                var stateCode = _msg.StateCode;
                switch (stateCode)
                {
                case StateConst.STATE_PLAYER_NO_PLAYER_ID:
                case StateConst.STATE_AUTH_FAILED_FIND_ACCOUNT:
                case StateConst.STATE_NO_MASTER_DATA:
                case StateConst.STATE_EVEMT_OUT_OF_SERVICE:
                    var caption = I18n.Instance.t("error_event_notexists", "error");
                    MessageBox.Show(caption,
                        string.Empty,
                        (object _sender, MessageBoxConst.MsgBoxResult _result) =>
                        {
                            SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
                        },
                        TextAnchor.UpperCenter,
                        MessageBoxConst.MsgBoxButton.OK
                    );
                    break;
                default:
                    LevelUpCharacterUIView.Finalized();
                    return PacketResult.POPUP_FAILURE;
                }
            }

            this.enhancedAction();
            // The drain after release may already have finished the session; only then is the mana
            // text refreshed here, since otherwise Update keeps refreshing it.
            if (null == this.progress)
            {
                this.SetManaText();
            }

            LoadingManager.Instance.HideLoading();
            return PacketResult.SUCCESS;
        }

        /// <summary>
        /// Polls once per frame until the level-up view reports finished, then hides and finalizes
        /// it and runs the optional callback; it is started with null here.
        /// </summary>
        private System.Collections.IEnumerator WaitForLevelUpAnimation(System.Action _callback)
        {
            while (!this.levelUpUiView.IsFinished())
            {
                yield return null;
            }

            this.levelUpUiView.gameObject.SetActive(false);
            LevelUpCharacterUIView.Finalized();

            if (null != _callback)
            {
                _callback();
            }
        }

        /// <summary>
        /// Ignored until the effect prefab is ready, and while a press is already in progress.
        /// Builds a new session from the character's current level and experience, replacing any
        /// session still draining from an earlier release.
        /// </summary>
        public void OnPointerDown(int _characterId)
        {
            if (!this.isEffectInit || this.isPress)
            {
                return;
            }

            SoundPlayer.Instance.PlayButtonOK();
            var chara = GameManager.Instance.charactersHolder.Get(_characterId);
            this.progress = new EnhanceProgress(_characterId, chara.level, chara.GetCurrentExp());
            this.isPress = true;
            this.enhanceResult = EnhanceProgress.AddResult.NONE;
            this.StartEffect();
        }

        /// <summary>
        /// Plays the cancel sound when no level was gained, stops the particles (forcibly, clearing
        /// them, when mana ran out), and then sends or shows a popup. progress stays set, so Update
        /// keeps draining the gauge afterwards.
        /// </summary>
        public void OnPointerUp()
        {
            if (!this.isPress)
            {
                return;
            }

            if (null != this.progress && !this.progress.IsSend())
            {
                SoundPlayer.Instance.PlayButtonCancel();
            }

            this.StopEffect(this.enhanceResult == EnhanceProgress.AddResult.MANA_EMPTY);
            this.isPress = false;
            this.SendCharacterEnhance();
        }

        private static System.Action<object, MessageBoxConst.MsgBoxResult> hui = null;

        /// <summary>
        /// NONE and LEVEL_UP show nothing. LEVEL_LIMIT picks its message by comparing the player's
        /// level with the number of player level entries in master data. MANA_EMPTY opens the mana
        /// recommendation popup under the UIRoot object.
        /// </summary>
        private static void OnPointeUpPopup(EnhanceProgress.AddResult _result)
        {
            switch (_result)
            {
            case EnhanceProgress.AddResult.NONE:
            case EnhanceProgress.AddResult.LEVEL_UP:
                break;
            case EnhanceProgress.AddResult.LEVEL_LIMIT:
                var player = GameManager.GetPlayer();
                var maxLevel = GameManager.Instance.master.PlayerMaster.Data.levels.Count;
                if (player.level < maxLevel)
                {
                    MessageBox.Show(
                        I18n.Instance.t("character_enhance_do_level_up", string.Empty),
                        null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
                }
                else if (maxLevel <= player.level)
                {
                    MessageBox.Show(
                        I18n.Instance.t("character_enhance_limited_level", string.Empty),
                        null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
                }
                break;
            case EnhanceProgress.AddResult.MANA_EMPTY:
                RecommendPopup cp = RecommendPopup.Show(600, 350);
                cp.SetContents(RecommendPopup.Type.MANA);
                cp.SetTransformParent(GameObject.Find("UIRoot").transform);
                break;
            default:
                break;
            }
        }

        public void OnClick()
        {
        }


        /// <summary>
        /// Destroys the instantiated effect and unregisters the packet handler registered in Awake.
        /// </summary>
        public void Dispose()
        {
            Destroy(this.enhanceAnimGo);
            Network.Instance.UnregisterPacketHandler(this.packetDispatchHandler);
        }
    }
}
