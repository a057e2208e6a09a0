using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Plays a story scenario on the story canvas. The scenario is a JSON list of steps read from
	/// the locale's Story folder (as the battle stories are), each step naming its "command" and
	/// parameters; the view draws them. When the last step is done, or the player skips, the
	/// canvas is told that the scenario has ended.
	/// </summary>
	public class StoryQuestCore : MonoBehaviour
	{
		public enum SCENARIO_TYPE
		{
			StoryQuest,
			CharacterGet,
			TutorialStory,
		}

		[SerializeField]
		private UIStoryQuestViewControl view;

		private int scenarioId;
		private bool isSkipped;

		public void StartScenario(SCENARIO_TYPE _type, int _scenarioId)
		{
			scenarioId = _scenarioId;
			StartCoroutine(PlayScenario(_type));
		}

		/// <summary>
		/// For example, story quest 12 reads "Localized/&lt;locale&gt;/Story/story_12", a
		/// character's story "characterStory_12" and a tutorial "tutorialStory_12".
		/// </summary>
		private static string GetScenarioPath(SCENARIO_TYPE _type, int _scenarioId)
		{
			string name = "story_";
			switch (_type)
			{
			case SCENARIO_TYPE.CharacterGet:
				name = "characterStory_";
				break;
			case SCENARIO_TYPE.TutorialStory:
				name = "tutorialStory_";
				break;
			}
			return "Localized/" + I18n.Instance.localeCode + "/Story/" + name + _scenarioId;
		}

		private IEnumerator PlayScenario(SCENARIO_TYPE _type)
		{
			isSkipped = false;

			// A scenario that is missing or unreadable ends at once.
			SimpleJSON.JSONArray steps = null;
			string path = GetScenarioPath(_type, scenarioId);
			if (Singleton<ResourceManager>.Instance.IsExist(path))
			{
				bool isLoad = false;
				Singleton<ResourceManager>.Instance.GetAssetBundle(path, AssetType.COMMON, false, (Object _res) => {
					isLoad = true;
				});
				while (!isLoad)
				{
					yield return null;
				}
				TextAsset textAsset = Singleton<ResourceManager>.Instance.Fetch<TextAsset>(path);
				if (textAsset != null)
				{
					SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(textAsset.text);
					steps = (node != null) ? node.AsArray : null;
				}
			}

			if (steps != null)
			{
				yield return StartCoroutine(LoadBackgrounds(steps));

				// The tutorial story must be seen through.
				view.SetSkipButton(_type != SCENARIO_TYPE.TutorialStory);
				view.SetReady();

				for (int i = 0; i < steps.Count && !isSkipped; i++)
				{
					yield return StartCoroutine(PlayStep(steps[i]));
				}
			}

			// The canvas that started the scenario is the one running.
			UIStoryQuest.instance.OnEndScenario(scenarioId);
		}

		/// <summary>
		/// The view fetches backgrounds without loading them, so every background of the scenario
		/// is loaded first.
		/// </summary>
		private IEnumerator LoadBackgrounds(SimpleJSON.JSONArray _steps)
		{
			Dictionary<string, AssetType> assets = new Dictionary<string, AssetType>();
			for (int i = 0; i < _steps.Count; i++)
			{
				if (_steps[i]["command"].Value != "background")
				{
					continue;
				}
				string backgroundPath = UIStoryQuest.GetBackgroundImagePath(_steps[i]["id"].AsInt);
				if (!assets.ContainsKey(backgroundPath))
				{
					assets.Add(backgroundPath, AssetType.SPRITE);
				}
			}
			if (assets.Count == 0)
			{
				yield break;
			}

			bool isLoad = false;
			Singleton<ResourceManager>.Instance.GetAssetBundle(assets, false, (string[] _paths) => {
				isLoad = true;
			});
			while (!isLoad)
			{
				yield return null;
			}
		}

		private IEnumerator PlayStep(SimpleJSON.JSONNode _step)
		{
			switch (_step["command"].Value)
			{
			case "background":
				view.SetBackGround(_step["id"].AsInt);
				break;

			case "clear_background":
				view.ClearBackGround();
				break;

			case "character":
				{
					bool isSet = false;
					view.SetCharacter(_step["index"].AsInt, _step["character_id"].AsInt, _step["pattern"].AsInt, _step["x"].AsFloat, _step["y"].AsFloat, _step["switch"].AsInt, _step["gray"].AsInt, () => {
						isSet = true;
					});
					while (!isSet)
					{
						yield return null;
					}
				}
				break;

			case "clear_character":
				// Index 0 clears every character.
				if (_step["index"].AsInt <= 0)
				{
					view.ClearCharacterAll();
				}
				else
				{
					view.ClearCharacter(_step["index"].AsInt);
				}
				break;

			case "gray":
				view.GrayscaleOtherCharacters(_step["index"].AsInt);
				break;

			case "slide_in":
				yield return view.SlideInCharacter(_step["index"].AsInt, _step["x"].AsFloat, _step["y"].AsFloat, _step["from_left"].AsBool);
				break;

			case "slide_out":
				yield return view.SlideOutCharacter(_step["index"].AsInt, _step["to_left"].AsBool);
				break;

			case "fade_in_character":
				yield return view.FadeInCharacter(_step["index"].AsInt);
				break;

			case "fade_out_character":
				yield return view.FadeOutCharacter(_step["index"].AsInt);
				break;

			case "vibrate":
				view.VibrateCharacter(_step["index"].AsInt);
				break;

			case "jump":
				view.JumpCharacter(_step["index"].AsInt);
				break;

			case "fade_in":
				yield return view.FadeIn(_step["duration"].AsFloat, _step["color"].AsInt);
				break;

			case "fade_out":
				yield return view.FadeOut(_step["duration"].AsFloat, _step["color"].AsInt);
				break;

			case "wait":
				yield return new WaitForSeconds(_step["seconds"].AsFloat);
				break;

			case "message":
				view.SetMessage(_step["name"].Value, _step["text"].Value);
				view.SetTapToNext(true);
				while (!view.NextButtonClicked)
				{
					if (CheckSkip())
					{
						yield break;
					}
					yield return null;
				}
				view.SetTapToNext(false);
				break;

			case "choice":
				{
					List<string> choices = new List<string>();
					SimpleJSON.JSONArray list = _step["choices"].AsArray;
					for (int i = 0; list != null && i < list.Count; i++)
					{
						choices.Add(list[i].Value);
					}
					view.SetChoices(choices);
					while (view.SelectedChoice == 0)
					{
						if (CheckSkip())
						{
							yield break;
						}
						yield return null;
					}
				}
				break;

			case "decide_name":
				view.ShowDecideName();
				while (!view.DecidedName)
				{
					yield return null;
				}
				break;
			}
		}

		/// <summary>
		/// The skip flag lasts one frame, so it is remembered here for the rest of the scenario.
		/// </summary>
		private bool CheckSkip()
		{
			if (view.SkipButtonClicked)
			{
				isSkipped = true;
			}
			return isSkipped;
		}
	}
}
