/*
 * Base for skill steps. Initalize binds the battle model, owner, skill level and damage flag and
 * resets the run counter. Subclasses override the Copy, Init, Run, IsFinished, Cancel and Dispose
 * hooks. GetTarget picks a party relative to the owner, and charm swaps the side.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	[System.Serializable]
	public class SkillSequence
	{
		public enum StartType
		{
			TIME,		// 時間で判定
			CHAIN,		// チェインで判定
			RANDOM,		// steptime内のランダム
		}

		public enum FinishType
		{
			REACHING = 2,		// 到達するまで
			ONE_PLAY = 3,		// 一回再生
			TIME = 4,
		}

		public int sequenceId;
		public int timeLineId;
		public StartType startType;
		public float startTime;
		public float endTime;
		public int chainId = -1;
		public FinishType finishType = FinishType.ONE_PLAY;
		protected Actor ownerActor;
		public Actor skillActor;
		/// <summary>
		/// Starts at 1 and each Run decrements it, so ONE_PLAY is finished after the first Run.
		/// </summary>
		int counter = 1;
		protected BattleModel battleModel;
		protected bool isDamageEnabled;
		protected int skillLevel = 1;

		public bool IsDamageEnabled
		{
			get { return isDamageEnabled; }
			set { isDamageEnabled = value; }
		}
		public virtual void Copy(SkillSequence _base)
		{
			// timeLineId and the runtime bindings from Initalize are not copied.
			this.startType = _base.startType;
			this.chainId = _base.chainId;
			this.sequenceId = _base.sequenceId;
			this.finishType = _base.finishType;
			this.startTime = _base.startTime;
			this.endTime = _base.endTime;
		}

		public virtual string GetEffectPath()
		{
			return null;
		}

		public virtual void Cancel()
		{
		}

		public void Initalize(BattleModel _battleModel, Actor _ownerActor, int _skillLevel, bool _isDamageEnabled)
		{
			this.battleModel = _battleModel;
			this.ownerActor = _ownerActor;
			this.skillLevel = _skillLevel;
			this.isDamageEnabled = _isDamageEnabled;
			this.counter = 1;
		}

		public virtual void Init(List<BattleCommand> _commandList)
		{
		}

		public virtual void Run(List<BattleCommand> _commandList)
		{
			--counter;
		}

		public virtual void Dispose()
		{
		}

		public virtual bool IsFinished(float _totalDelta)
		{
			if(finishType == FinishType.ONE_PLAY) {
				return counter <= 0;
			}else if(finishType == FinishType.TIME) {
				return (_totalDelta > endTime);
			}
			// REACHING, and any other type, is never finished here; a subclass has to decide it.
			return false;
		}

		protected List<Actor> GetTarget(string _actorId, BattleConst.Target _targetType, BattleConst.TargetCount _targetCount, BattleConst.TargetSort _targetSort)
		{
			List<Actor> targets = new List<Actor>();
			if(ownerActor == null || battleModel == null) {
				return targets;
			}
			CharacterBaseModel model = ownerActor.model as CharacterBaseModel;
			if(model == null) {
				return targets;
			}
			CharacterConst.PartyType partyType = CharacterConst.PartyType.PLAYER;
			switch(_targetType) {
			case BattleConst.Target.ONESELF:
				targets.Add(ownerActor);
				return targets;
			case BattleConst.Target.PLAYER:
				partyType = model.partyType;
				break;
			case BattleConst.Target.ENEMY:
				partyType = CharacterConst.GetTargetType(model.partyType);
				break;
			// PREV_TARGET resolves to the opposing party, the same as ENEMY.
			case BattleConst.Target.PREV_TARGET:
				partyType = CharacterConst.GetTargetType(model.partyType);
				break;
			}
			// Charm swaps whichever side was chosen: ENEMY becomes the owner's own party and
			// PLAYER the opposing one, while ONESELF has already returned.
			if(model.IsAilment(SkillConst.StatusAilment.CHARM)) {
				partyType = CharacterConst.GetTargetType(partyType);
			}
			targets = battleModel.GetTargets(ownerActor.controller.ActorId, partyType, _targetSort, _targetCount);
			return targets;
		}
	}
}
