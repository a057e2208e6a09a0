/*
 * Animates a UI Slider toward a target fraction. SetScale sets the target and an optional delay.
 * Update waits the delay out, then moves the value a third of a unit per second until it meets the
 * target. SetValue jumps straight there with no delay.
 */
using UnityEngine;

namespace Saga {	
	public class BossLifeGuageEffect : MonoBehaviour {
		private UnityEngine.UI.Slider life;
		private float toScale = 1.0f;
		private float delay = 0.0f;

		public BossLifeGuageEffect() {
        }

		void Awake() {
			life = GetComponent<UnityEngine.UI.Slider>();
			life.value = 1.0f;
        }

		private void Update()
		{
			if (delay > 0) {
				delay = Mathf.Max (delay - Time.smoothDeltaTime, 0);
				return;
			}
            if (life.value > toScale) {
                // The step is smoothDeltaTime/3, so falling from 1.0 to 0.4 takes about 0.6 × 3 =
                // 1.8 seconds; Max and Min stop it exactly on the target.
                life.value = Mathf.Max(life.value - Time.smoothDeltaTime/3.0f, toScale);
            } else if (life.value < toScale) {
                life.value = Mathf.Min(life.value + Time.smoothDeltaTime/3.0f, toScale);
			}
		}
		public void SetScale(float _scale, float _delay = 0) {
            // Any positive target below 0.01 is raised to 0.01; zero and negative values pass
            // through unchanged.
            if ( _scale > 0.0f && _scale < 0.01f ) {
                _scale = 0.01f;
            }
            toScale = _scale;
			delay = _delay;
		}
        public void SetValue(float _scale)
        {
            if (_scale > 0.0f && _scale < 0.01f) {   // 0より大きく0.01未満なら0.01に切り上げる
                _scale = 0.01f;
            }
            life.value = _scale;
            toScale = _scale;
            delay = 0;
        }
    }
}
