/*
 * Runs a standard quest battle on top of BattleController, from the start request to the return to
 * the quest map. BattleStart saves the party and rental data, then the Init coroutine waits for
 * the quest to be ready, gathers each wave's enemies and builds the model. The per-frame wave code
 * does two things: it places both parties with staggered action timers, and it steps
 * RunBattleWaveStart through a counter in waveInitPhase. BattleEnd reports the result, sends the
 * rental-end packet when a helper was borrowed, and sets readyForStart again only after both
 * replies have come back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

namespace Saga
{
	public class QuestBattleController : BattleController
	{
		/// <summary>
		/// Party as received in BattleStart under "characterIds"; later reused for the game
		/// parameters, the quest end report and the rental lookup.
		/// </summary>
		protected List<Character> partyList;

		/// <summary>
		/// Helper player the party was borrowed from, or null when none was lent; this decides
		/// whether the rental packet and follow prompt happen.
		/// </summary>
		protected OtherPlayer otherPlayer;
		protected int rentalSort;
		/// <summary>
		/// Static, like highSpeedPlay below, so the setting is shared by every controller instance
		/// and lasts from one battle to the next.
		/// </summary>
		private static bool autoPlay;

		public QuestBattleController(){}

		// 初期化
		public override void initialize()
		{
			// The story controller is set up before base.initialize so its listeners and observers
			// exist before the base controller starts.
			Scheduler scheduler = Singleton<Scheduler>.Instance;

			// ストーリー通知の初期化
			storyController = new BattleStoryController();
			bool result = storyController.Init(model);
			if(result)
			{
				storyController.notify.AddListener(uiView);
				scheduler.AddScheduler(storyController);
				model.notify.AddListener(storyController);

				// 戦闘不能通知の登録
				Singleton<NotificationCenter>.Instance.AddObserver(storyController, "GlobalNotifyBossHp75");
				Singleton<NotificationCenter>.Instance.AddObserver(storyController, "GlobalNotifyBossHp50");
				Singleton<NotificationCenter>.Instance.AddObserver(storyController, "GlobalNotifyBossHp25");
				Singleton<NotificationCenter>.Instance.AddObserver(storyController, "GlobalNotifyBossHp0");
			}
			else
			{
				// A story controller that failed Init is disposed and nulled, so Dispose and the
				// boss-HP notifications skip it.
				storyController.Dispose();
				storyController = null;
			}

			base.initialize();
		}

		// 破棄
		public override void Dispose()
		{
			// Observers are removed before the story controller is disposed, so no boss-HP
			// notification can reach a disposed object.
			base.Dispose();

			// ストーリー制御の破棄
			if(storyController != null)
			{
				Singleton<NotificationCenter>.Instance.RemoveAllObserver(storyController);
				storyController.Dispose();
				storyController = null;
			}
		}

		/// <summary>
		//  プレイヤーパーティの初期化用
		/// </summary>
		protected override void InitPlayerParty()
		{
			// Wave positions must be set before InitFormationPosition, which reads them through
			// GetNowWavePosition.
			model.SetWavePositions(worldView.field);

			model.partyManager.InitFormationPosition(model.GetNowWavePosition());

			for(int i = 0; i < model.partyManager.playerParty.Count; ++i)
			{
				Actor actor = (Actor)model.partyManager.playerParty[i];
				InitActor(actor);
			}

			// バーストストック初期化
			model.AddUltimatePoint(CalculateBattle.UltimateburstStartPoint(model.BattleId));

			// Both the battle phase and the wave phase are queued here, so the first frame after
			// the fade-in runs InitBattleWaveStart.
			SetNextPhase(BattleConst.QuestBattlePhase.BATTLE_WAVE);
			SetNextWavePhase(BattleConst.QuestBattleWavePhase.BATTLE_WAVE_START);

			LoadingManager.Instance.FadeIn(0.2f);
		}

		/// <summary>
		/// 戦闘開始状態のウェーブ初期化
		/// </summary>
		public override void InitBattleWaveStart()
		{
			// The enemy wave counter is reset on every wave except the first.
			if(model.waveCount != 1) model.ResetEnemyWaveCount();

			// 敵パーティ情報初期化
			BattlePartyManager partyManager = model.partyManager;
			partyManager.ResetParty(CharacterConst.PartyType.ENEMY);
			// The stacked party is picked with the current waveCount as the key, so each wave
			// loads its own enemy set.
			partyManager.enemyParty = partyManager.enemyStackParty[model.waveCount];

			// パーティの準備
			model.partyManager.InitFormationPosition(model.GetNowWavePosition());

			// 敵キャラクター一覧を取得し、配置変更を行う
			float actionDelta = 1f;
			for(int i = 0; i < partyManager.enemyParty.Count; ++i)
			{
				Actor actor = partyManager.enemyParty[i];
				CharacterBaseController controller = actor.controller as CharacterBaseController;
				controller.view.SetActive(true);
				InitActor(actor);
				// Each enemy carries an equal share of the reward mana; for example, 100 mana over
				// 5 enemies gives 20 each.
				controller.model.SetParamMana(model.RewardMana / model.TotalEnemiesNum);

				controller.model.actionDeltaTime *= actionDelta;
				// Action timers shrink for each slot: the first enemy keeps 1.0 of its delta, the
				// second 0.9, the third 0.8, and so on, so units do not all act at once.
				actionDelta -= 0.1f;

				// 配置位置の取得
				Vector3 pos = model.partyManager.GetFormationPosition(actor.ActorId, CharacterConst.PartyType.ENEMY, controller.model.info.type);

				// 配置場所の設定
				controller.model.SetFormationPosition(pos);
				controller.view.Destination = pos;

				Animator animator = controller.view.GetComponent<Animator>();
				// A random start frame in the wait animation keeps the enemies from idling in
				// sync.
				animator.Play("wait_switch", 0, UnityEngine.Random.Range(0.0f, 0.9f));
			}

			actionDelta = 1f;
			List<Actor> players = model.partyManager.playerParty;
			for(int i = 0; i < players.Count; ++i)
			{
				Actor actor = players[i];
				// Empty slots and disabled (for example, defeated) members are skipped, so they
				// are neither moved nor healed.
				if(actor == null) continue;
				if(!actor.controller.IsEnable()) continue;

				CharacterBaseModel model = actor.model as CharacterBaseModel;
				model.ResetFormationPosition();
				// 配置位置の取得
				Vector3 pos = this.model.partyManager.GetFormationPosition(actor.ActorId, model.partyType, model.info.type);
				model.ChangePhaseWaveMove(pos.x, pos.y, pos.z);
				// 配置場所の設定
				model.SetFormationPosition(pos);

				// 次の行動を設定
				model.SetNextAction(0);

				// 味方の全体回復
				if(this.model.waveCount != 1)
				{
					List<WaveHealRate> list = GameManager.Instance.master.BattleMaster.Data.gradeWaveHealRate;
					// The heal between waves is looked up by the character's grade; if no row
					// matches, no heal or skill gauge is given, but the heavy points, ailments and
					// effects below are still cleared.
					WaveHealRate waveHealRate = list.Find(x => x.grade == model.info.grade);
					if(waveHealRate != null)
					{
						// HP restored is a percentage of AffectHP: with 1000 HP and a rate of 30,
						// Heal gets 300.
						model.Heal("", (int)(model.AffectHP() * waveHealRate.hp / 100f));
						model.AddSkillPoint(waveHealRate.skillGauge);
					}

					model.heavyPoint = 0;
					model.RemoveAllAilment(false);
					model.RemoveAllEffectParam(false);
				}

				// ターン経過ゲージを設定する
				model.SetAttackDeltaMax();

				model.actionDeltaTime *= actionDelta;
				// The players' stagger restarts at 1.0 and follows the same 0.1 steps as the
				// enemies.
				actionDelta -= 0.1f;
			}

			model.WaveInit();
			// waveInitPhase starts RunBattleWaveStart again from step 0 for this wave.
			waveInitPhase = 0;
		}

		/// <summary>
		/// 戦闘開始
		/// </summary>
		public override void RunBattleWaveStart()
		{
			switch(waveInitPhase)
			{
				case 0:
					// 開始前には常にリセットを行う
					cameraController.WaveInit();
					// Player passive skills fire only on the first wave; enemy passives fire in
					// step 3 of every wave.
					if(model.waveCount == 1) UsePassiveSkill(CharacterConst.PartyType.PLAYER);
					waveInitPhase++;
					break;

				case 1:
					// カメラのウェーブ初期化
					waveInitTime -= Mathf.Min(Time.smoothDeltaTime, 0.05f);
					// The effect and its timer are set only when the leftover timer has already
					// run out; the phase advances on this frame either way.
					if(waveInitTime <= 0)
					{
						// ウェーブエフェクト表示
						if(cameraController.waveInitTime > 1.5f) waveInitTime = cameraController.waveInitTime - 1.5f;
						else waveInitTime = cameraController.waveInitTime * 0.65f;

						waveInitTime -= 0.5f;

						// The BGM changes only when the last wave starts.
						if(model.waveCount == model.WaveMaxCount) SoundPlayer.Instance.SetBGM(SoundPlayer.BGM.BATTLE_02);

						string effect = "battle_start";
						// Wave 2 shows "next_wave", wave 3 shows "boss_battle", and any other wave
						// keeps "battle_start".
						switch(model.waveCount)
						{
							case 2:
								effect = "next_wave";
								break;
							case 3:
								effect = "boss_battle";
								break;
						}
						SoundPlayer.Instance.PlaySE( SoundPlayer.SE.BATTLE_START );
						uiView.ShowBattleEffect(effect);
					}
					waveInitPhase++;
					break;
				case 2:
					// ウェーブエフェクト終了待ち
					waveInitTime -= Mathf.Min(Time.smoothDeltaTime, 0.05f);
					if(waveInitTime <= 0) waveInitPhase++;
					break;

				case 3:
					UsePassiveSkill(CharacterConst.PartyType.ENEMY);

					List<Actor> enemies = new List<Actor>();
					// The loop works on a copy of the enemy party, not on the live list.
					enemies.AddRange(model.partyManager.enemyParty);

					for(int i = 0; i < enemies.Count; ++i)
					{
						Actor actor = enemies[i];
						if(!actor.controller.IsEnable()) continue;

						CharacterBaseModel m = actor.model as CharacterBaseModel;
						CharacterBaseView v = actor.view as CharacterBaseView;

						// 配置位置の取得
						Vector3 pos = model.partyManager.GetFormationPosition(actor.ActorId, m.partyType, m.info.type);

						// The view's destination is zeroed while the model is sent to its
						// formation slot through ChangePhaseWaveMove.
						v.Destination = new Vector3(0f, 0f, 0f);
						m.ChangePhaseWaveMove(pos.x, pos.y, pos.z);
					}

					StartCoroutine(cameraController.RunBattleStartCamera());
					// After the start camera begins, a fixed 1.5 s passes before the main wave
					// phase.
					waveInitTime = 1.5f;
					waveInitPhase++;
					break;

				case 4:
					waveInitTime -= Time.deltaTime;
					if(waveInitTime <= 0f)
					{
						SetNextWavePhase(BattleConst.QuestBattleWavePhase.BATTLE_WAVE_MAIN);
						waveInitPhase++;
					}
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// 味方、敵の戦闘不能通知
		/// </summary>
		[GlobalNotification]
		public override void GlobalNotifyDefeatCharacter(string _atkActorId, string _defActorId, int _finishType)
		{
			// The defeated actor's model is read before the base handler runs, so the party type
			// is known once it has handled the defeat.
			Actor actor = model.FindActor(_defActorId);
			CharacterBaseModel actorModel = actor.model as CharacterBaseModel;

			base.GlobalNotifyDefeatCharacter(_atkActorId, _defActorId, _finishType);

			// 敵の場合、報酬エナジーの旗を加算する
			if(actorModel.partyType == CharacterConst.PartyType.ENEMY)
			{
				// The mana added is the reward share for all enemies defeated so far: with 120
				// reward mana, 2 defeated of 6 gives 40; results that round to 0 are not added.
				float energyFlag = model.RewardMana * model.defeatEnemies / model.TotalEnemiesNum;
				int energyFlagInt = (int)Math.Round(energyFlag);
				if(energyFlagInt > 0){ model.AddMana(energyFlagInt); }
			}
		}

		private static bool highSpeedPlay = false;
		public override bool HighSpeedPlay
		{
			get{ return highSpeedPlay; }
			set{ highSpeedPlay = value; }
		}

		public override bool AutoPlay
		{
			get { return autoPlay; }
			set { autoPlay = value; }
		}

		/// <summary>
		/// 戦闘開始
		/// </summary>
		public override void BattleStart(Dictionary<string, object> _params)
		{
			// The rental data is stored before the party check, so it is set even when the battle
			// aborts.
			otherPlayer = Utility.GetTableData<OtherPlayer>(_params, "otherPlayer");
			rentalSort = Utility.GetTableData<int>(_params, "rentalSort");

			partyList = _params["characterIds"] as List<Character>;

			if (partyList == null) {
				// Without a party list the battle does not start; closing the message box returns
				// to the previous scene.
				MessageBox.Show(I18n.Instance.t("error_character_info", "error"), null, (_, resultOK) => BackScene());
				return;
			}

			StartCoroutine(Init(_params));
		}
		
		private IEnumerator Init(Dictionary<string, object> parameter)
		{
			// The quest start is polled once a frame until it is ready, or until state 601 or an
			// error sends the player back.
			Singleton<Quest>.Instance.Start();

			while (!Singleton<Quest>.Instance.readyForStart) {
				if (Singleton<Quest>.Instance.state == 601) {
					MessageBox.Show(I18n.Instance.t("cannot_play_by_max_count", string.Empty), null, (_, resultOK) => BackScene());
					yield break;
				}
				if (Singleton<Quest>.Instance.isError) {
					MessageBox.Show(I18n.Instance.t("error_fail_quest_start", "error"), null, (_, resultOK) => BackScene());
					yield break;
				}
				yield return null;
			}

			// Each party member's damage and skill point are set to 0 before the battle is built.
			foreach (var character in partyList) {
				character.UpdateByServerParameters(
					new Dictionary<string, object> {
						{"damage", 0},
						{"skill_point", 0}
					}
				);
			}

			var rewards = Singleton<Quest>.Instance.GetBattleData();
			if(rewards == null) yield break;
			{
				var num = 1;
				// Enemies are collected from the keys "wave1", "wave2" and so on until a number is
				// missing; null entries and duplicates are skipped.
				while (rewards.ContainsKey("wave" + num))
				{
					var list = (List<Enemy>) rewards["wave" + num];
					foreach (var enemy in list)
					{
						if(enemy == null) continue;
						if(enemies.Contains(enemy)) continue;
				    	enemies.Add(enemy);
					}
					num++;
				}
			}
			
			model.InitBattle(CreateGameParameter());
			// readyForStart is set only after the model has been built from the game parameters.
			readyForStart = true;
		}
		
		/// <summary>
		/// Subclasses override this to change the battle id or add keys; battleId 1 marks a
		/// standard quest battle.
		/// </summary>
		protected virtual Dictionary<string, object> CreateGameParameter()
		{
			var quest = Singleton<Quest>.Instance;
			var parameter = new Dictionary<string, object> {
				{"questId",       quest.GetQuestId    ()},
				{"battleData",    quest.GetBattleData ()},
				{"party",         partyList             },
				{"battleId",      1                     },
			    {"rewardExpPlayer",     quest.GetExpPlayer ()},
			    {"rewardExpCharacter",  quest.GetExpCharacter ()},
			    {"rewardItems",         quest.GetResultItems ()},
			    {"rewardMana",          quest.GetRewardMana ()},
				{"retry",               quest.IsLargeQuest ()},
				{"isResultStar",        quest.IsLargeQuest ()},
				{"isAutoEnable",        true}, 
				{"wave1Time",           quest.wave1Time},
				{"wave2Time",           quest.wave2Time},
				{"wave3Time",           quest.wave3Time},
				{"retireStumina",       quest.retireStamina},
				{"spendStamina",        quest.spendStamina}
			};
			return parameter;
		}

		/// <summary>
		/// 戦闘終了
		/// </summary>
		public override void BattleEnd(Dictionary<string, object> _params = null)
		{
			// The end step has two replies to wait for: the quest end response and, when a helper
			// was lent, the rental reply that sets isEndMercenary back to true.
			readyForStart = false;
			Singleton<Quest>.Instance.End((int)_params["judge"], (int)_params["star"], partyList);
			// This is set true first, so with no helper the End coroutine does not wait for a
			// rental reply.
			isEndMercenary = true;
			if(otherPlayer != null) EndMercenary((int)_params["judge"]);
			StartCoroutine(End());
		}
		
		private IEnumerator End()
		{
			while (Singleton<Quest>.Instance.waiting) yield return null;
			if (Singleton<Quest>.Instance.isError) {
				MessageBox.Show(I18n.Instance.t("error_close_process", "error"), null, (_, resultOK) => BackScene());
				yield break;
			}
			while (!isEndMercenary) yield return null;
			readyForStart = true;
		}

		public override void WaveEnd(Dictionary<string, object> _params = null)
		{
			// Wave logs are not sent while the tutorial quest runs.
			if (Saga.Tutorials.Tutorial.isTutorialQuesting) return;
			Network.Instance.GameServer.Send(PacketMessage.Create(60001, _params, 30));
		}

		[PacketDispatch(60001)]
		public PacketResult ReceivedLogQuestBattle(IMessage _msg){
			if(!_msg.IsStateOK) return PacketResult.SUCCESS;
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// False between sending packet 1305 and receiving its reply.
		/// </summary>
		public bool isEndMercenary { get; protected set; }

		protected void EndMercenary(int _judge)
		{
			if(otherPlayer == null) return;
			
			isEndMercenary = false;
			// The id of the last party member owned by the helper is used; it stays 0 if no member
			// matches.
			int charaId = 0;
			for(int i = 0; i < partyList.Count; ++i)
			{
				if(partyList[i] != null && partyList[i].ownerPlayerId == otherPlayer.playerId)
				{
					charaId = partyList[i].characterId;
				}
			}

			var data = new Dictionary<string, object> {
				{"lend_player_id",  otherPlayer.playerId},
				{"character_id",    charaId             },
				{"sort",            rentalSort          },
				{"cleared_quest",   _judge              },
			};
			string jsonData = Json.Serialize(data);
			// The rental payload is serialized to JSON, RC4-encrypted with the shared key,
			// Base64-encoded and sent as the single "enc" field.
			var rc4 = new RC4(); rc4.SetKey(RSAUtils.SharedKey);
			byte[] enc = rc4.Encrypt(jsonData);
			string encStr = Convert.ToBase64String(enc);

			var parameter = new Dictionary<string, object>{
				{"enc", encStr}	// 暗号化文字列
			};
			Network.Instance.GameServer.Send(PacketMessage.Create(1305, parameter, 30));
		}

		/// <summary>
		/// 助っ人借用終了のレスポンス
		/// </summary>
		[PacketDispatch(1305)]
		public PacketResult ReceivedRentalCommitRent(IMessage _msg)
		{
			// Set before the state check, so a failed reply also releases the End coroutine.
			isEndMercenary = true;
			if(!_msg.IsStateOK) return PacketResult.POPUP_FAILURE;
			return PacketResult.SUCCESS;
		}

		public override void BattleResultEnd(Dictionary<string, object> _params = null)
		{
			var UIRoot = GameObject.Find("UIRoot/UIPopupRoot").transform;
			// クエスト終了後に開放された商店街を表示する
			if (Singleton<Quest>.Instance.isOpendShop)
				PopupManager.Instance.AddImmediately(() =>
				{
					var popup = RandomShopOpenPopup.Show(Singleton<Quest>.Instance.opendShopId);
					popup.transform.SetParent(UIRoot, false);
					return popup.gameObject;
				});

			// 借りた助っ人がフォローされていなくてフォロー枠に空きがある場合は確認ダイアログを表示
			var data = GameManager.Instance.friendsHolder;
			// The follow prompt appears only for a borrowed helper who is not followed yet, and
			// only while the follow count is below its limit.
			if (otherPlayer != null && !otherPlayer.state.follow && data.countFollow < data.limitFollow)
				PopupManager.Instance.AddImmediately(() =>
				{
					var popup = FollowConfirmPopup.Show(otherPlayer);
					popup.transform.SetParent(UIRoot, false);
					return popup.gameObject;
				});
		}

		/// <summary>
		/// 戦闘終了後の遷移
		/// </summary>
		public override void BackScene()
		{
			// Quests without an event id store the chapter, and the character when one is given,
			// so the quest map reopens at the same place.
			if (!Singleton<Quest>.Instance.eventId.HasValue) {
				var parameters = new Dictionary<string, object> {
					{"chapterId", Singleton<Quest>.Instance.chapterId},
				};
				if (Singleton<Quest>.Instance.characterId.HasValue)
					parameters.Add("characterId", Singleton<Quest>.Instance.characterId.Value);
				SceneManager.Instance.StoreSceneData(SceneManager.SceneId.QUEST_MAP, parameters);
			}

			SceneManager.Instance.BackScene();
		}
	} // QuestBattleController
} // Saga
