/*
 * Drives billboards from a camera. On whichever of Update, LateUpdate or OnPreCull is switched on,
 * it refreshes the shared static camera shot when this object's pose has changed. It then passes
 * itself to each Billboard in the static enabled list whose layer the camera renders.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TransformBillboard
{
    public class BillboardUpdater : MonoBehaviour
    {
        public static List<Billboard> enabledBillboards = new List<Billboard>();
        /// <summary>
        /// Counter that hands out shot IDs; currentCameraShotID holds the ID of the shot now
        /// cached.
        /// </summary>
        public static int generateCameraShotID = 0;
        public static int currentCameraShotID = 0;
        public static BillboardCameraShot currentCameraShot = new BillboardCameraShot();

        public bool onUpdate = false;
        public bool onLateUpdate = false;
        public bool onPreCull = true;

        Camera cameraCache = null;

        void Awake()
        {
            cameraCache = GetComponent<Camera>();
            currentCameraShot.Update(cameraCache);
        }

        void Update()
        {
            if (onUpdate) ApplyBillboardTransform();
        }

        void LateUpdate()
        {
            if (onLateUpdate) ApplyBillboardTransform();
        }

        void OnPreCull()
        {
            if (onPreCull) ApplyBillboardTransform();
        }

        /// <summary>
        /// Apply all enabled Billboard properties in scene
        /// </summary>
        public void ApplyBillboardTransform()
        {
            if (currentCameraShot.position != transform.position ||
                currentCameraShot.rotation != transform.rotation)
            {
                // The pre-increment gives each pose change a new ID starting at 1, so it never
                // matches the initial 0.
                currentCameraShotID = ++generateCameraShotID;
                currentCameraShot.Update(cameraCache);
            }

            var billboards = enabledBillboards;

            for (int i = 0; i < billboards.Count; i++)
            {
                var Billboard = billboards[i];

                // Tests the billboard's layer bit against the camera's mask. For example, layer 8
                // gives 1 << 8 = 256, and the billboard is skipped when that bit is clear.
                if ((cameraCache.cullingMask & (1 << Billboard.gameObject.layer)) == 0)
                    continue;
                Billboard.ApplyTransform(this);
            }
        }
    }
}
