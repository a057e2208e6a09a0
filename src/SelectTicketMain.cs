/*
 * Drives the ticket selection scene. It reads the ticket and inbox ids handed over by the scene
 * manager and requests the ticket's selectable entries. It lists those entries as buttons and
 * previews the chosen one, either as a 3D character on a render texture or as a 2D equipment
 * image, each with its summary. The commit button opens a confirmation popup whose OK calls
 * SendTicketConsume, which sends the selected entry with the inbox id and then leads back to the
 * home scene. currentSelectData is the shared state: every preview sets it and consumption sends
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Saga
{
	public class SelectTicketMain : SceneMainBase
	{
		private const int CONTENT_TYPE_CHARACTER = 4;
		private const int CONTENT_TYPE_EQUIPMENT = 8;

		[SerializeField]
		private CharacterToRenderTexture characterCameraBase;
		private CharacterToRenderTexture characterCamera;

		[SerializeField]
		private RawImage character3DImage;

		[SerializeField]
		private Transform equipmentImageRoot;
		[SerializeField]
		private EquipmentLargeIcon equipmentImage2D;

		[SerializeField]
		private Transform iconRoot;
		[SerializeField]
		private SelectTicketCharacterSummaryView characterSummaryView;
		[SerializeField]
		private SelectTicketEquipmentSummaryView equipmentSummaryView;

		[SerializeField]
		private SelectTicketContentItemButton contentItemButtonBase;

		[SerializeField]
		private Transform uiRoot;

		/// <summary>
		/// ticketId selects which list to fetch. inboxId, read from stashSequenceId, identifies the
		/// held ticket when it is consumed.
		/// </summary>
		[SerializeField]
		[ReadOnly]
		private int ticketId = 0;
		[SerializeField]
		[ReadOnly]
		private long inboxId = 0;
		[SerializeField]
		[ReadOnly]
		SelectTicketItemData currentSelectData = null;
		private List<SelectTicketContentItemButton> buttons = new List<SelectTicketContentItemButton>();

		private Dictionary<GameObject, Character> characterDatas = new Dictionary<GameObject, Character>();

		[SerializeField]
		private float cameraSize = 2.5f;

		protected override void Awake()
		{
			base.Awake();
		}

		/// <summary>
		/// Waits for readyForStart before reading the scene data or creating the render-texture
		/// camera.
		/// </summary>
		private IEnumerator Start()
		{
			// Render Texture 作成
			while (!readyForStart)
			{
				yield return null;
			}

			var storeData = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.SELECT_TICKET) as Dictionary<string, object>;
			// If the data or either key is missing, the matching id stays 0.
			if (storeData != null)
			{
				if (storeData.ContainsKey("ticketId"))
				{
					ticketId = Extensions.ToInt(storeData["ticketId"]);
				}
				if (storeData.ContainsKey("stashSequenceId"))
				{
					inboxId = Extensions.ToLong(storeData["stashSequenceId"]);
				}
			}

			characterCamera = GameObject.Instantiate<CharacterToRenderTexture>(characterCameraBase);
			characterCamera.CreateRenderTexture(1024);
			character3DImage.texture = characterCamera.renderTexture;
			characterCamera.characterCamera.orthographicSize = cameraSize;
			character3DImage.gameObject.SetActive(true);

			using (var request = new PKSelectTicketGetList(ticketId))
			{
				request.Send();

				yield return request;

				for (int i = 0; i < request.items.Count; i++)
				{
					var item = request.items[i];

					var button = GameObject.Instantiate<SelectTicketContentItemButton>(contentItemButtonBase);
					button.Initialize(ShowContentDetail, item);
					button.transform.SetParent(iconRoot, false);
					buttons.Add(button);

					if (i == 0)
					{
						// The first entry is previewed before the remaining buttons are created,
						// so the fade-in happens with a selection already made. An empty list
						// leaves currentSelectData null.
						yield return StartCoroutine(ShowContentDetailCoroutine(item));
					}
				}

			}

			LoadingManager.Instance.FadeIn(0.2f);
			if (LoadingManager.Instance.isFadeing)
			{
				yield return null;
			}
			yield break;
		}

		private void ShowContentDetail(SelectTicketItemData data)
		{
			StartCoroutine(ShowContentDetailCoroutine(data));
		}

		private IEnumerator ShowContentDetailCoroutine(SelectTicketItemData data)
		{
			// The selection is set before the preview loads, so a commit made during loading uses
			// the newest choice. Buttons are matched by detailId, so only the tile with that id
			// shows a check.
			currentSelectData = data;

			for (int i=0; i<buttons.Count; ++i)
			{
				buttons[i].SetCheckImageActive(buttons[i].itemData.detailId == data.detailId);
			}

			if (data.contentType == CONTENT_TYPE_CHARACTER)
			{
				yield return StartCoroutine(ShowCharacterCoroutine(data.character));
			}
			else if (data.contentType == CONTENT_TYPE_EQUIPMENT)
			{
				yield return StartCoroutine(ShowEquipmentCoroutine(data.equipment));
			}
		}

		private IEnumerator ShowEquipmentCoroutine(Equipment equipment)
		{
			characterSummaryView.gameObject.SetActive(false);
			equipmentSummaryView.gameObject.SetActive(true);
			character3DImage.gameObject.SetActive(false);
			equipmentImageRoot.gameObject.SetActive(false);

			LoadingManager.Instance.ShowLoading();

			// 表示物の作成
			{
				// The previous large icon is destroyed before a new one is built, so only one
				// equipment image exists under the root.
				if (null != equipmentImage2D)
				{
					Destroy(equipmentImage2D.gameObject);
					equipmentImage2D = null;
				}

				//item create
				equipmentImage2D = EquipmentHelper.CreateLargeIcon(equipment, EquipmentLargeIcon.DefineParts.NONE);

				// Waits for the icon to finish loading before parenting it and starting its loop
				// animation.
				while (equipmentImage2D.isLoading)
				{
					yield return null;
				}

				equipmentImage2D.transform.SetParent(equipmentImageRoot, false);
			}

			// ステータス設定
			equipmentSummaryView.SetData(equipment);

			LoadingManager.Instance.HideLoading();
			equipmentImageRoot.gameObject.SetActive(true);
			equipmentImage2D.animator.SetBool("startloop", true);
		}

		private IEnumerator ShowCharacterCoroutine(Character character)
		{
			characterSummaryView.gameObject.SetActive(true);
			equipmentSummaryView.gameObject.SetActive(false);
			equipmentImageRoot.gameObject.SetActive(false);
			// The 3D image stays hidden while CreateCharacters rebuilds the model from characterId
			// and star. One extra frame passes before the image is shown.
			character3DImage.gameObject.SetActive(false);

			LoadingManager.Instance.ShowLoading();

			{
				List<CharacterToRenderTexture.LoadCharacterData> loadList = new List<CharacterToRenderTexture.LoadCharacterData>();
				loadList.Add(new CharacterToRenderTexture.LoadCharacterData(character.characterId, character.star));
				yield return StartCoroutine(characterCamera.CreateCharacters(loadList));
				yield return null;
			}
			characterSummaryView.SetData(character);

			LoadingManager.Instance.HideLoading();
			character3DImage.gameObject.SetActive(true);
		}

		public void OnCommitButton()
		{
			SelectTicketConfirmPopup.Show(uiRoot, this, currentSelectData);
		}

		public void SendTicketConsume()
		{
			StartCoroutine(SendTicketConsumeInternal());
		}

		private IEnumerator SendTicketConsumeInternal()
		{
			// The loading overlay covers the whole request. The message popup appears once the
			// request has yielded, and its OK button loads the home scene.
			LoadingManager.Instance.ShowLoading();
			// 変換したデータをサーバに送信
			using (var pk = new PKSelectTicketConsume(inboxId, currentSelectData))
			{
				pk.Send();
				yield return pk;
			}

			LoadingManager.Instance.HideLoading();

			MessagePopup.Show(uiRoot, I18n.Instance.t("send_present_box"), (MessageBoxConst.MsgBoxResult msg) =>
				{
					SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
				}, MessageBoxConst.MsgBoxButton.OK);
		}

		public override void Dispose()
		{
			base.Dispose();
		}

		public override string GetTutorialName ()
		{
			return "select_ticket";
		}
	}
}
