/*
 * Applies a full-screen post effect to the camera image through a material built from a shader
 * found by name. Each frame it feeds the shader a wrapping timer, strength, glow and screen size.
 * The static changeAmount and changeGlow are shared by every instance: inspector edits copy into
 * them, and during play Update copies them back into amount and glow, so other code can steer the
 * effect by writing the statics.
 */
using UnityEngine;

namespace Saga {
	public class CameraBlurBloom : MonoBehaviour {
		private const string SHADER_NAME = "SAGA/camera/CameraBlurBloom";
		public Shader shader;

		float timeX = 1f;
		Vector4 screenResolution;

		Material cameraMaterial = null;	

		[Range(0.0f, 10.0f)]
		public float amount = 4.5f;

		[Range(0.0f, 1.0f)]
		public float glow = 0.5f;

		public static float changeAmount = 0;
		public static float changeGlow = 0;

		Material material {
			get {
				// Unity's null check reports a destroyed material as null, so after OnDisable the
				// next render builds a fresh one.
				if (cameraMaterial == null) {
					cameraMaterial = new Material(shader);
					cameraMaterial.hideFlags = HideFlags.HideAndDontSave;
				}
				return cameraMaterial;
			}
		}

		void Start() {
			changeAmount = amount;
			changeGlow = glow;

			// Disable if we don't support image effects
			shader = Shader.Find(SHADER_NAME);
			if (!SystemInfo.supportsImageEffects) {
				enabled = false;
				return;
			}
		}

		// Called by camera to apply image effect
		void OnRenderImage( RenderTexture sourceTexture, RenderTexture destTexture) {
			if (shader != null) {
				timeX += Time.deltaTime;
		        // Keeps the timer between 0 and just over 100, so the shader never receives an
		        // ever-growing time value.
		        if ( timeX > 100 )  timeX = 0;
		        material.SetFloat("_TimeX",timeX);
				material.SetFloat("_Amount", amount);
				material.SetFloat("_Glow", glow);
				material.SetVector("_ScreenResolution", new Vector2(Screen.width, Screen.height));
				Graphics.Blit( sourceTexture , destTexture, material);
			}
			else {
				Graphics.Blit( sourceTexture , destTexture);
			}
		}

		void OnValidate(){
			changeAmount = amount;
			changeGlow = glow;
		}


		void Update(){
			if(Application.isPlaying)
			{
				amount = changeAmount;
				glow = changeGlow;
			}
		}

		void OnDisable () {
			if (cameraMaterial) {
				DestroyImmediate(cameraMaterial);
			}
		}
	}
}
