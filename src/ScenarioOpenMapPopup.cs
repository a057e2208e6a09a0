using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// Tells, after a scenario map is cleared, which difficulty it opened. Closing it runs the
	/// given action.
	/// </summary>
	public class ScenarioOpenMapPopup : Popup
	{
		private const string PREFAB_PATH = "Additional/ScenarioQuest/ScenarioOpenMapPopup";

		public static ScenarioOpenMapPopup Show(float _width = 500f, float _height = 450f)
		{
			ScenarioOpenMapPopup _popup = Popup.Create(_width, _height, (GameObject _gameObject) =>
			{
				return _gameObject.AddComponent<ScenarioOpenMapPopup>();
			}) as ScenarioOpenMapPopup;

			// Show does not fill the popup, so the caller must follow it with SetContents.
			return _popup;
		}

		/// <summary>
		/// _mapclearState picks the message ("scenario_mapclear_&lt;state&gt;", with the difficulty's
		/// name in it), _nextDifficulty the opened difficulty, whose image comes from the scenario
		/// atlas. The prefab has a "Text" and an "Image" child.
		/// </summary>
		public void SetContents(int _mapclearState, int _nextDifficulty, Dictionary<string, Sprite> _scenarioAtlas, Action _onClose)
		{
			SetOnCloseClick(_onClose);

			// Without the prefab the popup stays open but empty.
			if (!ResourceManager.Instance.IsExist(PREFAB_PATH))
			{
				return;
			}

			ResourceManager.Instance.GetAssetBundle(PREFAB_PATH, AssetType.COMMON, false, (_ab) =>
			{
				// The popup may have been closed while the bundle loaded.
				if (this == null || contents == null)
				{
					return;
				}

				GameObject _go = Instantiate(_ab) as GameObject;
				if (_go == null)
				{
					return;
				}
				_go.transform.SetParent(contents.transform, false);

				string difficultyNum = string.Format("{0:D2}", _nextDifficulty);
				string difficultyName = I18n.Instance.t("scenario_difficulty_" + difficultyNum, string.Empty);
				Text text = _go.transform.Find("Text").GetComponent<Text>();
				text.text = string.Format(I18n.Instance.t("scenario_mapclear_" + _mapclearState, string.Empty), difficultyName);

				Sprite sprite;
				Image image = _go.transform.Find("Image").GetComponent<Image>();
				if (_scenarioAtlas != null && _scenarioAtlas.TryGetValue("img_sq_result_" + difficultyNum, out sprite))
				{
					image.sprite = sprite;
				}
			});
		}
	}
}
