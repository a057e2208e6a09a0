/*
 * Drives the animator of one reward box in a raid result by firing named triggers that end, reset
 * or deactivate its animation.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Saga
{
	public class RaidResultHolyboxUIView : MonoBehaviour
	{
		[SerializeField]
		private Animator animator;

		private Dictionary<string, int> animatorHash;

		public void SkipAnimation()
		{
			TriggerAnimation("End");
		}

		public void ResetAnimation()
		{
			TriggerAnimation("Wait");
		}

		public void SetInactiveComponent()
		{
			TriggerAnimation("Inactive");
		}

		public void TriggerAnimation(string anim)
		{
			// Parameter hashes are built once, on the first trigger, from the controller's
			// parameter list; a name not among them throws at the lookup below.
			if (animatorHash == null)
			{
				animatorHash = new Dictionary<string, int>();

				foreach(AnimatorControllerParameter parameter in animator.parameters)
				{
					animatorHash.Add(parameter.name, Animator.StringToHash(parameter.name));
				}
			}

			animator.SetTrigger(animatorHash[anim]);
		}
	}

}
