/*
 * Decides what a player-style battle character does on each wave tick and returns it as a list of
 * BattleCommand objects. RunBattleWaveMain checks defeat, action permission and whether the ENEMY
 * party is gone, then updates the focus action skill flag and gauge and advances the skill and
 * attack charges. It then branches on the current state to move to a formation spot, face a
 * target, or attack. SelectAction fills backup lists that UpdateActionCharge hands back to the
 * model and clears on a later charging tick. CharacterLog copies a few stat values into a
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Saga
{
	/**
	 * @brief ActorAIを継承したプレイヤーAIクラス
	 */
	public class CharacterAI : ActorAI
	{
		/** @brief データクラスの参照用ポインタ */
		protected CharacterBaseModel model;
		/** @brief 移動対象Actor */
		/** @note 移動処理の引数とする為 */
		protected Actor moveTargetActor;
		/** @brief チャージ中断時状態異常バックアップ用変数 */
		protected List<Ailment> ailmentsBackup = new List<Ailment>();
		/** @brief チャージ中断時一時状態変化バックアップ用変数 */
		/** @note エフェクト解除用 */
		protected List<CharacterBaseModel.EffectParams> statusEffectBackup = new List<CharacterBaseModel.EffectParams>();

		/**
		 * @brief コンストラクタ
		 * @param _model バトルモデルクラス
		 * @param charaModel キャラクターモデルクラス
		 */
		public CharacterAI(BattleModel _model, CharacterBaseModel charaModel) : base(_model, charaModel.actorId)
		{
			this.actorId = charaModel.actorId;
			this.model = charaModel;
		}

		/**
		 * @brief デストラクタ
		 */
		~CharacterAI()
		{
			this.model = null;
		}

		/**
		 * @brief Actor生成処理
		 * @return 生成成功時 Actorクラス
		 * @return 生成失敗時 null
		 */
		public Actor CreateActor()
		{
			return null;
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

			string actorId = model.actorId;
			List<Actor> targets = null;

			// After the ENEMY party is defeated the gauge is switched off and the flag cleared, so
			// no focus skill can start.
			if (this.battleModel.IsDefeatParty(CharacterConst.PartyType.ENEMY))
			{
				//フォーカスアクションスキルの不許可
				model.SkillGuageActive(false);
				if (model.IsActionSkillEnable == true)
				{
					model.IsActionSkillEnable = false;
				}

				return commands;
			}

			bool lastEnable = model.IsActionSkillEnable;
			bool nextEnable = IsActionSkillEnablePoint();
			if (lastEnable != nextEnable)
			{
				model.IsActionSkillEnable = nextEnable;
			}

			model.SkillGuageActive(IsActionSkillGuageEnable());

			// Charges advance before the state switch, so an attack gauge that fills on this tick
			// is acted on in the same call.
			UpdateSkillCharge(commands, currentTime);
			UpdateActionCharge(commands, currentTime);

			BattlePartyManager partyManager = this.battleModel.partyManager;
			switch (model.currentState)
			{
				case CharacterConst.CharacterState.IDLE:
					// A formationPos equal to Vector3.one is treated as unassigned. If the
					// character can animate and move, a spot is fetched from the party manager and
					// sent as x, y, z in a ChangePhaseMove command.
					if (model.formationPos == Vector3.one &&
					    model.IsEnableAnimation() &&
					    model.IsEnableMove())
					{
						model.SetFormationPosition(partyManager.GetFormationPosition(actorId, model.partyType, model.info.type));
						commands.Add(new BattleCommand(actorId, "ChangePhaseMove", new List<object>()
						{ 
							model.formationPos.x,
							model.formationPos.y,
							model.formationPos.z
						}
						));
					}
					else {
						// Otherwise the party manager may supply a formation actor to face; a
						// STOP_COLLISION mover without one falls back to the first in-range
						// target.
						Actor target = partyManager.GetFormationActor(model.partyType, model.info.type);
						if(target == null && model.moveType == BattleConst.CharacterMoveType.STOP_COLLISION)
						{
							targets = GetRangeTargets();
							if(targets.Count > 0)
							{
								target = targets[0];
							}
						}
						if (target != null)
						{
							// The target is stored for the next CHARGE tick, the animation
							// switches to CHARGE and the character turns toward the target's
							// controller position.
							moveTargetActor = target;
							commands.Add(new BattleCommand(actorId, "SetAnimation", new List<object>()
							{
								CharacterConst.CharacterState.CHARGE
							}));
							commands.Add(new BattleCommand(actorId, "SetSlerpLookAt", new List<object>()
							{
								target.controller.Position.x,
								target.controller.Position.y,
								target.controller.Position.z
							}));
						}
						else if(this.battleModel.GetActiveCount(CharacterConst.PartyType.ENEMY) > 0)
						{
							// With no target but active enemies left, the formation position is
							// advanced; while it has not arrived, the first in-range target is
							// faced in the same way.
							bool isArrived = partyManager.UpdateFormationPos(model.partyType, model.info.type);
							if(isArrived == false)
							{
								targets = GetRangeTargets();
								if(targets.Count > 0)
								{
									target = targets[0];
									moveTargetActor = target;
									commands.Add(new BattleCommand(actorId, "SetAnimation", new List<object>()
									{
										CharacterConst.CharacterState.CHARGE
									}));
									commands.Add(new BattleCommand(actorId, "SetSlerpLookAt", new List<object>()
									{
										target.controller.Position.x,
										target.controller.Position.y,
										target.controller.Position.z
									}));
								}
							}
						}
					}
					break;

				case CharacterConst.CharacterState.CHARGE:
				case CharacterConst.CharacterState.DAMAGE:
					if (moveTargetActor != null)
					{
						// Uses the view transform position of the actor stored during IDLE, then
						// clears it so the turn happens once.
						var pos = moveTargetActor.view.transform.position;
						model.SetLookAt(pos.x, pos.y, pos.z);
						moveTargetActor = null;
					}

					// In-range targets come first and the nearest actor second; SelectAction is
					// called even with an empty list, so it still stores backups and resets the
					// attack delta.
					if (model.IsAttackFullCharge())
					{
						targets = GetRangeTargets();
						if (targets.Count <= 0)
						{
							Actor target = GetNearTargets();
							if (target != null)
							{
								targets.Add(target);
							}
						}
						SelectAction(targets, commands);
					}
					else if (model.IsEnableMove() && model.formationPos == Vector3.one)
					{
						//逃げて帰ってきたキャラの移動処理
						model.SetFormationPosition(partyManager.GetFormationPosition(actorId, model.partyType, model.info.type));
						// Not fully charged and without a formation spot: a spot is assigned and a
						// move issued, as in IDLE.
						commands.Add(new BattleCommand(actorId, "ChangePhaseMove", new List<object>()
						{
							model.formationPos.x,
							model.formationPos.y,
							model.formationPos.z
						}));
					}

					break;

				case CharacterConst.CharacterState.MOVE:
					break;

				case CharacterConst.CharacterState.NONE:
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
		 * @brief 行動スキルのゲージ進行処理
		 * @param _commands ステート変更成功時のコマンドリスト
		 * @param _time 時間
		 */
		public virtual void UpdateSkillCharge(List<BattleCommand> _commands, float _time)
		{
			//Skillゲージの進行処理
			if (model.skillInterval == 0)
			{
				// A zero interval means it has not been computed yet: this tick only sets it from
				// the character's stats and adds no delta; later ticks add the time value.
				float skillInterval = CalculateCharacterBase.SkillChageTime(model);
				model.SetSkillInterval(skillInterval);
			}
			else
			{
				model.AddSkillDelta(_time);
			}
		}

		/**
		 * @brief 攻撃ゲージの進行処理
		 * @param _commands ステート変更成功時のコマンドリスト
		 * @param _time 時間
		 */
		public virtual void UpdateActionCharge(List<BattleCommand> _commands, float _time)
		{
			// The attack gauge advances only in IDLE, CHARGE and MOVE; in ATTACK or DAMAGE the
			// backups are left as they are.
			CharacterConst.CharacterState state = model.currentState;

			//攻撃ゲージの進行処理
			if (
				state == CharacterConst.CharacterState.IDLE ||
				state == CharacterConst.CharacterState.CHARGE ||
				state == CharacterConst.CharacterState.MOVE
				)
			{
				if (model.actionInterval == 0)
				{
					float actionInterval = CalculateCharacterBase.AttackChageTime(model);
					model.SetAttackInterval(actionInterval);
				}
				else
				{
					//停止解除(攻撃中断時以外)
					if (ailmentsBackup.Count > 0)
					{
						// Saved ailments go back to the model with _commands passed in, and the
						// list is cleared so each batch is applied once.
						model.UpdateStatusAilment(_commands, ailmentsBackup);
						ailmentsBackup.Clear();
					}
					//もしあれば、チャージ中状態変化の停止解除
					if (statusEffectBackup.Count > 0)
					{
						model.UpdateEffectParams(_commands, statusEffectBackup);
						statusEffectBackup.Clear();
					}

					// The delta is added only after any backups are restored.
					model.AddAttackDelta(_time);
				}
			}
		}

		/**
		 * @brief 必殺技ゲージの有効処理
		 * @return true 必殺技ゲージ有効 false 上記以外
		 */
		public virtual bool IsActionSkillGuageEnable()
		{
			// The gauge is off while moving, when skills are disabled, or when nothing is in
			// range.
			if (
				model.currentState == CharacterConst.CharacterState.MOVE ||
				!model.IsEnableSkill()
				)
			{
				return false;
			}

			List<Actor> targets = GetRangeTargets();
			if (targets.Count <= 0)
			{
				return false;
			}

			return true;
		}

		/**
		 * @brief フォーカスアクションスキルの発動可能条件
		 * @return bool 発動フラグ
		 */
		public virtual bool IsActionSkillEnablePoint()
		{
			// MOVE and IDLE both block the focus skill. In other states it needs exactly 100 skill
			// points, an action skill with a param and a non-zero skillId, and skills being
			// enabled.
			if (this.model.currentState != CharacterConst.CharacterState.MOVE
							&& this.model.currentState != CharacterConst.CharacterState.IDLE)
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

		/**
		 * @brief 攻撃対象が遠隔距離を取得する
		 * @return targets 対象
		 */
		protected List<Actor> GetRangeTargets()
		{
			// The opposing party is the default; the normal request asks GetTargets for at most
			// one actor, sorted ascending.
			CharacterConst.PartyType targetParty = CharacterConst.GetTargetType(this.model.partyType);

			// A confused character targets only itself.
			if (this.model.IsConfusion())
			{
				Actor target = this.battleModel.FindActor(actorId);
				var targets1 = new List<Actor>();
				targets1.Add(target);
				return targets1;
			}

			if (this.model.IsCharm())
			{
				// A charmed character targets the nearest member of its own party and falls back
				// to itself when none is found.
				targetParty = this.model.partyType;
				Actor target = this.battleModel.GetNearTarget(this.actorId, targetParty);
				if (target == null && this.model.IsCharm())
				{
					target = this.battleModel.FindActor(actorId);
				}
				var targets1 = new List<Actor>();
				targets1.Add(target);
				return targets1;
			}

			//通常ならターゲットを取得
			List<Actor> targets = this.battleModel.GetTargets(
				this.actorId,
				targetParty,
				BattleConst.TargetSort.SORT_ASC,
				BattleConst.TargetCount.MAX_1
				);

			//攻撃対象が味方陣営かつ魅了でなければ自分自身を攻撃対象外にする
			if (targetParty == this.model.partyType && !this.model.IsCharm())
			{
				Actor myself = this.battleModel.FindActor(actorId);
				targets.Remove(myself);
			}

			return targets;
		}

		/**
		 * @brief 一番近い攻撃対象を取得する
		 * @return 一番近い攻撃対象
		 */
		protected Actor GetNearTargets()
		{
			// Same confusion and charm rules as GetRangeTargets, but it returns the single nearest
			// actor without the range limit, or null.
			Actor target = null;

			CharacterConst.PartyType targetParty = CharacterConst.GetTargetType(this.model.partyType);

			if (this.model.IsConfusion())
			{
				return this.battleModel.FindActor(actorId);
			}

			if (this.model.IsCharm())
			{
				targetParty = this.model.partyType;
			}

			target = this.battleModel.GetNearTarget(actorId, targetParty);
			if (target == null && this.model.IsCharm())
			{
				target = this.battleModel.FindActor(actorId);
			}

			return target;
		}

		/**
		 * @brief CHARGEステートのAI処理
		 * @param _targets 対象
		 * @param _commands コマンドクラスリスト
		 */
		public void SelectAction(List<Actor> _targets, List<BattleCommand> _commands)
		{
			//多段階防止
			//- キャンセルされる際にStatusBackupの値が変わってしまう「一時停止しているバフ」を保存
			ailmentsBackup.AddRange(this.model.ailments);
			// AddRange appends, so entries build up until UpdateActionCharge clears them; the
			// backups and the reset run before the early returns, so they happen even with no
			// target or a blocked attack.
			statusEffectBackup.AddRange(this.model.GetEffectParams());
			//- キャンセルされる前に、攻撃ゲージの進行処理状態にしておく
			this.model.ResetAttackDelta();

			//攻撃対象がいなければ攻撃を行わない
			if (_targets == null || _targets.Count <= 0)
			{
				return;
			}
			//攻撃不許可時の処理
			if (!this.model.IsEnableAttack())
			{
				return;
			}

			Skill skill = null;

			if (this.model.IsEnableSkill())
			{
				if (model.info.hasKingSkill)
				{
					// With hasKingSkill, a roll below 50 picks one king auto skill at random from
					// all player party members; if none are found, or the roll is 50 or more, a
					// normal attack follows.
					int randomValue = BattleRandom.Next(0, 100);
					if (randomValue < 50)
					{
						var autoSkills = new List<Skill>();

						BattlePartyManager partyManager = this.battleModel.partyManager;
						List<Actor> players = partyManager.playerParty;
						foreach (var player in players)
						{
							CharacterBaseModel playerModel = player.model as CharacterBaseModel;
							foreach (Skill autoSkill in playerModel.info.GetsAutoSkill())
							{
								if (autoSkill != null && null != autoSkill.param && autoSkill.param.isKingAutoSkill)
								{
									autoSkills.Add(autoSkill);
								}
							}
						}

						if (0 < autoSkills.Count)
						{
							skill = autoSkills[BattleRandom.Next(0, autoSkills.Count)];
						}
					}
				}
				else
				{
					// The auto skill for the current ActionIndex fires when the roll is below its
					// skillRate, and AUTO_SKILL_100 forces the roll to 0. For example, with
					// skillRate 30 a roll of 12 fires the skill and a roll of 45 gives a normal
					// attack.
					float randomValue = BattleRandom.Next(0, 100);
					if (model.GetAilment(SkillConst.StatusAilment.AUTO_SKILL_100, BattleConst.AttackType.PHYSICAL))
					{
						randomValue = 0.0f;
					}
					Skill autoSkill = model.info.GetAutoSkill(model.ActionIndex);
					if (autoSkill != null && randomValue < autoSkill.skillRate && null != autoSkill.param)
					{
						skill = autoSkill;
					}
				}
			}

			if (skill != null)
			{
				// A chosen skill is posted as GlobalNotifySkillCreate with the actor id and skill
				// rather than added to _commands.
				object[] param = { model.actorId, skill };
				Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifySkillCreate", param);
			}
			else
			{
				// A normal attack hits only the first target: the critical roll, the target
				// position and a one-element id list go into ChangePhaseAttack.
				bool isCritical = CalculateCharacterBase.IsCritical(this.model);
				List<string> targetIds = new List<string>();
				targetIds.Add(string.Copy(_targets[0].ActorId));
				CharacterBaseController targetController = _targets[0].controller as CharacterBaseController;
				if (targetController == null)
				{
					// Returning here skips the voice and SetNextAction, so ActionIndex does not
					// advance.
					return;
				}
				Vector3 pos = targetController.Position;
				_commands.Add(new BattleCommand(this.model.actorId, "ChangePhaseAttack", new List<object>(){
					pos.x,
					pos.y,
					pos.z,
					targetIds,
					isCritical
					}
				));

				// Counts one attack in the battle values; skill use is not counted here.
				battleModel.AddBattleValuesAttack(this.model.actorId, 1);
			}

			Actor actor = this.battleModel.FindActor(actorId);
			CharacterBaseView view = actor.view as CharacterBaseView;
			// The attack voice plays for both skills and normal attacks, on the acting character's
			// view object.
			SoundPlayer.Instance.PlayCharacterVoice(this.model.info.characterId, CharacterConst.VoiceType.ATTACK, false, view.gameObject);


			// ActionIndex wraps to 0 at maxSkillCycle; with maxSkillCycle 3 the sequence is 0, 1,
			// 2, 0. The new index is sent as a SetNextAction command, not written to the model
			// here.
			int nextIndex = this.model.ActionIndex;
			nextIndex++;
			if (nextIndex >= this.model.info.maxSkillCycle)
			{
				nextIndex = 0;
			}
			_commands.Add(new BattleCommand(this.model.actorId, "SetNextAction", new List<object>(){
				nextIndex
				}
			));
		}

	}

	/** @brief キャラクターのstatus等の数値のログ用クラス */
	public class CharacterLog
	{
		/// <summary>
		/// Snapshot taken at construction: character id and current HP plus the affected max HP,
		/// physical and magic attack and defense, under fixed keys.
		/// </summary>
		public Dictionary<string, object> data;

		public CharacterLog(CharacterBaseModel _model)
		{
			data = new Dictionary<string, object>()
			{
				{"id", _model.info.characterId},
				{"hp", _model.currentHp.value},
				{"max_hp", _model.AffectHP()},
				{"attack", _model.AffectPhysicalAttack()},
				{"defense", _model.AffectPhysicalDefense()},
				{"magic_attack", _model.AffectMagicAttack()},
				{"magic_defense", _model.AffectMagicDefense()},
			};
		}
	}
}
