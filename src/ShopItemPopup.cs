using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Saga
{
	/// <summary>
	/// Purchase popup for one article: its name, icon and detail, the price against what the
	/// player holds, the characters that could equip it, and the buy button.
	/// </summary>
	public class ShopItemPopup : Popup
	{
		private const string PREFAB_NAME = "UI/Shop/ShopItemPopup";

		private UIShopItemContents view;

		public static ShopItemPopup Show(float _width, float _height)
		{
			return Create(_width, _height, (GameObject _gameObject) => {
				return _gameObject.AddComponent<ShopItemPopup>();
			}) as ShopItemPopup;
		}

		/// <summary>
		/// The buy button only calls _buyAction; the checks against what the player holds are the
		/// caller's. _isBuy only picks the price colour and the button background.
		/// </summary>
		public void SetContents(ShopItem _shopItem, List<Character> _equipmentableCharacters, UnityAction _buyAction, int _considerationHaveAmount, bool _isBuy)
		{
			GameObject viewObject = Instantiate(Resources.Load<GameObject>(PREFAB_NAME));
			viewObject.transform.SetParent(contents.transform, false);
			view = viewObject.GetComponent<UIShopItemContents>();

			Item item = Item.Create(_shopItem.contentId, _shopItem.contentAmount);
			view.itemName.text = item.itemName;
			view.detail.text = item.description;

			// Amount already held of the article; equipment is not counted, so its line is hidden.
			bool isEquipment = ResourceManager.JudgeItemCategory(_shopItem.contentId) == ResourceManager.ITEM_RES_CATEGORY.EQUIP;
			view.held.gameObject.SetActive(!isEquipment);
			if (!isEquipment)
			{
				view.held.text = string.Format(I18n.Instance.t("amount_num"), GameManager.Instance.itemHolder.Get(_shopItem.contentId).amount);
			}

			view.price.text = _shopItem.sellContentAmount.ToString("#,0");
			if (!_isBuy)
			{
				view.price.SetColor(StyledText.COLORS.STYLE_F);
			}
			view.considerationAmount.text = _considerationHaveAmount.ToString("#,0");

			ItemIcon priceIcon = ItemHelper.CreateIcon(_shopItem.sellContentType, _shopItem.sellContentId, 0, ItemIcon.DefineParts.NONE);
			priceIcon.transform.SetParent(view.iconTokenParent, false);
			ItemIcon haveIcon = ItemHelper.CreateIcon(_shopItem.sellContentType, _shopItem.sellContentId, 0, ItemIcon.DefineParts.NONE);
			haveIcon.transform.SetParent(view.considerationIconTokenParent, false);

			if (isEquipment)
			{
				Equipment equipment = Equipment.Create(new Dictionary<string, object>()
				{
					{"equipment_id", _shopItem.contentId},
					{"star", _shopItem.star},
					{"equipment_type", _shopItem.equipmentType},
				});
				EquipmentIcon equipmentIcon = EquipmentHelper.CreateIcon(equipment, EquipmentIcon.DefineParts.SIMPLE_ICON, false);
				equipmentIcon.ChangeSize(ShopConst.ICON_SIZE);
				equipmentIcon.transform.SetParent(view.IconCenter, false);
			}
			else
			{
				ItemIcon itemIcon = ItemHelper.CreateIcon(item, ItemIcon.DefineParts.AMOUNT_FRAME, false);
				itemIcon.transform.SetParent(view.IconCenter, false);
			}

			// The characters waiting for this orb are shown under the detail.
			view.invDetail.SetActive(_equipmentableCharacters != null && _equipmentableCharacters.Count > 0);
			if (_equipmentableCharacters != null)
			{
				foreach (Character character in _equipmentableCharacters)
				{
					CharacterRawIcon icon = CharacterHelper.CreateIcon(character, CharacterRawIcon.DefineParts.SIMPLE_ICON);
					icon.transform.SetParent(view.invDetail.transform, false);
				}
			}

			view.buttonBuyBgOn.SetActive(_isBuy);
			view.buttonBuyBgOff.SetActive(!_isBuy);
			view.buttonBuy.onClick.RemoveAllListeners();
			view.buttonBuy.onClick.AddListener(() =>
			{
				SoundPlayer.Instance.PlayButtonOK();
				_buyAction();
			});
		}
	}
}
