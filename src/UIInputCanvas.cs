/*
 * Initialize creates, once, a persistent overlay canvas that carries this component. Each frame,
 * Update looks for a new first touch or, when there are no touches, a left mouse press. On either,
 * it spawns the tapEffect prefab at that screen position and calls the single registered tap
 * action.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class UIInputCanvas : MonoBehaviour {
				#region field
		static UIInputCanvas.TapAction tapAction = null;
		public delegate void TapAction ();
				#endregion field

				#region static method

		public static void Initialize (GameObject _sceneMain) {
			if (instance == null) {
				instance = CreateTapCanvas ();
				DontDestroyOnLoad (instance);
			}
		}
		private static GameObject CreateTapCanvas () {
			var canvasObj = new GameObject ();
			canvasObj.name = "UIInputCanvas";
			canvasObj.AddComponent<UIInputCanvas> ();
			canvasObj.AddComponent<Canvas> ();
			canvasObj.AddComponent<CanvasScaler> ();

			tapCanvas = canvasObj.GetComponent<Canvas> ();
			if (tapCanvas != null) {
				tapCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
				// A sorting order of 1000 draws tap effects above canvases with a lower order.
				tapCanvas.sortingOrder = 1000;
			}
			CanvasScaler scaler = canvasObj.GetComponent<CanvasScaler> ();
			if (scaler != null) {
				scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
				// UI scales relative to a 1280×720 reference resolution.
				scaler.referenceResolution = new Vector2 (1280, 720);
			}
			tapEffectPrefab = Resources.Load ("UI/tapEffect") as GameObject;
			return canvasObj;
		}
		#endregion static method

		static GameObject instance;
		static GameObject tapEffectPrefab;
		static Canvas tapCanvas;

		void Update () {
			// Touches take priority, and the mouse is checked only when the screen is not being
			// touched.
			if (0 < Input.touchCount) {
				Touch t = Input.GetTouch (0);
				if (t.phase == TouchPhase.Began) {
					ShowTapEffect (t.position);
					if (tapAction != null) {
						tapAction ();
					}
				}
			} else {
				if (Input.GetMouseButtonDown (0)) {
					ShowTapEffect (Input.mousePosition);
					if (tapAction != null) {
						tapAction ();
					}
				}
			}
		}

		void ShowTapEffect (Vector2 _position) {
			if (tapCanvas != null) {
				// Instantiate throws if "UI/tapEffect" failed to load and tapEffectPrefab is null.
				GameObject tapEffect = Instantiate (tapEffectPrefab);
				tapEffect.transform.SetParent (tapCanvas.transform, false);
				tapEffect.transform.position = new Vector3 (_position.x, _position.y, 0);
				// Each effect is destroyed after 1 second.
				Destroy (tapEffect, 1);
			}
		}

		public static void SetTapAction (UIInputCanvas.TapAction _action) {
			// Replaces any previous action, so only one tap action is active at a time.
			tapAction = new TapAction (_action);
		}

		public static void RemoveTapAction () {
			tapAction = null;
		}
	}
}// namespace Saga
