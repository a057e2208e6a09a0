using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Saga.Tutorials
{
	/// <summary>
	/// The pointer input module used while a tutorial runs. It can block all input, or let only
	/// gestures that start on one target object through and report to the tutorial when the
	/// target has been used as the step asks.
	/// </summary>
	public class TutorialInputModule : PointerInputModule
	{
		public enum RestrictType
		{
			/// <summary>No restriction: every gesture goes through.</summary>
			None,
			/// <summary>Only the target can be tapped; the callback runs when it is clicked.</summary>
			Click,
			/// <summary>Only the target can be touched; the callback runs when it is pressed.</summary>
			Press,
			/// <summary>Only the target can be dragged; the callback runs when the drag ends.</summary>
			Drag,
		}

		[SerializeField]
		private bool m_ForceModuleActive;

		public bool forceModuleActive
		{
			get { return m_ForceModuleActive; }
			set { m_ForceModuleActive = value; }
		}

		private bool isBlocked = false;
		private GameObject restrictTarget = null;
		private RestrictType restrictType = RestrictType.None;
		private Action restrictCallback = null;

		/// <summary>Pointers whose current gesture was let through.</summary>
		private HashSet<int> allowedPointers = new HashSet<int>();

		/// <summary>
		/// Restricts input to the target (null or None lifts the restriction). The callback runs
		/// once, when the target is used as the type says.
		/// </summary>
		public void SetRestrictTarget(GameObject _restricted, RestrictType _restrictType, Action _callback = null)
		{
			restrictTarget = _restricted;
			restrictType = (_restricted == null) ? RestrictType.None : _restrictType;
			restrictCallback = _callback;
		}

		/// <summary>
		/// While blocked, no input reaches the scene at all.
		/// </summary>
		public void BlockInput(bool _forceBlock)
		{
			isBlocked = _forceBlock;
		}

		public override bool ShouldActivateModule()
		{
			return forceModuleActive || base.ShouldActivateModule();
		}

		public override void DeactivateModule()
		{
			base.DeactivateModule();
			allowedPointers.Clear();
			ClearSelection();
		}

		public override void Process()
		{
			if (Input.touchCount > 0)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					Touch touch = Input.GetTouch(i);
					bool ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
					ProcessRestricted(touch.fingerId, touch.position, Vector2.zero,
						touch.phase == TouchPhase.Began, ended, !ended);
					if (ended)
					{
						// A finished touch leaves what it was over and is forgotten.
						PointerEventData data;
						GetPointerData(touch.fingerId, out data, false);
						if (data != null)
						{
							HandlePointerExitAndEnter(data, null);
							RemovePointerData(data);
						}
					}
				}
			}
			else
			{
				ProcessRestricted(kMouseLeftId, Input.mousePosition, Input.mouseScrollDelta,
					Input.GetMouseButtonDown(0), Input.GetMouseButtonUp(0), Input.GetMouseButton(0) || Input.GetMouseButtonDown(0));
			}
		}

		/// <summary>
		/// A gesture is let through or swallowed as a whole, from its press to its release, so
		/// the scene never sees half of one.
		/// </summary>
		private void ProcessRestricted(int _id, Vector2 _position, Vector2 _scroll, bool _pressed, bool _released, bool _held)
		{
			if (isBlocked)
			{
				allowedPointers.Remove(_id);
				return;
			}

			if (restrictType == RestrictType.None)
			{
				ProcessPointer(_id, _position, _scroll, _pressed, _released, _held);
				return;
			}

			bool onTarget = IsOnTarget(_position);
			if (_pressed)
			{
				if (!onTarget)
				{
					return;
				}
				allowedPointers.Add(_id);
			}
			else if (!allowedPointers.Contains(_id))
			{
				// Hovering and scrolling only reach the target.
				if (!_released && onTarget)
				{
					ProcessPointer(_id, _position, _scroll, false, false, false);
				}
				return;
			}

			ProcessPointer(_id, _position, _scroll, _pressed, _released, _held);

			RestrictType type = restrictType;
			if (_pressed && type == RestrictType.Press)
			{
				NotifyRestrictTarget();
			}
			if (_released)
			{
				allowedPointers.Remove(_id);
				if (type == RestrictType.Drag || (type == RestrictType.Click && onTarget))
				{
					NotifyRestrictTarget();
				}
			}
		}

		private bool IsOnTarget(Vector2 _position)
		{
			if (restrictTarget == null || eventSystem == null)
			{
				return false;
			}

			PointerEventData data = new PointerEventData(eventSystem);
			data.position = _position;
			eventSystem.RaycastAll(data, m_RaycastResultCache);
			RaycastResult raycast = FindFirstRaycast(m_RaycastResultCache);
			m_RaycastResultCache.Clear();

			GameObject hit = raycast.gameObject;
			return hit != null && (hit == restrictTarget || hit.transform.IsChildOf(restrictTarget.transform));
		}

		private void NotifyRestrictTarget()
		{
			// The callback is taken first, so it may set the next restriction itself.
			Action callback = restrictCallback;
			restrictCallback = null;
			if (callback != null)
			{
				callback();
			}
		}
	}
}
