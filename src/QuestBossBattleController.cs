/*
 * Turns the quest battle into a single boss encounter. It hides the wave counter, gives every unit
 * BossBattleCharacterAI and uses the boss formation positions for both sides. Players first stand
 * 3 units behind their slots and walk in during the start sequence. A boss enemy sets the camera's
 * scale and view. The wave start waits on the camera's start effect, then fires the passives of
 * both parties and shows the boss HP gauge.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Saga
{
	public class QuestBossBattleController : QuestBattleController
	{
		public QuestBossBattleController(){}

		// 初期化
		public override void initialize()
		{
			// The wave counter UI is hidden before the base initialize runs.
			uiView.waveCount.SetActive(false);
			base.initialize();
		}

		/// <summary>
		//  プレイヤーパーティの初期化用
		/// </summary>
		protected override void InitPlayerParty()
		{
			base.InitPlayerParty();

			// ボスバトルの味方の配置を行う
			for(int i = 0; i < model.partyManager.playerParty.Count; ++i)
			{
				Actor actor = (Actor)model.partyManager.playerParty[i];
				CharacterBaseController controller = actor.controller as CharacterBaseController;

				Vector3 formationPos = model.partyManager.GetHeroFormationBossBattlePosition(i);
				// Each player first stands 3 units left of its boss slot (−x); step 3 of
				// RunBattleWaveStart moves it onto the slot.
				Vector3 pos = formationPos - Vector3.right * 3;

				controller.model.SetPosition(pos.x, pos.y, pos.z);

				// AI
				actor.logic = new BossBattleCharacterAI(model, controller.model);
			}
		}

		/// <summary>
		/// 戦闘開始状態のウェーブ初期化
		/// </summary>
		public override void InitBattleWaveStart()
		{
			// 敵パーティ情報初期化
			BattlePartyManager partyManager = model.partyManager;
			partyManager.ResetParty(CharacterConst.PartyType.ENEMY);
			// Unlike the base, this wave start does not reset the enemy wave counter and gives no
			// heal between waves.
			partyManager.enemyParty = partyManager.enemyStackParty[model.waveCount];

			// パーティの準備
			model.partyManager.InitFormationPosition(model.GetNowWavePosition());

			// This starts at 1 and becomes the boss's scale once the boss is placed, so every
			// enemy after it is positioned for that size.
			float formationPosX = 1;
			float actionDelta = 1f;
			// 敵キャラクター一覧を取得し、配置変更を行う
			for(int i = 0; i < partyManager.enemyParty.Count; ++i)
			{
				Actor actor = partyManager.enemyParty[i];
				CharacterBaseController controller = actor.controller as CharacterBaseController;
				controller.view.SetActive(true);
				InitActor(actor);
				controller.model.SetParamMana(model.RewardMana / model.TotalEnemiesNum);

				controller.model.actionDeltaTime *= actionDelta;
				actionDelta -= 0.1f;

				// AI
				actor.logic = new BossBattleCharacterAI(model, controller.model);

				Vector3 pos = model.partyManager.GetEnemyFormationBossBattlePosition(i, formationPosX);

				if(controller.model.info.IsBoss)
				{
					controller.model.SetScale(controller.model.info.scale);
					if(controller.model.info.scale != 1)
					{
						// A scaled boss is pushed right by scale times its collider radius: scale
						// 2 with radius 0.5 adds 1.0 to x.
						pos.x += controller.model.info.scale * controller.view.GetCharacterController.radius;
					}
					controller.model.SetPosition(pos.x, pos.y, pos.z);
					controller.model.SetFormationPosition(pos);
					// カメラにボスのサイズを設定
					int id = model.CameraId;
					BossCameraController camController = cameraController as BossCameraController;
					// The stored camera id is cast to the boss camera enum, and the camera gets
					// the boss view and model for framing.
					camController.SetBossCameraId((BattleConst.QuestBattleBossCameraId)id);
					camController.SetBossView(controller.view);
					camController.SetBossModel(controller.model);
					formationPosX = controller.model.info.scale;
				}
				else
				{
					controller.model.SetPosition(pos.x, pos.y, pos.z);
					controller.model.SetFormationPosition(pos);
					// Enemies that are not the boss are placed directly and start in the BURST
					// animation.
					controller.model.SetAnimation(CharacterConst.CharacterState.BURST);
				}
			}

			actionDelta = 1f;
			List<Actor> players = model.partyManager.playerParty;
			for(int i = 0; i < players.Count; ++i)
			{
				Actor actor = players[i];
				if(actor == null) continue;
				if(!actor.controller.IsEnable()) continue;

				CharacterBaseModel model = actor.model as CharacterBaseModel;
				// Players get no heal or cleanup here; they only get their formation reset, next
				// action and attack gauge, plus the same 0.1 stagger as in the base.
				model.ResetFormationPosition();

				// 次の行動を設定
				model.SetNextAction(0);

				// ターン経過ゲージを設定する
				model.SetAttackDeltaMax();

				model.actionDeltaTime *= actionDelta;
				actionDelta -= 0.1f;
			}

			model.WaveInit();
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
					waveInitPhase++;
					break;

				case 1:
					// カメラのウェーブ初期化
					if(!cameraController.IsStartEffectEnd)
					{
						waveInitPhase++;
					}
					break;
				case 2:
					// ウェーブエフェクト表示
					SoundPlayer.Instance.PlaySE( SoundPlayer.SE.BATTLE_START );
					// The boss-battle effect is always shown, whatever the wave number.
					uiView.ShowBattleEffect("boss_battle");
					waveInitPhase++;
					break;
				case 3:
					for(int i = 0; i < model.partyManager.playerParty.Count; ++i)
					{
						Actor actor = model.partyManager.playerParty[i];

						if(!actor.controller.IsEnable()) continue;

						CharacterBaseModel m = actor.model as CharacterBaseModel;

						// 配置位置の取得
						Vector3 pos = model.partyManager.GetHeroFormationBossBattlePosition(i);

						m.ChangePhaseWaveMove(pos.x, pos.y, pos.z);
						m.SetFormationPosition(pos);
					}

					// Both parties' passives fire here every time, unlike the base, which fires
					// player passives only on wave 1.
					UsePassiveSkill(CharacterConst.PartyType.PLAYER);
					UsePassiveSkill(CharacterConst.PartyType.ENEMY);

					StartCoroutine( cameraController.RunBattleStartCamera() );
					waveInitTime = 1.2f;
					waveInitPhase++;
					break;

				case 4:
					waveInitTime -= Time.deltaTime;
					if(waveInitTime <= 0f)
					{
						// The boss HP gauge is shown only when the main wave phase begins, 1.2 s
						// after the start camera.
						uiView.bossHpGuage.transform.parent.gameObject.SetActive(true);
						SetNextWavePhase(BattleConst.QuestBattleWavePhase.BATTLE_WAVE_MAIN);
						waveInitPhase++;
					}
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Same keys as the base plus "camera_id", which InitBattleWaveStart later reads through
		/// model.CameraId; battleId 2 marks the boss battle.
		/// </summary>
		protected override Dictionary<string, object> CreateGameParameter()
		{
			var quest = Singleton<Quest>.Instance;
			var parameter = new Dictionary<string, object> {
				{"questId",       quest.GetQuestId    ()},
				{"battleData",    quest.GetBattleData ()},
				{"party",         partyList             },
				{"battleId",      2                     },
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
				{"spendStamina",        quest.spendStamina},
				{"camera_id",			Singleton<Quest>.Instance.cameraId}
			};
			return parameter;
		}
	} // QuestBossBattleController
} // Saga
