using System.Collections;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// The character that stands on a map (quest map, tower). Its model stands far below the
	/// scene, where only the given render camera sees it, and the map shows that camera's picture.
	/// </summary>
	public class QuestMapCharacterController
	{
		private static readonly Vector3 MODEL_POSITION = new Vector3(0.0f, -2000f, 0.0f);

		/// <summary>
		/// Side view: the model looks left, as it does on the map after a move to the left.
		/// </summary>
		private const float ANGLE_LEFT = 90.0f;
		private const float ANGLE_RIGHT = 270.0f;

		private MonoBehaviour main;
		private Camera renderCamera;
		private CharacterBaseView view;
		private Animator animator;
		private Coroutine generating;

		/// <summary>
		/// False from a GenerateCharacter call until its model stands in front of the camera.
		/// </summary>
		public bool ready { get; private set; }

		/// <summary>
		/// _main runs the loading coroutine; _renderCamera is the camera that films the model.
		/// </summary>
		public void SetMain(MonoBehaviour _main, Camera _renderCamera)
		{
			main = _main;
			renderCamera = _renderCamera;
		}

		/// <summary>
		/// Replaces the shown model with the character's, loading its bundle first.
		/// </summary>
		public void GenerateCharacter(int _characterId, int _star = 1)
		{
			Dispose();
			ready = false;
			generating = main.StartCoroutine(GenerateCharacterCoroutine(_characterId, _star));
		}

		private IEnumerator GenerateCharacterCoroutine(int _characterId, int _star)
		{
			Character character = Character.CreateFor3DModel2(_characterId, _star, _star);
			bool isLoad = false;
			Singleton<ResourceManager>.Instance.GetAssetBundle(
				Character.GetModelPrefabPath(character),
				AssetType.COMMON,
				false,
				(UnityEngine.Object _res) => {
					isLoad = true;
				},
				false
			);

			while (!isLoad)
			{
				yield return null;
			}

			// A model that cannot be made leaves the map without a character but still ready, so
			// the map does not wait for ever.
			view = CharacterBaseView.CreateCharacter(character, true);
			if (view != null)
			{
				view.transform.position = MODEL_POSITION;
				view.transform.rotation = Quaternion.Euler(0, ANGLE_LEFT, 0);
				view.Init(null, null);

				// The model only stands here; it must not be moved by its controller.
				CharacterController controller = view.GetComponent<CharacterController>();
				if (controller != null)
				{
					controller.enabled = false;
				}
				view.SetShadowActive(false);
				animator = view.GetComponentInChildren<Animator>();

				if (renderCamera != null)
				{
					view.CameraMoveFront(renderCamera, character.aviation, 3.5f, new Vector3(0.0f, 0.2f, 0.0f));
				}
			}

			generating = null;
			ready = true;
		}

		/// <summary>
		/// Turns the model towards _direction's x (negative is left) and lets it run.
		/// </summary>
		public void StartMove(Vector3 _direction)
		{
			if (view == null)
			{
				return;
			}
			view.transform.rotation = Quaternion.Euler(0, _direction.x < 0 ? ANGLE_LEFT : ANGLE_RIGHT, 0);
			if (animator != null)
			{
				animator.SetInteger("state", (int)AnimationState.RUN);
			}
		}

		public void StopMove()
		{
			if (animator != null)
			{
				animator.SetInteger("state", (int)AnimationState.WAIT);
			}
		}

		/// <summary>
		/// Destroys the model; a load still running is stopped.
		/// </summary>
		public void Dispose()
		{
			if (generating != null && main != null)
			{
				main.StopCoroutine(generating);
				generating = null;
			}
			if (view != null)
			{
				Object.Destroy(view.gameObject);
			}
			view = null;
			animator = null;
		}
	}
}
