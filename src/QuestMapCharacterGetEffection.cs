using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// Shows a character that joined from the quest map, with the items that came with it. A tap
	/// after effectionTime hides it; callers wait until it is inactive.
	/// </summary>
	public class QuestMapCharacterGetEffection : MonoBehaviour
	{
		[SerializeField]
		private Image imageCharacter;

		[SerializeField]
		private Text textName;

		/// <summary>
		/// Parent of the received item icons.
		/// </summary>
		[SerializeField]
		private Transform items;

		[SerializeField]
		private float effectionTime = 2f;

		private float startedTime;

		/// <summary>
		/// _items are contents in the server's shape ("content_type", "content_id",
		/// "content_amount"); null when only the character came.
		/// </summary>
		public void StartCharacterGetEffection(int _characterId, List<Dictionary<string, object>> _items)
		{
			gameObject.SetActive(true);
			startedTime = Time.timeSinceLevelLoad;

			Character character = GameManager.Instance.charactersHolder.Get(_characterId);
			if (textName != null)
			{
				textName.text = character.characterName;
			}

			if (imageCharacter != null)
			{
				// The portrait is shown once its standing material has loaded.
				imageCharacter.gameObject.SetActive(false);
				imageCharacter.material = Character.CreateStandingMaterial(_characterId, 2, () =>
				{
					if (imageCharacter == null)
					{
						return;
					}
					imageCharacter.gameObject.SetActive(true);
				});
			}

			if (items != null)
			{
				foreach (Transform t in items)
				{
					Destroy(t.gameObject);
				}
				if (_items != null)
				{
					foreach (Dictionary<string, object> item in _items)
					{
						ItemIcon icon = ItemHelper.CreateIcon(item["content_type"].ToInt(), item.GetKeyValue<int>("content_id", 0), item.GetKeyValue<int>("content_amount", 0), ItemIcon.DefineParts.AMOUNT_FRAME);
						if (icon != null)
						{
							icon.transform.SetParent(items, false);
						}
					}
				}
			}

			SoundPlayer.Instance.PlaySE(SoundPlayer.SE.ITEM_GET_JINGLE01, null);
		}

		public void OnClick()
		{
			if (Time.timeSinceLevelLoad - startedTime < effectionTime)
			{
				return;
			}

			SoundPlayer.Instance.PlayButtonOK();
			gameObject.SetActive(false);
			// The back key was turned off for the effects; it is back once this one is dismissed.
			SceneManager.Instance.EnableBackKeyEvent(true);
		}
	}
}
