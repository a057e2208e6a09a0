using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// A quest's icon on the map: its symbol, cleared stars, the arrow over the current quest, the
	/// new mark and the balloon naming what the quest gives.
	/// </summary>
	public class QuestMapIconUIView : MonoBehaviour
	{
		[SerializeField]
		private Image imageSymbol;

		[SerializeField]
		private Image[] imageStars;

		[SerializeField]
		private Image imageArrow;

		/// <summary>
		/// Shown on an open quest that is not cleared yet.
		/// </summary>
		public Image imageNew;

		/// <summary>
		/// Balloons over the icon, for a quest that gives an item or a character (the balloon
		/// content type).
		/// </summary>
		[SerializeField]
		private I18nImage balloonItem;

		[SerializeField]
		private I18nImage balloonCharacter;

		private Dictionary<string, Sprite> scenarioQuestSprites;
		private int scenarioQuestDifficulty;

		/// <summary>
		/// Scenario maps draw the stars with their difficulty's sprite; call before Initialize.
		/// </summary>
		public void SetScenarioQuestParam(QuestMap.QuestInformation _info, Dictionary<string, Sprite> _sprites, int _difficulty)
		{
			scenarioQuestSprites = _sprites;
			scenarioQuestDifficulty = _difficulty;
		}

		/// <summary>
		/// _arrowSprites holds one arrow per quest type (battle, story, boss).
		/// </summary>
		public void Initialize(QuestMap.QuestInformation _info, Sprite[] _arrowSprites)
		{
			Sprite starSprite = null;
			if (scenarioQuestSprites != null)
			{
				scenarioQuestSprites.TryGetValue(string.Format("img_sq_result_s_{0:D2}", scenarioQuestDifficulty), out starSprite);
			}
			if (imageStars != null)
			{
				for (int i = 0; i < imageStars.Length; i++)
				{
					// Only large quests have stars to earn.
					imageStars[i].gameObject.SetActive(_info.large && i < _info.star);
					if (starSprite != null)
					{
						imageStars[i].sprite = starSprite;
					}
				}
			}

			if (imageArrow != null)
			{
				imageArrow.gameObject.SetActive(_info.current);
				if (_info.current && _arrowSprites != null && _arrowSprites.Length > 0)
				{
					Sprite arrow = _arrowSprites[Mathf.Clamp(_info.type, 0, _arrowSprites.Length - 1)];
					if (arrow != null)
					{
						imageArrow.sprite = arrow;
					}
				}
			}

			if (imageNew != null)
			{
				imageNew.gameObject.SetActive(_info.open && !_info.isClear);
			}

			SetBalloon(balloonItem, _info, CommonConst.CONTENT_TYPE_ITEM);
			SetBalloon(balloonCharacter, _info, CommonConst.CONTENT_TYPE_CHARACTER);
		}

		private void SetBalloon(I18nImage _balloon, QuestMap.QuestInformation _info, int _contentType)
		{
			if (_balloon == null)
			{
				return;
			}
			// A cleared quest no longer offers its reward.
			bool active = _info.balloonContentType == _contentType && !_info.isClear;
			_balloon.gameObject.SetActive(active);
			if (active)
			{
				_balloon.SetSprite("get_" + _info.balloonContentId);
			}
		}

		public void SetSymbol(Sprite _sprite)
		{
			imageSymbol.sprite = _sprite;
		}

		/// <summary>
		/// The item balloon when shown, else null.
		/// </summary>
		public GameObject GetDropItemGameObject()
		{
			return (balloonItem != null && balloonItem.gameObject.activeSelf) ? balloonItem.gameObject : null;
		}

		/// <summary>
		/// The character balloon when shown, else null.
		/// </summary>
		public GameObject GetDropCharacterGameObject()
		{
			return (balloonCharacter != null && balloonCharacter.gameObject.activeSelf) ? balloonCharacter.gameObject : null;
		}
	}
}
