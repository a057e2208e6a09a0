using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// The standing picture of the party leader on the home screen, and its home voice. While
	/// suspended (during the home intro) the character stays silent.
	/// </summary>
	public class Home2DCharacterController : MonoBehaviour
	{
		[SerializeField]
		private Image characterImage;

		private Character character;

		/// <summary>
		/// True once the standing picture has loaded, or at once when there is nobody to show.
		/// </summary>
		public bool IsReady { get; private set; }

		public bool IsSuspend { get; set; }

		/// <summary>
		/// Shows the party's leader, the first unit of the party.
		/// </summary>
		public void Initialize(Party _party)
		{
			IsReady = false;
			character = null;

			if (_party != null && _party.units != null && _party.units.Count > 0)
			{
				character = GameManager.Instance.charactersHolder.Get(_party.units[0]);
			}

			if (character == null || characterImage == null)
			{
				IsReady = true;
				return;
			}

			characterImage.gameObject.SetActive(false);
			characterImage.material = Character.CreateStandingMaterial(character.characterId, character.DisplayLevel, () =>
			{
				// The scene may have been left while the picture loaded.
				if (this == null || characterImage == null)
				{
					return;
				}

				// Characters without an offset entry keep the layout position.
				CharacterOffset offset = Character.GetStandingImageOffset(character.characterId);
				if (offset != null)
				{
					RectTransform rt = characterImage.rectTransform;
					rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, offset.HomeSceneImageOffset);
				}

				characterImage.gameObject.SetActive(true);
				IsReady = true;
			});
		}

		/// <summary>
		/// Plays one of the leader's home lines, unless suspended or nobody is shown.
		/// </summary>
		public void PlayHomeVoice()
		{
			if (IsSuspend || character == null)
			{
				return;
			}

			SoundPlayer.Instance.PlayCharacterVoice(character.characterId, CharacterConst.VoiceType.HOME, character.IsMaxEvolution(), null);
		}
	}
}
