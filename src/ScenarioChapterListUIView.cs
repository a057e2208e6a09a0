using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// The chapters of a scenario difficulty as a list of buttons; chapters past the last one
	/// reached are shown but cannot be chosen.
	/// </summary>
	public class ScenarioChapterListUIView : MonoBehaviour
	{
		[SerializeField]
		private Transform content;

		/// <summary>
		/// One row: a button with a "Text" child for the chapter name and a "Complete" child
		/// image for a completed chapter.
		/// </summary>
		[SerializeField]
		private Button elementTemplate;

		public void Initialize(int _moduleId, int _difficulty, int _lastChapterId, ScenarioQuestChapters _chapters, Dictionary<string, Sprite> _scenarioAtlas, UnityAction<int, ScenarioQuestChapters.Chapter> _onClickElement)
		{
			elementTemplate.gameObject.SetActive(false);

			// The completed mark uses the difficulty's clear sprite, as the quest detail does.
			Sprite completeSprite = null;
			if (_scenarioAtlas != null)
			{
				_scenarioAtlas.TryGetValue(string.Format("img_sq_result_s_{0:D2}", _difficulty), out completeSprite);
			}

			foreach (ScenarioQuestChapters.Chapter chapter in _chapters.chapters)
			{
				Button element = Instantiate(elementTemplate);
				element.transform.SetParent(content, false);
				element.gameObject.SetActive(true);

				Text text = element.transform.FindChild("Text").GetComponent<Text>();
				text.text = I18n.Instance.t("chapter_" + _moduleId + "_" + _difficulty + "_" + chapter.chapterId, "scenario_quest_data");

				Transform complete = element.transform.FindChild("Complete");
				if (complete != null)
				{
					complete.gameObject.SetActive(chapter.isComplete);
					Image image = complete.GetComponent<Image>();
					if (image != null && completeSprite != null)
					{
						image.sprite = completeSprite;
					}
				}

				element.interactable = chapter.chapterId <= _lastChapterId;
				// The chapter is copied so each listener keeps its own.
				ScenarioQuestChapters.Chapter selected = chapter;
				element.onClick.AddListener(() => {
					SoundPlayer.Instance.PlayButtonOK();
					_onClickElement(_difficulty, selected);
				});
			}
		}
	}
}
