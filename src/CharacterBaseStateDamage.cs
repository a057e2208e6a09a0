/*
 * Writes 1 to the animator's "state" integer once per entry, on the first update after the state
 * has played past one full length.
 */
using UnityEngine;
using UnityEngine.Experimental.Director;

namespace Saga
{
    public class CharacterBaseStateDamage : StateMachineBehaviour
    {
        private bool isSetTrigger;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            this.isSetTrigger = false;
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The test is strictly greater than 1, and the flag is cleared on every entry, so each
            // entry gets exactly one write.
            if (this.isSetTrigger == false && stateInfo.normalizedTime > 1f)
            {
                this.isSetTrigger = true;
                animator.SetInteger("state", 1);
            }
        }
    }
}
