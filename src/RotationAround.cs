/*
 * Orbits this object around a point that eases toward a target's position at a fixed height,
 * optionally after a start delay.
 */
using UnityEngine;

namespace Saga
{
    public class RotationAround : MonoBehaviour
    {
        public bool isMove = false;
        public float moveDelay = 0;
        public Transform target;
        public float height = 0;
        /// <summary>
        /// Start sets this to the destination, so the easing begins at the target and not at this
        /// initial value.
        /// </summary>
        private Vector3 position = new Vector3(0.0f, 0.5f, 0.0f);

        public float angle = 0.0f;
        public float radius = 1.0f;
        public float angularVelocity = 480;

        [HideInInspector]
        public Vector3 destination = new Vector3(0,0,0);

        // Use this for initialization
        void Start ()
        {
            SetPosition();
            position = destination;
        }

        void SetPosition()
        {
            if(target == null)
            {
                return;
            }

            destination = target.transform.position;
            destination.y = height;
        }

        void Update ()
        {
            if (!isMove)
            {
                // A zero delay while not moving means stay idle. A positive delay counts down each
                // frame, and motion starts once it drops below zero.
                if (moveDelay == 0)
                {
                    return;
                }
                else
                {
                    moveDelay -= Time.deltaTime;
                    if (moveDelay < 0)
                    {
                        moveDelay = 0;
                        isMove = true;
                    }
                    else
                    {
                        return;
                    }
                }
            }

            SetPosition();
            // Moves a tenth of the remaining distance each frame, so 10 units away becomes 9, and
            // the speed depends on the frame rate.
            position += (destination - position) / 10.0f;
            // The angle is in degrees, so 480 per second is one and a third turns per second at
            // the given radius.
            angle += angularVelocity * Time.deltaTime;
            Vector3 offset = Quaternion.Euler(0, angle, 0) * new Vector3(0.0f, 0.0f, radius);
            transform.localPosition = position + offset;
        }
    }
}
