/*
 * Runs the home menu's open/close toggle, its beginner guidance highlights and its scene
 * navigation buttons. OnEnable sets the Animator's shown or hidden state and turns off any
 * assigned highlight images. OnLevelWasLoaded shows or hides the home button and menu base based
 * on the current scene. SetMenuEffect, given a mission count, starts or ends the guidance
 * highlight based on an EncryptedPlayerPrefs key. ToggleAnimation flips the Animator's isVisible
 * bool and, while guidance is active, moves the highlight between the menu and mission buttons.
 * Each Press method loads a scene through SceneManager, and all but PressToItemList play the OK
 * sound first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Saga {
	public class HomeMainMenu : MonoBehaviour {

		[SerializeField]
		private Button ToHomeButton;

		[SerializeField]
		private GameObject MenuBase;

		[SerializeField]
		private NotifyIconMainMenu NotifyMainMenu;

		[SerializeField]
		private bool openedAtStart;

		[SerializeField]
		private SceneManager.SceneId sceneId;

		[SerializeField]
		private Image menuButtonEffect;

		[SerializeField]
		private Image missionButtonEffect;

		[SerializeField]
		private Image menuButtonRotationEffect;

		[SerializeField]
		private Image missionButtonRotationEffect;

		private bool isBeginnerGuidanceActive;

		public Animator toggleAnim;

		private void OnEnable() {
			// In the HOME scene the menu opens regardless of the serialized flag, and the flag
			// stays true for later enables.
			if (sceneId == SceneManager.SceneId.HOME) {
				openedAtStart = true;
			}
			// The state trigger and isVisible are set together, so the bool that ToggleAnimation
			// and SetMenuEffect read matches the state shown.
			if (openedAtStart) {
				toggleAnim.SetTrigger ("ShowStateTrigger");
				toggleAnim.SetBool ("isVisible", true);
			} else {
				toggleAnim.SetTrigger ("HideStateTrigger");
				toggleAnim.SetBool ("isVisible", false);
			}

			// Each highlight image is optional and null ones are skipped. Turning them off here
			// lets SetMenuEffect find menuButtonEffect disabled and start the guidance again.
			if (menuButtonEffect != null) {
				menuButtonEffect.enabled = false;
			}
			if (missionButtonEffect != null) {
				missionButtonEffect.enabled = false;
			}
			if(menuButtonRotationEffect != null) {
				menuButtonRotationEffect.enabled = false;
			}
			if(missionButtonRotationEffect != null) {
				missionButtonRotationEffect.enabled = false;
			}
		}

		private void OnLevelWasLoaded(int level) {
			// Visibility follows SceneManager's current scene rather than the level index Unity
			// passes in.
			if (SceneManager.Instance.CurrentScene == SceneManager.SceneId.HOME) {
				ToHomeButton.gameObject.SetActive (false);
				MenuBase.SetActive (false);
			} else {
				ToHomeButton.gameObject.SetActive (true);
				MenuBase.SetActive (true);
			}
		}

		public void SetMenuEffect(int _missionCount) {
			// Guidance runs only while all four images are assigned and the
			// beginner_guidance_to_achieve key exists. A count of zero or less ends it by deleting
			// the key and hiding every image. A positive count starts it only if the menu
			// highlight is off, so repeated calls do not restart it. Example: count 3 with
			// isVisible false lights the menu button pair, and count 0 clears everything.
			if(menuButtonEffect == null || missionButtonEffect == null || menuButtonRotationEffect == null || missionButtonRotationEffect == null || !EncryptedPlayerPrefs.HasKey("beginner_guidance_to_achieve")) {
				return;
			}

			bool hasRewardForOptionButton = _missionCount > 0;
			if(!hasRewardForOptionButton) {
				EncryptedPlayerPrefs.DeleteKey("beginner_guidance_to_achieve");
				isBeginnerGuidanceActive = false;
				menuButtonEffect.enabled = false;
				missionButtonEffect.enabled = false;
				menuButtonRotationEffect.enabled = false;
				missionButtonRotationEffect.enabled = false;
				return;
			}

			if(!menuButtonEffect.enabled) {
				isBeginnerGuidanceActive = true;
				AnimatorStateInfo _info = toggleAnim.GetCurrentAnimatorStateInfo(0);
				// The current isVisible bool picks which button pair gets highlighted.
				bool isVisible = toggleAnim.GetBool("isVisible");
				SwitchGuidanceEffect(isVisible);
			}

		}

		/// <summary>
		/// Switchs the guidance effect.
		/// </summary>
		/// <param name="_isVisible">->トグル展開後のアニメーション中にエフェクトが表示されないように直前の値を受け取る.</param>
		private void SwitchGuidanceEffect(bool _isVisible) { 
			// Exactly one pair is lit: with the menu open (true) the mission button effects show,
			// and with it closed the menu button effects show.
			menuButtonEffect.enabled = !_isVisible;
			menuButtonRotationEffect.enabled = !_isVisible;
			missionButtonEffect.enabled = _isVisible;
			missionButtonRotationEffect.enabled = _isVisible;
		}

		public void ToggleAnimation() {
			// Presses are ignored while layer 0 is in ShowAnim or HideAnim, so a transition is not
			// interrupted and isVisible stays in step with the shown state.
			AnimatorStateInfo _info = toggleAnim.GetCurrentAnimatorStateInfo(0);
			if(_info.IsName("ShowAnim") || _info.IsName("HideAnim")) {
				return;
            } 

            // The new visibility is the inverse of the stored bool. Writing it back after the
            // trigger means the next press and SetMenuEffect read the updated value.
            bool _isVisible = !toggleAnim.GetBool("isVisible");
			if(_isVisible) {
				toggleAnim.SetTrigger ("ShowTrigger");
			} else {
				toggleAnim.SetTrigger ("HideTrigger");
			}
            toggleAnim.SetBool ("isVisible", _isVisible);
            // The highlight moves only while guidance is active: to the mission button when the
            // menu opens, and back to the menu button when it closes.
            if (isBeginnerGuidanceActive)
            {
                SwitchGuidanceEffect(_isVisible);
            }

            SoundPlayer.Instance.PlayButtonOK ();
		}

		public void PressToCharacterList() {
			SoundPlayer.Instance.PlayButtonOK ();
			SceneManager.Instance.LoadScene( SceneManager.SceneId.CHARACTER_LIST );
		}

		public void PressToItemList() {
			// This plays no sound. When LoadScene returns false, a message box names the INVENTORY
			// scene as not implemented.
			if(!SceneManager.Instance.LoadScene( SceneManager.SceneId.INVENTORY ))
			{
				MessageBox.Show(SceneManager.SceneId.INVENTORY.ToString() + " is not implemented.");
			}
		}

		public void PressToBlacksmith() {
			SoundPlayer.Instance.PlayButtonOK ();
			SceneManager.Instance.LoadScene( SceneManager.SceneId.BLACKSMITH );
		}

		public void PressToSummon() {
			SoundPlayer.Instance.PlayButtonOK ();
			SceneManager.Instance.LoadScene( SceneManager.SceneId.GACHA );
		}

		public void PressToShop() {
			SoundPlayer.Instance.PlayButtonOK ();
			SceneManager.Instance.LoadScene( SceneManager.SceneId.SHOP );
		}

		public void PressToFriend() {
			SoundPlayer.Instance.PlayButtonOK ();
			SceneManager.Instance.LoadScene( SceneManager.SceneId.FRIEND_LIST );
		}

		public void PressToMission()
		{
			SoundPlayer.Instance.PlayButtonOK ();
			SceneManager.Instance.LoadScene(SceneManager.SceneId.ACHIEVEMENT);
		}

		public void PressToOption()
		{
			SoundPlayer.Instance.PlayButtonOK ();
			SceneManager.Instance.LoadScene(SceneManager.SceneId.OPTION);
		}

		public void PressToHome()
		{
			SoundPlayer.Instance.PlayButtonOK ();
			SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
		}
	}
}
