/*
 * Jumps a box-opening result effect to its final state: it stops the animator, hides the box and
 * flash objects, and shows the item at full scale and opacity.
 */
namespace Saga
{
    using UnityEngine;

    public class ResultHolyBoxUIView : MonoBehaviour
    {
        // Inspetor
        [SerializeField]
        private GameObject goBox;
        [SerializeField]
        private GameObject goFlash;
        [SerializeField]
        private GameObject goFlash00;

        [SerializeField]
        private Animator animator;
        [SerializeField]
        private Transform trnItem;
        [SerializeField]
        private CanvasGroup cgItem;
        
        public void FinishAnimation()
        {
            // The animator is disabled first so it can't overwrite the visibility, scale and alpha
            // set below on later frames.
            animator.enabled = false;

            goBox.SetActive(false);
            goFlash.SetActive(false);
            goFlash00.SetActive(false);

            // 表示
            trnItem.gameObject.SetActive( true );
            trnItem.localScale = new Vector2( 1f, 1f );
            cgItem.alpha = 1.0f;
        }
    }
}
