/*
 * ScrollRect that snaps to evenly spaced pages. While dragging and during inertia, Update tracks
 * the nearest page index. Once the velocity falls below a threshold, it eases the normalized
 * position toward that page, and it can also jump to the index fields on request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Saga
{
    /// <summary>
    /// スクロールのスナップ機能
    /// </summary>
    public class ScrollRectSnap : ScrollRect
    {
        /// <summary>
        /// Current page per axis; set them and raise forcePositionUpdate to move to a page.
        /// </summary>
        public int hIndex = 0;
        public int vIndex = 0;

        private Vector2 targetPosition;

        private int _horizontalPages = 3;
        private int _verticalPages = 3;

        /// <summary>
        /// Fraction of the remaining distance covered per second; at 5 and 60 fps each frame closes
        /// about 8%.
        /// </summary>
        public float smooth = 5.0f;
        /// <summary>
        /// Inertia ends and snapping begins once the ScrollRect velocity drops below this.
        /// </summary>
        public float snapStartVelocitySize = 200f;

        float hPerPage;
        float vPerPage;

        private bool _dragging;
        private bool _inerting;

        /// <summary>
        /// One-shot request: the next Update retargets to hIndex and vIndex and then clears it.
        /// </summary>
        public bool forcePositionUpdate = false;

        public bool enableDrag = true;

        public int horizontalPages
        {
            get
            {
                return _horizontalPages;
            }
            set
            {
                _horizontalPages = value;
                // Awake reruns so the per-page step follows the new count.
                Awake();
            }
        }

        public int verticalPages
        {
            get
            {
                return _verticalPages;
            }
            set
            {
                _verticalPages = value;
                Awake();
            }
        }

        public bool dragging
        {
            get
            {
                return _dragging;
            }
            protected set
            {
                _dragging = value;
            }
        }

        public bool inerting
        {
            get
            {
                return _inerting;
            }
            protected set
            {
                _inerting = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // With 3 pages the step is 0.5, giving snap points 0, 0.5 and 1.
            hPerPage = 1.0f / (_horizontalPages - 1);
            vPerPage = 1.0f / (_verticalPages - 1);
        }

        protected override void Start()
        {
            base.Start();
            // The first target comes from the index fields, so the view eases to that page after
            // start.
            targetPosition = GetSnapPosition();
        }

        void Update()
        {
            if (dragging || inerting)
            {
                UpdateIndex();
            }

            if (inerting)
            {
                // Velocity magnitude is compared, so both axes must slow down before snapping.
                if (velocity.magnitude < snapStartVelocitySize)
                {
                    targetPosition = GetSnapPosition();
                    inerting = false;
                }
            }

            if (!dragging && !inerting && normalizedPosition != targetPosition)
            {
                normalizedPosition = Vector2.Lerp(normalizedPosition, targetPosition, smooth * Time.deltaTime);
                // Within 0.009 the position is set exactly, so the easing doesn't creep forever.
                if (Vector2.Distance(normalizedPosition, targetPosition) < 0.009f) 
                {
                    normalizedPosition = targetPosition;
                }
            }

            if (forcePositionUpdate)
            {
                forcePositionUpdate = false;
                targetPosition = GetSnapPosition();
            }
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // When disabled, the base handler isn't called, so drags neither move the content nor
            // change the flags.
            if (!enableDrag)
            {
                return;
            }

            base.OnBeginDrag(eventData);
            dragging = true;
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (!enableDrag)
            {
                return;
            }

            base.OnDrag(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if (!enableDrag)
            {
                return;
            }

            base.OnEndDrag(eventData);
            dragging = false;
            // Release hands over to inertia tracking until the velocity check starts the snap.
            inerting = true;
        }

        void UpdateIndex()
        {
            var h = -1;
            var v = -1;

            if (horizontal && _horizontalPages > 0)
            {
                // Nearest page: x 0.7 with step 0.5 gives 1.4, which rounds to 1 and is clamped
                // into 0..pages-1.
                h = Mathf.RoundToInt(normalizedPosition.x / hPerPage);
                h = Mathf.Clamp(h, 0, _horizontalPages - 1);
                hIndex = h;
            }

            if (vertical && _verticalPages > 0)
            {
                v = Mathf.RoundToInt(normalizedPosition.y / vPerPage);
                v = Mathf.Clamp(v, 0, _verticalPages - 1);
                vIndex = v;
            }
        }

        Vector2 GetSnapPosition()
        {
            // Axes that are disabled or have no pages keep their current normalized value.
            return new Vector2 (
                horizontal && _horizontalPages > 0 ? (hIndex * hPerPage) : normalizedPosition.x,
                vertical && _verticalPages > 0 ? (vIndex * vPerPage) : normalizedPosition.y
            );
        }
    }
}
