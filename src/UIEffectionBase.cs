/*
 * Base class for animated popups loaded from asset bundles. Create loads and instantiates the
 * prefab under a root and records its path, which OnDestroy unloads. Awake hides the canvases,
 * registers the back key and flags the animator to be disabled in the first LateUpdate. Nothing
 * shows until PlayAnimation waits for the localized images and then re-enables the canvases and
 * the animator. Closing works only after OnEffectionEnd sets isEnableExit. Close then destroys the
 * popup and restores the BGM saved by the first PlayBGM or StopBGM.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Saga {

	public abstract class UIEffectionBase : MonoBehaviour {
		[SerializeField]
		private List<Canvas> canvases = null;
		[SerializeField]
		private List<I18nImage> i18nImages = null;
		[SerializeField]
		private List<AtlasAssetImageLoader> i18nAtlasImages = null;
		[SerializeField]
		private Animator animator = null;
		[SerializeField]
		private bool waitCloseAnimation = false;

		private bool animatorWillStop = false;

		protected bool isEnableExit = false;

		private System.Nullable<SoundPlayer.BGM> beforeBGM = null;

		private string prefabPath = string.Empty;

		protected static void Create<T> (string _prefabPath, Transform _root, System.Action<T> _callback) where T : UIEffectionBase {
			// Does nothing, with no loading indicator and no callback, when the path does not
			// exist.
			if (!ResourceManager.Instance.IsExist (_prefabPath)) {
				return;
			}
			LoadingManager.Instance.ShowLoading (1);
			ResourceManager.Instance.GetAssetBundle (_prefabPath, AssetType.COMMON, false, (_obj) => {
					LoadingManager.Instance.HideLoading ();
					// If the root is gone or the asset is not a GameObject, the callback is never
					// invoked.
					if (_root == null || _obj == null || _obj as GameObject == null) {
						return;
					}

					var component = Instantiate (_obj as GameObject).GetComponent<T> ();
					// The callback runs even when the prefab lacks T, and then receives null.
					if (component != null) {
						component.transform.SetParent (_root, false);
						component.prefabPath = _prefabPath;
					}
					_callback (component);
				});
		}

		protected virtual void Awake () {
			for (int i = 0; i < canvases.Count; i++) {
				canvases[i].enabled = false;
			}
			this.animatorWillStop = true;
			isEnableExit = false;
			SceneManager.Instance.AddBackKeyActionEvent (OnClickClose);
		}

		void LateUpdate () {
			// Disables the animator once, one frame after Awake.
			if (animatorWillStop) {
				if (animator != null) {
					animator.enabled = false;
				}
				this.animatorWillStop = false;
			}
		}

		protected virtual void OnDestroy () {
			ResourceManager.Instance.Unload (prefabPath, false);
		}

		protected void PlayAnimation () {
			StartCoroutine (WaitAndPlayAnimation ());
		}

		private System.Collections.IEnumerator WaitAndPlayAnimation () {
			// The back key stays off until OnEffectionEnd turns it back on.
			SceneManager.Instance.EnableBackKeyEvent (false);
			for (int i = 0; i < this.i18nImages.Count; i++) {
				while (!this.i18nImages[i].isLoaded) {
					yield return null;
				}
			}
			for (int i = 0; i < i18nAtlasImages.Count; i++) {
				while (this.i18nAtlasImages[i] != null) {
					yield return null;
				}
			}
			for (int i = 0; i < canvases.Count; i++) {
				canvases[i].enabled = true;
			}
			animator.enabled = true;
			// Clearing the flag stops a pending LateUpdate from disabling the animator just
			// enabled.
			this.animatorWillStop = false;
		}

		protected void StopAnimation () {
			this.animator.enabled = false;
		}

		#region Sound Methodcall

		public void PlaySE (SoundPlayer.SE _se) {
			SoundPlayer.Instance.PlaySE (_se, this.gameObject);
		}

		public void PlaySEAtPath (string _path) {
			SoundPlayer.Instance.PlaySE (_path, this.gameObject);
		}

		public void PlayBGM (SoundPlayer.BGM _bgm) {
			// Only the first BGM change records the previous track, so Close restores the one that
			// was playing before the popup.
			if (beforeBGM == null) {
				this.beforeBGM = SoundPlayer.Instance.currentBGM;
			}
			SoundPlayer.Instance.SetBGM (_bgm);
		}

		public void StopBGM () {
			if (beforeBGM == null) {
				this.beforeBGM = SoundPlayer.Instance.currentBGM;
			}
			SoundPlayer.Instance.StopBGM ();
		}

		public void PlayCharacterVoice (int _characterId, CharacterConst.VoiceType _voiceType, bool _isMaxEvlolution) {
			SoundPlayer.Instance.PlayCharacterVoice (_characterId, _voiceType, _isMaxEvlolution, null);
		}
		#endregion Sound Methodcall

		public void OnClickClose () {
			if (isEnableExit) {
				// With waitCloseAnimation, only the "PlayCloseAnimation" trigger is set here, and
				// Close is not called.
				if (waitCloseAnimation && animator != null) {
					this.animator.SetTrigger ("PlayCloseAnimation");
				} else {
					SoundPlayer.Instance.PlayButtonOK ();
					this.Close ();
				}
			}
		}

		public void OnEffectionEnd () {
			this.isEnableExit = true;
			SceneManager.Instance.EnableBackKeyEvent (true);
		}

		protected virtual void Close () {
			// Destroy is deferred, so the BGM and back-key cleanup below still runs.
			Destroy (this.gameObject);
			if (beforeBGM != null) {
				SoundPlayer.Instance.SetBGM (beforeBGM.Value);
			}
			SceneManager.Instance.EnableBackKeyEvent (true);
			SceneManager.Instance.RemoveBackKeyActionEvent ();
		}

	}
}
