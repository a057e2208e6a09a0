/*
 * Relays the enter, update and exit events of its animator state to handlers added through the
 * three Set methods, which append to the existing chains. On entry the enter handlers run before
 * "state" is set to 12, so they still see the previous value. The public timer is hidden in the
 * inspector and is not used here.
 */
using UnityEngine;
using UnityEngine.Experimental.Director;

namespace Saga
{
    public class CharacterBaseStateSkillLoop : StateMachineBehaviour
    {
        public delegate void StateEnter();

        public delegate void StateUpdate();

        public delegate void StateExit();

        public CharacterBaseStateSkillLoop.StateEnter onStateEnter = delegate {};
        public CharacterBaseStateSkillLoop.StateUpdate onStateUpdate = delegate {};
        public CharacterBaseStateSkillLoop.StateExit onStateExit = delegate {};

        [HideInInspector]
        public float timer;

        /// <summary>
        /// Adding the same handler twice makes it run twice per event, and nothing here removes
        /// handlers.
        /// </summary>
        public void SetOnStateEnterAction(CharacterBaseStateSkillLoop.StateEnter _action)
        {
            this.onStateEnter += _action;
        }

        public void SetOnStateExitAction(CharacterBaseStateSkillLoop.StateExit _action)
        {
            this.onStateExit += _action;
        }

        public void SetOnStateUpdateAction(CharacterBaseStateSkillLoop.StateUpdate _action)
        {
            this.onStateUpdate += _action;
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            if (this.onStateEnter != null)
            {
                this.onStateEnter.Invoke();
            }

            animator.SetInteger("state", 12);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            if (this.onStateExit != null)
            {
                this.onStateExit.Invoke();
            }
        }

        /// <summary>
        /// Overrides the update overload that also receives the controller playable, so the update
        /// handlers run from that hook once per frame while the state is active.
        /// </summary>
        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            if (this.onStateUpdate != null)
            {
                this.onStateUpdate.Invoke();
            }
        }
    }
}
