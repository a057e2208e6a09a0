/*
 * Creates a 600 by 500 popup and attaches it to parent. It then fills the popup's contents
 * asynchronously with the confirmation view prefab, passing on the scene and the chosen item.
 */
using UnityEngine;

namespace Saga
{
	public class SelectTicketConfirmPopup : Popup
	{
		const string popupPrefabPath = "Additional/SelectTicket/SelectTicketConfirmPopupView";

		public static SelectTicketConfirmPopup Show(Transform parent, SelectTicketMain main, SelectTicketItemData item)
		{
			SelectTicketConfirmPopup itemPopup = Create(600, 500, _gameObject => _gameObject.AddComponent <SelectTicketConfirmPopup>()) as SelectTicketConfirmPopup;
			itemPopup.SetView(main, item);
			itemPopup.transform.SetParent(parent, false);
			return itemPopup;
		}

		private void SetView(SelectTicketMain main, SelectTicketItemData itemData)
		{
			Singleton<ResourceManager>.Instance.GetAssetBundle(
					popupPrefabPath, AssetType.COMMON, false, (_obj) => {
						// The bundle can finish loading after the popup or its contents are gone.
						// The view is built and the popup shown only when both still exist and the
						// loaded object is a GameObject.
						if (this == null || contents == null)
						{
							return;
						}
						if (_obj == null || _obj as GameObject == null)
						{
							return;
						}
						var newObj = GameObject.Instantiate(_obj as GameObject);
						SelectTicketConfirmPopupView itemPopup = newObj.GetComponent<SelectTicketConfirmPopupView>();
						itemPopup.transform.SetParent(contents.transform, false);
						itemPopup.Initialize(main, itemData, this);
						SetActivePopup(true);
					}
				);
		}
	}
}
