/*
 * Writes 6 to the animator's "state" integer each time its state is entered; the update override
 * does nothing.
 */
using UnityEngine;
using UnityEngine.Experimental.Director;

namespace Saga
{
    public class CharacterBaseStateRunLoop : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            animator.SetInteger("state", 6);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
