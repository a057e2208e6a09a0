/*
 * Sets the camera's orthographic size once, on the first Update, by scaling the base size with the
 * canvas rect's height against the scaler's reference height, then turns itself off. For example,
 * with orthographicSize 5, a rect height of 1920 and a reference height of 1280, the rate is 1.5
 * and the camera size becomes 10 × 1.5 / 2 = 7.5.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class UICameraAdjuster : MonoBehaviour {
        
        public RectTransform       rectTransform;
        public CanvasScaler        canvasScaler;
        
        public Camera       renderCamera;
        public float        orthographicSize = 5.0f;

        private void Update()
        {
            float currentSafeSize  = (orthographicSize * 2.0f);         // 基準とする安全エリア
            float displayResolutionRate = (rectTransform.rect.height / canvasScaler.referenceResolution.y);    // 今の解像度が基準の何％か調べる
            renderCamera.orthographicSize = (currentSafeSize * displayResolutionRate) / 2.0f;
            // Turning the component off stops later Updates; enabling it again works out the size
            // once more.
            enabled = false;
        }
    }
}
