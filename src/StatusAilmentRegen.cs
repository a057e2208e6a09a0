/*
 * Heal-over-time effect. The per-turn heal of value turns into damage under UNDEAD, drops to zero
 * under CURSE or the no-recovery light DOT, and is scaled by any HEAL_RESTRICTION percentage
 * otherwise. The base class then counts the turn down.
 */
using System.Collections.Generic;

namespace Saga
{
		public class StatusAilmentRegen : Ailment
		{
				public StatusAilmentRegen (CharacterBaseModel _m, SkillConst.StatusAilment _id)
						: base (_m, _id)
				{
				}

				public override bool Run (List<BattleCommand> _commands)
				{
						if (actionCount > 0) {
								// リジェネの回復処理対象を取得
								int healValue = value;
								// Under UNDEAD the heal becomes damage scaled by the undead value
								// as a percentage: heal 200 with value 50 deals 100.
								Ailment undeadAilment = model.GetAilment (SkillConst.StatusAilment.UNDEAD, 0);
								if (undeadAilment != null) {
										// アンデッドなら回復→ダメージに変更
										_commands.AddRange (CalculateCharacterBase.CreateDotDamageCommands (model,
												(int)(healValue * undeadAilment.value / 100f),
												BattleConst.AttackType.AVERAGE,
												BattleConst.Element.NONE,
												BattleConst.FinishType.UNDEAD));
								} else {
										// アンデッドじゃない場合回復量を判定
										if (model.IsAilment (SkillConst.StatusAilment.CURSE)
												|| model.IsAilment (SkillConst.StatusAilment.DOT_LIGHT_NO_RECOVERY)) {
												// 呪い、ライトDOT(回復しない)なら回復なし
												healValue = 0;
										} else {
												// 回復制限があれば回復量を補正
												Ailment healRestricaiton = model.GetAilment (SkillConst.StatusAilment.HEAL_RESTRICTION, 0);
												// The restriction value is the percentage of the
												// heal that is kept: 200 with 60 heals 120. A Heal
												// command is sent even when the amount is 0.
												if (healRestricaiton != null) {
														healValue = (int)(healValue * healRestricaiton.value / 100f);
												}
										}

										// 回復
										_commands.Add (new BattleCommand (model.actorId, "Heal", new List<object> () { string.Empty, healValue }));
								}
						}

						return base.Run (_commands);
				}
		}
}
