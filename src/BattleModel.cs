/*
 * Holds the state of one battle. This covers the launch parameters that InitBattle parses into
 * battleParam, every live actor keyed by a sequential string ID, the wave timer and count, the
 * player and enemy limit-burst gauges, the pause levels, and the tallies sent back after the
 * fight. InitBattle must run first, because most accessors read battleParam keys that it stores,
 * and CreateParties then builds actors from those lists through the party manager. An actor is
 * removed either at once by ForceRemoveActor, or by queuing its ID for RemoveActorUpdate to
 * dispose later. Gauge and wave changes reach the UI through listener interfaces on the
 * NotifyHandler, while the methods marked GlobalNotification handle treasure, arrow and speech
 * events. The result helpers fill request dictionaries and keep results for tower, guild, grand
 * arena and scenario quests.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Saga.SafeValue;
using Object = System.Object;


namespace Saga
{
    /**
     * @brief 戦闘シーンのモデル
     */
    public class BattleModel : System.IDisposable {

        /// <summary>
        /// ストーリー発動のタイミング: the BattleConst.STORY_TYPE_ states.
        /// </summary>
        public enum EventStoryType
        {
            /// <summary>
            /// Each member takes its numeric value from the matching BattleConst story-type
            /// constant, so casting a member to int yields that constant.
            /// </summary>
            WAVE_ONE_START = BattleConst.STORY_TYPE_WAVE1_START,
            WAVE_ONE_END = BattleConst.STORY_TYPE_WAVE1_END,
            /// <summary>
            /// The INIT members use the RUN constants of waves two and three; there is no INIT
            /// member for wave one.
            /// </summary>
            WAVE_TWO_INIT = BattleConst.STORY_TYPE_WAVE2_RUN,
            WAVE_TWO_START = BattleConst.STORY_TYPE_WAVE2_START,
            WAVE_TWO_END = BattleConst.STORY_TYPE_WAVE2_END,
            WAVE_THREE_INIT = BattleConst.STORY_TYPE_WAVE3_RUN,
            WAVE_THREE_START = BattleConst.STORY_TYPE_WAVE3_START,
            WAVE_THREE_END = BattleConst.STORY_TYPE_WAVE3_END,
            BOSS_HP_75 = BattleConst.STORY_TYPE_BOSS_75,
            BOSS_HP_50 = BattleConst.STORY_TYPE_BOSS_50,
            BOSS_HP_25 = BattleConst.STORY_TYPE_BOSS_25,
            BOSS_HP_0 = BattleConst.STORY_TYPE_BOSS_0,
            TUTORIAL = BattleConst.STORY_TYPE_TUTORIAL,
        }

        // 高速再生フラグ
        private bool highSpeedPlay = false;

        // 自動進行フラグ
        public bool autoPlay;

        // 敵の自動奥義フラグ
        public bool isAutoEnemyBurst;

        // 現在のフェイズ
        public BattleConst.QuestBattlePhase currentPhase = BattleConst.QuestBattlePhase.START;

        // 次のフェイズ
        public BattleConst.QuestBattlePhase nextPhase = BattleConst.QuestBattlePhase.START;

        // 宝箱数
        public int dropTreasure = 0;

        // 撃破数
        public int defeatEnemies;

        // 魔晶石数
        public int dropMana = 0;

        // 現在のウェーブフェイズ
        public BattleConst.QuestBattleWavePhase currentWavePhase = BattleConst.QuestBattleWavePhase.NONE;

        // 次のウェーブフェイズ
        public BattleConst.QuestBattleWavePhase nextWavePhase = BattleConst.QuestBattleWavePhase.NONE;

        /// <summary>
        /// Spawn points of the three waves, filled by SetWavePositions from child transforms named
        /// wave1 to wave3; index 0 is wave one.
        /// </summary>
        private Vector3[] wavePositions = new Vector3[3];
        /// <summary>
        /// Time left in the current wave. WaveInit resets it from the matching waveNTime parameter,
        /// and scenario quests subtract it from that limit to get elapsed time: a limit of 90 with
        /// 35 left counts 55.
        /// </summary>
        public float waveTimer = 90f;
        /// <summary>
        /// One-based number of the current wave. WaveInit uses wave1Time for any value other than 2
        /// or 3, and GetNowWavePosition reads index waveCount - 1.
        /// </summary>
        public int waveCount = 1;

        /// <summary>
        /// Created in the constructor with a back-reference to this model; it holds the player,
        /// enemy, enemy-stack, skill-actor and treasure-box lists that most methods here iterate.
        /// </summary>
        public BattlePartyManager partyManager = null;

        // アクターのID生成用
        int actorIdResource = 1;

        // 使用済みスキル一覧
        public List<String> skillUsers = new List<String>();

        // キャラクターリスト
        private Dictionary<String, Actor> actorList = new Dictionary<String, Actor>();

        // 削除対象一覧
        private List<String> removeActorList = new List<String>();

        /// <summary>
        /// Untyped store for the battle's launch parameters. Values are boxed, so the typed
        /// properties unbox them with direct casts: a value of another type throws
        /// InvalidCastException, and a property that uses the indexer throws KeyNotFoundException
        /// for a key that was never stored.
        /// </summary>
        public Dictionary<String, object> battleParam = new Dictionary<string, object>();

        /// <summary>
        /// Damage multiplier for this battle type; it stays 1.0 unless InitBattle finds an
        /// attributeRate master entry whose battleId matches BattleId.
        /// </summary>
        public float attributeRate = 1.0f;

        // 自動奥義
        public bool isAutoPlayerBurst = true;

        /// <summary>
        /// Amount of accumulated time that fills the player's gauge from 0 to 100; AddUltimatePoint
        /// and AddUltimateDelta both scale by it.
        /// </summary>
        public SafeFloat ultimateInterval = 0f;
        /// <summary>
        /// Time accumulated toward ultimateInterval, capped so it never exceeds the interval.
        /// </summary>
        public SafeFloat ultimateDeltaTime = 0f;
        /// <summary>
        /// The player's gauge as a whole percent from 0 to 100, derived from the two fields above;
        /// listeners are told only when it changes.
        /// </summary>
        public SafeInt ultimatePoint = 0;

        /// <summary>
        /// Enemy counterparts of the three player gauge fields; they are updated the same way but
        /// with no UI notification.
        /// </summary>
        public SafeInt ultimatePointEnemy = 0;
        public SafeFloat ultimateIntervalEnemy = 0f;
        public SafeFloat ultimateDeltaTimeEnemy = 0f;

        public List<BattleSkillAI> passiveSkills = new List<BattleSkillAI>();

        // ストーリー演出中フラグ
        public bool isStoryPalying = false;

        // セリフ演出中フラグ
        protected bool isSerfPalying = false;

        // 現在のポーズレベル
        private Actor.PauseLevel currentPauseLevel;

        // 攻撃値集計
        Dictionary<CharacterConst.PartyType, AttackValuesTotalize> attackValuesTotals = null;

        // 次のバトル情報
        bool isNextBattleExist = false;
        /// <summary>
        /// Time until the next battle, set together with isNextBattleExist by SetNextBattle.
        /// </summary>
        public int restNextBattleSecond = 0;

        // グランドアリーナ結果
        public static List<Dictionary<CharacterConst.PartyType, AttackValuesTotalize>> grandArenaAttackValuesTotals = null;
        /// <summary>
        /// Grand arena results stored by SetBattleResult; the getters index the lists by battle and
        /// return NONE or null for an index past the end.
        /// </summary>
        BattleConst.Judge grandArenaTotalJudge = BattleConst.Judge.NONE;
        List<BattleConst.Judge> grandArenaJudges = null;
        List<List<Character>> grandArenaPartyUnits = null;

        /// <summary>
        /// Guild result list, stored and returned exactly as given by SetGuildBattleResults and
        /// GetGuildBattleResults.
        /// </summary>
        List<object> guildBattleResults = null;

        //シナリオEXアイテム報酬
        public ScenarioQuestResult scenarioResult = null;
        public ScenarioQuestEndData scenarioQuestEndData = null;

        /// <summary>
        /// Null until SetResultEventScore runs; each call replaces the whole object.
        /// </summary>
        public ResultEventScore resultEventScore = null;

        /// <summary>
        /// Starts as an all-zero instance, so it is never null before SetResultCutin replaces it.
        /// </summary>
        public ResultCutin resultCutin = new ResultCutin();

    

        //【ダメージ量関連】
        public BattleValuesTotalize battleValuesTotals = null;

        // シナリオエクストラミッションの動的素材、バトル開始後1度だけ生成する所に保存する
        public class ScenarioQuestResult
        {
            /// <summary>
            /// Distinct ailment IDs recorded during a scenario quest; the add methods skip values
            /// that are already present.
            /// </summary>
            public List<int> statusAilments = new List<int>();
            /// <summary>
            /// Elapsed battle time summed wave by wave: WaveInit adds each finished earlier wave,
            /// and AddScenarioQuestParam adds the final one.
            /// </summary>
            public float playTime = 0f;
            public List<int> actionSkills = new List<int>();
            /// <summary>
            /// Holds the last value passed to ScenarioAddFinishType; each call overwrites it.
            /// </summary>
            public int finishType = 0;
            public List<int> limitBursts = new List<int>();

            /// <summary>
            /// Asset references for the clear presentation, kept with the per-battle result; the
            /// properties below are plain accessors with no checks.
            /// </summary>
            private GameObject winDiaPrefab;
            private MapClearEffect scenarioQuestMapClearPrefab;
            private MissionClearEffect scenarioQuestMissionClearPrefab;
            private Dictionary<string, Sprite> scenarioQuestAtlas;


            public GameObject WinDiaPrefab { get { return winDiaPrefab; } set { winDiaPrefab = value; } }
            public MapClearEffect ScenarioQuestMapClearPrefab { get { return scenarioQuestMapClearPrefab; } set { scenarioQuestMapClearPrefab = value; } }
            public MissionClearEffect ScenarioQuestMissionClearPrefab { get { return scenarioQuestMissionClearPrefab; } set { scenarioQuestMissionClearPrefab = value; } }
            public Dictionary<string, Sprite> ScenarioQuestAtlas { get { return scenarioQuestAtlas; } set { scenarioQuestAtlas = value; } }

        }

        // エクストラミッション結果保存クラス
        public class ResultItem
        {
            public int id = 0;
            public int type = 0;
            public int amount = 0;
            public int star = 0;
            public int equipmentType = 0;

            /// <summary>
            /// Copies each known key that is present, converted with ToInt. A missing key leaves
            /// that field at 0, and a null dictionary throws on the first ContainsKey call.
            /// </summary>
            public ResultItem(Dictionary<string, object> _param)
            {
                if (_param.ContainsKey("id"))
                {
                    this.id = _param["id"].ToInt();
                }
                if (_param.ContainsKey("type"))
                {
                    this.type = _param["type"].ToInt();
                }
                if (_param.ContainsKey("amount"))
                {
                    this.amount = _param["amount"].ToInt();
                }
                if (_param.ContainsKey("star"))
                {
                    this.star = _param["star"].ToInt();
                }
                if (_param.ContainsKey("equipment_type"))
                {
                    this.equipmentType = _param["equipment_type"].ToInt();
                }
            }
        }


        // シナリオエクストラミッション演出に必要な素材、バトル後に受け取るデータ、サブミッション達成ダイアログ出すために必要な素材データを保存する
        public class ScenarioQuestEndData
        {
            /// <summary>
            /// These defaults apply until set: difficulty 1, map-clear state 0, next difficulty 1,
            /// and three submission slots of 0.
            /// </summary>
            private int difficulty = 1;
            private int mapclearState = 0;
            private int mapClearNextDifficulty = 1;
            private int[] clearScenarioSubmissions = new int[3];
            private ResultItem subMissionFullCompItem = null;
            private ResultItem subMissionCompItem = null;

            public int Difficulty
            {
                get { return difficulty; }
                set { difficulty = value; }
            }

            public int MapclearState { get { return mapclearState; } set { mapclearState = value; } }
            public int MapClearNextDifficulty { get { return mapClearNextDifficulty; } set { mapClearNextDifficulty = value; } }

            public int[] ClearScenarioSubmissions
            {
                get { return clearScenarioSubmissions; }
                set { clearScenarioSubmissions = value; }
            }

            /// <summary>
            /// True only when a full-completion item is set and its type is non-zero. An item
            /// parsed without a type key has type 0, so it counts as not complete.
            /// </summary>
            public bool IsSubMissionFullComplete
            {
                get
                {
                    if (subMissionFullCompItem == null)
                    {
                        return false;
                    }
                    return subMissionFullCompItem.type == 0 ? false : true;
                }
            }

            public ResultItem SubMissionFullCompItem
            {
                get
                {
                    return subMissionFullCompItem;
                }
                set
                {
                    subMissionFullCompItem = value;
                }
            }

            /// <summary>
            /// Follows the same rule as IsSubMissionFullComplete, applied to the single submission
            /// item.
            /// </summary>
            public bool IsSubMissionComplete
            {
                get
                {
                    if (subMissionCompItem == null)
                    {
                        return false;
                    }
                    return subMissionCompItem.type == 0 ? false : true;
                }
            }

            public ResultItem SubMissionCompItem
            {
                get
                {
                    return subMissionCompItem;
                }
                set
                {
                    subMissionCompItem = value;
                }
            }
        }

        // バトル後CUTIN演出の情報
        public class ResultCutin
        {
            public int event_id = 0;
            public int resource_id = 0;
        }

        // バトル後EVENTスコアに送る情報
        public class ResultEventScore
        {
            public int eventSummaryId = 0; //EVENT　summary id
            public int score = 0; //EVENT　Score
            public int total = 0; //EVENT　トータルスコア
        }

        // 戦闘シーンの遷移通知イベント用リスナー
        public interface IBattleStateListener : NotifyHandler.INotifyListener
        {
            /*==========================================================*/
            /* ウェーブイベント                                         */
            /*==========================================================*/
            void NotifyWaveInit();

            /// <summary>
            /// Raised by WaveStart. WaveStart touches neither the timer nor the wave count;
            /// WaveInit has already set them.
            /// </summary>
            void NotifyWaveStart();

            void NotifyWaveEnd();

        }

        /**
         *  戦闘UI表示更新通知イベント用リスナー
         */
        public interface IChangeUIStatusListener : NotifyHandler.INotifyListener
        {
            void NotifyAddMana();
            /// <summary>
            /// Called with _max fixed at 100 and _current set to the player's gauge percent, both
            /// from ResetUltimetePoint and from AddUltimateDelta when the percent changes.
            /// </summary>
            void NotifyAddUltimateGuage(int _max, int _current);
        }

        /**
         * @brief コンストラクタ
         */
        public BattleModel()
        {
            // The party manager receives this model. All four objects built here are released or
            // nulled again in Dispose.
            this.partyManager = new BattlePartyManager(this);
            this.notify = new NotifyHandler();
            attackValuesTotals = new Dictionary<CharacterConst.PartyType, AttackValuesTotalize>();
            battleValuesTotals = new BattleValuesTotalize();
        }

        /**
         * @brief 通知機能
         * 
         * リスナーの登録 / リスナーからの登録解除 / リスナーに対しての通知を行う
         */
        public NotifyHandler notify { get; private set; }

        /**
         *  高速再生プロパティ
         */ 
        public bool HighSpeedPlay
        {
            get { return this.highSpeedPlay; }
            set {
                this.highSpeedPlay = value;
                // Time.timeScale is global to Unity, so high-speed play doubles every time-scaled
                // update and animation in the scene, not only this battle's actors.
                Time.timeScale = this.highSpeedPlay ? 2.0f : 1.0f;
            }
        }

        /*
         * アクターのIDを生成する
         */ 
        public String CreateActorId()
        {
            // IDs are the decimal text of a counter that starts at 1, e.g. "1", "2", "3". They are
            // unique within this model instance, and characters, arrows and treasure boxes all
            // draw from the same counter.
            String result = this.actorIdResource.ToString();
            this.actorIdResource++;
            return result;
        }

        public void AddActor(Actor _actor)
        {
            // An actor whose ID is already registered is ignored without error, so the first
            // registered instance stays.
            if (this.actorList.ContainsKey(_actor.ActorId) == false)
            {
                this.actorList.Add(_actor.ActorId, _actor);
            }

        }

        /// <summary>
        /// Does nothing for an unknown or null ID; for a known ID the removal is only queued, not
        /// performed.
        /// </summary>
        public void RemoveActorWithId(String _actorId)
        {
            Actor actor = this.FindActor(_actorId);
            if (actor != null)
            {
                RemoveActor(actor);
            }
        }

        /*
         * Update直後にアクターを破棄する
         */ 
        public void RemoveActor(Actor _actor)
        {
            // Only queues the ID: the actor stays in actorList and keeps receiving Pause and
            // Resume until RemoveActorUpdate runs. Queuing the same ID twice is harmless, because
            // the second pass finds the key already gone.
            this.removeActorList.Add(_actor.ActorId);
        }

        /// <summary>
        /// Removes at once instead of queuing: the view's GameObject is destroyed, the actor
        /// disposed and its entry dropped. The actor's controller must be a CharacterBaseController
        /// with a view.
        /// </summary>
        public void ForceRemoveActor(Actor _actor)
        {
            CharacterBaseController controller = _actor.controller as CharacterBaseController;
            UnityEngine.Object.Destroy(controller.view.gameObject);

            // The key is read before Dispose, so the entry removed is the one the actor was
            // registered under.
            String removeId = _actor.ActorId;

            _actor.Dispose();
            if (this.actorList.ContainsKey(removeId))
            {
                this.actorList.Remove(removeId);
            }
        }

        public Actor FindActor(String _id)
        {
            // A null ID returns null instead of reaching the dictionary, which would throw
            // ArgumentNullException.
            if (_id != null && this.actorList.ContainsKey(_id))
            {
                return this.actorList[_id];
            }

            return null;
        }

        /*
         * 削除対象のアクターを破棄する
         */ 
        public void RemoveActorUpdate()
        {
            // Processes the queue filled by RemoveActor. Each ID still registered has its actor
            // disposed (if not null) and its entry removed; IDs no longer in actorList are
            // skipped. Because removal happens here, actorList stays unchanged during the foreach
            // loops in Pause and Resume, where changing a Dictionary would throw
            // InvalidOperationException.
            if (this.removeActorList.Count > 0)
            {
                for (int i = 0; i < this.removeActorList.Count; i++)
                {
                    String actorId = this.removeActorList[i];

                    if (this.actorList.ContainsKey(actorId))
                    {
                        Actor actor = this.actorList[actorId];
                        if (actor != null)
                        {
                            actor.Dispose();
                        }

                        this.actorList.Remove(actorId);
                    }
                }

                // Cleared once after the loop, so every queued ID is handled in a single call.
                this.removeActorList.Clear();
            }
        }

        /**
         * インスタンス解放処理
         */ 
        public virtual void Dispose()
        {
            // Actors are only dropped from the dictionary here, not disposed. Afterward actorList,
            // partyManager and notify are null, so any later call that uses them throws
            // NullReferenceException.
            this.actorList.Clear();
            this.actorList = null;

            this.partyManager.Dispose();
            this.partyManager = null;

            this.notify.Dispose();
            this.notify = null;

            attackValuesTotals = null;

            battleValuesTotals = null;
        }


        public virtual int BattleId
        {
            get
            {
                // Falls back to 1 when the key is absent. InitBattle always stores it, defaulting
                // to BattleConst.BattleID.FIELD.
                int battle_id = 1;
                if (this.battleParam.ContainsKey("battleId"))
                {
                    battle_id = (int)this.battleParam["battleId"];
                }

                return battle_id;
            }
        }

        public int StageId
        {
            get
            {
                // Falls back to 701 only when stageId has not been stored; InitBattle stores it
                // from battleData with its own default of 2410.
                int stageId = 701;
                if (this.battleParam.ContainsKey("stageId"))
                {
                    stageId = (int)this.battleParam["stageId"];
                }

                return stageId;
            }
        }

        public int QuestId
        {
            get
            {
                // Returns 1010 both when the key is absent and when it holds 0. Since InitBattle
                // stores 0 for a missing questId, such battles report 1010.
                int questId = 1010;
                if (this.battleParam.ContainsKey("questId"))
                {
                    if((int)this.battleParam["questId"]!=0)
                    questId = (int)this.battleParam["questId"];
                }

                return questId;
            }
        }

        public int TotalEnemiesNum
        {
            get
            {
                // Stays 0 until InitBattle stores the enemy counts summed over all waves.
                int enemiesNum = 0;
                if (this.battleParam.ContainsKey("totalEnemiesNum"))
                {
                    enemiesNum = (int)this.battleParam["totalEnemiesNum"];
                }

                return enemiesNum;
            }
        }

        public int WaveMaxCount
        {
            get
            {
                // InitBattle stores the number of consecutive wave keys it found, which can be 0;
                // the default of 1 applies only before InitBattle.
                int waveCount = 1;
                if (this.battleParam.ContainsKey("waveMaxCount"))
                {
                    waveCount = (int)this.battleParam["waveMaxCount"];
                }

                return waveCount;
            }
        }

        public int RewardMana
        {
            get
            {
                int reward = 0;
                if (this.battleParam.ContainsKey("rewardMana"))
                {
                    reward = (int)this.battleParam["rewardMana"];
                }

                return reward;
            }
        }

        public List<Character> PartyUnits
        {
            get
            {
                // Read without a ContainsKey check, so InitBattle must have run. The list returned
                // is the one passed to InitBattle, not a copy.
                return (List<Character>)this.battleParam["party"];
            }
        }

        public int ResultExpPlayer
        {
            get
            {
                // InitBattle does not store this key, so reading it before the key is put into
                // battleParam throws KeyNotFoundException.
                return (int)this.battleParam["resultExpPlayer"];
            }
        }

        public int RewardExpPlayer
        {
            get
            {
                return (int)this.battleParam["rewardExpPlayer"];
            }
            set
            {
                // Writes back into battleParam, so later reads of RewardExpPlayer see the new
                // value.
                this.battleParam["rewardExpPlayer"] = value;
            }
        }

        public int CurrentExpPlayer
        {
            get
            {
                return (int)this.battleParam["currentExpPlayer"];
            }
        }

        public int RewardExpCharacter
        {
            get
            {
                return (int)this.battleParam["rewardExpCharacter"];
            }
        }

        public List<int> RewardItems
        {
            get
            {
                return (List<int>)this.battleParam["rewardItems"];
            }
        }

        public bool IsResultStar
        {
            get
            {
                return (bool)this.battleParam["isResultStar"];
            }
        }

        public bool IsAutoEnable
        {
            get
            {
                return (bool)this.battleParam["isAutoEnable"];
            }
        }

        public int CameraId
        {
            get
            {
                // InitBattle stores camera_id unconditionally (0 when absent). After InitBattle
                // runs, the value therefore comes from battleParam; the Quest fallback applies
                // only before that.
                if(this.battleParam.ContainsKey("camera_id"))
                {
                    return this.battleParam["camera_id"].ToInt();
                }
                return Quest.Instance.cameraId;
            }
        }

        public bool IsPvp
        {
            get
            {
                // PVP, GUILD and GRAND_ARENA count as player-versus-player; each comparison reads
                // BattleId again through a dictionary lookup.
                return this.BattleId == (int)BattleConst.BattleID.PVP ||
                        this.BattleId == (int)BattleConst.BattleID.GUILD ||
                        this.BattleId == (int)BattleConst.BattleID.GRAND_ARENA;
            }
        }

        public int BattleMaxCount
        {
            get
            {
                return (int)this.battleParam["maxBattleCount"];
            }
        }

        /// <summary>
        /// Grand arena round counters read from max_battle_count and battle_count, both defaulting
        /// to 1; AddGrandArenaAttackValues uses BattleCount - 1 as a zero-based index.
        /// </summary>
        public int BattleCount
        {
            get
            {
                return (int)this.battleParam["battleCount"];
            }
        }

        public List<int> Judges
        {
            get
            {
                return (List<int>)this.battleParam["judges"];
            }
        }

        public int spendStamina
        {
            get
            {
                return (int)this.battleParam["spendStamina"];
            }
        }

        public int eventId
        {
            get
            {
                return (int)this.battleParam["event_id"];
            }
        }
        
        /// <summary>
        /// Reads the launch table into battleParam. The battleId is stored first because the wave
        /// loop, the attribute-rate lookup and IsScenarioQuest all read it back through BattleId.
        /// battleData and party are read with the indexer and throw when missing; every other key
        /// falls back to the default given to Utility.GetTableData.
        /// </summary>
        public void InitBattle(Dictionary<string, object> _obj)
        {

            this.battleParam["battleId"] = Utility.GetTableData<int>(_obj, "battleId", (int)BattleConst.BattleID.FIELD);
            this.battleParam["questId"] = Utility.GetTableData<int>(_obj, "questId", 0);
            this.battleParam["rewardMana"] = Utility.GetTableData<int>(_obj, "rewardMana", 0);
            Dictionary<String, object> battleData = (Dictionary<String, object>)_obj["battleData"];
            // Party
            this.battleParam["party"] = (List<Character>)_obj["party"];
            this.battleParam["playerCharactersStatus"] = Utility.GetTableData<Dictionary<Character, BattleCharacterStatus>>(_obj, "playerCharactersStatus", null);
            // Enemy
            int enemyNum = 0;
            int wavesMax = 0;
            int waveIndex = 1;
            // Waves are read as wave1, wave2, and so on until the first missing number, so the
            // numbering must be contiguous: with only wave1 and wave3, one wave is loaded and
            // waveMaxCount is 1.
            while (battleData.ContainsKey("wave" + waveIndex))
            {
                List<Enemy> waveEnemies = (List<Enemy>)battleData["wave" + waveIndex];
                // 一部のバトルでは敵一覧をソートしない
                if (this.BattleId != (int)BattleConst.BattleID.STORY && this.BattleId != (int)BattleConst.BattleID.SCENARIO_EX)
                {
                    // Sorts the list from battleData in place, ascending by each enemy's sort
                    // value: values 3, 1, 2 become 1, 2, 3. Story and scenario-extra battles keep
                    // the given order.
                    waveEnemies.Sort((Enemy a, Enemy b) => { return a.sort - b.sort; });
                }
                this.battleParam["enemy" + waveIndex] = waveEnemies;
                // Each wave's status table is stored under an enemyNCharactersStatus key, null
                // when _obj has none.
                this.battleParam["enemy" + waveIndex + "CharactersStatus"] = Utility.GetTableData<Dictionary<Enemy, BattleCharacterStatus>>(_obj, "enemy" + waveIndex + "CharactersStatus", null);
                enemyNum += waveEnemies.Count;
                wavesMax++;
                waveIndex++;
            }

            this.battleParam["stageId"] = Utility.GetTableData<int>(battleData, "stageId", 2410);

            // Both counts come from the loop above: two waves of 3 and 5 enemies give waveMaxCount
            // 2 and totalEnemiesNum 8.
            this.battleParam["waveMaxCount"] = wavesMax;
            this.battleParam["totalEnemiesNum"] = enemyNum;

            // Reward
            this.battleParam["rewardExpPlayer"] = Utility.GetTableData<int>(_obj, "rewardExpPlayer", 0);
            // A snapshot of the player's experience as the battle starts.
            this.battleParam["currentExpPlayer"] = GameManager.GetPlayer().currentExp;
            this.battleParam["rewardExpCharacter"] = Utility.GetTableData<int>(_obj, "rewardExpCharacter", 0);
            this.battleParam["rewardItems"] = Utility.GetTableData<List<int>>(_obj, "rewardItems", null);

            // Result
            this.battleParam["isResultStar"] = Utility.GetTableData<bool>(_obj, "isResultStar", false);

            this.battleParam["isAutoEnable"] = Utility.GetTableData<bool>(_obj, "isAutoEnable", false);

            // Timer
            this.battleParam["wave1Time"] = Utility.GetTableData<int>(_obj, "wave1Time", 90);
            // Each wave's time limit defaults to 90; WaveInit copies the current wave's limit into
            // waveTimer.
            this.battleParam["wave2Time"] = Utility.GetTableData<int>(_obj, "wave2Time", 90);
            this.battleParam["wave3Time"] = Utility.GetTableData<int>(_obj, "wave3Time", 90);

            // スタミナ
            this.battleParam["retireStumina"]  = Utility.GetTableData<int>(_obj, "retireStumina", 1);
            this.battleParam["spendStamina"] = Utility.GetTableData<int>(_obj, "spendStamina", 1); 
            // Tower
            if(_obj.ContainsKey("towerData"))
                this.battleParam["towerData"] = Utility.GetTableData<TowerBattleData>(_obj, "towerData", null);

            //グランドアリーナ用　最大回数
            this.battleParam["maxBattleCount"] = Utility.GetTableData<int>(_obj, "max_battle_count", 1);
            this.battleParam["battleCount"] = Utility.GetTableData<int>(_obj, "battle_count", 1);
            this.battleParam["judges"] = Utility.GetTableData<List<int>>(_obj,"judges",null);
            this.battleParam["camera_id"] = Utility.GetTableData<int>(_obj, "camera_id",0);
            this.battleParam["event_id"] = Utility.GetTableData<int>(_obj, "event_id",0);

            LifeCanvas.isBalloonDisp = false;
            // A linear Find over the master list: the first entry whose battleId matches wins, and
            // with no match attributeRate keeps its current value.
            AttributeRate rate = GameManager.Instance.master.BattleMaster.Data.attributeRate.Find(x => x.battleId == this.BattleId);
            if (rate != null)
            {
                attributeRate = rate.rate;
            }

            // scenarioResult is created only here and only for scenario quests. The Scenario*
            // methods and WaveInit check IsScenarioQuest before touching it, while
            // AddScenarioQuestParam uses it without that check.
            if (IsScenarioQuest() == true)
            {
                scenarioResult = new ScenarioQuestResult();
            }
        }

        /// <summary>The characters of the battle's parameters: the party's, then each wave's enemies.</summary>
        public List<Character> BattleCharacters()
        {
            // Copies the party list, then appends waves 1 to WaveMaxCount in order. Party members
            // come first, and the enemy lists stored by InitBattle are left unchanged.
            List<Character> characters = new List<Character>(this.PartyUnits);
            for (int wave = 1; wave <= this.WaveMaxCount; wave++)
            {
                characters.AddRange((List<Enemy>)this.battleParam["enemy" + wave]);
            }
            return characters;
        }

        /// <summary>
        /// The party's actors and each wave's enemies (kept hidden in enemyStackParty under their wave
        /// number until the wave starts) from the battle's parameters.
        /// </summary>
        public void CreateParties()
        {
            // Must follow InitBattle. CreateActor also registers each actor in actorList, so even
            // hidden stacked enemies are paused and resumed with the rest.
            foreach (Character character in this.PartyUnits)
            {
                this.partyManager.playerParty.Add(this.CreateActor(character, CharacterConst.PartyType.PLAYER, true));
            }
            for (int wave = 1; wave <= this.WaveMaxCount; wave++)
            {
                List<Actor> enemies = new List<Actor>();
                foreach (Enemy enemy in (List<Enemy>)this.battleParam["enemy" + wave])
                {
                    Actor actor = this.CreateActor(enemy, CharacterConst.PartyType.ENEMY, true);
                    (actor.controller as CharacterBaseController).view.SetActive(false);
                    enemies.Add(actor);
                }
                // The indexer overwrites any list already stored for that wave.
                this.partyManager.enemyStackParty[wave] = enemies;
            }
        }

        /* バトルパラメーターの追加
         */
        public void AddBattleParam(String key, System.Object value)
        {
        }

        // UltimatePoint
        public void ResetUltimetePoint()
        {
            // Clears both the stored percent and the accumulated time, then pushes 0 of 100 to the
            // UI listeners.
            this.ultimatePoint = 0;
            this.ultimateDeltaTime = 0;
            this.notify.Notify((IChangeUIStatusListener _listener) =>{
                _listener.NotifyAddUltimateGuage(100, (int)this.ultimatePoint);
            });
        }

        /// <summary>
        /// Converts a percentage of the gauge into time. With ultimateInterval 20 and _point 25,
        /// 0.2 × 25 = 5 is added, a quarter of the interval. Zero returns early; a negative value
        /// passes through and lowers the accumulated time.
        /// </summary>
        public void AddUltimatePoint(float _point)
        {
            if (_point == 0)
            {
                return;
            }

            float point = this.ultimateInterval / 100f;
            this.AddUltimateDelta(point * _point);
        }


        public void AddUltimateDelta(float _deltaTime)
        {
            // Accumulated time is capped at the interval, so any overshoot past a full gauge is
            // discarded.
            this.ultimateDeltaTime += _deltaTime;
            if (this.ultimateInterval <= this.ultimateDeltaTime)
            {
                this.ultimateDeltaTime = this.ultimateInterval;
            }

            // The percent is truncated: 7.5 of 20 gives (int)37.5 = 37. The clamp below holds it
            // within 0 to 100, for example when the accumulated time is negative.
            int point = (int)(this.ultimateDeltaTime / this.ultimateInterval * 100f);

            if (100 <= point)
            {
                point = 100;
            }
            else if (point <= 0)
            {
                point = 0;
            }

            // Listeners hear only real changes in the integer percent, so a small delta that stays
            // within the same percent sends nothing.
            if (this.ultimatePoint != point)
            {
                this.ultimatePoint = point;

                this.notify.Notify((IChangeUIStatusListener _listener) =>
                {
                    _listener.NotifyAddUltimateGuage(100, (int)this.ultimatePoint);
                });
            }
        }

        // UltimatePoint
        public void ResetUltimetePointEnemy()
        {
            // Unlike the player reset, this does not notify any UI listener.
            this.ultimatePointEnemy = 0;
            this.ultimateDeltaTimeEnemy = 0;
        }

        /*
         * 敵の奥義ゲージを指定の割合分だけ貯める
         */
        public void AddUltimatePointEnemy(float _point)
        {
            if (_point == 0)
            {
                return;
            }

            // Uses the same percentage-to-time conversion as AddUltimatePoint, but with the enemy
            // interval.
            float point = this.ultimateIntervalEnemy / 100f;
            this.AddUltimateDeltaEnemy(point * _point);
        }


        /*
         * 敵の奥義ゲージを指定の時間分だけ貯める
         */
        public void AddUltimateDeltaEnemy(float _deltaTime)
        {
            // Applies the same capping, truncation and clamping as AddUltimateDelta; the result is
            // stored without notifying any listener.
            this.ultimateDeltaTimeEnemy += _deltaTime;
            if (this.ultimateIntervalEnemy <= this.ultimateDeltaTimeEnemy)
            {
                this.ultimateDeltaTimeEnemy = this.ultimateIntervalEnemy;
            }

            int point = (int)(this.ultimateDeltaTimeEnemy / this.ultimateIntervalEnemy * 100f);

            if (100 <= point)
            {
                point = 100;
            }
            else if (point <= 0)
            {
                point = 0;
            }

            if (this.ultimatePointEnemy != point)
            {
                this.ultimatePointEnemy = point;
            }
        }

        /*
         * 奥義発動の通知
         */
        public virtual void NotifyExecuteUltimateburst(String _path, Vector3 _position, Quaternion _rotation)
        {
        }

        /*
         * @brief パーティの味方全員のHPを回復する
         */
        public virtual List<BattleCommand> UltimateburstCureAll(float _value)
        {
            // Returns Heal or damage commands instead of changing HP directly. Members that are
            // disabled, lack a CharacterBaseController, or have no model are skipped and get no
            // command.
            List<BattleCommand> commands = new List<BattleCommand>();

            String targetId = null;

            for (int i = 0; i < this.partyManager.playerParty.Count; i++)
            {
                Actor actor = this.partyManager.playerParty[i];
                targetId = actor.ActorId;

                CharacterBaseController controller = actor.controller as CharacterBaseController;
                if (controller == null)
                {
                    continue;
                }

                if (controller.IsEnable() == false)
                {
                    continue;
                }

                if (controller.model == null)
                {
                    continue;
                }

                // The amount is a fraction of the model's HP: _value 0.3 with HP 1000 gives 300.
                int hp = (int)(_value * controller.model.HP);

                // Undead turns the heal into damage, scaled by the ailment value as a percent: 300
                // with value 50 gives a 150 damage-over-time command.
                Ailment ailment = controller.model.GetAilment(SkillConst.StatusAilment.UNDEAD);
                if (ailment != null)
                {
                    commands.AddRange(CalculateCharacterBase.CreateDotDamageCommands(controller.model, (int)(hp * ailment.value / 100.0f), BattleConst.AttackType.AVERAGE, BattleConst.Element.NONE, BattleConst.FinishType.UNDEAD));
                }
                else if (controller.model.IsAilment(SkillConst.StatusAilment.CURSE) || controller.model.IsAilment(SkillConst.StatusAilment.DOT_LIGHT_NO_RECOVERY))
                {
                    // 状態異常にかかっている場合はスキップ
                    commands.Add(new BattleCommand(targetId, "Heal", new List<object> { string.Empty, 0 }));
                }
                else
                {
                    // 回復低下
                    Ailment ailmentHealRestriction = controller.model.GetAilment(SkillConst.StatusAilment.HEAL_RESTRICTION);
                    // Heal restriction scales the heal by its value as a percent: 300 with value
                    // 60 gives 180. Without it the full amount is used.
                    if (ailmentHealRestriction != null)
                    {
                        hp = (int)(hp * ailmentHealRestriction.value / 100.0f);
                    }
                    // Healed members get "-1" as the first argument; cursed or no-recovery members
                    // get an empty string and 0 instead.
                    commands.Add(new BattleCommand(targetId, "Heal", new List<object> { "-1", hp }));
                }
            }

            return commands;
        }

        /*
         * 奥義発動可能かを返す
         */
        public bool IsUltimateEnable(CharacterConst.PartyType _type)
        {
            // Returns false at once when that side's auto flag is off. Otherwise it returns true
            // as soon as one enabled member reports IsEnableSkill, and false when none does or the
            // party is empty.
            bool isAutoBurst = _type == CharacterConst.PartyType.PLAYER ? this.isAutoPlayerBurst : this.isAutoEnemyBurst;
            if (isAutoBurst == false)
            {
                return false;
            }

            List<Actor> party = _type == CharacterConst.PartyType.PLAYER ? this.partyManager.playerParty : this.partyManager.enemyParty;
            for (int i = 0; i < party.Count; i++)
            {
                Actor actor = party[i];
                if (actor.controller.IsEnable() == false)
                {
                    continue;
                }

                CharacterBaseModel model = actor.model as CharacterBaseModel;
                if (model.IsEnableSkill())
                {
                    return true;
                }
            }

            return false;
        }

        /*
         * ターゲットを設定する
         */
        public virtual List<Actor> GetTargets(String _actorId, CharacterConst.PartyType _type, BattleConst.TargetSort _sortType = BattleConst.TargetSort.SORT_ASC, BattleConst.TargetCount _count = BattleConst.TargetCount.MAX_1)
        {
            // Picks the list by _type, with any type other than PLAYER using the enemy party, and
            // passes a copied array to the party manager, which does the sorting and counting.
            Actor[] party = _type == CharacterConst.PartyType.PLAYER ? this.partyManager.playerParty.ToArray() : this.partyManager.enemyParty.ToArray();

            return this.partyManager.GetTargets(party, _sortType, _count);
        }

        /*
         * 最短距離のターゲットアクターを設定する
         */
        public virtual Actor GetNearTarget(String _actorId, CharacterConst.PartyType _type)
        {
            return this.partyManager.GetNearTarget(_actorId, _type);
        }

        #region Battle Param

        /**
         * @brief タワーの戦闘終了時のパラメータを追加する
         * @param param 戦闘結果リクエストパラメータ格納用の引数
         */
        public void AddTowerParam(ref Dictionary<String, Object> param)
        {
            // Fills the result request, keying each side by characterId text with hp and ac.
            // Dictionary.Add throws if param already holds any of the four keys, or if two
            // characters on one side share a characterId.
            Actor actor = null;
            List<Actor> list = this.partyManager.AllCharacterList();

            Dictionary<String, Object> party_own = new Dictionary<String, Object>();
            Dictionary<String, Object> party_rival = new Dictionary<String, Object>();

            for (int i = 0; i < list.Count; i++)
            {
                actor = list[i];

                CharacterBaseModel model = actor.model as CharacterBaseModel;

                // Negative HP is reported as 0.
                int hp = (int)model.currentHp;
                if (hp < 0)
                {
                    hp = 0;
                }

                // skillPoint is cast to float and then truncated, so 42.9 becomes 42.
                int ac = (int)(float)model.skillPoint;

                if (CharacterConst.IsPartyTypePlayer(model.partyType))
                {
                    // 自分以外のキャラクターはパーティに含めない
                    if (model.info.ownerPlayerId != GameManager.GetPlayer().playerId)
                    {
                        continue;
                    }

                    party_own.Add(model.info.characterId.ToString(), new Dictionary<String, Object> { { "hp", hp }, { "ac", ac } });
                }
                else
                {
                    // 敵
                    // 死亡済みの敵キャラクターもパーティに含める
                    party_rival.Add(model.info.characterId.ToString(), new Dictionary<String, Object> { { "hp", hp }, { "ac", ac } });
                }
            }

            param.Add("party_own", party_own);
            param.Add("party_rival", party_rival);
            // Both gauges are sent as their 0 to 100 percents.
            param.Add("battle_own_lb", (int)this.ultimatePoint);
            param.Add("battle_rival_lb", (int)this.ultimatePointEnemy);
        }

        /**
         * ギルドバトル戦闘終了時のパラメータを追加する
         */
        public void AddGuildBattleParam(ref Dictionary<String, Object> param)
        {
            // Works like AddTowerParam with two differences: every player-side character is
            // included whatever its owner, and rivals go into a list carrying each model's index,
            // so two rivals may share a characterId.
            Actor actor = null;
            List<Actor> list = this.partyManager.AllCharacterList();

            Dictionary<String, Object> party_own = new Dictionary<String, Object>();
            List<Object> party_rival = new List<Object>();

            for (int i = 0; i < list.Count; i++)
            {
                actor = list[i];

                CharacterBaseModel model = actor.model as CharacterBaseModel;

                int hp = (int)model.currentHp;
                if (hp < 0)
                {
                    hp = 0;
                }

                int ac = (int)(float)model.skillPoint;

                if (CharacterConst.IsPartyTypePlayer(model.partyType))
                {
                    party_own.Add(model.info.characterId.ToString(), new Dictionary<String, Object> { { "hp", hp }, { "ac", ac } });
                }
                else
                {
                    // 敵
                    // 死亡済みの敵キャラクターもパーティに含める
                    party_rival.Add(new Dictionary<String, Object> { {"index", model.index}, { "hp", hp }, { "ac", ac } });
                }
            }

            param.Add("party_own", party_own);
            param.Add("party_rival", party_rival);
            param.Add("battle_own_lb", (int)this.ultimatePoint);
            param.Add("battle_rival_lb", (int)this.ultimatePointEnemy);
        }

        #endregion Battle Param

        #region Event

        /// <summary>
        /// Expects waveCount to have been advanced before the call and waveTimer to still hold the
        /// time left in the previous wave. For scenario quests that elapsed time is added first,
        /// because waveTimer is overwritten a few lines later: wave1Time 90 with 35 left adds 55 on
        /// entering wave two.
        /// </summary>
        public void WaveInit()
        {
            if (IsScenarioQuest())
            {
                if (waveCount == 2)
                {
                    scenarioResult.playTime += (int)battleParam["wave1Time"] - waveTimer;
                }
                else if (waveCount == 3)
                {
                    scenarioResult.playTime += (int)battleParam["wave2Time"] - waveTimer;
                }
            }

            // Starts from wave one's limit and overrides it for waves two and three, so any other
            // waveCount uses wave1Time.
            this.waveTimer = (int)this.battleParam["wave1Time"];

            if (this.waveCount == 2)
            {
                this.waveTimer = (int)this.battleParam["wave2Time"];
            }
            else if (this.waveCount == 3)
            {
                this.waveTimer = (int)this.battleParam["wave3Time"];
            }

            // Listeners are notified before InitBattleValues resets the damage tallies.
            this.notify.Notify((IBattleStateListener _listener) =>
            {
                _listener.NotifyWaveInit();
            });

            // Clears battleValuesTotals and registers the current characters again, so each wave's
            // tallies start empty.
            this.InitBattleValues();
        }

        public void WaveStart()
        {
            this.notify.Notify((IBattleStateListener _listener) =>
            {
                _listener.NotifyWaveStart();
            });
        }

        public void WaveEnd()
        {
            this.notify.Notify((IBattleStateListener _listener) =>
            {
                _listener.NotifyWaveEnd();
            });
        }

        #endregion Event

        #region Event_Treasure

        public void AddTreasure(int _addTreasure)
        {
            // Adds to the running count; a negative value lowers it.
            this.dropTreasure += _addTreasure;
        }

        /**
         * キャラクターのセリフを表示する
         * _isOnePlayがFalseだった場合は、HideSerifTextを呼ぶまで表示し続ける
         */
        [GlobalNotification]
        public virtual void GlobalNotifyShowCharacterSerif(int key, bool _isOnePlay, String _actorId = null)
        {
            // Lines are suppressed while a story is playing.
            if (isStoryPalying)
            {
                return;
            }

            Actor targetActor = null;
            List<Actor> actorList = new List<Actor>();

            if (!String.IsNullOrEmpty(_actorId))
            {
                // Only the player party is searched, and the ID is matched by substring with
                // Contains, not by equality. If no actor matches, the call ends.
                targetActor = this.partyManager.playerParty.Find(x => x.ActorId.Contains(_actorId));

                if (targetActor == null)
                {
                    return;
                }

                actorList.Add(targetActor);
            }
            else
            {
                actorList.AddRange(this.partyManager.playerParty);
                // With no ID, party members are tried in random order until one view accepts the
                // line.
                actorList = actorList.Shuffle();
            }

            CharacterBaseView view = null;

            for (int i = 0; i < actorList.Count; i++)
            {
                targetActor = actorList[i];

                view = targetActor.view as CharacterBaseView;
                // The loop stops at the first view whose ShowSerifText returns true; if none does,
                // targetActor and view are left as the last member tried.
                if (view && view.ShowSerifText(key, _isOnePlay))
                {
                    // セリフ表示正常終了
                    break;
                }
            }

            // For one-shot lines, RemoveSerifText is called on the view chosen, or last tried,
            // above.
            if (_isOnePlay && targetActor && view)
            {
                view.RemoveSerifText(key);
            }
        }

        public void ShowCharacterSerif(String _text, Actor _actor)
        {
            if (isStoryPalying)
            {
                return;
            }

            CharacterBaseView view = null;


            // The text goes out with key 1; an actor whose view is not a CharacterBaseView shows
            // nothing.
            view = _actor.view as CharacterBaseView;
            if (view)
            {
                view.ShowSerifText(1, _text);

            }

        }

        [GlobalNotification]
        public void GlobalNotifyTresureCreate(String _ownerActorId, int _count)
        {
            Actor actor = this.FindActor(_ownerActorId);
            // The owner must be registered and have a CharacterBaseController; each box is placed
            // at the owner's root position.
            CharacterBaseController model = actor.controller as CharacterBaseController;

            for (int i = 0; i < _count; i++)
            {
                // Each box is activated before the next pass, so GetTresutreBox hands out the next
                // inactive box each time round the loop.
                Actor tresureBox = GetTresutreBox();
                TresureView tresureView = tresureBox.view as TresureView;
                tresureView.gameObject.SetActive(true);

                tresureView.SetPosition(model.view.Root.transform.position);
            }
        }

        [GlobalNotification]
        public void GlobalNotifyTresureRemove(String _actorId)
        {
            // Only the box with the exact ID is removed and queued for actor removal.
            this.partyManager.tresureBoxs.RemoveAll(x => x.ActorId == _actorId);
            
            // The removal is queued, so RemoveActorUpdate disposes the box on its next run.
            this.RemoveActorWithId(_actorId);
        }

        public int UseTresureCount()
        {
            bool active = true;
            // A box counts as in use while its GameObject is active; boxes from CreateTresureBox
            // start inactive.
            List<Actor> useTreasureList = this.partyManager.tresureBoxs.FindAll(x => x.view.gameObject.activeSelf == active);
            return useTreasureList.Count;
        }

        /// <summary>
        /// Returns the first inactive box in list order. If every box is active, the loop ends on
        /// the last box and returns it; with no boxes it returns null.
        /// </summary>
        public Actor GetTresutreBox()
        {
            Actor tresureBox = null;
            for (int i = 0; i < this.partyManager.tresureBoxs.Count; i++)
            {
                tresureBox = this.partyManager.tresureBoxs[i];
                if (!tresureBox.view.gameObject.activeSelf)
                {
                    break;
                }
            }

            return tresureBox;
        }

        #endregion Event Treatsure

        #region Arrow

        [GlobalNotification]
        public virtual void GlobalNotifyArrowCreate(String _attackActorId, String _defenseActorId)
        {
            // Creates a projectile from the attacker's attack effect. It does nothing if the
            // defender is not registered or no effect is available.
            Actor attackActor = this.FindActor(_attackActorId);
            CharacterBaseController attackModel = attackActor.controller as CharacterBaseController;
            Actor defenseActor = this.FindActor(_defenseActorId);

            if (defenseActor == null)
            {
                return;
            }
            CharacterBaseController defenseModel = defenseActor.controller as CharacterBaseController;

            GameObject attackEffect = EffectManager.Instance.Get(attackModel.view.GetAttackEffectPath());

            if (attackEffect == null)
            {
                return;
            }
            // The projectile starts at the attacker's emitter; the position is written to
            // localPosition.
            attackEffect.transform.localPosition = attackModel.view.Emitter.position;
            MoveLinear moveLinear = attackEffect.GetComponent<MoveLinear>();
            if (moveLinear == null)
            {
                moveLinear = attackEffect.AddComponent<MoveLinear>();
            }
            // The projectile becomes an actor with its own ID and no controller. Because it is
            // registered in actorList, it is paused and resumed along with everything else.
            ActorModel effectmodel = new ActorModel(this.CreateActorId());
            Actor arrowActor = new Actor(effectmodel, moveLinear, null);

            // The attack information is filled with the attacker's affected parameters at launch;
            // the hit check reads it only when the projectile arrives.
            AttackInformation atkInfo = attackModel.model.atkInfo;
            atkInfo.parameter = attackModel.model.AffectParameter();
            moveLinear.SetTarget(defenseModel.view.transform);
            this.NotifyUpdateArrowEnd(moveLinear, arrowActor, atkInfo);

            // MAGIC attackers get speed 1 and REAR attackers speed 2; other types keep
            // MoveLinear's current speed.
            if (attackModel.model.info.type == CharacterConst.FormationType.MAGIC)
            {
                moveLinear.Speed = 1;
            }

            if (attackModel.model.info.type == CharacterConst.FormationType.REAR)
            {
                moveLinear.Speed = 2;
            }

            this.AddActor(arrowActor);
        }

        private void NotifyUpdateArrowEnd(MoveLinear _moveLinear, Actor _actor, AttackInformation _atkInfo)
        {
            // On arrival the hit check is posted first, and then the projectile actor is queued
            // for removal.
            _moveLinear.OnUpdateEndDelegate = () =>
            {
                if (_atkInfo != null)
                {
                    NotificationCenter.Instance.PostNotification("GlobalNotifyAttackHitCheck", new object[] { _atkInfo });
                }

                if (_actor != null)
                {
                    this.RemoveActorWithId(_actor.ActorId);
                }
            };
        }

        #endregion Arrow

        #region Mana

        public void AddMana(int _mana)
        {

            // The argument replaces dropMana rather than being added to it; listeners are then
            // told to refresh.
            this.dropMana = _mana;
            this.notify.Notify((IChangeUIStatusListener _listener) =>
            {
                _listener.NotifyAddMana();
            });
        }

        #endregion Mana

        #region Character

        /**
         * キャラクターアクターの生成処理
         */
        public Actor CreateActor(Character _info, CharacterConst.PartyType _type, bool useCache = false)
        {
            // Each character gets a fresh ID and is registered before its AI is attached. It is
            // not added to any party list here; CreateParties does that.
            String actorId = this.CreateActorId();
            Actor actor = Actor.CreateCharacterBase(actorId, _info, useCache);
            CharacterBaseController modifyController = actor.controller as CharacterBaseController;
            modifyController.model.SetPartyType(_type);

            this.AddActor(actor);

            // AI設定
            actor.logic = new CharacterAI(this, modifyController.model);

            return actor;
        }

        // キャラクターのスキルIDを指定して、スキルをアクションキューに投入する
        public virtual void CreateSkillWithId(String _ownerActorId, int _skillId = 0)
        {
            Actor ownerActor = this.FindActor(_ownerActorId);
            CharacterBaseController characterController = ownerActor.controller as CharacterBaseController;
            Skill skillInfo = characterController.model.info.GetSkill(_skillId);
            // The owner must be registered. A missing skill, or one with no param, returns without
            // building anything; otherwise a BattleSkillAI is built for the skill.
            if (skillInfo == null || skillInfo.param == null)
            {
                return;
            }
            BattleSkillAI logicSkillAI = new BattleSkillAI(this, ownerActor, skillInfo, true);
        }

        // スキルアクターを指定して、アクションキューに投入する
        public virtual void CreateSkill(Actor _ownerActor, Skill _skill)
        {
            BattleSkillAI logicSkillAI = new BattleSkillAI(this, _ownerActor, _skill, true);
        }

        // スキルアクターのリストにスキルを追加する
        public virtual void AddSkillActor(Actor skillActor)
        {
            // Skill actors are registered in actorList too, so they take part in pause and resume.
            this.AddActor(skillActor);
            this.partyManager.skillActors.Add(skillActor);
        }

        // リストからスキルアクターを削除する
        public virtual void RemoveSkill(String _actorId)
        {
            // Only the exact ID is removed, the same as the treasure box removal.
            this.partyManager.skillActors.RemoveAll(x => x.ActorId == _actorId);

            // The removal is queued, the same as for treasure boxes.
            this.RemoveActorWithId(_actorId);
        }

        /**
         * 宝箱
         */
        public Actor CreateTresureBox(UnityEngine.Object _treasureBoxAsset)
        {
            // Boxes are created hidden and kept in tresureBoxs; GlobalNotifyTresureCreate later
            // activates and places them.
            String actorId = this.CreateActorId();
            TresureController controller = new TresureController();
            ActorModel actorModel = new ActorModel(actorId);
            TresureView view = TresureView.Create(_treasureBoxAsset);

            Actor actor = new Actor(actorModel, view, controller);

            this.AddActor(actor);
            this.partyManager.tresureBoxs.Add(actor);

            view.gameObject.SetActive(false);

            return actor;
        }

        #endregion Character

        #region Util

        /*
         * @brief 指定陣営が全滅しているかを調べる
         * @param PartyType _type 調べる陣営情報
         * @return 全滅情報
         */
        public bool IsDefeatParty(CharacterConst.PartyType _type)
        {
            // True only when every member's view has finished its defeat, so a member still
            // playing it keeps the side alive. An empty party counts as defeated.
            List<Actor> party = _type == CharacterConst.PartyType.PLAYER ? this.partyManager.playerParty : this.partyManager.enemyParty;
            for (int i = 0; i < party.Count; i++)
            {
                Actor actor = party[i];
                CharacterBaseView view = actor.view as CharacterBaseView;
                if (view.isDefeatEnd == false)
                {
                    return false;
                }
            }

            return true;
        }

        public bool IsActiveDefeatEffect()
        {

            // Looks up the objects tagged Finish and returns true if any of them is active.
            GameObject[] effectObj = GameObject.FindGameObjectsWithTag("Finish");

            if (effectObj != null && effectObj.Length > 0)
            {

                for (int i = 0; i < effectObj.Length; i++)
                {
                    if (effectObj[i].activeSelf == true)
                    {
                        return true;
                    }
                }

            }

           return false;

        }

        /*
         * @brief 生存しているキャラクターの人数を返す
         * @param PartyType _type 調べるパーティの種類
         * @return 生存している人数
         */
        public int GetActiveCount(CharacterConst.PartyType _type)
        {
            // Counts members whose model is not defeated; an empty party gives 0.
            List<Actor> party = _type == CharacterConst.PartyType.PLAYER ? this.partyManager.playerParty : this.partyManager.enemyParty;

            int count = 0;
            for (int i = 0; i < party.Count; i++)
            {
                Actor actor = party[i];

                CharacterBaseModel model = actor.model as CharacterBaseModel;

                if (model.IsDefeat() == false)
                {
                    count++;
                }
            }

            return count;
        }

        public void SetWavePositions(Transform _transform)
        {
            // The transform must have direct children named wave1, wave2 and wave3; Find returns
            // null for a missing child, and that line then throws.
            this.wavePositions[0] = _transform.Find("wave1").gameObject.transform.position;
            this.wavePositions[1] = _transform.Find("wave2").gameObject.transform.position;
            this.wavePositions[2] = _transform.Find("wave3").gameObject.transform.position;
        }

        public Vector3[] GetWavePositions()
        {
            return this.wavePositions;
        }

        public Vector3 GetWavePosition(int _index)
        {
            return this.wavePositions[_index];
        }

        public Vector3 GetNowWavePosition()
        {
            // waveCount is one-based, so wave one reads index 0.
            return this.wavePositions[this.waveCount - 1];
        }

        /// <summary>
        /// Returns each player member's formation type as an int, in party order; with
        /// _isEnableCheck, disabled members are left out.
        /// </summary>
        public List<int> GetPlayerCharacterTypes(bool _isEnableCheck = false)
        {
            List<int> characterTypes = new List<int>();
            for (int i = 0; i < this.partyManager.playerParty.Count; i++)
            {
                Actor actor = this.partyManager.playerParty[i];
                CharacterBaseController controller = actor.controller as CharacterBaseController;
                if (_isEnableCheck && !controller.IsEnable())
                {
                    continue;
                }

                characterTypes.Add((int)controller.model.info.type);
            }

            return characterTypes;
        }

        public Actor GetBossActor()
        {
            // Returns the first enemy in enemyParty whose model reports IsBoss, or null if there
            // is none.
            for (int i = 0; i < this.partyManager.enemyParty.Count; i++)
            {
                Actor actor = this.partyManager.enemyParty[i];
                CharacterBaseModel model = actor.model as CharacterBaseModel;
                if (model != null && model.IsBoss())
                {
                    return actor;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes the cover ailment from living actors that were covering the defeated actor: an
        /// actor whose CoverActorId is "7" loses cover when actor "7" falls. Cover with no actions
        /// left, or aimed at someone else, stays.
        /// </summary>
        public void ResetCoverAilment(List<Actor> _actorList, String _defeatActorId)
        {
            if (_actorList == null)
            {
                return;
            }

            for (int i = 0; i < _actorList.Count; i++)
            {
                Actor actor = _actorList[i];

                if (actor == null)
                {
                    continue;
                }

                CharacterBaseModel model = actor.model as CharacterBaseModel;
                if (model == null || model.IsDefeat())
                {
                    continue;
                }

                Ailment ailment = model.GetAilment(SkillConst.StatusAilment.COVER);
                if (ailment != null)
                {
                    if (ailment.actionCount <= 0)
                    {
                        continue;
                    }

                    if (_defeatActorId != model.CoverActorId)
                    {
                        continue;
                    }

                    model.RemoveAilment(SkillConst.StatusAilment.COVER);
                }
            }
        }

        public Actor.PauseLevel GetCurrentPause()
        {
            return this.currentPauseLevel;
        }

        public bool IsCurrentPause(Actor.PauseLevel _pauseLevel)
        {
            // Pause levels are bit flags, and this is true when any bit of the argument is
            // currently set.
            bool check = !((Actor.PauseLevel.NONE == (_pauseLevel & this.currentPauseLevel)));

            return (check);
        }

        public void Pause(Actor.PauseLevel _pauseLevel, Actor _ignore = null)
        {
            // Pausing only adds bits, so pauses of different levels build up until each one is
            // resumed.
            this.currentPauseLevel |= _pauseLevel;

            if (_ignore != null)
            {
                _ignore.SetIgnorePause(_pauseLevel);
            }

            //ポーズ演出
            Color bgColor = Color.black;
            // The background is dimmed grey while the SKILL bit is set, and black for any other
            // pause.
            if ((this.currentPauseLevel & Actor.PauseLevel.SKILL) == Actor.PauseLevel.SKILL)
            {
                bgColor = new Color(0.3f, 0.3f, 0.3f, 0.4f);
            }
            ShaderSetting.SetBGMulColor(bgColor);

            foreach (KeyValuePair<string, Actor> pair in this.actorList)
            {
                Actor actor = pair.Value;
                // Actors marked to ignore this level, such as _ignore, are recoloured and resumed
                // instead of paused.
                if (actor.IsIgnorePause(_pauseLevel))
                {
                    actor.SetResumeColor(_pauseLevel);
                    actor.OnResume();
                    continue;
                }

                actor.SetPauseColor(_pauseLevel);
                actor.SetPause(_pauseLevel);
                actor.OnPause();
            }
        }

        public void Resume(Actor.PauseLevel _pauseLevel)
        {
            // Only the given bits are cleared, yet every actor is resumed and the background reset
            // to white even if other levels remain set.
            this.currentPauseLevel &= ~_pauseLevel;

            foreach (KeyValuePair<string, Actor> pair in this.actorList)
            {
                Actor actor = pair.Value;

                actor.RemovePause(_pauseLevel);
                actor.SetResumeColor(_pauseLevel);
                actor.OnResume();
            }
            ShaderSetting.SetBGMulColor(Color.white);
        }

        public void SkillEffect(Actor _ignore = null)
        {
            // Works like Pause(SKILL) except that actors get neither OnPause nor OnResume. Since
            // SKILL is set just before the check, the background always gets the grey tint.
            this.currentPauseLevel |= Actor.PauseLevel.SKILL;

            if (_ignore != null)
            {
                _ignore.SetIgnorePause(Actor.PauseLevel.SKILL);
            }

            //ポーズ演出
            Color bgColor = Color.black;
            if ((this.currentPauseLevel & Actor.PauseLevel.SKILL) == Actor.PauseLevel.SKILL)
            {
                bgColor = new Color(0.3f, 0.3f, 0.3f, 0.4f);
            }
            ShaderSetting.SetBGMulColor(bgColor);

            foreach (KeyValuePair<string, Actor> pair in this.actorList)
            {
                Actor actor = pair.Value;
                if (actor.IsIgnorePause(Actor.PauseLevel.SKILL))
                {
                    actor.SetResumeColor(Actor.PauseLevel.SKILL);
                    continue;
                }

                actor.SetPauseColor(Actor.PauseLevel.SKILL);
                actor.SetPause(Actor.PauseLevel.SKILL);
            }
        }

        public void ResumeSkillEffect()
        {
            this.currentPauseLevel &= ~Actor.PauseLevel.SKILL;

            foreach (KeyValuePair<string, Actor> pair in this.actorList)
            {
                Actor actor = pair.Value;

                // Actors for which RemovePause returns anything other than NONE are skipped, so
                // only those left with NONE are recoloured and resumed.
                if (actor.RemovePause(Actor.PauseLevel.SKILL) != Actor.PauseLevel.NONE)
                {
                    continue;
                }

                actor.SetResumeColor(Actor.PauseLevel.SKILL);
                actor.OnResume();
            }
            ShaderSetting.SetBGMulColor(Color.white);
        }

        /*
         * 星判定を取得する
         */
        public int GetResultStar()
        {
            // Starts at 3 and loses one star per disabled member, never going below 1: one member
            // down gives 2, two or more give 1. Null entries and members without a
            // CharacterBaseController are ignored.
            List<Actor> list = this.partyManager.playerParty;

            int star = 3;

            for (int i = 0; i < list.Count; i++)
            {
                Actor actor = list[i];
                if (actor == null)
                {
                    continue;
                }
                CharacterBaseController controller = actor.controller as CharacterBaseController;
                if (controller == null)
                {
                    continue;
                }

                if (controller.IsEnable() == false)
                {
                    star--;
                    if (star <= 1)
                    {
                        break;
                    }
                }
            }

            return star;
        }

        public void AddAttackValues(CharacterConst.PartyType _partyType, int _characterId, String _actorId, int _attackValue = 0)
        {
            // Subclasses can switch off collection for a side by overriding IsAddAttackValues.
            if (!IsAddAttackValues(_partyType))
            {
                return;
            }

            // A side's totalizer is created the first time a value is recorded for it.
            if (!attackValuesTotals.ContainsKey(_partyType))
            {
                attackValuesTotals.Add(_partyType, new AttackValuesTotalize());
            }
            AttackValuesTotalize totalize = attackValuesTotals[_partyType];

            ///キャラクター毎
            totalize.Add(_characterId, _actorId, _attackValue);
        }

        public bool isAttackValuesContain(CharacterConst.PartyType _partyType, int _characterId, String _actorId)
        {
            if (!attackValuesTotals.ContainsKey(_partyType))
            {
                return false;
            }

            // IndexOf returns -1 when this character and actor pair has not been recorded.
            if (attackValuesTotals[_partyType].IndexOf(_characterId,_actorId) == -1)
            {
                return false;
            }

            return true;
        }

        public Dictionary<CharacterConst.PartyType, AttackValuesTotalize> GetAttackValues()
        {
            // Returns the live dictionary, not a copy.
            return attackValuesTotals;
        }

        /**
         * @brief 敵側の攻撃値集計をリセットする
         */
        public void ResetEnemyWaveCount()
        {
            // Expects the enemy totalizer to exist, which happens once AddAttackValues records an
            // enemy value; otherwise the indexer throws KeyNotFoundException.
            attackValuesTotals[CharacterConst.PartyType.ENEMY].Clear();
        }

        protected virtual bool IsAddAttackValues(CharacterConst.PartyType _partyType)
        {
            return true;
        }

        #endregion Util

        public void SetNextBattle(int rest_next_battle_second)
        {
            isNextBattleExist = true;
            restNextBattleSecond = rest_next_battle_second;
        }

        public bool IsNextBattleExist()
        {
            return isNextBattleExist;
        }

        public int GetRestNextBattleSecond()
        {
            return restNextBattleSecond;
        }

        public BattleConst.Judge GetGrandArenaTotalJudge()
        {
            return grandArenaTotalJudge;
        }

        public BattleConst.Judge GetGrandArenaJudge(int battle_index)
        {
            if(grandArenaJudges == null || grandArenaJudges.Count <= battle_index)
            {
                return BattleConst.Judge.NONE;
            }
            return grandArenaJudges[battle_index];
        }

        public List<Character> GetGrandArenaPartyUnits(int battle_index)
        {
            if(grandArenaPartyUnits == null || grandArenaPartyUnits.Count <= battle_index)
            {
                return null;
            }
            return grandArenaPartyUnits[battle_index];
        }

        public void SetBattleResult(BattleConst.Judge _total_judge,List<BattleConst.Judge> _judges,List<List<Character>> _player_characters)
        {
            grandArenaTotalJudge = _total_judge;
            grandArenaJudges = _judges;
            grandArenaPartyUnits = _player_characters;
        }

        public void AddGrandArenaAttackValues()
        {
            // Round battle_count maps to index battle_count - 1. When the list is shorter than
            // that, Add appends at its end, so an entry lands at its index only if rounds are
            // recorded in order: rounds 1 then 2 give indices 0 and 1.
            int index = this.BattleCount - 1;
            if (grandArenaAttackValuesTotals == null)
            {
                grandArenaAttackValuesTotals = new List<Dictionary<CharacterConst.PartyType, AttackValuesTotalize>>();
            }
            if (grandArenaAttackValuesTotals.Count <= index)
            {
                // Stores a reference to this model's dictionary, so later changes to it show in
                // the list. The list is static, which means every BattleModel shares it and it
                // outlives this model.
                grandArenaAttackValuesTotals.Add(GetAttackValues());
            }
            else
            {
                grandArenaAttackValuesTotals[index] = GetAttackValues();
            }
        }

        public Dictionary<CharacterConst.PartyType, AttackValuesTotalize> GetGrandArenaAttackValues(int battle_index)
        {
            if(grandArenaAttackValuesTotals == null || grandArenaAttackValuesTotals.Count <= battle_index)
            {
                return null;
            }
            return grandArenaAttackValuesTotals[battle_index];
        }

        public void SetGuildBattleResults(List<object> _results)
        {
            guildBattleResults = _results;
        }
        
        public List<object> GetGuildBattleResults()
        {
            return guildBattleResults;
        }

        /*
         * シナリオクエストか判定する
         */
        public bool IsScenarioQuest()
        {
            // FIELD_NEXTSTAGE and SCENARIO_EX count as scenario quests; scenarioResult exists only
            // for these.
            return this.BattleId == (int)BattleConst.BattleID.FIELD_NEXTSTAGE || this.BattleId == (int)BattleConst.BattleID.SCENARIO_EX;
        }

        public void ScenarioAddBurst(int _value)
        {
            // The check keeps other battle types away from scenarioResult, which is null for them;
            // each value is recorded once.
            if (IsScenarioQuest() && !scenarioResult.limitBursts.Contains(_value))
            {
                scenarioResult.limitBursts.Add(_value);
            }
        }

        public void ScenarioAddActionSkill(int _value)
        {
            if (IsScenarioQuest() && !scenarioResult.actionSkills.Contains(_value))
            {
                scenarioResult.actionSkills.Add(_value);
            }
        }

        public void SetResultEventScore(Dictionary<String, object> _dic)
        {
            ResultEventScore result = new ResultEventScore();
            // Keys missing from _dic leave their field at 0, and the stored result is replaced as
            // a whole.
            if (_dic.ContainsKey("event_summary_id"))
            {
                result.eventSummaryId = _dic["event_summary_id"].ToInt();
            }

            if (_dic.ContainsKey("score"))
            {
                result.score = _dic["score"].ToInt();
            }

            if (_dic.ContainsKey("total_score"))
            {
                result.total = _dic["total_score"].ToInt();
            }

            resultEventScore = result;
        }

        public void SetResultCutin(Dictionary<String, object> _dic)
        {
            // Follows the same rule as SetResultEventScore: missing keys stay 0 and the whole
            // object is replaced.
            ResultCutin result = new ResultCutin();
            if (_dic.ContainsKey("event_id"))
            {
                result.event_id = _dic["event_id"].ToInt();
            }

            if (_dic.ContainsKey("resource_id"))
            {
                result.resource_id = _dic["resource_id"].ToInt();
            }

            resultCutin = result;
        }



        [GlobalNotification]
        public void GlobalNotifyScenarioAddStatusAilment(int _value)
        {
            // Records each ailment only once, the same way ScenarioAddBurst does.
            if (IsScenarioQuest() && !scenarioResult.statusAilments.Contains(_value))
            {
                scenarioResult.statusAilments.Add(_value);
            }
        }

        public void ScenarioAddFinishType(int _value)
        {
            if (IsScenarioQuest())
            {
                // Overwrites any earlier finish type.
                scenarioResult.finishType = _value;
            }
        }

        public void AddScenarioQuestParam(ref Dictionary<String, Object> param)
        {
            // 敗北キャラクター数
            int defeatCount = 0;
            // Counts party members whose controller is disabled, skipping null entries. The method
            // needs scenarioResult, so it only works in scenario quests.
            List<Actor> list = this.partyManager.playerParty;
            for (int i = 0; i < list.Count; i++)
            {
                Actor actor = list[i];
                if (actor == null)
                {
                    continue;
                }
                if (actor.controller.IsEnable() != false)
                {
                    continue;
                }
                defeatCount++;
            }

            // This adds the final wave's elapsed time, measured against the current wave's
            // limit. The earlier waves were added in WaveInit.
            scenarioResult.playTime += (int)this.battleParam["wave" + this.waveCount + "Time"] - this.waveTimer;

            // Dictionary.Add throws if param already holds any of these keys; the lists are passed
            // by reference, not copied.
            param.Add("defeat_count", defeatCount);
            param.Add("finish_type", scenarioResult.finishType);
            param.Add("status_ailments", scenarioResult.statusAilments);
            param.Add("play_time", scenarioResult.playTime);
            param.Add("action_skills", scenarioResult.actionSkills);
            param.Add("limit_bursts", scenarioResult.limitBursts);
        }


        /*
         * @brief ダメージを登録する
         * @param String _atkActorId 攻撃者アクターID
         * @param String _defActorId 防御者アクターID
         * @param int _value ダメージ量
         */
        public void AddBattleValuesDamage(String _atkActorId, String _defActorId, int _value, bool _isBurst)
        {
            // This and the following Add methods forward their arguments unchanged to
            // battleValuesTotals, which does the bookkeeping.
            this.battleValuesTotals.AddDamage(_atkActorId, _defActorId, _value, _isBurst);
        }

        /*
         * @brief アクションスキルをカウントする
         */
        public void AddBattleValuesActionSkill(String _actorId, int _value)
        {
            this.battleValuesTotals.AddActionSkill(_actorId, _value);
        }

        /*
         * @brief オートスキルをカウントする
         */
        public void AddBattleValuesAutoSkill(String _actorId, int _value)
        {
            this.battleValuesTotals.AddAutoSkill(_actorId, _value);
        }


        public void AddBattleValuesAttack(String _actorId, int _value)
        {
            this.battleValuesTotals.AddAttack(_actorId, _value);
        }

        public void AddBattleValuesBurst(String _actorId, int _value)
        {
            this.battleValuesTotals.AddBurst(_actorId, _value);
        }

        /*
         * @brief 撃破数を登録する
         * @param String _atkActorId 攻撃者アクターID
         * @param String _defActorId 防御者アクターID
         */
        public void AddBattleValuesDefeat(String _atkActorId, String _defActorId)
        {
            // Nothing is recorded unless both IDs are registered.
            Actor atkActor = this.FindActor(_atkActorId);
            Actor defActor = this.FindActor(_defActorId);

            if (atkActor == null || defActor == null)
            {
                return;
            }

            CharacterBaseModel atkModel = atkActor.model as CharacterBaseModel;
            CharacterBaseModel defModel = defActor.model as CharacterBaseModel;


            // 生存、戦闘不能を含めた味方のログ情報
            List<Dictionary<String, object>> characters = new List<Dictionary<String, object>>() ;
            // Every player and enemy party member with a CharacterBaseModel is logged, defeated or
            // not, as a snapshot taken at the moment of the defeat.
            for (int i = 0; i < this.partyManager.playerParty.Count; i++)
            {
                Actor actor = this.partyManager.playerParty[i];
                if (actor == null)
                {
                    continue;
                }
                CharacterBaseModel model = actor.model as CharacterBaseModel;
                if (model == null)
                {
                    continue;
                }
                CharacterLog characterLog = new CharacterLog(model);
                characters.Add(characterLog.data);
            }

            // 生存、戦闘不能を含めた敵のログ情報
            List<Dictionary<String, object>> enemies = new List<Dictionary<String, object>>();
            for (int i = 0; i < this.partyManager.enemyParty.Count; i++)
            {
                Actor actor = this.partyManager.enemyParty[i];
                if (actor == null)
                {
                    continue;
                }
                CharacterBaseModel model = actor.model as CharacterBaseModel;
                if (model == null)
                {
                    continue;
                }
                CharacterLog characterLog = new CharacterLog(model);
                enemies.Add(characterLog.data);
            }

            // The record bundles the attacker and defender character IDs, the attacker's owner,
            // both snapshots, and the living counts from GetActiveCount.
            Dictionary<String, object> defeatQuestCharacter = new Dictionary<String, object>()
            {
                {"atk_character_id" , atkModel.info.characterId},
                {"def_character_id" , defModel.info.characterId},
                {"atk_player_id", atkModel.info.ownerPlayerId},
                {"characters" , characters},
                {"enemies" , enemies},
                {"active_characters" , this.GetActiveCount(CharacterConst.PartyType.PLAYER)},
                {"active_enemies" , this.GetActiveCount(CharacterConst.PartyType.ENEMY)}
            };

            this.battleValuesTotals.AddDefeatEnemy(defeatQuestCharacter);
        }

        /*
         * @brief 敵味方キャラクター情報で集計を初期化する
         */
        public void InitBattleValues()
        {
            // 初期化
            this.battleValuesTotals.Clear();

            // スキルとかは含まない敵味方のリスト
            List<Actor> list = this.partyManager.AllCharacterList();

            // PartyUnitData初期化
            for (int j = 0; j < list.Count; j++)
            {
                // Each character is registered with its characterId and actor ID; the tallies are
                // rebuilt from scratch on every call.
                CharacterBaseModel model = list[j].model as CharacterBaseModel;
                this.battleValuesTotals.AddCharacter(model.info.characterId, list[j].ActorId);
            }
        }
    }
}
