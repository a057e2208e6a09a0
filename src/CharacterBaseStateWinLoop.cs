/*
 * Sets the animator's "state" integer to 18 on entering its state. While the state is active, it
 * then runs the handlers added through SetOnStateUpdateAction on every update. The delegate is
 * invoked only from the update hook, never on entry, and the hidden timer is not used here.
 */
using UnityEngine;
using UnityEngine.Experimental.Director;

namespace Saga
{
    public class CharacterBaseStateWinLoop : StateMachineBehaviour
    {
        public delegate void StateEnterWinLoop();

        public CharacterBaseStateWinLoop.StateEnterWinLoop onStateEnterWinLoop = delegate {};

        [HideInInspector]
        public float timer;

        /// <summary>
        /// Appends to the chain, so each handler added here runs on every update frame of the
        /// state.
        /// </summary>
        public void SetOnStateUpdateAction(CharacterBaseStateWinLoop.StateEnterWinLoop _action)
        {
            this.onStateEnterWinLoop += _action;
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            animator.SetInteger("state", 18);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            if (this.onStateEnterWinLoop != null)
            {
                this.onStateEnterWinLoop.Invoke();
            }
        }
    }
}
