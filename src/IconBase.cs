/*
 * Turns pointer events on an icon into a click callback or a long-press callback, with the long
 * press measured frame by frame in Update.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
namespace Saga
{
	public class IconBase : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{
		protected bool isPressed = false;
		protected float longPressTimer = 0f;
		protected bool longPressExcuted = false;
		protected bool enableClick = true;

		public UnityAction longPressedAction = null;
		public UnityAction clickAction = null;



		public void OnPointerDown(PointerEventData eventData)
		{
			longPressTimer = 0f;
			longPressExcuted = false;
			ChangePressedState(true);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			// A click fires only when the press is still active, the pointer is not dragging and
			// no long press has fired, so releasing after 0.6 s gives no click. enableClick can
			// also block it.
			if (isPressed && !eventData.dragging && !longPressExcuted)
			{
				if (clickAction != null && enableClick)
				{
					clickAction();
				}
			}
			ChangePressedState(false);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			// Leaving the icon ends the press, so a later release gives no click and the
			// long-press timer stops.
			ChangePressedState(false);
		}


		private void Update()
		{
			if (!isPressed)
			{
				return;
			}

			if (longPressedAction == null)
			{
				return;
			}

			if (longPressExcuted)
			{
				return;
			}

			longPressTimer += Time.deltaTime;

			// The timer adds up frame time, so at 60 fps about 36 frames reach 0.6 s. The long
			// press then fires once per press.
			var LONG_PRESS_TIME = 0.6f;

			if (LONG_PRESS_TIME <= longPressTimer)
			{
				if (longPressedAction != null)
				{
					longPressedAction();
				}
				longPressExcuted = true;
			}
		}

		private void ChangePressedState(bool _isPressed)
		{
			if (_isPressed != isPressed)
			{
				isPressed = _isPressed;
			}
		}
	}
}
