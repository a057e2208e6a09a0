/*
 * Runs the handlers added through SetOnStateEnterWaitAction each time its animator state is
 * entered; it writes no animator parameter, and its exit override is empty.
 */
using UnityEngine;
using UnityEngine.Experimental.Director;

namespace Saga
{
    public class CharacterBaseStateWait : StateMachineBehaviour
    {
        public delegate void StateEnterWait();

        public CharacterBaseStateWait.StateEnterWait onStateEnterWait = delegate {};

        public void SetOnStateEnterWaitAction(CharacterBaseStateWait.StateEnterWait _action)
        {
            // Appends rather than replaces, so handlers pile up for the life of this behaviour,
            // and one added twice runs twice.
            this.onStateEnterWait += _action;
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            if (this.onStateEnterWait != null)
            {
                this.onStateEnterWait.Invoke();
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
        }
    }
}
