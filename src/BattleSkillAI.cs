/*
 * Drives one use of a skill as a timeline of SkillSequence steps, advanced frame by frame. The
 * constructor takes the skill's steps and initialises them. It anchors effects and objects to
 * activation steps, drops RANDOM-start steps, may add two heavy-ignore steps, and creates the
 * skill actors. RunBattleWaveMain starts waiting steps when their time or chain trigger arrives,
 * runs them in runList, and moves finished ones to endList. Charge skills hold the timeline while
 * a charge stage plays. The AI registers itself as the owner's skill logic and unregisters when
 * done or cancelled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Saga
{
		public class BattleSkillAI : ActorAI
		{
				// Signiture
				protected Actor ownerActor;
				protected CharacterBaseModel ownerModel;
				protected Skill skill;
				public List<SkillSequence> sequences;
				protected bool isDamageEnabled;
				/// <summary>
				/// Steps that have started but not finished; every one is run each frame.
				/// </summary>
				private List<SkillSequence> runList = new List<SkillSequence> ();
				/// <summary>
				/// Finished and disposed steps, kept so that chain steps can find their trigger and
				/// Cancel can reach them.
				/// </summary>
				private List<SkillSequence> endList = new List<SkillSequence> ();
				/// <summary>
				/// Targets of the most recent activation step that ran, handed to PREV_TARGET
				/// steps.
				/// </summary>
				private List<Actor> prevTargets;
				/// <summary>
				/// Seconds summed from Time.deltaTime since construction and compared with each
				/// step's startTime; held back while a charge stage plays.
				/// </summary>
				private float totalDelta;
				private bool isComplete;
				// アクションパワーのチャージバトルonlyレート
				private int powerChargeRate = 100;

				public BattleSkillAI (BattleModel _model, Actor _ownerActor, Skill _skill, bool _isDamageEnabled)
						: base (_model, _ownerActor.ActorId)
				{
						skill = _skill;

						if (_ownerActor != null) {
								ownerActor = _ownerActor;
								ownerModel = ownerActor.model as CharacterBaseModel;
						}

						isDamageEnabled = _isDamageEnabled;

						// オーナーをセットする
						if (_skill.skillType != SkillConst.Type.TYPE_ULTIMATE) {
								// Ultimates are not registered as the owner's skill logic here.
								SetOwnerLogic ();
						}

						sequences = new List<SkillSequence> ();
						// With no param the timeline stays empty and none of the setup below runs,
						// including CreateActor and the charge reset.
						if (_skill.param == null) {
								return;
						}
						// The list holds the same step objects as skill.param.sequences, so the
						// setup below and later frames change those objects; only the list itself
						// is separate.
						sequences.AddRange (_skill.param.sequences);

						CharacterBaseController controller = null;
						CharacterBaseView view = null;
						Animator anim = null;
						if (_ownerActor != null) {
								controller = ownerActor.controller as CharacterBaseController;
								view = ownerActor.view as CharacterBaseView;
								anim = view.GetComponent<Animator> ();
						}

						float animLen = 1f;
						if (_skill.skillType == SkillConst.Type.TYPE_AUTO) {
								string searchName = "auto1";
								if (_skill.animType == SkillConst.AnimType.AUTO_02) {
										searchName = "auto2";
								}
								if (anim.runtimeAnimatorController != null) {
										AnimationClip[] clips = anim.runtimeAnimatorController.animationClips;
										for (int i = 0; i < clips.Length; i++) {
												if (clips [i].name.IndexOf (searchName) != -1) {
														animLen = clips [i].length;
														animLen = (animLen - 0.3f) / (1f / clips [i].frameRate) / 30f; // (len - 0.3) / (1秒  / fps) / 30frame
														if (animLen <= 0f) {
																animLen = 1f;
														}
														break;
												}
										}
								}
						}

						// All steps are initialised before the linking pass below, which queries
						// activation steps for targets and positions.
						for (int i = 0; i < sequences.Count; i++) {
								SkillSequence seq = sequences [i];
								seq.Initalize (_model, _ownerActor, _skill.skillLevel, _isDamageEnabled);
						}

						// Start time of the first activation step in list order, not necessarily
						// the earliest; -1 means there is none.
						float skillAnimationEnd = -1;
						for (int i = 0; i < sequences.Count; i++) {
								SkillSequence seq = sequences [i];
								SkillSeqEffect seffect = seq as SkillSeqEffect;
								if (seffect != null) {
										if (seffect.type == SkillSeqEffect.ParentType.TARGET_ROOT
												|| seffect.type == SkillSeqEffect.ParentType.TARGET_ROOT_ALL) {
												SkillSeqActivate seqActivate = null;
												// An effect may name its activation step by
												// targetSequenceId. Otherwise, or if that id is not
												// an activation step, the first activation step in
												// the list is used.
												if (seffect.targetSequenceId != -1) {
														SkillSequence tmp = sequences.Find (x => x.sequenceId == seffect.targetSequenceId);
														if (tmp != null) {
																seqActivate = tmp as SkillSeqActivate;
														}
												}

												if (seqActivate == null) {
														// ターゲット(単体？)位置取得
														for (int j = 0; j < sequences.Count; j++) {
																SkillSequence seqSA = sequences [j];
																seqActivate = seqSA as SkillSeqActivate;
																if (seqActivate != null) {
																		break;
																}
														}
												}

												if (seqActivate != null) {
														if (seffect.type == SkillSeqEffect.ParentType.TARGET_ROOT_ALL) {
																// For TARGET_ROOT_ALL the effect gets every target
																// that has a controller and a view. The position
																// passed is the last such target's, or the origin if
																// none qualify.
																List<Actor> list = seqActivate.GetAllTarget ();

																List<GameObject> targets = new List<GameObject> ();
																Vector3 nearPos = new Vector3 (0, 0, 0);
																for (int j = 0; j < list.Count; j++) {
																		if (list [j] != null && list [j].controller != null && list [j].view != null) {
																				targets.Add (list [j].view.gameObject);
																				nearPos = list [j].controller.Position;
																		}
																}

																seffect.SetAllPosition (nearPos, targets);
														} else {
																// A single-target effect is anchored at the nearest
																// target; it stays unpositioned if that target lacks
																// a controller or view.
																Actor target = seqActivate.GetNearTarget ();
																if (target != null && target.controller != null && target.view != null) {
																		seffect.SetPosition (target.controller.Position, target.view.gameObject);
																}
														}
												}
										}
								}

								// ターゲットからの相対位置
								SkillSeqObject sobj = seq as SkillSeqObject;
								// Objects flagged isTarget take the target position of the first
								// activation step in the list.
								if (sobj != null && sobj.isTarget) {
										for (int j = 0; j < sequences.Count; j++) {
												SkillSequence seqSA = sequences [j];
												SkillSeqActivate seq_sa = seqSA as SkillSeqActivate;
												if (seq_sa != null) {
														sobj.targetPosition = seq_sa.GetTargetPosition ();
														break;
												}
										}
								}

								SkillSeqActivate sactivate = seq as SkillSeqActivate;
								if (sactivate != null) {
										// Action skills shake the camera on damage steps.
										if (skill.skillType == SkillConst.Type.TYPE_ACTION && sactivate.effecttype == SkillConst.EffectType.DAMAGE) {
												sactivate.isCameraShake = true;
										}

										sactivate.skillType = skill.skillType;

										if (skillAnimationEnd == -1) {
												skillAnimationEnd = sactivate.startTime;
										}

										sactivate.attackSkillType = skill.skillType;
								}

								SkillSeqMove moveSeq = seq as SkillSeqMove;
								// Move steps record the owner's position and view rotation at
								// skill start; both depend on the controller being present.
								if (moveSeq != null) {
										if (controller != null) {
												moveSeq.SetStartPosition (controller.Position);
										}

										if (controller != null) {
												moveSeq.SetStartRotation (view.transform.localRotation);
										}
								}
						}

						// RANDOM steps leave the timeline; RunBattleWaveMain picks them from
						// skill.param.seqActivate when a RANDOM-effect activation fires.
						sequences.RemoveAll (x => x.startType == SkillSequence.StartType.RANDOM); // ランダム用シーケンスを除外
						// If the skill has no authored heavy steps and its first activation starts
						// later than 2/3 s, two heavy-ignore steps are added: START at 0 and END
						// 2/3 s before that activation. Example: activation at 1.0 s puts END near
						// 0.333 s; at 0.5 s nothing is added.
						if (_skill.skillType != SkillConst.Type.TYPE_ULTIMATE
								&& _skill.param.seqHeavy.Count <= 0
								&& skillAnimationEnd != -1 && skillAnimationEnd - 2f / 3f > 0) { // ヘビィスキルカット0.666
								SkillSeqHeavyIgnore cutHeavyIgnore = new SkillSeqHeavyIgnore ();
								cutHeavyIgnore.type = SkillSeqHeavyIgnore.HeavyType.START;
								cutHeavyIgnore.startTime = 0;
								cutHeavyIgnore.Initalize (_model, _ownerActor, _skill.skillLevel, _isDamageEnabled);

								SkillSeqHeavyIgnore heavyIgnore = new SkillSeqHeavyIgnore ();
								heavyIgnore.type = SkillSeqHeavyIgnore.HeavyType.END;
								heavyIgnore.startTime = skillAnimationEnd - 2f / 3f;
								heavyIgnore.Initalize (_model, _ownerActor, _skill.skillLevel, _isDamageEnabled);

								sequences.Add (cutHeavyIgnore);
								sequences.Add (heavyIgnore);
						}

						// Runs after the RANDOM removal and heavy additions; this AI takes the
						// first created actor's id.
						CreateActor ();

						// チャージスキルのときはチャージスキルポイントを消費する
						ownerModel.ChargeSkillCount = 0;
						if (ownerModel.IsChargeSkill) {
								ownerModel.ChargeSkillCount = 1;
						}

						// アクションパワーのチャージ初期化
						for (int i = 0; i < skill.param.seqCharge.Count; i++) {
								// Each charge stage is reset before the first frame runs.
								SkillSeqCharge seqCharge = skill.param.seqCharge [i];
								if (seqCharge != null) {
										seqCharge.Init ();
								}
						}
				}

				public SkillConst.Type GetSkillType ()
				{
						return skill.skillType;
				}

				public bool IsDamageEnabled {
						get {
								return isDamageEnabled;
						}
						set {
								isDamageEnabled = value;
						}
				}

				/// <summary>
				/// Asks each object step to create its skill actor. actorId becomes the first one's
				/// id, and the last created actor is returned (null when there are no object
				/// steps).
				/// </summary>
				public Actor CreateActor ()
				{
						Actor prevActor = null;
						bool isRegActorId = false;
						for (int i = 0; i < sequences.Count; i++) {
								SkillSequence seqBase = sequences [i];
								SkillSeqObject seq = seqBase as SkillSeqObject;
								if (seq != null) {
										prevActor = seq.CreateActor ();
										if (!isRegActorId) {
												actorId = prevActor.ActorId;
												isRegActorId = true;
										}
								}
						}

						return prevActor;
				}

				/// <summary>
				/// Advances the timeline one frame and returns the commands produced. With damage
				/// disabled, the commands are executed on the owner's controller here and an empty
				/// list is returned.
				/// </summary>
				public override List<BattleCommand> RunBattleWaveMain ()
				{
						// アクションスキルのチャージだったら、
						// シーケンスはチャージ効果に置き換わり、
						// その後にシーケンスが実行される。
						// なので、チャージが終わるまでシーケンスを再生しない。

						List<BattleCommand> commandList = new List<BattleCommand> ();

						// delta加算
						float tmpTotalDelta = totalDelta + Time.deltaTime;

						// チャージスキルの場合、チャージシーケンスを実行する。
						if (skill.skillType == SkillConst.Type.TYPE_ACTION && ownerModel.ChargeSkillCount != 0 && ownerModel.IsChargeSkill) {
								// チャージシーケンス数 - 今のチャージ段階
								int tmpSeqCountOffset = ownerModel.ChargeSkillCount - 1;

								// Count >= ownerModel.ChargeSkillCount 配列の要素数が多い場合。
								if (tmpSeqCountOffset < skill.param.seqCharge.Count) {
										// チャージシーケンス実行
										SkillSeqCharge seqCharge = skill.param.seqCharge [ownerModel.ChargeSkillCount - 1];

										// 終了したら
										bool isFinished = seqCharge.Update (ownerModel.GetTime ());

										// 現在のアクションパワーレートを更新
										powerChargeRate = seqCharge.GetChargePower ();

										ownerModel.UpdateChargeSkillGuage (seqCharge.Rate);

										// A finished stage requests the next one through an
										// AddChargeSkillCount command. An unfinished stage that
										// began before this frame returns at once, so no step
										// starts or runs while charging.
										if (isFinished) {
												// チャージレベルを更新
												commandList.Add (new BattleCommand (ownerActor.ActorId, "AddChargeSkillCount", new List<object> () { (ownerModel.ChargeSkillCount + 1) }));
										} else if (seqCharge.startTime < totalDelta) {
												return commandList; // スキルが続いてたら、効果判定をしない。
										}

										// Time is clamped to the stage's start, so steps scheduled
										// after it wait until the charge ends.
										if (tmpTotalDelta > seqCharge.startTime) {
												tmpTotalDelta = seqCharge.startTime;
										}
								} else if (skill.param.seqCharge.Count < ownerModel.ChargeSkillCount) {
										// Reached when ChargeSkillCount exceeds the number of
										// stages, e.g. count 4 with three stages. The loop
										// animation ends, the gauge and skill points reset, and
										// charging stops.
										ownerModel.SetAnimation (CharacterConst.CharacterState.SKILL_LOOP_END);
										ownerModel.UpdateChargeSkillGuage (0);
										ownerModel.ResetSkillPoint ();
										ownerModel.ChargeSkillCount = 0;
								}
						}

						// deltaを更新
						totalDelta = tmpTotalDelta;

						// 今実行するシーケンスを取得
						List<SkillSequence> tmp = sequences.FindAll (obj => obj.startTime >= 0 && obj.startTime < totalDelta && obj.startType == SkillSequence.StartType.TIME);

						// スタート時間が早いほうから更新する
						tmp.Sort (delegate (SkillSequence a, SkillSequence b) {
								// Ascending by startTime; List.Sort is unstable, so steps with
								// equal start times have no fixed order.
								if (a.startTime > b.startTime) {
										return 1;
								} else if (a.startTime < b.startTime) {
										return -1;
								} else {
										return 0;
								}
						});

						// チェーンスキルのシーケンスを追加
						for (int i = 0; i < sequences.Count; i++) {
								SkillSequence startChainSeq = sequences [i];

								if (startChainSeq.startType != SkillSequence.StartType.CHAIN) {
										continue;
								}

								// A CHAIN step starts once the step whose sequenceId equals its
								// chainId has finished, whether that step is still in runList or
								// already in endList.
								SkillSequence pastSeq = runList.Find (obj => obj.sequenceId == startChainSeq.chainId);
								if (pastSeq != null
										&& pastSeq.IsFinished (totalDelta)) {
										tmp.Add (startChainSeq);
								}

								pastSeq = endList.Find (obj => obj.sequenceId == startChainSeq.chainId);
								if (pastSeq != null
										&& pastSeq.IsFinished (totalDelta)) {
										tmp.Add (startChainSeq);
								}
						}

						// 実行するシーケンスを実行
						for (int i = 0; i < tmp.Count; i++) {
								SkillSequence seq = tmp [i];

								if (seq.startType == SkillSequence.StartType.CHAIN) {
										// スタート時間を修正
										seq.startTime = totalDelta;
								}

								SkillSeqActivate act = seq as SkillSeqActivate;
								if (act != null) {
										if (act.effecttype == SkillConst.EffectType.RANDOM) {
												// A RANDOM-effect activation picks one of its
												// randomKeys uniformly. The matching RANDOM step
												// from skill.param.seqActivate starts straight into
												// runList, and the activation itself still runs
												// below.
												int randomIndex = BattleRandom.Next (0, act.randomKeys.Count);
												SkillSeqActivate randomAct = skill.param.seqActivate.Find (obj => obj.startType == SkillSequence.StartType.RANDOM && obj.sequenceId == act.randomKeys [randomIndex]);
												if (randomAct != null) {
														// 直前ターゲットのときは、ランダムでキーはいじらない。
														if (randomAct.targetType == BattleConst.Target.PREV_TARGET) {
																randomAct.prevTargets = prevTargets;
														}

														// ランダムで決めて、すぐに実行してしまう。
														randomAct.Init (commandList);
														runList.Add (randomAct);
												}
										}

										// チャージスキルはアクションパワーを変更
										if (ownerModel.IsChargeSkill) {
												// Charge skills pass the current stage's power rate,
												// which is 100 until a stage reports one.
												act.PowerChargeRate = powerChargeRate;
										}
								}

								// Sequenceを初期化
								seq.Init (commandList);

								// 待機リストから外す
								sequences.Remove (seq);
						}

						// 実行リストに加える
						runList.AddRange (tmp);

						// 実行リストを更新
						if (runList != null && runList.Count > 0) {
								// Run order is runList order: steps started in earlier frames
								// first, then this frame's random picks, then this frame's steps
								// in sorted order.
								for (int i = 0; i < runList.Count; i++) {
										SkillSequence seq = runList [i];
										SkillSeqActivate seqa = seq as SkillSeqActivate;
										if (seqa != null) {
												// A PREV_TARGET step is not run while prevTargets is
												// null. Every activation that does run replaces
												// prevTargets with its own targets.
												if (seqa.targetType == BattleConst.Target.PREV_TARGET) {
														// 引き継ぎの場合、直前ターゲット
														if (prevTargets != null) {
																seqa.prevTargets = prevTargets;
																seq.Run (commandList);
																prevTargets = seqa.targets;
														}
												} else {
														seq.Run (commandList);
														prevTargets = seqa.targets;
												}
										} else {
												seq.Run (commandList);
										}

										// 処理が終わったらエンドリストに移動
										if (seq.IsFinished (totalDelta)) {
												// Before a finished step is disposed, waiting chain
												// effects rooted at the skill actor are placed at
												// this step's skill actor.
												List<SkillSequence> seqList = sequences.FindAll (obj => obj.startType == SkillSequence.StartType.CHAIN && seq.sequenceId == obj.chainId);

												// 待機の中から連続発動のものが無いか探して、バトル下位置を設定する。
												for (int j = 0; j < seqList.Count; j++) {
														SkillSequence seqSub = seqList [j];
														SkillSeqEffect seffect = seqSub as SkillSeqEffect;
														if (seffect != null && seffect.type == SkillSeqEffect.ParentType.SKILL_ACTOR_ROOT) {
																seffect.SetPosition (seq.skillActor.view.transform.position, seq.skillActor.view.gameObject);
														}
												}

												// Ended steps are recorded here, and runList is
												// pruned only after the loop so indexes stay valid
												// during it.
												endList.Add (seq);

												seq.Dispose ();
										}
								}
						}

						// 終わったシーケンスを削除
						runList.RemoveAll (seq => endList.Contains (seq));

						// 実行シーケンスがなければ、攻撃状態を解除
						if (sequences.Count <= 0 && runList.Count <= 0
								&& ownerModel.currentState != CharacterConst.CharacterState.SKILL
								&& ownerModel.currentState != CharacterConst.CharacterState.AUTO_01
								&& ownerModel.currentState != CharacterConst.CharacterState.AUTO_02
								&& ownerModel.currentState != CharacterConst.CharacterState.SKILL_LOOP_END) {
								// Completion also waits for the owner to leave the skill, auto and
								// loop-end animation states, so the AI can stay registered with
								// empty lists for several frames.
								ResetOwnerLogic ();
								isComplete = true;
						}

						if (!isDamageEnabled) {
								for (int i = 0; i < commandList.Count; i++) {
										ownerActor.controller.ExecuteCommand (commandList [i].method, commandList [i].param);
								}
								commandList.Clear ();
						}

						return commandList;
				}

				/// <summary>
				/// For skills below id 20000, gives every activation step still waiting the combo
				/// value and the ultimate attack type; steps already started are unchanged.
				/// </summary>
				public void SetUltimateCombo (float _combo)
				{
						if (skill.skillId >= 20000) {
								return;
						}

						for (int i = 0; i < sequences.Count; i++) {
								SkillSequence seqBase = sequences [i];
								SkillSeqActivate seq = seqBase as SkillSeqActivate;
								if (seq != null) {
										seq.combo = _combo;
										seq.attackSkillType = SkillConst.Type.TYPE_ULTIMATE;
								}
						}
				}

				/// <summary>
				/// Cancels the steps in all three lists and clears the charge state of an action
				/// charge skill. It ends the loop animation if the owner is still in SKILL, then
				/// unregisters the AI.
				/// </summary>
				public void Cancel ()
				{
						for (int i = 0; i < endList.Count; i++) {
								SkillSequence seq = endList [i];
								seq.Cancel ();
						}

						for (int i = 0; i < runList.Count; i++) {
								SkillSequence seq = runList [i];
								seq.Cancel ();
						}

						for (int i = 0; i < sequences.Count; i++) {
								SkillSequence seq = sequences [i];
								seq.Cancel ();
						}

						if (ownerModel.IsChargeSkill && GetSkillType () == SkillConst.Type.TYPE_ACTION) {
								ownerModel.ResetSkillPoint ();
								ownerModel.ChargeSkillCount = 0;
						
								ownerModel.UpdateChargeSkillGuage (0);

								if (ownerModel.currentState == CharacterConst.CharacterState.SKILL) {
										ownerModel.SetAnimation (CharacterConst.CharacterState.SKILL_LOOP_END);
								}
						}

						isComplete = true;

						ResetOwnerLogic ();
				}

				public void SetOwnerLogic ()
				{
						ReplaceOwnerLogic (this);
				}

				/// <summary>
				/// Passive skills register this AI in battleModel.passiveSkills and ignore _logic.
				/// Other skills need an owner actor to set its skillLogic and return false without
				/// one.
				/// </summary>
				protected bool ReplaceOwnerLogic (ActorAI _logic)
				{
						if (skill.skillType == SkillConst.Type.TYPE_PASSIVE) {
								// パッシブスキルは、モデルが管理出来ないのでバトルモデルに登録。
								battleModel.passiveSkills.Add (this);
								return true;
						} else {
								if (ownerActor == null) {
										return false;
								}
						}

						ownerActor.skillLogic = _logic;

						return true;
				}

				/// <summary>
				/// Reverses ReplaceOwnerLogic by removing the passive entry or clearing the owner's
				/// skillLogic; the owner's charge count is reset in both cases.
				/// </summary>
				protected void ResetOwnerLogic ()
				{
						ownerModel.ChargeSkillCount = 0;

						if (skill.skillType == SkillConst.Type.TYPE_PASSIVE) {
								battleModel.passiveSkills.Remove (this);
						} else {
								if (ownerActor != null) {
										ownerActor.skillLogic = null;
								}
						}
				}

				public bool IsComplete ()
				{
						return isComplete;
				}
		}

}
