using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Base of the battle cameras: drives the main camera's CameraView, which orbits a look
	/// target. centerPosition is where the camera rests between camera events.
	/// </summary>
	public class CameraController
	{
		public CameraView view { get; protected set; }
		protected BattleConst.CameraType prevCameraType;
		protected bool isDrag;
		protected Vector3 centerPosition;

		public virtual void Init()
		{
			view = Camera.main.GetComponent<CameraView>();
			view.Init();
			isDrag = false;
		}

		public virtual void Dispose()
		{
			if (view != null) {
				view.Dispose();
			}
		}

		public virtual void CreateCameraTarget(Transform _parent, Vector3 _position)
		{
			view.CreateCameraTarget(_parent, _position);
			centerPosition = _position;
		}

		public virtual void Run()
		{
			view.MainCameraUpdate();
		}

		/// <summary>
		/// A drag on the screen; the camera stops its automatic moves from then on.
		/// </summary>
		public virtual void NotifyTouchStartEvent(Vector2 _dragDelta)
		{
			isDrag = true;
		}

		/// <summary>
		/// A tap on the screen; the cameras that play an opening skip it on a tap.
		/// </summary>
		public virtual void TouchPointerDown()
		{
		}

		/// <summary>
		/// Moves the look target to _position.
		/// </summary>
		protected virtual void CameraMoveEvent(Vector3 _position)
		{
			view.CameraMove(_position, 0.5f, "easeOutSine");
		}

		[GlobalNotification]
		public void GlobalNotifyCameraShake()
		{
			view.CameraShake(0.2f, 0.2f, 0.3f);
		}
	}
}
