/*
 * One product tile in a shop. Initialize fills the tile from a ShopItem. The name comes from the
 * equipment or item text file, depending on the content id's category. The tile also gets the
 * price with the sell-currency icon, an equipment or item icon, and the discount, sold-out and
 * featured state. Taps on the tile or its icon all go through NotifyClick, which opens ShopMain's
 * purchase popup unless the item is already bought. A long press on an equipment icon instead
 * fetches the equipment's full information and shows a detail popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

namespace Saga
{
    public class UIShopItem : MonoBehaviour
    {
        [SerializeField]
        private StyledText textName;

        [SerializeField]
        private StyledText textPrice;

        [SerializeField] 
        private Transform transIconItem;

        [SerializeField] 
        private Transform transIconToken;

        [SerializeField]
        private Button button;

        [SerializeField] 
        private GameObject soldOut;

        [SerializeField]
        private Button buttonSoldOut;

        [SerializeField]
        private GameObject discount;

        [SerializeField]
        private Text textDiscount;

        [SerializeField]
        private GameObject iconEquipmentable;

        [SerializeField]
        private GameObject iconRecommend;

        [SerializeField]
        private Image imageBase;
        [SerializeField]
        private Sprite spriteBaseNormal;

        [SerializeField]
        private Sprite spriteBaseRecoomend;

        [SerializeField]
        private Image bgPrice;
        [SerializeField]
        private Sprite bgPriceNormal;

        [SerializeField]
        private Sprite bgPriceeRecoomend;

        private ShopMain main;

        /// <summary>
        /// NotifyClick reads this when clicked, so the tile has to be initialized before it can
        /// receive clicks.
        /// </summary>
        private ShopItem shopItem;

        /// <summary>
        /// 初期化処理.
        /// </summary>
        /// <param name="_shopItem">商品情報.</param>
        /// <param name="isBuy">true: 購入可能.</param>
        public void Initialize(ShopItem _shopItem, bool isBuy, ShopMain _main)
        {
            shopItem = _shopItem;
            main = _main;

            // Old item icons are cleared because the tile is reused. Token icons under
            // transIconToken are cleared as well.
            foreach (Transform child in transIconItem)
            {
                Destroy(child.gameObject);
            }
            foreach (Transform child in transIconToken)
            {
                Destroy(child.gameObject);
            }

            // The category comes only from contentId; the same check below decides whether an
            // equipment or an item icon is built.
            if(ResourceManager.JudgeItemCategory(_shopItem.contentId) == ResourceManager.ITEM_RES_CATEGORY.EQUIP)
            {
                textName.text = I18n.Instance.t("name_" + _shopItem.contentId, "equipment");
            }
            else
            {
                textName.text = I18n.Instance.t("name_" + _shopItem.contentId, "item");
            }

            // 価格
            textPrice.text = _shopItem.sellContentAmount.ToString("#,0");
            if(!isBuy)
            {
                textPrice.SetColor(StyledText.COLORS.STYLE_F);
            }

            // コンテンツエメラド
            ItemIcon _iconToken = ItemHelper.CreateIcon(_shopItem.sellContentType, _shopItem.sellContentId,
                0, ItemIcon.DefineParts.NONE);
            _iconToken.transform.SetParent(transIconToken, false);

            // 商品
            switch(ResourceManager.JudgeItemCategory(_shopItem.contentId))
            {
                case ResourceManager.ITEM_RES_CATEGORY.EQUIP:
                    // A temporary Equipment is built from the id, star and type only to draw the
                    // icon.
                    Equipment _equipment = Equipment.Create(new Dictionary<string, object>()
                    {
                        {"equipment_id", _shopItem.contentId},
                        {"star",         _shopItem.star},
                        {"equipment_type", _shopItem.equipmentType},
                    });

                    // A tap on this icon goes to NotifyClickEquipment and then to NotifyClick; a
                    // long press goes to NotifyClickedEquipmentIcon.
                    EquipmentIcon _iconEquipment = EquipmentHelper.CreateIcon(_equipment, 
                        EquipmentIcon.DefineParts.SIMPLE_ICON, NotifyClickEquipment, true);
                    _iconEquipment.ChangeSize(ShopConst.ICON_SIZE);
                    _iconEquipment.EnableChangeScale(false);                    
                    _iconEquipment.SetLongPressAction(NotifyClickedEquipmentIcon);
                    _iconEquipment.transform.SetParent(transIconItem, false);
                    break;
                default:
                    Item _item = Item.Create(_shopItem.contentId, _shopItem.contentAmount);
                    // The item's amount appears on the icon through AMOUNT_FRAME; a tap calls
                    // NotifyClick, which ignores the Item it is given.
                    ItemIcon _iconItem = ItemHelper.CreateIcon(_item, ItemIcon.DefineParts.AMOUNT_FRAME, NotifyClick, true);

                    _iconItem.EnableChangeScale(false);
                    _iconItem.transform.SetParent(transIconItem, false);
                    break;
            }

            //割引率
            textDiscount.text = string.Format(I18n.Instance.t("percent_with_num"), _shopItem.discountRate);
            // The discount text is always filled in, but its badge shows only for a non-zero rate.
            discount.SetActive(_shopItem.discountRate != 0);

            //売り切れ
            soldOut.SetActive(_shopItem.isBought);

            iconRecommend.SetActive(_shopItem.isFeature);
            imageBase.sprite = _shopItem.isFeature ? spriteBaseRecoomend : spriteBaseNormal;
            bgPrice.sprite = _shopItem.isFeature ? bgPriceeRecoomend : bgPriceNormal;

            //装備可能
            iconEquipmentable.SetActive(false);
        }

        public void OnClick()
        {
            NotifyClick();
        }

        public void NotifyClickEquipment( Equipment _equipment )
        {
            NotifyClick();
        }

        /// <summary>
        /// 商品がクリックされた時の処理.
        /// </summary>
        public void NotifyClick( Item _item = null)
        {
            // Bought items only play the cancel sound; otherwise the purchase popup is opened
            // through ShopMain before the OK sound.
            if(!shopItem.isBought)
            {
                main.ShowPopup(shopItem);
                SoundPlayer.Instance.PlayButtonOK();
            }
            else
            {
                SoundPlayer.Instance.PlayButtonCancel();
            }
        }
        
        /// <summary>
        /// 売り切れボタン取得.
        /// </summary>
        /// <returns>ボタン.</returns>
        public Button GetButtonSoldOut()
        {
            return buttonSoldOut;
        }

        /// <summary>
        /// 装備可能アイコンを有効にする.
        /// </summary>
        public void EnableEquipmentable()
        {
            iconEquipmentable.SetActive(true);
        }

        /// <summary>
        /// アイコンをクリックした時の処理.
        /// </summary>
        public void NotifyClickedEquipmentIcon(EquipmentIcon _icon, Equipment _equipment)
        {
            // The UIRoot object is looked up by name only once the equipment information has
            // arrived. The popup is then queued through AddImmediately with a factory that parents
            // it under UIRoot and returns its GameObject.
            _equipment.GetInformation(_equipment.equipmentId, (equipment) =>
            {
                var UIRoot = GameObject.Find("UIRoot").transform;
                PopupManager.Instance.AddImmediately(() =>
                {
                    // 詳細表示
                    var popup = EquipmentDetailPopup.Show(null);
                    popup.SetContents(equipment, null, true, true);
                    popup.gameObject.transform.SetParent(UIRoot.transform, false);
                    return popup.gameObject;
                });
            });
            
        }
    }
}
