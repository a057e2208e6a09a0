/*
 * Runs an arena fight against another player's party that always plays automatically and is driven
 * by server packets. BattleStart stores the match data, requests the rival's party and builds the
 * arena UI. The 1803 reply decrypts the rival characters, the seed and the "ak" value, then
 * initializes the model and sets readyForStart. InitPlayerParty and InitBattleWaveStart place both
 * parties, and RunBattleWaveStart steps through a camera intro and a countdown before the main
 * wave phase. BattleEnd sends the encrypted result, and its 1804 reply fills the ranking and
 * reward entries in battleData that BattleResultEnd reads to show the outcome.
 */
using Matrix;
using MiniJSON;
using Saga.JsonUtils;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class ArenaBattleController : BattleController, IDisposable, BattleUIView.IUIViewListener, NotifyHandler.INotifyListener
	{
		/// <summary>
		/// Static, so the speed setting is shared by every instance and carries over from one arena
		/// battle to the next for the life of the process.
		/// </summary>
		static bool highSpeedPlay = false;

		/// <summary>
		/// Match data built in BattleStart and extended later: the start reply adds "battleData",
		/// and the end reply adds the ranking and reward entries that BattleResultEnd reads.
		/// </summary>
		private Dictionary<string, object> battleData;
		private GameObject newRecord;
		private Transform rankingTransform;

		/// <summary>
		/// The player's own ranking. It is taken from "own_ranking" at start and replaced by
		/// "ranking" from the end reply, and BattleResultEnd shows it when no "updateRanking" entry
		/// arrived.
		/// </summary>
		private int currentRanking;

		private Text textBestRanking;

		/// <summary>
		/// Holds the "ak" value from the decrypted start reply, which is sent back as "ak" in the
		/// BattleEnd payload.
		/// </summary>
		private String arenaClearVerifyKey;

		protected override void InitPlayerParty()
		{
			base.InitPlayerParty();

			for (int i = 0; i < this.model.partyManager.playerParty.Count; i++)
			{
				Actor actor = this.model.partyManager.playerParty[i];
				CharacterBaseController controller = actor.controller as CharacterBaseController;
				Vector3 destination = this.model.partyManager.GetHeroFormationArenaBattlePosition(i);
				// Each hero starts 5.5 units further along negative x than its arena formation
				// slot. Case 4 of RunBattleWaveStart later hands each hero its formation position
				// through ChangePhaseWaveMove.
				destination.x -= 5.5f;
				controller.model.SetPosition(destination.x, destination.y, destination.z);
			}
		}

		public override void InitBattleWaveStart()
		{
			BattlePartyManager partyManager = this.model.partyManager;
			partyManager.ResetParty(CharacterConst.PartyType.ENEMY);
			// Clears the enemy side, then takes the prepared enemy party for the current
			// waveCount. In the arena, battleData holds only "wave1".
			partyManager.enemyParty = partyManager.enemyStackParty[this.model.waveCount];

			this.model.partyManager.InitFormationPosition(this.model.GetNowWavePosition());
			float timefraction = 1f;
			for (int i = 0; i < partyManager.enemyParty.Count; i++)
			{
				Actor actor = partyManager.enemyParty[i];
				CharacterBaseController controller = actor.controller as CharacterBaseController;
				controller.view.SetActive(true);
				this.InitActor(actor);
				// Each enemy gets RewardMana divided by TotalEnemiesNum as its mana parameter.
				controller.model.SetParamMana(this.model.RewardMana / this.model.TotalEnemiesNum);
				// timefraction scales actionDeltaTime down by 0.1 per slot: the first enemy keeps
				// 1.0 of its value, the second 0.9 and the third 0.8, so actors in different slots
				// start on different action timers.
				controller.model.actionDeltaTime = (float)controller.model.actionDeltaTime * timefraction;
				timefraction -= 0.1f;

				Vector3 formationPosition = this.model.partyManager.GetEnemyFormationArenaBattlePosition(i);
				controller.model.SetFormationPosition(formationPosition);
				controller.view.Destination = formationPosition;
				Animator animator = controller.view.GetComponent<Animator>();
				// Starting the idle state at a random point between 0 and 0.9 of its length keeps
				// the enemies from animating in step.
				animator.Play("wait_switch", 0, UnityEngine.Random.Range(0f, 0.9f));
			}

			// Resets the scale for the player side. Null or disabled heroes are skipped before the
			// decrement, so the next enabled hero gets the same fraction.
			timefraction = 1f;
			List<Actor> specialList = new List<Actor>(this.model.partyManager.playerParty);
			for (int a = 0; a < specialList.Count; a++)
			{
				Actor actor = specialList[a];
				if (actor == null) continue;
				if (actor.controller.IsEnable() == false) continue;
				CharacterBaseModel cModel = actor.model as CharacterBaseModel;
				cModel.ResetFormationPosition();
				cModel.SetAttackDeltaMax();
				cModel.actionDeltaTime = (float)cModel.actionDeltaTime * timefraction;
				timefraction -= 0.1f;
			}

			// Both sides begin with the same ultimate-burst points, computed from the model's
			// BattleId.
			this.model.AddUltimatePoint(CalculateBattle.UltimateburstStartPoint(this.model.BattleId));
			this.model.AddUltimatePointEnemy(CalculateBattle.UltimateburstStartPoint(this.model.BattleId));

			this.ultimateburstController.AddSkillData(CharacterConst.PartyType.ENEMY);

			// Restarts the RunBattleWaveStart sequence from its first phase.
			waveInitPhase = 0;
		}

		/// <summary>
		/// Each call advances at most one phase. After phase 5 no case matches, so later calls do
		/// nothing until InitBattleWaveStart resets waveInitPhase.
		/// </summary>
		public override void RunBattleWaveStart()
		{
			switch (this.waveInitPhase)
			{
				// Phase 0 starts the camera intro coroutine. Phase 1 waits until the arena camera
				// reports that it has finished, then initializes the camera and the model for the
				// wave.
				case 0:
					base.StartCoroutine(this.cameraController.RunBattleStartCamera());
					this.waveInitPhase++;
					break;

				case 1:
					ArenaCameraController arenaCameraController = this.cameraController as ArenaCameraController;
					if (arenaCameraController.IsFinished)
					{
						this.cameraController.WaveInit();
						this.model.WaveInit();

						this.waveInitPhase++;
					}
					break;

				case 2:
					// Clamping the step to 0.05 keeps one long frame from skipping most of the
					// wait. When the timer has run out, it is reloaded from the camera's
					// waveInitTime: a camera time of 2.0 gives 2.0 - 1.5 - 0.5 = 0.0, while 1.0
					// gives 1.0 * 0.65 - 0.5 = 0.15.
					this.waveInitTime -= Mathf.Min(Time.smoothDeltaTime, 0.05f);
					if (this.waveInitTime <= 0f)
					{
						if (this.cameraController.waveInitTime > 1.5f)
						{
							this.waveInitTime = this.cameraController.waveInitTime - 1.5f;
						}
						else
						{
							this.waveInitTime = this.cameraController.waveInitTime * 0.65f;
						}

						this.waveInitTime -= 0.5f;
					}

					// The phase advances whether or not the timer was reloaded, so a timer still
					// above zero carries its remaining value into phase 3.
					this.waveInitPhase++;
					break;

				case 3:
					this.waveInitTime -= Mathf.Min(Time.smoothDeltaTime, 0.05f);
					if (this.waveInitTime <= 0f)
					{
						this.waveInitPhase++;
					}
					break;

				case 4:
					// Passive skills fire for the enemy side before the player side.
					this.UsePassiveSkill(CharacterConst.PartyType.ENEMY);
					this.UsePassiveSkill(CharacterConst.PartyType.PLAYER);

					List<Actor> actors = new List<Actor>();
					actors.AddRange(this.model.partyManager.enemyParty);
					actors.AddRange(this.model.partyManager.playerParty);
					for (int a = 0; a < actors.Count; a++)
					{
						Actor actor = actors[a];
						if (actor.controller.IsEnable() == false) continue;

						CharacterBaseModel model = actor.model as CharacterBaseModel;
						CharacterBaseView view = actor.view as CharacterBaseView;

						Vector3 formationPosition = this.model.partyManager.GetFormationPosition(actor.ActorId, model.partyType, model.info.type);
						// Each enabled actor on both sides gets a zero view destination and its
						// formation position through ChangePhaseWaveMove. The 1.5 second timer set
						// below is then counted down in phase 5.
						view.Destination = new Vector3(0, 0, 0);
						model.ChangePhaseWaveMove(formationPosition.x, formationPosition.y, formationPosition.z);
					}

					this.waveInitTime = 1.5f;
					this.waveInitPhase++;
					break;

				case 5:
					// This countdown uses Time.deltaTime without the 0.05 clamp used in phases 2
					// and 3.
					this.waveInitTime -= Time.deltaTime;
					if (this.waveInitTime <= 0f)
					{
						this.SetNextWavePhase(BattleConst.QuestBattleWavePhase.BATTLE_WAVE_MAIN);
						this.waveInitPhase++;
					}
					break;
			}
		}

		public override bool HighSpeedPlay
		{
			get { return highSpeedPlay; }
			set { highSpeedPlay = value; }
		}

		/// <summary>
		/// Arena fights are always automatic: the getter returns true and assignments are ignored.
		/// </summary>
		public override bool AutoPlay
		{
			get { return true; }
			set { }
		}

		/*****
		 * バトル開始
		 * 
		 * @param	_params		パラメータ(任意)
		 */
		public override void BattleStart(Dictionary<string, object> _params = null)
		{
			// With no packet handler, the method shows an error that returns to the arena scene on
			// OK, and it builds nothing.
			if (this.packetHandler == null)
			{
				MessageBox.Show(I18n.Instance.t("error_unexpected","error"), "", delegate (object sender, MessageBoxConst.MsgBoxResult result)
				{
					this.BackScene();
				}, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
				return;
			}

			// _params must hold questId, battleId, characterIds, ranking, playerId, playerName,
			// own_ranking, iconId and frameId, because the indexer throws on a missing key.
			// "party" keeps the List<Character> passed as "characterIds", and "ranking" is
			// replaced later by the end reply.
			this.battleData = new Dictionary<string, object>()
			{
				{ "questId", _params["questId"].ToInt() },
				{ "battleId", _params["battleId"].ToInt() },
				{ "battleMode", BattleConst.BATTLE_ID_ARENA},
				{ "party", (_params["characterIds"] as List<Character>) },
				{ "isAutoEnable", false },
				{ "IsResultStar", false},
				{ "ranking", _params["ranking"].ToInt()},
				{ "rivalId", _params["playerId"].ToInt()},
				{ "rivalName", _params["playerName"].ToString()}
			};

			// Requests the match with the ranking and player id from _params.
			// ReceiveArenaBattleStart handles the reply and sets readyForStart.
			Network.Instance.GameServer.Send(PacketMessage.Create(1803, new Dictionary<string, object>(){
				{ "ranking", _params["ranking"].ToInt()},
				{ "player_id", _params["playerId"].ToInt()}
			}, 30));

			this.currentRanking = _params["own_ranking"].ToInt();
			GameObject uiroot = GameObject.Find("UIRoot");

			// Hides the header items and the pause button, and shows the auto button's lock icon
			// and pressed state, matching AutoPlay, which is always true.
			GameObject headerWaveTime = uiroot.transform.Find("HeaderArea/WaveTime").gameObject;
			if(headerWaveTime != null) headerWaveTime.SetActive(false);

			GameObject headerWaveCount = uiroot.transform.Find("HeaderArea/WaveCount").gameObject;
			if(headerWaveCount != null) headerWaveCount.SetActive(false);

			GameObject headerTresure = uiroot.transform.Find("HeaderArea/Tresure").gameObject;
			if(headerTresure != null) headerTresure.SetActive(false);

			GameObject headerMana = uiroot.transform.Find("HeaderArea/Mana").gameObject;
			if(headerMana != null) headerMana.SetActive(false);

			GameObject buttonPause = uiroot.transform.Find("HeaderArea/ButtonPause").gameObject;
			if(buttonPause != null) buttonPause.SetActive(false);

			GameObject buttonAutoLock = uiroot.transform.Find("ButtonAuto/LockIcon").gameObject;
			if(buttonAutoLock != null) buttonAutoLock.SetActive(true);

			GameObject buttonAutoPress = uiroot.transform.Find("ButtonAuto/Press").gameObject;
			if(buttonAutoPress != null) buttonAutoPress.SetActive(true);

			TotalAttackValuesPopup totalAttackValuesPopup = uiroot.transform.Find("UIPopupRoot/ResultView/TotalAttackValuesPopup").GetComponent<TotalAttackValuesPopup>();
			if(totalAttackValuesPopup != null) totalAttackValuesPopup.SetRivalPlayerName(_params["playerName"].ToString());

			GameObject prefab = Resources.Load<GameObject>("UI/Arena/Arenabattlefight");
			GameObject fightView = GameObject.Instantiate(prefab) as GameObject;
			if(fightView != null)
			{
				fightView.SetActive(false);
				fightView.name = fightView.name.Replace("(Clone)", string.Empty);
				fightView.transform.SetParent(uiroot.transform, false);
			}

			// The ArenaPlayerName prefab is instantiated twice, as "PlayerName" for the local
			// player and "RivalName" for the rival. Each copy gets an avatar icon at x = -70
			// scaled to 0.8 and is left inactive.
			prefab = Resources.Load<GameObject>("UI/Arena/ArenaPlayerName");
			GameObject playerNameView = GameObject.Instantiate(prefab) as GameObject;
			if(playerNameView != null)
			{
				playerNameView.name = "PlayerName";
				playerNameView.transform.SetParent(uiroot.transform, false);

				AvatarIcon avatarIcon = AvatarHelper.CreateIcon(GameManager.GetPlayer().iconId, GameManager.GetPlayer().iconFrameId, GameManager.GetPlayer().playerId);
				if(avatarIcon != null)
				{
					avatarIcon.transform.localPosition = new Vector3(-70f, 0f, 0);
					avatarIcon.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
					avatarIcon.transform.SetParent(playerNameView.transform.Find("IconEmitter").transform, false);
				}

				playerNameView.transform.Find("PlayerName").GetComponent<StyledText>().text = GameManager.GetPlayer().name;
				playerNameView.SetActive(false);
			}

			playerNameView = GameObject.Instantiate(prefab) as GameObject;
			if(playerNameView != null)
			{
				playerNameView.name = "RivalName";
				playerNameView.transform.SetParent(uiroot.transform, false);

				AvatarIcon avatarIcon = AvatarHelper.CreateIcon(_params["iconId"].ToInt(), _params["frameId"].ToInt(), _params["playerId"].ToInt());
				if(avatarIcon != null)
				{
					avatarIcon.transform.localPosition = new Vector3(-70f, 0f, 0);
					avatarIcon.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
					avatarIcon.transform.SetParent(playerNameView.transform.Find("IconEmitter").transform, false);
				}

				playerNameView.transform.Find("PlayerName").GetComponent<StyledText>().text = _params["playerName"].ToString();
				playerNameView.SetActive(false);
			}

			prefab = Resources.Load<GameObject>( "UI/Arena/NewRecord");
			this.newRecord = GameObject.Instantiate( prefab ) as GameObject;
			if ( this.newRecord != null )
			{
				this.newRecord.SetActive( false );
				this.newRecord.name = this.newRecord.name.Replace( "(Clone)", string.Empty );
				this.newRecord.transform.SetParent( uiroot.transform.Find("UIPopupRoot/ResultView").transform, false );
				// The NewRecord view sits under ResultView, but its Ranking child is moved into
				// the Win panel at y = -200 and takes the place of LineReward, which is hidden.
				// The best-ranking text shows "-" while arenaHighestRanking is 0, and otherwise
				// shows that ranking in the "place" format.
				this.rankingTransform = this.newRecord.transform.Find("Ranking").transform;
				if ( this.rankingTransform != null )
				{
					uiroot.transform.Find("UIPopupRoot/ResultView/Win/LineReward").gameObject.SetActive( false );
					this.rankingTransform.SetParent( uiroot.transform.Find("UIPopupRoot/ResultView/Win").transform, false );
					this.rankingTransform.localPosition = new Vector3(0f, -200f, 0f);
					this.rankingTransform.gameObject.SetActive( false );

					Transform t = this.rankingTransform.Find("LatestRank/TextRank");
					if ( t != null )
					{
						this.textBestRanking = t.GetComponent<StyledText>();
						this.textBestRanking.text = string.Format( I18n.Instance.t("place", string.Empty), ( GameManager.GetPlayer().arenaHighestRanking == 0 ) ? "-" : GameManager.GetPlayer().arenaHighestRanking.ToString() );
					}
				}
			}

			ArenaCameraController arenaCameraController = this.cameraController as ArenaCameraController;
			// The arena camera receives UIRoot. RunBattleWaveStart later casts cameraController to
			// ArenaCameraController the same way.
			arenaCameraController.SetUIData(uiroot.transform);
		}

		/*****
		 * ウエーブ終了
		 * 
		 * @param	_params		パラメータ(任意)
		 */
		public override void WaveEnd(Dictionary<string, object> _params = null)
		{
			// Forwards _params unchanged. ReceivedBattleLog sets readyForStart when the reply has
			// an OK state.
			Network.Instance.GameServer.Send(PacketMessage.Create(60002, _params, 30));
		}

		/*****
		 * バトル終了
		 * 
		 * @param	_params		パラメータ(任意)
		 */
		public override void BattleEnd(Dictionary<string, object> _params = null)
		{
			// readyForStart stays false until ReceiveArenaBattleEnd handles the server's reply.
			this.readyForStart = false;

			List<int> characterIdList = new List<int>();
			List<Character> party = this.battleData["party"] as List<Character>;
			// With no party list, the method returns before sending, so no reply will set
			// readyForStart again.
			if(party == null) return;

			// Clears the level-up view with Finalized, records each party member's parameters
			// before the result, and collects the character ids for the payload.
			LevelUpCharacterUIView.Finalized();
			for(int i = 0; i < party.Count; i++)
			{
				LevelUpCharacterUIView.AddCharactersParamBeforeResult(party[i]);
				characterIdList.Add(party[i].characterId);
			}

			// _params must contain "judge", while "decision" is added only when present.
			var aSendDictionary = new Dictionary<string, object> { { "ak", arenaClearVerifyKey }, { "judge", _params["judge"] }, { "character_ids", characterIdList } };
			if(_params.ContainsKey("decision"))
			{
				aSendDictionary.Add("decision", _params["decision"].ToInt());
			}

			// The payload is serialized to JSON, RC4-encrypted with RSAUtils.SharedKey,
			// Base64-encoded and sent as the single "enc" field. ReceiveArenaBattleStart reads its
			// reply with the same scheme in reverse.
			String msg = CustomJson.SerializeObject(aSendDictionary);
			RC4 rc4 = new RC4();
			rc4.SetKey(RSAUtils.SharedKey);

			byte[] aEncryptData = rc4.Encrypt(msg);
			String enc = Convert.ToBase64String(aEncryptData);

			Network.Instance.GameServer.Send(PacketMessage.Create(1804, new Dictionary<string, object> { { "enc", enc } }, 30));
		}

		/*****
		 * バトル結果終了
		 * 
		 * @param	_params		パラメータ(任意)
		 */
		public override void BattleResultEnd(Dictionary<string, object> _params = null)
		{
			// The best-ranking label switches to "bestRanking" from the end reply when the server
			// sent one.
			if(this.textBestRanking != null && this.battleData.ContainsKey( "bestRanking" ) )
			{
				this.textBestRanking.text = string.Format( I18n.Instance.t("place", string.Empty), this.battleData["bestRanking"].ToInt() );
			}

			NewRecordUIView newRecordUIView = this.newRecord.GetComponent<NewRecordUIView>();

			if ( !this.battleData.ContainsKey( "updateRanking" ) )
			{
				// In that case the view shows only currentRanking, which the end reply set.
				if ( newRecordUIView != null )
				{
					newRecordUIView.SetResultRanking( this.currentRanking );
				}
				// update ranking がセットされていない（＝ランキング更新なし）
				return;
			}
			
			if ( newRecordUIView == null )
				return;

			// SetRecord reads ranking, updateRanking, bestRanking and both rewards. The rewards
			// default to 0 in ReceiveArenaBattleEnd, but "bestRanking" must have arrived for the
			// indexer to find it.
			newRecordUIView.SetRecord( this.battleData["ranking"].ToInt(), this.battleData["updateRanking"].ToInt(), this.battleData["bestRanking"].ToInt(), this.battleData["reward_gem"].ToInt(), this.battleData["reward_mana"].ToInt() );
			newRecordUIView.Show();
		}

		/*****
		 * アリーナ画面へ戻る
		 * 
		 */
		public override void BackScene()
		{
			SceneManager.Instance.LoadScene(SceneManager.SceneId.ARENA);
		}

		#region PACKET_RESPONSE
		/// <summary>
		/// Answers the match request from BattleStart. Every path returns SUCCESS. Error states and
		/// a reply without "enc" show a message that returns to the arena scene, and readyForStart
		/// is not set on those paths.
		/// </summary>
		[PacketDispatch(1803)]
		public PacketResult ReceiveArenaBattleStart(IMessage _msg)
		{
			if(!_msg.IsStateOK)
			{
				// A level-limit state gets its own message, and any other error state shows the
				// connection error.
				if(_msg.StateCode == StateConst.STATE_ARENA_LEVEL_LIMIT)
				{
					MessageBox.Show(I18n.Instance.t("error_level_not_enough","error"), delegate(object sender, MessageBoxConst.MsgBoxResult result)
					{
						this.BackScene();
					});
				}
				else
				{
					MessageBox.Show(I18n.Instance.t("error_connection","error"), delegate(object sender, MessageBoxConst.MsgBoxResult result)
					{
						this.BackScene();
					});
				}

				return PacketResult.SUCCESS;
			}

			if(!_msg.MessageData.ContainsKey("enc"))
			{
				MessageBox.Show(I18n.Instance.t("error_connection","error"), delegate(object sender, MessageBoxConst.MsgBoxResult result)
				{
					this.BackScene();
				});
				return PacketResult.SUCCESS;
			}

			// The "enc" payload is Base64-decoded and RC4-decrypted with RSAUtils.SharedKey into a
			// JSON object, the scheme BattleEnd uses when sending.
			RC4 rc4 = new RC4();
			rc4.SetKey(RSAUtils.SharedKey);

			byte[] decrypt = Convert.FromBase64String(_msg.MessageData["enc"].ToString());
			var json = (Dictionary<string, object>)Json.Deserialize(rc4.Decrypt(decrypt));

			var waveData = new Dictionary<string, object>();
			// Every entry of "rival_characters" becomes an Enemy in this.enemies. Together they
			// form the only wave, "wave1", with "arena_stage_id" as its stage.
			var enemyDictionaryList = (System.Collections.IList)json["rival_characters"];

			foreach (System.Collections.IDictionary characterData in enemyDictionaryList)
			{
				Enemy enemy = Enemy.Create((Dictionary<string, object>)characterData);
				this.enemies.Add(enemy);
			}

			waveData.Add("stageId", json["arena_stage_id"].ToInt());
			waveData.Add("wave1", this.enemies);
			this.battleData.Add("battleData", waveData);

			this.arenaClearVerifyKey = json["ak"].ToString();

			// BattleRandom is initialized from the server's "seed" before the model is built from
			// battleData.
			BattleRandom.Init(json["seed"].ToInt());
			if(json.ContainsKey("arena_battle_decision"))
			{
				var arena_battle_decision = json["arena_battle_decision"].ToInt();	// 1：判定切れ
				if(arena_battle_decision == 1)
				{
					isJudgmentTimeout = true;
				}
			}

			// The model is initialized only after all server data is in battleData, and then auto
			// play and automatic enemy bursts are switched on.
			this.readyForStart = true;
			this.model.InitBattle(this.battleData);
			this.model.autoPlay = true;
			this.model.isAutoEnemyBurst = true;

			return PacketResult.SUCCESS;
		}

		[PacketDispatch(1804)]
		public PacketResult ReceiveArenaBattleEnd(IMessage _msg)
		{
			// Answers BattleEnd. An error state shows a message that loads the arena scene and
			// leaves readyForStart false.
			if(!_msg.IsStateOK)
			{
				MessageBox.Show(I18n.Instance.t("error_connection","error"), "", delegate (object sender, MessageBoxConst.MsgBoxResult result)
				{
					SceneManager.Instance.LoadScene(SceneManager.SceneId.ARENA);
				}, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
				return PacketResult.SUCCESS;
			}

			// The optional ranking entries are added only when present, which BattleResultEnd
			// checks with ContainsKey. Both reward entries are always written and default to 0.
			if ( _msg.MessageData.ContainsKey( "update_ranking_num" ) )
			{
				this.battleData.Add( "updateRanking", _msg.MessageData["update_ranking_num"].ToInt() );
			}
			if ( _msg.MessageData.ContainsKey( "origin_best_arena_ranking" ) )
			{
				this.battleData.Add( "bestRanking", _msg.MessageData["origin_best_arena_ranking"].ToInt() );
			}

			this.battleData["reward_gem"] = 0;
			if ( _msg.MessageData.ContainsKey( "best_ranking_reward_gem" ) )
			{
				this.battleData["reward_gem"] = _msg.MessageData["best_ranking_reward_gem"].ToInt();
			}
			this.battleData["reward_mana"] = 0;
			if ( _msg.MessageData.ContainsKey( "best_ranking_reward_mana" ) )
			{
				this.battleData["reward_mana"] = _msg.MessageData["best_ranking_reward_mana"].ToInt();
			}

			// The reply's "ranking" replaces the value taken from _params in BattleStart and also
			// becomes currentRanking.
			this.battleData["ranking"] = _msg.MessageData["ranking"].ToInt();
			this.currentRanking = _msg.MessageData["ranking"].ToInt();
			this.readyForStart = true;

			return PacketResult.SUCCESS;
		}

		[PacketDispatch(60002)]
		public PacketResult ReceivedBattleLog(IMessage _msg)
		{
			// Answers WaveEnd. A non-OK state is ignored and leaves readyForStart unchanged.
			if(!_msg.IsStateOK)return PacketResult.SUCCESS;

			this.readyForStart = true;

			return PacketResult.SUCCESS;
		}
		#endregion
	}
}
