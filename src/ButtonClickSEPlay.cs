/*
 * Plays the configured sound effect whenever the Button on the same object is clicked, tied to
 * target when one is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	class ButtonClickSEPlay : MonoBehaviour
	{

		[SerializeField]
		public SoundPlayer.SE SEId;
		[SerializeField]
		public GameObject target;

		private Button button;

		void Awake()
		{
			button = GetComponent<Button>();
			AddSoundListener();
		}

		/// <summary>
		/// Each call adds another listener, so calling it after Awake makes a click play the sound
		/// once per call.
		/// </summary>
		public void AddSoundListener()
		{
			if ( button == null ) {
				return;
			}
			button.onClick.AddListener(
				() => {
					if ( target != null ) {
						SoundPlayer.Instance.PlaySE( SEId, target );
					}
					else {
						SoundPlayer.Instance.PlaySE( SEId );
					}
					return;
				}
			);
		}

	}
}
