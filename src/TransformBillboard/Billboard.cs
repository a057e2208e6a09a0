using UnityEngine;

namespace TransformBillboard
{
    /// <summary>
    /// Turns its object to face the camera the same way the camera faces the scene. While enabled
    /// it is listed in BillboardUpdater.enabledBillboards, which applies it for each camera shot.
    /// </summary>
    public class Billboard : MonoBehaviour
    {
        // The shot last applied; -1 means none yet.
        int appliedCameraShotID = -1;

        void OnEnable()
        {
            if (!BillboardUpdater.enabledBillboards.Contains(this))
                BillboardUpdater.enabledBillboards.Add(this);
            appliedCameraShotID = -1;
        }

        void OnDisable()
        {
            BillboardUpdater.enabledBillboards.Remove(this);
        }

        /// <summary>
        /// Takes the current shot's rotation; nothing is done again until the camera moves.
        /// </summary>
        public void ApplyTransform(BillboardUpdater _updater)
        {
            if (appliedCameraShotID == BillboardUpdater.currentCameraShotID)
                return;
            appliedCameraShotID = BillboardUpdater.currentCameraShotID;
            transform.rotation = BillboardUpdater.currentCameraShot.rotation;
        }
    }
}
