using UnityEngine;

namespace Saga
{
	/// <summary>
	/// The height of a perspective camera's view at its near clip plane, and the field of view
	/// that gives a wanted height there; screens scale this height to fit their layout.
	/// </summary>
	public static class CameraExtensions
	{
		public static float GetNearClipPlaneHeight(this Camera _camera)
		{
			return 2.0f * _camera.nearClipPlane * Mathf.Tan(_camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public static void SetFieldOfViewWithNearClipPlaneHeight(this Camera _camera, float _height)
		{
			_camera.fieldOfView = 2.0f * Mathf.Atan(_height * 0.5f / _camera.nearClipPlane) * Mathf.Rad2Deg;
		}
	}
}
