/*
 * Makes this camera mirror the object named MainCamera, copying its position, rotation and field
 * of view when enabled, in FixedUpdate and again in LateUpdate, so the copy matches after the main
 * camera moves each frame.
 */
using UnityEngine;

namespace Saga
{
	public class CharaCamera : MonoBehaviour {

		private Camera mainCamera;

		private Camera charaCamera;

		private void Awake()
		{
			mainCamera = GameObject.Find("MainCamera").GetComponent<Camera>();
			charaCamera = GetComponent<Camera>();
		}

		public void OnEnable()
		{
			transform.position = mainCamera.transform.position;
			transform.rotation = mainCamera.transform.rotation;
			charaCamera.fieldOfView = mainCamera.fieldOfView;
		}

		public void FixedUpdate()
		{
			transform.position = mainCamera.transform.position;
			transform.rotation = mainCamera.transform.rotation;
			charaCamera.fieldOfView = mainCamera.fieldOfView;
		}

		private void LateUpdate()
		{
			FixedUpdate();
		}
	}
}
