/*
 * Runs one connect battle and bridges its local battle logic with the battle server and the UI.
 * Initialize wires the model, UI view, camera and NotificationCenter observers, and
 * InitUltimateburstController adds the ultimate-burst phase controller. After StartTimer, Run is
 * called every frame: it advances effects, the scheduler, the timer and the camera, and outside
 * intervals and pauses it updates players, runs enemy and skill AI, exchanges commands with the
 * server and executes the shared BattleLogicManager command list. Server messages reach the battle
 * through EnqueueCommands and are replayed on the next update, while skill, burst and defeat
 * events arrive through the GlobalNotification methods. Dispose unregisters everything and nulls
 * the references.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// バトル全体を管理
	/// </summary>
	public class ConnectBattleController : MonoBehaviour, IDisposable
	{	//=========================================================================
		// ●宣言●
		/// <summary>
		/// バトル情報のモデル
		/// </summary>
		private ConnectBattleModel model;

		/// <summary>
		/// UIのView
		/// </summary>
		private ConnectBattleUIView uiView;

		/// <summary>
		/// カメラ.
		/// </summary>
		public ConnectBattleCameraController cameraController;

		/// <summary>
		/// 必殺技の管理
		/// </summary>
		private UltimateburstController ultimateburstController;

		// タイマー関連
		private double elapsedTimeSecond = 0;
		/// <summary>
		/// Start instant of the current timer run. CalculateTimer and PauseTimer subtract whole
		/// seconds elapsed since this instant from the model's remaining times, so StartTimer must
		/// run before Run.
		/// </summary>
		private System.DateTime startTimeSecond;

		/// <summary>
		/// room_id
		/// </summary>
		private int roomId;

		/// <summary>
		/// コマンドキュー
		/// </summary>
		private volatile Queue<IMessage> commandQueue;

		/// <summary>
		/// 被タゲ用Skill忘れ防止コルーチン
		/// </summary>
		private Coroutine skillStartEndEffect;

		/// <summary>
		/// ローカルプレイ用ロジック
		/// </summary>
		private ConnectBattleLocalMode localMode;

		//=========================================================================
		// ●メソッド●
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="_model"></param>
		public void Initialize(ConnectBattleMain _main, ConnectBattleModel _model, ConnectBattleLocalMode _localMode, int _roomId, int _stamina)
		{
			// Must be the first call on this object. Every other method reads model, uiView or
			// cameraController without checking whether Initialize has run.
			model = _model;
			roomId = _roomId;
			localMode = _localMode;

			// The queue exists only between Initialize and Dispose. EnqueueCommands drops any
			// message that arrives outside that window.
			commandQueue = new Queue<IMessage>();

			// チャットルームを開く
			if (model.IsMultiPlay)
			{
				ChatRoot.Instance.ChatWindow.OpenConnectChat(_roomId.ToString());
			}

			// Needs a scene object named "UIRoot" that carries a ConnectBattleUIView.
			// GameObject.Find returns null when no such object exists, and the next line would
			// then fail.
			uiView = GameObject.Find("UIRoot").GetComponent<ConnectBattleUIView>();
			uiView.model = _model;
			uiView.SetConsumedStaminaWhenFailure(_stamina);
			uiView.SetAutoPlay();
			uiView.SetEmoticon(model.IsMultiPlay);

			// カメラ
			cameraController = new ConnectBattleCameraController();
			cameraController.Init();

			// 通知初期化
			NotificationCenter notify = Singleton<NotificationCenter>.Instance;
			// Each string is the name of the handler method on its observer. The nine registered
			// for this object match the GlobalNotification methods defined below, and Dispose
			// removes all of them through RemoveAllObserver.
			notify.AddObserver(this, "GlobalNotifyAttackHitCheck");
			notify.AddObserver(this, "GlobalNotifySkillCreate");
			notify.AddObserver(this, "GlobalNotifySkillCreateCommand");
			notify.AddObserver(this, "GlobalNotifySkillCancel");
			notify.AddObserver(this, "GlobalNotifyUltimateBurst");
			notify.AddObserver(this, "GlobalNotifyUltimateburstEnd");
			notify.AddObserver(this, "GlobalNotifyUltimateburstExecute");
			notify.AddObserver(this, "GlobalNotifyDefeatCharacter");
			notify.AddObserver(this, "GlobalNotifyTargetPlayer");
			notify.AddObserver(model, "GlobalNotifyArrowCreate");
			notify.AddObserver(model, "GlobalNotifyShowCharacterSerif");
			notify.AddObserver(uiView, "GlobalNotifyChangeUltimateButtonMode");
			notify.AddObserver(uiView, "GlobalNotifyShowDamageText");
			notify.AddObserver(uiView, "GlobalNotifyUpdateBurstCombo");
			notify.AddObserver(cameraController, "GlobalNotifyCameraShake");
			notify.AddObserver(cameraController, "GlobalNotifyCameraBlur");
			// Listener chain: the model notifies the UI view and the camera, and the UI view
			// passes its notifications on to the main scene object.
			uiView.notify.AddListener(_main);
			model.notify.AddListener(uiView);
			model.notify.AddListener(cameraController);

			// The logic manager receives the model before any command conversion or execution,
			// because Run and DequeueCommands both depend on it.
			Singleton<BattleLogicManager>.Instance.SetBattleModel(model);
			Singleton<EffectManager>.Instance.Initialize();
		}

		/// <summary>
		/// Call after Initialize, because Init reads the model. GlobalNotifyUltimateBurst uses this
		/// controller directly, so it must exist before any burst is requested.
		/// </summary>
		public void InitUltimateburstController()
		{
			ultimateburstController = new UltimateburstController();
			ultimateburstController.Init(model);
		}

		/// <summary>
		/// 破棄
		/// </summary>
		public void Dispose()
		{
			// Time.timeScale is global and outlives this object, so it goes back to normal speed
			// on teardown.
			Time.timeScale = 1.0f;

			// EffectManagerの破棄.
			Singleton<EffectManager>.Instance.Dispose();
			Singleton<BattleLogicManager>.Instance.Dispose();

			if (commandQueue != null)
			{
				commandQueue.Clear();
			}

			// Observers are unregistered before the view and camera are disposed, so no
			// notification reaches an object that is already torn down.
			Singleton<NotificationCenter>.Instance.RemoveAllObserver(this);
			if (model != null)
			{
				Singleton<NotificationCenter>.Instance.RemoveAllObserver(model);
			}
			
			if (uiView != null)
			{
				Singleton<NotificationCenter>.Instance.RemoveAllObserver(uiView);
			}

			if (cameraController != null)
			{
				Singleton<NotificationCenter>.Instance.RemoveAllObserver(cameraController);
			}

			if (uiView != null)
			{
				uiView.Dispose();
			}
			
			if (cameraController != null)
			{
				cameraController.Dispose();
			}
			
			if (ultimateburstController != null)
			{
				ultimateburstController.Dispose();
			}

			// With these references null, EnqueueCommands, DequeueCommands and the UI-facing
			// methods that check uiView return at once. SkillStartEffectEnd also checks model
			// after its wait for the same reason.
			commandQueue = null;
			uiView = null;
			cameraController = null;
			ultimateburstController = null;
			model = null;
		}

		public void ShowOptionsPopup()
		{
			if (uiView == null) return;
			uiView.OnPauseButton();
		}

		public void ShowRetirePopup()
		{
			if (uiView == null) return;
			uiView.OnRetireButton();
		}

		/// <summary>
		/// 敵の行動をキューに入れる.
		/// </summary>
		/// <param name="_msg"></param>
		public void EnqueueCommands(IMessage _msg)
		{
			// Before Initialize or after Dispose there is no queue, and the message is dropped.
			if (commandQueue == null) return;

			commandQueue.Enqueue(_msg);
		}

		/// <summary>
		/// キューから敵の行動を呼び出す.
		/// </summary>
		private void DequeueCommands()
		{
			if (commandQueue == null) return;

			// The count is taken once, so only the messages present at this moment are handled.
			// Anything enqueued during the loop waits for the next update.
			int Count = commandQueue.Count;
			for (int i = 0; i < Count; i++)
			{
				IMessage msg = commandQueue.Dequeue();
				if (msg == null) continue;

				// Each message carries "player_id", a "commands" list of dictionaries and a
				// "flag". A message whose player is not in the model is skipped entirely.
				ConnectBattlePlayer player = model.GetPlayerWithID(msg.MessageData["player_id"].ToInt());
				if (player == null) continue;

				List<object> commands = msg.MessageData["commands"] as List<object>;
				for (int seq = 0; seq < commands.Count; seq++)
				{
					Dictionary<string, object> _cmd = commands[seq] as Dictionary<string, object>;
					if (_cmd == null) continue;
					BattleCommand _battleCommand = Singleton<BattleLogicManager>.Instance.ConvertToBattleCommand(_cmd);
					if (_battleCommand == null) continue;

					// Burst commands are not bound to an actor. Only flag 2, the value
					// GlobalNotifyUltimateburstExecute sends, shows the effect and writes the log
					// line.
					if ("Ultimateburst".Equals(_battleCommand.method))
					{
						int flag = msg.MessageData["flag"].ToInt();
						if (flag == 2)
						{
							// The param layout is path, position x, y, z, then rotation x, y, z,
							// w, matching the list packed in GlobalNotifyUltimateburstExecute.
							string path = _battleCommand.param[0].ToString();
							// On low quality only the visual is skipped. The log message below is
							// still written.
							if (PerformanceSetting.GetQuality() != PerformanceSetting.QUALITY_LOW)
							{
								Vector3 position = new Vector3(_battleCommand.param[1].ToFloat(), _battleCommand.param[2].ToFloat(), _battleCommand.param[3].ToFloat());
								Quaternion rotation = new Quaternion(_battleCommand.param[4].ToFloat(), _battleCommand.param[5].ToFloat(), _battleCommand.param[6].ToFloat(), _battleCommand.param[7].ToFloat());
								GameObject effect = Singleton<EffectManager>.Instance.Get(path);
								if (effect != null)
								{
									effect.transform.position = position;
									// If the prefab has a child named "effect", only that child is
									// rotated. Otherwise the root takes the rotation.
									Transform _trans = effect.transform.Find("effect");
									if (_trans != null)
									{
										_trans.rotation = rotation;
									}
									else
									{
										effect.transform.rotation = rotation;
									}
									
									/* 2DエフェクトのカメラはOFFっておく */
									Camera _camera = effect.GetComponentInChildren<Camera>(true);
									if (_camera != null)
									{
										_camera.gameObject.SetActive(false);
									}
								}
							}

							// The log key takes the path's tail from its last underscore. For
							// example, a path ending "UB_301" gives "_301" and the key
							// "log_ultimateburst_301", the same form GlobalNotifyUltimateBurst
							// builds.
							int length = path.LastIndexOf("_");
							string mline = string.Format("log_ultimateburst{0}", path.Substring(length, path.Length - length));
							model.LogMessage(player.Name,
											 string.Format(I18n.Instance.t(mline, "connectbattle"), player.Name),
											 StyledText.COLORS.STYLE_E);
						}
					}
					else
					{
						// The actor is looked up first among the sending player's actors. If it is
						// not there, the search falls back to the whole model, which covers actors
						// that player does not own.
						Actor actor = player.GetActor(_battleCommand.actorId);
						if (actor != null)
						{
							actor.controller.ExecuteCommand(_battleCommand.method, _battleCommand.param);
						}
						else
						{
							Actor _actor = model.FindActor(_battleCommand.actorId);
							if (_actor != null)
							{
								_actor.controller.ExecuteCommand(_battleCommand.method, _battleCommand.param);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 送信用コマンドリストをサーバーに送る.
		/// </summary>
		private void BridgeCommands(int _targetPlayerId)
		{
			// Sends nothing when the manager has no packet. Otherwise the local skill points and
			// ultimate point are attached to every packet.
			Dictionary<string, object> _commandData = Singleton<BattleLogicManager>.Instance.ConvertToPacket(roomId);
			if (_commandData != null)
			{
				_commandData.Add("skill_points", model.GetSkillPoints());
				_commandData.Add("ultimate_point", model.ultimatePoint.value);
				// A target id of 0 means no boss target was chosen this update, and the key is
				// then left out.
				if (_targetPlayerId != 0) {
					_commandData.Add("target_player_id", _targetPlayerId);
				}
				// a copy: the manager refills its packet each frame, and a bridge waiting for the last one's answer is packed when it goes
				Network.Instance.ConnectBattleServer.Send(PacketMessage.Create(5012, new Dictionary<string, object>(_commandData), 30));
			}
		}

		/// <summary>
		/// タイマーを開始する.
		/// </summary>
		public void StartTimer()
		{
			// The model's remaining times are not changed here. Counting restarts from their
			// current values, which PauseTimer may already have reduced.
			elapsedTimeSecond = 0;
			startTimeSecond = TimeUtil.UtcNow;

			// Offline battles push the starting values to the UI at once. Other modes wait for the
			// next CalculateTimer.
			if (model.IsOffline)
			{
				uiView.TimeUpdate(model.IntervalTime, model.BattleTime);
			}
		}

		/// <summary>
		/// タイマーを終了する.
		/// </summary>
		public void EndTimer()
		{
			// Zeroes the stored times so that any later CalculateTimer shows 0:0.
			model.IntervalTime = 0;
			model.BattleTime = 0;

			uiView.TimeUpdate(0, 0);
		}

		/// <summary>
		/// タイマーをpauseする.
		/// </summary>
		public void PauseTimer()
		{
			// Folds the elapsed whole seconds into the model, so the next StartTimer resumes from
			// the remainder. For example, an interval of 10 with 3.7 s elapsed becomes 7. While an
			// interval is running, battle time is left untouched.
			model.Paused = true;
			elapsedTimeSecond = (TimeUtil.UtcNow - startTimeSecond).TotalSeconds;
			if (model.IntervalTime > 0)
			{
				model.IntervalTime = Mathf.Max(model.IntervalTime - (int)elapsedTimeSecond, 0);
			}
			else
			{
				model.BattleTime = Mathf.Max(model.BattleTime - (int)elapsedTimeSecond, 0);
			}
		}

		/// <summary>
		/// カメラの方向を変更する.
		/// </summary>
		/// <param name="_position"></param>
		public void UpdateCamera(int _position)
		{
			if (cameraController != null)
			{
				cameraController.UpdateCameraAngle(_position);
			}
		}

		/// <summary>
		/// メインループ
		/// </summary>
		public BattleConst.Judge Run(bool _isInterval)
		{
			// Effects and the scheduler advance every frame, including during intervals and
			// pauses.
			Singleton<EffectManager>.Instance.Run();
			Singleton<Scheduler>.Instance.Run();

			// タイマー更新
			if (!CalculateTimer())
			{
				// Timeout
				return BattleConst.Judge.TIMEOUT;
			}

			// カメラ更新
			cameraController.Run();

			// During an interval only the timer and the camera move. Defeat checks and the AI are
			// skipped.
			if (_isInterval)
			{
				return BattleConst.Judge.NONE;
			}
			
			// 全滅判定
			if (model.IsOffline) 
			{
				// The offline win and loss check runs before the pause check, so a paused battle
				// still ends when a side is defeated. When both the player party and a boss are
				// down in the same frame, FAILED wins because it is checked first.
				BattleConst.Judge result = CheckDefeatParty();
				if (result != BattleConst.Judge.NONE)
				{
					return result;
				}
			}

			// pause
			if (model.Paused)
			{
				return BattleConst.Judge.NONE;
			}

			// バトル思考
			UpdateConnectBattle();

			// AUTO
			AutoPlay();

			// HP計算
			model.CalculatePlayerLife();
			
			// NONE means the battle continues. Only TIMEOUT, WIN or FAILED end it.
			return BattleConst.Judge.NONE;
		}

		/// <summary>
		/// リザルトの保存用情報をセットする.
		/// </summary>
		/// <param name="_serverId"></param>
		/// <param name="_roomId"></param>
		public void SetResultSaverInformation(int _serverId, int _roomId, string _createdAt)
		{
			// Safe to call after Dispose, because every UI forwarder here returns when uiView is
			// null.
			if (uiView == null) return;
			uiView.SetResultViewServerInformation(_serverId, _roomId, _createdAt);
		}

		/// <summary>
		/// リザルト画面を表示する
		/// </summary>
		/// <param name="_judge"></param>
		public void ShowResultView(BattleConst.Judge _judge, SceneMainBase _scene, Dictionary<string, object> _rewards = null)
		{
			if (uiView == null) return;
			// Any open option dialog is closed first so it does not sit over the result screen.
			HideOptionView();
			uiView.SetupResultView (_judge, _scene, _rewards);
		}

		/// <summary>
		/// オプションを非表示にする
		/// </summary>
		public void HideOptionView()
		{
			if (uiView == null) return;
			uiView.HideConnectBattleOption();
		}
		
		public void UpdateCurrentPlayerExp(int _currentExp)
		{
			if (uiView != null) uiView.currentPlayerExp	= _currentExp;
		}
		
		//=========================================================================
		// ○更新関連○
		//=========================================================================
		/// <summary>
		/// バトル全体の思考
		/// </summary>
		private void UpdateConnectBattle()
		{
			// Every player, local or not, gets its per-frame update before the enemy AI runs.
			for (int i = 0; i < model.PlayerCount; i++)
			{
				ConnectBattlePlayer player = model.Players[i];
				if (player == null) continue;

				player.Update(model);
			}

			BattleLogicManager _BLM = Singleton<BattleLogicManager>.Instance;

			// Stays 0 unless this client is the master and a boss with a BossAI is found. If
			// several bosses qualify, the last one in enemyParty sets the id.
			int _targetId = 0;
			for (int i = 0; i < model.partyManager.enemyParty.Count; i++)
			{
				Actor enemy = model.partyManager.enemyParty[i];
				if (enemy == null) continue;

				// Only the master client runs the full enemy logic and adds its commands to the
				// shared list. The other clients run only each enemy's skill logic and otherwise
				// rely on commands received from the server.
				if (model.MasterClient != null && model.MasterClient.PlayerId == GameManager.GetPlayer().playerId)
				{
					// パーティ全体の思考1（共通:ランダム）
					if (enemy.CurrentLogic != null) _BLM.AddRange(enemy.CurrentLogic.RunBattleWaveMain());

					CharacterBaseController _con = enemy.controller as CharacterBaseController;
					if (_con != null)
					{
						if (_con.model.IsBoss()) {
							BossAI _ai = enemy.CurrentLogic as BossAI;
							if (_ai != null) {
								_targetId = _ai.GetCurrentTargetPlayerId();
							}
						}
					}
				}
				else
				{
					if (enemy.skillLogic != null) enemy.skillLogic.RunBattleWaveMain();
				}
			}
			// Skill actors run their fixed logic on every client, not only on the master.
			for (int i = 0; i < model.partyManager.skillActors.Count; i++)
			{
				Actor enemy = model.partyManager.skillActors[i];
				if (enemy == null) continue;
				// パーティ全体の思考2（Skill系の思考:固定のロジック）
				ActorAI logic = enemy.CurrentLogic;
				if(logic != null) _BLM.AddRange(logic.RunBattleWaveMain());
			}

			// Passive処理
			_BLM.RunPassivSkill();
			
			// Order matters online. The commands gathered so far are packed and sent before the
			// queued server commands are replayed directly on actors, and only then does the logic
			// manager execute its own list.
			if (!model.IsOffline)
			{
				BridgeCommands(_targetId);
				DequeueCommands();
			}


			// コマンド実行
			_BLM.ExecuteCommand(model);


			// キャラクターの後始末
			model.RemoveActorUpdate();
		}

		private bool CalculateTimer()
		{
			// The same arithmetic as PauseTimer, but the results only go to the UI and the model
			// keeps its values. For example, BattleTime 180 with 42.9 s elapsed shows 138. While
			// an interval is counting, the battle time shown stays unchanged.
			elapsedTimeSecond = (TimeUtil.UtcNow - startTimeSecond).TotalSeconds;

			int _intervalTime = 0;
			int _battleTime = model.BattleTime;
			if (model.IntervalTime > 0)
			{
				_intervalTime = Mathf.Max(model.IntervalTime - (int)elapsedTimeSecond, 0);
			}
			else
			{
				_battleTime = Mathf.Max(model.BattleTime - (int)elapsedTimeSecond, 0);
			}

			uiView.TimeUpdate(_intervalTime, _battleTime);
			// A timeout is possible only offline. Online battles keep running whatever the clock
			// shows.
			if (model.IsOffline && _battleTime <= 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks, in order: the player party has no active actor gives FAILED, then NPC players
		/// with no standing actors are removed, then any boss at or below 0 HP gives WIN.
		/// </summary>
		private BattleConst.Judge CheckDefeatParty()
		{
			// player
			if (model.GetActiveCount(CharacterConst.PartyType.PLAYER) <= 0)
			{
				return BattleConst.Judge.FAILED;
			}

			// NPC player checking
			for (int i = 0; i < model.PlayerCount; i++)
			{
				if (model.Players[i].IsNpc) {
					// Despite the name, this counts the NPC's actors that are not defeated. A
					// count of 0 means the NPC is logged as defeated, marked as leaving, and
					// removed from the player info.
					int _defeatCounting = 0;
					for (int j = 0; j < model.Players[i].ActorCount; j++) {
						Actor _actor = model.Players[i].Actors[j];
						CharacterBaseModel _model = _actor.model as CharacterBaseModel;
						if (!_model.IsDefeat()) {
							_defeatCounting++;
						}
					}
					if (_defeatCounting == 0) {
						model.LogMessage(model.Players[i].Name,
						                 string.Format(I18n.Instance.t("log_message_defeat", "connectbattle"), model.Players[i].Name),
										 StyledText.COLORS.STYLE_E);
						model.AddLeavePlayer(model.Players[i].PlayerId);
						model.RemovePlayerInfo(model.Players[i].PlayerId);
					}
				}				
			}

			// enemy
			for (int i = 0; i < model.partyManager.enemyParty.Count; i++)
			{
				Actor enemy = model.partyManager.enemyParty[i];
				if (enemy == null) continue;

				CharacterBaseModel _model = enemy.model as CharacterBaseModel;
				if (_model != null && _model.IsBoss() && _model.currentHp <= 0)
				{
					return BattleConst.Judge.WIN;
				}
			}
			return BattleConst.Judge.NONE;
		}

		//=========================================================================
		// ●勝手に動いてくれる用の関数達●
		/// <summary>
		/// プレイヤーが自動で動く.（必殺技とか.）
		/// </summary>
		public void AutoPlay()
		{
			// Each player decides its own automatic actions and receives this controller so it can
			// call back into AutoUltimateBurst or AutoUltimateMode.
			for (int i = 0; i < model.PlayerCount; i++)
			{
				ConnectBattlePlayer player = model.Players[i];
				if (player == null) continue;

				player.AutoPlay(this, model);
			}
		}

		public void AutoUltimateBurst(ConnectBattlePlayer _player)
		{
			if (_player == null) return;
			// Nothing happens once no enemy is active.
			if (model.GetActiveCount(CharacterConst.PartyType.ENEMY) <= 0) return;

			// An NPC's burst runs as a coroutine on the NPC's own points. A human player's burst
			// goes through GlobalNotifyUltimateBurst, which checks the model's shared ultimate
			// point.
			if (_player.IsNpc)
			{
				StartCoroutine(UltimateburstNPC(_player));
			}
			else
			{
				// Candidates are the player's actors that are enabled and able to use skills. One
				// of them is chosen through BattleRandom.
				List<Actor> _actors = new List<Actor>();
				for (int i = 0; i < _player.ActorCount; i++)
				{
					Actor _actor = _player.Actors[i];
					if (!_actor.controller.IsEnable()) continue;

					CharacterBaseModel _model = _actor.model as CharacterBaseModel;
					if (_model == null) continue;
					if (!_model.IsEnableSkill()) continue;

					_actors.Add(_actor);				
				}
				if (_actors.Count <= 0) return;

				int index = BattleRandom.Next(0, _actors.Count);
				CharacterBaseModel charaModel = _actors[index].model as CharacterBaseModel;
				if (charaModel == null) return;
				
				GlobalNotifyUltimateBurst(charaModel.info.ultimeteSkillId, charaModel.info.characterId, charaModel.actorId);
			}
		}

		public void AutoUltimateMode()
		{
			// Returns the ultimate button to its non-burst display.
			uiView.GlobalNotifyChangeUltimateButtonMode(false);
		}

		/// <summary>
		/// バトル開始エフェクトの設定
		/// </summary>
		/// <param name="_animator"></param>
		public void SetBattleEffect(Animator _animator)
		{
			if (uiView == null) return;
			uiView.SetBattleStartEffect(_animator);
		}

		/// <summary>
		/// 開始エフェクト用のカメライベントセット
		/// </summary>
		public void ExecuteStartCamera(CharacterBaseView _view)
		{
			if (_view == null) return;
			// Null views are ignored here, but ExecuteTransCamera passes its argument through
			// unchecked.
			cameraController.SetStartEvent(_view);
		}

		/// <summary>
		/// 終了エフェクト用のカメライベントセット
		/// </summary>
		public void ExecuteTransCamera(CharacterBaseView _view)
		{
			cameraController.SetTransEvent(_view);
		}

		/// <summary>
		/// バトル開始エフェクトの表示
		/// </summary>
		/// <param name="_effectName"></param>
		public void ExecuteBattleEffect(string _effectName)
		{
			if (uiView == null) return;
			uiView.ShowBattleStartEffect(_effectName);
		}

		public void MoveBossAilmentIcons(GameObject _icons)
		{
			if (uiView != null) {
				uiView.MoveAilmentIcons(_icons);
			}
		}

		//=========================================================================
		// ○Skill関連○
		/// <summary>
		/// パッシブスキルの処理
		/// </summary>
		public void CreateEnemyPassiveSkills(CharacterBaseModel _charaModel)
		{
			// Applies an enemy's passive effects straight to its model instead of creating skills,
			// then removes any send commands queued for this actor.
			if (_charaModel == null) return;

			List<Skill> _skills = _charaModel.info.GetsPassiveSkill();
			if (_skills == null) return;

			for (int j = 0; j < _skills.Count; j++)
			{
				if (_skills[j] == null) continue;
				if (_skills[j].param == null) continue;
				int _skillLevel = _skills[j].skillLevel;
				foreach(SkillSequence _seqBase in _skills[j].param.sequences)
				{
					SkillSeqActivate _seq = _seqBase as SkillSeqActivate;
					if (_seq == null) continue;

					// Power grows per level above 1. For example, power 10, grow 2 and level 4
					// give 16, and a level of 0 or 1 gives the base 10.
					int _power = _seq.power + (_seq.grow * Mathf.Max(0, _skillLevel - 1));
					if (_seq.effecttype == SkillConst.EffectType.BUFF || _seq.effecttype == SkillConst.EffectType.DEBUFF)
					{
						// Debuffs are stored as negative power, and a combo above 1 scales it with
						// truncation. For example, -16 with combo 1.5 gives (int)(-24.0), which is
						// -24.
						if (_seq.effecttype == SkillConst.EffectType.DEBUFF)
						{
							_power = (-1) * _power;
						}
						if (_seq.combo > 1.0f)
						{
							_power = (int)(_power * _seq.combo);
						}
						_charaModel.AddEffectParam(_seq.parameter, _seq.effectParamsType, _power, _seq.actionCount);
					
					}
					else if (_seq.effecttype == SkillConst.EffectType.AILMENTS)
					{
						// Ailments take the computed power. Effect types other than buff, debuff
						// and ailment are ignored.
						_charaModel.AddAilment(_seq.alimentId, _seq.actionCount, _power, _seq.attackType, _seq.element, _seq.effectParamsType);
					}
				}
			}
			Singleton<BattleLogicManager>.Instance.RemoveAllSendCommand(_charaModel.actorId);
		}

		public void CreatePassiveSkills(bool _includeEnemies)
		{
			// Gathers the local player's actors, plus NPC actors when offline. Enemies are added
			// only when requested and only on the master client.
			List<Actor> _actors = new List<Actor>();

			for (int i = 0; i < model.Player.ActorCount; i++)
			{
				_actors.Add(model.Player.Actors[i]);
			}

			if (model.IsOffline)
			{
				for (int p = 0; p < model.PlayerCount; p++) {
					if (model.Players[p].IsNpc) {
						for (int a = 0; a < model.Players[p].ActorCount; a++) {
							_actors.Add(model.Players[p].Actors[a]);
						}
					}
				}
			}

			if (_includeEnemies && model.MasterClient != null && GameManager.GetPlayer().playerId == model.MasterClient.PlayerId)
			{
				_actors.AddRange(model.partyManager.enemyParty);
			}
			
			for (int i = 0; i < _actors.Count; i++)
			{
				Actor actor = _actors[i];
				if (actor == null) continue;

				CharacterBaseController _controller = actor.controller as CharacterBaseController;
				if (_controller == null) continue;

				List<Skill> _skills = _controller.model.info.GetsPassiveSkill();
				if (_skills != null)
				{
					for (int j = 0; j < _skills.Count; j++)
					{
						if (_skills[j] == null) continue;
						// Each non-null passive skill is handed over by actor id, so
						// ActivatePassiveSkills can look the actor up again through the model.
						ActivatePassiveSkills(_controller.model.actorId, _skills[j]);
					}
				}
			}
		}

		public void ActivatePassiveSkills(string _actorId, Skill _skill)
		{
			// Actors the model cannot find, actors without a CharacterBaseController, and skills
			// without param are skipped silently.
			Actor actor = model.FindActor(_actorId);
			if (actor == null) return;

			CharacterBaseController _controller = actor.controller as CharacterBaseController;
			if (_controller == null) return;
			if (_skill.param == null) return;

			// Only TYPE_PASSIVE skills add the effect command. Other types are created without a
			// visual.
			model.CreateSkill(actor, _skill);
			
			List<BattleCommand> _commandList = new List<BattleCommand>();
			if (_skill.skillType == SkillConst.Type.TYPE_PASSIVE) {
				_commandList.Add(
					new BattleCommand(_actorId, "ShowEffectRoot", new List<object>() {
						"Additional/Effects/Battle/AutoSkill/Prefab/EF_Battle_1045"
					})
				);
			}
			Singleton<BattleLogicManager>.Instance.AddRange(_commandList);
		}

		public void PlayerSkillCancel()
		{
			// Cancels every local-player actor that is currently running a BattleSkillAI, then
			// stops any pending cut-in coroutine so it cannot finish later.
			ConnectBattlePlayer player = model.GetPlayerWithID(GameManager.GetPlayer().playerId);
			if (player != null)
			{
				for (int j = 0; j < player.ActorCount; j++)
				{
					Actor actor = player.Actors[j];
					if (actor == null) continue;
					BattleSkillAI skillLogic = actor.CurrentLogic as BattleSkillAI;
					if (skillLogic != null)
					{
						GlobalNotifySkillCancel(actor.ActorId);
					}
				}
			}
			if (skillStartEndEffect != null)
			{
				StopCoroutine(skillStartEndEffect);
				skillStartEndEffect = null;
			}
		}

		//=========================================================================
		// ●グローバル通知●
		/// <summary>
		/// 攻撃対象指定のために通る処理
		/// </summary>
		[GlobalNotification]
		public void GlobalNotifyAttackHitCheck(AttackInformation _attackInfo)
		{
			if (_attackInfo == null) return;

			// An attack whose attacker the model cannot find is dropped before any damage is
			// computed.
			Actor _atkActor = model.FindActor(_attackInfo.actorId);
			if (_atkActor == null) return;

			bool _atkActorIsBoss = false;
			bool _atkActorIsPlayerParty = false;
			bool _defActorIsBoss = false;

			string _defActorId = string.Empty;

			// Offline, an attacker without a CharacterBaseController aborts the whole hit. Online,
			// the attacker's type is not checked.
			if (model.IsOffline)
			{
				CharacterBaseController _atkController = _atkActor.controller as CharacterBaseController;
				if (_atkController == null) return;
				
				_atkActorIsBoss = _atkController.model.IsBoss();
				_atkActorIsPlayerParty = CharacterConst.IsPartyTypePlayer(_atkController.model.partyType);
			}

			for (int i = 0; i < _attackInfo.targets.Count; i++)
			{
				Actor _defActor = model.FindActor(_attackInfo.targets[i]);
				// Offline, a target missing from the main lookup is searched among the players'
				// actors as well.
				if (model.IsOffline && _defActor == null)
				{
					_defActor = model.FindPlayerActor(_attackInfo.targets[i]);
				}

				if (_defActor == null) continue;
				
				// Damage commands are added to the shared list for every target found, whatever
				// party it belongs to.
				Singleton<BattleLogicManager>.Instance.AddRange
					(CalculateCharacterBase.Damage(model, _defActor, _attackInfo, true));
				
				if (model.IsOffline)
				{
					CharacterBaseController _defController = _defActor.controller as CharacterBaseController;
					if (_defController == null) continue;
					
					if (_defController.model.IsBoss())
					{							
						_defActorIsBoss = true;
						_defActorId = _defActor.ActorId;
					}
				}
			}
			
			// Offline, the local mode is told about boss attacks and about player-party hits on a
			// boss. If several bosses were hit, the last one's id is passed.
			if (model.IsOffline)
			{
				if (_atkActorIsBoss)
				{
					localMode.OnAttackFromBoss(_atkActor.ActorId);					
				}
				if (_atkActorIsPlayerParty && _defActorIsBoss)
				{
					ConnectBattlePlayer atkPlayer = model.FindPlayerForActorId(_atkActor.ActorId);
					localMode.OnAttackToBoss(_defActorId, atkPlayer.PlayerId);
				}
			}
		}

		/// <summary>
		/// Skill通知
		/// </summary>
		/// <param name="_actorId"></param>
		/// <param name="_skill"></param>
		[GlobalNotification]
		public void GlobalNotifySkillCreate(string _actorId, Skill _skill)
		{
			// Guards run in order: paused, actor already mid-skill, unknown actor, defeated
			// opposing party, no target. Any of them ends the call with no effect.
			if (model.Paused) return;
			if (model.skillUsers.Contains(_actorId)) return;

			Actor actor = model.FindActor(_actorId);
			if (actor == null) return;

			CharacterBaseController _controller = actor.controller as CharacterBaseController;
			if (_controller == null) return;
			if (model.IsDefeatParty(CharacterConst.GetTargetType(_controller.model.partyType))) return;

			List<Actor> _Targets = model.GetTargets(_actorId, CharacterConst.GetTargetType(_controller.model.partyType), BattleConst.TargetSort.SORT_ASC, BattleConst.TargetCount.MAX_1);
			if (_Targets.Count <= 0) return;
			
			if (_skill == null) 
			{
				// A null skill means the actor's action skill.
				_skill = _controller.model.info.GetActionSkill();
			}
			if (_skill == null) return;

			// While a charge skill has charges, an action-skill request only adds a command with
			// the count plus one and returns. The skill itself is not created.
			if (_skill.skillType == SkillConst.Type.TYPE_ACTION && _controller.model.IsChargeSkill && _controller.model.ChargeSkillCount > 0)
			{
				// チャージ成功のターン分カウントを加算する.
				Singleton<BattleLogicManager>.Instance.AddCommand(
					new BattleCommand(_actorId,
					                  "AddChargeSkillCount", new List<object>() {
						_controller.model.ChargeSkillCount + 1
					}));
				return;
			}
			
			// SKILL発動準備
			if (_skill.skillType == SkillConst.Type.TYPE_ACTION && !_controller.model.IsActionSkillEnable)
			{
				return;
			}
			
			if (_skill.skillType == SkillConst.Type.TYPE_ACTION && !_controller.model.IsActionSkillPointFull())
			{
				return;
			}
			
			if (_skill.param == null) return;
			model.CreateSkill(actor, _skill);

			List<BattleCommand> _commandList = new List<BattleCommand>();
			
			/*
			 *  アクションスキルの場合は、バトル進行を一旦止める.
			 *  バトル進行が一旦止まるため、オートスキルなどにより再度ここへ流れてくるときがあるため.
			 *  それらは、排除しとく.
			 */
			if (_skill.skillType == SkillConst.Type.TYPE_ACTION)
			{

				// キャラクターボイス（アクションスキルコメント再生）
				SoundPlayer.Instance.PlayCharacterVoice(_controller.model.info.characterId, CharacterConst.VoiceType.ACTION_SKILL);

				_commandList.Add(new BattleCommand(_actorId, "SetAnimation",new List<object>() {CharacterConst.CharacterState.SKILL}));
				_commandList.Add(new BattleCommand(_actorId, "CreateSkillNotification", new List<object>() {GameManager.GetPlayer().playerId,_skill.skillId}));

				// Charge skills keep their points, since the charge path above depends on them.
				if (!_controller.model.IsChargeSkill) 
				{
					_controller.model.ResetSkillPoint();
				}

				// The full cut-in needs a player-party actor, the ACTIVE2 camera type and a
				// quality above low. Offline NPC actors get the simple start effect instead.
				if (CharacterConst.IsPartyTypePlayer(_controller.model.partyType)
					&& QuestBattleSetting.GetCameraType() == BattleConst.CameraType.ACTIVE2
					&& !PerformanceSetting.IsLowQuality())
				{
					if (model.IsOffline)
					{
						// オフラインで、NPCの場合は、カットインはせず、簡単なエフェクトに変更する.
						ConnectBattlePlayer atkPlayer = model.FindPlayerForActorId(_actorId);
						if (atkPlayer != null && atkPlayer.IsNpc)
						{
							_commandList.Add(new BattleCommand(_actorId, "ShowEffectRoot", new List<object>() {
								"Additional/Effects/Battle/Common/Prefab/skill_start_effect"
							}));
							StartCoroutine(SkillStartEffectEnd(_actorId));
							
							if (CharacterConst.IsPartyTypePlayer(_controller.model.partyType))
							{
								_controller.view.ShowSerifText(CharacterSerifType.ACTION_SET, _skill.skillName);
							}
						}
						else
						{
							// The handle is kept so cancellation can stop the cut-in. Boss start
							// effects and auto-skill camera events are also suppressed while it is
							// set.
							skillStartEndEffect = StartCoroutine(SkillStartCutInEffectEnd(_actorId));
						}
					}
					else
					{
						skillStartEndEffect = StartCoroutine(SkillStartCutInEffectEnd(_actorId));
					}
				}
				else
				{
					if (CharacterConst.IsPartyTypePlayer(_controller.model.partyType))
					{
						_controller.view.ShowSerifText(CharacterSerifType.ACTION_SET, _skill.skillName);
					}
					
					// NPC or EnemyがSKILL発射したらエフェクト
					_commandList.Add(
						new BattleCommand(_actorId, "ShowEffectRoot",
						                  new List<object>() {
						"Additional/Effects/Battle/Common/Prefab/skill_start_effect"
					}));

					if (CharacterConst.IsPartyTypePlayer(_controller.model.partyType))
					{
						StartCoroutine(SkillStartEffectEnd(_actorId));
					}
					else if (_controller.model.IsBoss())
					{
						// 既にカットインエフェクトの表示要求があったら表示しない.
						if (skillStartEndEffect == null)
						{
							// NPC or EnemyがSKILL発射したらエフェクト
							StartCoroutine(SkillStartBossEffectEnd(_actorId));
						}
					}
					else
					{
						StartCoroutine(SkillStartEffectEnd(_actorId));
					}
				}

				// Only actors in the player party are marked as skill users and charge the
				// ultimate point.
				if (model.partyManager.playerParty.Contains(actor))
				{
					// The id is added after the coroutines above have started. Each of them runs
					// synchronously up to its first wait, so the cut-in's clearing loop has
					// already run and this id survives until the coroutine removes it 0.8 s later.
					model.skillUsers.Add(_actorId);
					model.AddUltimatePoint(CalculateBattle.UltimateburstSkillCharge());
				}
			}

			// Auto-skill
			if (_skill.skillType == SkillConst.Type.TYPE_AUTO)
			{
				// The auto-skill animation state defaults to SKILL unless animType picks AUTO_01
				// or AUTO_02.
				CharacterConst.CharacterState _state = CharacterConst.CharacterState.SKILL;
				if (_skill.animType == SkillConst.AnimType.AUTO_01)
				{
					_state = CharacterConst.CharacterState.AUTO_01;
				}
				else if (_skill.animType == SkillConst.AnimType.AUTO_02)
				{
					_state = CharacterConst.CharacterState.AUTO_02;
				}
				_commandList.Add(new BattleCommand(_actorId, "SetAnimation",new List<object>() {_state}));
				_commandList.Add(new BattleCommand(_actorId, "ShowEffectRoot",new List<object>() {"Additional/Effects/Battle/Common/Prefab/EF_Battle_AutoSkill_Start"}));
				_commandList.Add(new BattleCommand(_actorId, "CreateSkillNotification", new List<object>() {GameManager.GetPlayer().playerId, _skill.skillId}));
				
				if (CharacterConst.IsPartyTypePlayer(_controller.model.partyType))
				{
					model.ShowCharacterSerif(_skill.skillName, actor);
				}

				// Serif text and the camera attack event show only when no cut-in is pending.
				if (skillStartEndEffect == null && CharacterConst.IsPartyTypePlayer(_controller.model.partyType))
				{
					_controller.view.ShowSerifText(CharacterSerifType.ACTION_SET, _skill.skillName);
					cameraController.SetAttackEvent(_controller.view, _skill.skillType == SkillConst.Type.TYPE_ACTION);
				}
			}

			if (_skill.skillType == SkillConst.Type.TYPE_PASSIVE)
			{
				_commandList.Add(
					new BattleCommand(_actorId, "ShowEffectRoot",
					                  new List<object>() {
					"Additional/Effects/Battle/AutoSkill/Prefab/EF_Battle_1045"
				}));
			}
			// All commands for this skill are added in one call, in the order they were built.
			Singleton<BattleLogicManager>.Instance.AddRange(_commandList);
		}

		/// <summary>
		/// スキルスタートエフェクト待機コルーチン
		/// </summary>
		/// <param name="_actorId"></param>
		/// <returns></returns>
		private IEnumerator SkillStartEffectEnd(string _actorId)
		{
			yield return new WaitForSeconds(0.8f);
			
			// Dispose may have run during the wait.
			if (model == null) yield break;
			Actor actor = model.FindActor(_actorId);
			// Whether or not the actor still exists, its skill-user mark is cleared after 0.8 s.
			// This is what lets the actor start another skill.
			if (actor == null)
			{
				if (model.skillUsers.Contains(_actorId))
				{
					model.skillUsers.Remove(_actorId);
				}
				yield break;
			}
			if (model.skillUsers.Contains(_actorId))
			{
				model.skillUsers.Remove(_actorId);
			}
		}

		private IEnumerator SkillStartBossEffectEnd(string _actorId)
		{
			// Points the camera at the boss for 0.8 s and does not touch skillUsers.
			Actor actor = model.FindActor(_actorId);
			if (actor == null) yield break;

			CharacterBaseController charaController = actor.controller as CharacterBaseController;

			cameraController.SetBossActionSkillEvent(charaController.view);

			yield return new WaitForSeconds(0.8f);
			cameraController.EndActionSkillEvent();
		}

		private IEnumerator SkillStartCutInEffectEnd(string _actorId)
		{
			Actor actor = model.FindActor(_actorId);
			CharacterBaseController charaController = actor.controller as CharacterBaseController;

			// before
			for (int j = model.skillUsers.Count - 1; j >= 0; j--)
			{
				if (_actorId == model.skillUsers[j]) continue;
				
				Actor _actor = model.FindActor(model.skillUsers[j]);				
				if (_actor != null)
				{
					CharacterBaseController _con = _actor.controller as CharacterBaseController;
					Extensions.SetLayerRecursively(_con.view.gameObject, LayerMask.NameToLayer("FieldObject"));				
				}
				model.skillUsers.Remove(model.skillUsers[j]);
			}
			// Any earlier cut-in's camera is switched off before this one is shown.
			if (!string.IsNullOrEmpty(uiView.cutInActorId))
			{
				uiView.cutinCamera.SetActive(false);
			}
			
			uiView.ShowCutinImage(_actorId, charaController);
			// Only the character body moves to the CutIn layer. Its life canvas and ailment
			// effects stay on FieldObject.
			Extensions.SetLayerRecursively(charaController.view.gameObject, LayerMask.NameToLayer("CutIn"));
			Extensions.SetLayerRecursively(charaController.view.LifeCanvas.gameObject, LayerMask.NameToLayer("FieldObject"));
			charaController.view.SetAilmentEffectLayer(LayerMask.NameToLayer("FieldObject"));

			yield return new WaitForSeconds(0.8f);

			// A later cut-in may have replaced this one during the wait. In that case only the
			// layer and the skill-user mark are cleaned up, and the UI is left alone.
			if (uiView.cutInActorId == _actorId)
			{
				uiView.EndCutinImage();
				skillStartEndEffect = null;

				if (CharacterConst.IsPartyTypePlayer(charaController.model.partyType))
				{
					Skill _skill = charaController.model.info.GetActionSkill();
					charaController.view.ShowSerifText(CharacterSerifType.ACTION_SET, _skill.skillName);
				}	
			}				
			
			Extensions.SetLayerRecursively(charaController.view.gameObject, LayerMask.NameToLayer("FieldObject"));
			if (model.skillUsers.Contains(_actorId))
			{
				model.skillUsers.Remove(_actorId);
			}
			
			// Skill effects resume only once no actor is marked as using a skill.
			if (model.skillUsers.Count <= 0)
			{
				model.ResumeSkillEffect();
			}
		}
		
		/// <summary>
		/// SKILLキャンセル
		/// </summary>
		/// <param name="_ownerActorId"></param>
		[GlobalNotification]
		public void GlobalNotifySkillCancel(string _ownerActorId)
		{
			// The cancelling actor's skill-user mark is cleared first, so skill effects can resume
			// if no one else is mid-skill.
			if (model.skillUsers.Contains(_ownerActorId))
			{
				model.skillUsers.Remove(_ownerActorId);
			}
			
			// SportLight
			if (model.skillUsers.Count <= 0) {
				model.ResumeSkillEffect();
			}
			
			// The cut-in is ended and its coroutine stopped only when this actor is the one being
			// shown.
			if (uiView.cutInActorId == _ownerActorId)
			{
				uiView.EndCutinImage();
				if (skillStartEndEffect != null)
				{
					StopCoroutine(skillStartEndEffect);
					skillStartEndEffect = null;
				}
				
			}
			
			Actor actor = model.FindActor(_ownerActorId);
			if (actor == null) return;
			
			BattleSkillAI _ai = actor.CurrentLogic as BattleSkillAI;
			if (_ai != null) {
				_ai.Cancel();
			}
			
			CharacterBaseController charaController = actor.controller as CharacterBaseController;
			// The actor's view returns to the FieldObject layer even if no cut-in had moved it.
			Extensions.SetLayerRecursively(charaController.view.gameObject, LayerMask.NameToLayer("FieldObject"));
		}
		

		/// <summary>
		/// SKILL作成コマンド
		/// </summary>
		/// <param name="_playerId"></param>
		/// <param name="_actorId"></param>
		/// <param name="_skillId"></param>
		[GlobalNotification]
		public void GlobalNotifySkillCreateCommand(int _playerId, string _actorId, int _skillId)
		{
			// The local player's own skills were created in GlobalNotifySkillCreate. Only other
			// players' skills are recreated here from their ids.
			if (_playerId == GameManager.GetPlayer().playerId) return;
			
			model.CreateSkillWithId(_actorId, _skillId);
		}

		//必殺技通知
		[GlobalNotification]
		public void GlobalNotifyUltimateBurst(int _ultimateId, int _mainCharaId, string _mainActorId)
		{
			if (model.Paused) return;

			// ボスが死んでたら処理しない.
			if (model.ultimatePoint < 100 || model.IsDefeatParty(CharacterConst.PartyType.ENEMY)) return;
			Actor _bossActor = model.GetBossActor();
			if (_bossActor != null)
			{
				CharacterBaseModel _bossModel = _bossActor.model as CharacterBaseModel;
				if (_bossModel != null)
				{
					if (_bossModel.currentHp <= 0) return;	// 瀕死状態でも撃てる様に
				}
			}

			// 誰も狙えなかったら処理しない
			Actor _mainActor = model.FindActor(_mainActorId);
			// When the main actor is not found, the skill and target checks are skipped and the
			// burst still starts.
			if (_mainActor != null)
			{
				CharacterBaseModel _model = _mainActor.model as CharacterBaseModel;
				if (_model != null && !_model.IsEnableSkill()) return;

				List<Actor> _Targets = model.GetTargets(_mainActorId,
				                                        CharacterConst.GetTargetType(_model.partyType), 
				                                        BattleConst.TargetSort.SORT_ASC,
				                                        BattleConst.TargetCount.MAX_1);
				if (_Targets.Count <= 0) return;
			}

			// From here the burst is committed: points reset, the button changes, enabled player
			// actors become invincible for 99, and enemies are sent to idle.
			model.ResetUltimetePoint();
			//UIボタンを必殺実行中の表示に変更
			uiView.GlobalNotifyChangeUltimateButtonMode(true);

			for (int i=0; i< model.partyManager.playerParty.Count ; i++)
			{
				_mainActor = model.partyManager.playerParty[i];
				if(! _mainActor.controller.IsEnable()) continue;
				CharacterBaseModel _model = _mainActor.model as CharacterBaseModel;
				if (_model != null)
				{
					_model.AddAilment(SkillConst.StatusAilment.INVINCIBLE,99,0,BattleConst.AttackType.PHYSICAL,BattleConst.Element.NONE,BattleConst.EffectParamsType.TEMPORARY);
				}
			}

			//敵のIdle状態へ
			for (int i = 0; i < model.partyManager.enemyParty.Count; i++)
			{
				Actor enemy = model.partyManager.enemyParty[i];
				if (enemy == null || ! enemy.controller.IsEnable()) continue;
				Singleton<BattleLogicManager>.Instance.AddCommand(
					new BattleCommand(enemy.ActorId,
					                  "SetAnimationIdle", new List<object>() {
				}));
			}
			
			//必殺技のフェーズ開始を管理する
			ultimateburstController.SetUltimateburstId(_ultimateId, _mainCharaId, _mainActorId);
			model.currentPhase = BattleConst.QuestBattlePhase.ULTIMATE_BURST;
			// preGamePhase receives the value just assigned to the model, ULTIMATE_BURST.
			ultimateburstController.preGamePhase = model.currentPhase;
			ultimateburstController.SetNextPhase(UltimateburstController.Phase.ULTIMATEBURST_START);

			// The log key uses the same form as DequeueCommands. For example, id 301 gives
			// "log_ultimateburst_301".
			string mline = string.Format("log_ultimateburst_{0}", _ultimateId);
			model.LogMessage(GameManager.GetPlayer().name,
							 string.Format(I18n.Instance.t(mline, "connectbattle"), GameManager.GetPlayer().name),
			                 StyledText.COLORS.STYLE_E);

			SoundPlayer.Instance.PlaySE(SoundPlayer.SE.ULTIMATE_BURST_START);
		}

		/// <summary>
		/// 必殺技を実行する.
		/// </summary>
		/// <param name="_path"></param>
		[GlobalNotification]
		public void GlobalNotifyUltimateburstExecute(string _path, Vector3 _position, Quaternion _rotation)
		{
			// Packs the burst in the command shape DequeueCommands reads back. The actorId "0" is
			// never looked up, because that path handles "Ultimateburst" by its method name.
			List<Dictionary<string, object>> commands = new List<Dictionary<string, object>>();
			commands.Add( new Dictionary<string, object>(){
				{"actorId","0"},
				{"method","Ultimateburst"},
				{"param",new List<object>(){
					_path,
					_position.x, _position.y, _position.z,
					_rotation.x, _rotation.y, _rotation.z, _rotation.w,
				}},
			});

			Network.Instance.ConnectBattleServer.Send(PacketMessage.Create(5011,
						new Dictionary<string, object>(){{"room_id", roomId},{"commands", commands},{"flag",2}}, // flag 2 : 必殺技フラグ.
						30));
		}

		/// <summary>
		/// 必殺技のフェーズ終了したら呼ばれる
		/// </summary>
		/// <param name="_phase"></param>
		[GlobalNotification]
		public void GlobalNotifyUltimateburstEnd(BattleConst.QuestBattlePhase _phase)
		{
			//各キャラ状態解除
			for (int i=0; i< model.partyManager.playerParty.Count; i++)
			{
				Actor _mainActor = model.partyManager.playerParty[i];
				if (!_mainActor.controller.IsEnable()) continue;
				CharacterBaseModel _model = _mainActor.model as CharacterBaseModel;
				if (_model != null)
				{
					_model.RemoveAilment(SkillConst.StatusAilment.INVINCIBLE);
				}
			}
			
			// The phase returns to NONE whatever phase value was passed in.
			model.currentPhase = BattleConst.QuestBattlePhase.NONE;
		}

		/// <summary>
		/// 誰かをキルした時の処理.
		/// </summary>
		/// <param name="_atkActorId"></param> 攻撃したアクターID
		/// <param name="_defActorId"></param> 死んだアクターID
		[GlobalNotification]
		public void GlobalNotifyDefeatCharacter(string _atkActorId, string _defActorId, int _finishType)
		{
			// The burst combo is updated for every defeat, before the defeated actor is looked up.
			uiView.GlobalNotifyUpdateBurstCombo(_defActorId);

			Actor actor = model.FindActor(_defActorId);
			if (actor != null)
			{
				CharacterBaseModel _model = actor.model as CharacterBaseModel;
				if (_model == null) return;
				
				if (CharacterConst.IsPartyTypePlayer(_model.partyType))
				{
					// 味方が死んだ.
					model.GlobalNotifyShowCharacterSerif(CharacterSerifType.DEFEATED, false, _defActorId);
					
					// カバーリング中だった場合は、Animation Idleにスタンバイする
					model.ResetCoverAilment(model.partyManager.playerParty, _defActorId);
				}
				else
				{
					// Only the master client resets the cover ailment for the enemy party. Every
					// client writes the log line.
					if (model.MasterClient != null && model.MasterClient.PlayerId == GameManager.GetPlayer().playerId) {
						// カバーリング中だった場合は、Animation Idleにスタンバイする
						model.ResetCoverAilment(model.partyManager.enemyParty, _defActorId);
					}

					// 敵を倒した場合
					ConnectBattlePlayer atkPlayer = model.FindPlayerForActorId(_atkActorId);
					// Without an attacking player, no defeat log is written.
					if (atkPlayer == null) return;
					model.LogMessage(atkPlayer.Name,
									 string.Format(I18n.Instance.t("log_message_enemy_defeat", "connectbattle"), atkPlayer.Name, _model.info.characterName),
									 StyledText.COLORS.STYLE_E);
				}
			}
			else
			{
				// An actor missing from the main lookup is searched among the players' actors,
				// only to show the defeated serif.
				Actor _actor = model.FindPlayerActor(_defActorId);
				if (_actor != null)
				{
					model.GlobalNotifyShowCharacterSerif(CharacterSerifType.DEFEATED, false, _defActorId);
				}
			}
		}

		/// <summary>
		/// ターゲットを変更の通信
		/// </summary>
		/// <param name="_targetPlayerId"></param>
		[GlobalNotification]
		public void GlobalNotifyTargetPlayer(int _targetPlayerId)
		{
			ConnectBattlePlayer _player = model.GetPlayerWithID(_targetPlayerId);
			if (_player == null) return;

			Actor boss = model.GetBossActor();
			if (boss == null) return;

			// The target is set on the boss's logic field, not on CurrentLogic.
			BossAI bossAI = boss.logic as BossAI;
			if (bossAI != null) {
				bossAI.TargetPlayerId = _player.PlayerId;
			}

			CharacterBaseModel _model = boss.model as CharacterBaseModel;
			// Only the master client turns the boss toward the first enabled actor of the targeted
			// player.
			if (model.MasterClient != null && model.MasterClient.PlayerId == GameManager.GetPlayer().playerId)
			{
				List<Actor> _actors = new List<Actor>();
				for(int i=0; i< _player.ActorCount; i++)
				{
					Actor _actor = _player.Actors[i];
					if (_actor == null) continue;
					if (!_actor.controller.IsEnable()) continue;
					
					_actors.Add(_actor);
				}
				if (_actors.Count > 0)
				{
					Singleton<BattleLogicManager>.Instance.AddCommand(
						new BattleCommand(_model.actorId,
						                  "SetLookAt", new List<object>() {
						_actors[0].controller.Position.x,
						_actors[0].controller.Position.y,
						_actors[0].controller.Position.z
					}));
				}
			}

			// log
			model.LogMessage(_player.Name,
							 string.Format(I18n.Instance.t("log_message_target", "connectbattle"), _model.info.characterName, _player.Name),
							 StyledText.COLORS.STYLE_E);
		}

		//=========================================================================
		// ●通信関数●
		/// <summary>
		/// NPCの必殺技を処理する.
		/// </summary>
		/// <param name="_player"></param>
		private IEnumerator UltimateburstNPC(ConnectBattlePlayer _player)
		{
			// Uses the NPC player's own ultimate point, not the model's shared one, and stops if
			// the enemy party is already defeated.
			if (_player.UltimatePoint < 100 || model.IsDefeatParty(CharacterConst.PartyType.ENEMY)) yield break;

			List<Actor> _actors = new List<Actor>();
			for (int i = 0; i < _player.ActorCount; i++)
			{
				Actor _actor = _player.Actors[i];
				if (!_actor.controller.IsEnable()) continue;

				CharacterBaseModel _model = _actor.model as CharacterBaseModel;
				if (_model == null) continue;
				if (!_model.IsEnableSkill()) continue;

				_actors.Add(_actor);				
			}
			if (_actors.Count <= 0) yield break;

			int index = BattleRandom.Next(0, _actors.Count);
			CharacterBaseModel charaModel = _actors[index].model as CharacterBaseModel;
			if (charaModel == null) yield break;

			// UpdateからBridgeで送信してくる.
			_player.ResetNpcUltimatePoint();

			Skill skill = new Skill();
			if (skill == null) yield break;
			skill.SkillUpdate(charaModel.info.ultimeteSkillId, 1, SkillConst.Type.TYPE_ULTIMATE);
			
			// Waits one frame at a time until SkillUpdate has loaded the skill. A skill without
			// param then ends the coroutine.
			while(!skill.isReady)
			{
				yield return null;
			}
			
			if (skill.param == null) yield break;

			string line = string.Format("log_ultimateburst_{0}", charaModel.info.ultimeteSkillId);
			model.LogMessage(_player.Name,
							 string.Format(I18n.Instance.t(line, "connectbattle"), _player.Name),
							 StyledText.COLORS.STYLE_E);

			// The chosen actor runs the skill through its own BattleSkillAI, whose commands go to
			// the shared list each frame until it reports completion.
			BattleSkillAI logic = new BattleSkillAI(model, _actors[index], skill, true);
			Singleton<BattleLogicManager>.Instance.AddRange(logic.RunBattleWaveMain());
			
			// The NPC's enabled actors stay invincible while the burst runs and lose it
			// afterwards.
			for (int i=0; i< _player.ActorCount; i++)
			{
				Actor _mainActor = _player.Actors[i];
				if (!_mainActor.controller.IsEnable()) continue;
				
				CharacterBaseModel _model = _mainActor.model as CharacterBaseModel;
				if (_model != null)
				{
					_model.AddAilment(SkillConst.StatusAilment.INVINCIBLE,99,0,BattleConst.AttackType.PHYSICAL,BattleConst.Element.NONE,BattleConst.EffectParamsType.TEMPORARY);
				}
			}

			while(logic != null && !logic.IsComplete())
			{
				Singleton<BattleLogicManager>.Instance.AddRange(logic.RunBattleWaveMain());
				yield return null;
			}
			
			for (int i=0; i< _player.ActorCount; i++)
			{
				Actor _mainActor = _player.Actors[i];
				if (!_mainActor.controller.IsEnable()) continue;

				CharacterBaseModel _model = _mainActor.model as CharacterBaseModel;
				if (_model != null)
				{
					_model.RemoveAilment(SkillConst.StatusAilment.INVINCIBLE);
				}
			}
		}

		public void RequestEnrollGuild(Action _calcelCallback)
		{
			// Opens the retire popup, passing the given cancel callback along.
			uiView.ShowConnectBattleRetirePopup(true, _calcelCallback);
		}
	}
}
