/*
 * Revive effect whose Run never counts down, expires or adds commands.
 */
using System.Collections.Generic;

namespace Saga
{
		public class StatusAilmentRevive : Ailment
		{
				public StatusAilmentRevive (CharacterBaseModel _m, SkillConst.StatusAilment _id)
						: base (_m, _id)
				{
				}

				public override bool Run (List<BattleCommand> _commands)
				{
						return false;
				}
		}
}
