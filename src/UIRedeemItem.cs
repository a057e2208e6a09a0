/*
 * Shows a redeemed item's name, its amount through the "amount_num" format string, and a framed
 * icon created for the item, scaled to 0.8 and placed under transformIcon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class UIRedeemItem : MonoBehaviour
    {
        [SerializeField]
        private Text textName;

        [SerializeField] 
        private Text textAmount;

        [SerializeField] 
        private Transform transformIcon;

        public UIRedeemItem()
        {
        }

        public void Initialize(Item _item)
        {
            textName.text = _item.itemName;

            textAmount.text = string.Format(I18n.Instance.t("amount_num"), _item.amount);

            ItemIcon _itemIcon = ItemHelper.CreateIcon(_item, ItemIcon.DefineParts.FRAME);
            _itemIcon.ChangeScale(0.8f);
            _itemIcon.transform.SetParent(transformIcon, false);
        }
    }
}
