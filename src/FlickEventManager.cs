using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Saga
{
    [RequireComponent(typeof(EventTrigger))]
    public class FlickEventManager : MonoBehaviour
    {
        public UnityEvent OnFlickLeftAction;    
        public UnityEvent OnFlickRightAction;   
                
        // Position
        private Vector2 downPosition = Vector2.zero;
        private Vector2 upPosition = Vector2.zero;    
                    
        // Flick judge
        private bool isFlickable = false;
        private float touchDownTime = 0.0f;
             
        /// <summary>
        /// Runs when the component is added or reset in the editor; it clears any existing triggers
        /// so the three entries below are never registered twice.
        /// </summary>
        private void Reset()
        {
            EventTrigger eventTrigger = GetComponent<EventTrigger>();
            eventTrigger.triggers.Clear();

            // Can OnPointerDown.
            EventTrigger.Entry downEntry = new EventTrigger.Entry();
            downEntry.eventID = EventTriggerType.PointerDown;
#if UNITY_EDITOR
            UnityEditor.Events.UnityEventTools.AddPersistentListener(downEntry.callback, OnPointerDown);
#else
            downEntry.callback.AddListener(OnPointerDown);
#endif
            eventTrigger.triggers.Add(downEntry);

            // Can OnPointerUp.
            EventTrigger.Entry upEntry = new EventTrigger.Entry();
            upEntry.eventID = EventTriggerType.PointerUp;
#if UNITY_EDITOR
            UnityEditor.Events.UnityEventTools.AddPersistentListener(upEntry.callback, OnPointerUp);
#else
            upEntry.callback.AddListener(OnPointerUp);
#endif
            eventTrigger.triggers.Add(upEntry);

            // Can OnPointerExit.
            EventTrigger.Entry exitEntry = new EventTrigger.Entry();
            exitEntry.eventID = EventTriggerType.PointerExit;
#if UNITY_EDITOR
            UnityEditor.Events.UnityEventTools.AddPersistentListener(exitEntry.callback, OnPointerExit);
#else
            exitEntry.callback.AddListener(OnPointerExit);
#endif
            eventTrigger.triggers.Add(exitEntry);
        }

        // Called when press down.
        public void OnPointerDown(BaseEventData pointer)
        {
            isFlickable = true;
            downPosition = ((PointerEventData)pointer).position;
            touchDownTime = Time.timeSinceLevelLoad;
        }

        // Called when press up.
        public void OnPointerUp(BaseEventData pointer)
        {
            // The flag makes a release count once: whichever of up or exit arrives first checks
            // the flick, and the other is ignored until the next press.
            if(isFlickable)
            {
                isFlickable = false;
                upPosition = ((PointerEventData)pointer).position;
                CheckFlick();                
            }
        }

        // Called when finger move out.
        public void OnPointerExit(BaseEventData pointer)
        {
            // Leaving the element ends the gesture at the exit position, so a swipe that runs off
            // the element can still count as a flick.
            if(isFlickable)
            {
                isFlickable = false;
                upPosition = ((PointerEventData)pointer).position;
                CheckFlick();
            }
        }

        // Flickとして判定するか
        // 0.05秒以上0.4秒以内のタッチで、
        // X軸方向に50ピクセル以上動いていればFlickとする
        private bool CheckFlick()
        {
            float time = Time.timeSinceLevelLoad;
            if ((time - touchDownTime) > 0.4f ||
                (time - touchDownTime) < 0.05f)
            {
                return false;
            }

            Vector2 delta = upPosition - downPosition;
            float x = delta.x;
            
            if (Mathf.Abs(x) < 50f)
            {
                return false;
            }

            // Positive x means the pointer moved right in screen space.
            if (x > 0f)
            {
                OnFlickRightAction.Invoke();
            }
            else
            {
                OnFlickLeftAction.Invoke();
            }
            return true;
        }
    }
}
