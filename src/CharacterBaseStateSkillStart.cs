/*
 * Animator state behaviour that runs subscribed callbacks on entering and leaving its state and,
 * on entry, sets the animator's "state" integer to 12.
 */
using System;
using UnityEngine;
using UnityEngine.Experimental.Director;

namespace Saga
{
	public class CharacterBaseStateSkillStart : StateMachineBehaviour
	{
		public delegate void StateEnter();

		public delegate void StateExit();

		/// <summary>
		/// Starts as an empty method, so it stays non-null unless null is assigned to this public
		/// field.
		/// </summary>
		public CharacterBaseStateSkillStart.StateEnter onStateEnter = delegate
		{
		};

		public CharacterBaseStateSkillStart.StateExit onStateExit = delegate
		{
		};

		public void SetOnStateEnterAction(CharacterBaseStateSkillStart.StateEnter _action)
		{
			// Combine appends rather than replaces, so adding the same action twice makes it run
			// twice.
			this.onStateEnter = (CharacterBaseStateSkillStart.StateEnter)Delegate.Combine(this.onStateEnter, _action);
		}

		public void SetOnStateExitAction(CharacterBaseStateSkillStart.StateExit _action)
		{
			this.onStateExit = (CharacterBaseStateSkillStart.StateExit)Delegate.Combine(this.onStateExit, _action);
		}

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
		{
			if (this.onStateEnter != null)
			{
				this.onStateEnter();
			}
			// Runs after the callbacks, so any value a callback writes to "state" is overwritten.
			animator.SetInteger("state", 12);
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
		{
			if (this.onStateExit != null)
			{
				this.onStateExit();
			}
		}
	}
}
