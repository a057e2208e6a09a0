/*
 * Passes an animation-end event on to the callback given to Initialize, and does nothing if none
 * was set.
 */
using UnityEngine;

namespace Saga
{
	public class CharacterImageUIView : MonoBehaviour
	{
		private System.Action eventCallback;

		public void Initialize(System.Action _eventCallback)
		{
			eventCallback = _eventCallback;
		}

		// キャラクタのアニメーション終了時のイベント
		public void ScaledownAnimationEndEvent()
		{
			if (eventCallback != null) { eventCallback(); }
		}
	}
}
