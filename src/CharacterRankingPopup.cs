using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// Lists one character ranking: place, icon and name of each character, with a mark on the
	/// recommended places.
	/// </summary>
	public class CharacterRankingPopup : Popup
	{
		private const string PREFAB_PATH = "UI/Popup/CharacterRanking";

		/// <summary>
		/// Shows the ranking of _difficulty, or the first ranking when none is of that difficulty.
		/// </summary>
		public static CharacterRankingPopup Show(Transform _parent, List<CharacterRankingData> _rankings, int _difficulty, float _width = 800f, float _height = 600f)
		{
			CharacterRankingPopup popup = Popup.Create(_width, _height, (GameObject _gameObject) => _gameObject.AddComponent<CharacterRankingPopup>()) as CharacterRankingPopup;
			popup.transform.SetParent(_parent, false);
			popup.SetContents(_rankings, _difficulty);
			return popup;
		}

		private void SetContents(List<CharacterRankingData> _rankings, int _difficulty)
		{
			GameObject go = Instantiate(Resources.Load<GameObject>(PREFAB_PATH));
			go.transform.SetParent(contents.transform, false);

			Transform content = go.transform.Find("ScrollView/Viewport/Content");
			GameObject rowBase = content.Find("Row").gameObject;

			CharacterRankingData ranking = _rankings.Find((CharacterRankingData x) => x.targetData.difficulty == _difficulty);
			if (ranking == null && _rankings.Count > 0)
			{
				ranking = _rankings[0];
			}

			if (ranking != null)
			{
				foreach (CharacterRankingData.RankData rank in ranking.rankDatas)
				{
					GameObject row = Instantiate(rowBase);
					row.transform.SetParent(content, false);
					row.transform.Find("Rank").GetComponent<Text>().text = rank.rank.ToString();
					row.transform.Find("RecommendMark").gameObject.SetActive(rank.rank <= ranking.recommendRank);

					Character character = GameManager.Instance.charactersHolder.Get(rank.characterId, false);
					if (character == null)
					{
						continue;
					}
					row.transform.Find("Name").GetComponent<Text>().text = character.characterName;
					CharacterRawIcon icon = CharacterHelper.CreateIcon(character, CharacterRawIcon.DefineParts.SIMPLE_ICON);
					if (icon != null)
					{
						icon.transform.SetParent(row.transform.Find("IconEmitter"), false);
					}
				}
			}
			// The template stays hidden; only its copies show.
			rowBase.SetActive(false);
		}
	}
}
