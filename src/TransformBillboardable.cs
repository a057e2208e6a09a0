/*
 * Turns this object to face a camera, by default Camera.main, every LateUpdate or on demand from
 * the context menu. The camera supplies an up vector and a facing direction, either its own view
 * axis or the line from the camera to this object. The chosen Type keeps one of the object's own
 * axes and rebuilds the others with cross products before setting the rotation. Optionally the
 * object is then placed at an offset from its parent, given along camera-relative axes.
 */
using UnityEngine;

public class TransformBillboardable : MonoBehaviour
{
    private Camera _targetCamera;
    /// <summary>
    /// Falls back to Camera.main whenever the backing field is null, which includes a camera that
    /// Unity has destroyed.
    /// </summary>
    public Camera targetCamera
    {
        get
        {
            if (_targetCamera == null)
            {
                _targetCamera = Camera.main;
            }
            return _targetCamera;
        }
        set
        {
            _targetCamera = value;
        }
    }
    public ForwardTarget targetForward;
    public Type type;
    /// <summary>
    /// By default the direction is negated so the chosen axis points back toward the camera;
    /// reverse keeps the unnegated direction.
    /// </summary>
    public bool reverse;



    public bool cameraOffsetEnable;
    /// <summary>
    /// The x, y and z components move the object along the camera's right, its up and the facing
    /// axis.
    /// </summary>
    public Vector3 cameraOffsetPosition = Vector3.zero;

    void Start()
    {
        if (targetCamera == null)
            targetCamera = Camera.main;
    }

    void LateUpdate()
    {
        Excute();
    }

    #region Ex

    public enum ForwardTarget
    {
        VIEW_Z_AXIS,
        DIRECTION_TO_CAMERA,
    }

    /// <summary>
    /// Unity stores enum fields as integers, so changing these values changes what saved components
    /// select.
    /// </summary>
    public enum Type
    {   /// <summary>
        /// Y축 고정 z축 forward
        /// </summary>
        Y_AXIS_FIXED_Z_AXIS_FORWARD,
        /// <summary>
        /// X축 고정 z축 forward
        /// </summary>
        X_AXIS_FIXED_Z_AXIS_FORWARD,
        /// <summary>
        /// Z축 고정 Y축 forward
        /// </summary>
        Z_AXIS_FIXED_Y_AXIS_FORWARD,
        /// <summary>
        /// x축 고정 Y축 forward
        /// </summary>
        X_AXIS_FIXED_Y_AXIS_FORWARD,
        /// <summary>
        /// Z축 고정 X축 forward
        /// </summary>
        Z_AXIS_FIXED_X_AXIS_FORWARD,
        /// <summary>
        /// Y축 고정 X축 forward
        /// </summary>
        Y_AXIS_FIXED_X_AXIS_FORWARD,
        /// <summary>
        /// Y축 up Z축 forward
        /// </summary>
        Y_AXIS_UP_Z_AXIS_FORWARD = 10,
    }

    #endregion

    [ContextMenu("Excute")]
    public void Excute()
    {
        // Also returns when Camera.main is null, leaving the transform unchanged.
        if (targetCamera == null) return;

        Vector3 up;
        Vector3 forward;

        switch (targetForward)
        {
            case ForwardTarget.VIEW_Z_AXIS:
                up = targetCamera.transform.up;
                forward = targetCamera.transform.forward;
                break;
            case ForwardTarget.DIRECTION_TO_CAMERA:
                up = targetCamera.transform.up;
                forward = Vector3.Normalize(transform.position - targetCamera.transform.position);
                break;
            default:
                return;
        }

        Vector3 right;
        switch (type)
        {
            // Full look-at: the object's +Z takes the facing direction and its up takes the
            // camera's up.
            case Type.Y_AXIS_UP_Z_AXIS_FORWARD:
                up = up;
                forward = reverse ? forward : -forward;
                transform.rotation = Quaternion.LookRotation(forward, up);
                break;

            // Keeps the object's own up and flattens the direction onto the plane perpendicular to
            // it. For example, with up (0,1,0) and direction (0.6,0.8,0), right is (0,0,-1) and
            // forward becomes (1,0,0).
            case Type.Y_AXIS_FIXED_Z_AXIS_FORWARD:
                up = transform.up;
                forward = reverse ? forward : -forward;
                right = Vector3.Normalize(Vector3.Cross(up, forward));
                forward = Vector3.Cross(right, up);
                transform.rotation = Quaternion.LookRotation(forward, up);
                break;
            // Keeps the object's right axis; up is rebuilt from the direction and right, and
            // forward is then squared to both.
            case Type.X_AXIS_FIXED_Z_AXIS_FORWARD:
                right = transform.right;
                forward = reverse ? forward : -forward;
                up = Vector3.Normalize(Vector3.Cross(forward, right));
                forward = Vector3.Cross(right, up);
                transform.rotation = Quaternion.LookRotation(forward, up);
                break;
            // Keeps the object's forward, and the camera direction drives its up axis instead.
            case Type.Z_AXIS_FIXED_Y_AXIS_FORWARD:
                up = reverse ? forward : -forward;
                forward = transform.forward;
                right = Vector3.Normalize(Vector3.Cross(up, forward));
                up = Vector3.Cross(forward, right);
                transform.rotation = Quaternion.LookRotation(forward, up);
                break;
            // Keeps the object's right; the direction becomes up, and forward and up are
            // re-derived to be perpendicular.
            case Type.X_AXIS_FIXED_Y_AXIS_FORWARD:
                right = transform.right;
                up = reverse ? forward : -forward;
                forward = Vector3.Normalize(Vector3.Cross(right, up));
                up = Vector3.Cross(forward, right);
                transform.rotation = Quaternion.LookRotation(forward, up);
                break;
            // Keeps the object's forward; the direction stands in for right, and only up is
            // derived from it.
            case Type.Z_AXIS_FIXED_X_AXIS_FORWARD:
                right = reverse ? forward : -forward;
                forward = transform.forward;
                up = Vector3.Normalize(Vector3.Cross(forward, right));
                transform.rotation = Quaternion.LookRotation(forward, up);
                break;
            // Keeps the object's up; the direction stands in for right, and forward is derived
            // from it.
            case Type.Y_AXIS_FIXED_X_AXIS_FORWARD:
                up = transform.up;
                right = reverse ? forward : -forward;
                forward = Vector3.Normalize(Vector3.Cross(right, up));
                transform.rotation = Quaternion.LookRotation(forward, up);
                break;
            default:
                return;
        }

        #region offset

        // Replaces the position outright each call. The new position is the parent's position, or
        // the world origin with no parent, plus the offset along camera axes.
        if (cameraOffsetEnable)
        {
            Vector3 parentPosition;
            if (transform.parent == null)
            {
                parentPosition = Vector3.zero;
            }
            else
            {
                parentPosition = transform.parent.transform.position;
            }
            Vector3 cameraUp = targetCamera.transform.up;
            // Always uses the camera-to-object line, whatever targetForward is. It is measured
            // from the position set on the previous call.
            Vector3 cameraForawrd = Vector3.Normalize(transform.position - targetCamera.transform.position); ;
            Vector3 cameraRight = Vector3.Normalize(Vector3.Cross(cameraUp, reverse ? cameraForawrd : -cameraForawrd));
            transform.position = (parentPosition + cameraRight * cameraOffsetPosition.x + cameraUp * cameraOffsetPosition.y + (reverse ? cameraForawrd : -cameraForawrd) * cameraOffsetPosition.z);
        }


        #endregion
    }
}
