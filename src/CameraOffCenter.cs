/*
 * Each LateUpdate, also in edit mode, shifts the camera's near-plane rectangle by a pixel offset
 * measured against a reference resolution and passes the shifted bounds to Frustum, moving the
 * image off center while keeping its size. Awake caches the Camera that RequireComponent
 * guarantees, and UpdateProjectionMatrix reads it every frame, so Awake must run first.
 */
using UnityEngine;

namespace Saga
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class CameraOffCenter : MonoBehaviour
    {
        /// <summary>
        /// Offsets in pixels of the reference resolution; a positive value moves the bounds toward
        /// negative.
        /// </summary>
        public float screenOffsetX;
        public float screenOffsetY;

        private Camera targetCamera;

        public float screenWidth = 1280f;
        public float screenHeight = 720f;

        void Awake()
        {
            if (targetCamera == null)
            {
                targetCamera = gameObject.GetComponent<Camera>();
            }
        }

        // 毎フレーム呼び出し
        void UpdateProjectionMatrix()
        {
            // 基準となるスクリーン解像度
            float orgScreenWidth = screenWidth;
            float orgScreenHeight = screenHeight;

            // クリッピングプレーン矩形サイズ算出
            float height = targetCamera.GetNearClipPlaneHeight();
            float width = height * targetCamera.aspect;

            // 各位置
            float left = -(width * 0.5f);
            float right = width * 0.5f;
            float bottom = -(height * 0.5f);
            float top = height * 0.5f;

            // スクリーンオフセット量（位置をずらす）
            float offsetX = (width * -screenOffsetX / orgScreenWidth);
            float offsetY = (height * -screenOffsetY / orgScreenHeight);
            // 上下左右に適用
            left += offsetX;
            right += offsetX;
            bottom += offsetY;
            top += offsetY;

            // あとはほとんどデフォルトと同じ
            float near = targetCamera.nearClipPlane;
            float far = targetCamera.farClipPlane;
            targetCamera.Frustum(left, right, bottom, top, near, far);
        }

        void LateUpdate()
        {
            UpdateProjectionMatrix();
        }
    }
}
