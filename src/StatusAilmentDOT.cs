/*
 * Damage-over-time effect. While turns remain, each Run computes the damage through
 * CalculateCharacterBase and appends its damage commands before the base class counts the turn
 * down.
 */
using System.Collections.Generic;

namespace Saga
{
		public class StatusAilmentDOT : Ailment
		{
				public StatusAilmentDOT (CharacterBaseModel _charaModel, SkillConst.StatusAilment _id)
						: base (_charaModel, _id)
				{
				}

				public override bool Run (List<BattleCommand> _commands)
				{
						if (actionCount > 0) {
								int damage = CalculateCharacterBase.GetDotDamage (model, value, attackType, element);
								_commands.AddRange (CalculateCharacterBase.CreateDotDamageCommands (model, damage, attackType, element, BattleConst.FinishType.DOT));
						}

						return base.Run (_commands);
				}
		}
}
