/*
 * Plays the chest's appear, wait and open animation, and forwards its fade start and fade end to
 * the listeners registered on notify.
 */
using System;
using UnityEngine;

namespace Saga
{
	public class TresureChildView : ActorView
	{
		public interface IAnimationListener : NotifyHandler.INotifyListener
		{
			void NotifyFadeStart();

			void NotifyFadeEnd();
		}

		/// <summary>
		/// Full-path hashes, compared against the animator's current state on layer 0.
		/// </summary>
		public static int APPEAR_STATE = Animator.StringToHash("Base Layer.Appear");

		public static int WAIT_STATE = Animator.StringToHash("Base Layer.Wait");

		public static int OPEN_STATE = Animator.StringToHash("Base Layer.Open");

		[HideInInspector]
		public Animator animator;

		private static SendNotify<TresureChildView.IAnimationListener> fadeStartSender;

		private static SendNotify<TresureChildView.IAnimationListener> fadeEndSender;

		private void Awake()
		{
			this.animator = base.GetComponent<Animator>();
			// A random speed from 0.9 to 1.5 keeps several chests from animating in step.
			this.animator.speed = UnityEngine.Random.Range(0.9f, 1.5f);
		}

		public void OnMouseDown()
		{
			// Opening is allowed only from the Wait state, so clicks during Appear or Open are
			// ignored.
			if (this.animator.GetCurrentAnimatorStateInfo(0).fullPathHash == TresureChildView.WAIT_STATE)
			{
				this.animator.SetTrigger("OnOpen");
			}
		}

		public void TouchUp(ref RaycastHit hit)
		{
		}

		public void OnFadeStart()
		{
			base.notify.Notify(delegate(TresureChildView.IAnimationListener _listener)
			{
				_listener.NotifyFadeStart();
			});
		}

		public void OnFadeEnd()
		{
			base.notify.Notify(delegate(TresureChildView.IAnimationListener _listener)
			{
				_listener.NotifyFadeEnd();
			});
		}
	}
}
