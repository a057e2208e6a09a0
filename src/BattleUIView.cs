/*
 * Drives the battle screen's UI layer. Init builds it from the battle model: header visibility per
 * battle type, one character panel per party member, the cut-in camera, and effects, atlases and
 * prefabs fetched through ResourceManager. After that, the class reacts to wave, gauge, damage,
 * treasure, story and cut-in notifications by updating those views. Button handlers turn taps into
 * IUIViewListener calls sent through the NotifyHandler that Init creates, so Init must run before
 * any handler. Character views live in a dictionary keyed by actor id, which burst-combo, gauge
 * and result code iterate; Dispose releases them and the handler.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Saga.Tutorials;

namespace Saga
{
    /// <summary>
    /// Implements the battle-state, UI-status, story and notify listener interfaces so the battle
    /// model and story controller can call the Notify methods below. model must be assigned before
    /// Init, which reads it throughout, and Dispose releases what Init and AddCharacterUIView
    /// register.
    /// </summary>
    public class BattleUIView :
        MonoBehaviour,
        System.IDisposable,
        BattleModel.IBattleStateListener,
        BattleModel.IChangeUIStatusListener,
        BattleStoryController.IBattleStoryListener,
        NotifyHandler.INotifyListener
    {

        /// <summary>
        /// バトルUIリスナー
        /// </summary>
        public interface IUIViewListener : NotifyHandler.INotifyListener
        {
            /// <summary>
            /// Listeners receive these calls through notify. In this class, OnAutoButton,
            /// OnHighSpeedButton, OnPauseButton, OnResumeButton, OnNextButton, OnRetryButton,
            /// OnNextWave and the retire popup's confirm callback each raise the matching one.
            /// </summary>
            void NotifyAutoBattle();                    //オート
            void NotifyHighSpeedPlay();                 //高速
            void NotifyPauseBattle();                   //ポーズ
            void NotifyResumeBattle();                  //バトルポーズ解除
            void NotifyNextScene();                     //次へ
            void NotifyBackScene();                     //戻る
            void NotifyRetry();                         //もう一度
            void NotifyRetire();                        //リタイア
            void NotifyNextWave();                      //ウェーブ終了

            void NotifyDebugSkillCharge();              //デバッグ：必殺技ゲージ 100% 
            void NotifyDebugAllDefeat();                //デバッグ：全滅
            void NotifyDebugTrinityCharge();            //デバッグ：トリニティ加護ゲージ⦅大⦆
            void NotifyMusicSet();                      //デバッグ：BGM切り替え:20001 ⇔ 20025
            void NotifyDebugOnWin();                    //デバッグ：勝利
        }

        /// <summary>
        /// Horizontal step between character panels in AddCharacterUIView; the first panel sits at
        /// x = -80, the second at -225, the third at -370.
        /// </summary>
        private const int CHARACTER_ICON_WIDTH = 145;

        #region Serialize Field

        [SerializeField]
        protected Camera mainCamera;            //バトルカメラ
        [SerializeField]
        protected Camera uiCamera;              //UIカメラ

        [SerializeField]
        protected UnityEngine.UI.Button autoButton;                 //オートボタン
        [SerializeField]
        protected UnityEngine.UI.Button hightSpeedButton;           //高速ボタン

        [SerializeField]
        protected GameObject nextWave;              //次のウェーブ
        [SerializeField]
        protected GameObject waveTime;              //ウェーブの残り時間のゲージ
        [SerializeField]
        public GameObject waveCount;                //ウェーブの残り数

        [SerializeField]
        protected UnityEngine.UI.Text dropMana;     //獲得したマナ
        [SerializeField]
        protected Animator dropManaAnim;            //プラスアニメ
        [SerializeField]
        protected UnityEngine.UI.Text dropTreasure;     //獲得したトレジャー
        [SerializeField]
        protected Animator dropTreasureAnim;            //プラスアニメ

        [SerializeField]
        protected GameObject partyArea;             //パーティエリア

        [SerializeField]
        private SkillDetails skillDetails;          //スキル詳細

        [SerializeField]
        public Transform damageArea;                //タンメージテキストエリア
        [SerializeField]
        public Transform camraTouchArea;            //カメラ操作エリア

        [SerializeField]
        protected Transform bossUiView;
        [SerializeField]
        protected GameObject LockedDescription;
        [SerializeField]
        protected StyledText textLockedDescription;
        [SerializeField]
        protected UltimateGuageUIView ultimateGuage;                //必殺技ゲージ

        [SerializeField]
        protected StoryUIView storyView;

        [HideInInspector]
        protected ParticleSystem dropManaEffect;

        [HideInInspector]
        public BattleModel model;
        [HideInInspector]
        public BattleResultUIView resultView;  //リザルト

        [SerializeField]
        private QuestBattlePausePopup pausePopup;

        //カットインカメラ関連
        [SerializeField]
        public GameObject cutinCamera;
        [SerializeField]
        public UnityEngine.UI.RawImage cutinImage;

        //デバッグ
        [SerializeField]
        private UnityEngine.UI.Text debugDamage1;           //ダメージ * 1
        [SerializeField]
        private UnityEngine.UI.Text debugSkillCharge;       //必殺技ゲージ : 100%
        [SerializeField]
        private UnityEngine.UI.Text debugUltimateCharge;     //トリニティゲージ
        [SerializeField]
        private UnityEngine.UI.Text debugAutoSkill;       //オート80%

        [SerializeField]
        public GameObject popupRoot;                      //ノーティスリストパネルを非表示にするときの表示用オブジェクト

        #endregion

        #region Protected member
        /// <summary>
        /// Prefab for flying treasure pickups. It is filled asynchronously by InitTresureItem or
        /// synchronously by GlobalNotifyShowTresureItem, whichever needs it first.
        /// </summary>
        GameObject tresureItem;

        //プレイヤー
        [HideInInspector]
        protected Dictionary<string, CharacterUIView> characterUIView = new Dictionary<string, CharacterUIView>();
        #endregion

        /// <summary>
        /// Flipped only by OnCharacterModeChange; GlobalNotifyChangeUltimateButtonMode compares
        /// against it so that a request for the current mode does nothing.
        /// </summary>
        private bool isCharacterMode = true;                            //表示モード(true:キャラモード  false:必殺技モード)

        /// <summary>
        /// True only while the pause popup exists and its own GameObject is active; the activity of
        /// its parents is not checked.
        /// </summary>
        public bool IsPausePopupEnable { get { return pausePopup != null && pausePopup.gameObject.activeSelf; } }

        /// <summary>
        /// Set by the UI effects load in Init, tower or regular variant. It stays null when that
        /// asset does not exist, and ShowBattleEffect then returns early.
        /// </summary>
        [HideInInspector]
        public Animator battleEffect;

        [SerializeField]
        public BossLifeGuageEffect bossHpGuage = null;

        #region IDisposable
        /// <summary>
        /// 通知ハンドラ
        /// </summary>
        public NotifyHandler notify
        {
            get;
            private set;
        }

        #endregion
        /// <summary>
        /// Treasure pickups still flying toward the counter. Each is added when spawned and removed
        /// in its arrival callback, so GetTresureItemCount reports how many are in flight.
        /// </summary>
        private List<TresureItem> tresureItems = new List<TresureItem>();

        #region Function
        /// <summary>
        /// 初期化
        /// </summary>
        public virtual IEnumerator Init()
        {
            // Init runs as a coroutine and yields on asset loads; later sections rely on what
            // earlier ones loaded, so the order of the sections below matters.
            skillDetails.gameObject.SetActive(false);

            // The cut-in image gets its own material instance here; ShowCutinImage later passes it
            // to CreateStandingOutlineMaterial to fill for the chosen character.
            cutinImage.material = Character.CreateStandingOutlineMaterialInstance();

            // Created before the party loop because AddCharacterUIView registers each character
            // view as a listener on this handler.
            notify = new NotifyHandler();

            // Battle id 5 and the grand arena, tower and guild battle ids all hide the wave
            // counter and the mana and treasure header items. Any other id shows the wave counter
            // and leaves the header items as they are.
            if(this.model.BattleId == 5)
            {
                waveCount.SetActive(false);
                transform.Find("HeaderArea/Mana").gameObject.SetActive(false);
                transform.Find("HeaderArea/Tresure").gameObject.SetActive(false);
            }
            else if(this.model.BattleId == BattleConst.BATTLE_ID_GRAND_ARENA)
            {
                waveCount.SetActive(false);
                transform.Find("HeaderArea/Mana").gameObject.SetActive(false);
                transform.Find("HeaderArea/Tresure").gameObject.SetActive(false);
            }
            else if(this.model.BattleId == BattleConst.BATTLE_ID_TOWER)
            {
                waveCount.SetActive(false);
                transform.Find("HeaderArea/Mana").gameObject.SetActive(false);
                transform.Find("HeaderArea/Tresure").gameObject.SetActive(false);
            }
            else if(this.model.BattleId == BattleConst.BATTLE_ID_GUILD_BATTLE || this.model.BattleId == BattleConst.BATTLE_ID_GUILD_BATTLE_BOSS)
            {
                waveCount.SetActive(false);
                transform.Find("HeaderArea/Mana").gameObject.SetActive(false);
                transform.Find("HeaderArea/Tresure").gameObject.SetActive(false);
            }
            else
            {
                waveCount.gameObject.SetActive(true);
            }

            // Boss UI, wave timer and next-wave marker start hidden; NotifyWaveStart shows the
            // timer and NotifyWaveEnd shows the marker.
            bossUiView.gameObject.SetActive(false);
            waveTime.SetActive(false);
            nextWave.SetActive(false);

            // キャラクター
            List<Actor> playerParty = this.model.partyManager.playerParty;
            // The prefab is loaded once and passed to AddCharacterUIView for each party member,
            // which positions the panels by registration order.
            GameObject characterUIPrefab = (GameObject)Resources.Load("QuestBattle/CharacterUIView");
            for ( int i = 0; i < playerParty.Count; i++ )
            {
                Actor actor = playerParty[i];
                CharacterBaseController controller = actor.controller as CharacterBaseController;
                AddCharacterUIView( characterUIPrefab, controller.model );
            }

            // Must come after every view is registered, because it indexes characterUIView by each
            // player actor's id.
            this.GlobalNotifyUpdateBurstCombo();

            // キャラクター詳細を一番前に表示する。
            skillDetails.transform.SetAsLastSibling();

            // Falls back to this object. The battle effect, pause popup and retire popup are all
            // parented under popupRoot, so it must be set before those steps.
            if (popupRoot == null)
            {
                popupRoot = this.gameObject;
            }

            if (LockedDescription != null)
            {
                LockedDescription.SetActive(false);
            }
            // When auto play is not allowed, the auto button loses its click listeners and instead
            // shows the locked description while pressed.
            if (!model.IsAutoEnable)
            {
                AutoButtonLockedDescription();
            }

            string effPath = string.Empty;

            // Sets the cut-in camera to perspective with a solid-colour clear, and moves the
            // cut-in image to z = 120 in world space, before any cut-in runs.
            Camera cam = cutinCamera.GetComponent<Camera>();
            cam.clearFlags = CameraClearFlags.SolidColor;
            cam.orthographic = false;
            cutinCamera.transform.Find("UI/CutinImage").transform.position = new Vector3(0, 0, 120.0f);

            // Grand arena only: builds one team icon per battle in the series. The icon prefab and
            // the localized atlas load asynchronously, and the loop below polls isAtlasLoaded each
            // frame, so Init does not continue until the atlas callback has run.
            if(this.model.BattleId == BattleConst.BATTLE_ID_GRAND_ARENA)
            {
                ResourceRequest ret = Resources.LoadAsync<GameObject>("UI/Arena/GrandArenaBattleTeamIcons");
                yield return ret;

                string path = I18n.GetI18nPath("Localized/{LCID}/UI/GrandArena/grandarena");
                UnityEngine.Object winSprite = null;
                UnityEngine.Object loseSprite = null;
                UnityEngine.Object teamSprite = null;
                bool isAtlasLoaded = false;
                // The callback sets isAtlasLoaded even when no sprites come back; the three
                // sprites then stay null, and the checks below keep the prefab's own images.
                Singleton<ResourceManager>.Instance.GetAssetBundle(path, AssetType.SPRITESHEET, false, (UnityEngine.Object asset) =>
                {
                    var sprites = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(path, "grandarena");
                    if(sprites != null)
                    {
                        winSprite = Array.Find(sprites, (item) => item.name == "img_teamicon_win");
                        loseSprite = Array.Find(sprites, (item) => item.name == "img_teamicon_lose");
                        teamSprite = Array.Find(sprites, (item) => item.name == "img_teamicon");
                    }
                    isAtlasLoaded = true;
                }, false);
                while(!isAtlasLoaded)
                {
                    yield return null;
                }

                GrandArenaBattleTeamIconsUIView teamIcons = Instantiate((GameObject)ret.asset).GetComponent<GrandArenaBattleTeamIconsUIView>();
                teamIcons.gameObject.name = "GrandArenaBattleTeamIcons";
                teamIcons.transform.SetParent(waveCount.transform.parent, false);

                // BattleCount is 1-based: with BattleCount 2, the highlight effect goes on slot
                // index 1. Every slot gets a new icon, whether or not it is the current battle.
                for(int i = 0; i < this.model.BattleMaxCount; i++)
                {
                    if(i+1 == this.model.BattleCount)
                    {
                        GameObject eff = Instantiate(teamIcons.teamIconEffectPrefab) as GameObject;
                        eff.transform.SetParent(teamIcons.teamIcons[i].transform, false);
                    }

                    GrandArenaBattleTeamIconUIView teamIcon = (Instantiate(teamIcons.teamIconPrefab) as GameObject).GetComponent<GrandArenaBattleTeamIconUIView>();
                    teamIcon.transform.SetParent(teamIcons.teamIcons[i].transform, false);

                    if(winSprite != null)   // 読込失敗時はありものを使用
                    {
                        var iconImage = teamIcon.teamIconWin.GetComponent<Image>();
                        if(iconImage != null)
                        {
                            iconImage.sprite = (Sprite)winSprite;
                        }
                    }
                    if(loseSprite != null)  // 同上
                    {
                        var iconImage = teamIcon.teamIconLose.GetComponent<Image>();
                        if(iconImage != null)
                        {
                            iconImage.sprite = (Sprite)loseSprite;
                        }
                    }
                    if(teamSprite != null)
                    {
                        var iconImage = teamIcon.GetComponent<Image>();
                        if(iconImage != null)
                        {
                            iconImage.sprite = (Sprite)teamSprite;
                        }
                    }

                    // Judges is read for every slot up to BattleMaxCount. The win and lose markers
                    // follow the stored result, and the slot number is printed only for undecided
                    // battles (NONE).
                    BattleConst.Judge judge = (BattleConst.Judge)this.model.Judges[i];
                    teamIcon.teamIconWin.SetActive(BattleConst.Judge.WIN == judge);
                    teamIcon.teamIconLose.SetActive(BattleConst.Judge.FAILED == judge);

                    if(judge == BattleConst.Judge.NONE)
                    {
                        teamIcon.textNo.text = ( i + 1 ).ToString();
                    }
                }
                // The finished icon strip is left inactive under the wave counter's parent.
                teamIcons.gameObject.SetActive( false );
            }

            // UIエフェクト
            if (this.model.BattleId == BattleConst.BATTLE_ID_TOWER) {
                //タワー用の追加UI（倍率表示のみ）
                int tower_floor_no = 0;
                // The floor number stays 0 unless towerData holds a non-negative floorNo. It is
                // clamped to 99999 so it fits the five digit images filled below.
                TowerBattleData data = (TowerBattleData)this.model.battleParam["towerData"];
                if (this.model.battleParam.ContainsKey("towerData") && data != null && 0 <= data.floorNo) {
                    tower_floor_no = data.floorNo;
                    if (tower_floor_no > 99999) {
                        tower_floor_no = 99999;
                    }
                }

                // The prefab name takes the tower data type padded to two digits, so type 3 loads
                // Towerbattle_UIEffects_03.
                effPath = string.Format("Additional/Tower/Res/Towerbattle_UIEffects_{0:d2}", data.type);
                if (Singleton<ResourceManager>.Instance.IsExist(effPath)) {
                    bool effectLoaded = false;
                    // The effect is parented under popupRoot as its first child, so it draws
                    // behind the popups parented there later. The wait loop below holds Init until
                    // this callback has set battleEffect.
                    Singleton<ResourceManager>.Instance.GetAssetBundle(effPath, AssetType.COMMON, true, (UnityEngine.Object res) => {
                        var obj = Instantiate(res) as GameObject;
                        battleEffect = obj.GetComponent<Animator>();
                        battleEffect.transform.SetParent(popupRoot.transform, false);
                        battleEffect.transform.SetAsFirstSibling();

                        effectLoaded = true;
                    });
                    while (!effectLoaded) {
                        yield return null;
                    }
                }

                // Loads the tower number sheet and writes the floor number into the effect's five
                // digit images; it needs battleEffect from the previous step.
                effPath = "Additional/Tower/tower";
                if (Singleton<ResourceManager>.Instance.IsExist(effPath)) {
                    bool effectLoaded = false;
                    Singleton<ResourceManager>.Instance.GetAssetBundle(effPath, AssetType.SPRITESHEET, true, (UnityEngine.Object _res) => {

                        var sprites = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(effPath, "tower");

                        bool isFirstDigit = true;
                        // Walks the digits from ten-thousands down, dividing d by ten each pass.
                        // For floor 305, the two leading zeros have their images hidden, then 3, 0
                        // and 5 get sprites. Once a non-zero digit appears, later zeros are shown.
                        // A floor of 0 hides all five images.
                        for (int digit = 0, d = 10000; digit <= 4; digit++)
                        {
                            int num = tower_floor_no / d % 10;
                            string sprName = string.Format("img_tower_num_{0}", num);
                            string pathNum = string.Format("place_num /place/num_{0}", digit);
                            var effSpr = (Sprite)Array.Find(sprites, (res) => res.name == sprName);

                            if(num > 0)
                            {
                                isFirstDigit = false;
                            }
                            if(isFirstDigit)
                            {
                                battleEffect.transform.Find(pathNum).gameObject.SetActive(false);
                            }
                            else
                            {
                                battleEffect.transform.Find(pathNum).gameObject.GetComponent<UnityEngine.UI.Image>().sprite = effSpr;
                            }
                            d /= 10;
                        }

                        effectLoaded = true;
                    }, false);
                    while (!effectLoaded) {
                        yield return null;
                    }
                }
            }
            else
            {
                // Non-tower battles use the shared UI effects prefab, attached the same way as the
                // tower variant but with no digit images.
                effPath = "Additional/Battle/Battle_UIEffects";
                if (Singleton<ResourceManager>.Instance.IsExist(effPath)) {
                    bool effectLoaded = false;
                    Singleton<ResourceManager>.Instance.GetAssetBundle(effPath, AssetType.COMMON, true, (UnityEngine.Object res) => {
                        var obj = Instantiate(res) as GameObject;
                        battleEffect = obj.GetComponent<Animator>();
                        battleEffect.transform.SetParent(popupRoot.transform, false);
                        battleEffect.transform.SetAsFirstSibling();

                        effectLoaded = true;
                    });
                    while (!effectLoaded) {
                        yield return null;
                    }
                }
            }


            // Scenario quests preload the win, map-clear and mission-clear effects and a localized
            // atlas into model.scenarioResult, with the effects instantiated hidden. Each asset is
            // skipped when it does not exist, and each load is awaited in turn.
            if (this.model.IsScenarioQuest()) {
                
                effPath = "Additional/ScenarioQuest/Eff/Dias";
                if (Singleton<ResourceManager>.Instance.IsExist(effPath)) {
                    bool effectLoaded = false;
                    Singleton<ResourceManager>.Instance.GetAssetBundle(effPath, AssetType.COMMON, true, (UnityEngine.Object res) => {
                        this.model.scenarioResult.WinDiaPrefab = Instantiate(res) as GameObject;
                        this.model.scenarioResult.WinDiaPrefab.SetActive(false);
                        effectLoaded = true;
                    });
                    while (!effectLoaded) {
                        yield return null;
                    }
                }

                effPath = I18n.GetI18nPath("Localized/{LCID}/UI/ScenarioQuest/scenario_quest");
                if (Singleton<ResourceManager>.Instance.IsExist(effPath)) {
                    bool effectLoaded = false;
                    Singleton<ResourceManager>.Instance.GetAssetBundle(effPath,  AssetType.SPRITESHEET, true, (UnityEngine.Object _res) => {
                        // The atlas is rebuilt as a new dictionary keyed by sprite name; null
                        // entries are skipped, and Dictionary.Add throws if two sprites share a
                        // name.
                        this.model.scenarioResult.ScenarioQuestAtlas = new Dictionary<string, Sprite>();

                        var sprites = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(effPath, "scenario_quest");
                        for (int i = 0; i < sprites.Length; ++i) {
                            Sprite sprite = (Sprite)sprites[i];
                            if (sprite == null) continue;
                            this.model.scenarioResult.ScenarioQuestAtlas.Add(sprite.name, sprite);
                        }
                        effectLoaded = true;
                    }, false);
                    while (!effectLoaded) {
                        yield return null;
                    }
                }

                effPath = "Additional/ScenarioQuest/Eff/mapclear";
                if (Singleton<ResourceManager>.Instance.IsExist(effPath)) {
                    bool effectLoaded = false;
                    Singleton<ResourceManager>.Instance.GetAssetBundle(effPath, AssetType.COMMON, true, (UnityEngine.Object res) => {
                        var mapClearEff = Instantiate(res) as GameObject;
                        this.model.scenarioResult.ScenarioQuestMapClearPrefab = mapClearEff.GetComponent<MapClearEffect>();
                        this.model.scenarioResult.ScenarioQuestMapClearPrefab.gameObject.SetActive(false);
                        effectLoaded = true;
                    });
                    while (!effectLoaded) {
                        yield return null;
                    }
                }

                effPath = "Additional/ScenarioQuest/Eff/missionclear";
                if (Singleton<ResourceManager>.Instance.IsExist(effPath)) {
                    bool effectLoaded = false;
                    Singleton<ResourceManager>.Instance.GetAssetBundle(effPath, AssetType.COMMON, true, (UnityEngine.Object res) => {
                        var missionClearEff = Instantiate(res) as GameObject;
                        this.model.scenarioResult.ScenarioQuestMissionClearPrefab = missionClearEff.GetComponent<MissionClearEffect>();
                        this.model.scenarioResult.ScenarioQuestMissionClearPrefab.gameObject.SetActive(false);
                        effectLoaded = true;
                    });
                    while (!effectLoaded) {
                        yield return null;
                    }
                }
            }

            // Unlike the loads above, this and the next request are not awaited, so Init can
            // finish before the sparkle and the mana particle exist. NotifyAddMana checks
            // dropManaEffect for null, which covers that window.
            effPath = "Additional/Effects/Battle/Common/Prefab/Cut_In_Particle_Sparkles";
            Singleton<ResourceManager>.Instance.GetAssetBundle(effPath, AssetType.COMMON, true, (UnityEngine.Object res) => {
                var obj = Instantiate(res) as GameObject;
                var uiObj = cutinCamera.transform.Find("UI");
                obj.transform.SetParent(uiObj, false);
                obj.transform.SetSiblingIndex(0);
            });
            
            // The mana particle sits beside the mana counter at a fixed offset. It is stopped at
            // once so it plays only when mana is added.
            effPath = "Additional/Effects/Battle/Common/Prefab/mana_effect";
            Singleton<ResourceManager>.Instance.GetAssetBundle(effPath, AssetType.COMMON, true, (UnityEngine.Object res) => {
                var obj = Instantiate(res) as GameObject;
                var parent = dropMana.transform.parent;
                obj.transform.SetParent(parent, false);
                obj.transform.localPosition = new Vector3(35, 7, 0);
                dropManaEffect = obj.GetComponent<ParticleSystem>();
                dropManaEffect.Stop();
            });
            // Started as a separate coroutine, so Init's own completion does not wait for the
            // treasure prefab.
            StartCoroutine(InitTresureItem());
        }

        private IEnumerator InitTresureItem() {
            // Skips the load when GlobalNotifyShowTresureItem has already loaded the prefab
            // synchronously.
            if (tresureItem == null) {
                ResourceRequest req = Resources.LoadAsync("QuestBattle/UITresureItem");
                yield return req;
                tresureItem = req.asset as GameObject;
            }
        }
        #endregion

        #region MonoBehaviour
        /// <summary>
        /// Unity calls this both when the app is suspended and when it resumes. Outside tutorials,
        /// either call goes to OnPauseButton, which only opens the menu during the BATTLE_WAVE
        /// phase.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (!Tutorial.isAvailable)
            {
                OnPauseButton();
            }
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// リリース処理
        /// </summary>
        public void Dispose()
        {
            // Stops the looping iTween move started in NotifyWaveEnd.
            if (nextWave != null)
            {
                iTween.Stop(nextWave.gameObject);
            }

            // キャラクターUIリリース
            if (characterUIView != null)
            {
                // Each character view is disposed and the dictionary cleared; the view GameObjects
                // are not destroyed here.
                foreach (KeyValuePair<string, CharacterUIView> vp in characterUIView)
                {
                    vp.Value.Dispose();
                }
                characterUIView.Clear();
            }

            // notify is nulled after disposal; the button handlers call notify.Notify, so they
            // need Init to run again before use.
            if (this.notify != null)
            {
                this.notify.Dispose();
                this.notify = null;
            }
        }
        #endregion

        #region BattleModel.WaveStateListener
        /// <summary>
        /// ウェーブ初期化通知
        /// </summary>
        public void NotifyWaveInit()
        {
            // Resets the timer text from model.waveTimer but keeps the timer hidden until
            // NotifyWaveStart.
            this.TimeUpdate(this.model.waveTimer);
            this.waveTime.SetActive(false);
            this.WaveUpdate(this.model.waveCount);
            this.nextWave.SetActive(false);

            // Only waves 2 and 3 trigger a character line here; other wave numbers get none at
            // init.
            int waveCmd = -1;
            switch ( this.model.waveCount ) {
            case 2: waveCmd = (int)WaveCommandID.SE_FIRST; break;
            case 3: waveCmd = (int)WaveCommandID.SE_SECOND; break;
            }
            if ( waveCmd != -1 )
                this.model.GlobalNotifyShowCharacterSerif( waveCmd, true );
        }
        /// <summary>
        /// ウェーブ開始通知
        /// </summary>
        public void NotifyWaveStart()
        {
            this.waveTime.SetActive(true);

            // Waves other than 2 and 3, including the first, use SE_START.
            int waveCmd = (int)WaveCommandID.SE_START;
            switch ( this.model.waveCount ) {
            case 2: waveCmd = (int)WaveCommandID.SE_SECOND_START; break;
            case 3: waveCmd = (int)WaveCommandID.SE_THIRD_START; break;
            }
            this.model.GlobalNotifyShowCharacterSerif( waveCmd, true );
        }
        /// <summary>
        /// ウェーブ終了通知
        /// </summary>
        public void NotifyWaveEnd()
        {
            this.nextWave.SetActive(true);
            // Slides the next-wave marker 1 unit along x over 1.5 s with ease-out, looping until
            // Dispose stops it.
            iTween.MoveAdd( this.nextWave.gameObject, iTween.Hash("x", 1, "time", 1.5f, "easetype", iTween.EaseType.easeOutQuad, "looptype", iTween.LoopType.loop) );

            // Same pattern as NotifyWaveStart: SE_CLEAR by default, with specific lines for waves
            // 2 and 3.
            int waveCmd = (int)WaveCommandID.SE_CLEAR;
            switch ( this.model.waveCount ) {
            case 2: waveCmd = (int)WaveCommandID.SE_FIRST_CLEAR; break;
            case 3: waveCmd = (int)WaveCommandID.SE_SECOND_CLEAR; break;
            }
            this.model.GlobalNotifyShowCharacterSerif( waveCmd, true );
        }
        #endregion

        /// <summary>
        /// リザルト用の設定をする
        /// </summary>
        /// <param name="_judge"></param>
        public void SetUpResultView( BattleConst.Judge _judge, SceneMainBase _scene = null )
        {
            // ボタンの非アクティブ設定
            autoButton.enabled = false;
            // Disabling the Button components stops clicks without hiding the buttons.
            hightSpeedButton.enabled = false;
            if (LockedDescription != null)
            {
                LockedDescription.SetActive(false);
            }

            // リザルト設定
            if (resultView == null)
            {
                // The result view is looked up and initialised only on the first call; later calls
                // just run SetUp with the new judge.
                resultView = this.transform.Find("UIPopupRoot/ResultView").GetComponent<BattleResultUIView>();
                resultView.Init( this.model );
            }
            resultView.SetUp( _judge, _scene );
        }

        /// <summary>
        /// リザルトを表示する
        /// </summary>
        public void ShowResultView()
        {
            // resultView must already be set by SetUpResultView. Before it is shown, every
            // character view's skill gauge and burst effect are switched off.
            foreach (KeyValuePair<string, CharacterUIView> characterView in characterUIView)
            {
                characterView.Value.NotifyEnableSkillGuage(false);
                characterView.Value.BurstEffectActive(false);
            }

            //必殺技ゲージ最大演出非表示
            ultimateGuage.SetMaxEffect(false);

            if (pausePopup)
            {
                // Unity's object truth test skips the close when the popup is missing or
                // destroyed.
                pausePopup.SetActive(false, 1);
            }

            // wavecount非表示
            this.waveCount.SetActive(false);

            // リザルト表示
            this.resultView.Show();
        }
        
        /// <summary>
        /// リザルトの入力をブロックする
        /// </summary>
        /// <param name="_flag"></param>
        public void SetResultViewBlock( bool _flag )
        {
            // Needs resultView, which only SetUpResultView assigns.
            this.resultView.SetActiveBlockingUI( _flag );
        }

        public void NotifyAddMana()
        {
            // Coroutines cannot run on an inactive GameObject. When this object is active, the
            // update is delayed through GetMana; otherwise the particle, counter, animation and
            // sound happen at once.
            if (this.gameObject.activeSelf == true)
            {
                StartCoroutine("GetMana");
            }
            else
            {
                if (dropManaEffect != null)
                {
                    dropManaEffect.Play();
                }
                dropManaAnim.SetTrigger("onAddEvent");
                dropMana.text = model.dropMana.ToString();
                SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_GET);
            }
        }

        private IEnumerator GetMana()
        {
            // Waits 1.5 s, starts the particle, then waits 0.2 s more before the counter,
            // animation and sound. model.dropMana is read at that moment, not when the mana was
            // added.
            yield return new WaitForSeconds(1.5f);
            if (dropManaEffect != null)
            {
                dropManaEffect.Play();
            }
            yield return new WaitForSeconds(0.2f);
            dropManaAnim.SetTrigger("onAddEvent");
            dropMana.text = model.dropMana.ToString();
            SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_GET);
        }

        /// <summary>
        /// 必殺技ゲージ追加
        /// </summary>
        public void NotifyAddUltimateGuage(int _max, int _current)
        {
            ultimateGuage.AddUltimateGuage(_max, _current);
            // With max 100: current 100 marks every view full and speaks SE_SP_MAX, and current 0
            // clears the marks. Current 60 leaves the marks as they were.
            if (_current >= _max)
            {
                this.model.GlobalNotifyShowCharacterSerif( (int)WaveCommandID.SE_SP_MAX, false );
                foreach (KeyValuePair<string, CharacterUIView> vp in characterUIView)
                {
                    vp.Value.SetUltimateMax(true);
                }
            }
            else if (_current <= 0)
            {
                foreach (KeyValuePair<string, CharacterUIView> vp in characterUIView)
                {
                    vp.Value.SetUltimateMax(false);
                }
            }
        }

        /// <summary>
        /// BadStatusIconsの位置を調整する
        /// </summary>
        public void MoveAilmentIcons( GameObject _icons )
        {
            // Null icons are ignored; without a boss UI the icons stay where they are.
            if (_icons == null) return;
            if ( bossUiView != null )
            {
                _icons.transform.SetParent(bossUiView.transform, false);
                // Pins the icons 40 right and 40 down from the boss UI origin, and aligns the
                // grid's children to the right.
                _icons.transform.localPosition = new Vector2( 40.0f, -40f );
                _icons.transform.localRotation = Quaternion.identity;
                GridLayoutGroup gridLayoutGroup = _icons.GetComponent<GridLayoutGroup>();
                if ( gridLayoutGroup != null )
                {
                    gridLayoutGroup.childAlignment = TextAnchor.MiddleRight;
                }
            }
        }

        /// <summary>
        /// キャラクターセリフ通知
        /// </summary>
        public void NotifyShowStory( int _characterId, int _displayLevel, string _story, bool _isPlayer, System.Action _callback )
        {
            this.storyView.ShowStory( _characterId, _displayLevel, _story, _isPlayer, _callback );
        }

        /// <summary>
        /// 通知中の数を取得する
        /// </summary>
        /// <param name="_count"></param>
        public void NotifyStroyCount( int _count )
        {
            // Any positive count marks the model as playing a story; zero or a negative count
            // clears it.
            this.model.isStoryPalying = _count > 0;
        }

        /// <summary>
        /// Time表記を分に直して表示
        /// </summary>
        public void TimeUpdate( float _timer )
        {
            // Looks the Text child up on every call. For 125.7 s, 125.7/60 floors to 2 and 125.7 %
            // 60 floors to 5, giving "02:05"; minutes above 99 print with more digits.
            UnityEngine.UI.Text waveText = this.waveTime.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>();
            waveText.text = (Mathf.FloorToInt(_timer / 60)).ToString("00") + ":" + (Mathf.FloorToInt(_timer % 60)).ToString("00");
        }

        private void WaveUpdate( int _waveNo )
        {
            Animator animator = this.waveCount.GetComponent<Animator>();

            // Only waves 2 and 3 fire animator triggers; other numbers leave the counter animation
            // as it is.
            switch (_waveNo)
            {
                case 2:
                    animator.SetTrigger("OnWave2");
                    break;
                case 3:
                    animator.SetTrigger("OnWave3");
                    break;
            }
        }

        private void SetPauseMenuEnable(bool active)
        {
            if (active)
            {
                // Events are bound only while the popup reports itself not yet initialised, and
                // the popup is moved under popupRoot at the same time. The second dictionary maps
                // the debug button names to the handlers in the Debug region.
                if (pausePopup.IsInitalize() == false)
                {
                    pausePopup.transform.SetParent(popupRoot.transform, false);
                    pausePopup.AddEvents(new Dictionary<string, UnityEngine.Events.UnityAction>
                    {
                        { "RetryButton",    OnResumeButton},
                        { "RetireButton",   OnRetireButton},
                        { "CameraOnButton",   OnCameraOnButton},
                        { "CameraOffButton",   OnCameraOffButton},
                    });
                    pausePopup.AddEvents(new Dictionary<string, UnityEngine.Events.UnityAction>
                    {
                        { "ButtonSkillCharge",  OnSkillChargeButton},
                        { "ButtonTrinityCharge",   OnTrinityChargeButton},
                        { "ButtonAllDefeat",    OnAllDefeat},
                        { "ButtonWin",          OnWin},
                        { "ButtonDamage1",      OnDamage1},
                        { "ButtonSkillChargeHigh",  OnSkillChargeHigh },
                        { "ButtonBurstChargeHigh",  OnBurstChargeHigh },
                        { "ButtonAuto100",      OnAuto100 },
                    });
                }
                // Opening passes the battle id to the popup; closing passes 1.
                pausePopup.SetActive(true, this.model.BattleId);
            }
            else
            {
                pausePopup.SetActive(false, 1);
            }
        }

        #region キャラクターUIViewの登録を行う
        /// <summary>
        /// キャラクターUIを追加
        /// </summary>
        public void AddCharacterUIView( GameObject _obj, CharacterBaseModel _model )
        {
            // Position depends on how many views are already registered, so panels run right to
            // left in registration order: the fourth goes to -3*145-80 = -515.
            float pl_x = (-characterUIView.Count * CHARACTER_ICON_WIDTH) - 80;

            int eventId = model.eventId;
            CharacterUIView characterView = CharacterUIView.Create( _model.info, _model.actorId, _model.info.ultimeteSkillId, _model.info.actionSkillId, _obj, _model, eventId);
            characterView.transform.SetParent(partyArea.transform, false);
            characterView.transform.localPosition = new Vector3(pl_x, -15, 0);
            characterView.SkillDetails = skillDetails;
            characterView.battleModel = model;

            // Each view listens both to its own character model and to this view's handler, so
            // notify must exist before this call.
            _model.notify.AddListener( characterView );
            this.notify.AddListener( characterView );

            // Dictionary.Add throws on a duplicate actor id, so each actor can be registered only
            // once.
            characterUIView.Add( _model.actorId, characterView );
        }
        #endregion

        #region カットイン
        /// <summary>
        /// Holds the actor whose cut-in is showing; EndCutinImage clears it.
        /// </summary>
        [HideInInspector]
        public string cutInActorId = null;

        public void ShowCutinImage(string _actorId, CharacterBaseController charaController)
        {

            cutInActorId = _actorId;

            // The image stays hidden until the character's outline material is ready; the callback
            // then shows it with a white tint.
            cutinImage.gameObject.SetActive(false);

            Character.CreateStandingOutlineMaterial(charaController.model.info.characterId, charaController.model.info.DisplayLevel, () =>
            {
                cutinImage.color = Color.white;
                cutinImage.gameObject.SetActive(true);
            }, cutinImage.material);

            var cc = charaController.view.GetCharacterController;            
            Vector3 v1 = charaController.view.transform.position;
            v1.y = charaController.view.Hips.position.y;
            // Camera distance grows with the character controller radius, from 3.4 at radius 0.6.
            // Radius 1.2 gives 1.2/0.6*0.4+3 = 3.8.
            float d = ((cc.radius / 0.6f) * 0.4f) + 3.0f;//標準位置が0.6
            // Offsets the character's yaw by -150 degrees and wraps negatives into 0–360: a yaw of
            // 90 gives 300.
            float camRotV = charaController.view.transform.eulerAngles.y - 150.0f;
            if (camRotV < 0.0f)
            {
                camRotV += 360;
            }

            Vector2 rot = new Vector2(0.0f, camRotV);
            // Places the camera d units along the rotated -z axis from the character's position at
            // hip height, then aims it at that point.
            Vector3 v2 = Quaternion.Euler(rot.x, rot.y, 0.0f) * new Vector3(0.0f, 0.0f, -d);
            cutinCamera.transform.position = v1 + v2;
            cutinCamera.transform.LookAt(v1);
            cutinCamera.SetActive(true);

            var anim = cutinCamera.transform.GetComponent<Animator>();
            anim.SetTrigger("CutinStart");

            //ダメージ表記モデルのアクティビティ処理
            damageArea.gameObject.SetActive(false);
            // Both areas stay hidden until EndCutinImage shows them again.
            camraTouchArea.gameObject.SetActive(false);
        }

        public void EndCutinImage()
        {
            // Restores both areas to active whatever state they had before the cut-in, then clears
            // cutInActorId.
            cutinCamera.SetActive(false);

            //カメラ操作エリア表示
            camraTouchArea.gameObject.SetActive(true);
            //ダメージ表記モデルのアクティビティ処理
            damageArea.gameObject.SetActive(true);

            cutInActorId = null;
        }
        #endregion

        public void ShowBattleEffect(string _name)
        {
            if (battleEffect == null)
            {
                return;
            }

            // Plays the state named _name only when the effect has a child transform of that name;
            // otherwise nothing happens.
            var anim_obj = battleEffect.transform.Find(_name);
            if (anim_obj != null)
            {
                battleEffect.Play(_name);
            }
        }

        /// <summary>
        /// ボスのゲージHPへの反映
        /// </summary>
        public bool UpdateBossHP( float _max, float _current )
        {
            // Returns false without touching the gauge when the gauge's parent is inactive. The
            // ratio is current over max: 250 of 1000 gives 0.25. With max 0, float division gives
            // infinity, or NaN when current is also 0.
            if( !this.bossHpGuage.transform.parent.gameObject.activeSelf )
                return false;

            this.bossHpGuage.SetScale( _current / _max );
            return true;
        }

        public void SetBossHP( float _max, float _current )
        {
            if( !this.bossHpGuage.transform.parent.gameObject.activeSelf )
                return;
            
            // Same guard and ratio as UpdateBossHP, but calls SetValue and returns nothing.
            this.bossHpGuage.SetValue( _current / _max );
        }

        private void AutoButtonLockedDescription()
        {
            // Removes every click listener, so the button no longer reaches OnAutoButton.
            // OnAutoButton also returns early on its own when auto is disabled.
            autoButton.onClick.RemoveAllListeners();

            if (textLockedDescription != null)
            {
                textLockedDescription.text = I18n.Instance.t("auto_locked_description", string.Empty);
            }

            var eventTrriger1 = new UnityEngine.EventSystems.EventTrigger.Entry();
            eventTrriger1.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
            eventTrriger1.callback.AddListener((_eventData) => {
                if (LockedDescription != null)
                {
                    LockedDescription.SetActive(true);
                }
            });
            var eventTrriger2 = new UnityEngine.EventSystems.EventTrigger.Entry();
            eventTrriger2.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
            eventTrriger2.callback.AddListener((_eventData) =>
            {
                if (LockedDescription != null)
                {
                    LockedDescription.SetActive(false);
                }
            });

            // Pressing and holding shows the locked description, and releasing hides it. Each call
            // adds another EventTrigger component; Init calls this once.
            UnityEngine.EventSystems.EventTrigger triggerAutoButton = autoButton.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
            triggerAutoButton.triggers.Add(eventTrriger1);
            triggerAutoButton.triggers.Add(eventTrriger2);
        }

        /// <summary>
        /// ダメージテキスト表示通知
        /// </summary>
        [GlobalNotification]
        public void GlobalNotifyShowDamageText(Vector3 _pos, string _text, BattleConst.DamageTextType _textType, BattleConst.Element _elementType, BattleConst.Bonus _weak, BattleConst.COUNTER _counter)
        {
            Camera[] cameras = Camera.allCameras;

            // Uses the first enabled camera whose name contains Cam_EF_Battle, falling back to
            // mainCamera. If neither exists, no text is shown.
            Camera camera = mainCamera;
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

            // Takes a damage text instance from EffectManager by localized path and returns if
            // none is given.
            GameObject damageTextPrefab = Singleton<EffectManager>.Instance.Get(I18n.GetI18nPath("Localized/{LCID}/UI/Battle/Prefab/damage_text"));
            if (damageTextPrefab == null)
            {
                return;
            }
            damageTextPrefab.transform.SetParent(damageArea, false);
            DamageText dmgText = damageTextPrefab.GetComponent<DamageText>();

            // The world position goes to screen space through the chosen camera, then to a point
            // on the damage area's plane through uiCamera.
            Vector3 pos = camera.WorldToScreenPoint(_pos);

            Vector3 uiPos = Vector3.zero;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(dmgText.transform.parent as RectTransform, pos, uiCamera, out uiPos);
            dmgText.SetPosition(uiPos);

            // Dodge, miss, invalid and cover show fixed text and ignore _text. Heal shows _text,
            // and every other type also passes the element, weakness and counter values.
            if (_textType == BattleConst.DamageTextType.DODGE ||
                _textType == BattleConst.DamageTextType.MISS ||
                _textType == BattleConst.DamageTextType.INVALID ||
                _textType == BattleConst.DamageTextType.COVER)
            {
                dmgText.ShowText(_textType);
            }
            else if (_textType == BattleConst.DamageTextType.HEAL)
            {
                dmgText.ShowHeal(_text);
            }
            else
            {
                dmgText.ShowDamageText(_text, _textType, _elementType, _weak, _counter);
            }
        }

        public int GetTresureItemCount() {
            return tresureItems.Count;
        }

        [GlobalNotification()]
        public void GlobalNotifyShowTresureItem(Vector3  _pos ) 
        {
            if (tresureItem == null) {
                // Loads synchronously when the async preload from InitTresureItem has not finished
                // yet.
                tresureItem = Resources.Load<GameObject>("QuestBattle/UITresureItem");
            }
            
            var item = GameObject.Instantiate<GameObject>(tresureItem).GetComponent<TresureItem>();

            item.SetParent(damageArea);

            // Projects through mainCamera, not the effect camera that damage text uses.
            Vector3 pos = mainCamera.WorldToScreenPoint(_pos);
            Vector3 uiPos = Vector3.zero;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(item.transform.parent as RectTransform, pos, uiCamera, out uiPos);
            tresureItems.Add(item);
            item.SetPosition(uiPos);
            // When the item reaches the treasure counter, the model gains one treasure, the
            // counter shows model.dropTreasure, and the item leaves the in-flight list.
            item.MoveStart(dropTreasure.transform.position, () =>
            {
                this.model.AddTreasure(1);
                dropTreasure.text = model.dropTreasure.ToString();
                dropTreasureAnim.SetTrigger("onAddEvent");
                SoundPlayer.Instance.PlaySE( SoundPlayer.SE.BATTLE_GET);
                tresureItems.Remove(item);
            });
        }


        /// <summary>
        /// ダメージ表示アクティブ通知
        /// </summary>
        /// <param name="_value"></param>
        [GlobalNotification]
        public void GlobalNotifyActivationShowDamage(bool _value)
        {
            // A null damageArea is ignored.
            if (this.damageArea != null)
            {
                this.damageArea.gameObject.SetActive(_value);
            }
        }


        /// <summary>
        /// 必殺技ボタンの表示切替通知
        /// </summary>
        [GlobalNotification]
        public void GlobalNotifyChangeUltimateButtonMode(bool _isCharacterMode)
        {
            // A request for the current mode returns early. Otherwise OnCharacterModeChange
            // toggles the mode and plays its push sound.
            if (_isCharacterMode == isCharacterMode)
            {
                return;
            }

            OnCharacterModeChange();
        }

        [GlobalNotification]
        public void GlobalNotifyUpdateBurstCombo ( string _actorId = null ) 
        {
            bool flag = false;

            // Burst combos count only while the current or next wave phase is the main battle and
            // at least one enemy is a valid target with an enabled controller. Otherwise flag
            // stays false, and every player's burst effect is turned off below.
            if ( 
                this.model.currentWavePhase == BattleConst.QuestBattleWavePhase.BATTLE_WAVE_MAIN ||
                this.model.nextWavePhase == BattleConst.QuestBattleWavePhase.BATTLE_WAVE_MAIN
            )
            {          
                for( int i = 0; i < this.model.partyManager.enemyParty.Count; i++ )
                {
                    Actor enemyActor = this.model.partyManager.enemyParty[i];
                    if( enemyActor == null ) continue;

                    CharacterBaseController controller = enemyActor.controller as CharacterBaseController;
                    if( controller.model.IsInvalidTarget() || !enemyActor.controller.IsEnable() ) continue;

                    flag = true;
                    break;
                }
            }

          List <Actor> player_party = this.model.partyManager.playerParty;
          // Counts, per ultimate skill id, the party members whose skill is usable and whose
          // controller is enabled. The key is added before the usability check, so the lookup in
          // the second loop always finds it.
          Dictionary<int,int> ultimateCountIds = new Dictionary<int, int>();
          for ( int i = 0; i < player_party.Count; i++ )
          {
                Actor pc_actor = player_party[i];
                if( pc_actor == null ) continue;

                CharacterBaseController controller = pc_actor.controller as CharacterBaseController;

                if(!ultimateCountIds.ContainsKey(controller.model.info.ultimeteSkillId))
                {
                    ultimateCountIds.Add(controller.model.info.ultimeteSkillId, 0);
                }

                if( !controller.model.IsEnableSkill() || !pc_actor.controller.IsEnable() ) continue;

                ultimateCountIds[controller.model.info.ultimeteSkillId] += 1;
          }

          for(int i = 0; i < player_party.Count; i++)
          {
            Actor pc_actor = player_party[i];
            if( pc_actor == null ) continue;

            CharacterBaseController controller = pc_actor.controller as CharacterBaseController;

            // Example: two ready members sharing an ultimate id each get combo 2, and a ready
            // member with a unique id gets 1. A member whose skill is not usable has its burst
            // effect turned off.
            if ( !flag ||
                 !controller.model.IsEnableSkill() || 
                 !pc_actor.controller.IsEnable() )
            {
                this.characterUIView[pc_actor.ActorId].BurstEffectActive( false );
            }
            else
            {
                int count = ultimateCountIds[controller.model.info.ultimeteSkillId];
                this.characterUIView[pc_actor.ActorId].SetBurstCombo( count );
            }
          }
        }


        #region ボタン関係の処理
        /// <summary>
        /// 高速ボタン
        /// </summary>
        public void OnHighSpeedButton( bool _playSE = true )
        {
            // The Press overlay follows model.HighSpeedPlay as read before listeners are notified.
            // It turns on when high-speed play is off at the time of the tap, matching the OK
            // sound.
            Transform obj = hightSpeedButton.transform.Find("Press");
            obj.gameObject.SetActive( !model.HighSpeedPlay );

            if ( _playSE )
            {
                if ( !model.HighSpeedPlay )
                {
                    SoundPlayer.Instance.PlayButtonOK();
                }
                else
                {
                    SoundPlayer.Instance.PlayButtonCancel();
                }
            }

            // Listeners are notified whatever _playSE is; the flag only controls the sound.
            notify.Notify<IUIViewListener>( ( _listener ) => _listener.NotifyHighSpeedPlay() );
        }
        
        /// <summary>
        /// 自動戦闘ボタン
        /// </summary>
        public void OnAutoButton( bool _playSE = true )
        {
            // Returns with no sound and no notification when auto play is disabled for this
            // battle.
            if (!model.IsAutoEnable)
            {
                return;
            }

            Transform obj = autoButton.transform.Find( "Press" );
            // Same pattern as the high-speed button, reading model.autoPlay instead.
            obj.gameObject.SetActive( !model.autoPlay );
            
            if ( _playSE )
            {
                if ( !model.autoPlay )
                {
                    SoundPlayer.Instance.PlayButtonOK();
                }
                else
                {
                    SoundPlayer.Instance.PlayButtonCancel();
                }
            }

            notify.Notify<IUIViewListener>( ( _listener ) => _listener.NotifyAutoBattle() );
        }

        /// <summary>
        /// 次へボタン
        /// </summary>
        public void OnNextButton()
        {
            // Listeners are notified before the sound plays, as in the other buttons.
            notify.Notify<IUIViewListener>(
                ( _listener ) => _listener.NotifyNextScene()
            );

            SoundPlayer.Instance.PlayButtonOK();
        }

        /// <summary>
        /// もう一度ボタン
        /// </summary>
        public void OnRetryButton()
        {
            notify.Notify<IUIViewListener>(
                ( _listener ) => _listener.NotifyRetry()
            );

            SoundPlayer.Instance.PlayButtonOK();
        }

        /// <summary>
        /// Raises NotifyNextWave to listeners, then plays the OK sound.
        /// </summary>
        public void OnNextWave()
        {
            notify.Notify<IUIViewListener>(
                ( _listener ) => _listener.NotifyNextWave()
            );

            SoundPlayer.Instance.PlayButtonOK();
        }

        /// <summary>
        /// 必殺切り替えボタン処理
        /// </summary>
        public void OnCharacterModeChange()
        {
            // Flipped before the loop, so isCharacterMode already holds the new mode: character
            // mode calls SwitchIcon(false, ...) and ultimate mode calls SwitchIcon(true, ...).
            isCharacterMode = !isCharacterMode;
            ultimateGuage.ChangeImage();

            this.GlobalNotifyUpdateBurstCombo();

            foreach (KeyValuePair<string, CharacterUIView> vp in characterUIView)
            {
                // flag stays true when the actor or its CharacterBaseModel cannot be found.
                bool flag = true;  //Skill使用可能ならTRUE

                var actor = model.FindActor(vp.Value.ActorId);
                if (actor != null)
                {
                    var m = actor.model as CharacterBaseModel;
                    if (m != null)
                    {
                        flag = m.IsEnableSkill();
                    }
                }

                if (this.isCharacterMode)
                {
                    vp.Value.SwitchIcon(false, flag);
                }
                else
                {
                    vp.Value.SwitchIcon(true, flag);
                }
            }
            SoundPlayer.Instance.PlaySE(SoundPlayer.SE.ULTIMATE_BURST_PUSH);
        }

        /// <summary>
        /// ポーズボタン処理
        /// </summary>
        public void OnPauseButton()
        {
            if ( model == null )
            {
                //ポーズメニュー開く前にプランナーさんボタン押してモデルNULL参照になったあとでサスペンドしてこのメソッド動くとクラッシュしたので、ぬるぽガード。
                return;
            }

            // 演出中はReturn
            if (model.currentPhase != BattleConst.QuestBattlePhase.BATTLE_WAVE)
            {
                return;
            }

            // Opens the menu, freezes the wave counter animation at speed 0, then notifies
            // listeners; OnResumeButton undoes each step.
            SetPauseMenuEnable(true);

            Animator animator = this.waveCount.GetComponent<Animator>();
            animator.speed = 0;

            notify.Notify<IUIViewListener>(
                ( _listener ) => _listener.NotifyPauseBattle()
            );

            SoundPlayer.Instance.PlayButtonOK();
        }

        /// <summary>
        /// 戦闘再開ボタン処理
        /// </summary>
        public void OnResumeButton()
        {
            // Also reached from the popup's RetryButton binding; it closes the menu and restores
            // the wave counter speed to 1.
            SetPauseMenuEnable(false);
            Animator animator = this.waveCount.GetComponent<Animator>();
            animator.speed = 1;
            notify.Notify<IUIViewListener>(
                ( _listener ) => _listener.NotifyResumeBattle()
            );

            SoundPlayer.Instance.PlayButtonCancel();
        }

        /// <summary>
        /// リタイヤボタン処理
        /// </summary>
        public void OnRetireButton()
        {
            // Tower, both guild battle ids and the locked quest id each select a popup type; any
            // other battle uses NONE.
            QuestBattleRetirePopup.TYPE type = QuestBattleRetirePopup.TYPE.NONE;
            if (model.BattleId == BattleConst.BATTLE_ID_TOWER)
            {
                type = QuestBattleRetirePopup.TYPE.TOWER;
            }
            else if (model.BattleId == BattleConst.BATTLE_ID_GUILD_BATTLE || model.BattleId == BattleConst.BATTLE_ID_GUILD_BATTLE_BOSS)
            {
                type = QuestBattleRetirePopup.TYPE.GUILD_BATTLE;
            }
            else if (model.BattleId == BattleConst.BATTLE_ID_LOCKED_QUEST)
            {
                type = QuestBattleRetirePopup.TYPE.LOCKED_QUEST;
            }

            // The popup reads retireStumina from battleParam as an int. Listeners get NotifyRetire
            // only from the popup's confirm callback, not when this button is pressed.
            var popup = Saga.QuestBattleRetirePopup.Show( (int)model.battleParam["retireStumina"],
                () => {
                    notify.Notify<IUIViewListener>(
                        ( _listener ) => _listener.NotifyRetire()
                    );
                }
            , type);

            // Parented under popupRoot so it shows with the other popups.
            popup.transform.SetParent(popupRoot.transform, false);
            SoundPlayer.Instance.PlayButtonOK();
        }

        public void OnCameraOnButton()
        {
            // Stores the camera setting: ACTIVE2 for the popup's camera-on button, ACTIVE for
            // camera-off.
            QuestBattleSetting.SetCameraType(BattleConst.CameraType.ACTIVE2);
            SoundPlayer.Instance.PlayButtonOK();
        }

        public void OnCameraOffButton()
        {
            QuestBattleSetting.SetCameraType(BattleConst.CameraType.ACTIVE);
            SoundPlayer.Instance.PlayButtonOK();
        }

        #endregion


        #region Debug

        /// <summary>
        /// The handlers in this region are the targets SetPauseMenuEnable binds to the pause
        /// popup's debug button names.
        /// </summary>
        public void OnSkillChargeButton()
        {
        }

        public void OnAllDefeat()
        {
        }

        public void OnTrinityChargeButton()
        {
        }

        public void OnWin()
        {
        }

        public void OnDamage1()
        {
        }

        public void OnSkillChargeHigh()
        {
        }

        public void OnBurstChargeHigh()
        {
        }

        public void OnAuto100()
        {
        }
        #endregion
    }
}
