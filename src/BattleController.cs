/*
 * Runs one battle scene frame by frame. It links the battle model, UI view, world view and camera
 * through NotificationCenter observers, then drives a two-level state machine: a battle phase, and
 * inside BATTLE_WAVE a wave phase. SetNextPhase and SetNextWavePhase run the matching Init method
 * before storing the new phase, and Run and RunBattleWave dispatch per-frame work on the stored
 * phase; every transition and frame ends by flushing BattleLogicManager commands against the
 * model. Global notifications (skill creation, hits, bursts, defeats) and UI callbacks feed these
 * transitions, while coroutines play timed sequences such as results, cut-ins, finishing blows and
 * wave changes. initialize must run before Update does anything, and Dispose tears everything down
 * in a fixed order.
 */
namespace Saga
{
	using System;
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using Saga.Tutorials;
	using UnityEngine.Events;

	/// <summary>
	/// バトルの制御に関するクラス
	/// </summary>
	public class BattleController : MonoBehaviour, System.IDisposable, BattleUIView.IUIViewListener, NotifyHandler.INotifyListener
	{
		/// <summary>
		/// Shared battle state: current and next phases, wave timer, burst gauges, parties and the
		/// skillUsers list that gates skill-effect pauses. Update, OnDrawGizmos and most handlers
		/// return early or do nothing useful once Dispose has set this to null.
		/// </summary>
		public BattleModel model;
		public QuestBattleScene questBattleScene; // クエストバトルシーンへの参照
		/// <summary>
		/// Registered in initialize as the observer for damage text, treasure, burst-button and
		/// combo notifications, and as a listener on the model's notify channel.
		/// </summary>
		public BattleUIView uiView;
		public BattleWorldView worldView; // UI以外の表示オブジェクト
		public BattleCameraController cameraController;
		public UltimateburstController ultimateburstController;
		public BattleStoryController storyController;

		private string bgmPostfix; // 終盤のwaveに差し掛かったタイミングでつけたい
		public string BgmPostfix {
			// Both null and "0" mean no postfix; any other value gets a leading underscore, so "2"
			// becomes "_2".
			get { return bgmPostfix == null || bgmPostfix == "0" ? null : "_" + bgmPostfix; }
			set { bgmPostfix = value; }
		}

		protected float waveInitTime;
		protected int waveInitPhase;

		/// <summary>
		/// Set by FinishingBlow. While it is non-null, RunBattleWaveMain no longer treats a zero
		/// wave timer as a loss, and BattleEndProgress gives this actor the first victory position
		/// and the win voice.
		/// </summary>
		protected string finishingActorId; // トドメを刺したキャラクターのID

		// 自動実行時のトビヒザ間隔
		protected bool autoActionSkillEnable = true;
		/// <summary>
		/// Gates that stop the next automatic action skill on each side. They are cleared when one
		/// fires and reopened by AutoSkillInterval / AutoSkillIntervalEnemy about one second later,
		/// which allows at most one automatic action skill per side per interval.
		/// </summary>
		protected bool autoActionSkillEnableEnemy = true;
		// 自動実行時のアルティメットバースト間隔
		protected float autoUltimateCounter = 0;
		/// <summary>
		/// Burst countdowns: 0 means idle, 1.0 is set when a burst becomes available, and the value
		/// is reduced by deltaTime until it reaches 0 or below, at which point AutoUltimate /
		/// AutoUltimateEnemy fires and the counter goes back to 0. Starting a countdown needs both
		/// counters idle, so the two sides never count down at the same time.
		/// </summary>
		protected float autoUltimateCounterEnemy = 0;

		// FPS関連
		protected ArrayList fpss;
		/// <summary>
		/// fpss holds the per-frame FPS samples of the current window, and fpsDelta holds the
		/// seconds gathered in that window.
		/// </summary>
		protected float fpsDelta;
		/// <summary>
		/// Mean FPS of the last completed window. It is passed to battleValuesTotals.GetParameter
		/// at each wave end and battle end.
		/// </summary>
		protected float fpsAvg;

		protected List<Enemy> enemies = new List<Enemy>();

		protected bool isJudgmentTimeout = false;	// 時間切れ時に残りhpで勝敗の判定をするか
		/// <summary>
		/// 0 until judged. RunBattleWaveMain sets 2 when a timeout with surviving players is
		/// decided on remaining counts, and 1 when players outnumber enemies. BattleEndProgress
		/// sends it as "decision" for battle ids 5 and 8.
		/// </summary>
		protected int judgmentResult = 0;			// 判定結果

		/// <summary>
		/// Obtained and registered in Awake and unregistered in Dispose, so packets route to this
		/// controller for its lifetime.
		/// </summary>
		protected SessionBase.EventHandler packetHandler;
		/// <summary>
		/// Used by RetryLoadScene when the retry data has no "slot" entry or its slot value is 0.
		/// </summary>
		protected int slot;

		// ウエーブ終了時の自動進行用カウンタ
		private float autoCount;

		/// <summary>
		/// Handle of the latest SkillCutInEffect coroutine, kept so GlobalNotifySkillCancel,
		/// FinishStart and GlobalNotifyUltimateBurst can stop it before it restores layers or shows
		/// the skill name.
		/// </summary>
		private Coroutine skillStartEndEffect;

		/// <summary>
		/// バトルを開始できる状態になったかどうかフラグ。
		/// 開始前に非同期処理したい時などに用いる。
		/// </summary>
		public bool readyForStart { get; protected set; }

		// Use this for initialization
		private void Awake()
		{
			// Registration happens in Awake, before initialize, so packets can arrive before the
			// model and views are wired.
			packetHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetHandler);
			
			fpss = new ArrayList();
			fpsDelta = 0f;
			fpsAvg = 0f;
		}

		// バトル開始シーケンス
		public virtual void BattleStart(Dictionary<string, object> _params = null)
		{
		}

		/// <summary>
		/// スキルデータがロードされるのを待つ
		/// バトル開始前に呼ばれる
		/// </summary>
		public virtual IEnumerator WaitForLoadSkillData()
		{
			// Collects every enemy's action, passive and auto skills, drops nulls, then polls once
			// per frame until every collected skill reports isReady. With no enemies or no skills
			// the count check (0 < 0) fails at once and the coroutine ends without yielding.
			var skills = new List<Skill>();
			for( var i=0 ; i<this.enemies.Count ; i++ )
			{
				var enemy = this.enemies[i];
				if( enemy == null ) continue;
				skills.Add( enemy.GetActionSkill() );
				skills.AddRange( enemy.GetsPassiveSkill() );
				skills.AddRange( enemy.GetsAutoSkill() );
			}
			skills.RemoveAll( skill => skill == null );

			var isWait = true;
			while( isWait )
			{
				var count = 0;
				for( var i=0 ; i<skills.Count ; i++ )
				{
					Skill skill = skills[i];
					if( skill.isReady ) count++;
				}

				if( count < skills.Count ) yield return null;
				else isWait = false;
			}
			
			yield break;
		}

		// バトル終了シーケンス
		public virtual void BattleEnd( Dictionary<string, object> _params = null)
		{
		}

		// Waveの終了
		public virtual void WaveEnd(Dictionary<string, object> _params = null)
		{
		}

		// バトルリザルト終了シーケンス
		public virtual void BattleResultEnd(Dictionary<string, object> _params = null)
		{
		}

		/// <summary>
		/// 次のシーンへ移動
		/// </summary>
		public virtual void NextScene()
		{
			// NextScene falls back to BackScene here, so a subclass that overrides only BackScene
			// also covers NextScene.
			BackScene();
		}

		// シーン終了
		public virtual void BackScene()
		{
		}

		// 高速再生に変更
		public virtual bool HighSpeedPlay {
			get
			{
				// This base version never reflects the model: it reports false, and its setter
				// discards the value. NotifyHighSpeedPlay and NotifyAutoBattle therefore only
				// change the model flags unless a subclass overrides these properties.
				return false;
			}
			set
			{
			}
		}

		// 自動実行に変更
		public virtual bool AutoPlay {
			get
			{
				return false;
			}
			set
			{
			}
		}
		
		// 初期化
		public virtual void initialize()
		{
			// The order matters. The burst controller and observers are set up first, then
			// BattleLogicManager receives the model, then wave positions are set, which
			// GetNowWavePosition and InitPlayerParty read. InitPlayerParty comes last because its
			// SetNextPhase calls already execute commands against the model.
			ultimateburstController = new UltimateburstController();
			ultimateburstController.Init(model);

			NotificationCenter notify = NotificationCenter.Instance;

			// The six notification names below are handled by the [GlobalNotification] methods of
			// this class. Dispose removes them with RemoveAllObserver.
			notify.AddObserver(this, "GlobalNotifyAttackHitCheck");
			notify.AddObserver(this, "GlobalNotifySkillCreate");
			notify.AddObserver(this, "GlobalNotifySkillCancel");
			notify.AddObserver(this, "GlobalNotifyUltimateburstEnd");
			notify.AddObserver(this, "GlobalNotifyUltimateBurst");
			notify.AddObserver(this, "GlobalNotifyDefeatCharacter");

			// Character dialogue, treasure, arrow and scenario-ailment notifications go straight
			// to the model.
			notify.AddObserver(model, "GlobalNotifyShowCharacterSerif");
			notify.AddObserver(model, "GlobalNotifyTresureCreate");
			notify.AddObserver(model, "GlobalNotifyTresureRemove");
			notify.AddObserver(model, "GlobalNotifyArrowCreate");
			notify.AddObserver(model, "GlobalNotifyScenarioAddStatusAilment");

			// These four names are handled by BattleUIView; RunBattleWaveMain and other methods
			// here also call two of them directly.
			notify.AddObserver(uiView, "GlobalNotifyShowDamageText");
			notify.AddObserver(uiView, "GlobalNotifyShowTresureItem");
			notify.AddObserver(uiView, "GlobalNotifyChangeUltimateButtonMode");
			notify.AddObserver(uiView, "GlobalNotifyUpdateBurstCombo");

			notify.AddObserver(cameraController, "GlobalNotifyCameraShake");
			notify.AddObserver(cameraController, "GlobalNotifyCameraBlur");
			notify.AddObserver(cameraController, "GlobalNotifyCameraUltimateburst");

			// Makes this controller a listener of the UI's notify channel (it implements
			// BattleUIView.IUIViewListener), while the UI in turn listens to the model's channel.
			uiView.notify.AddListener(this);
			model.notify.AddListener(uiView);
			BattleLogicManager manager = BattleLogicManager.Instance;
			manager.SetBattleModel(model);
			EffectManager.Instance.Initialize();

			// 基準地点・カメラ初期位置の設置
			model.SetWavePositions(worldView.field);
			Vector3 nowWavePos = model.GetNowWavePosition();
			// The camera target is shifted 5.5 units back on x, the same shift InitActor applies
			// to player positions, and placed 0.08 higher and 0.1 nearer on z than the wave
			// position.
			nowWavePos.x -= 5.5f;
			cameraController.CreateCameraTarget(worldView.field, new Vector3(nowWavePos.x, nowWavePos.y + 0.08f, nowWavePos.z - 0.1f));
			
			// Both sides get the same burst charge interval from CalculateBattle.
			model.ultimateInterval = CalculateBattle.UltimateburstChageTime();
			model.ultimateIntervalEnemy = CalculateBattle.UltimateburstChageTime();

			InitPlayerParty();

			// Objects on the FieldObject layer ignore collisions with CI_Image objects and with
			// each other.
			int FIELDOBJECT_LAYER = LayerMask.NameToLayer("FieldObject");
			int CI_IMAGE_LAYER = LayerMask.NameToLayer("CI_Image");
			Physics.IgnoreLayerCollision(FIELDOBJECT_LAYER, CI_IMAGE_LAYER);
			Physics.IgnoreLayerCollision(FIELDOBJECT_LAYER, FIELDOBJECT_LAYER);
		}

		/// <summary>
		/// Teardown runs in a fixed order: coroutines are stopped so result, cut-in and wave
		/// coroutines cannot touch references nulled below; time scale is reset; actors are resumed
		/// from every pause level and disposed; then singletons, observers and views. The
		/// references are nulled last, which makes later Update calls return immediately.
		/// </summary>
		public virtual void Dispose()
		{
			// packetハンドラを念のためここで登録解除しておく
			Network.Instance.UnregisterPacketHandler(packetHandler);

			StopAllCoroutines();
			
			// InitBattleWin slows time to 0.4, and BattleEndProgress restores it only after its
			// first wait, so a battle disposed mid-result would otherwise leave the game slowed.
			Time.timeScale = 1.0f;

			if (model != null)
			{
				// All pause levels are lifted before each actor's Dispose runs.
				model.Resume(Actor.PauseLevel.ALL);
				// キャラクターのDispose処理

				int count = model.partyManager.playerParty.Count;
				for (int i = 0; i < count; i++)
				{
					Actor actor = model.partyManager.playerParty[i];
					if (actor != null)
					{
						actor.Dispose();
					}
				}

				count = model.partyManager.enemyParty.Count;
				for (int i = 0; i < count; i++)
				{
					Actor actor = model.partyManager.enemyParty[i];
					if (actor != null)
					{
						actor.Dispose();
					}
				}
			}

			// シングルトンクラスの初期化
			EffectManager.Instance.Dispose();
			BattleLogicManager.Instance.Dispose();

			// NotificationCenterの初期化
			NotificationCenter notify = NotificationCenter.Instance;
			notify.RemoveAllObserver(this);
			notify.RemoveAllObserver(model);
			notify.RemoveAllObserver(uiView);
			notify.RemoveAllObserver(cameraController);
			notify.RemoveAllObserver(ultimateburstController);

			// 各クラスのDispose
			if (uiView != null)
			{
				uiView.Dispose();
			}

			if (model != null)
			{
				model.Dispose();
			}

			if (worldView != null)
			{
				worldView.Dispose();
			}

			if (cameraController != null)
			{
				cameraController.Dispose();
			}

			if (ultimateburstController != null)
			{
				ultimateburstController.Dispose();
			}

			if (storyController != null)
			{
				// storyController is not among the objects cleared above, so its observers are
				// removed here before it is disposed.
				notify.RemoveAllObserver(storyController);
				storyController.Dispose();
				storyController = null;
			}

			// iTween後片付け
			iTween.Stop();

			// With model null, Update and OnDrawGizmos return at their first check.
			model = null;
			worldView = null;
			uiView = null;
			cameraController = null;
			ultimateburstController = null;
		}

		/// <summary>
		/// The per-frame order is story, effects, phase logic (Run), camera, then FPS sampling.
		/// Nothing runs, FPS sampling included, until model is assigned or after Dispose.
		/// </summary>
		protected virtual void Update()
		{
			// 各クラスの更新
			if (model == null)
			{
				return;
			}

			if (storyController != null)
			{
				storyController.Run();
			}

			EffectManager.Instance.Run();

			Run();

			cameraController.Run();

			CalcFPS();
		}

		/// <summary>
		/// 味方キャラクターの初期設定をする
		/// </summary>
		/// <param name="_actor"></param>
		protected void InitActor(Actor _actor)
		{
			// Places the actor at its formation slot, shifted 5.5 units on x: backwards for
			// players and forwards for every other party type. It then sets dust, the attack
			// interval, the first-wave HP display and the TP bar entry. Callers must pass actors
			// whose controller is a CharacterBaseController.
			CharacterBaseController placeholderController = _actor.controller as CharacterBaseController;
			placeholderController.view.SetActive(true);

			Vector3 _position = new Vector3();
			_position = model.partyManager.GetFormationPosition(_actor.ActorId, placeholderController.model.partyType, placeholderController.model.info.type);
			if (placeholderController.model.partyType == CharacterConst.PartyType.PLAYER)
			{
				_position.x -= 5.5f;
			}
			else
			{
				_position.x += 5.5f;
			}

			placeholderController.model.SetPosition(_position.x, _position.y, _position.z);
			placeholderController.view.SetDust();

			// キャラクター初期化
			float attackInterval = CalculateCharacterBase.AttackChageTime(placeholderController.model);
			placeholderController.model.SetAttackInterval(attackInterval);

			// 1ウエーブ目でのHPの表示を設定
			this.UpdateCharacterHP(_actor, -placeholderController.model.info.damage, placeholderController.model.info.currentSkillPoint);

			// TP表示バーの初期化
			model.AddAttackValues(placeholderController.model.partyType, placeholderController.model.info.characterId, placeholderController.model.actorId);
		}

		protected virtual void InitPlayerParty()
		{
			// Formation slots are computed from the current wave position before any actor reads
			// them.
			model.partyManager.InitFormationPosition(model.GetNowWavePosition());
			for (int i = 0; i < model.partyManager.playerParty.Count; i++)
			{
				Actor actor = model.partyManager.playerParty[i];
				InitActor(actor);
				var controller = actor.controller as CharacterBaseController;
				var formationPos = model.partyManager.GetFormationPosition(actor.ActorId, controller.model.partyType, controller.model.info.type);
				formationPos.x -= 5.5f;
				controller.model.SetPosition(formationPos.x, formationPos.y, formationPos.z);
				// Every player actor gets a new BossBattleCharacterAI here, replacing whatever
				// logic it had.
				actor.logic = new BossBattleCharacterAI(model, controller.model);
			}

			// ウエーブの開始
			SetNextPhase(BattleConst.QuestBattlePhase.BATTLE_WAVE);
			SetNextWavePhase(BattleConst.QuestBattleWavePhase.BATTLE_WAVE_START);

			// フェードイン
			LoadingManager.Instance.FadeIn(0.2f, false);
		}

		/**
		 * バトルのあるPhase処理に切り替える処理
		 */
		public void SetNextPhase(BattleConst.QuestBattlePhase _phase)
		{
			// 同じPhaseの場合をははじく
			if (model.currentPhase == _phase)
			{
				// Requesting the current phase again is a no-op, so for example a second
				// BATTLE_WIN request does not start a second BattleEndProgress.
				return;
			}

			model.nextPhase = _phase;
			switch (model.nextPhase)
			{
				case BattleConst.QuestBattlePhase.BATTLE_WAVE: break;
				case BattleConst.QuestBattlePhase.PAUSE: InitPaues(); break;
				case BattleConst.QuestBattlePhase.RESUME: InitResume(); break;
				case BattleConst.QuestBattlePhase.ULTIMATE_BURST: InitUltimateburst(); break;
				case BattleConst.QuestBattlePhase.BATTLE_WIN: InitBattleWin(); break;
				case BattleConst.QuestBattlePhase.BATTLE_LOSE: InitBattleLose(); break;
				case BattleConst.QuestBattlePhase.ARENA_BATTLE_START: break;
				case BattleConst.QuestBattlePhase.TOWER_BATTLE_START: break;
				case BattleConst.QuestBattlePhase.PLAY_STORY: break;
			}

			model.currentPhase = model.nextPhase;
			// Queued commands are executed and finished actor updates removed right away, so
			// effects of the transition apply in the same frame.
			BattleLogicManager.Instance.ExecuteCommand(model);
			model.RemoveActorUpdate();
		}

		/**
		 * バトルのあるPhaseの更新処理
		 */
		public void Run()
		{
			// Only BATTLE_WAVE and ULTIMATE_BURST do per-frame work. All other phases just let the
			// command flush below run.
			switch (model.currentPhase)
			{
				case BattleConst.QuestBattlePhase.BATTLE_WAVE: RunBattleWave(); break;
				case BattleConst.QuestBattlePhase.PAUSE: break;
				case BattleConst.QuestBattlePhase.RESUME: break;
				case BattleConst.QuestBattlePhase.ULTIMATE_BURST: ultimateburstController.Run(); break;
				case BattleConst.QuestBattlePhase.BATTLE_WIN: break;
				case BattleConst.QuestBattlePhase.BATTLE_LOSE: break;
				case BattleConst.QuestBattlePhase.ARENA_BATTLE_START: break;
				case BattleConst.QuestBattlePhase.TOWER_BATTLE_START: break;
				case BattleConst.QuestBattlePhase.PLAY_STORY: break;
			}

			BattleLogicManager.Instance.ExecuteCommand(model);
			model.RemoveActorUpdate();
		}

		// ポーズ初期化
		public void InitPaues()
		{
			// Pauses the model at UI_PAUSE level along with effects. NotifyPauseBattle pauses
			// iTween separately.
			model.Pause(Actor.PauseLevel.UI_PAUSE);
			EffectManager.Instance.OnPause();
		}

		// ポーズ再生初期化
		public void InitResume()
		{
			model.Resume(Actor.PauseLevel.UI_PAUSE);
			EffectManager.Instance.OnResume();
			// RESUME is only a pass-through: the battle always goes back to BATTLE_WAVE.
			SetNextPhase(BattleConst.QuestBattlePhase.BATTLE_WAVE);
		}

		// アルティメットバースト初期化
		public void InitUltimateburst()
		{
			// 現在のゲーム進行フェーズを記録
			ultimateburstController.preGamePhase = model.currentPhase;
			// アルティメットバースト演出のステップを最初に
			ultimateburstController.SetNextPhase(UltimateburstController.Phase.ULTIMATEBURST_START);

			SoundPlayer.Instance.PlaySE(SoundPlayer.SE.ULTIMATE_BURST_START);
		}

		// 勝利初期化
		public void InitBattleWin()
		{
			// Slow motion during the win. BattleEndProgress's first WaitForSeconds(1f) runs in
			// scaled time, so it lasts about 2.5 real seconds before time scale returns to 1.
			Time.timeScale = 0.4f;
			StartCoroutine("BattleEndProgress", BattleConst.Judge.WIN);
		}

		// 敗北初期化
		public void InitBattleLose()
		{
			Time.timeScale = 1.0f;
			BattleConst.Judge judge = BattleConst.Judge.FAILED;
			
			// A loss with the wave timer at 0 is reported as TIMEOUT; any other loss is FAILED.
			if (model.waveTimer <= 0)
			{
				judge = BattleConst.Judge.TIMEOUT;
			}
			
			// Started by name, so the string must match the coroutine's method name.
			StartCoroutine("BattleEndProgress", judge);
		}

		/// <summary>
		/// 戦闘終了処理
		/// </summary>
		private IEnumerator BattleEndProgress(BattleConst.Judge _judge)
		{
			// Plays the end of battle. It reports the final wave totals, calls BattleEnd, waits
			// for readyForStart, then plays either the victory staging or the loss result, waits
			// for the result view to finish its steps, and finally checks for level-up unlocks.
			// readyForStart has a protected setter, so only this class or a subclass can end those
			// waits.
			questBattleScene.MultiTouchEnable = false;

			LoadingManager.Instance.ShowLoading(0f);
			// The first argument is 90 minus the remaining wave timer; 25.5 seconds left gives
			// 64.5. Totals are cleared after WaveEnd so nothing is reported twice.
			Dictionary<string, object> _param = model.battleValuesTotals.GetParameter(90f - model.waveTimer, fpsAvg);
			WaveEnd(_param);
			model.battleValuesTotals.Clear();

			GameObject burstName = GameObject.Find("UIRoot/BurstName");
			if (burstName != null)
			{
				burstName.SetActive(false);
			}

			Dictionary<string, object> param = null;

			if (_judge == BattleConst.Judge.WIN) {
				// 初期位置
				var nowWavePosition = model.GetNowWavePosition();
				// Five fixed victory spots, given relative to the current wave position. Slot 0 is
				// kept for the finishing actor.
				Vector3[] positions = { new Vector3(1.1f, 0.0f, -1.4f) + nowWavePosition,  new Vector3(1.19f, 0.0f, 0.61f) + nowWavePosition,  new Vector3(0.5f, 0.0f, -2.8f) + nowWavePosition,
										new Vector3(-1.13f, 0.0f, -1.11f) + nowWavePosition,  new Vector3(-2.04f, 0.0f, -2.96f) + nowWavePosition };

				param = new Dictionary<string, object>() { { "judge", (int)BattleConst.Judge.WIN }, { "star", model.GetResultStar() } };

				if( model.IsScenarioQuest() )
				{
					model.AddScenarioQuestParam( ref param );
				}

				// 判定での勝利時は残り戦力に時間切れを設定する
				var isCheckActiveEnemyCount = true;
				// Only for battle ids 5 and 8 under timeout judgment. isCheckActiveEnemyCount
				// becomes false only when the timer reached 0 with enemies still active, a win on
				// remaining count. For example, timer 0 and 2 enemies left gives false, so the
				// wait below does not require the enemy party to be defeated.
				if (isJudgmentTimeout) {
					if (model.BattleId == 5 ||
						model.BattleId == 8
						) {
						// 残り戦力時間切れチェック
						if (!param.ContainsKey("decision")) {
							param.Add("decision", judgmentResult);
						} else {
							param["decision"] = judgmentResult;
						}
						var enemyCount = model.GetActiveCount( CharacterConst.PartyType.ENEMY );
						isCheckActiveEnemyCount = ( ( !(model.waveTimer <= 0) || enemyCount <= 0 ) );
					}
				}

				// BattleEnd runs before the wait, and the result view is built only after
				// readyForStart turns true.
				BattleEnd(param);

				Vector3 pos = new Vector3();
				pos = positions[0];

				yield return new WaitForSeconds( 1f );
				Time.timeScale = 1f;

				while ( !readyForStart ) {
					yield return null;
				}
				uiView.SetUpResultView(_judge, questBattleScene);

				LoadingManager.Instance.HideLoading();

				//一旦ここで停止演出
				// 宝箱を引き終わった状態になるまで待つ
				if( isCheckActiveEnemyCount ) {
					// Waits until all treasure items are collected, no treasure is in use, defeat
					// effects have ended, and in the normal case the enemy party is fully
					// defeated.
					while (uiView.GetTresureItemCount() > 0 || model.UseTresureCount() > 0 || !model.IsDefeatParty( CharacterConst.PartyType.ENEMY ) || model.IsActiveDefeatEffect()) {
						yield return null;
					}
				} else {
					while (uiView.GetTresureItemCount() > 0 || model.UseTresureCount() > 0 || model.IsActiveDefeatEffect()) {
						yield return null;
					
					}
				}

				// ゲージ等周りを隠す
				uiView.waveCount.gameObject.SetActive(false);
				uiView.bossHpGuage.transform.parent.gameObject.SetActive(false);

				// Falls back to a spot 2 units along x from slot 0 when the camera returns the
				// zero vector.
				Vector3 cameraPos = cameraController.BattleWinEvent(pos);
				if (cameraPos.magnitude == 0f)
					cameraPos = pos + new Vector3(2f, 0f, 0f);

				// 各キャラの演出
				int positionIndex = 0;
				List<BattleCommand> commands = new List<BattleCommand>();
				var playerParty = model.partyManager.playerParty;
				// finish中のキャラは移動先positionを固定する。
				if (finishingActorId != null)
				{	// finish中のキャラ
					// The finisher is looked up with ActorId.Contains, while the loop below
					// matches it with ==. When it is found, other actors start from slot 1: with
					// the finisher third in a four-member party, the others take slots 1, 2 and 3.
					var finishController = playerParty.Find(x => x.ActorId.Contains(this.finishingActorId));
					if (finishController != null) {
						// finish中のキャラは先頭のpositionを使うので、他のキャラは次のpositionから使う。
						positionIndex = 1;
					}
				}

				for (int i = 0; i < playerParty.Count; i++)
				{
					Actor actor = playerParty[i];
					pos = actor.controller.Position;
					pos.y = 1.0f;
					if (actor == null)
					{
						continue;
					}
					if (!actor.controller.IsEnable())
					{
						continue;
					}

					// This local model shadows the battle model field for the rest of the loop
					// body.
					CharacterBaseModel model = (CharacterBaseModel)(actor.model);
					CharacterBaseView view = (CharacterBaseView)(actor.view);

					// Ailments and effect parameters are cleared before the WIN animation is set.
					model.RemoveAllAilment(true);
					model.RemoveAllEffectParam(true);

					model.SetAnimation(CharacterConst.CharacterState.WIN);

					// Actors with ODIN aviation have their move effect hidden during the victory
					// pose.
					if (model.info.aviation == CharacterConst.Aviation.ODIN)
					{
						view.moveEffect.gameObject.SetActive(false);
					}

					if (this.finishingActorId != null && actor.ActorId == this.finishingActorId)
					{
						view.transform.position = positions[0];
 						SoundPlayer.Instance.PlayCharacterVoice(model.info.characterId, CharacterConst.VoiceType.WIN, false, view.gameObject);
					}
					else
					{
						view.transform.position = positions[positionIndex];
						positionIndex++;
					}
				
					// Every placed actor turns to face the camera position from BattleWinEvent.
					view.NotifyLookAt(cameraPos);
				}

				var enemyParty = model.partyManager.enemyParty;
				// All enemies are hidden without checking whether they are enabled.
				for (int i = 0; i < enemyParty.Count; i++)
				{
					Actor actor = enemyParty[i];
					CharacterBaseView view = (CharacterBaseView)(actor.view);
					view.gameObject.SetActive(false);
				}

				BattleLogicManager.Instance.AddRange(commands);
				SoundPlayer.Instance.SetBGM(SoundPlayer.BGM.QUEST_CLEAR);

				// Time scale is already back to 1 here, so this is 2.2 real seconds.
				yield return new WaitForSeconds(2.2f);
				
				uiView.ShowResultView();
				uiView.SetResultViewBlock(true);

				SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_WIN);
				// Waits until the result view's steps reach NONE, or until uiView becomes null.
				while (uiView != null && uiView.resultView.step != BattleResultUIView.STEP.NONE)
				{
					yield return null;
				}
			} else {
				BattleConst.Judge endJudge = BattleConst.Judge.FAILED;
				// Only battle ids 7, 9 and 10 report the actual judge (FAILED or TIMEOUT); every
				// other battle reports FAILED.
				if (model.BattleId == 7 || model.BattleId == 9 || model.BattleId == 10) {
					endJudge = _judge;
				}
				param = new Dictionary<string, object>() { { "judge", (int)endJudge }, { "star", 0 } };

				// 判定での敗北条件に時間切れを設定する
				if (isJudgmentTimeout) {
					if (model.BattleId == 5 ||
					    model.BattleId == 8
					    ) {
						// 残り戦力時間切れチェック
						if (!param.ContainsKey("decision")) {
							param.Add("decision", judgmentResult);
						} else {
							param["decision"] = judgmentResult;
						}
					}
				}

				// ワールドランクボーナス分の経験値を含めないように処理を行う
				int before_pexp = GameManager.GetPlayer().exp;
				BattleEnd(param);
				while (!readyForStart) {
					yield return null;
				}

				// The player's exp is read before BattleEnd and again after readyForStart.
				// RewardExpPlayer is the difference, so 1200 before and 1350 after stores 150.
				model.RewardExpPlayer = GameManager.GetPlayer().exp - before_pexp;

				uiView.SetUpResultView(_judge, questBattleScene);

				LoadingManager.Instance.HideLoading();
				//一旦ここで停止演出
				yield return new WaitForSeconds(2f);

				uiView.ShowResultView();

				uiView.SetResultViewBlock(true);

				SoundPlayer.Instance.PlaySE(SoundPlayer.SE.BATTLE_LOSE);
				while (uiView != null && uiView.resultView.step != BattleResultUIView.STEP.NONE)
				{
					yield return null;
				}
			}

			// Both branches meet here after the result view finishes. A level-up runs the unlock
			// check, and the result view is then unblocked.
			yield return new WaitForSeconds(0.5f);
			if(uiView.resultView.isLevelUp)
			{
				questBattleScene.CheckUnlockFeature();	// プレイヤーレベルが上がる場合は、機能追加チェック
			}
			uiView.SetResultViewBlock(false);
		}

		public void SetNextWavePhase(BattleConst.QuestBattleWavePhase _phase)
		{
			// Unlike SetNextPhase there is no same-phase guard, so asking for the current wave
			// phase runs its init again. Init, store and command flush follow the same order as
			// SetNextPhase.
			model.nextWavePhase = _phase;
			switch (model.nextWavePhase)
			{
				case BattleConst.QuestBattleWavePhase.BATTLE_WAVE_START: InitBattleWaveStart(); break;
				case BattleConst.QuestBattleWavePhase.BATTLE_WAVE_MAIN: InitBattleWaveMain(); break;
				case BattleConst.QuestBattleWavePhase.BATTLE_WAVE_END: InitBattleWaveEnd(); break;
			}

			model.currentWavePhase = model.nextWavePhase;
			BattleLogicManager.Instance.ExecuteCommand(model);
			model.RemoveActorUpdate();
		}

		public void RunBattleWave()
		{
			switch (model.currentWavePhase)
			{
				case BattleConst.QuestBattleWavePhase.BATTLE_WAVE_START: RunBattleWaveStart(); break;
				case BattleConst.QuestBattleWavePhase.BATTLE_WAVE_MAIN: RunBattleWaveMain(); break;
				case BattleConst.QuestBattleWavePhase.BATTLE_WAVE_END: RunBattleWaveEnd(); break;
			}

			// Passive skills are processed every frame in BATTLE_WAVE, whatever the wave phase.
			BattleLogicManager.Instance.RunPassivSkill();
		}

		/**
		 * 各ウエーブ開始前
		 */
		public virtual void InitBattleWaveStart()
		{
			// ウエーブ構築
			model.WaveInit();

			// カメラウエーブ時初期化処理
			cameraController.WaveInit();
			// Cleared for each new wave, right after the model and camera are set up for that
			// wave.
			waveInitPhase = 0;
		}

		public virtual void RunBattleWaveStart()
		{
			// WAVE_START lasts a single Run call: the first frame after the wave is built moves
			// straight to WAVE_MAIN.
			SetNextWavePhase(BattleConst.QuestBattleWavePhase.BATTLE_WAVE_MAIN);
		}

		/// <summary>
		/// 各ウエーブ中
		/// </summary>
		public void InitBattleWaveMain()
		{
			// ３Dオブジェクトの登場
			model.WaveStart();
			// Clears the combo display at the start of each wave.
			uiView.GlobalNotifyUpdateBurstCombo(null);

			// 倒す対象がいないなら勝利にしてしまう。
			if (model.BattleId == 7 ||
				model.BattleId == 9 ||
				model.BattleId == 10) {

				// For battle ids 7, 9 and 10, a wave that starts with no active enemies is won at
				// once.
				if (model.GetActiveCount(CharacterConst.PartyType.ENEMY) <= 0) {
					SetNextPhase( BattleConst.QuestBattlePhase.BATTLE_WIN );
				}
			}
		}

		
		// 各ウエーブ中の更新処理
		public void RunBattleWaveMain()
		{
			// The timer is clamped at 0: 0.01 seconds left with a 0.016 second frame gives 0,
			// never a negative value.
			model.waveTimer = Mathf.Max(model.waveTimer - Time.deltaTime, 0.0f);
			uiView.TimeUpdate(model.waveTimer);
			model.AddUltimateDelta(Time.deltaTime);	// アルティメットバーストゲージ加算
			if (model.autoPlay)
			{	// 自動進行時のみ有効

				// アルティメットバースト
				if (autoUltimateCounter == 0f &&
					autoUltimateCounterEnemy == 0f &&
					model.ultimatePoint >= 100 &&
					model.IsUltimateEnable( CharacterConst.PartyType.PLAYER )
					)
				{
					uiView.GlobalNotifyChangeUltimateButtonMode(false);
					autoUltimateCounter = 1.0f;
				}

				if (autoUltimateCounter > 0f)
				{
					autoUltimateCounter -= Time.deltaTime;
					if (autoUltimateCounter <= 0f)
					{
						AutoUltimate();
						autoUltimateCounter = 0f;
					}
				}
				else if (autoActionSkillEnable)
				{	// 自動実行時のトビヒザ実行処理
					for (int i = 0; i < model.partyManager.playerParty.Count; i++)
					{
						Actor actor = model.partyManager.playerParty[i];
						if (!actor.controller.IsEnable())
						{
							continue;
						}

						CharacterBaseModel playerModel = (CharacterBaseModel)(actor.model);
						CharacterAI ai = actor.logic as CharacterAI;
						if (ai != null && ai.IsActionSkillEnablePoint() && playerModel.ChargeSkillCount == 0)
						{
							Skill actionSkill = playerModel.info.GetActionSkill();
							GlobalNotifySkillCreate(playerModel.actorId, actionSkill);
							autoActionSkillEnable = false;
							StartCoroutine("AutoSkillInterval");
							break;
						}
					}
				}
			}

			// 敵側のアルティメットバースト自動実行
			if (model.isAutoEnemyBurst)
			{
				model.AddUltimateDeltaEnemy(Time.deltaTime);	// アルティメットバーストゲージ加算
				// アルティメットバースト
				if (autoUltimateCounter == 0f &&
					autoUltimateCounterEnemy == 0f &&
					model.ultimatePointEnemy >= 100 && 
					model.IsUltimateEnable( CharacterConst.PartyType.ENEMY ) 
					) {
					autoUltimateCounterEnemy = 1.0f;
				}
				if ( autoUltimateCounterEnemy > 0f ) {
					autoUltimateCounterEnemy -= Time.deltaTime;
					if ( autoUltimateCounterEnemy <= 0f ) {
						AutoUltimateEnemy();
						autoUltimateCounterEnemy = 0f;
					}
				}
			}

			// 敵側のトビヒザ自動実行処理
			if ( autoUltimateCounter == 0f && autoUltimateCounterEnemy <= 0f && autoActionSkillEnableEnemy ) {
				for ( int i = 0; i < model.partyManager.enemyParty.Count; i++ ) {
					Actor actor = model.partyManager.enemyParty[ i ];
					if ( !actor.controller.IsEnable() ) {
						continue;
					}

					CharacterBaseModel playerModel = (CharacterBaseModel)(actor.model);
					CharacterAI ai = actor.logic as CharacterAI;
					if ( ai != null && ai.IsActionSkillEnablePoint() && playerModel.ChargeSkillCount == 0 ) {
						Skill actionSkill = playerModel.info.GetActionSkill();
						GlobalNotifySkillCreate( playerModel.actorId, actionSkill );
						autoActionSkillEnableEnemy = false;
						StartCoroutine( "AutoSkillIntervalEnemy" );
						break;
					}
				}
			}

			bool isEndCameraMoveCenter = false;

			// 勝敗の判定
			if (model.GetActiveCount( CharacterConst.PartyType.PLAYER ) <= 0 || ( model.waveTimer <= 0 && finishingActorId == null ) )
			{
				if (isJudgmentTimeout) {
					if (model.BattleId == 5 ||
						model.BattleId == 8
						) {
						// 残り戦力が決定根拠
						var pActiveCount = model.GetActiveCount( CharacterConst.PartyType.PLAYER );
						if ( model.waveTimer <= 0 && pActiveCount > 0 ) {
							judgmentResult = 2; // 残り戦力による判定
							var aActiveCount = model.GetActiveCount( CharacterConst.PartyType.ENEMY );
							if ( pActiveCount > aActiveCount ) {
								isEndCameraMoveCenter = true;
								judgmentResult = 1; // 残り戦力をプレイヤーが上回っていたので勝ち
								SetNextPhase( BattleConst.QuestBattlePhase.BATTLE_WIN );

								// The win path runs the logic step itself and returns, which skips
								// the camera centering below.
								BattleLogicManager.Instance.RunBattleWaveMain();

								return;
							}
						}
					}
				}
				isEndCameraMoveCenter = true;

				SetNextPhase( BattleConst.QuestBattlePhase.BATTLE_LOSE );
			}
			else if ( model.GetActiveCount( CharacterConst.PartyType.ENEMY ) <= 0 )
			{
				isEndCameraMoveCenter = true;	// 全滅
				// With enemies gone and waves remaining, the wave ends. On the final wave nothing
				// is decided here: GlobalNotifyDefeatCharacter starts the finishing blow instead.
				if (model.WaveMaxCount > model.waveCount)
				{	// 次のWAVEが存在する場合
					SetNextWavePhase(BattleConst.QuestBattleWavePhase.BATTLE_WAVE_END);
				}
			}

			BattleLogicManager.Instance.RunBattleWaveMain();

			// 全滅していたら不要
			if (! isEndCameraMoveCenter) cameraController.MoveCameraCenter();
		}

		private IEnumerator AutoSkillInterval()
		{
			// The wait is in scaled time. When the phase is not BATTLE_WAVE, the gate reopens
			// after just one more frame; it is never left closed.
			yield return new WaitForSeconds(1.0f);

			if (model.currentPhase != BattleConst.QuestBattlePhase.BATTLE_WAVE)
			{
				yield return null;
			}

			autoActionSkillEnable = true;
		}

		// 敵側のトビヒザ自動実行間隔
		private IEnumerator AutoSkillIntervalEnemy()
		{
			yield return new WaitForSeconds(1.0f);

			if (model.currentPhase != BattleConst.QuestBattlePhase.BATTLE_WAVE)
			{
				yield return null;
			}

			autoActionSkillEnableEnemy = true;
		}

		// 自動実行時のアルティメットバースト
		private void AutoUltimate()
		{
			// Picks a random enabled player who can use skills and triggers their burst through
			// GlobalNotifyUltimateBurst, which does its own gauge and target checks. With no
			// candidates nothing happens, and because the caller resets the counter, a new
			// countdown can start on the next frame.
			if (model.currentPhase != BattleConst.QuestBattlePhase.BATTLE_WAVE)
			{
				return;
			}

			List<Actor> actorList = new List<Actor>();

			for (int i = 0; i < model.partyManager.playerParty.Count; i++)
			{
				Actor actor = model.partyManager.playerParty[i];
				if (!actor.controller.IsEnable())
				{
					continue;
				}

				CharacterBaseModel playerModel = (CharacterBaseModel)(actor.model);

				if (!playerModel.IsEnableSkill())
				{
					continue;
				}

				actorList.Add(actor);
			}

			if (actorList.Count <= 0)
			{
				return;
			}

			int randActorNum = BattleRandom.Next(0, actorList.Count);

			CharacterBaseModel ultimateModel = (CharacterBaseModel)(actorList[randActorNum].model);
			GlobalNotifyUltimateBurst(ultimateModel.info.ultimeteSkillId, ultimateModel.info.characterId, ultimateModel.actorId);
		}

		// 敵側のアルティメットバースト自動実行
		private void AutoUltimateEnemy()
		{
			if (model.currentPhase != BattleConst.QuestBattlePhase.BATTLE_WAVE)
			{
				return;
			}

			List<Actor> actorList = new List<Actor>();

			for (int i = 0; i < model.partyManager.enemyParty.Count; i++)
			{
				Actor actor = model.partyManager.enemyParty[i];
				if (!actor.controller.IsEnable())
				{
					continue;
				}

				CharacterBaseModel playerModel = (CharacterBaseModel)(actor.model);

				if ( !playerModel.IsEnableSkill() )
				{
					continue;
				}

				actorList.Add(actor);
			}

			if (actorList.Count <= 0)
			{
				return;
			}

			int randActorNum	= BattleRandom.Next(0, actorList.Count);
			CharacterBaseModel ultimateModel = (CharacterBaseModel)(actorList[randActorNum].model);
			// A randomly chosen enemy with ultimeteSkillId 0 cancels this attempt instead of
			// trying another candidate. The counter is reset by the caller, so a later countdown
			// tries again.
			if( ultimateModel.info.ultimeteSkillId == 0 ) {
				
				return;
			}

			GlobalNotifyUltimateBurst(ultimateModel.info.ultimeteSkillId, ultimateModel.info.characterId, ultimateModel.actorId);
		}

		/// <summary>
		/// 各ウエーブ終了時の処理
		/// </summary>
		public void InitBattleWaveEnd()
		{
			// Alive players lose ailments and effect parameters and have their skill gauge hidden.
			// The wave totals are then reported through WaveEnd and cleared, so each wave is
			// reported once.
			model.WaveEnd();

			for (int i = 0; i < model.partyManager.playerParty.Count; i++) {
				Actor actor = model.partyManager.playerParty[i];
				if (actor == null || !actor.controller.IsEnable()) {
					continue;
				}

				CharacterBaseModel characterModel = (CharacterBaseModel)(actor.model);

				// ウェーブ切り替え時、バフ解除
				characterModel.RemoveAllAilment();
				// ウェーブ切り替え時、ステータス変更解除
				characterModel.RemoveAllEffectParam();

				// 技ゲージの非表示
				characterModel.SkillGuageActive( false );
			}


			// Uses the same 90-minus-timer value as BattleEndProgress, taken when the wave ends.
			Dictionary<string, object> param = model.battleValuesTotals.GetParameter(90f - model.waveTimer, fpsAvg);
			WaveEnd(param);
			model.battleValuesTotals.Clear();

			// コンボの表示自体を消す
			uiView.GlobalNotifyUpdateBurstCombo(null);
		}

		public void RunBattleWaveEnd()
		{
			if (model.autoPlay)
			{
				autoCount += Time.deltaTime;
				// With auto play on, the next wave starts after about one second of this phase.
				// Without it, the wave waits for a NotifyNextWave call.
				if (autoCount >= 1f)
				{
					NotifyNextWave();
					autoCount = 0f;
				}
			}
		}

		// パッシブスキルの発動
		public void UsePassiveSkill(CharacterConst.PartyType _type)
		{
			// Party type 0 selects the player party; any other value selects the enemy party.
			var party = ((int)_type == 0) ? model.partyManager.playerParty : model.partyManager.enemyParty;

			for (int i = 0; i < party.Count; i++)
			{
				Actor actor = party[i];

				CharacterBaseController controller = (CharacterBaseController)(actor.controller);
				
				List<Skill> skillList = controller.model.info.GetsPassiveSkill();
				if (skillList != null)
				{
					for (int j = 0; j < skillList.Count; j++)
					{
						if (skillList[j] == null)
						{
							continue;
						}
						// Passive skills are accepted by GlobalNotifySkillCreate even outside
						// WAVE_MAIN, so this works between waves as well.
						GlobalNotifySkillCreate(controller.model.actorId, skillList[j]);
					}
				}
			}
		}

		// 演出中初期化
		public void InitPlayStory()
		{
			SetNextPhase(BattleConst.QuestBattlePhase.PLAY_STORY);
		}

		// 演出終了初期化
		public void ExitPlayStory()
		{
			// 現在のゲーム進行フェーズを記録
			if (ultimateburstController.preGamePhase == BattleConst.QuestBattlePhase.PLAY_STORY) {
				ultimateburstController.preGamePhase = BattleConst.QuestBattlePhase.BATTLE_WAVE;
			}

			if( model.currentPhase == BattleConst.QuestBattlePhase.ULTIMATE_BURST ) {
				return;
			}
			SetNextPhase(BattleConst.QuestBattlePhase.BATTLE_WAVE);
		}

		protected void UpdateCharacterHP(Actor _actor, int _damage, int _skillPoint)
		{
			// This local model shadows the battle model field. A negative _damage lowers HP, and
			// reaching 0 or below sends NotifyInitDefeat and marks the view as defeated. The skill
			// interval is recomputed and the stored current skill points are added.
			var model = _actor.model as CharacterBaseModel;
			if (model != null)
			{
				model.AddHp(_damage);
				if( ( model.currentHp ) <= 0 ) {
					model.notify.Notify<CharacterBaseModel.IChangeParamListener>( _listener => _listener.NotifyInitDefeat() );

				    var view = _actor.view as CharacterBaseView;
				    if (view != null)
				    {
				        view.isDefeatEnd = true;
				    }
				}
				
				float skillInterval = CalculateCharacterBase.SkillChageTime(model);
				model.skillInterval = skillInterval;

				model.AddSkillPoint(model.info.currentSkillPoint);
			}
		}

		public void ShowFollowPopup(OtherPlayer _player)
		{
			var popup = FollowConfirmPopup.Show(_player);
			// worldPositionStays is false, so the popup keeps its local layout under the UI root.
			popup.transform.SetParent(uiView.transform, false);
		}

		private void CalcFPS()
		{
			// Each frame adds a 1/deltaTime sample. When more than one second has gathered, the
			// samples are averaged and the window restarts: frames of 0.02 seconds give samples of
			// 50, and the 51st frame pushes fpsDelta to 1.02, averaging to 50.
			float fps = 1f / Time.deltaTime;
			fpss.Add(fps);
			fpsDelta += Time.deltaTime;

			if (fpsDelta > 1f)
			{
				fpsAvg = 0f;
				for (int i = 0; i < fpss.Count; i++)
				{
					fpsAvg += (float)fpss[i];
				}
				fpsAvg /= fpss.Count;
				fpss = new ArrayList();
				fpsDelta = 0f;
			}

			// 最初の1秒間は現在のFPSを使う
			if (fpsAvg == 0)
			{
				fpsAvg = fps;
			}
		}

		#region 共通通知動作

		[GlobalNotification]
		public void GlobalNotifyAttackHitCheck(AttackInformation _attackInfo)
		{
			// Returns early when the model, the attack info, the attacker or the target list is
			// missing.
			if (model == null || _attackInfo == null)
			{
				return;
			}
			Actor actor = model.FindActor(_attackInfo.actorId);
			if (actor == null)
			{
				return;
			}
			if (_attackInfo.targets == null)
			{
				return;
			}
			CharacterBaseController atkCmon = actor.controller as CharacterBaseController;
			int targetCount = 0;
			Vector3 attackPos = Vector3.zero;

			// Positions exactly at the origin count as unset and are left out of attackPos and
			// targetCount.
			if (atkCmon.Position.magnitude > 0)
			{
				attackPos = atkCmon.Position;
				targetCount++; // targetCountはnormalizeする時に必要です。
			}

			for (int i = 0; i < _attackInfo.targets.Count; i++)
			{
				string targetActorId = _attackInfo.targets[i];
				if (targetActorId == null)
				{
					continue;
				}
				Actor targetActor = model.FindActor(targetActorId);
				if (targetActor != null)
				{
					if (targetActor.controller.Position.magnitude > 0)
					{
						attackPos += targetActor.controller.Position;
						targetCount++;
					}

					// A damage command batch is queued for each target id that resolves to an
					// actor. Null ids and unknown actors are skipped.
					BattleLogicManager.Instance.AddRange(CalculateCharacterBase.Damage(model, targetActor, _attackInfo, true));
				}
			}
		}

		[GlobalNotification]
		public void GlobalNotifySkillCreate(string _ownerActorId, Skill _skill)
		{
			// Checks run in order: the phase must be BATTLE_WAVE or PLAY_STORY; outside WAVE_MAIN
			// only passive skills pass; the owner must exist; the opposing party must be
			// undefeated with at least one target. A null skill means the owner's action skill.
			// Action skills then also need IsActionSkillEnable and full skill points, and a charge
			// skill with a pending count only raises that count.
			if (model.currentPhase != BattleConst.QuestBattlePhase.BATTLE_WAVE && model.currentPhase != BattleConst.QuestBattlePhase.PLAY_STORY)
			{
				return;
			}
			if (model.currentWavePhase != BattleConst.QuestBattleWavePhase.BATTLE_WAVE_MAIN)
			{
				if (_skill == null || _skill.skillType != SkillConst.Type.TYPE_PASSIVE)
				{
					return;
				}
			}

			Actor owner = model.FindActor(_ownerActorId);

			if (owner == null)
			{
				return;
			}

			var ownerController = (CharacterBaseController)(owner.controller);

			var ownerOpponentPartyType = CharacterConst.GetTargetType(ownerController.model.partyType);
			if (model.IsDefeatParty(ownerOpponentPartyType))
			{
				return;
			}

			List<Actor> target = model.GetTargets(_ownerActorId
					, ownerOpponentPartyType
					, BattleConst.TargetSort.SORT_ASC
					, BattleConst.TargetCount.MAX_1
			);
			if (target.Count <= 0)
			{
				return;
			}

			if (_skill == null)
			{
				_skill = ownerController.model.info.GetActionSkill();
			}

			if (!ownerController.model.IsActionSkillEnable && _skill.skillType == SkillConst.Type.TYPE_ACTION)
			{
				return;
			}

			if (_skill.skillType == SkillConst.Type.TYPE_ACTION && ownerController.model.IsChargeSkill && ownerController.model.ChargeSkillCount > 0)
			{
				// チャージスキルカウントアップ
				BattleLogicManager.Instance.AddCommand(new BattleCommand(_ownerActorId, "AddChargeSkillCount", new List<object>() { ownerController.model.ChargeSkillCount + 1 }));
				return;
			}
			else if (_skill.skillType == SkillConst.Type.TYPE_ACTION && !ownerController.model.IsActionSkillPointFull())
			{
				return;
			}

			if (_skill.param == null)
			{
				return;
			}
			model.CreateSkill(owner, _skill);

			List<BattleCommand> commands = new List<BattleCommand>();

			if (_skill.skillType == SkillConst.Type.TYPE_ACTION)
			{
				SoundPlayer.Instance.PlayCharacterVoice(ownerController.model.info.characterId, CharacterConst.VoiceType.ACTION_SKILL, false, ownerController.view.gameObject);
				commands.Add(new BattleCommand(_ownerActorId, "SetAnimation", new List<object>() { CharacterConst.CharacterState.SKILL }));
				// Charge skills keep their skill points; all other action skills reset them.
				if (!ownerController.model.IsChargeSkill)
				{
					ownerController.model.ResetSkillPoint();
				}

				if (ownerController.model.partyType == CharacterConst.PartyType.PLAYER)
				{
					model.ScenarioAddActionSkill(_skill.skillId);
				}

				if (CharacterConst.IsPartyTypePlayer(ownerController.model.partyType) && QuestBattleSetting.GetCameraType() == BattleConst.CameraType.ACTIVE2)
				{
					// Players with the ACTIVE2 camera get a cut-in whose handle is kept for
					// cancellation. Everyone else gets the name text (not for bosses), a start
					// effect, and SkillStartEffectEnd to release the skill pause.
					skillStartEndEffect = StartCoroutine(SkillCutInEffect(_ownerActorId));
				}
				else {
					// ボスの時はスキル名は表示しない
					if (!ownerController.model.IsBoss()) {
						ownerController.view.ShowSerifText(1, _skill.skillName);
					}

					commands.Add(new BattleCommand(_ownerActorId, "ShowEffectRoot", new List<object>() { "Additional/Effects/Battle/Common/Prefab/skill_start_effect" }));
					
					if (CharacterConst.IsPartyTypePlayer(ownerController.model.partyType))
					{
						model.SkillEffect(owner);
					}
					
					StartCoroutine(SkillStartEffectEnd(_ownerActorId));
				}

				// skillUsers lists actors whose skill start is in progress. The skill-effect pause
				// is released only when it becomes empty again.
				model.skillUsers.Add( _ownerActorId );

				// アルティメットバーストゲージの加算
				if (CharacterConst.IsPartyTypePlayer(ownerController.model.partyType))
				{
					// Player action skills always charge the player burst gauge. Enemy ones charge
					// the enemy gauge only in PvP.
					model.AddUltimatePoint(CalculateBattle.UltimateburstSkillCharge());
				}
				else if (model.IsPvp)
				{
					model.AddUltimatePointEnemy(CalculateBattle.UltimateburstSkillCharge());
				}

				model. AddBattleValuesActionSkill( _ownerActorId, 1 );

			}

			if (_skill.skillType == SkillConst.Type.TYPE_AUTO)
			{
				CharacterConst.CharacterState animType = CharacterConst.CharacterState.SKILL;
				if (_skill.animType == SkillConst.AnimType.AUTO_01)
				{
					animType = CharacterConst.CharacterState.AUTO_01;
				}
				else if (_skill.animType == SkillConst.AnimType.AUTO_02)
				{
					animType = CharacterConst.CharacterState.AUTO_02;
				}

				commands.Add(new BattleCommand(_ownerActorId, "SetAnimation", new List<object>() { animType }));
				commands.Add(new BattleCommand(_ownerActorId, "ShowEffectRoot", new List<object>() { "Additional/Effects/Battle/Common/Prefab/EF_Battle_AutoSkill_Start" }));

				if (ownerController.model.partyType == CharacterConst.PartyType.PLAYER ||
					( ownerController.model.partyType == CharacterConst.PartyType.ENEMY && (this.model.IsPvp || this.model.BattleId == -2) )
				){
					// For players, or enemies in PvP or battle id -2, the skill name shows unless
					// the owner is a boss without a king skill.
					if (!ownerController.model.IsBoss() || ownerController.model.info.hasKingSkill ) {
						ownerController.view.ShowSerifText(1, _skill.skillName);
					}
				}

				model.AddBattleValuesAutoSkill( _ownerActorId, 1 );

				// カメラ演出
				if ( CharacterConst.IsPartyTypePlayer( ownerController.model.partyType ) )
				{
					Vector3 spPos = cameraController.view.GetLookTargetPosition();
					// When the camera's look target is within 2 units of the owner on x, the
					// camera focuses on the owner. Otherwise the target moves 2 units toward the
					// owner: look x 10 and owner x 4 at equal y and z give x 8.
					if ( Mathf.Abs( spPos.x - ownerController.Position.x ) < 2f ) {
						spPos = ownerController.Position;
					} else {
						spPos -= ( spPos - ownerController.Position ).normalized * 2f;
					}
					cameraController.SetAttackEvent(spPos, _skill.skillType == SkillConst.Type.TYPE_ACTION);
				}
			}

			if (_skill.skillType == SkillConst.Type.TYPE_PASSIVE)
			{
				commands.Add(new BattleCommand(_ownerActorId, "ShowEffectRoot", new List<object>() { "Additional/Effects/Battle/AutoSkill/Prefab/EF_Battle_1045" }));
				model.AddBattleValuesAutoSkill( _ownerActorId, 1 );
			}
			
			// All animation and effect commands for this skill are queued together and run at the
			// next command flush.
			BattleLogicManager.Instance.AddRange(commands);
		}

		/// <summary>
		/// 終了の時間経過を待ってスキルステータスを戻す
		/// </summary>
		private IEnumerator SkillStartEffectEnd(string _ownerActorId)
		{
			// In scaled time. The pause wait means a UI pause stretches the skill pause.
			yield return new WaitForSeconds(0.8f);
	
			// UI動作のポーズ中
			while (model.IsCurrentPause(Actor.PauseLevel.UI_PAUSE))
			{
				yield return null;
			}

			// The Contains check is needed because a cut-in, a cancel or a burst may already have
			// removed this actor.
			if( model.skillUsers.Contains( _ownerActorId ) ) model.skillUsers.Remove( _ownerActorId );

			// ポーズ再生
			if( model.skillUsers.Count <= 0 ) model.ResumeSkillEffect();
		}

		private IEnumerator SkillCutInEffect(string _ownerActorId)
		{
			// Other actors still in skillUsers are dropped, and their layers reset to FieldObject,
			// before this cut-in. The loop runs backwards so removals do not skip entries.
			Actor ownerActor = model.FindActor(_ownerActorId);				
			CharacterBaseController charaController = ownerActor.controller as CharacterBaseController;

			// 1 発動中の他のキャラを外す
			for(int i = model.skillUsers.Count - 1; i >= 0; i--) {

				if(_ownerActorId == model.skillUsers[i]) continue;

				Actor otherActor = model.FindActor(model.skillUsers[i]);
				if(otherActor != null) {
					var ally = otherActor.controller as CharacterBaseController;
					ally.view.gameObject.SetLayerRecursively(LayerMask.NameToLayer("FieldObject"));
				}
				model.skillUsers.Remove(model.skillUsers[i]);

			}

			// 2 前回が発動キャラ
			if(!String.IsNullOrEmpty( uiView.cutInActorId ))
				uiView.cutinCamera.SetActive(false);	
			uiView.ShowCutinImage(_ownerActorId, charaController);

			// 3 今回のキャラ
			charaController.view.gameObject.SetLayerRecursively(LayerMask.NameToLayer("CutIn"));
			charaController.view.LifeCanvas.gameObject.SetLayerRecursively(LayerMask.NameToLayer("FieldObject"));
			charaController.view.SetAilmentEffectLayer(LayerMask.NameToLayer("FieldObject"));

			yield return new WaitForSeconds(0.8f);

			if(model.skillUsers.Contains(_ownerActorId)) model.skillUsers.Remove(_ownerActorId);

			// ポーズ再生
			if(model.skillUsers.Count <= 0) model.ResumeSkillEffect();

			// スキルカットインイベント終了
			if(uiView.cutInActorId == _ownerActorId) {
				uiView.EndCutinImage();

				// ボスの時はスキル名は表示しない
				if(!charaController.model.IsBoss()) {
					var skill = charaController.model.info.GetActionSkill();
					charaController.view.ShowSerifText(1, skill.skillName);
				}
			}

			// 3 今回のキャラレイヤー戻し
			charaController.view.gameObject.SetLayerRecursively(LayerMask.NameToLayer("FieldObject"));
		}

		// スキルキャンセルして、ポーズしていたらポーズを戻す。
		[GlobalNotification]
		public void GlobalNotifySkillCancel( string _ownerActorId )
		{
			// ポーズ再生
			if (model.skillUsers.Contains(_ownerActorId)) model.skillUsers.Remove(_ownerActorId);
			// Releases the pause when no skill users remain. If this actor owns the current
			// cut-in, the stored coroutine is stopped so it cannot later restore layers or show
			// the name, and the layer is reset here instead.
			if( model.skillUsers.Count <= 0 ) model.ResumeSkillEffect();

			// スキルカットインイベント終了 
			if( uiView.cutInActorId == _ownerActorId ) {
				uiView.EndCutinImage();
				if ( skillStartEndEffect != null ) {
					StopCoroutine( skillStartEndEffect );
					skillStartEndEffect = null;
				}

			}

			Actor owner = model.FindActor(_ownerActorId);
			if (owner == null)
			{
				return;
			}

			BattleSkillAI logic = owner.CurrentLogic as BattleSkillAI;
			if (logic != null)
			{
				logic.Cancel();
			}

			// キャラのレイヤー戻し
			CharacterBaseController controller = (CharacterBaseController)(owner.controller);
			controller.view.gameObject.SetLayerRecursively(LayerMask.NameToLayer("FieldObject"));
		}

		/// <summary>
		/// トドメを刺す
		/// </summary>
		/// <param name="_actorId"></param>
		public void FinishingBlow(string _actorId)
		{
			finishingActorId = _actorId;
			StartCoroutine("FinishStart");
		}

		/// <summary>
		/// トドメ演出開始
		/// </summary>
		private IEnumerator FinishStart()
		{
			// 発動中のスキルを止める
			if(model.skillUsers.Count > 0){
				// Cancels every active skill, iterating backwards because GlobalNotifySkillCancel
				// removes entries from skillUsers. It then waits out any burst and gives up if the
				// battle was lost in the meantime.
				for( int i = model.skillUsers.Count-1 ; i >= 0 ; i-- ) {
					GlobalNotifySkillCancel( model.skillUsers[i] );
				}
				if ( skillStartEndEffect != null) StopCoroutine( skillStartEndEffect );
			}
			while ( model.currentPhase == BattleConst.QuestBattlePhase.ULTIMATE_BURST )
			{
				yield return null;
			}
			if ( model.currentPhase == BattleConst.QuestBattlePhase.BATTLE_LOSE )
			{
				yield break;
			}
			if (Tutorial.isAvailable) {
				var boss = model.FindActor( string.Empty );
				if ( boss != null && boss.model == null ) {
					var controller = boss.view as CharacterBaseView;
					controller.CharacterFadeOut();
				}
			}

			// While this coroutine waits, finishingActorId is already set, so the timer running
			// out cannot trigger a loss.
			SetNextPhase(BattleConst.QuestBattlePhase.BATTLE_WIN);
		}

		/// <summary>
		/// アルティメットバーストのイベント通知を受けて、皆に演出の切り替えを周知する
		/// </summary>
		/// <param name="_ultimateId"></param>
		/// <param name="_mainCharaId"></param>
		/// <param name="_mainActorId"></param>
		[GlobalNotification]
		public void GlobalNotifyUltimateBurst(int _ultimateId, int _mainCharaId, string _mainActorId)
		{
			// Bursts are allowed during WAVE_MAIN of BATTLE_WAVE, or during PLAY_STORY.
			if (model.currentPhase != BattleConst.QuestBattlePhase.BATTLE_WAVE || model.currentWavePhase != BattleConst.QuestBattleWavePhase.BATTLE_WAVE_MAIN)
			{
				if (model.currentPhase != BattleConst.QuestBattlePhase.PLAY_STORY)
				{
					return;
				}
			}

			Actor actor = model.FindActor(_mainActorId);
			
			CharacterBaseModel characterModel = actor.model as CharacterBaseModel;
			if(actor != null && characterModel != null && ! characterModel.IsEnableSkill()) {
				return;
			}

			// Party type 0 selects the player side, its gauge and the enemy party as opponents.
			// The burst needs a gauge of 100 or more plus an active, targetable opponent.
			var party = (int)characterModel.partyType == 0 ? model.partyManager.playerParty : model.partyManager.enemyParty;
			var oppoParty = (int)characterModel.partyType == 0 ? model.partyManager.enemyParty : model.partyManager.playerParty;
			var ultimatePoint = (int)characterModel.partyType == 0 ? model.ultimatePoint : model.ultimatePointEnemy;

			if (ultimatePoint < 100 || model.GetActiveCount(CharacterConst.GetTargetType(characterModel.partyType)) <= 0)
			{
				return;
			}

			List<Actor> target = model.GetTargets(_mainActorId
					, CharacterConst.GetTargetType(characterModel.partyType)
					, BattleConst.TargetSort.SORT_ASC
					, BattleConst.TargetCount.MAX_1
			);
			if (target.Count <= 0)
			{
				return;
			}

			// バースト進行時、全てのスキルをキャンセルしポーズを戻す
			if (model.skillUsers.Count > 0)
			{
				// All skills in progress are cancelled and the cut-in coroutine stopped before the
				// burst starts.
				for( int i = model.skillUsers.Count-1 ; i >= 0 ; i-- ) {
					GlobalNotifySkillCancel( model.skillUsers[i] );
				}
				if ( skillStartEndEffect != null) {
					StopCoroutine( skillStartEndEffect );
				}
			}

			// プレイヤーのバースト時にはバトルログに蓄積する
			if (characterModel.partyType == 0)
			{
				model.AddBattleValuesBurst( _mainActorId, 1 );
				model.ResetUltimetePoint();

				model.ScenarioAddBurst(_ultimateId);

				uiView.GlobalNotifyChangeUltimateButtonMode(true);
			}
			else
			{
				model.ResetUltimetePointEnemy();
			}

			// Enabled members of the bursting side get INVINCIBLE with value 99, and
			// GlobalNotifyUltimateburstEnd removes it. Inside the loop, model is the character
			// model, and actor is reused.
			for (int i = 0; i < party.Count; i++)
			{
				actor = party[i];
				if (!actor.controller.IsEnable())
				{
					continue;
				}
				CharacterBaseModel model = (CharacterBaseModel)(actor.model);
				if( model != null )
				{
					model.AddAilment(SkillConst.StatusAilment.INVINCIBLE, 99, 0, BattleConst.AttackType.PHYSICAL, BattleConst.Element.NONE, BattleConst.EffectParamsType.TEMPORARY);
				}
			}

			for (int i = 0; i < oppoParty.Count; i++)
			{
				Actor oppoactor = oppoParty[ i ];
				if ( oppoactor == null || !oppoactor.controller.IsEnable() ) {
					continue;
				}
				CharacterBaseModel oppomodel = (CharacterBaseModel)( oppoactor.model );
				// Enabled opponents are set to idle for the burst.
				oppomodel.SetAnimationIdle();
			}

			ultimateburstController.SetUltimateburstId(_ultimateId, _mainCharaId, _mainActorId);
			// Switching to ULTIMATE_BURST runs InitUltimateburst, which saves the current phase as
			// preGamePhase.
			SetNextPhase(BattleConst.QuestBattlePhase.ULTIMATE_BURST);
		}

		[GlobalNotification]
		public void GlobalNotifyUltimateburstEnd(BattleConst.QuestBattlePhase _phase)
		{
			Actor actor;
			var party = model.partyManager.playerParty;
			// The side to clear is the main burst actor's side: the player party unless that actor
			// is an enemy.
			if ( !string.IsNullOrEmpty( ultimateburstController.mainActorId ) )
			{
				actor = model.FindActor(ultimateburstController.mainActorId);
				if ( actor != null )
				{
					CharacterBaseModel characterModel = actor.model as CharacterBaseModel;
					if ( characterModel.partyType == CharacterConst.PartyType.ENEMY )
					{
						party = model.partyManager.enemyParty;
					}
				}
			}
			for (int i = 0; i < party.Count; i++)
			{
				actor = party[i];
				if (!actor.controller.IsEnable())
				{
					continue;
				}
				CharacterBaseModel model = (CharacterBaseModel)(actor.model);
				if( model != null )
				{
					model.RemoveAilment(SkillConst.StatusAilment.INVINCIBLE);

				}
			}

			// The phase passed in by the notification becomes the next battle phase.
			SetNextPhase(_phase);
		}

		/// <summary>
		/// キャラクター死亡!
		/// </summary>
		/// <param name="_atkActorId"></param>
		/// <param name="_defActorId"></param>
		/// <param name="_finishType"></param>
		[GlobalNotification]
		public virtual void GlobalNotifyDefeatCharacter(string _atkActorId, string _defActorId, int _finishType)
		{
			// An enemy defeat on the final wave that empties the enemy party starts the finishing
			// blow and returns early, except in battle id 6. Other enemy defeats release cover
			// ailments tied to the defeated actor.
			Actor defActor = model.FindActor(_defActorId);
			CharacterBaseModel defModel = defActor.model as CharacterBaseModel;
			if (defModel.partyType == CharacterConst.PartyType.ENEMY) {
				model.defeatEnemies += 1;
				// 最終waveで敵が全滅したらとどめ
				if( model.BattleId != 6 &&
					model.waveCount == model.WaveMaxCount && // wave
					model.GetActiveCount( CharacterConst.PartyType.ENEMY ) <= 0 ) {
					model.AddBattleValuesDefeat( _atkActorId, _defActorId );	// バトルログに蓄積
					model.ScenarioAddFinishType(_finishType);
					FinishingBlow( _atkActorId );
					return;
				}
				else 
				{	// 最終wave以外
					model.ResetCoverAilment(model.partyManager.enemyParty, defActor.ActorId);
				}
			} else {
				uiView.GlobalNotifyUpdateBurstCombo(null);	// コンボリセット
				model.GlobalNotifyShowCharacterSerif( 18, false, _defActorId );
				// カバーリング処理(プレイヤーの死亡時にカバーリング状態解除)
				model.ResetCoverAilment(model.partyManager.playerParty, defActor.ActorId);

			}
			model.AddBattleValuesDefeat(_atkActorId, _defActorId);	// バトルログに蓄積

			CharacterBaseModel defActorModel = defActor.model as CharacterBaseModel;
			// When the last enemy of a non-final wave falls, the formation reset is skipped.
			// RunBattleWaveMain sees the empty party and ends the wave.
			if (defActorModel.partyType == CharacterConst.PartyType.ENEMY && model.GetActiveCount(defActorModel.partyType) <= 0)
			{
				return;
			}

			StartCoroutine( ResetFormationPosition( _defActorId , defActorModel.partyType ) );

			// 敵・味方ともに生き残りがいたらカメラセンターにする
			if ( model.GetActiveCount( CharacterConst.PartyType.ENEMY ) > 0 && model.GetActiveCount( CharacterConst.PartyType.PLAYER ) > 0 )
				cameraController.MoveCameraCenter();

		}

		private IEnumerator ResetFormationPosition( string _actorId , CharacterConst.PartyType _partyType )
		{
			// After one second, the first enabled member of the defeated actor's party other than
			// the defeated one resets its formation position. Only that one actor is reset.
			yield return new WaitForSeconds( 1.0f );

			BattlePartyManager partyManager = model.partyManager;

			var party = ( ( int )_partyType == 0 ) ? partyManager.playerParty : partyManager.enemyParty;
			for ( int i = 0; i < party.Count; i++ ) {
				Actor actor = party[ i ];
				if ( actor.ActorId == _actorId ) {
					continue;
				}
				if ( !actor.controller.IsEnable() ) {
					continue;
				}
				CharacterBaseModel actorModel = actor.model as CharacterBaseModel;
				actorModel.ResetFormationPosition();

				break;
			}

		}

		#endregion

		#region 個別通知動作

		public void NotifyAutoBattle()
		{
			// The model flag is toggled and then mirrored into the virtual property for
			// subclasses.
			model.autoPlay = !model.autoPlay;
			AutoPlay = model.autoPlay;
		}

		public void NotifyHighSpeedPlay()
		{
			model.HighSpeedPlay = !model.HighSpeedPlay;
			HighSpeedPlay = model.HighSpeedPlay;
		}

		public void NotifyPauseBattle()
		{
			// Goes through InitPaues. iTween is paused even when the battle is already paused and
			// SetNextPhase ignores the request.
			SetNextPhase(BattleConst.QuestBattlePhase.PAUSE);
			iTween.Pause();
		}

		public void NotifyResumeBattle()
		{
			SetNextPhase(BattleConst.QuestBattlePhase.RESUME);
			iTween.Resume();
		}

		public void NotifyNextScene()
		{
			// Waits one frame before changing scenes, so the current frame's work finishes first.
			StartCoroutine("nextScene");
		}

		private IEnumerator nextScene()
		{
			yield return null;
			NextScene();
		}

		public void NotifyBackScene()
		{
			StartCoroutine("backScene");
		}

		private IEnumerator backScene()
		{
			yield return null;
			BackScene();
		}

		public virtual void NotifyRetry()
		{
			// Retries with the battle start data kept by Quest.
			Dictionary<string, object> dict = Quest.Instance.GetBattleInitializeData();
			RetryLoadScene(dict);
		}

		protected void RetryLoadScene(Dictionary<string, object> _data)
		{
			// サーバー情報からスロットの値を取得
			if (!_data.ContainsKey("slot"))
			{
				_data.Add("slot", this.slot);
			}
			else if (_data["slot"].ToInt() == 0)
			{
				_data["slot"] = this.slot;
			}

			// 借りたキャラクターをパーティから外す。
			if (_data.ContainsKey("otherPlayer") && _data["otherPlayer"] != null) {
				// Characters owned by other players are removed with RemoveAt(i) followed by i--,
				// so the next entry is not skipped. This edits the list stored in _data right
				// away, before OK is pressed. Ids of the player's own characters are collected for
				// the party.
				var characterIds = _data["characterIds"] as List<Character>;
				var unitIds = new List<int>();
				for (int i = 0; i < characterIds.Count; i++) {
					if (characterIds[i].ownerPlayerId != GameManager.GetPlayer().playerId) {
						characterIds.RemoveAt(i);
						i--;
					} else {
						unitIds.Add(characterIds[i].characterId);
					}
				}

				var popup = RecommendPopup.Show(600, 350);
				popup.SetContents(
					RecommendPopup.Type.RETRY_WITH_REMOVING_RENTED_CHARACTER
				);
				popup.SetTransformParent(
					GameObject.Find("UIRoot/UIPopupRoot").transform
				);
				popup.SetOnOKAction(
					() => {
						// On OK, the rental fields are cleared and the trimmed party is saved
						// before the battle scene reloads.
						_data["characterIds"] = characterIds;
						_data["otherPlayer"] = null;
						_data["rentalSort"] = 0;

						Quest.Instance.SetBattleInitializeData(_data);
						Quest.Instance.SetPartyUnitIds(unitIds, 0, 0);
						SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_BATTLE, _data);
					}
				);
			} else if (model.BattleId == 30) {
				// 鍵を消費するクエストの場合は確認ポップアップを表示する
				if (Quest.Instance.SpendKeys.SuperKeyAmount > 0) {
					var popup = MessagePopup.Show(
						GameObject.Find("UIRoot/UIPopupRoot").transform,
						I18n.Instance.t("confirm_spend_locked_quest_super_key"),
						I18n.Instance.t("locked_quest_key_not_enough"),
						(result) => {
							if (result == MessageBoxConst.MsgBoxResult.OK) {
								SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_BATTLE, _data);
							}
						},
						MessageBoxConst.MsgBoxButton.OK_CANCEL
					);
					popup.SetSpendLockedKeys(
						GameManager.Instance.master.CommonMaster.Data.LOCKED_QUEST_SUPER_KEY_ID,
						Quest.Instance.SpendKeys.SuperKeyAmount,
						Quest.Instance.SpendKeys.KeyId, 
						Quest.Instance.SpendKeys.KeyAmount,
						StyledText.COLORS.STYLE_F
					);
				} else {
					var popupSecond = RecommendPopup.Show(600, 350);
					popupSecond.SetContents(
						RecommendPopup.Type.RETRY_WITH_REMOVING_RENTED_CHARACTER
					);
					popupSecond.SetTransformParent(
						GameObject.Find("UIRoot/UIPopupRoot").transform
					);
					popupSecond.SetOnOKAction(
						() => {
							SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_BATTLE, _data);
						}
					);
				}
				return;
			} else {
				var popup = RecommendPopup.Show(600, 350);
				popup.SetContents(
					RecommendPopup.Type.RETRY_WITH_REMOVING_RENTED_CHARACTER
				);
				popup.SetTransformParent(
					GameObject.Find("UIRoot/UIPopupRoot").transform
				);
				popup.SetOnOKAction(
					() => {
						SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_BATTLE, _data);
					}
				);
			}
		}

		public void NotifyRetire()
		{
			// 撤退ボタンから撤退した時は撤退の結果扱い
			StartCoroutine("Retire");
		}

		private IEnumerator Retire()
		{
			// Retiring sends a RETIRE judge with 0 stars, waits for readyForStart and any level-up
			// unlock popups, then leaves through BackScene.
			LoadingManager.Instance.ShowLoading(1f);

			var param = new Dictionary<string, object>() { { "judge", (int)BattleConst.Judge.RETIRE }, { "star", 0 } };

			BattleEnd(param);
			while( ! readyForStart )
			{
				yield return null;
			}

			LoadingManager.Instance.HideLoading();

			// プレイヤーレベルが上がったらアンロック機能を先に生成
			if( questBattleScene != null && questBattleScene.CheckAndShowPlayerLevelup() )
			{
				// バトルシーン用にオープンチェック
				questBattleScene.CheckUnlockFeature();
			}

			// ポップアップを閉じるまで待ち
			while( PopupManager.Instance.isShowing ) {
				yield return null;
			}

			BackScene();
		}

		private Coroutine nextWaveCoroutine;

		public void NotifyNextWave()
		{
			// 多重処理防止
			if ( nextWaveCoroutine != null ) {
				// The handle stays set until NextWave finishes, so repeated requests from the UI
				// and the auto timer start only one transition.
				return;
			}

			nextWaveCoroutine = StartCoroutine( "NextWave" );
		}

		private IEnumerator NextWave()
		{
			// The wave counter goes up first, then treasure effects end and alive players' action
			// and auto skills are cancelled. After one frame, WAVE_START rebuilds the wave.
			model.waveCount++;

			for (int i = 0; i < model.partyManager.tresureBoxs.Count; i++)
			{
				Actor actor = model.partyManager.tresureBoxs[i];
				TresureController tc = (TresureController)(actor.controller);
				tc.TresureBoxEffectEnd();
			}

			// 次のウエーブへ移る前に味方のスキルをすべてキャンセルする
			for (int i = 0; i < model.partyManager.playerParty.Count; i++)
			{
				Actor playerActor = model.partyManager.playerParty[i];
				if (playerActor == null || !playerActor.controller.IsEnable()) {
					continue;
				}
				var battleSkillAi = playerActor.CurrentLogic as BattleSkillAI;
				if (battleSkillAi != null)
				{
					if (battleSkillAi.GetSkillType() == SkillConst.Type.TYPE_ACTION || battleSkillAi.GetSkillType() == SkillConst.Type.TYPE_AUTO)
					{
						battleSkillAi.Cancel();
					}
				}
			}

			// スキルキャンセル後の処理が 一応 完了するのを待つ
			yield return null;

			SetNextWavePhase(BattleConst.QuestBattleWavePhase.BATTLE_WAVE_START);

			nextWaveCoroutine = null;
		}

		// デバックコード
		public void NotifyDebugSkillCharge()
		{
		}

		// デバックコード
		public void NotifyDebugAllDefeat()
		{
		}

		// デバックコード
		public void NotifyDebugTrinityCharge()
		{
		}

		// デバックコード
		public void NotifyMusicSet()
		{
		}

		// デバックコード
		public void NotifyDebugOnWin()
		{
			NotifyDebugAllDefeat();
			// NotifyDebugAllDefeat is empty here. For every battle except ids 5 and 8, the first
			// player actor then lands the finishing blow.
			if( model.BattleId != 5 &&
				model.BattleId != 8 ) {
				FinishingBlow(model.partyManager.playerParty[0].ActorId);
			}
		}

		// チュートリアル用
		public void TutorialCharge()
		{
			// Only during a tutorial quest: adds the configured skill points to the first player
			// actor and the configured burst points.
			if (!Tutorial.isTutorialQuesting)
				return;
			
			Actor actor = model.partyManager.playerParty[0];
			CharacterBaseModel character = actor.model as CharacterBaseModel;
			if (character != null)
				character.AddSkillPoint(GameManager.Instance.master.CommonMaster.Data.TUTORIAL_ADD_SKILL_POINT);
			
			model.AddUltimatePoint(GameManager.Instance.master.CommonMaster.Data.TUTORIAL_ADD_BURST_POINT);
		}
		
		// チュートリアル用
		public void TutorialStory()
		{
			if (storyController == null)
				return;
			// Does nothing when no story controller is present.
			storyController.GlobalNotifyTutorial();
		}

		#endregion

		#region デバック用動作
		
		/// <summary>
		/// 各ウエーブ開始点,終端点描画
		/// </summary>
		private void OnDrawGizmos()
		{
			if (model == null)
			{
				return;
			}

			if (model.partyManager == null)
			{
				return;
			}
			// Editor gizmos: a green line at each player formation x value and a red line at each
			// enemy one, drawn from z +10 to z -10.
			Gizmos.color = Color.green;
			var dicts = model.partyManager.playerFormationPos;
			foreach (var pos in dicts)
			{
				Gizmos.DrawLine(new Vector3(pos.Value, 0f, +10f), new Vector3(pos.Value, 0f, -10f));
			}
			Gizmos.color = Color.red;

			dicts = model.partyManager.enemyFormationPos;
			foreach (var pos in dicts)
			{
				Gizmos.DrawLine(new Vector3(pos.Value, 0f, +10f), new Vector3(pos.Value, 0f, -10f));
			}

			// Returns when either extreme actor, its view or its bounds is missing.
			if (!(bool)model.partyManager.maxActor || !(bool)model.partyManager.minActor)
			{
				return;
			}

			var max = (CharacterBaseView) model.partyManager.maxActor.view;
			var min = (CharacterBaseView) model.partyManager.minActor.view;
			if (!(bool)min || !(bool)max)
			{
				return;
			}
			if (!min.bounds.HasValue || !max.bounds.HasValue)
			{
				return;
			}

			var bound = max.bounds.Value;
			// 最大値用見てる範囲の表示。
			bound.Encapsulate(min.bounds.Value);
			Gizmos.color = Color.cyan;
			Gizmos.DrawWireCube(bound.center, bound.size);
			Gizmos.DrawLine(min.Destination, max.Destination);
			
		}

		#endregion
	}
}
