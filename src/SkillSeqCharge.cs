using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// One charge stage of a charge action skill: it lasts chargeTime seconds of the owner's time,
	/// and the skill's power is chargePower percent while this stage is the current one.
	/// </summary>
	[System.Serializable]
	public class SkillSeqCharge : SkillSequence
	{
		public float chargeTime = 1.0f;		// チャージ時間(秒)
		public int chargePower = 100;		// アクションパワーのレート(%)

		private float elapsed;

		/// <summary>
		/// 0 at the start of the stage, 1 when it is charged.
		/// </summary>
		public float Rate
		{
			get
			{
				if (chargeTime <= 0f) {
					return 1f;
				}
				return Mathf.Clamp01(elapsed / chargeTime);
			}
		}

		public override void Copy(SkillSequence _base)
		{
			base.Copy(_base);
			SkillSeqCharge copy = (SkillSeqCharge)_base;
			this.chargeTime = copy.chargeTime;
			this.chargePower = copy.chargePower;
		}

		/// <summary>
		/// Starts the stage again.
		/// </summary>
		public void Init()
		{
			elapsed = 0f;
		}

		/// <summary>
		/// Moves the stage on by _deltaTime; true once it is charged.
		/// </summary>
		public bool Update(float _deltaTime)
		{
			elapsed += _deltaTime;
			return elapsed >= chargeTime;
		}

		public int GetChargePower()
		{
			return chargePower;
		}
	}
}
