/*
 * Runs one wave tick for a boss-side character and returns the battle commands it decides on. It
 * returns an empty list when the character is defeated, cannot act, or the ENEMY party is
 * defeated. Otherwise it refreshes the focus action skill flag and gauge, advances the skill and
 * attack charges, and attacks once the attack gauge is full. Unlike the base class it never moves
 * to a formation spot. In IDLE, CHARGE and DAMAGE it may also post its action skill, and its
 * enable check accepts IDLE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Saga
{
	/**
	 * @brief CharacterAIを継承したプレイヤーAIクラス
	 */
	public class BossBattleCharacterAI : CharacterAI
	{
		/**
		 * @brief コンストラクタ
		 * @param _model バトルモデルクラス
		 * @param charaModel キャラクターモデルクラス
		 */
		public BossBattleCharacterAI(BattleModel _model, CharacterBaseModel charaModel) : base(_model, charaModel)
		{
			this.actorId = charaModel.actorId;
			this.model = charaModel;
		}

		/**
		 * @brief デストラクタ
		 */
		~BossBattleCharacterAI()
		{
			this.model = null;
		}

		/**
		 * @brief デフォルトAIのウェーブ中の常時処理
		 * @return コマンドリスト
		 */
		public override List<BattleCommand> RunBattleWaveMain()
		{
			List<BattleCommand> commands = new List<BattleCommand>();

			if (model.IsDefeat())
			{
				return commands;
			}

			float currentTime = model.GetTime();

			if (!model.IsEnableAction())
			{
				return commands;
			}

			List<Actor> targets = null;

			// Once the ENEMY party is defeated only the focus skill flag is cleared; unlike the
			// base class, the skill gauge is left as it is.
			if (this.battleModel.IsDefeatParty(CharacterConst.PartyType.ENEMY))
			{
				if (model.IsActionSkillEnable == true)
				{
					model.IsActionSkillEnable = false;
				}

				return commands;
			}

			bool lastEnable = model.IsActionSkillEnable;
			bool nextEnable = IsActionSkillEnablePoint();
			// The flag is written only when the value changes, so the setter runs once per
			// transition.
			if (lastEnable != nextEnable)
			{
				model.IsActionSkillEnable = nextEnable;
			}

			model.SkillGuageActive(IsActionSkillGuageEnable());

			// Both charges advance before the state switch, so an attack gauge that fills on this
			// tick can attack in the same call.
			UpdateSkillCharge(commands, currentTime);
			UpdateActionCharge(commands, currentTime);

			switch (model.currentState)
			{
				case CharacterConst.CharacterState.IDLE:
				case CharacterConst.CharacterState.CHARGE:
				case CharacterConst.CharacterState.DAMAGE:
					// Only an ENEMY-party character with full skill points and the flag set posts
					// its action skill, passing the actor id and skill as an object array; this
					// does not stop the attack check below from also running.
					if (model.partyType == CharacterConst.PartyType.ENEMY && model.IsActionSkillPointFull() && model.IsActionSkillEnable == true)
					{
						Skill actionSkill = model.info.GetActionSkill();

						object[] param = { actorId, actionSkill };
						Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifySkillCreate", param);
					}

					if (model.IsAttackFullCharge())
					{
						// In-range targets are tried first and the single nearest actor second;
						// with neither, SelectAction is not called, so its backups and attack
						// delta reset do not happen.
						targets = GetRangeTargets();
						if (targets.Count <= 0)
						{
							Actor target = GetNearTargets();
							if (target != null)
							{
								targets.Add(target);
							}
						}

						if (0 < targets.Count)
						{
							SelectAction(targets, commands);
						}
					}

					break;

				case CharacterConst.CharacterState.NONE:
				case CharacterConst.CharacterState.MOVE:
				case CharacterConst.CharacterState.ATTACK:
				case CharacterConst.CharacterState.SKILL:
				case CharacterConst.CharacterState.DAMAGE_HEAVY:
				case CharacterConst.CharacterState.DEFEAT:
				case CharacterConst.CharacterState.WIN:
					return commands;
			}

			return commands;
		}

		/**
		 * @brief フォーカスアクションスキルの発動可能条件
		 * @return bool 発動フラグ
		 */
		public override bool IsActionSkillEnablePoint()
		{
			// Skill points must be exactly 100, so 99 gives false; IDLE passes here, while the
			// base version rejects it.
			if (this.model.currentState != CharacterConst.CharacterState.MOVE)
			{
				if (100 == this.model.skillPoint)
				{
					Skill actionSkill = this.model.info.GetActionSkill();
					if (actionSkill != null && null != actionSkill.param && 0 != actionSkill.skillId && this.model.IsEnableSkill())
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
