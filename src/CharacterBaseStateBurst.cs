/*
 * Writes 8 to the animator's "state" integer once per entry, when the state reaches 30% of its
 * length, but only when the clip playing on entry has no "burst" in its name. For burst clips the
 * flag starts true, so nothing is written.
 */
using System;
using UnityEngine;
using UnityEngine.Experimental.Director;

namespace Saga
{
    public class CharacterBaseStateBurst : StateMachineBehaviour
    {
        /// <summary>
        /// Reset on each state entry: true for a burst clip, false otherwise.
        /// </summary>
        private bool isSetTrigger;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            // Reads the first clip on layer 0, whatever layerIndex says, so at least one clip must
            // be playing there on entry.
            string animationName = animator.GetCurrentAnimatorClipInfo(0)[0].clip.name;
            if (animationName.Contains("burst"))
            {
                this.isSetTrigger = true;
            }
            else
            {
                this.isSetTrigger = false;
            }
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // With normalizedTime 0.29 nothing happens, and at 0.31 the write fires; the flag then
            // blocks it until the state is entered again.
            if (this.isSetTrigger == false && stateInfo.normalizedTime >= 0.3f)
            {
                this.isSetTrigger = true;
                animator.SetInteger("state", 8);
            }
        }
    }
}
