/*
 * Animates an Image's fillAmount toward a target. SetScale sets the target and an optional delay,
 * and Update eases the fill a third of a unit per second toward it. SetFillAmount jumps the fill
 * but leaves toScale alone, so Update then eases it back toward the old target unless SetScale is
 * called as well.
 */
using UnityEngine;

namespace Saga {	
	public class LifeGuageEffect : MonoBehaviour {
		private UnityEngine.UI.Image life;
		private float toScale = 1.0f;
		private float delay = 0.0f;

		void Awake() {
			life = GetComponent<UnityEngine.UI.Image>();
			life.fillAmount = 1.0f;
        }

		private void Update()
		{
			if (delay > 0) {
				delay = Mathf.Max (delay - Time.smoothDeltaTime, 0);
				return;
			}
			// Example: from full to 0.25 takes 0.75 × 3 = 2.25 seconds after the delay.
			if (life.fillAmount > toScale) {
				life.fillAmount = Mathf.Max(life.fillAmount - Time.smoothDeltaTime/3.0f, toScale);
			} else if (life.fillAmount < toScale) {
				life.fillAmount = Mathf.Min(life.fillAmount + Time.smoothDeltaTime/3.0f, toScale);
			}
		}
		public void SetScale(float _scale, float _delay = 0) {
			toScale = _scale;
			delay = _delay;
		}

        public void SetFillAmount(float _scale) {
            life.fillAmount = _scale;
        }
    }
}
