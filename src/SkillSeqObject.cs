/*
 * Drives a moving skill actor. CreateActor makes an actor with a SkillActorView at position,
 * shifted by the owner's view when positionType is CHARACTER, and registers it with battleModel.
 * Init shows the effect on it and optionally aims it at the target. Run starts an eased move
 * toward the target once delay seconds have passed. Dispose removes the effect and the actor. With
 * REACHING, IsFinished turns true only from the move's completion callback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	[System.Serializable]
	public class SkillSeqObject : SkillSequence
	{
		/// <summary>
		/// Bit flags matching the AXIS constants; each combination is the sum of its axes, for
		/// example XZ = 1 + 4 = 5.
		/// </summary>
		public enum AxisRotaion
		{
			NONE = 0,
			X = 1,
			Y = 2,
			Z = 4,
			XY = 3,
			XZ = 5,
			YZ = 6,
			XYZ = 7,
		}

		public const int AXIS_X = 1;
		public const int AXIS_Y = 2;
		public const int AXIS_Z = 4;

		public enum PositionType
		{
			WORLD,
			CHARACTER,
		}
		public BattleConst.Target targetType = BattleConst.Target.ENEMY;			// 検索対象
		public BattleConst.TargetCount targetCount;
		public BattleConst.TargetSort targetSort = BattleConst.TargetSort.SORT_ASC;		// 検索順
		public string effectPath = string.Empty;
		public Vector3 position = Vector3.zero;
		public float speed = 0.1f;
		public iTween.EaseType easeType = iTween.EaseType.linear;
		public bool isTarget;
		public bool isRotationToTarget = true;
		public AxisRotaion axisRotaion = AxisRotaion.XYZ;
		public Vector3 addTargetPosition = Vector3.zero;
		[HideInInspector]
		public Vector3 targetPosition = new Vector3(0, 0, 0);
		public PositionType positionType;
		public float addTargetNormalize;
		public float delay;

		private System.Action hitCallback;
		private System.Action reachCallback;
		private float timer;
		private float waitStart;
		private bool isFinished;

		public override void Copy(SkillSequence _base)
		{
			base.Copy(_base);
			SkillSeqObject copy = (SkillSeqObject)_base;
			if(!string.IsNullOrEmpty(copy.effectPath)) {
				this.effectPath = string.Copy(copy.effectPath);
			}
			this.position = new Vector3(copy.position.x, copy.position.y, copy.position.z);
			this.addTargetPosition = new Vector3(copy.addTargetPosition.x, copy.addTargetPosition.y, copy.addTargetPosition.z);
			this.isTarget = copy.isTarget;
			this.delay = copy.delay;
			this.speed = copy.speed;
			this.targetType = copy.targetType;
			this.targetSort = copy.targetSort;
			this.easeType = copy.easeType;
			this.positionType = copy.positionType;
			// timer and isFinished are copied but waitStart is not; Init resets all three anyway.
			this.timer = copy.timer;
			this.isFinished = copy.isFinished;
			this.axisRotaion = copy.axisRotaion;
		}

		public override string GetEffectPath()
		{
			return effectPath;
		}

		public override bool IsFinished(float _totalDelta)
		{
			if(finishType != FinishType.REACHING) {
				return base.IsFinished(_totalDelta);
			}
			return isFinished;
		}

		public Actor CreateActor()
		{
			string actorId = battleModel.CreateActorId();
			SkillActorController controller = new SkillActorController();
			ActorModel model = new ActorModel(actorId);
			SkillActorView skillView = SkillActorView.Create(null);
			Actor actor = new Actor(model, skillView, controller);

			skillView.transform.position = this.position;

			if(positionType == PositionType.CHARACTER) {
				CharacterBaseView view = ownerActor.view as CharacterBaseView;
				skillView.transform.position += view.transform.position;
			}

			skillActor = actor;
			battleModel.AddSkillActor(skillActor);
			return skillActor;
		}


		public override void Init(List<BattleCommand> _commandList)
		{		
			// waitStart of -1 marks the move as already started, so a delay of exactly -1 never
			// starts it.
			waitStart = delay;

			// タイマーを初期化
			timer = 0;
			isFinished = false;

			// ターゲットをリセットした後で取る
			Vector3 targetPos = GetTargetPos();


			// CreateActor must run before Init; without an actor the step counts as finished at
			// once.
			if(skillActor == null) {
				isFinished = true;
				return;
			}

			SkillActorView skillActorView = skillActor.view as SkillActorView;
			if(skillActorView == null) {
				isFinished = true;
				return;
			}

			skillActorView.ShowEffect(effectPath, Vector3.zero);
			if(isRotationToTarget) {
				skillActorView.SetEffectLookAt(effectPath, targetPos, axisRotaion);
			}
		}

		public override void Run(List<BattleCommand> _commandList)
		{
			base.Run(_commandList);
			timer += Time.deltaTime;
			// With delay 0.5 the move starts on the first frame where timer reaches 0.5, and
			// setting waitStart to -1 keeps it from starting again.
			if((waitStart != -1) && (timer >= waitStart)) {
				Vector3 targetPos = GetTargetPos();
				SkillActorView skillActorView = skillActor.view as SkillActorView;
				if(addTargetPosition.sqrMagnitude != 0) {
					targetPos += addTargetPosition;
				}
				if(addTargetNormalize != 0) {
					// Extends the aim past the target: a target 10 units away along +x with
					// addTargetNormalize 2 aims 12 units away.
					targetPos += (targetPos - skillActorView.transform.position).normalized * addTargetNormalize;
				}
				skillActorView.MoveStart(targetPos, speed, easeType, () => {
					if(finishType == FinishType.REACHING) {
						isFinished = true;
					}
				});
				waitStart = -1;
			}
		}
			
		public override void Dispose()
		{
			SkillActorView view = skillActor != null ? skillActor.view as SkillActorView : null;
			if(view != null) {
				view.RemoveEffect(effectPath);
			}
			if(skillActor != null) {
				battleModel.RemoveSkill(skillActor.ActorId);
			}
		}

		private Vector3 GetTargetPos()
		{
			// targetPosition is set from outside this class and is used as is, without any target
			// search.
			if(isTarget) {
				return targetPosition;
			}

			if(ownerActor == null) {
				// ターゲット位置がない場合
				return Vector3.zero;
			}
			List<Actor> targets = GetTarget(ownerActor.ActorId, targetType, targetCount, targetSort);
			if(targets.Count <= 0) {
				return Vector3.zero;
			}
			CharacterBaseController controller = targets[0].controller as CharacterBaseController;
			if(controller == null) {
				return Vector3.zero;
			}
			// Only the first target's position is used, even when targetCount allows more.
			Vector3 targetObject = targets[0].controller.Position;
			return targetObject;
		}
	}
}
