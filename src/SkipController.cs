/*
 * Shows a skip button and runs the SkipEffect callback when it is pressed. SkipEnable resets
 * isSkipped, clears SkipEffect and reveals the child button only after loading finishes; during a
 * tutorial it stops after the reset. OnSkip acts only if a callback was assigned after SkipEnable,
 * and it then hides the controller.
 */
using System.Collections;
using UnityEngine;

namespace Saga
{
    public class SkipController : MonoBehaviour
    {
        public System.Action SkipEffect;

        [SerializeField]
        GameObject childButton;

        public bool isSkipped { get; private set; }

        public void SkipEnable()
        {
            isSkipped = false;
            if (Saga.Tutorials.Tutorial.isAvailable) return;
            gameObject.SetActive(true);
            childButton.SetActive(false);
            SkipEffect = null;

            StartCoroutine(SkipEnableLoadWait());
        }

        IEnumerator SkipEnableLoadWait()
        {
            while (LoadingManager.Instance.IsShowLoading)
            {
                yield return null;
            }

            childButton.SetActive(true);
            yield break;
        }

        public void OnSkip()
        {
            if (SkipEffect != null)
            {
                SkipEffect();
                isSkipped = true;
                gameObject.SetActive(false);
            }
        }
    }
}
