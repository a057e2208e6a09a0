/*
 * Rescales the camera's field of view and orthographic size whenever the screen's height-to-width
 * ratio changes, in proportion to that ratio over the reference ratio.
 */
using UnityEngine;

namespace Saga
{
    [RequireComponent(typeof(Camera))]
    [ExecuteInEditMode]
    public class CameraRectAdjuster : MonoBehaviour
    {
        #region SerializeField

        [SerializeField]
        private Camera camera;

        [SerializeField]
        private float defaultFov = 45.0f;

        [SerializeField]
        private float defaultSize = 5.0f;

        [SerializeField]
        private float defaultScreenX = 16.0f;

        [SerializeField]
        private float defaultScreenY = 9.0f;

        #endregion

        #region PrivateField

        private float defaultRaito = 1.0f;
        private float currentRaito = 1.0f;

        #endregion

        // Use this for initialization
        void Awake()
        {
            if (camera == null)
            {
                camera = transform.GetComponent<Camera>();
            }

            // Height over width: 9 / 16 = 0.5625 with the defaults.
            defaultRaito = defaultScreenY / defaultScreenX;
        }

        // Update is called once per frame
        void Update()
        {
            var convR = (float)Screen.height / (float)Screen.width;

            if (currentRaito != convR)
            {
                // A 4:3 screen gives convR 0.75, so the FOV becomes 45 × 0.75 / 0.5625 = 60; at
                // 16:9 it stays 45.
                camera.fieldOfView = defaultFov * (convR / defaultRaito);
                camera.orthographicSize = defaultSize * (convR / defaultRaito);
            }

            // Stored so the camera is rewritten only on a change; the initial 1.0 makes the first
            // Update write on any non-square screen.
            currentRaito = convR;
        }
    }
}
