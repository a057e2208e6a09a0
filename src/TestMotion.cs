/*
 * Runs a debug scene that previews one character's motions, voices and skills against an enemy
 * target on a selectable stage. Start restores the saved camera pose and character ids, makes one
 * button per stateList entry, wires the character and skill list callbacks, and starts Init. Init
 * waits for readiness, preloads skills, sprites and the enemy model, loads the player character,
 * sets the enemy target and loads the stage. Every player change goes through CharacterChange,
 * ReloadCharacter and CharacterLoad, which replace the actor inside battleModel. OnDestroy writes
 * the comma-separated record that Start and ReloadCharacter read back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class TestMotion : SceneMainBase
    {
        #region constant

        /// <summary>
        /// Bounds for star and starEnemy. OnClickRight and OnClickLeft wrap past STAR_MAX back to
        /// STAR_MIN, so each value cycles 1, 2, 1.
        /// </summary>
        public const int STAR_MIN = 1;

        public const int STAR_MAX = 2;

        /// <summary>
        /// 指定Actor ID
        /// </summary>
        public const string ACTOR_ID = "1";

        /// <summary>
        /// 対象Actor ID
        /// </summary>
        public const string TARGET_ACTOR_ID = "2";

        #endregion

        #region field

        /// <summary>
        /// SkillStart reads this caption. "Action" selects the action skill type. "Auto01" and
        /// "Auto02" select their animation states.
        /// </summary>
        [SerializeField]
        public Dropdown skillMotions;

        /// <summary>
        /// The caption is expected as "id@...". OnStageChange converts the part before the first
        /// '@' into the stage id.
        /// </summary>
        [SerializeField]
        public Dropdown stages;

        /// <summary>
        /// OnMeshChange passes the selected index to both the mesh and the animation step change.
        /// </summary>
        [SerializeField]
        public Dropdown meshes;

        [SerializeField]
        public BattleWorldView battleWorldView;

        [SerializeField]
        public DebugSkillList debugSkillList;

        /// <summary>
        /// Holds "id@name" as written by SetSkillName. SkillStart splits it on '@' and uses the
        /// first part as the skill id.
        /// </summary>
        [SerializeField]
        public InputField skillIdInput;

        /// <summary>
        /// Zero means no skin. A nonzero value makes CharacterLoad build a fresh Character that
        /// carries the skin parameters.
        /// </summary>
        [HideInInspector]
        public int skinEquipmentId = 0;

        [HideInInspector]
        public int enemySkinEquipmentId = 0;

        /// <summary>
        /// Template button, cloned once per stateList entry under the buttons parent.
        /// </summary>
        public GameObject button;
        public GameObject buttons;

        [SerializeField]
        public DebugCharacterList debugCharacterList;

        /// <summary>
        /// The player-side preview character. It is null until CharacterLoad finishes and is
        /// cleared while ReloadCharacter replaces it. Most button handlers dereference it, so they
        /// expect a loaded character.
        /// </summary>
        private Actor actor;

        private Actor skillActor;

        /// <summary>
        /// Taken from the actor's view in CharacterLoad. Used for playback speed and to test
        /// whether the run_loop state is playing.
        /// </summary>
        private Animator animator;

        /// <summary>
        /// Holds the player actor and the enemy target set through InitTarget. Update resolves
        /// command targets through it.
        /// </summary>
        private PreviewBattleModel battleModel;

        private TestMotionCameraController cameraController;

        /// <summary>
        /// Default player id. Start overwrites it from the saved record when that record has an
        /// eighth field.
        /// </summary>
        [HideInInspector]
        public int characterId = 101001;

        [HideInInspector]
        public int enemyCharacterId = 103001;

        public Slider sliderSpeed;

        public Text textSpeed;

        public Text textStar;

        public Text textStarEnemy;

        /// <summary>
        /// OnScaleSet multiplies this text by 100 into scale. CharacterChange resets it to "1".
        /// </summary>
        [SerializeField]
        private InputField scaleInput;

        [SerializeField]
        private InputField screenShotScale;

        /// <summary>
        /// Also sets the level in CharacterLoad: star 1 keeps level 1, star 2 becomes level 5.
        /// </summary>
        [HideInInspector]
        public int star = STAR_MIN;

        [HideInInspector]
        public int starEnemy = STAR_MIN;

        /// <summary>
        /// Zero sends a list selection to the player character. Any other value sends it to the
        /// enemy.
        /// </summary>
        private int selectCharacterIndex = 0;

        /// <summary>
        /// Scale as a percentage, where 100 is normal size. Above 100, CharacterLoad sets boss_flag
        /// and both skill loaders add an offset to the action skill id.
        /// </summary>
        private float scale = 100.0f;

        /// <summary>
        /// CharacterLoad sets this to "run_start" when the animator has a clip whose name contains
        /// run_start, and to "run_loop" otherwise.
        /// </summary>
        private string runName = "run_loop";

        /// <summary>
        /// Each direction is a separate bit so held buttons combine. For example, UP plus RIGHT is
        /// 0x05, and MoveUpdate turns that into a diagonal step.
        /// </summary>
        [Flags]
        private enum MoveFlag
        {
            NONE = 0x00,
            UP = 0x01,
            DOWN = 0x02,
            RIGHT = 0x04,
            LEFT = 0x08,
        }

        // テスト用キャラの座標を保存しておき、起動時に復帰する
        private Vector3 playerPos = Vector3.zero;

        //テスト用キャラを移動させるためのフラグ
        private MoveFlag moveFlags = MoveFlag.NONE;

        /// <summary>
        /// True while SkillStart is running. OnSkill refuses to start a second run while it is set.
        /// </summary>
        private bool isSkill = false;

        #endregion

        /// <summary>
        /// One button is made per entry, labelled with the value. SKILL_SIMPLE exists only as a
        /// button: it plays the SKILL animation without creating the skill.
        /// </summary>
        private Dictionary<CharacterConst.CharacterState, string> stateList = new Dictionary<CharacterConst.CharacterState, string>()
        {
            {CharacterConst.CharacterState.IDLE, "待機"},
            {CharacterConst.CharacterState.HOME_WAIT, "ホーム待機"},
            {CharacterConst.CharacterState.MOVE, "移動"},
            {CharacterConst.CharacterState.ATTACK, "攻撃"},
            {CharacterConst.CharacterState.DAMAGE, "ダメージ"},
            {CharacterConst.CharacterState.DAMAGE_HEAVY, "ダメージ(大)"},
            {CharacterConst.CharacterState.DEFEAT, "死亡"},
            {CharacterConst.CharacterState.WIN, "勝利"},
            {CharacterConst.CharacterState.SKILL, "アクションスキル"},
            {CharacterConst.CharacterState.AUTO_01, "オートスキル01"},
            {CharacterConst.CharacterState.AUTO_02, "オートスキル02"},
            {CharacterConst.CharacterState.BURST, "バースト"},
            {CharacterConst.CharacterState.SKILL_SIMPLE, "スキル(スクショ)"},
        };

        #region public function

        /// <summary>
        /// Returns "none", so this scene names no tutorial.
        /// </summary>
        public override string GetTutorialName()
        {
            return "none";
        }

        protected override void Start()
        {
            // Init itself waits for readyForStart, so starting it right after base.Start is
            // enough. The rest of Start runs in the same frame.
            base.Start();

            StartCoroutine(Init());

            ChatRoot.Instance.ChatWindow.SetVisible(false);

            // The camera target is created at the origin, and both vertical look offsets are then
            // zeroed.
            this.cameraController = new TestMotionCameraController();
            this.cameraController.Init();
            this.cameraController.CreateCameraTarget(transform, Vector3.zero);

            this.cameraController.view.lookTargetYtop = 0;
            this.cameraController.view.lookTargetYbottom = 0;

            // カメラ最終位置の呼び出し
            string str = EncryptedPlayerPrefs.GetString("debug_test_motion", string.Empty);
            // Record layout: fields 0 to 2 are the look target position, 3 and 4 the angle, 5 and
            // 6 the player x and z, 7 the player id, 8 the enemy id. A record split into 9 parts,
            // such as one ending ",101001,103001", restores both ids.
            if (!string.IsNullOrEmpty(str))
            {
                string[] strs = str.Split(',');
                this.cameraController.view.lookTarget.transform.position = new Vector3(float.Parse(strs[0]), float.Parse(strs[1]), float.Parse(strs[2]));
                this.cameraController.view.Angle = new Vector2(float.Parse(strs[3]), float.Parse(strs[4]));

                if (strs.Length > 7)
                {
                    this.characterId = int.Parse(strs[7]);
                }

                if (strs.Length > 8)
                {
                    this.enemyCharacterId = int.Parse(strs[8]);
                }
            }

            #region UI

            foreach (var state in stateList)
            {
                var name = state.Value;
                var animId = state.Key;

                // The clone is activated explicitly and parented with worldPositionStays false, so
                // it takes the layout of the buttons container.
                var go = GameObject.Instantiate(this.button) as GameObject;
                go.SetActive(true);
                go.transform.SetParent(this.buttons.transform, false);
                go.transform.Find("Text").GetComponent<Text>().text = @name;
                // Each listener captures its own label and state from the current iteration.
                go.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Minus one means no voice. Any other value is cast to
                    // CharacterConst.VoiceType and played for the current character.
                    int vNum = -1;

                    // The view may have been hidden, so it is reactivated before any animation is
                    // set.
                    var view = actor.view as CharacterBaseView;
                    if (!view.gameObject.activeSelf)
                    {
                        view.SetActive(true);
                    }

                    var model = actor.model as CharacterBaseModel;

                    if (animId == CharacterConst.CharacterState.MOVE)
                    {
                        // defeatの後の場合を考え、onDefeatのフラグを棄却する
                        animator.ResetTrigger("onDefeat");
                        model.SetAnimation(CharacterConst.CharacterState.MOVE);
                    }
                    else if (animId == CharacterConst.CharacterState.IDLE)
                    {
                        // IDLE and HOME_WAIT both play the IDLE animation. Only the SetHomeWait
                        // flag and the voice differ between them.
                        model.SetAnimation(CharacterConst.CharacterState.IDLE);
                        view.SetHomeWait(false);
                        vNum = 7;
                    }
                    else if (animId == CharacterConst.CharacterState.HOME_WAIT)
                    {
                        model.SetAnimation(CharacterConst.CharacterState.IDLE);
                        view.SetHomeWait(true);
                        vNum = 9;
                    }
                    else if (animId == CharacterConst.CharacterState.SKILL_SIMPLE)
                    {
                        // Plays the skill animation only. No BattleSkillAI is created, so no skill
                        // logic or effects run.
                        model.SetAnimation(CharacterConst.CharacterState.SKILL);
                    }
                    else
                    {
                        // SKILL is excluded here because OnActionSkill sets the SKILL animation
                        // itself once the skill data is ready.
                        if (animId != CharacterConst.CharacterState.SKILL)
                        {
                            model.SetAnimation(animId);
                        }

                        if (animId == CharacterConst.CharacterState.SKILL)
                        {
                            // アクションスキル
                            this.StartCoroutine("OnActionSkill");
                            vNum = 1;
                        }
                        else if (animId == CharacterConst.CharacterState.ATTACK)
                        {
                            // Stores attack data on the model: attacker ACTOR_ID, one target
                            // TARGET_ACTOR_ID, not critical. GlobalNotifyArrowCreate later posts
                            // this atkInfo when a projectile arrives.
                            AttackInformation atkInfo = new AttackInformation();
                            atkInfo.targets = new List<string>() { TARGET_ACTOR_ID };
                            atkInfo.IsCritical = false;
                            atkInfo.SetActorId(ACTOR_ID);
                            model.atkInfo = atkInfo;
                            vNum = 0;
                        }
                        else if (animId == CharacterConst.CharacterState.WIN)
                        {
                            vNum = 3;
                        }
                        else if (animId == CharacterConst.CharacterState.BURST)
                        {
                            vNum = 2;
                        }
                        else if (animId == CharacterConst.CharacterState.AUTO_01)
                        {
                            vNum = 0;
                        }
                        else if (animId == CharacterConst.CharacterState.AUTO_02)
                        {
                            vNum = 0;
                        }
                    }

                    // ボイス再生
                    if (vNum != -1)
                    {
                        // The voice is looked up by the model's character id, so it follows the
                        // character that is currently loaded.
                        SoundPlayer.Instance.PlayCharacterVoice(model.info.characterId, (CharacterConst.VoiceType)vNum, true, null);
                    }
                });
            }

            #endregion UI

            // The preview battle model shared by Init, Update, the reload path and the skill
            // paths.
            battleModel = new PreviewBattleModel();

            NotificationCenter center = Singleton<NotificationCenter>.Instance;
            // Registers for the arrow creation notification handled by GlobalNotifyArrowCreate.
            // OnDestroy removes every observation made by this object.
            center.AddObserver(this, "GlobalNotifyArrowCreate");

            // キャラクター決定時の動作
            if (debugCharacterList != null)
            {
                // hasChara true means an owned character was picked: it replaces the player or the
                // enemy according to selectCharacterIndex, and the list closes. false means a
                // server add is requested. The list then stays open until
                // ReceivedSuperUserPlayerModify closes it after a successful reply.
                debugCharacterList.clickCallback = (hasChara, id, skinEquipmentId) =>
                {
                    // キャラ選択
                    if (hasChara)
                    {
                        // 味方キャラ
                        if (selectCharacterIndex == 0)
                        {
                            this.CharacterChange(id, skinEquipmentId);
                        }
                        // 敵キャラ
                        else
                        {
                            StartCoroutine(this.ChangeEnemyCharacter(id, skinEquipmentId));
                        }

                        debugCharacterList.OnClose();
                    }
                    // 追加
                    else
                    {
                        this.AddCharacter(id);
                    }
                };
            }

            // スキル
            if (debugSkillList != null)
            {
                // Writes the picked id and its name into skillIdInput, then closes the list.
                debugSkillList.clickCallback = (id) =>
                {
                    SetSkillName(id);
                    debugSkillList.OnClose();
                };
            }
        }

        /// <summary>
        /// A lookup that returns its own key is treated as missing, and the name is looked up again
        /// in "skills_auto". For example, id 5 tries key "skill_name_5" in "skills" first. The
        /// field ends up as "5@" followed by the found name, or the key if neither table has it.
        /// </summary>
        private void SetSkillName(int id)
        {
            string name = I18n.Instance.t("skill_name_" + id.ToString(), "skills");
            if (name == "skill_name_" + id.ToString())
            {
                // オートスキルから取得
                name = I18n.Instance.t("skill_name_" + id.ToString(), "skills_auto");
            }
            skillIdInput.text = id + "@" + name;
        }

        /// <summary>
        /// Requests the enemy prefab bundle, then polls Fetch every frame while it returns null.
        /// Only after that does it store the id and skin and re-initialise the target with the
        /// current starEnemy.
        /// </summary>
        private IEnumerator ChangeEnemyCharacter(int _id, int _skinEquipmentId)
        {
            LoadingManager.Instance.ShowLoading(1.0f);

            // 先読み
            string path = Character.GetModelPrefabPath(_id, this.starEnemy, _skinEquipmentId);
            Singleton<ResourceManager>.Instance.GetAssetBundle(path, AssetType.COMMON, false, null, false);
            while (Singleton<ResourceManager>.Instance.Fetch<GameObject>(path) == null)
            {
                yield return null;
            }

            this.enemyCharacterId = _id;
            this.enemySkinEquipmentId = _skinEquipmentId;
            battleModel.InitTarget(_id, this.starEnemy, _skinEquipmentId);

            LoadingManager.Instance.HideLoading();
        }

        //アクションスキルを発動する
        private IEnumerator OnActionSkill()
        {
            // Builds the action skill at level 1 with the same id offset that CharacterLoad uses
            // above 100 percent scale.
            LoadingManager.Instance.ShowLoading(1.0f);

            var model = actor.model as CharacterBaseModel;
            Skill skill = new Skill();
            int skillId = model.info.actionSkillId;
            if (scale > 100f)
            {
                skillId += 200000;
            }
            skill.SkillUpdate(skillId, 1, SkillConst.Type.TYPE_ACTION);
            while (!skill.isReady)
            {
                yield return null;
            }

            LoadingManager.Instance.HideLoading();

            // If loading produced no parameters, the coroutine ends with loading hidden and no
            // animation change.
            if (skill.param == null)
            {
                yield break;
            }

            // The skill object is created before the SKILL animation is set.
            this.SkillCreate(model.actorId, skill);
            model.SetAnimation(CharacterConst.CharacterState.SKILL);
        }

        #endregion

        #region private function

        /// <summary>
        /// Sets up the scene across several frames and ends by loading the selected stage.
        /// </summary>
        private IEnumerator Init()
        {
            // 作るまで処理を遅延
            while (!readyForStart) yield return null;

            // 処理を抜けてしまうのでチェック
            if (!GameManager.Instance.charactersHolder.IsInitialized()) {
                yield return null;
            }

            // スキルの先読み
            List<Skill> skills = new List<Skill>();
            {
                // If the holder has no character for this id, the list stays empty and the wait
                // loop below ends on its first pass, since 0 equals 0.
                Character chara = GameManager.Instance.charactersHolder.Get(this.characterId);
                if (chara != null)
                {
                    skills.Add(chara.GetActionSkill());
                    skills.AddRange(chara.GetsAutoSkill());
                    skills.RemoveAll(skill => skill == null);
                }
            }
            // Counts ready skills once per frame. For example, 3 skills with 2 ready yields one
            // more frame.
            bool isWait = true;
            while (isWait)
            {
                int count = 0;
                foreach (Skill skill in skills)
                {
                    if (skill.isReady)
                    {
                        count++;
                    }
                }

                if (count < skills.Count)
                {
                    yield return null;
                }
                else
                {
                    isWait = false;
                }
            }
            {
                isWait = true;

                // Only the bufdebuf callback clears isWait. The damage_text request below is
                // issued but not waited on.
                Singleton<ResourceManager>.Instance.GetAssetBundle("Additional/Images/bufdebuf", AssetType.SPRITESHEET, false, _res =>
                {
                    isWait = false;
                }, false);

                Singleton<ResourceManager>.Instance.GetAssetBundle(I18n.GetI18nPath("Localized/{LCID}/UI/Battle/Prefab/damage_text"), AssetType.COMMON, false, _res =>
                {
                }, false);
                while (isWait)
                {
                    yield return null;
                }
            }

            // 先読み
            {
                // Preloads the enemy model with star 1, while the target below is initialised with
                // starEnemy. These match at startup because starEnemy begins at STAR_MIN.
                string path = Character.GetModelPrefabPath(enemyCharacterId, 1, enemySkinEquipmentId);
                Singleton<ResourceManager>.Instance.GetAssetBundle(path, AssetType.COMMON, false, null, false);
                while (Singleton<ResourceManager>.Instance.Fetch<GameObject>(path) == null)
                {
                    yield return null;
                }
            }

            // Resets scale to 100 and starts the asynchronous player load. The load finishes in
            // later frames, after Init has ended.
            CharacterChange(this.characterId, this.skinEquipmentId);

            battleModel.InitTarget(this.enemyCharacterId, this.starEnemy, this.enemySkinEquipmentId);

            LoadingManager.Instance.FadeIn(0.2f, false);

            Singleton<EffectManager>.Instance.LoadAssetBundle("Additional/Effects/Battle/Common/Prefab/EF_Battle_0012");

            textStar.text = star.ToString();

            // Loads whichever stage the dropdown shows at this point.
            OnStageChange();
        }

        override public void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Rebuilds the saved record before the scene goes away.
        /// </summary>
        public void OnDestroy()
        {
            NotificationCenter center = Singleton<NotificationCenter>.Instance;
            center.RemoveAllObserver(this);

            // Starts from zero and then the previously saved values, so parts that cannot be read
            // now keep their earlier state.
            Vector3 lookTargetPos = Vector3.zero;
            Vector2 lookTargetAngle = Vector2.zero;
            Vector3 playerPosition = Vector3.zero;


            string strLast = EncryptedPlayerPrefs.GetString("debug_test_motion", string.Empty);
            if (!string.IsNullOrEmpty(strLast))
            {
                string[] stringsLast = strLast.Split(',');
                lookTargetPos = new Vector3(float.Parse(stringsLast[0]), float.Parse(stringsLast[1]), float.Parse(stringsLast[2]));
                lookTargetAngle = new Vector2(float.Parse(stringsLast[3]), float.Parse(stringsLast[4]));

                if (stringsLast.Length >= 6)
                {
                    playerPosition.x = float.Parse(stringsLast[5]);
                    playerPosition.z = float.Parse(stringsLast[6]);
                }

            }

            // Live camera values replace the saved ones when a controller exists. Player x and z
            // are replaced only when an actor exists. The record is then written as nine
            // comma-separated values, and the player's y is not stored.
            if (cameraController != null)
            {
                lookTargetPos = cameraController.view.lookTarget.transform.position;
                lookTargetAngle = cameraController.view.Angle;
            }

            if (actor != null)
            {
                playerPosition = playerPos;
            }

            // カメラ最終位置の保存
            EncryptedPlayerPrefs.SetString("debug_test_motion", lookTargetPos.x + "," + lookTargetPos.y + "," + lookTargetPos.z + "," + lookTargetAngle.x + "," + lookTargetAngle.y
                + "," + playerPosition.x + "," + playerPosition.z + "," + characterId + "," + enemyCharacterId);
        }

        /// <summary>
        /// Skips all work, including the base update, until the scene reports readyForStart.
        /// </summary>
        protected override void Update()
        {
            // 作るまで処理を遅延
            if (!readyForStart) return;

            base.Update();

            // Movement runs first, so any look target shift it makes in follow mode is already in
            // place when the camera runs.
            this.MoveUpdate();
            this.cameraController.Run();

            List<BattleCommand> commands = new List<BattleCommand>();
            if (actor != null && actor.CurrentLogic != null)
            {
                // Each command is sent to the actor whose id it names. Commands for ids that
                // battleModel cannot find are skipped.
                commands = actor.CurrentLogic.RunBattleWaveMain();

                foreach (var command in commands)
                {
                    // エフェクト生成系は順序に依存しないのでそのまま実行
                    Actor target = battleModel.FindActor(command.actorId);
                    if (target != null)
                    {
                        target.controller.ExecuteCommand(command.method, command.param);
                    }
                }
                commands.Clear();
            }

            // Iterating from the end keeps the indices of unvisited entries valid if a pass
            // removes the current one.
            for (int i = battleModel.partyManager.skillActors.Count - 1; i >= 0; --i)
            {
                Actor eActor = battleModel.partyManager.skillActors[i];
                if (eActor.logic != null)
                {
                    eActor.logic.RunBattleWaveMain();
                }
            }

            if (actor != null)
            {
                var model = actor.model as CharacterBaseModel;
                var view = actor.view as CharacterBaseView;
                // For ODIN aviation characters, the move effect is shown only while the base layer
                // is in Run.run_loop, and hidden in every other state.
                if (model.info.aviation == CharacterConst.Aviation.ODIN && view.moveEffect != null)
                {
                    var info = animator.GetCurrentAnimatorStateInfo(0);
                    if (animator.runtimeAnimatorController != null
                        && Animator.StringToHash("Base Layer.Run.run_loop") == info.fullPathHash)
                    {
                        view.moveEffect.SetActive(true);
                    }
                    else
                    {
                        view.moveEffect.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// キャラクター再読み込み
        /// </summary>
        private void ReloadCharacter()
        {
            // Replaces the player actor with a fresh load of characterId, star and
            // skinEquipmentId.
            string path;

            Vector3 pos = Vector3.zero;
            // When an actor exists, its cached attack effect is released and the new character
            // reuses its position.
            if (!!actor)
            {
                var view = actor.view as CharacterBaseView;
                path = view.GetAttackEffectPath();
                var effectPrefab = Singleton<EffectManager>.Instance.Get(path);
                if (effectPrefab != null)
                {
                    Singleton<EffectManager>.Instance.Release(effectPrefab);
                }

                pos = view.transform.position;
                view.gameObject.SetActive(true);
                GameObject.Destroy(view.gameObject);
                // The old actor is removed from battleModel and the player party is emptied before
                // the new one is added in CharacterLoad.
                battleModel.RemoveActor(this.actor);
                battleModel.RemoveActorUpdate();
                actor = null;
                battleModel.partyManager.playerParty.Clear();
            }
            else
            {
                // テスト用キャラの座標を保存しておき、起動時に復帰する
                string str = EncryptedPlayerPrefs.GetString("debug_test_motion", string.Empty);
                // On the first load there is no actor, so the position comes from saved fields 5
                // and 6, the player x and z.
                if (!string.IsNullOrEmpty(str))
                {
                    string[] strs = str.Split(',');
                    if (strs.Length >= 6)
                    {
                        pos.x = float.Parse(strs[5]);
                        pos.z = float.Parse(strs[6]);
                    }
                }
            }


            // If this path does not exist, an error box is shown and the method returns. Any
            // previous actor has already been destroyed, so actor stays null.
            path = Character.GetModelPrefabPath(characterId, star, skinEquipmentId);
            if (!Singleton<ResourceManager>.Instance.IsExist(path))
            {
                MessageBox.Show("データが見つかりませんでした", "エラー", (sender, resultOK) =>
                {
                });
                return;
            }

            // CharacterLoad starts only from the bundle callback. It still polls Fetch in case the
            // prefab is not available yet.
            Singleton<ResourceManager>.Instance.GetAssetBundle(path, AssetType.COMMON, false, _res =>
            {
                this.StartCoroutine(this.CharacterLoad(path, pos));
            }, false);
        }

        /// <summary>
        /// Builds the player actor, places it, and preloads its skill and attack effects.
        /// </summary>
        private IEnumerator CharacterLoad(string path, Vector3 _pos)
        {
            while (Singleton<ResourceManager>.Instance.Fetch<GameObject>(path) == null)
            {
                yield return null;
            }

            // レベル
            int level = this.star;
            // Star 1 gives level 1 and star 2 gives level 5.
            if (level == 2)
            {
                level = 5;
            }

            List<string> effectPath = new List<string>();

            Character chara = GameManager.Instance.charactersHolder.Get(characterId, false);
            // A new Character is built when the holder has none or a skin is chosen. It carries
            // over the holder's action skill id when there is one, otherwise 0, and has empty
            // sequence lists under keys "1" and "2".
            if (chara == null || skinEquipmentId != 0)
            {
                int action_skill_id = 0;
                if (chara != null)
                {
                    action_skill_id = chara.actionSkillId;
                }
                    
                chara = new Character();
                chara.Initialize (
                    new Dictionary<string, object> () {
                    { "character_id", characterId },
                    { "equipped_sequence_ids", new Dictionary<string, object> () {
                                    { "1", new List<object>() },
                                    { "2", new List<object>() },
                                } },
                    { "action_skill_id", action_skill_id },
                }, 
                    new CharacterEquipmentDisposable (), 
                    null
                );

                // With a skin, the skin id is applied with skin sequence id 1.
                if (skinEquipmentId != 0) {
                    long skinEquipSequenceId = 1;
                    chara.UpdateByServerParameters (new Dictionary<string, object>() {
                        { "skin_equipped_sequence_id", skinEquipSequenceId },
                        { "skin_equipped_id", this.skinEquipmentId }
                    }, null);
                }
            }

            // Applied to every loaded character. For example, scale input "1.5" gives scale 150,
            // so scale_rate is 150 and boss_flag is true.
            chara.UpdateByServerParameters (
                new Dictionary<string, object> {
                    { "star", level },
                    { "init_star", 1 },
                    { "scale_rate", scale },
                    { "boss_flag", scale > 100f }
                }, 
                null
            );

            // Created under ACTOR_ID, the same id that the attack info built by the button uses as
            // attacker.
            actor = Actor.CreateCharacterBase (ACTOR_ID, chara, false);

            var model = actor.model as CharacterBaseModel;
            var view = actor.view as CharacterBaseView;
            animator = view.GetComponent<Animator>();

            battleModel.AddActor(actor);
            battleModel.partyManager.playerParty.Add(actor);

            // Marked as a player-party debug character, facing and targeting the point (5, 0, 0).
            model.SetPartyType(CharacterConst.PartyType.PLAYER);
            model.SetDebugMode();
            view.NotifyLookAt(new Vector3(5f, 0, 0));
            view.TargetPosition = new Vector3(5f, 0, 0);
            view.transform.position = _pos;

            // Scale is applied only when the character info asks for more than 1.
            if (model.info.scale > 1.0f)
            {
                model.SetScale(model.info.scale);
            }

            // The auto skills plus the loaded action skill are gathered, null entries are skipped,
            // and every effect path they report is preloaded together with the attack effect.
            List<Skill> skills = chara.GetsAutoSkill();
            Skill actionSkill = new Skill();
            int skillId = model.info.actionSkillId;
            if (scale > 100f)
            {
                skillId += 200000;
            }
            actionSkill.SkillUpdate(skillId, 1, SkillConst.Type.TYPE_ACTION);
            while (!actionSkill.isReady)
            {
                yield return null;
            }
            skills.Add(actionSkill);

            foreach (Skill skill in skills)
            {
                if (skill == null)
                {
                    continue;
                }

                List<string> effects = skill.GetEffectPath();
                if (effects != null)
                {
                    effectPath.AddRange(effects);
                }
            }

            path = view.GetAttackEffectPath();
            if (path != null)
            {
                effectPath.Add(path);
            }
            Singleton<EffectManager>.Instance.LoadAssetBundles(effectPath.ToArray());

            runName = "run_loop";

            // The run animation name depends on whether the controller has a run_start clip.
            var clips = animator.runtimeAnimatorController.animationClips;
            foreach (var clip in clips)
            {
                if (clip.name.Contains("run_start"))
                {
                    runName = "run_start";
                    break;
                }
            }
        }

        /// <summary>
        /// Does nothing for a null skill. Otherwise it builds a BattleSkillAI over battleModel for
        /// the current actor and does not keep a reference to it.
        /// </summary>
        public void SkillCreate(string _ownerActorId, Skill _skill)
        {
            if (_skill == null) return;
            new BattleSkillAI(this.battleModel, actor, _skill, true);
        }

        /// <summary>
        /// パラメータからスケールを調整する
        /// </summary>
        public void OnScaleSet()
        {
            // The text is read as a multiplier. For example, "2" gives 200 percent, and the
            // character reloads at once.
            this.scale = scaleInput.text.ToFloat() * 100.0f;
            this.ReloadCharacter();
        }

        [GlobalNotification]
        public void GlobalNotifySkillRemove(string _actorId)
        {
            this.skillActor.Dispose();
            this.skillActor = null;
        }

        /// <summary>
        /// Ignores the notification's actor ids. The attacker is always the player actor and the
        /// defender is battleModel.TargetActor.
        /// </summary>
        [GlobalNotification]
        public void GlobalNotifyArrowCreate(string _attackActorId, string _defenseActorId)
        {
            Actor attackActor = actor;
            CharacterBaseController attackController = attackActor.controller as CharacterBaseController;

            Actor defenseActor = this.battleModel.TargetActor;
            CharacterBaseController defenseController = defenseActor.controller as CharacterBaseController;

            // Without an effect object for the attacker's attack effect path, no projectile is
            // made and no hit check is posted.
            GameObject attackView = Singleton<EffectManager>.Instance.Get(attackController.view.GetAttackEffectPath());
            if (attackView == null)
            {
                return;
            }

            attackView.transform.localPosition = attackController.view.Emitter.position;
            MoveLinear distanceAttack = attackView.AddComponent<MoveLinear>();

            ActorModel defenseModel = new ActorModel("4");
            distanceAttack.SetTarget(defenseController.view.transform);
            // On arrival, the hit check receives the atkInfo set by the ATTACK button, and the
            // projectile is destroyed.
            distanceAttack.OnUpdateEndDelegate = delegate ()
            {
                // 到達
                // hit処理.
                Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyAttackHitCheck", new object[] { attackController.model.atkInfo });
                GameObject.Destroy(attackView);
            };

            // MAGIC types move at speed 1 and REAR types at 2. Other types keep the speed
            // MoveLinear already has.
            if (attackController.model.info.type == CharacterConst.FormationType.MAGIC)
            {
                distanceAttack.Speed = 1f;
            }

            if (attackController.model.info.type == CharacterConst.FormationType.REAR)
            {
                distanceAttack.Speed = 2f;
            }
        }

        /// <summary>
        /// 選択したキャラクターで再読み込みする
        /// </summary>
        /// <param name="_characterId"></param>
        /// <param name="_skinEquipmentId"></param>
        public void CharacterChange(int _characterId, int _skinEquipmentId)
        {
            // Every change resets scale to 100 percent and the input to "1", including star
            // changes made through OnClickRight.
            this.characterId = _characterId;
            this.skinEquipmentId = _skinEquipmentId;

            this.scale = 100.0f;
            this.scaleInput.text = "1";

            this.ReloadCharacter();
        }

        /// <summary>
        /// キャラ追加
        /// </summary>
        public void AddCharacter(int _characterId)
        {
            // characterId is set before the server replies, so ReceivedSuperUserPlayerModify
            // reloads this id on success.
            this.characterId = _characterId;

            Dictionary<string, object> parameters = new Dictionary<string, object>()
			{
				{ "id", characterId }
			};
            Network.Instance.GameServer.Send(PacketMessage.Create(100011, parameters, 30));
        }

        /// <summary>
        /// キャラ追加通知
        /// </summary>
        /// <param name="_msg"></param>
        /// <returns></returns>
		[PacketDispatch(100011)]
        public PacketResult ReceivedSuperUserPlayerModify(IMessage _msg)
        {
            // Debug Log
            string robustJson = "\n[Socket] Received PacketType : " + _msg.PacketType + "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<[JsonParameters]\n";
            robustJson += Utility.FormatJson(_msg.JsonMessage);

            // On failure an error box is shown, no reload happens and the list stays open. Both
            // branches return SUCCESS.
            if (!_msg.IsStateOK)
            {
                // 失敗
                MessageBox.Show("追加失敗しました", "エラー", (sender, resultOK) =>
                {
                });
                return PacketResult.SUCCESS;
            }

            MessageBox.Show("追加しました", string.Empty, (sender, resultOK) =>
            {
            });

            // Reloads the newly added character with the current skin and closes the list.
            this.CharacterChange(this.characterId, this.skinEquipmentId);
            debugCharacterList.OnClose();
            return PacketResult.SUCCESS;
        }

        /// <summary>
        /// キャラクターリスト選択
        /// </summary>
        /// <param name="index"></param>
        public void OnSelectionPanel(int index)
        {
            // The index stored here decides whether the next list pick changes the player or the
            // enemy.
            this.selectCharacterIndex = index;
            debugCharacterList.Open(true, true);
        }

        /// <summary>
        /// カメラモード変更
        /// </summary>
        public void OnChangeCamera()
        {
            // Advances to the next camera mode and wraps back to ROTATION once the numeric mode
            // passes 3.
            this.cameraController.cameraMode++;
            if ((int)this.cameraController.cameraMode > 3)
            {
                this.cameraController.cameraMode = TestMotionCameraController.CameraType.ROTATION;
            }

            // The label is found by its scene path under UIRoot. It reads COMPLIANCE as follow,
            // MOVE1 as XZ move, MOVE2 as XY move, and anything else as rotation.
            var text = GameObject.Find("UIRoot/ButtonMode/Text").GetComponent<Text>();
            if (this.cameraController.cameraMode == TestMotionCameraController.CameraType.COMPLIANCE)
            {
                text.text = "カメラ追従";
            }
            else if (this.cameraController.cameraMode == TestMotionCameraController.CameraType.MOVE1)
            {
                text.text = "カメラ移動\nXZ";
            }
            else if (this.cameraController.cameraMode == TestMotionCameraController.CameraType.MOVE2)
            {
                text.text = "カメラ移動\nXY";
            }
            else
            {
                text.text = "カメラ回転";
            }
        }

        /// <summary>
        /// カメラのリセット
        /// </summary>
        public void OnReset()
        {
            // 座標を(0,0,0)に戻す.
            this.cameraController.view.lookTarget.transform.position = Vector3.zero;
            // Also moves the actor to the origin and stores that position, so the next OnDestroy
            // saves zero for the player.
            this.cameraController.view.Angle = Vector2.zero;

            // キャラクターの座標を原点に戻す
            this.actor.view.transform.position = Vector3.zero;
            this.playerPos = this.actor.view.transform.position;
        }

        /// <summary>
        /// 再生速度を変更する
        /// </summary>
        public void OnChangeSpeed()
        {
            // The slider value becomes the animator speed directly, and the label shows the same
            // value.
            this.animator.speed = this.sliderSpeed.value;
            this.textSpeed.text = this.sliderSpeed.value.ToString();
        }

        /// <summary>
        /// 再生速度をデフォルトに戻す
        /// </summary>
        public void OnResetSpeed()
        {
            this.sliderSpeed.value = 1.0f;
            this.animator.speed = this.sliderSpeed.value;
            this.textSpeed.text = this.sliderSpeed.value.ToString();
        }

        /// <summary>
        /// 星の数を変更する(右ボタン)
        /// </summary>
        public void OnClickRight()
        {
            // Cycles the player star and fully reloads the character, which also resets scale.
            ++this.star;
            if (this.star > STAR_MAX)
            {
                this.star = STAR_MIN;
            }
            this.textStar.text = this.star.ToString();

            this.CharacterChange(this.characterId, this.skinEquipmentId);
        }

        /// <summary>
        /// 星の数を変更する(左ボタン)
        /// </summary>
        public void OnClickLeft()
        {
            // Cycles the enemy star and reloads only the enemy target. The player actor is left as
            // it is.
            ++this.starEnemy;
            if (this.starEnemy > STAR_MAX)
            {
                this.starEnemy = STAR_MIN;
            }
            this.textStarEnemy.text = this.starEnemy.ToString();

            StartCoroutine(this.ChangeEnemyCharacter(this.enemyCharacterId, this.enemySkinEquipmentId));
        }

        #endregion

        #region Character Movement

        /// <summary>
        /// 移動時のフレーム処理
        /// </summary>
        public void MoveUpdate()
        {
            // Moves and turns the player once per frame according to the held direction bits.
            if (this.actor == null)
            {
                return;
            }

            // 移動フラグがなければ移動を停止させる.
            if (this.moveFlags == MoveFlag.NONE)
            {
                // With no direction held, only the dust effect is turned off.
                var prmCharaView = this.actor.view as CharacterBaseView;
                if (prmCharaView != null && prmCharaView.MoveDust)
                {
                    prmCharaView.MoveDust.SetActive(false);
                }
                return;
            }

            // 移動方向に向けつつ.
            var view = this.actor.view as CharacterBaseView;

            var prmDirection = Vector3.zero;
            if (view.MoveDust)
            {
                view.MoveDust.SetActive(true);
            }
            // Each held bit adds 0.15 on its axis. UP plus RIGHT gives (0.15, 0, 0.15) per frame,
            // while opposite bits cancel on their axis.
            if ((this.moveFlags & MoveFlag.UP) != 0) prmDirection.z += 0.15f;
            if ((this.moveFlags & MoveFlag.DOWN) != 0) prmDirection.z -= 0.15f;
            if ((this.moveFlags & MoveFlag.RIGHT) != 0) prmDirection.x += 0.15f;
            if ((this.moveFlags & MoveFlag.LEFT) != 0) prmDirection.x -= 0.15f;

            // 進行方向の角度.
            var euler = Quaternion.LookRotation(prmDirection).eulerAngles;
            // Only the yaw is kept, so the character turns about the vertical axis only.
            euler.x = 0;
            euler.z = 0;

            view.transform.rotation = Quaternion.Euler(euler);

            // 座標を移動する.
            var info = animator.GetCurrentAnimatorStateInfo(0);
            // The position changes only while Base Layer.Run.run_loop is playing. In any other
            // state the character turns but stays in place.
            if (animator.runtimeAnimatorController != null
                && Animator.StringToHash("Base Layer.Run.run_loop") != info.fullPathHash)
            {
                return;
            }
            // The step is fixed per frame and not scaled by frame time.
            view.transform.position += prmDirection;

            // カメラ追従モードの場合はパラメータのみ更新する(LookAtやラグは使用しない)
            if (this.cameraController.cameraMode == TestMotionCameraController.CameraType.COMPLIANCE)
            {
                // 座標を移動する.
                this.cameraController.view.lookTarget.transform.position += prmDirection;
            }

            // テスト用キャラの座標を保存しておき、起動時に復帰する
            playerPos = view.transform.position;
        }

        /// <summary>
        /// 移動ボタンを押した場合
        /// </summary>
        public void OnClickMoveDown(int pos)
        {
            // Values 0 to 3 map to up, down, right and left. Any other value sets no bit but still
            // switches to MOVE.
            switch (pos)
            {
                case 0:
                    this.moveFlags |= MoveFlag.UP;
                    break;
                case 1:
                    this.moveFlags |= MoveFlag.DOWN;
                    break;
                case 2:
                    this.moveFlags |= MoveFlag.RIGHT;
                    break;
                case 3:
                    this.moveFlags |= MoveFlag.LEFT;
                    break;
            }
            var model = this.actor.model as CharacterBaseModel;
            model.SetAnimation(CharacterConst.CharacterState.MOVE);
        }

        /// <summary>
        /// 移動停止
        /// </summary>
        public void OnClickMoveUp(int pos)
        {
            // Clears one bit, then sets IDLE even if another direction is still held.
            switch (pos)
            {
                case 0:
                    this.moveFlags &= ~MoveFlag.UP;
                    break;
                case 1:
                    this.moveFlags &= ~MoveFlag.DOWN;
                    break;
                case 2:
                    this.moveFlags &= ~MoveFlag.RIGHT;
                    break;
                case 3:
                    this.moveFlags &= ~MoveFlag.LEFT;
                    break;
            }
            var model = this.actor.model as CharacterBaseModel;
            model.SetAnimation(CharacterConst.CharacterState.IDLE);
        }

        #endregion

        /// <summary>
        /// ドラッグ開始
        /// </summary>
        public void OnStartDrag()
        {
        }

        /// <summary>
        /// ドラッグ中
        /// </summary>
        public void OnDrag()
        {
            // イベントを参照し状態取得
            Event e = Event.current;
        }

        /// <summary>
        /// ドラッグ終了
        /// </summary>
        public void OnEndDrag()
        {
        }

        /// <summary>
        /// スキルリスト
        /// </summary>
        public void OnSkillList(int index)
        {
            // Shows the skill list when one is assigned.
            if (debugSkillList == null)
            {
                return;
            }

            debugSkillList.gameObject.SetActive(true);
        }

        /// <summary>
        /// スキルモーション選択
        /// </summary>
        public void OnSkillMotionChange()
        {
        }

        /// <summary>
        /// スキル行動
        /// </summary>
        public void OnSkillIdChange()
        {
            // The whole field text is converted. SetSkillName then rewrites the field as id@name.
            string id = skillIdInput.text;
            SetSkillName(id.ToInt());
        }

		/// <summary>
		/// ステージ変更
		/// </summary>
		public void OnStageChange()
		{
			// The stage id is the caption text before the first '@'.
			string[] name = stages.captionText.text.Split('@');
			var stageId = name[0].ToInt();

            LoadingManager.Instance.ShowLoading(1f);

			// 一度削除
			battleWorldView.RemoveField();
			// The current field and stage effects are removed before the new stage is requested.
			battleWorldView.RemoveEffect();

			StartCoroutine(LoadModelData(stageId));
		}

        /// <summary>
        /// Mesh変更
        /// </summary>
		public void OnMeshChange()
		{
            if (actor == null)
            {
                return;
            }

            var view = actor.view as CharacterBaseView;
            view.SetStepChangeMesh(meshes.value);
            view.SetStepChangeAnimation(meshes.value);
            view.PlayStepChangeEffect();
        }

        /// <summary>
        /// Checks that the stage bundle exists, loads its StageScriptableObject, then loads the sky
        /// box, background, field and effect assets in one batch before building the field. The
        /// paths are dictionary keys, so a path listed twice makes Add throw.
        /// </summary>
        private IEnumerator LoadModelData(int _stageId)
        {
            Dictionary<string, AssetType> modelPath = new Dictionary<string, AssetType>();
            string path = "Additional/Stages/" + _stageId;
            if (!Singleton<ResourceManager>.Instance.IsExist(path))
            {
				MessageBox.Show("データが見つかりませんでした", "エラー", (sender, resultOK) =>
				{
				});
				LoadingManager.Instance.HideLoading ();
                yield break;
            }

			StageScriptableObject stageObj = null;

			bool loadFinished = false;

			// The stage object is fetched inside the callback, and the flag releases the wait loop
			// below.
			Singleton<ResourceManager>.Instance.GetAssetBundle(path, AssetType.COMMON, false, (pathes) =>
            {
                stageObj = (StageScriptableObject)Singleton<ResourceManager>.Instance.Fetch(path);

				loadFinished = true;
            }, false);

			while (!loadFinished)
            {
                yield return null;
            }

			// If no stage object was found, no extra assets are requested and CreateField receives
			// null.
			if(null!=stageObj)
			{
				string skyBoxPath = stageObj.skyBoxPath;

                if (!string.IsNullOrEmpty(skyBoxPath))
                {
                    modelPath.Add(skyBoxPath, AssetType.COMMON);
                }

				string backGroundPath = stageObj.backGround;

				if (!string.IsNullOrEmpty(backGroundPath))
				{
                    modelPath.Add(backGroundPath, AssetType.COMMON);
				}

				string[] fieldPath = stageObj.fieldPath;

				for (int i = 0; i < fieldPath.Length; i++)
				{
					string fieldName = fieldPath[i];
					if (string.IsNullOrEmpty(fieldName))
						continue;

                    modelPath.Add(fieldName, AssetType.COMMON);
				}

				string[] effects = stageObj.effects;
                for (int i = 0; i < effects.Length; i++)
                {
                    string effectPath = effects[i];
                    if (string.IsNullOrEmpty(effectPath))
                    {
                        continue;
                    }

                    modelPath.Add(effectPath, AssetType.COMMON);
                }
			}

			loadFinished = false;
            Singleton<ResourceManager>.Instance.GetAssetBundle(modelPath, false, (pathes) =>
            {
				loadFinished = true;
            }, false);
			
			while (!loadFinished)
			{
				yield return null;
			}

			// 読込まれたらGO作成
			battleWorldView.CreateField(stageObj);

            LoadingManager.Instance.HideLoading();
        }

		/// <summary>
		/// スキル再生
		/// </summary>
		public void OnSkill()
		{
            // Ignores the request while a previous SkillStart is still running.
            if (isSkill)
            {
                return;
            }

			StartCoroutine("SkillStart");
		}

		private IEnumerator SkillStart()
		{
            isSkill = true;

            LoadingManager.Instance.ShowLoading(1f);

			// Clears every ailment and effect parameter on the target, so a previous run's states
			// do not carry over.
			Actor defenceActor = this.battleModel.TargetActor;
			CharacterBaseModel defenceActorModel = defenceActor.model as CharacterBaseModel;
            defenceActorModel.RemoveAllAilment(true);
            defenceActorModel.RemoveAllEffectParam(true);

            string motionName = skillMotions.captionText.text;
            CharacterConst.CharacterState animId = CharacterConst.CharacterState.SKILL;
            SkillConst.Type skillType = SkillConst.Type.TYPE_ACTION;
            // Any caption other than "Action" loads the skill as an auto skill. Only "Auto01" and
            // "Auto02" change the animation, so any other caption keeps SKILL. For example,
            // "Auto02" gives TYPE_AUTO with AUTO_02.
            if (motionName.CompareTo("Action") != 0)
            {
                skillType = SkillConst.Type.TYPE_AUTO;
            }
            switch (motionName)
            {
                case "Auto01":
                    animId = CharacterConst.CharacterState.AUTO_01;
                    break;
                case "Auto02":
                    animId = CharacterConst.CharacterState.AUTO_02;
                    break;
            }

            Skill skill = new Skill();
			//整形してから入力データを取り出す
			string[] names = skillIdInput.text.Split('@');
            // Loads the skill id from before the '@' at level 1.
            skill.SkillUpdate(names[0].ToInt(), 1, skillType);
            while (!skill.isReady)
            {
                yield return null;
            }

            // Without parameters, the guard flag and loading screen are reset before leaving.
            if (skill.param == null)
            {
                isSkill = false;
                LoadingManager.Instance.HideLoading();
                yield break;
            }

            // エフェクトを事前に読み込む
            List<string> effects = skill.GetEffectPath();
            // Waits until every effect of the skill is preloaded before creating it and playing
            // its animation.
            yield return StartCoroutine(Singleton<EffectManager>.Instance.PreloadAssetBundles(effects.ToArray()));

            var model = this.actor.model as CharacterBaseModel;
            this.SkillCreate(model.actorId, skill);
            model.SetAnimation(animId);

            isSkill = false;

            LoadingManager.Instance.HideLoading();
        }
    }
}
