/*
 * Shows one character entry: it looks the character up by id, adds a simple icon under iconRoot
 * and writes the character's name into description.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Saga
{
	public class TestLoadingCharacter : MonoBehaviour
	{
		[SerializeField]
		private Transform iconRoot;
		[SerializeField]
		private StyledText description;
		public void Initialize(int _characterId)
		{
			// Load character.
			Character character = GameManager.Instance.charactersHolder.Get(_characterId, false);
			CharacterRawIcon icon = CharacterHelper.CreateIcon(character, CharacterRawIcon.DefineParts.SIMPLE_ICON);
			// Passing false keeps the icon's local layout instead of its world position under the
			// new parent.
			icon.transform.SetParent(this.iconRoot, false);
			description.text = character.characterName;
		}
	}
}
