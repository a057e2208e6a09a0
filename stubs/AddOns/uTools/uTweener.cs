// Stand-in for the uTools add-on's uTweener (add-on not on this machine).
using UnityEngine;
using UnityEngine.Events;

namespace uTools
{
	/// <summary>
	/// Runs from the start value (factor 0) to the end value (factor 1) over duration seconds of
	/// frame time while enabled. Playing in reverse runs from 1 back to 0. A Once tween turns
	/// itself off at its end and then invokes onFinished.
	/// </summary>
	public abstract class uTweener : MonoBehaviour
	{
		public enum Style
		{
			Once,
			Loop,
			PingPong,
		}

		public Style style = Style.Once;
		public float duration = 1f;
		public float delay = 0f;
		public UnityEvent onFinished = new UnityEvent();

		float factor = 0f;
		float direction = 1f;
		float delayLeft = -1f;

		/// <summary>
		/// Moves to the start of the current direction: factor 0 forward, 1 in reverse.
		/// </summary>
		public void ResetToBeginning()
		{
			factor = direction < 0f ? 1f : 0f;
			delayLeft = -1f;
			Sample(factor);
		}

		public void PlayForward()
		{
			Play(true);
		}

		public void PlayReverse()
		{
			Play(false);
		}

		/// <summary>
		/// Turns the direction around and plays on from the current factor.
		/// </summary>
		public void Toggle()
		{
			Play(direction < 0f);
		}

		void Play(bool _forward)
		{
			direction = _forward ? 1f : -1f;
			enabled = true;
		}

		void Update()
		{
			if (delayLeft < 0f)
			{
				delayLeft = delay;
			}
			if (delayLeft > 0f)
			{
				delayLeft -= Time.deltaTime;
				if (delayLeft > 0f)
				{
					return;
				}
				delayLeft = 0f;
			}

			float step = duration > 0f ? Time.deltaTime / duration : 1f;
			factor += step * direction;

			bool finished = false;
			if (style == Style.Loop)
			{
				if (factor > 1f)
				{
					factor -= Mathf.Floor(factor);
				}
				else if (factor < 0f)
				{
					factor += Mathf.Ceil(-factor);
				}
			}
			else if (style == Style.PingPong)
			{
				if (factor > 1f)
				{
					factor = 2f - factor;
					direction = -direction;
				}
				else if (factor < 0f)
				{
					factor = -factor;
					direction = -direction;
				}
			}
			else if (factor >= 1f || factor <= 0f)
			{
				factor = Mathf.Clamp01(factor);
				finished = true;
			}

			Sample(factor);

			if (finished)
			{
				enabled = false;
				delayLeft = -1f;
				if (onFinished != null)
				{
					onFinished.Invoke();
				}
			}
		}

		void Sample(float _factor)
		{
			OnUpdate(Mathf.Clamp01(_factor));
		}

		protected abstract void OnUpdate(float _factor);
	}
}
