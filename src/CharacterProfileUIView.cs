using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// The profile part of the character detail popup: name, level and the character itself, as a
	/// 3D model rendered to a texture or as the standing image. It owns the 3D model, which Dispose
	/// removes.
	/// </summary>
	public class CharacterProfileUIView : MonoBehaviour, IDisposable
	{
		private const int RENDER_TEXTURE_SIZE = 512;

		[SerializeField] private Text textName;
		[SerializeField] private Text textLevel;
		[SerializeField] private GameObject goLevel;
		/// <summary>
		/// Shows the 3D model; the camera is made from characterCameraBase.
		/// </summary>
		[SerializeField] private RawImage character3DImage;
		[SerializeField] private CharacterToRenderTexture characterCameraBase;
		/// <summary>
		/// Shows the standing image when no 3D model is wanted.
		/// </summary>
		[SerializeField] private Image imageCharacter;

		private CharacterToRenderTexture characterCamera;

		/// <summary>
		/// Returns false when the character cannot be shown.
		/// </summary>
		public bool Initialize(Character _character, bool _isCharacter3d, bool _isHiddenLevel)
		{
			if (_character == null) {
				return false;
			}

			textName.text = _character.characterName;
			textLevel.text = _character.level.ToString();
			goLevel.SetActive(!_isHiddenLevel);

			character3DImage.gameObject.SetActive(false);
			imageCharacter.gameObject.SetActive(false);

			if (_isCharacter3d) {
				characterCamera = GameObject.Instantiate<CharacterToRenderTexture>(characterCameraBase);
				characterCamera.CreateRenderTexture(RENDER_TEXTURE_SIZE);
				character3DImage.texture = characterCamera.renderTexture;

				var loadList = new List<CharacterToRenderTexture.LoadCharacterData>();
				loadList.Add(new CharacterToRenderTexture.LoadCharacterData(_character.characterId, _character.star));
				StartCoroutine(characterCamera.CreateCharacters(loadList));
				character3DImage.gameObject.SetActive(true);
			}
			else {
				imageCharacter.material = Character.CreateStandingMaterial(_character.characterId, _character.DisplayLevel, () => {
					// The popup may have closed while the images loaded.
					if (this == null || imageCharacter == null) {
						return;
					}
					imageCharacter.gameObject.SetActive(true);
				});
			}

			return true;
		}

		/// <summary>
		/// Removes the 3D model and its camera.
		/// </summary>
		public void Dispose()
		{
			character3DImage.texture = null;
			if (characterCamera != null) {
				Destroy(characterCamera.gameObject);
				characterCamera = null;
			}
		}
	}
}
