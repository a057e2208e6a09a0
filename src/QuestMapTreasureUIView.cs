/*
 * Drives a quest-map treasure marker: ToOpend swaps two state objects and records the opened flag,
 * which OnButton checks before running the callback stored by SetCallBack, so a callback must be
 * set before an unopened marker is clicked.
 */
namespace Saga
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;

    public class QuestMapTreasureUIView : MonoBehaviour {
        [SerializeField] private GameObject[] stateObjects = null;

        [SerializeField]
        private Button button = null;

        [SerializeField]
        public Animation EffectAnimation = null;

        bool opend = false;

        UnityAction callback = null;

        void Awake()
        {
            button.onClick.AddListener(() => OnButton());
        }

        /// <summary>
        /// Index 0 shows the closed look and index 1 the opened look, so the array needs at least
        /// two entries.
        /// </summary>
        public void ToOpend( bool _flag ) {
            stateObjects[0].SetActive( !_flag );
            stateObjects[1].SetActive( _flag );
            opend = _flag;
        }

        public void SetCallBack( UnityAction _callback )
        {
            callback = _callback;
        }

        /// <summary>
        /// Rewinds and samples the clip so its first frame is applied, then leaves it playing only
        /// when _state is true.
        /// </summary>
        public void SetTresureBoxEffect( bool _state ) {
            if( EffectAnimation != null ) {
                var state = EffectAnimation[EffectAnimation.clip.name];
                state.time = 0.0f;
                EffectAnimation.enabled = true;
                state.enabled = true;
                EffectAnimation.Sample();
                state.enabled = _state;
                EffectAnimation.enabled = _state;
            }
        }

        private void OnButton()
        {
            if(!opend)
            {
                callback();
            }
        }
    }
}
