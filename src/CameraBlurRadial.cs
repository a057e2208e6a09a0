using UnityEngine;

namespace Saga {
	/// <summary>
	/// Radial blur image effect of the battle camera: blurs outward from the screen point
	/// (moveX, moveY), from 0 to 1 across the screen, by intensity. The camera turns it on while
	/// it shakes.
	/// </summary>
	public class CameraBlurRadial : MonoBehaviour {
		private const string SHADER_NAME = "SAGA/camera/CameraBlurRadial";
		public Shader shader;

		Material cameraMaterial = null;

		[Range(0.0f, 1.0f)]
		public float intensity = 0.1f;

		[Range(0.0f, 1.0f)]
		public float moveX = 0.5f;

		[Range(0.0f, 1.0f)]
		public float moveY = 0.5f;

		Material material {
			get {
				if (cameraMaterial == null) {
					cameraMaterial = new Material(shader);
					cameraMaterial.hideFlags = HideFlags.HideAndDontSave;
				}
				return cameraMaterial;
			}
		}

		void Start() {
			shader = Shader.Find(SHADER_NAME);
			if (!SystemInfo.supportsImageEffects) {
				enabled = false;
				return;
			}
		}

		// Called by camera to apply image effect
		void OnRenderImage( RenderTexture sourceTexture, RenderTexture destTexture) {
			if (shader != null) {
				material.SetFloat("_Intensity", intensity);
				material.SetFloat("_MoveX", moveX);
				material.SetFloat("_MoveY", moveY);
				Graphics.Blit( sourceTexture , destTexture, material);
			}
			else {
				Graphics.Blit( sourceTexture , destTexture);
			}
		}

		void OnDisable() {
			if (cameraMaterial != null) {
				DestroyImmediate(cameraMaterial);
				cameraMaterial = null;
			}
		}
	}
}
