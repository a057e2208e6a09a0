/*
 * Plays the sound effect at sePath once when the step initializes; a null path plays nothing, and
 * the step finishes through the base counter.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	[System.Serializable]
	public class SkillSeqSound : SkillSequence
	{
		public string sePath = string.Empty;

		public override void Copy(SkillSequence _base)
		{
			base.Copy(_base);
			SkillSeqSound copy = (SkillSeqSound)_base;
			this.sePath = copy.sePath;
		}

		public override void Init(List<BattleCommand> _commandList)
		{
			if(sePath == null) {
				return;
			}
			SoundPlayer.Instance.PlaySE(sePath);
		}
	}

}
