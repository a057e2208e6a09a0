/*
 * Runs a story scenario on a single canvas loaded from Resources. Each Start method returns at
 * once while a story is running. Otherwise it instantiates the canvas, sets the fade and
 * map-reload flags and the callback, starts StoryQuestCore with its scenario type, and hides the
 * chat window while remembering whether it was visible. OnEndScenario optionally fades out, calls
 * endCallback, fades back in unless the map is reloading, restores the chat window and destroys
 * the canvas. OnDestroy then clears instance so the next story can start.
 */
using UnityEngine;
using System.Collections;

namespace Saga {
	public class UIStoryQuest : MonoBehaviour {
		const string AdvCanvasPrefab = "UI/StoryQuest/StoryQuestCanvas";
		public static UIStoryQuest instance;

		[SerializeField]
		StoryQuestCore storyQuestCore = null;

		public bool IsFadable;
		public bool IsMapReload;
		bool IsChatWindowVisible = false;
		/// <summary>
		/// Default no-op, so an omitted callback is safe to call at the end.
		/// </summary>
		System.Action endCallback = () => { };

		public static void StartStoryQuest (int scenarioId, System.Action callback, bool mapReload = false) {
			if (instance != null) {
				return;
			}
			Instansiate ();
			instance.IsFadable = true;
			instance.IsMapReload = mapReload;
			instance.endCallback = callback;
			instance.storyQuestCore.StartScenario (StoryQuestCore.SCENARIO_TYPE.StoryQuest, scenarioId);
			instance.SetVisibleChatWindow ();
		}

		public static void StartCharacterGetStory (int scenarioId, System.Action callback = null) {
			if (instance != null) {
				return;
			}
			Instansiate ();
			instance.IsFadable = false;
			instance.IsMapReload = false;
			// A null callback keeps the no-op default.
			if (callback != null) {
				instance.endCallback = callback;
			}
			instance.storyQuestCore.StartScenario (StoryQuestCore.SCENARIO_TYPE.CharacterGet, scenarioId);
			instance.SetVisibleChatWindow ();
		}

		public static void StartTutorialStory (int scenarioId, System.Action callback = null) {
			if (instance != null) {
				return;
			}
			Instansiate ();
			instance.IsFadable = false;
			instance.IsMapReload = false;
			if (callback != null) {
				instance.endCallback = callback;
			}
			instance.storyQuestCore.StartScenario (StoryQuestCore.SCENARIO_TYPE.TutorialStory, scenarioId);
			instance.SetVisibleChatWindow ();
		}

		void SetVisibleChatWindow () {
			// Saves the visibility so _OnEndScenario re-shows the chat window only if it was shown
			// before.
			IsChatWindowVisible = ChatRoot.Instance.ChatWindow.GetVisible ();
			ChatRoot.Instance.ChatWindow.SetVisible (false);
		}

		private static void Instansiate () {
			if (instance != null) {
				return;
			}

			instance = GameObject.Instantiate (Resources.Load<GameObject> (AdvCanvasPrefab)).GetComponent<UIStoryQuest> ();
		}

		void OnDestroy () {
			if (instance == this) {
				instance = null;
			}
		}

		public void OnEndScenario (int scenarioId) {
			StartCoroutine (_OnEndScenario (scenarioId));
		}

		IEnumerator _OnEndScenario (int scenarioId) {
			if (IsFadable) {
				LoadingManager.Instance.FadeOut (0.1f, true);
				while (LoadingManager.Instance.isFadeing) {
					yield return null;
				}
			}

			endCallback ();

			// With a map reload, no fade-in is done here.
			if (IsFadable && !IsMapReload) {
				LoadingManager.Instance.FadeIn (0, false);
			}
			if (IsChatWindowVisible) {
				ChatRoot.Instance.ChatWindow.SetVisible (true);
			}
			Destroy (this.gameObject);
		}

		public static string GetBackgroundImagePath (int backgroundId) {
			// For example, 12 gives "Additional/Images/Backgrounds/bg_12".
			var assetName = "bg_" + backgroundId;
			return "Additional/Images/Backgrounds/" + assetName;
		}

		public static string GetVoiceSoundPath (int voiceId) {
			// For example, 7 gives "Additional/Voices/voice_7".
			var assetName = "voice_" + voiceId;
			return "Additional/Voices/" + assetName;
		}

	}
}
