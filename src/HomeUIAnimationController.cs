/*
 * Plays the home screen's entry animation and hands control back when it ends. StartAnimation
 * stores a completion callback and fires the long In trigger once after arriving from the start
 * scene, or FastIn otherwise. It also deactivates the event-system object to block input.
 * OnEndAnimation waits one frame, disables the main Animator, enables the child Animators and runs
 * the callback. Input returns only when SetActiveEventSystem is called.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Saga
{
    public class HomeUIAnimationController : MonoBehaviour
    {
        [SerializeField] private Animator homeUIAnimator;
        [SerializeField] private GameObject eventSystem;
        [SerializeField] private List<Animator> childrenAnimators = new List<Animator>();

        private Action OnEndAction;

        public bool isLongAnimation { get; private set; }

        /// <summary>
        /// Static, so it keeps its value across scene loads. StartAnimation resets it after one
        /// use, so only the next home entry gets the long animation.
        /// </summary>
        public static bool FromStartScene = false;

        public void StartAnimation(Action _onEnd = null)
        {
            OnEndAction = _onEnd;
            if (FromStartScene)
            {
                homeUIAnimator.SetTrigger("In");
                FromStartScene = false;
                isLongAnimation = true;
            }
            else
            {
                homeUIAnimator.SetTrigger("FastIn");
                isLongAnimation = false;
            }
            eventSystem.SetActive(false);
        }

        public void WaitState()
        {
            homeUIAnimator.SetTrigger("Wait");
        }

        public void SetActiveEventSystem()
        {
            eventSystem.SetActive(true);
        }

        public void OnEndAnimation()
        {
            // The one-frame wait comes before the main Animator is disabled. The child Animators
            // are enabled before the stored callback runs.
            StartCoroutine(WaitActionForNextFrame(() =>
            {
                homeUIAnimator.enabled = false;
                for (int i = 0; i < childrenAnimators.Count; i++)
                {
                    childrenAnimators[i].enabled = true;
                }
                if (OnEndAction != null) OnEndAction();
            }));
        }

        private IEnumerator WaitActionForNextFrame(Action _callback)
        {
            yield return null;
            if (_callback != null) _callback();
        }

        public void StartChatLineAnimation()
        {
            if (ChatRoot.Instance.ChatWindow != null)
            {
                ChatRoot.Instance.ChatWindow.SetVisibleWithAnimation(true);
            }
        }
    }
}
