using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// A camera that renders character models into a render texture, so that a RawImage can show
	/// them in the UI. The models stand far below the scene, where only this camera sees them.
	/// </summary>
	public class CharacterToRenderTexture : MonoBehaviour
	{
		/// <summary>
		/// Models stand side by side this far apart, from MODEL_ORIGIN on.
		/// </summary>
		private const float CHARACTER_SPACE = 2.0f;
		private static readonly Vector3 MODEL_ORIGIN = new Vector3(0.0f, -1000f, 0.0f);

		public Camera characterCamera;

		public RenderTexture renderTexture { get; private set; }

		private List<CharacterBaseView> characterViews = new List<CharacterBaseView>();

		/// <summary>
		/// A character to show, by id and star.
		/// </summary>
		public class LoadCharacterData
		{
			public readonly int characterId;
			public readonly int star;

			public LoadCharacterData(int _characterId, int _star)
			{
				characterId = _characterId;
				star = _star;
			}
		}

		/// <summary>
		/// Makes a square render texture of _size pixels and points the camera at it.
		/// </summary>
		public void CreateRenderTexture(int _size)
		{
			ReleaseRenderTexture();
			renderTexture = new RenderTexture(_size, _size, 24);
			characterCamera.targetTexture = renderTexture;
		}

		/// <summary>
		/// Replaces the shown models with those of _list, one after another as their bundles load;
		/// the camera then frames the first.
		/// </summary>
		public IEnumerator CreateCharacters(List<LoadCharacterData> _list)
		{
			DestroyCharacters();

			Character first = null;
			for (int i = 0; i < _list.Count; i++)
			{
				Character character = Character.CreateFor3DModel2(_list[i].characterId, _list[i].star, _list[i].star);
				Vector3 position = MODEL_ORIGIN + new Vector3(CHARACTER_SPACE * i, 0.0f, 0.0f);
				bool isLoad = false;

				Singleton<ResourceManager>.Instance.GetAssetBundle(
					Character.GetModelPrefabPath(character),
					AssetType.COMMON,
					true,
					(UnityEngine.Object _res) => {
						// Set even when the model cannot be made, so the wait below always ends.
						isLoad = true;

						CharacterBaseView view = CharacterBaseView.CreateCharacter(character, true);
						if (view == null) {
							return;
						}
						view.transform.position = position;
						view.transform.rotation = Quaternion.Euler(0, 180.0f, 0);

						float scale = GameManager.Instance.master.CharacterOffsetMaster.Data.GetCharacterOffset(character.characterId).CharacterDetailModelScale;
						view.transform.localScale = new Vector3(scale, scale, scale);
						view.Init(null, null);

						// The model only stands here; it must not be moved by its controller.
						CharacterController controller = view.GetComponent<CharacterController>();
						if (controller != null) {
							controller.enabled = false;
						}
						view.SetShadowActive(false);

						characterViews.Add(view);
						if (first == null) {
							first = character;
						}
					},
					false
				);

				while (!isLoad) {
					yield return null;
				}
			}

			if (first != null) {
				characterViews[0].CameraMoveFront(characterCamera, first.aviation, 3.5f, new Vector3(0.0f, 0.2f, 0.0f));
			}
		}

		private void DestroyCharacters()
		{
			foreach (CharacterBaseView view in characterViews) {
				if (view != null) {
					Destroy(view.gameObject);
				}
			}
			characterViews.Clear();
		}

		private void ReleaseRenderTexture()
		{
			if (renderTexture == null) {
				return;
			}
			characterCamera.targetTexture = null;
			Destroy(renderTexture);
			renderTexture = null;
		}

		private void OnDestroy()
		{
			DestroyCharacters();
			ReleaseRenderTexture();
		}
	}
}
