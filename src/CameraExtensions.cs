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

		/// <summary>
		/// Sets a perspective projection whose near clip plane spans left..right and bottom..top,
		/// so the view can be shifted off its centre.
		/// </summary>
		public static void Frustum(this Camera _camera, float _left, float _right, float _bottom, float _top, float _near, float _far)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = 2.0f * _near / (_right - _left);
			m.m02 = (_right + _left) / (_right - _left);
			m.m11 = 2.0f * _near / (_top - _bottom);
			m.m12 = (_top + _bottom) / (_top - _bottom);
			m.m22 = -(_far + _near) / (_far - _near);
			m.m23 = -(2.0f * _far * _near) / (_far - _near);
			m.m32 = -1.0f;
			_camera.projectionMatrix = m;
		}
	}
}
