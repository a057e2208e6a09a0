/*
 * On entering its state, sets the animator's "state" integer to 2 and then runs the enter
 * handlers; on exit it runs the exit handlers. Other code subscribes through the two Set methods,
 * which append to the delegate chains rather than replace them.
 */
using UnityEngine;
using UnityEngine.Experimental.Director;

namespace Saga
{
    public class CharacterBaseStateHomeLoop : StateMachineBehaviour
    {
        public delegate void StateEnter();

        public delegate void StateExit();

        /// <summary>
        /// Starting each chain with an empty delegate keeps the fields non-null unless someone
        /// assigns null, so Invoke always has a target.
        /// </summary>
        public CharacterBaseStateHomeLoop.StateEnter onStateEnter = delegate {};
        public CharacterBaseStateHomeLoop.StateExit onStateExit = delegate {};

        public void SetOnStateEnterAction(CharacterBaseStateHomeLoop.StateEnter _action)
        {
            this.onStateEnter += _action;
        }

        public void SetOnStateExitAction(CharacterBaseStateHomeLoop.StateExit _action)
        {
            this.onStateExit += _action;
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            // Written before the handlers run, so a handler that reads "state" already sees 2.
            animator.SetInteger("state", 2);

            if (this.onStateEnter != null)
            {
                this.onStateEnter.Invoke();
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            if (this.onStateExit != null)
            {
                this.onStateExit.Invoke();
            }
        }
    }
}
