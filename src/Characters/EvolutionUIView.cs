/*
 * Runs character evolution and release as server requests with effects. Each public action locks
 * the back key, shows a loading overlay, loads effect prefabs from asset bundles in a coroutine,
 * stores a callback, and sends a request. The matching PacketDispatch handler runs that callback
 * when the reply is OK. On a failed reply the handler hides the overlay and unlocks the back key
 * itself. Awake registers this component for packet dispatch, and Dispose removes that
 * registration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

namespace Saga.Characters
{
	public class EvolutionUIView : MonoBehaviour, IDisposable
	{
		[SerializeField]
		private CharactersUIViewModel viewModel;
		[SerializeField]
		private RectTransform itemIcon;
		[SerializeField]
		private Text amountText;
		[SerializeField]
		private GameObject ImgBalloon;

		/// <summary>
		/// Kept so that Dispose unregisters the same handler object that Awake registered.
		/// </summary>
		private SessionBase.EventHandler packetDispatchHandler;
		/// <summary>
		/// Reset and set by SendEvolutionCoroutine just before request 304 is sent, then invoked by
		/// ReceiveEvolution.
		/// </summary>
		private Action evolutionedAction;
		/// <summary>
		/// Release counterpart of evolutionedAction: set by SendReleaseCoroutine before request 311
		/// and invoked by ReceiveRelease.
		/// </summary>
		private Action releasedAction;

		private void Awake()
		{
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			SceneManager.Instance.SetDisposable(this);
		}

		/// <summary>
		/// Shows the character's evolution item as "owned/needed", e.g. 3 owned and 10 needed gives
		/// "3/10", and rebuilds its icon at 0.6 scale. Both success callbacks call it again so the
		/// count reflects the reply.
		/// </summary>
		public void SetEvolutionItem(int _characterId)
		{
			var chara = GameManager.Instance.charactersHolder.Get(_characterId, false);
			var needAmount = chara.GetNeedEvolutionItemAmount();

			var itemId = Character.GetEvolutionItemId(_characterId);
			var itemData = GameManager.Instance.itemHolder.Get(itemId);  // 今の所持アイテム数

			var curAmount = itemData.amount;
			amountText.text = $"{curAmount}/{needAmount}";

			// Clears earlier icons so repeated calls do not stack them under itemIcon.
			foreach (Transform target in itemIcon.transform)
			{
				Destroy(target.gameObject);
			}

			var item = ItemHelper.CreateIcon(itemData, ItemIcon.DefineParts.NONE);
		    item.ChangeScale(new Vector3(0.6f, 0.6f, 0.6f));
			item.transform.SetParent(itemIcon, false);

			// The balloon is optional in the inspector and is shown only while the character's
			// IsDisabled is true.
			if (ImgBalloon != null)
			{
				if (chara.IsDisabled == true)
				{
					ImgBalloon.SetActive(true);
				}
				else
				{
					ImgBalloon.SetActive(false);
				}
			}
		}

		/// <summary>
		/// An unknown id returns here before anything is locked or sent.
		/// </summary>
		public void Evolution(int _characterId)
		{
			var chara = GameManager.Instance.charactersHolder.Get(_characterId);
			if (chara == null)
			{
				return;
			}

			SendEvolution(chara);
		}

		private void SendEvolution(Character _chara)
		{
			// Stays disabled until ReceiveEvolution fails or the evolution effect's completion
			// callback runs.
			SceneManager.Instance.EnableBackKeyEvent(false);
			LoadingManager.Instance.ShowLoading(1.0f);
			StartCoroutine(SendEvolutionCoroutine(_chara));
		}

		private IEnumerator SendEvolutionCoroutine(Character _chara)
		{
			string uiAsseetPath = "Additional/UI/Characters/CharacterEvolutionUI";
			string frontUiAsseetPath = "Additional/UI/Characters/CharacterEvolutionFrontUI";
			// Only the front prefab has a localized path; the base prefab path is shared by all
			// languages.
			if (I18n.Instance.isJapanese == false)
			{
				frontUiAsseetPath = I18n.Instance.GetImagePathGlobal("Localized/global/UI/Characters/CharacterEvolutionFrontUI");
			}

			GameObject characterEvolutionUI = null;
			ResourceManager.Instance.GetAssetBundle(uiAsseetPath, AssetType.COMMON, true,
				(bundle) =>
				{
					characterEvolutionUI = (GameObject)ResourceManager.Instance.Fetch(uiAsseetPath);
				}
			);

			// The bundles load one after the other: the front prefab is requested only after this
			// loop sees the base prefab fetched.
			while (characterEvolutionUI == null)
			{
				yield return null;
			}

			GameObject characterEvolutionFrontUI = null;
			ResourceManager.Instance.GetAssetBundle(frontUiAsseetPath, AssetType.COMMON, true,
				(bundle) =>
				{
					characterEvolutionFrontUI = (GameObject)ResourceManager.Instance.Fetch(frontUiAsseetPath);
				}
			);

			while (characterEvolutionUI == null || characterEvolutionFrontUI == null)
			{
				yield return null;
			}

			// Captured before sending so the grade-up popup gets the old value next to
			// _chara.totalPower, which is read when the effect completes.
			int beforeTotalPower = _chara.totalPower;

			// Clearing before += leaves only this request's callback in the delegate.
			evolutionedAction = null;
			evolutionedAction += () =>
			{
				ChatRoot.Instance.ChatWindow.SetVisible(false);
				var effection = GameObject.Find("CharacterEffectionInCharacter").GetComponent<CharacterEffection>();
				var cam = GameObject.Find("Main Camera").GetComponent<Camera>();
				var effectEvo = GameObject.Find("EF_Evolution");
				// The completion callback shows the grade-up popup, shows the chat hidden above,
				// re-sorts the icons and unlocks the back key.
				effection.Play(new CharacterEffectionEvolution(_chara.characterId, cam, characterEvolutionUI, characterEvolutionFrontUI, effectEvo), true, () =>
				{
					var popup = GradeUpPopup.Show();
					popup.SetEvolution(beforeTotalPower, _chara.totalPower, _chara, GameObject.Find("UIRoot").transform);
					ChatRoot.Instance.ChatWindow.SetVisible(true);
					viewModel.SortCharaIcon.ActSort();
					SceneManager.Instance.EnableBackKeyEvent(true);
				});

				// These run as soon as Play returns, independent of the effect's completion
				// callback.
				SetEvolutionItem(_chara.characterId);
				viewModel.OnEvolution(_chara.characterId);
			};

			Network.Instance.GameServer.Send(
				PacketMessage.Create(304,
					new Dictionary<string, object>{
						{"character_id", _chara.characterId},
						{"item_id", _chara.GetEvolutionItemId()}
					},
				30
				)
			);
		}

		/// <summary>
		/// Reply to the request sent with id 304; on failure the loading overlay is hidden and the
		/// back key is enabled again.
		/// </summary>
		[PacketDispatch(304)]
		public PacketResult ReceiveEvolution(IMessage _msg)
		{
			if (!_msg.IsStateOK)
			{
				LoadingManager.Instance.HideLoading();
				SceneManager.Instance.EnableBackKeyEvent(true);
				return PacketResult.POPUP_FAILURE;
			}

			// The overlay is hidden after the callback has started the effect. The back key stays
			// locked until that effect completes.
			evolutionedAction.Invoke();
			LoadingManager.Instance.HideLoading();
			return PacketResult.SUCCESS;
		}
		
		/// <summary>
		/// Mirrors the evolution flow, but uses request 311 and the gacha reveal effect.
		/// </summary>
		public void Release(int _characterId)
		{
			SceneManager.Instance.EnableBackKeyEvent(false);
			LoadingManager.Instance.ShowLoading(1.0f);
			var chara = GameManager.Instance.charactersHolder.Get(_characterId, false);
			StartCoroutine(SendReleaseCoroutine(chara));
		}

		private IEnumerator SendReleaseCoroutine(Character _chara)
		{
			string uiAsseetPath = "Additional/Gacha/CommonPrefab/GachaEffectionUI";
			if (I18n.Instance.isJapanese == false)
			{
				uiAsseetPath = I18n.Instance.GetImagePathGlobal("Localized/global/UI/Gacha/GachaEffectionUI");
			}

			GameObject effectionUI = null;
			ResourceManager.Instance.GetAssetBundle(uiAsseetPath, AssetType.COMMON, true,
				(bundle) =>
				{
					effectionUI = (GameObject)ResourceManager.Instance.Fetch(uiAsseetPath);
				}
			);

			while (effectionUI == null)
			{
				yield return null;
			}

			releasedAction = null;
			releasedAction += () =>
			{
				// Builds a one-entry result in the shape CharacterEffectionGacha takes: the
				// character as new, with its initial star and the R rarity constant.
				var result = new JSONClass();
				result.Add("id", new JSONData(_chara.characterId));
				result.Add("is_new", new JSONData(true));
				result.Add("type", new JSONData(4));
				result.Add("star", new JSONData(_chara.initStar));
				result.Add("rarity", new JSONData(GachaUIView.RARITY_R));
				var results = new JSONClass();
				results.Add(result);

				var eventData = new CharacterEffectionGacha(0,
					GameObject.Find("Main Camera").GetComponent<Camera>(), effectionUI, results);

				var eff = GameObject.Find("CharacterEffectionInCharacter").GetComponent<CharacterEffection>();
				// The effect camera's pose is saved because FixEffectionCamera moves it; the
				// completion callback puts it back.
				Vector3 camPos = eff.effectionCamera.transform.position;
				Quaternion camRot = eff.effectionCamera.transform.rotation;

				// Runs alongside Play and waits until the effect has spawned its character actor.
				StartCoroutine(FixEffectionCamera(eff));

				eff.Play(eventData, true, () =>
				{
					eff.effectionCamera.transform.position = camPos;
					eff.effectionCamera.transform.rotation = camRot;

					MessageBox.Show(I18n.Instance.t("released_message", string.Empty));
					viewModel.SortCharaIcon.ActSort();
					SceneManager.Instance.EnableBackKeyEvent(true);
				});

				SetEvolutionItem(_chara.characterId);
				viewModel.OnEvolution(_chara.characterId);
			};

			Network.Instance.GameServer.Send(
				PacketMessage.Create(311,
					new Dictionary<string, object>{{"character_id", _chara.characterId}}, 30));
		}

		/// <summary>
		/// Polls each frame until the effect's actor has a controller. It then aims the model 10
		/// units above the effect camera, applies the model's scale from CharacterOffsetMaster, and
		/// moves the camera in front of it.
		/// </summary>
		private IEnumerator FixEffectionCamera(CharacterEffection _eff)
		{
			CharacterBaseController controller = null;
			while (controller == null)
			{
				if (_eff.characterActor == null || _eff.characterActor.controller == null)
				{
					yield return null;
					continue;
				}

				controller = _eff.characterActor.controller as CharacterBaseController;
			}

            Vector3 temp = _eff.effectionCamera.transform.position;
            controller.model.SetLookAt(temp.x, temp.y + 10, temp.z);
            controller.model.SetScale(GameManager.Instance.master.CharacterOffsetMaster.Data.GetCharacterOffset(controller.model.id).EffectionModelScale);
            controller.view.CameraMoveFront(_eff.effectionCamera, controller.model.info.aviation, 4.5f, new Vector3(0, 0.7f, 0f));
		}

		[PacketDispatch(311)]
		public PacketResult ReceiveRelease(IMessage _msg)
		{
			if (!_msg.IsStateOK)
			{
				LoadingManager.Instance.HideLoading();
				SceneManager.Instance.EnableBackKeyEvent(true);
				return PacketResult.POPUP_FAILURE;
			}

			// Invoked only when a release callback was prepared; the overlay is hidden either way.
			if (releasedAction != null)
			{
				releasedAction.Invoke();
			}

			LoadingManager.Instance.HideLoading();
			return PacketResult.SUCCESS;
		}

		public void Dispose()
		{
			// Removes the handler registered in Awake.
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
		}
	}
}
