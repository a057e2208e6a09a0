/*
 * Runs a guardian character's decisions in a connected battle, returning the BattleCommands built
 * on each call to RunBattleWaveMain. Each call returns an empty list when the character is
 * defeated, cannot act, or the battle model is not a ConnectBattleModel. Otherwise it refreshes
 * the action-skill flag and advances the skill and attack charges. In idle, charge or damage
 * states it may post a skill-create notification, and once the attack is fully charged it draws a
 * target player, gathers targets and calls SelectAction. The chosen player id persists in a field
 * between calls, starting from the local player.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	public class GuardianAI : CharacterAI
	{
		private int targetPlayerId;

		public GuardianAI(BattleModel _model, CharacterBaseModel _charaModel)
			: base(_model, _charaModel)
		{
		}

		~GuardianAI()
		{
			this.model = null;
		}

		public override List<BattleCommand> RunBattleWaveMain()
		{
			List<BattleCommand> list = new List<BattleCommand>();
			if (this.model.IsDefeat())
			{
				return list;
			}
			// The time value is read here and passed to both charge updates.
			float time = this.model.GetTime();
			if (!this.model.IsEnableAction())
			{
				return list;
			}
			ConnectBattleModel connectBattleModel = this.battleModel as ConnectBattleModel;
			if (connectBattleModel == null)
			{
				return list;
			}
			// The model flag is written only when the computed value differs.
			bool enable = this.IsActionSkillEnablePoint();
			if (this.model.IsActionSkillEnable != enable)
			{
				this.model.IsActionSkillEnable = enable;
			}
			this.UpdateSkillCharge(list, time);
			this.UpdateActionCharge(list, time);
			List<Actor> targets = null;
			switch (this.model.currentState)
			{
			case CharacterConst.CharacterState.IDLE:
			case CharacterConst.CharacterState.CHARGE:
			case CharacterConst.CharacterState.DAMAGE:
				// Fires only when the point is full, the skill is enabled and no charged skill is
				// pending; the sender array holds the actor id and the action skill.
				if (this.model.IsActionSkillPointFull() && this.model.IsActionSkillEnable && this.model.ChargeSkillCount == 0)
				{
					Skill actionSkill = this.model.info.GetActionSkill();
					object[] sender = new object[2] { this.actorId, actionSkill };
					Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifySkillCreate", sender);
				}
				if (!this.model.IsAttackFullCharge())
				{
					break;
				}
				// Runs before GetTargets because GetTargets reads targetPlayerId.
				this.GetTargetPlayerId();
				targets = this.GetTargets();
				this.SelectAction(targets, list);
				break;
			case CharacterConst.CharacterState.NONE:
			case CharacterConst.CharacterState.MOVE:
			case CharacterConst.CharacterState.ATTACK:
			case CharacterConst.CharacterState.SKILL:
			case CharacterConst.CharacterState.DAMAGE_HEAVY:
			case CharacterConst.CharacterState.DEFEAT:
			case CharacterConst.CharacterState.WIN:
				return list;
			}
			return list;
		}

		/// <summary>
		/// While skillInterval is 0, the tick only queues a SetSkillInterval command with the
		/// computed charge time; the delta accumulates only once the interval is nonzero.
		/// </summary>
		public override void UpdateSkillCharge(List<BattleCommand> _commands, float _time)
		{
			if (this.model.skillInterval == 0)
			{
				float _multi = CalculateCharacterBase.SkillChageTime(this.model);
				_commands.Add(new BattleCommand(this.actorId, "SetSkillInterval", new List<object> { _multi }));
				return;
			}
			this.model.AddSkillDelta(_time);
		}

		/// <summary>
		/// Charges only in IDLE, CHARGE or MOVE. While actionInterval is 0 it only queues
		/// SetAttackInterval; otherwise it applies and clears backed-up ailments and effects before
		/// adding the delta.
		/// </summary>
		public override void UpdateActionCharge(List<BattleCommand> _commands, float _time)
		{
			CharacterConst.CharacterState currentState = this.model.currentState;
			if (currentState != CharacterConst.CharacterState.IDLE && currentState != CharacterConst.CharacterState.CHARGE && currentState != CharacterConst.CharacterState.MOVE)
			{
				return;
			}
			if (this.model.actionInterval == 0)
			{
				float _multi = CalculateCharacterBase.AttackChageTime(this.model);
				_commands.Add(new BattleCommand(this.actorId, "SetAttackInterval", new List<object> { _multi }));
				return;
			}
			if (this.ailmentsBackup.Count > 0)
			{
				this.model.UpdateStatusAilment(_commands, this.ailmentsBackup);
				this.ailmentsBackup.Clear();
			}
			if (this.statusEffectBackup.Count > 0)
			{
				this.model.UpdateEffectParams(_commands, this.statusEffectBackup);
				this.statusEffectBackup.Clear();
			}
			this.model.AddAttackDelta(_time);
		}

		/// <summary>
		/// Skipped when the character cannot move. A stored id of 0 is replaced with the local
		/// player's id before the lottery, and the lottery result is stored when it differs.
		/// </summary>
		private void GetTargetPlayerId()
		{
			if (!this.model.IsEnableMove())
			{
				return;
			}
			if (this.targetPlayerId == 0)
			{
				this.targetPlayerId = GameManager.GetPlayer().playerId;
			}
			ConnectBattleModel connectBattleModel = this.battleModel as ConnectBattleModel;
			if (connectBattleModel == null)
			{
				return;
			}
			int num = connectBattleModel.LotteryTargetPlayer(this.targetPlayerId, null);
			if (num != this.targetPlayerId)
			{
				this.targetPlayerId = num;
			}
		}

		/// <summary>
		/// Confusion targets only the actor itself. Charm picks from the actor's own party type,
		/// dropping the actor itself when two or more entries come back. Otherwise targets come
		/// from the chosen player's side.
		/// </summary>
		private List<Actor> GetTargets()
		{
			ConnectBattleModel connectBattleModel = this.battleModel as ConnectBattleModel;
			if (connectBattleModel == null)
			{
				return new List<Actor>();
			}
			if (this.model.IsConfusion())
			{
				Actor self = this.battleModel.FindActor(this.actorId);
				return new List<Actor> { self };
			}
			if (this.model.IsCharm())
			{
				List<Actor> targets = this.battleModel.GetTargets(this.actorId, this.model.partyType, BattleConst.TargetSort.SORT_ASC, BattleConst.TargetCount.MAX_1);
				if (targets.Count >= 2)
				{
					Actor self = this.battleModel.FindActor(this.actorId);
					targets.Remove(self);
				}
				return targets;
			}
			return connectBattleModel.GetTargetsInPlayer(this.targetPlayerId, this.actorId, BattleConst.TargetSort.SORT_ASC, BattleConst.TargetCount.MAX_1);
		}

		/// <summary>
		/// Falls back to the local player's id while none has been chosen, without storing it.
		/// </summary>
		public int GetCurrentTargetPlayerId()
		{
			if (this.targetPlayerId == 0)
			{
				return GameManager.GetPlayer().playerId;
			}
			return this.targetPlayerId;
		}

		/// <summary>
		/// True only when skill points equal exactly 100, the action skill exists with a param and
		/// a nonzero id, and the model allows skills.
		/// </summary>
		public override bool IsActionSkillEnablePoint()
		{
			if (100 == this.model.skillPoint)
			{
				Skill actionSkill = this.model.info.GetActionSkill();
				if (actionSkill != null && actionSkill.param != null && actionSkill.skillId != 0 && this.model.IsEnableSkill())
				{
					return true;
				}
			}
			return false;
		}
	}
}
