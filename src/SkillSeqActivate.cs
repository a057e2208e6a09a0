using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// The step of a skill that takes effect: it picks its targets and deals damage, heals, adds
	/// a buff, debuff or ailment, charges skill points, or breaks barriers and shields. Power is a
	/// percent that grows by grow for each skill level above 1; for damage it is the attack rate.
	/// A RANDOM step does nothing itself: the skill runs one of the steps named in randomKeys.
	/// </summary>
	[System.Serializable]
	public class SkillSeqActivate : SkillSequence
	{
		public SkillConst.EffectType effecttype = SkillConst.EffectType.DAMAGE;
		public BattleConst.Target targetType = BattleConst.Target.ENEMY;			// 検索対象
		public BattleConst.TargetCount targetCount;
		public BattleConst.TargetSort targetSort = BattleConst.TargetSort.SORT_ASC;		// 検索順
		public BattleConst.AttackType attackType = BattleConst.AttackType.PHYSICAL;
		public BattleConst.Element element;
		public int power;							// 効果量
		public int grow;							// レベルごとの効果量の上昇
		public int actionCount;						// 効果の回数
		public CharacterConst.Parameter parameter;	// バフ・デバフの対象パラメータ
		public BattleConst.EffectParamsType effectParamsType = BattleConst.EffectParamsType.TEMPORARY;
		public SkillConst.StatusAilment alimentId;	// 状態異常ID
		public List<int> randomKeys = new List<int>();	// ランダムで選ぶシーケンスID
		public string effectPath = string.Empty;	// ヒットエフェクト
		public bool isHeavy;						// 重攻撃
		/// <summary>
		/// Multiplies the power when above 1; an ultimate burst sets it from its combo.
		/// </summary>
		public float combo = 1.0f;

		[NonSerialized]
		public bool isCameraShake;
		[NonSerialized]
		public SkillConst.Type skillType = SkillConst.Type.TYPE_ACTION;
		[NonSerialized]
		public SkillConst.Type attackSkillType = SkillConst.Type.TYPE_ACTION;
		/// <summary>
		/// The targets of the last search or run; a PREV_TARGET step takes prevTargets instead.
		/// </summary>
		[NonSerialized]
		public List<Actor> targets;
		[NonSerialized]
		public List<Actor> prevTargets;

		private int powerChargeRate = 100;
		private bool isActivated;

		/// <summary>
		/// Percent of the power a charge skill keeps at its current charge stage.
		/// </summary>
		public int PowerChargeRate
		{
			get { return powerChargeRate; }
			set { powerChargeRate = value; }
		}

		public override void Copy(SkillSequence _base)
		{
			base.Copy(_base);
			SkillSeqActivate copy = (SkillSeqActivate)_base;
			this.effecttype = copy.effecttype;
			this.targetType = copy.targetType;
			this.targetCount = copy.targetCount;
			this.targetSort = copy.targetSort;
			this.attackType = copy.attackType;
			this.element = copy.element;
			this.power = copy.power;
			this.grow = copy.grow;
			this.actionCount = copy.actionCount;
			this.parameter = copy.parameter;
			this.effectParamsType = copy.effectParamsType;
			this.alimentId = copy.alimentId;
			this.randomKeys = copy.randomKeys != null ? new List<int>(copy.randomKeys) : new List<int>();
			this.effectPath = copy.effectPath;
			this.isHeavy = copy.isHeavy;
			this.combo = copy.combo;
		}

		public override string GetEffectPath()
		{
			return effectPath;
		}

		/// <summary>
		/// All targets, searched on the first call.
		/// </summary>
		public List<Actor> GetAllTarget()
		{
			if (targets == null) {
				targets = SearchTarget();
			}
			return targets;
		}

		/// <summary>
		/// The target nearest to the owner, or null.
		/// </summary>
		public Actor GetNearTarget()
		{
			Actor near = null;
			float nearDistance = float.MaxValue;
			List<Actor> list = GetAllTarget();
			for (int i = 0; i < list.Count; i++) {
				Actor target = list[i];
				if (target == null || target.controller == null) {
					continue;
				}
				float distance = ownerActor != null && ownerActor.controller != null
					? Vector3.Distance(ownerActor.controller.Position, target.controller.Position)
					: 0f;
				if (near == null || distance < nearDistance) {
					near = target;
					nearDistance = distance;
				}
			}
			return near;
		}

		/// <summary>
		/// The nearest target's position; zero without a target.
		/// </summary>
		public Vector3 GetTargetPosition()
		{
			Actor target = GetNearTarget();
			if (target == null) {
				return Vector3.zero;
			}
			return target.controller.Position;
		}

		public override void Init(List<BattleCommand> _commandList)
		{
			isActivated = false;
		}

		/// <summary>
		/// Takes effect once, on the first run. A PREV_TARGET step hits the targets handed over
		/// in prevTargets; other steps keep the targets found before and search again when none
		/// is left standing. With damage off (another client computes it) only the targets are
		/// kept.
		/// </summary>
		public override void Run(List<BattleCommand> _commandList)
		{
			base.Run(_commandList);
			if (isActivated) {
				return;
			}
			isActivated = true;

			if (targetType == BattleConst.Target.PREV_TARGET) {
				targets = prevTargets != null ? new List<Actor>(prevTargets) : new List<Actor>();
			} else {
				if (targets != null) {
					targets.RemoveAll(x => x == null || IsDefeat(x));
				}
				if (targets == null || targets.Count <= 0) {
					targets = SearchTarget();
				}
			}

			if (!isDamageEnabled || effecttype == SkillConst.EffectType.RANDOM || ownerActor == null) {
				return;
			}

			int value = GetPower();
			bool isHit = false;
			for (int i = 0; i < targets.Count; i++) {
				Actor target = targets[i];
				if (target == null || IsDefeat(target)) {
					continue;
				}
				Activate(target, value, _commandList);
				isHit = true;
			}

			if (isHit && isCameraShake && effecttype == SkillConst.EffectType.DAMAGE) {
				Singleton<NotificationCenter>.Instance.PostNotification(NotifyConst.CAMERA_SHAKE);
			}
		}

		/// <summary>
		/// Power at the skill's level: power + grow * (level - 1), negative for a debuff, times the
		/// combo above 1 and the charge rate.
		/// </summary>
		public int GetPower()
		{
			int value = power + (grow * Mathf.Max(0, skillLevel - 1));
			if (effecttype == SkillConst.EffectType.DEBUFF) {
				value = (-1) * value;
			}
			if (combo > 1.0f) {
				value = (int)(value * combo);
			}
			value = value * powerChargeRate / 100;
			return value;
		}

		private void Activate(Actor _target, int _value, List<BattleCommand> _commandList)
		{
			CharacterBaseModel targetModel = _target.model as CharacterBaseModel;
			CharacterBaseModel ownerModel = ownerActor.model as CharacterBaseModel;
			if (targetModel == null) {
				return;
			}

			switch (effecttype) {
			case SkillConst.EffectType.DAMAGE:
				{
					AttackInformation atkInfo = new AttackInformation();
					atkInfo.SetActorId(ownerActor.ActorId);
					atkInfo.SetAttackType(attackType);
					atkInfo.SetEffect(effectPath);
					atkInfo.atkRate = _value / 100f;
					atkInfo.element = element;
					atkInfo.isHeavy = isHeavy;
					atkInfo.attackSkillType = attackSkillType;
					atkInfo.IsCritical = ownerModel != null && CalculateCharacterBase.IsCritical(ownerModel);
					atkInfo.targets = new List<string>() { _target.ActorId };
					_commandList.AddRange(CalculateCharacterBase.Damage(battleModel, _target, atkInfo));
				}
				break;
			case SkillConst.EffectType.RECOVERY:
				{
					// A percent of the target's maximum HP.
					int heal = (int)((long)targetModel.AffectHP() * _value / 100);
					_commandList.Add(new BattleCommand(_target.ActorId, "Heal", new List<object>() { ownerActor.ActorId, heal }));
				}
				break;
			case SkillConst.EffectType.BUFF:
			case SkillConst.EffectType.DEBUFF:
				targetModel.AddEffectParam(parameter, effectParamsType, _value, actionCount);
				break;
			case SkillConst.EffectType.AILMENTS:
				targetModel.AddAilment(alimentId, actionCount, _value, attackType, element, effectParamsType);
				break;
			case SkillConst.EffectType.SKILL_CHARGE:
				_commandList.Add(new BattleCommand(_target.ActorId, "AddSkillPoint", new List<object>() { (float)_value }));
				break;
			case SkillConst.EffectType.BREAK_BARRIER:
				_commandList.Add(new BattleCommand(_target.ActorId, "BreakBarrier", new List<object>()));
				break;
			case SkillConst.EffectType.BREAK_SHIELD:
				_commandList.Add(new BattleCommand(_target.ActorId, "BreakShield", new List<object>()));
				break;
			case SkillConst.EffectType.ERASE_AILMENT:
				_commandList.Add(new BattleCommand(_target.ActorId, "EraseAilment", new List<object>() { (int)alimentId }));
				break;
			}
		}

		private List<Actor> SearchTarget()
		{
			if (ownerActor == null) {
				return new List<Actor>();
			}
			return GetTarget(ownerActor.ActorId, targetType, targetCount, targetSort);
		}

		/// <summary>
		/// A target whose battle has ended (its actor disposed, with no model) is not standing either.
		/// </summary>
		private static bool IsDefeat(Actor _actor)
		{
			CharacterBaseModel model = _actor.model as CharacterBaseModel;
			return model == null || model.IsDefeat();
		}
	}
}
