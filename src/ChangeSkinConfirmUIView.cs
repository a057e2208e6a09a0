/*
 * Renders a preview of a character wearing a chosen skin into a RawImage through an offscreen
 * camera and render texture, and lets the player rotate it by dragging. Initialize sets up the
 * texture, camera and drag handler, builds a separate Character with the skin equipped, and starts
 * CreateCharacterModel. That coroutine waits for the model bundle, spawns and configures the
 * model, aims the camera and only then reveals the image. Dispose removes the model, the camera
 * and any texture this view created; the popup calls it from Hide, which both OK and Cancel
 * trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Saga {

public class ChangeSkinConfirmUIView : MonoBehaviour, IDisposable {

	/// <summary>
	/// Side length of the texture created when the caller passes none, and the reference height
	/// used to rescale the near-plane height.
	/// </summary>
	private const int cameraTargetTextureHeight = 512;

	public RawImage rawImage;

	private ChangeSkinConfirmPopup popup;
	private RenderTexture renderTexture;
	private Camera camera;
	private CharacterBaseView characterView;
	private System.Action action;

	/// <summary>
	/// Model yaw in degrees; it starts at 180 and the drag handler keeps it within 0 to 360.
	/// </summary>
	private float angle = 180.0f;

	public bool Initialize(ChangeSkinConfirmPopup _popup, Character _character, Equipment _skinEquipment, System.Action _action, RenderTexture _renderTexture) {

		// 非表示
		rawImage.enabled = false;

		this.popup = _popup;

		// レンダーテクスチャーの指定がなければ作成
		if (_renderTexture == null) {
			// This creates a 512x512 texture with a 24-bit depth buffer. Only a texture created
			// here is kept in renderTexture and destroyed by Dispose; a caller-supplied one is
			// left alone.
			this.renderTexture = new RenderTexture(ChangeSkinConfirmUIView.cameraTargetTextureHeight, ChangeSkinConfirmUIView.cameraTargetTextureHeight, 24);
			if (this.renderTexture == null) {
				return false;
			}
			this.renderTexture.enableRandomWrite = false;
			_renderTexture = this.renderTexture;
		}

		rawImage.texture = _renderTexture;
		RectTransform tr = rawImage.GetComponent<RectTransform>();
		// Sizes the RawImage to the texture's pixel dimensions.
		tr.sizeDelta = new Vector2(_renderTexture.width, _renderTexture.height);

		// スキン確認レンダーテクスチャー用カメラ便宜作成
		GameObject go = new GameObject("ChangeSkinConfirmCamera");
		if (go == null) {
			return false;
		}
		go.AddComponent<Camera>();
		this.camera = go.GetComponent<Camera>();
		// The camera stays disabled until CreateCharacterModel has positioned the model and aimed
		// the camera.
		this.camera.enabled = false;
		this.camera.clearFlags = CameraClearFlags.SolidColor;
		this.camera.backgroundColor = new Color32(238, 221, 204, 0);
		this.camera.farClipPlane = 100f;
		this.camera.targetTexture = _renderTexture;
		this.camera.fieldOfView = 45;
		this.camera.depth = 1;

		// カメラ調整
		float nearClipPlane = this.camera.GetNearClipPlaneHeight();
		// The near-plane height is multiplied by targetHeight / 512. With the created 512 texture
		// it is unchanged; with a 1024-high caller texture it doubles before the field of view is
		// recomputed.
		nearClipPlane *= this.camera.targetTexture.height / (float)cameraTargetTextureHeight;
		this.camera.SetFieldOfViewWithNearClipPlaneHeight(nearClipPlane);

		// キャラ生成
		LoadingManager.Instance.ShowLoading(1);

		// 表示用キャラの生成
		int skinEquipmentId = _skinEquipment.equipmentId;
		// A new Character copies the source's id, stars and aviation and equips the skin under
		// sequence id 1, so the passed character itself is not re-initialized.
		long sequenceId = 1;
		Character c = new Character();
		c.Initialize(
			new Dictionary<string, object>() {
				{"character_id", _character.characterId},
				{"star", _character.star},
				{"init_star", _character.initStar},
				{"aviation", _character.aviation},
				{"skin_equipped_sequence_id", sequenceId},
				{"skin_equipped_id", skinEquipmentId},
			},
			new CharacterEquipmentDisposable(),
			null
		);

		// キャラ生成
		StartCoroutine(CreateCharacterModel(c));

		// ドラッグで回転できるように
		EventTrigger eventTrigger = this.gameObject.AddComponent<EventTrigger>();
		eventTrigger.triggers = new List<EventTrigger.Entry>();
		EventTrigger.Entry eventTriggerEntry = new EventTrigger.Entry();
		eventTriggerEntry.eventID = EventTriggerType.Drag;
		eventTriggerEntry.callback = new EventTrigger.TriggerEvent();
		eventTriggerEntry.callback.AddListener((BaseEventData _eventData) => {
			PointerEventData pointerEventData = _eventData as PointerEventData;
			float delta = pointerEventData.delta.x;
			// Every 160 pixels of horizontal drag turns the model 90 degrees, and dragging right
			// lowers the angle. For example, an 80-pixel drag turns it 45 degrees, so 180 becomes
			// 135.
			delta = delta / 160.0f * 90;
			this.angle -= delta;

			if (this.angle < 0) {
				this.angle += 360.0f;
			}
			if (this.angle > 360.0f) {
				this.angle -= 360.0f;
			}
			// Drags before the model exists only update angle, which is applied when the model is
			// created.
			if(this.characterView != null ) {
				this.characterView.transform.rotation = Quaternion.Euler(0, angle, 0);
			}
		});
		eventTrigger.triggers.Add(eventTriggerEntry);

		this.action = _action;

		return true;
	}

	/// <summary>
	/// キャラモデル作成の非同期処理.
	/// </summary>
	private IEnumerator CreateCharacterModel(Character _character) {

		// Set inside the bundle callback even when character creation fails, so the loading
		// indicator is always hidden once the callback runs.
		bool isLoad = false;

		Singleton<ResourceManager>.Instance.GetAssetBundle(
			Character.GetModelPrefabPath(_character),
			AssetType.COMMON,
			true,
			(UnityEngine.Object _path) => {
				isLoad = true;

				// 立ち絵生成
				this.characterView = CharacterBaseView.CreateCharacter(_character, true);
				if (this.characterView == null) {
					return;
				}
				// Placed far below the origin; CameraMoveFront later aims the preview camera at it
				// there.
				this.characterView.transform.position = new Vector3(0.0f, -1000f, 0.0f);
				this.characterView.transform.rotation = Quaternion.Euler(0, this.angle, 0);

				// サイズ調整
				float scale = GameManager.Instance.master.CharacterOffsetMaster.Data.GetCharacterOffset(_character.characterId).CharacterDetailModelScale;
				this.characterView.transform.localScale = new Vector3(scale, scale, scale);

				// 初期化
				this.characterView.Init(null, null);

				// characterControllerを無効にしておく
				CharacterController controller = this.characterView.GetComponent<CharacterController>();
				if (controller != null) {
					controller.enabled = false;
				}

				// 影OFF
				this.characterView.SetShadowActive(false);

				// 待機モーション変更
				CharacterOffset charOffset = Character.GetStandingImageOffset(_character.characterId);
				if (charOffset != null) {
					this.characterView.SetHomeWait(charOffset.homeWait.ToBool());
				}
			},
			false
		);

		// Polls once per frame until the bundle callback has run.
		while (!isLoad) {
			yield return null;
		}

		// ロード終了
		LoadingManager.Instance.HideLoading();

		// If creation failed, the camera stays disabled and the image stays hidden.
		if (this.characterView != null) {
			// カメラ調整
			this.characterView.CameraMoveFront(this.camera, _character.aviation, 3.5f, new Vector3(0.0f, 0.2f, 0.0f));
			this.camera.enabled = true;

			// Waits one frame after enabling the camera, so the camera has drawn into the texture
			// before the RawImage is shown.
			yield return null;

			// 表示
			rawImage.enabled = true;
		}
	}

	/// <summary>
	/// Dispose
	/// </summary>

	public void Dispose() {
		// The texture is detached from the image before the camera and texture are torn down.
		rawImage.texture = null;

		// キャラモデル削除
		if (this.characterView != null) {
			// Re-enables the controller that CreateCharacterModel disabled, then destroys the
			// model.
			CharacterController controller = this.characterView.GetComponent<CharacterController>();
			if (controller != null) {
				controller.enabled = true;
			}

			GameObject.Destroy(this.characterView.gameObject);
			this.characterView = null;
		}

		// カメラ削除
		if (this.camera != null) {
			// The camera's target is cleared before the camera is destroyed.
			this.camera.targetTexture = null;
			GameObject.Destroy(this.camera.gameObject);
			this.camera = null;
		}

		// レンダーテクスチャー削除
		if (this.renderTexture != null) {
			// Only the self-created texture is destroyed; a caller-supplied texture remains the
			// caller's.
			GameObject.Destroy(this.renderTexture);
			this.renderTexture = null;
		}
	}

	/// <summary>
	/// ボタンイベント
	/// </summary>
	public void OnPressCancel() {
		SoundPlayer.Instance.PlayButtonCancel();
		popup.Hide();
	}

	public void OnPressOK() {
		// The confirm action runs before Hide disposes this view.
		if (this.action != null) {
			this.action();
		}
		SoundPlayer.Instance.PlayButtonOK();
		popup.Hide();
	}
}

} // namespace Saga
