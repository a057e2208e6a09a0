/*
 * Moves the owner's view during a skill. TARGET places it at the first target chosen by GetTarget
 * plus addPosition and turns it to face that target. RETURN_CHARA puts it back at the stored start
 * position and rotation. The start pose comes from SetStartPosition and SetStartRotation and is
 * left at default values if they were never called. Cancel restores that pose and tells the model
 * the move skill was cancelled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	[System.Serializable]
	public class SkillSeqMove : SkillSequence
	{
		public enum MoveType
		{
			TARGET = 1,
			RETURN_CHARA = 2,
		}

		public MoveType moveType = MoveType.TARGET;
		public BattleConst.Target targetType = BattleConst.Target.ENEMY;			// 検索対象
		public BattleConst.TargetSort targetSort = BattleConst.TargetSort.SORT_ASC;		// 検索順

		public Vector3 addPosition;			// 移動先に上書きする位置

		/// <summary>
		/// Not copied by Copy; it has to be set again on each instance.
		/// </summary>
		Vector3 startPosition;
		Quaternion startRotation;
		public void SetStartPosition(Vector3 position) { startPosition = position; }
		public void SetStartRotation(Quaternion rotation) { startRotation = rotation; }

		public override void Copy(SkillSequence _base)
		{
			base.Copy(_base);
			SkillSeqMove copy = (SkillSeqMove)_base;
			this.moveType = copy.moveType;
			this.targetType = copy.targetType;
			this.targetSort = copy.targetSort;
			this.addPosition = new Vector3(copy.addPosition.x, copy.addPosition.y, copy.addPosition.z);
		}

		public override void Cancel()
		{
			// 元の位置に移動する
			Vector3 position = this.startPosition;
			{
			CharacterBaseView view = ownerActor.view as CharacterBaseView;
			// addPosition is applied on the way back too, so the restored position is start plus
			// addPosition.
			view.NotifyUpdatePosition(position + addPosition);
			view.transform.localRotation = this.startRotation;
			}
			CharacterBaseModel model = ownerActor.model as CharacterBaseModel;
			model.MoveSkillCancel();
		}

		public override void Init(List<BattleCommand> _commandList)
		{
		}

		public override bool IsFinished(float _totalDelta)
		{
			return base.IsFinished(_totalDelta);
		}

		public override void Run(List<BattleCommand> _commands)
		{
			base.Run(_commands);
			CharacterBaseView view = ownerActor.view as CharacterBaseView;
			Vector3 position = new Vector3();
			switch(moveType) {
			case MoveType.TARGET:
				// MAX_1 asks for at most one target; if none is found, the view does not move.
				List<Actor> targets = GetTarget(ownerActor.ActorId, targetType, BattleConst.TargetCount.MAX_1, targetSort);
				if(targets.Count >= 1) {
					CharacterBaseController con = targets[0].controller as CharacterBaseController;
					position = con.Position;
					view.NotifyUpdatePosition(position + addPosition);
					view.NotifyLookAt(position);
				}
				break;
			case MoveType.RETURN_CHARA:
				position = this.startPosition;
				view.NotifyUpdatePosition(position + addPosition);
				view.transform.localRotation = this.startRotation;
				break;
			}
		}

		public override void Dispose()
		{
		}
	}
}
