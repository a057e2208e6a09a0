/*
 * Toggles knock-back immunity on the owner's CharacterBaseModel when the step initializes: START
 * adds the ignore and END removes it, so a skill brackets the steps it covers with a START step
 * and a later END step. If the owner has no CharacterBaseModel, nothing changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	[System.Serializable]
	public class SkillSeqHeavyIgnore : SkillSequence
	{
		public HeavyType type;

		public enum HeavyType
		{
			START = 0,
			END = 1,
		}

		public override void Copy(SkillSequence _base)
		{
			base.Copy(_base);
			SkillSeqHeavyIgnore copy = (SkillSeqHeavyIgnore)_base;
			this.type = copy.type;
		}

		public override void Init(List<BattleCommand> _commandList)
		{
			if(ownerActor != null) {
				CharacterBaseModel model = ownerActor.model as CharacterBaseModel;
				if(model != null) {
					if(type == HeavyType.START) {
						model.AddAilmentIgnore(SkillConst.Ignore.KNOCK_BACK);
					}
					if(type == HeavyType.END) {
						model.RemoveAilmentIgnore(SkillConst.Ignore.KNOCK_BACK);
					}
				}
			}
		}
	}
}
