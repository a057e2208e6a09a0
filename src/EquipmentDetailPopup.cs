/*
 * Shows equipment details. Show only builds the popup and stores the close callback, so the caller
 * must call SetContents before using the view-based setters, and must parent the popup itself.
 * SetContents loads the layout prefab, picks up the optional buttons, initializes the view with an
 * icon, disables enhancing and evolving for some material types, and wires the favorite action
 * when a requester is given. Hide runs the callback before closing, while Close closes without it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Saga
{
	public class EquipmentDetailPopup : Popup
	{
		protected Equipment data;
		protected EquipmentDetailUIView view;
		protected Button enhanceButton;
		protected Button evolutionButton;
		protected Button favoriteButton;
		protected EquipmentIcon icon;
		private System.Action resultCallback;


		public static EquipmentDetailPopup Show(System.Action _resultCallback = null)
		{
			EquipmentDetailPopup popup = Popup.Create(720f, 640f, (_gameObject) => {
				return _gameObject.AddComponent<EquipmentDetailPopup>();
			}) as EquipmentDetailPopup;
			// Show sets no parent and no contents; SetEnhanceAction, SetEvolutionAction and
			// SetFavoriteStatus reach the view, which SetContents creates.
			popup.resultCallback = _resultCallback;

			return popup;
		}

		public void SetContents
		(
			Equipment _data,
			EquipmentRequester _requester = null,
			bool _isOtherPlayer = false,
			bool _viewFavorite = true
		)
		{
			data = _data;

			string assetPath = "UI/Popup/EquipmentDetail";
			GameObject asset = Resources.Load<GameObject>(assetPath);

			GameObject obj = UnityEngine.Object.Instantiate(asset);
			obj.transform.SetParent(contents.transform, false);

			// ボタン
			Transform button;
			// Each button is optional; when one is missing its field stays null, and the disable
			// methods check for null.
			button = obj.transform.Find("ButtonEnhance");
			if (button != null)
			{
				enhanceButton = button.GetComponent<Button>();
			}

			button = obj.transform.Find("ButtonEvolution");
			if (button != null)
			{
				evolutionButton = button.GetComponent<Button>();
			}

			button = obj.transform.Find("ButtonFavorite");
			if (button != null)
			{
				favoriteButton = button.GetComponent<Button>();
			}

			view = obj.GetComponent<EquipmentDetailUIView>();
			view.Initilize(data, _isOtherPlayer, false, _viewFavorite);

			icon = EquipmentHelper.CreateIcon(data, EquipmentIcon.DefineParts.ICON);
			view.SetIcon(icon.gameObject);

			// アイテムと特殊武器は無効
			switch (_data.materialType)
			{
				case (int)Equipment.MatrialTypes.ITEM:
				case (int)Equipment.MatrialTypes.EVENT_ITEM:
				case (int)Equipment.MatrialTypes.SPECIAL_WEAPON:
					DisableEnhanceButton();
					DisableEvolutionButton();
					break;
			}

			// With no requester there is no way to send a favorite change, so the favorite button
			// is hidden when it exists.
			if (_requester == null)
			{
				if (favoriteButton != null)
				{
					favoriteButton.gameObject.SetActive(false);
				}
			}
			else
			{
				view.SetFavoriteAction(() => {
					// Each press starts a separate coroutine that sends its own favorite request.
					StartCoroutine(FavoriteCoroutine(_data, _requester));
				});
			}
		}

		private IEnumerator FavoriteCoroutine(Equipment _equipment, EquipmentRequester _requester)
		{
			LoadingManager.Instance.ShowLoading(1f);

			// Favorite通信開始
			_requester.FavoriteEquipment(_equipment);
			// Polls once per frame until the requester stops waiting.
			while (_requester.waiting)
			{
				yield return null;
			}

			if (_requester.state == (int)IServerRequester.State.SUCCESS)
			{
				// After a success the new favorite flag is read back from the shared equipment
				// holder by id. On failure the shown status is left as it was, and the loading
				// overlay is hidden in both cases.
				Equipment favoriteEquipment = GameManager.Instance.equipmentHolder.Get(_equipment.id);
				SetFavoriteStatus(favoriteEquipment.favorite);
			}

			LoadingManager.Instance.HideLoading();
		}

		public void SetEnhanceAction(UnityEngine.Events.UnityAction _action)
		{
			view.SetEnhanceAction(_action);
		}

		public void SetEvolutionAction(UnityEngine.Events.UnityAction _action)
		{
			view.SetEvolutionAction(_action);
		}

		public void DisableEnhanceButton()
		{
			if (enhanceButton != null)
			{
				enhanceButton.interactable = false;
			}
		}

		public void DisableEvolutionButton()
		{
			if (evolutionButton != null)
			{
				evolutionButton.interactable = false;
			}
		}

		public void SetFavoriteStatus(bool _bool)
		{
			view.SetFavoriteStatus(_bool);
		}

		public override void Hide()
		{
			// The callback runs on every Hide, before the base class closes the popup.
			if (resultCallback != null)
			{
				resultCallback();
			}

			base.Hide();
		}

		//----------------------------------------------------------------------
		// Public
		//----------------------------------------------------------------------
		public void Close()
		{
			// Closes without running resultCallback, unlike Hide.
			base.Hide();
		}

	}
}
