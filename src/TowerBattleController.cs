/*
 * Runs a tower-event battle against another player's party, with an optional rented character on
 * the player side. BattleStart reads the scene parameters and starts the Init coroutine. Init
 * sends packet 6005 and yields each frame until ReceiveTowerBattleStart has filled battleData with
 * enemies, burst points, initial skill points, per-character statuses and the random seed; only
 * then does it initialize the model and set readyForStart. At the end, BattleEnd sends the
 * encrypted result (6006) and, when a character was rented, a rental commit (6010), while End
 * waits on the waiting and isEndMercenary flags that the matching packet handlers clear.
 * RunBattleWaveStart is a per-frame phase machine that InitBattleWaveStart resets to phase 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Saga.JsonUtils;
using UnityEngine;

namespace Saga
{
	public class TowerBattleController : BattleController, BattleUIView.IUIViewListener, NotifyHandler.INotifyListener
	{
		/// <summary>
		/// These flags are static, so the HighSpeedPlay and AutoPlay settings carry over to the
		/// next tower battle even when a new controller instance is created.
		/// </summary>
		private static bool highSpeedPlay = false;
		private static bool autoPlay = false;

		/// <summary>
		/// Set only when the 6006 response fails with a code other than 2201; End reads it after
		/// waiting clears and then shows an error instead of finishing.
		/// </summary>
		public bool isError = false;

		private List<Character> partyList;
		private OtherPlayer otherPlayer = null;
		/// <summary>
		/// The rental fields stay 0 when there is no otherPlayer, and these zeros are then sent
		/// as-is in the start, end and rental packets.
		/// </summary>
		private int rentalSort;
		private int rentalPlayerId;
		private int rentalCharacterId;

		/// <summary>
		/// Both maps are keyed by characterId as a string and supply the stored hp and ac that
		/// MakeCharacterStatus copies into each status.
		/// </summary>
		private Dictionary<string, CharacterBattleData> playerParams = null;
		private Dictionary<string, CharacterBattleData> enemyParams = null;

		private int equipmentPresetSlot;	// 装備プリセットスロット

        /// <summary>
        /// -1 means no value yet; ReceiveTowerBattleStart fills these from init_ac, and
        /// MakeCharacterStatus uses them only when they are 0 or more.
        /// </summary>
        public int playerInitSkillPoint = -1;
        public int enemyInitSkillPoint = -1;

        /// <summary>
        /// -1 means the server gave no value; when the value is negative, InitPlayerParty and
        /// InitBattleWaveStart add 0 ultimate points instead.
        /// </summary>
        public int playerBurstPoint = -1;
        public int enemyBurstPoint = -1;

        /// <summary>
        /// Built by Init, extended with enemies, tower data and statuses by
        /// ReceiveTowerBattleStart, passed to model.InitBattle, and read again by BattleEnd for the
        /// party list.
        /// </summary>
        private Dictionary<string, object> battleData;
        /// <summary>
        /// Token taken from the decrypted 6005 response and sent back under the key tk in the 6006
        /// result.
        /// </summary>
        private string towerClearVerifyKey;

		private int eventId;
		private int towerId;
		/// <summary>
		/// Stays NONE until BattleEnd stores the server judge, so BackScene sends NONE when it is
		/// called before the battle ends.
		/// </summary>
		private int judge = (int)BattleConst.Judge.NONE;
        private List<Tower.Floor> prevFloorList = new List<Tower.Floor>();

        /// <summary>
        /// The same list instance is placed in battleData under rewardItems, so when
        /// ReceiveTowerBattleEnd clears and refills it in place, the model sees the new ids.
        /// </summary>
        private List<int> rewardItems = new List<int>();

        public TowerBattleController() : base ()
		{
		}

        /// <summary>
        /// After the base class builds the party, each hero is moved to its arena formation slot
        /// shifted 5.5 units left; for example, a slot at x = 2 ends at x = -3.5.
        /// </summary>
        protected override void InitPlayerParty()
        {
            base.InitPlayerParty();

            for (int i = 0; i < model.partyManager.playerParty.Count; i++)
            {
                var actor = model.partyManager.playerParty[i];
                var controller = actor.controller as CharacterBaseController;
                Vector3 pos = model.partyManager.GetHeroFormationArenaBattlePosition(i);
                pos.x -= 5.5f;
                controller.model.SetPosition(pos.x, pos.y, pos.z);
            }

            int playerUltimateCount = 0;
            // A negative burst point (the -1 default) is treated as 0, so no ultimate points are
            // added.
            if (0 <= this.playerBurstPoint) {
                playerUltimateCount = this.playerBurstPoint;
            }
            this.model.AddUltimatePoint(playerUltimateCount);
        }

		/// <summary>
		/// Loads the enemy party for the current wave, places and staggers both sides, adds the
		/// enemy burst points, and resets the phase counter for RunBattleWaveStart.
		/// </summary>
		public override void InitBattleWaveStart()
		{
			var party_manager = model.partyManager;
			party_manager.ResetParty(CharacterConst.PartyType.ENEMY);
			// Enemies come from the stack indexed by waveCount; tower battles fill only one wave.
			party_manager.enemyParty = party_manager.enemyStackParty[model.waveCount];
			
			model.partyManager.InitFormationPosition(model.GetNowWavePosition());
			
			float speed = 1.0f;

			for (int i = 0; i < party_manager.enemyParty.Count; i++) {
				var actor = party_manager.enemyParty[i];
                var controller = actor.controller as CharacterBaseController;
                
                controller.view.SetActive(true);
				InitActor(actor);
                // Each enemy receives an equal share of the wave's reward mana, namely RewardMana
                // divided by the total enemy count.
                controller.model.SetParamMana(model.RewardMana / model.TotalEnemiesNum);
                
                var model_ = controller.model;
                // The i-th enemy's action delta time is scaled by 1.0 - 0.1*i, which staggers
                // their timing; the first enemy keeps 1.0 and the third gets 0.8.
                model_.actionDeltaTime = (SafeValue.SafeFloat)((float)model_.actionDeltaTime * speed);
				speed -= 0.1f;

				Vector3 destination = model.partyManager.GetEnemyFormationArenaBattlePosition(i);
				controller.model.SetFormationPosition (destination);
				controller.view.Destination = destination;
				Animator anim = controller.view.GetComponent<Animator>();
				// Starts the idle animation at a random normalized time between 0 and 0.9 so the
				// enemies do not move in sync.
				anim.Play("wait_switch", 0, UnityEngine.Random.Range(0f, 0.9f));
			}
			
			// The player side restarts the stagger at 1.0; null or disabled actors are skipped
			// without using up a step, so the factor follows only the enabled heroes.
			speed = 1.0f;
			var party_list = model.partyManager.playerParty;
			for (int i = 0; i < party_list.Count; i++) {
				var actor = party_list[i];
				
				if (actor == null) {
					continue;
				}

				if (actor.controller.IsEnable () == false) {
					continue;
				}

				var bm = actor.model as CharacterBaseModel;
				bm.ResetFormationPosition ();
				bm.SetAttackDeltaMax ();
                bm.actionDeltaTime = (SafeValue.SafeFloat)((float)bm.actionDeltaTime * speed);
				speed -= 0.1f;
			}
            
            int enemyUltimateCount = 0;
            if (0 <= this.enemyBurstPoint) {
                enemyUltimateCount = this.enemyBurstPoint;
            }
            // Enemy ultimate points must be added before AddSkillData registers the enemy burst
            // skills.
            this.model.AddUltimatePointEnemy(enemyUltimateCount);

            this.ultimateburstController.AddSkillData(CharacterConst.PartyType.ENEMY);

			// Must be 0 so RunBattleWaveStart starts again from the camera phase.
			this.waveInitPhase = 0;
		}

        /// <summary>
        /// Called every frame during wave start, and advances at most one phase per call.
        /// </summary>
        public override void RunBattleWaveStart()
        {
			// カメラ動いてる間が UI が動くタイミング
			switch (this.waveInitPhase)
			{
			case 0:	// カメラ開始
				this.StartCoroutine(this.cameraController.RunBattleStartCamera());
				this.waveInitPhase++;
				break;
			case 1:
				// The cast assumes a TowerCameraController; this phase repeats until the start
				// camera coroutine reports IsFinished.
				TowerCameraController controller = this.cameraController as TowerCameraController;
				if (controller.IsFinished) {			// カメラが動き終わるまで待つ
					this.cameraController.WaveInit ();	// カメラの位置セット
					this.model.WaveInit ();
					this.waveInitPhase++;
				}
				break;
				
			case 2:
				// Runs once: after a frame step capped at 0.05 s, an expired timer is reloaded
				// from the camera time. If the camera time is over 1.5, the timer becomes t - 1.5
				// - 0.5; otherwise it becomes t * 0.65 - 0.5. For example, 3.0 gives 1.0 and 1.0
				// gives 0.15. The phase advances in either case.
				this.waveInitTime -= UnityEngine.Mathf.Min( UnityEngine.Time.smoothDeltaTime , 0.05f );
				if (this.waveInitTime <= 0.0f) {
                    if (this.cameraController.waveInitTime > 1.5f) {
                        this.waveInitTime = this.cameraController.waveInitTime - 1.5f;
                    }
                    else {
                        this.waveInitTime = this.cameraController.waveInitTime * 0.65f;
                    }
                    this.waveInitTime -= 0.5f;
				}
				this.waveInitPhase++;
				break;
				
			case 3:
				// The countdown uses at most 0.05 s per frame, so one long frame cannot skip the
				// whole wait.
				this.waveInitTime -= UnityEngine.Mathf.Min( UnityEngine.Time.smoothDeltaTime , 0.05f );
				if (this.waveInitTime <= 0.0f) {
					this.waveInitPhase++;
				}
				break;
				
			case 4:	// パッシブ発動を行い、敵キャラ更新
				// Enemy passives fire before player passives.
				UsePassiveSkill(CharacterConst.PartyType.ENEMY);
				UsePassiveSkill(CharacterConst.PartyType.PLAYER);

				var actors = new List<Actor>();
				actors.AddRange(model.partyManager.enemyParty);
				actors.AddRange(model.partyManager.playerParty);

				for (int i = 0; i < actors.Count; i++) {
					var actor = actors[i];
					
					if (actor.controller.IsEnable () == false) {
						continue;
					}
					
					var bm = actor.model as CharacterBaseModel;
					var vm = actor.view as CharacterBaseView;
                    
					Vector3 destination = this.model.partyManager.GetFormationPosition (actor.ActorId, bm.partyType, bm.info.type);
					// The view destination is zeroed while the model receives the real formation
					// target through ChangePhaseWaveMove.
					vm.Destination = new Vector3 (0.0f, 0.0f, 0.0f);
					bm.ChangePhaseWaveMove (destination.x, destination.y, destination.z);
				}
				
				this.waveInitTime = 1.5f;		// 1.5秒後にメインフェイズに移行（バトル開始演出を見せたいため）
				this.waveInitPhase++;
				break;
				
			case 5:	// 1.5 秒の固定時間
				// This fixed wait uses the raw deltaTime, with no 0.05 s cap.
				this.waveInitTime -= UnityEngine.Time.deltaTime;
				if (this.waveInitTime <= 0.0f) {
					this.SetNextWavePhase (BattleConst.QuestBattleWavePhase.BATTLE_WAVE_MAIN);
					// Advancing past 5 matches no case, so later calls do nothing until
					// InitBattleWaveStart resets the phase.
					this.waveInitPhase++;
				}
				break;
			}
        }
        
        /// <summary>
        /// Set true by Init and BattleEnd, and cleared by the 6005 and 6006 handlers; the
        /// coroutines poll it every frame.
        /// </summary>
        public bool waiting { get; private set; }
        /// <summary>
        /// End waits for this flag. BattleEnd sets it true, EndMercenary sets it false, and the
        /// 6010 handler sets it true again.
        /// </summary>
        public bool isEndMercenary { get; private set; }
        
        public override bool HighSpeedPlay {
            get {
                return highSpeedPlay;
            }
            set {
                highSpeedPlay = value;
            }
        }

        public override bool AutoPlay {
            get {
                return autoPlay;
            }
            set {
                autoPlay = value;
            }
        }

        /// <summary>
        /// Builds a status for one character. Player statuses are filled only for characters owned
        /// by the current player, so a rented character gets neither stored hp/ac nor the init
        /// skill point. A null status is never returned.
        /// </summary>
        private BattleCharacterStatus MakeCharacterStatus(Character _info, CharacterConst.PartyType _type)
        {
            var status = new BattleCharacterStatus();

            Dictionary<string, CharacterBattleData> statusList = null;
            if (_type == CharacterConst.PartyType.PLAYER) {
                // 自分のキャラ
                if (_info.ownerPlayerId == GameManager.GetPlayer().playerId) {
                    statusList = this.playerParams;
                    status.initSkillPoint = this.playerInitSkillPoint;
                }
            }else if (_type == CharacterConst.PartyType.ENEMY) {
                // 敵キャラ
                statusList = this.enemyParams;
                status.initSkillPoint = this.enemyInitSkillPoint;
            }

            if (statusList != null) {
                // キャラクター状態（HP/AP）
                var characterId = _info.characterId.ToString();
                // A character missing from the map keeps the status defaults for hp and skill
                // point.
                if (statusList.ContainsKey(characterId)) {
                    CharacterBattleData data = statusList[characterId];
                    status.currentHp = (int)data.hp;
                    status.skillPoint = (int)data.ac;
                }
            }
            
            // The init skill point replaces the skill point only when the stored value is negative
            // and the init value is 0 or more; for example, ac -1 with init 3 gives 3.
            if (status.skillPoint < 0.0f && 0.0f <= status.initSkillPoint) {
                status.skillPoint = status.initSkillPoint;
            }

            return status;
        }

        /// <summary>
        /// Reads the scene parameters. eventId, towerId, prev_floor_list and slot are optional,
        /// while characterIds, character_params and enemy_params are read directly.
        /// </summary>
        public override void BattleStart(Dictionary<string, object> _params=null)
        {
            this.otherPlayer = Utility.GetTableData<OtherPlayer>(_params, "otherPlayer", null);
            this.rentalSort = Utility.GetTableData<int>(_params, "rentalSort", 0);
            this.partyList = _params["characterIds"] as List<Character>;

            if (_params.ContainsKey("eventId")) {
                this.eventId = Extensions.ToInt(_params["eventId"]);
            }
            if (_params.ContainsKey("towerId")) {
                this.towerId = Extensions.ToInt(_params["towerId"]);
            }
            if (_params.ContainsKey("prev_floor_list")) {
                this.prevFloorList = (List<Tower.Floor>)_params["prev_floor_list"];
            }
            if (_params.ContainsKey("slot")) {
                this.equipmentPresetSlot = Extensions.ToInt(_params["slot"]);
            }

            this.playerParams = (Dictionary<string, CharacterBattleData>)_params["character_params"];
            this.enemyParams = (Dictionary<string, CharacterBattleData>)_params["enemy_params"];

            // Without a party list, the battle never starts: an error box is shown and OK returns
            // to the tower scene.
            if (this.partyList == null) {
                MessageBox.Show(
                    I18n.Instance.t("error_character_info", "error"),
                    null,
                (sender, resultOK) => {
                    this.BackScene();
                }, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
                return;
            }

            // サーバーと通信などある場合はInitを待つ
            StartCoroutine(Init(_params));
        }

		/// <summary>
		/// Coroutine that sends the start request, adjusts the header UI, and then blocks until the
		/// 6005 handler finishes before the model is initialized.
		/// </summary>
		private IEnumerator Init(Dictionary<string, object> _params)
        {
            this.waiting = true;

            if (this.otherPlayer != null) {
                this.rentalPlayerId = this.otherPlayer.playerId;
                // Records the last character in the party owned by the rental player as the rented
                // one.
                for (int i = 0; i < this.partyList.Count; i++) {
                    if (this.partyList[i].ownerPlayerId == this.otherPlayer.playerId) {
                        this.rentalCharacterId = this.partyList[i].characterId;
                    }
                }
            }
            
            // questId and battleId are fixed placeholders; party and rewardItems are stored by
            // reference.
            this.battleData = new Dictionary<string, object> {
                {"questId", 1},		                // Dummy
                {"battleId", 7},	                // Dummy
                {"battleMode", 7},
                {"party", this.partyList},			// キャラ
                {"isAutoEnable", true},             // オート
                {"isResultStar", false},
                {"rewardItems", this.rewardItems}   // クリア報酬
            };

            // キャラクター情報送信
            List<int> unitList = new List<int>();
            // The own unit list leaves out the rented character id, so the server receives it only
            // through the rental fields.
            for (int i = 0; i < this.partyList.Count; i++) {
                if (this.partyList[i].characterId != this.rentalCharacterId) {
                    unitList.Add(this.partyList[i].characterId);
                }
            }
            // The response is handled by ReceiveTowerBattleStart, which is what clears waiting.
            Network.Instance.GameServer.Send(PacketMessage.Create(6005, new Dictionary<string, object> {
                {"event_id", this.eventId},
                {"party", new Dictionary<string, object>
                    {
                        {"own", unitList},
                        {"rental_player_id", this.rentalPlayerId},
                        {"rental_character_id", this.rentalCharacterId},
                        {"slot", this.equipmentPresetSlot},
                    }
                },
            }, 30));

            // Tower battles hide the wave timer, wave count, treasure and mana headers and show
            // the pressed state of the auto button.
            GameObject UIRoot = GameObject.Find("UIRoot");
            GameObject waveTime = UIRoot.transform.Find("HeaderArea/WaveTime").gameObject;
            if (waveTime != null) { waveTime.SetActive(false); }

            GameObject waveCount = UIRoot.transform.Find("HeaderArea/WaveCount").gameObject;
            if (waveCount != null) { waveCount.SetActive(false); }

            GameObject tresure = UIRoot.transform.Find("HeaderArea/Tresure").gameObject;
            if (tresure != null) { tresure.SetActive(false); }

            GameObject mana = UIRoot.transform.Find("HeaderArea/Mana").gameObject;
            if (mana != null) { mana.SetActive(false); }

            GameObject autoPress = UIRoot.transform.Find("ButtonAuto/Press").gameObject;
            if (autoPress != null) { autoPress.SetActive(true); }

            // Resumes only after the 6005 handler clears waiting; if that handler shows an error
            // instead, this loop keeps waiting.
            while (this.waiting) {
                // 通信のレスポンスが帰ってくるまで待機
                yield return null;
            }

            // By now battleData also holds battleData, towerData and both status maps added by the
            // handler.
            this.model.InitBattle(this.battleData);

            // 敵をオートにする
            this.model.isAutoEnemyBurst = true;
            // The enemy side uses its burst automatically.
            this.readyForStart = true;
        }

        /// <summary>
        /// Sends the battle result and, for a rented character, the rental commit, then leaves End
        /// to wait for the replies before readyForStart is set again.
        /// </summary>
        public override void BattleEnd(Dictionary<string, object> _params=null)
        {
            // _params goes by ref to the model before any key is read from it, so the keys read
            // below are taken after this call.
            this.model.AddTowerParam(ref _params);

            this.readyForStart = false;

            // Returns before any network traffic if battleData holds no party list.
            List<Character> party = battleData["party"] as List<Character>;
            if (party==null) {
                return;
            }

            LevelUpCharacterUIView.Finalized();

            // Set before sending so that End blocks until ReceiveTowerBattleEnd answers.
            this.waiting = true;

            this.judge = Extensions.ToInt(_params["judge"]);

            for (int i=0; i<party.Count; i++) {
                LevelUpCharacterUIView.AddCharactersParamBeforeResult(party[i]);
            }

            // 通信
            var postStr = Saga.JsonUtils.CustomJson.SerializeObject(new Dictionary<string, object> {
                {"tk", (string)towerClearVerifyKey},
                {"event_id", eventId},
                {"judge", _params["judge"]},
                {"party", new Dictionary<string, object> {
                        { "own", _params["party_own"] },
                        { "rental_player_id", this.rentalPlayerId },
                        { "rental_character_id", this.rentalCharacterId },
                        { "rival", _params["party_rival"] },
                        { "slot", this.equipmentPresetSlot },
                    }
                },
                {"battle", new Dictionary<string, object> {
                        { "own", new Dictionary<string, object> {
                                { "lb", _params["battle_own_lb"] },
                            }
                        },
                        { "rival", new Dictionary<string, object> {
                                { "lb", _params["battle_rival_lb"] },
                            }
                        },
                    }
                },
            });

            // The JSON is encrypted with RC4 under the shared key and sent base64-encoded as the
            // single field enc.
            RC4 rc4 = new RC4 ();
            rc4.SetKey (RSAUtils.SharedKey);
            byte[] byteResult = rc4.Encrypt (postStr);

            string enc = System.Convert.ToBase64String(byteResult);
            Network.Instance.GameServer.Send(PacketMessage.Create(6006, new Dictionary<string, object> {
                { "enc", enc },
            }, 30));
            
            // Starting true means End does not wait on the rental reply when there is no
            // otherPlayer; EndMercenary resets it to false.
            isEndMercenary = true;
            if(this.otherPlayer != null)
                EndMercenary((int)_params["judge"]);

            this.StartCoroutine(End(_params));
        }

        /// <summary>
        /// Waits for the 6006 reply, shows an error and leaves if it failed, then waits for the
        /// rental reply before marking the controller ready again.
        /// </summary>
        private IEnumerator End(Dictionary<string, object> _params) {
            while(this.waiting){
                yield return null;
            }

            if (isError) {
                MessageBox.Show(
                    I18n.Instance.t("error_close_process", "error"), null,
                (sender, resultOK) => {
                    this.BackScene();
                }, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
                yield break;
            }

            while(!isEndMercenary)
                yield return null;
            
            this.readyForStart = true;
            yield break;
        }

        /// <summary>
        /// Adds the event id to the wave parameters and sends them as a log packet (60003), whose
        /// handler returns SUCCESS without reading the reply.
        /// </summary>
        public override void WaveEnd(Dictionary<string, object> _params=null)
        {
            _params.Add("event_id", this.eventId);
            Network.Instance.GameServer.Send(PacketMessage.Create(60003, _params, 30));
        }
        
        /// <summary>
        /// レンタル継続の通信確認
        /// </summary>
        /// <param name="_judge"></param>
        protected void EndMercenary(int _judge)
        {
            // Cleared here so End waits until ReceivedRentalCommitRent sets it again.
            isEndMercenary = false;
            
            int charaId = 0;
            // Uses the same last-match rule as Init to pick the rented character; both
            // cleared_quest and judge carry _judge.
            for(int i = 0; i < partyList.Count; i++){
                if(partyList[i].ownerPlayerId == this.otherPlayer.playerId)
                    charaId = partyList[i].characterId;
            }
            
            string str = MiniJSON.Json.Serialize(new Dictionary<string, object>(){
                {"event_id", eventId},
                {"lend_player_id", otherPlayer.playerId},
                {"character_id", charaId},
                {"sort", rentalSort},
                {"cleared_quest", _judge},
                {"judge", _judge}
            });
            
            // Encrypted the same way as the battle result, but the JSON comes from MiniJSON.
            RC4 rc4 = new RC4 ();
            rc4.SetKey (RSAUtils.SharedKey);
            byte[] byteResult = rc4.Encrypt (str);
            
            string enc = System.Convert.ToBase64String(byteResult);

            Network.Instance.GameServer.Send(PacketMessage.Create(6010, new Dictionary<string, object>{
                {"enc", enc}
            }, 30));
        }
        
        /// <summary>
        /// Offers a follow popup only when a rental player exists, is not yet followed, and the
        /// follow count is below the limit.
        /// </summary>
        public override void BattleResultEnd(Dictionary<string, object> _params=null)
        {
            UnityEngine.Transform UIRoot = UnityEngine.GameObject.Find ("UIRoot/UIPopupRoot").transform;
            FriendsHolder holder = GameManager.Instance.friendsHolder;
            if (otherPlayer != null && !otherPlayer.state.follow && holder.countFollow < holder.limitFollow) {
                PopupManager.Instance.AddImmediately(delegate {
                    FollowConfirmPopup script = FollowConfirmPopup.Show (otherPlayer);
                    script.transform.SetParent (UIRoot.transform, false);
                    return script.gameObject;
                });
            }
        }

        /// <summary>
        /// Returns to the tower scene with the event, tower, last judge and the floor list received
        /// at start.
        /// </summary>
        public override void BackScene()
        {
            var param = new Dictionary<string, object>
            {
                {"event_id", this.eventId},
                {"tower_id", this.towerId},
                {"judge", this.judge},
                {"prev_floor_list", this.prevFloorList},
            };
            SceneManager.Instance.LoadScene(SceneManager.SceneId.TOWER, param);
        }

        /// <summary>
        /// Handles the start reply. On any error or a missing enc field it shows a message and
        /// leaves waiting true, so Init never initializes the battle.
        /// </summary>
        [PacketDispatch(6005)]
        public PacketResult ReceiveTowerBattleStart(IMessage _msg)
        {
            if (!_msg.IsStateOK) {
                if (_msg.StateCode == 2201) {		// 塔イベントマネージャ
                    MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty,
                        (_sender, _result) => {
                            SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
                        }, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
                    return PacketResult.SUCCESS;
                }
                else {
                    MessageBox.Show(
                        I18n.Instance.t("error_connection", "error"),
                        (sender, resultOK) => {this.BackScene();},
                        MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
                    return PacketResult.SUCCESS;
                }
            }

            if (!_msg.MessageData.ContainsKey("enc")) {
                MessageBox.Show(
                    I18n.Instance.t("error_connection", "error"),
                    (sender, resultOK) => {this.BackScene();},
                    MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
                return PacketResult.SUCCESS;
            }

            RC4 rc4 = new RC4 ();
            rc4.SetKey (RSAUtils.SharedKey);
            // Reverses the request encoding: base64 decode, RC4 decrypt with the shared key, then
            // MiniJSON parse.
            byte[] byteResult = Convert.FromBase64String(_msg.MessageData["enc"].ToString());

            var result = (Dictionary<string,object>)MiniJSON.Json.Deserialize(rc4.Decrypt(byteResult));

            // 進行トークン取得
            this.towerClearVerifyKey = result["tk"].ToString();
            
            // 敵の情報
            IList enemyDataList = (IList)result["rival_characters"];

            // Each rival entry optionally receives the shared status revision rate under
            // coordinate_parameters before Enemy.Create builds it.
            foreach (IDictionary value in enemyDataList)
            {
                Dictionary<string, object> enemyData = (Dictionary<string, object>)value;

                // ステータス補正割合
                if (result.ContainsKey("rival_character_status_revision_rate")) {
                    enemyData.Add("coordinate_parameters", result["rival_character_status_revision_rate"]);
                }

                Enemy script = Enemy.Create(enemyData);
                this.enemies.Add(script);
            }

            // 塔は1Wave
            Dictionary<string, object> battleDataParams = new Dictionary<string, object>();
            // Tower battles have one wave, so every enemy goes into wave1.
            battleDataParams.Add("stageId", Extensions.ToInt(result["tower_stage_id"]));
            battleDataParams.Add("wave1", (object)this.enemies);

            this.battleData.Add("battleData", battleDataParams);

            // BP関係
            var battleInfo = (Dictionary<string, object>)result["battle"];
            var myBattleInfo = (Dictionary<string, object>)battleInfo["own"];
            // lb becomes the burst point and init_ac the initial skill point, for both sides.
            this.playerBurstPoint = Extensions.ToInt(myBattleInfo["lb"]);
            this.playerInitSkillPoint = Extensions.ToInt(myBattleInfo["init_ac"]);

            var enemyBattleInfo = (Dictionary<string, object>)battleInfo["rival"];
            this.enemyBurstPoint = Extensions.ToInt(enemyBattleInfo["lb"]);
            this.enemyInitSkillPoint = Extensions.ToInt(enemyBattleInfo["init_ac"]);

            // 塔攻略データ
            var towerBattle = new TowerBattleData();
            // Floor number and type are optional and keep TowerBattleData's defaults when absent.
            if (result.ContainsKey("battle_floor_no")) {
                towerBattle.floorNo = Extensions.ToInt(result["battle_floor_no"]);
            }
            if (result.ContainsKey("type")) {
                towerBattle.type = Extensions.ToInt(result["type"]);
            }
            this.battleData.Add("towerData", towerBattle);

            // キャラクターのパラメータ
            var playerCharaStatusList = new Dictionary<Character, BattleCharacterStatus>();
            // Statuses are built after the skill points are stored, because MakeCharacterStatus
            // reads them.
            foreach (Character info in this.partyList) {
                if (info == null) {
                    continue;
                }
                var status = this.MakeCharacterStatus(info, CharacterConst.PartyType.PLAYER);
                if (status != null) {
                    playerCharaStatusList.Add(info, status);
                }
            }
            this.battleData.Add("playerCharactersStatus", playerCharaStatusList);
            
            // 敵キャラパラメータ
            var enemy1CharaStatusList = new Dictionary<Enemy, BattleCharacterStatus>();
            // Enemies are passed where a Character is expected and use enemyParams together with
            // the enemy init skill point.
            foreach (Enemy info in this.enemies) {
                if (info == null) {
                    continue;
                }
                var status = this.MakeCharacterStatus(info, CharacterConst.PartyType.ENEMY);
                if (status != null) {
                    enemy1CharaStatusList.Add(info, status);
                }
            }
            this.battleData.Add("enemy1CharactersStatus", enemy1CharaStatusList);

            // サーバーから渡ってきたデータを上書き
            if (result.ContainsKey("bgm_type")) {
                this.BgmPostfix = result["bgm_type"].ToString();
            }
            if(result.ContainsKey("battle_timeout_sec")){
                // The wave time limit is added only when the server sends one.
                this.battleData.Add("wave1Time", Extensions.ToInt(result["battle_timeout_sec"]));
            }

            // ------- 乱数系統 ----------
            BattleRandom.Init(Extensions.ToInt(result["seed"]));
            // --------------------------------

            this.waiting = false;
            // waiting is cleared only after battleData and the random seed are set, so Init
            // resumes with complete data on its next frame.
            return PacketResult.SUCCESS;
        }
        
        /// <summary>
        /// Handles the result reply. With code 2201 it goes home and leaves waiting true; with any
        /// other failure it sets isError and clears waiting so End shows the error.
        /// </summary>
        [PacketDispatch(6006)]
        public PacketResult ReceiveTowerBattleEnd(IMessage _msg)
        {
            Utility.VarDump(_msg.MessageData, 5, "object");

            if (!_msg.IsStateOK) {
                if (_msg.StateCode == 2201) {		// 塔イベントマネージャ
                    MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty,
                        (_sender, _result) => {
                            SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
                        }, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
                    return PacketResult.SUCCESS;
                }
                else {
                    this.isError = true;
                    this.waiting = false;
                    return PacketResult.SUCCESS;
                }
            }

            // Cleared in place rather than replaced, so the list held in battleData shows only
            // this battle's rewards.
            this.rewardItems.Clear();

            // 報酬アイテム概要
            if (_msg.MessageData.ContainsKey("results")) {
                // Reads each reward id from the results list; a results value that is not a list
                // is ignored.
                List<object> results = _msg.MessageData["results"] as List<object>;
                if (results != null) {
                    for (int i=0; i<results.Count; i++) {
                        Dictionary<string, object> accessoryData = (Dictionary<string, object>)results[i];
                        this.rewardItems.Add(Extensions.ToInt(accessoryData["id"]));
                    }
                }
            }

            // イベントスコア
            if (_msg.MessageData.ContainsKey("event_score")) {
                this.model.SetResultEventScore((Dictionary<string, object>)_msg.MessageData["event_score"]);
            }
            
            if (_msg.MessageData.ContainsKey("cutin")) {
                Dictionary<string, object> cutin = (Dictionary<string, object>)_msg.MessageData["cutin"];
                if(cutin != null)
                	this.model.SetResultCutin(cutin);
            }
            
            this.waiting = false;
            return PacketResult.SUCCESS;
        }

        [PacketDispatch(6010)]
        public PacketResult ReceivedRentalCommitRent(IMessage _msg)
        {
            // Set before the status check, so End continues even when the rental commit fails;
            // codes other than 2201 return POPUP_FAILURE.
            this.isEndMercenary = true;

            if (!_msg.IsStateOK) {
                if (_msg.StateCode == 2201) {		// 塔イベントマネージャ
                    MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty,
                        (_sender, _result) => {
                            SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
                        }, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
                    return PacketResult.SUCCESS;
                }
                return PacketResult.POPUP_FAILURE;
            }
            return PacketResult.SUCCESS;
        }

        [PacketDispatch(60003)]
        public PacketResult ReceivedLogTowerBattle(IMessage _msg)
        {
            // Returns SUCCESS on both paths.
            if (!_msg.IsStateOK) {
                return PacketResult.SUCCESS;
            }
            return PacketResult.SUCCESS;
        }
    }
}
