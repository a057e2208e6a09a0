/*
 * Shows a character's name, detail text, voice-actor name, star rating and formation-type icon.
 * SetData is the single entry point and fills every part, though the icon arrives later once its
 * spritesheet has loaded.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class SelectTicketCharacterSummaryView : MonoBehaviour
	{
		private const int MAX_STAR = 5;

		[SerializeField]
		private Image formationIcon;
		[SerializeField]
		private Text nameText;
		[SerializeField]
		private Text cvText;
		[SerializeField]
		private Text detailText;

		[SerializeField]
		private Image[] starsImagesOn = new Image[MAX_STAR];
		[SerializeField]
		private Image[] starsImagesOff = new Image[MAX_STAR];

		/// <summary>
		/// Turns on one filled image per star and empty images for the rest, across MAX_STAR slots.
		/// For example, star 3 shows on, on, on, off, off, and any star of 5 or more shows all five
		/// filled.
		/// </summary>
		private void SetStars(Character _character)
		{
			for (int i = 0; i < MAX_STAR; i++)
			{
				if (i < _character.star)
				{
					starsImagesOn[i].gameObject.SetActive(true);
					starsImagesOff[i].gameObject.SetActive(false);
				}
				else
				{
					starsImagesOn[i].gameObject.SetActive(false);
					starsImagesOff[i].gameObject.SetActive(true);
				}
			}
		}

		public void SetData(Character character)
		{
			SetFormationIcon(character);
			nameText.text = character.characterName;
			detailText.text = character.characterDetail;

			cvText.text = character.characterVoiceActorName;
			SetStars(character);
		}

		/// <summary>
		/// The sprite and the white colour are applied only inside the bundle callback. Until then
		/// the icon keeps whatever it showed before.
		/// </summary>
		private void SetFormationIcon(Character _character)
		{
			string targetFile = Character.GetTypePath(_character);
			Singleton<ResourceManager>.Instance.GetAssetBundle(
					targetFile, AssetType.SPRITESHEET, false, (_ab) => {
						formationIcon.sprite = Singleton<ResourceManager>.Instance.FetchCharacterType((int)_character.type);
						formationIcon.color = Color.white;
					}
				);
		}
	}
}
