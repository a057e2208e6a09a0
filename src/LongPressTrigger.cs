/*
 * Fires onLongPress once when the pointer stays down for intervalAction seconds. OnPointerDown
 * sets the deadline, Update checks it every frame, and after firing the state moves to IntervalOut
 * so it does not fire again until the pointer is released and pressed anew. Timing uses
 * Time.realtimeSinceStartup, so Time.timeScale has no effect on it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Saga
{
    public class LongPressTrigger : MonoBehaviour,
        IPointerDownHandler, IPointerUpHandler{

        private enum PressStep {
            None,       // 押されていない
            Press,      // 押し込み中
            IntervalOut, // インターバルをオーバー
        }
        private float nextTime;
        private PressStep pressStep = PressStep.None;

        public UnityEvent onLongPress = new UnityEvent();

        // イベント発生間隔[sec]
        public float intervalAction = 0.2f;

        void Update () {
            if(pressStep == PressStep.Press){
                if(nextTime < Time.realtimeSinceStartup){
                    onLongPress.Invoke();
                    this.pressStep = PressStep.IntervalOut;
                }
            }
        }

        public void OnPointerDown (PointerEventData eventData) {
            pressStep = PressStep.Press;
            this.nextTime = Time.realtimeSinceStartup + this.intervalAction;
        }

        public void OnPointerUp (PointerEventData eventData) {
            pressStep = PressStep.None;
        }
    }
}
