/*
 * Runs a guild battle against a boss as a single wave. It places both parties, points the boss
 * camera at the boss and then steps a phase counter on each call through the camera intro, the
 * party entrance, passive skills and the main phase. BattleStart sends a start request, and the
 * Init coroutine waits on `waiting` until the 8022 handler decrypts the reply and clears it; only
 * then is the model initialized and readyForStart set. BattleEnd encrypts and sends the result,
 * and End waits on the 8023 handler in the same way. On a win, NextScene shows a boss-defeat
 * dialog before moving on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network = Saga.Network;

namespace Saga
{
	/// <summary>
	/// ギルドバトルボスバトルコントローラー
	/// </summary>
	public class GuildBattleBossBattleController : GuildBattleBattleController
	{
		/// <summary>
		/// 初期化
		/// </summary>
		public override void initialize()
		{
			// ウェーブ表示を非表示にする
			uiView.waveCount.SetActive( false );
			base.initialize();
		}

		/// <summary>
		/// プレイヤーパーティ初期化
		/// </summary>
		protected override void InitPlayerParty()
		{
			base.InitPlayerParty();
			// After the base setup, each hero is placed 3 units lower on x than its boss-battle
			// formation slot. Phase 4 of RunBattleWaveStart later moves it back to that slot, so
			// the heroes enter by walking in. For example, a slot at x = 2 starts at x = -1. Each
			// hero also gets the boss-battle AI.
			for(int i = 0; i < model.partyManager.playerParty.Count; ++i)
			{
				Actor actor = model.partyManager.playerParty[i];
				CharacterBaseController controller = (CharacterBaseController)actor.controller;
				Vector3 pos = model.partyManager.GetHeroFormationBossBattlePosition( i );
				pos.x -= 3.0f;
				controller.model.SetPosition( pos.x, pos.y, pos.z );
				actor.logic = new BossBattleCharacterAI( model, controller.model );
			}
		}

		/// <summary>
		/// 次のシーンへ
		/// </summary>
		public override void NextScene()
		{
			if( judge == BattleConst.Judge.WIN )
			{
				// Takes the first enemy flagged as boss. If none is flagged, null is passed to the
				// dialog.
				Enemy bossEnemy = null;
				foreach( Enemy enemy in enemies )
				{
					if( enemy.IsBoss )
					{
						bossEnemy = enemy;
						break;
					}
				}

					// base.NextScene runs only from the dialog's callback, so the scene changes
					// after the dialog closes.
					GuildBattleRivalBossDestroyDialog.Show(   // キングタイドをやっつけよう画面出力
					() => {
						base.NextScene();
					},
					bossEnemy   // ボスの情報を渡して吹き出しを作る
				);
			}
			else
			{
				base.NextScene();
			}
		}

		/// <summary>
		/// ボス戦ウェーブ初期化開始
		/// </summary>
		public override void InitBattleWaveStart()
		{
			BattlePartyManager partyManager = model.partyManager;
			// Clears the enemy party, then swaps in the stacked party for the current wave index.
			partyManager.ResetParty( CharacterConst.PartyType.ENEMY );
			partyManager.enemyParty = partyManager.enemyStackParty[model.waveCount];
			model.partyManager.InitFormationPosition( model.GetNowWavePosition() );
			// ボスのtweenScale調整
			// 初期は一番手前になるように & 雑魚は後衛から順序良く出るように
			float tweenScaleMax = 1.0f;
			// tweenScale starts at 1 and drops by 0.1 per actor. Actor 0 keeps its
			// actionDeltaTime, actor 1 gets 0.9 times it, actor 2 gets 0.8 times, and so on, so
			// the actors act one after another.
			float tweenScale    = 1.0f;
			for(int i = 0; i < partyManager.enemyParty.Count; ++i)
			{
				Actor actor = partyManager.enemyParty[i];
				CharacterBaseController controller = (CharacterBaseController)actor.controller;
				controller.view.SetActive( true );
				InitActor( actor );
				// Mana is the reward mana divided by the total enemy count, for example 100 over 4
				// gives 25 per enemy.
				controller.model.SetParamMana( ( model.RewardMana / model.TotalEnemiesNum ) );
				// actionDeltaTime 調整
				controller.model.actionDeltaTime *= tweenScale;
				tweenScale -= 0.1f;
				
				actor.logic = new BossBattleCharacterAI(model, controller.model);
				// tweenScaleMax is 1.0 until the boss is processed and then becomes the boss's
				// scale. Enemies listed after the boss are therefore positioned using the boss's
				// scale.
				Vector3 pos = model.partyManager.GetEnemyFormationBossBattlePosition(i, tweenScaleMax);

				// ボス動き調整
				if( controller.model.info.IsBoss )
				{
					controller.model.SetScale( controller.model.info.scale );
					// ボス出現位置をカメラ位置に補正
					if( controller.model.info.scale != 1.0f )
					{
						// Shifts the boss along x by its scale times its CharacterController
						// radius. Scale 2 with radius 0.5 adds 1.0.
						pos.x += controller.model.info.scale * controller.view.GetCharacterController.radius;
					}
					controller.model.SetPosition( pos.x, pos.y, pos.z );
					controller.model.SetFormationPosition( pos );
					// カメラの調整
					BattleConst.QuestBattleBossCameraId cameraId = BattleConst.QuestBattleBossCameraId.MONSTAR_BIG;
					// GuildBattleBossCameraController で固定化しないとボス開始時に動かせしまう
					GuildBattleBossCameraController bossCameraController = (GuildBattleBossCameraController)cameraController;
					// The cast requires cameraController to be a GuildBattleBossCameraController;
					// any other type throws InvalidCastException. The boss view is handed to the
					// camera to frame it.
					bossCameraController.SetBossCameraId( cameraId );
					bossCameraController.SetBossView( controller.view );
					tweenScaleMax = controller.model.info.scale;
				}
				else
				{
					controller.model.SetPosition( pos.x, pos.y, pos.z );
					controller.model.SetFormationPosition( pos );
					// Ordinary enemies start in the BURST animation; the boss keeps its current
					// animation.
					controller.model.SetAnimation( CharacterConst.CharacterState.BURST );
				}
				Animator animator = controller.view.GetComponent<Animator>();
				// A random start point between 0 and 0.9 of the idle clip keeps the enemies from
				// idling in sync.
				animator.Play( "wait_switch", 0, UnityEngine.Random.Range( 0.0f, 0.9f ) );
			}
			// プレイヤーParty の　tweenScale調整 後衛からでるように
			tweenScale = 1.0f;
			// Null or disabled heroes are skipped. Each remaining hero has its formation reset,
			// its next action set to 0 and its attack timer maxed, then is staggered with the same
			// 0.1 step as the enemies.
			List<Actor> playerParty = model.partyManager.playerParty;
			for(int i = 0, count = playerParty.Count; i < count; ++i)
			{
				Actor actor = playerParty[i];
				if( actor == null ) continue;
				if( !actor.controller.IsEnable() ) continue;
				CharacterBaseModel controllerModel = (CharacterBaseModel)actor.model;
				controllerModel.ResetFormationPosition();
				controllerModel.SetNextAction(0);
				controllerModel.SetAttackDeltaMax();
				// actionDeltaTime 調整
				controllerModel.actionDeltaTime *= tweenScale;
				tweenScale -= 0.1f;
			}
			// Negative burst points are clamped to 0 before they are added.
			model.AddUltimatePoint(playerBurstPoint >= 0 ? playerBurstPoint : 0);
			model.AddUltimatePointEnemy(enemyBurstPoint >= 0 ? enemyBurstPoint : 0);
			model.WaveInit();
			// Resets the phase so RunBattleWaveStart begins at case 0.
			waveInitPhase = 0;
		}

		/// <summary>
		/// ボスのActorを取得
		/// </summary>
		private Actor GetBossActor()
		{
			// Returns the first boss in the enemy party, or null if there is none.
			for(int i = 0; i < model.partyManager.enemyParty.Count; ++i)
			{
				Actor actor = model.partyManager.enemyParty[i];
				CharacterBaseModel actorModel = (CharacterBaseModel)actor.model;
				if( actorModel.info.IsBoss )
				{
					return actor;
				}
			}
			return null;
		}

		/// <summary>
		/// ボス戦ウェーブ初期化中
		/// </summary>
		public override void RunBattleWaveStart()
		{
			// Called repeatedly. Cases 1, 3 and 5 can hold for several calls until their condition
			// is met. After case 5 the phase is 6, which matches no case, so later calls do
			// nothing.
			switch( waveInitPhase )
			{
			case 0:		// カメラ開始
				// MonoX から StartCoroutineしないと動かない
				StartCoroutine( cameraController.RunBattleStartCamera() );
				waveInitPhase ++;
				break;
			case 1:		// カメラ終了待ち
				GuildBattleBossCameraController gbCameraController = (GuildBattleBossCameraController)cameraController;
				// Waits for the camera to report that it is finished, then resets the camera and
				// model wave state.
				if( gbCameraController.IsFinished )
				{
					cameraController.WaveInit();
					model.WaveInit();
					waveInitPhase ++;
				}
				break;
			case 2:		// プレイヤー パーティ開始ISSUSはカメラ終了は待たない
				// Each step counts at most 0.05 s, so one slow frame cannot cut the wait short.
				waveInitTime -= Mathf.Min( Time.smoothDeltaTime, 0.05f );	// 手打ち
				if( waveInitTime <= 0.0f )
				{
					// The wait is recalculated only if it has already run out. With a camera time
					// of 3.0 it becomes 1.5 - 0.5 = 1.0; with 1.0 it becomes 0.65 - 0.5 = 0.15.
					// The phase advances in this call either way.
					if( cameraController.waveInitTime > 1.5f )
					{
						waveInitTime = cameraController.waveInitTime - 1.5f;
					}
					else
					{
						waveInitTime = cameraController.waveInitTime * 0.65f;
					}
					waveInitTime -= 0.5f;	// ボスはすぐ登場させる
				}
				waveInitPhase ++;
				break;
			case 3:		// パーティ登場演出待ち
				waveInitTime -= Mathf.Min( Time.smoothDeltaTime, 0.05f );	// 手打ち
				if( waveInitTime <= 0.0f )
				{
					waveInitPhase ++;
				}
				break;
			case 4: 	// 位置を元に戻す＋パッシブスキル開始
				// Each enabled hero moves from its offset start back to its formation slot.
				for(int i = 0, count = model.partyManager.playerParty.Count; i < count; ++i)
				{
					Actor actor = model.partyManager.playerParty[i];
					if( !actor.controller.IsEnable() ) continue;
					CharacterBaseModel controllerModel = (CharacterBaseModel)actor.model;
					Vector3 pos = model.partyManager.GetHeroFormationBossBattlePosition( i );
					controllerModel.ChangePhaseWaveMove( pos.x, pos.y, pos.z );
					controllerModel.SetFormationPosition( pos );
				}
				// Enemy passive skills are applied before the player's.
				UsePassiveSkill( CharacterConst.PartyType.ENEMY );
				UsePassiveSkill( CharacterConst.PartyType.PLAYER );
				waveInitTime = 1.5f;
				waveInitPhase ++;
				break;
			case 5: 	// 待ちタイム＋メインフェーズ開始
				// This 1.5 s pause uses uncapped deltaTime.
				waveInitTime -= Time.deltaTime;
				if( waveInitTime <= 0.0f )
				{
					// ボスのHP取得してuiView.bossHpGuageと同期
					Actor boss = GetBossActor();
					if( boss != null )
					{
						CharacterBaseModel bossModel = (CharacterBaseModel)boss.model;
						// The boss HP gauge is shown with the boss's max HP and its current HP
						// truncated to int. If there is no boss, the gauge is left as it was.
						uiView.bossHpGuage.transform.parent.gameObject.SetActive( true );
						uiView.SetBossHP( bossModel.info.hp, (int)bossModel.currentHp );
					}
					SetNextWavePhase( BattleConst.QuestBattleWavePhase.BATTLE_WAVE_MAIN );
					waveInitPhase ++;
				}
				break;
			}
		}

		/// <summary>
		/// バトルスタート
		/// </summary>
		/// <param name='_params'>
		/// _params.
		/// </param>
		public override void BattleStart( Dictionary<string,object> _params = null)
		{
			// Without a packet handler, an error box is shown and the player is sent back to the
			// previous scene.
			if (packetHandler == null)
			{
				MessageBox.Show( I18n.Instance.t("error_unexpected", "error"), string.Empty, delegate(object sender, MessageBoxConst.MsgBoxResult result)
				{
					BackScene();
				}, TextAnchor.UpperCenter);
				return;
			}

			// targetCellId is optional; if absent, it keeps its current value.
			if (_params.ContainsKey("targetCellId")) {
				targetCellId = _params["targetCellId"].ToInt();
			}

			// Stored for Init, which passes it to the model once the server replies.
			this.battleData = new Dictionary<string, object>()
			{
				{ "questId", 1 },
				{ "battleId", 9 },
				{ "battleMode", 9 },
				{ "party", _params["characterIds"] as List<Character> },
				{ "isAutoEnable", true },
				{ "isResultStar", false }
			};

			HideHeaderArea();

			GameObject UIRoot = GameObject.Find("UIRoot");
			GameObject buttonAuto = UIRoot.transform.Find("ButtonAuto/Press").gameObject;
			if (buttonAuto != null) {
				buttonAuto.SetActive(true);
			}

			// Set before the send; ReceiveeKingBattleStart clears it.
			waiting = true;

			// The request carries the target cell and the IDs of the chosen characters.
			Network.Instance.GameServer.Send(PacketMessage.Create( 8022,
				new Dictionary<string,object>(){
					{"target_cell_id",targetCellId},
					{"party",new Dictionary<string, object>{
							{"own",MakeCharacterIds(_params["characterIds"] as List<Character>)}
						}
					},
				}, 30));
			StartCoroutine(Init());
		}

		private IEnumerator Init()
		{
			// Polls once per frame until the start reply arrives.
			while(waiting){
				yield return null;
			}

			this.model.InitBattle( battleData );
			model.isAutoEnemyBurst = true;	// ギルドバトルでは　敵の激化を常に使う
			readyForStart = true;
		}

		/// <summary>
		/// バトルエンド
		/// </summary>
		/// <param name='_params'>
		/// _params.
		/// </param>
		public override void BattleEnd(Dictionary<string,object> _params = null)
		{
			// AddGuildBattleParam writes guild battle values into _params by ref before judge is
			// read from them.
			model.AddGuildBattleParam( ref _params );
			readyForStart = false;
			LevelUpCharacterUIView.Finalized();
			// Records each party unit's stats before the result for the level-up view.
			foreach (Character item in model.PartyUnits)
			{
				LevelUpCharacterUIView.AddCharactersParamBeforeResult(item);
			}

			// Kept for End and NextScene.
			judge = (BattleConst.Judge)_params["judge"];

			// クライアントでも勝利・敗北を送信
			var sendData = new Dictionary<string, object>(){
				{ "gbk",guildBattleClearVerifyKey },
				{ "target_cell_id", targetCellId },
				{ "judge", _params["judge"] },
				{ "character_ids", MakeCharacterIds( model.PartyUnits ) },
				{ "party", new Dictionary<string, object>{
						{ "own", _params["party_own"] },
						{ "rival", _params["party_rival"] },
					}
				},
			};
			// The result is serialized to JSON, RC4-encrypted with the shared key and
			// Base64-encoded; only this enc field is sent.
			var json = Saga.JsonUtils.CustomJson.SerializeObject( sendData );
			RC4 rc4 = new RC4();
			rc4.SetKey(RSAUtils.SharedKey);
			byte[] encBytes = rc4.Encrypt(json);
			string enc = System.Convert.ToBase64String(encBytes);

			waiting = true;

			Network.Instance.GameServer.Send(PacketMessage.Create( 8023, new Dictionary<string,object>(){
					{"enc",enc},
				}, 30));
			StartCoroutine(End());
		}

		private IEnumerator End()
		{
			while(waiting){
				yield return null;
			}
			// isError is set by ReceiveKingBattleEnd on an unhandled failure. The player is
			// returned to the previous scene, and readyForStart stays false.
			if( isError ) {
				MessageBox.Show( I18n.Instance.t("error_close_process", "error"), (string)null, delegate(object sender, MessageBoxConst.MsgBoxResult resultOK)
				{
					BackScene();
				}, TextAnchor.MiddleCenter);
				yield break;
			}
			if( judge == BattleConst.Judge.WIN ){
				// A win sets the completion rate to 1.
				updateCompleteRate = 1;
			}
			readyForStart = true;
		}

		/// <summary>
		/// ギルドバトルバトルスタート受信
		/// </summary>
		/// <param name='_msg'>
		/// _msg.
		/// </param>
		[PacketDispatch(8022)]
		public PacketResult ReceiveeKingBattleStart(IMessage _msg)
		{
			// Listed state codes show the message for that code; other failures show a generic
			// connection error. Every failure path returns to the previous scene, and `waiting` is
			// left set, so Init never continues.
			if (!_msg.IsStateOK) {
				if(_msg.StateCode == 8020 || _msg.StateCode == 8021) {
					MessageBox.Show( _msg.StateCode, delegate(object _sender, MessageBoxConst.MsgBoxResult _result)
					{
						BackScene();

					}, MessageBoxConst.MsgBoxButton.OK);
					return PacketResult.SUCCESS;
				} else if(_msg.StateCode == 8035 || _msg.StateCode == 8003 || _msg.StateCode == 8018) {
					MessageBox.Show( _msg.StateCode, delegate(object _sender, MessageBoxConst.MsgBoxResult _result)
					{
						BackScene();

					}, MessageBoxConst.MsgBoxButton.OK);
					return PacketResult.SUCCESS;
				}
				MessageBox.Show( I18n.Instance.t("error_connection", "error"), delegate(object sender, MessageBoxConst.MsgBoxResult result)
				{
					BackScene();
				});
				return PacketResult.SUCCESS;
			}

			// A success reply without enc is treated as a connection error.
			if (_msg.MessageData.ContainsKey("enc") == false) {
				MessageBox.Show( I18n.Instance.t("error_connection", "error"), delegate(object sender, MessageBoxConst.MsgBoxResult result)
				{
					BackScene();
				});
				return PacketResult.SUCCESS;
			}

			RC4 rc4 = new RC4();
			rc4.SetKey(RSAUtils.SharedKey);
			// Reverses the BattleEnd encoding: Base64 decode, RC4 decrypt with the shared key,
			// then JSON parse.
			byte[] encBytes = System.Convert.FromBase64String(_msg.MessageData["enc"].ToString());
			var battleStartData = (Dictionary<string, object>)MiniJSON.Json.Deserialize(rc4.Decrypt(encBytes));

			// ここでボスの個体値の取り出し
			SetGuildBattleBattleStartParameter( battleStartData );

			// Releases the Init coroutine.
			waiting = false;
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// ギルドバトルバトルエンド受信
		/// </summary>
		/// <param name='_msg'>
		/// _msg.
		/// </param>
		[PacketDispatch(8023)]
		public PacketResult ReceiveKingBattleEnd(IMessage _msg)
		{
			if(!_msg.IsStateOK){
				// These two codes show a dialog and go back while leaving `waiting` set. Other
				// failures set isError and release End so it can show its error.
				if(_msg.StateCode == 8035 || _msg.StateCode == 8018 ) {
					MessageBox.Show( _msg.StateCode, delegate(object _sender, MessageBoxConst.MsgBoxResult _result)
					{
						BackScene();
					}, MessageBoxConst.MsgBoxButton.OK);
					return PacketResult.SUCCESS;						
				}else{
					isError = true;
					waiting = false;
					return PacketResult.SUCCESS;
				}
			}

			// results is optional; the model is updated only when it is present.
			if( _msg.MessageData.ContainsKey("results") ){
				List< object >results = _msg.MessageData["results"] as List< object >;
				model.SetGuildBattleResults( results );
			}

			waiting = false;
			return PacketResult.SUCCESS;
		}

	}
}
