using UnityEngine;

namespace TransformBillboard
{
    /// <summary>
    /// Where a camera stood for one shot: the billboards face along its rotation.
    /// </summary>
    public class BillboardCameraShot
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        /// <summary>
        /// Takes the camera's current position and rotation; a missing camera leaves the shot
        /// as it was.
        /// </summary>
        public void Update(Camera _camera)
        {
            if (_camera == null)
                return;
            position = _camera.transform.position;
            rotation = _camera.transform.rotation;
        }
    }
}
