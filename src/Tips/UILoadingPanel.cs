using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Saga.Tips
{
	/// <summary>
	/// One page of reading material on the loading screen. It stays transparent until its content
	/// is ready, then fades in and calls the fade callback.
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public abstract class UILoadingPanel : MonoBehaviour
	{
		private const float FADE_TIME = 0.3f;

		private UnityAction fadeCallback;
		private bool isFadeFinished;

		public abstract void InitializeWithId(int _id);

		/// <summary>
		/// The action runs when the panel has faded in; at once if it already has.
		/// </summary>
		public void SetFadeCallback(UnityAction _action)
		{
			if (isFadeFinished)
			{
				if (_action != null)
				{
					_action();
				}
				return;
			}
			fadeCallback = _action;
		}

		protected void Hide()
		{
			isFadeFinished = false;
			GetComponent<CanvasGroup>().alpha = 0f;
		}

		/// <summary>
		/// Called by the panel once its content is in place.
		/// </summary>
		protected void StartFade()
		{
			if (this == null)
			{
				return;
			}
			StartCoroutine(FadeCoroutine());
		}

		private IEnumerator FadeCoroutine()
		{
			CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
			float time = 0f;
			while (time < FADE_TIME)
			{
				time += Time.deltaTime;
				canvasGroup.alpha = Mathf.Clamp01(time / FADE_TIME);
				yield return null;
			}
			canvasGroup.alpha = 1f;

			isFadeFinished = true;
			if (fadeCallback != null)
			{
				UnityAction action = fadeCallback;
				fadeCallback = null;
				action();
			}
		}
	}
}
