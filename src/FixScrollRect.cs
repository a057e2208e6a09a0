/*
 * Forwards drag and scroll events received by this object to a serialized parent ScrollRect, so a
 * nested element that catches these events still lets the outer scroll view move.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Saga {
    public class FixScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler {
        /// <summary>
        /// Must be assigned in the inspector.
        /// </summary>
        [SerializeField]
        private ScrollRect parentScroll;

        public void OnBeginDrag(PointerEventData eventData) {
            parentScroll.OnBeginDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData) {
            parentScroll.OnDrag(eventData);
        }

        public void OnEndDrag(PointerEventData eventData) {
            parentScroll.OnEndDrag(eventData);
        }

        public void OnScroll(PointerEventData data) {
            parentScroll.OnScroll(data);
        }

    }
}
