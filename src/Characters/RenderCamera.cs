/*
 * Turns a camera around a target character horizontally while the player drags. Awake saves the
 * starting pose, and Init points the camera at a target and resets its pose. OnCustomInitDrag,
 * OnDrag and OnEndDrag share prevPosition to turn cursor movement into a rotation.
 */
using UnityEngine;

namespace Saga.Characters
{
	public class RenderCamera : MonoBehaviour
	{
		public GameObject lookTarget;

		Vector3 defaultPosition;

		Quaternion defaultRotation;

		public bool isDrag = false;

		Vector2 dragDelta;

		Vector2 prevPosition;

		float backDistance = 0;

		void Awake() {
			defaultPosition = this.transform.position;
			defaultRotation = this.transform.rotation;
		}

		public void Init(GameObject _lookTarget) {

			// Comparing this with null is Unity's check for a destroyed component.
			if(this == null || _lookTarget == null) {
				return;
			}

			lookTarget = _lookTarget;

			// 同じ初期値にする
			this.transform.position = defaultPosition = new Vector3(0, 0.8f, -6f);
			this.transform.rotation = defaultRotation;
		}

		/// <summary>
		/// カスタムドラッグの初期化
		/// </summary>
		public void OnCustomInitDrag() {
			prevPosition = Input.mousePosition;
			backDistance = 0;
		}

		/// <summary>
		/// Raises the drag event.
		/// </summary>
		public void OnDrag ()
		{
			if(lookTarget == null) {
				return;
			}

			if(backDistance != 0) {
				return;
			}

			// A zero prevPosition, set by OnEndDrag, makes the first frame of a new drag use a
			// zero delta, so the camera does not jump.
			if(prevPosition == default(Vector2)) {
				dragDelta = prevPosition;
			} else {
				dragDelta = new Vector2(Input.mousePosition.x - prevPosition.x, Input.mousePosition.y - prevPosition.y);	
			}

			prevPosition = Input.mousePosition;

			isDrag = true;

			// Turns by |dx|/3 degrees around the vertical axis, with the axis sign giving the
			// direction; dx = -30 turns 10 degrees around -Y.
			int sign = (dragDelta.x < 0f)? -1 : 1;
			gameObject.transform.RotateAround(
						lookTarget.transform.position,
						new Vector3(0,sign,0),
						Mathf.Abs(dragDelta.x) / 3);
		}

		/// <summary>
		/// Raises the end drag event.
		/// </summary>
		public void OnEndDrag ()
		{
			isDrag = false;
			prevPosition = default(Vector2);
		}

		public void Drag(){
		}
	}
}
