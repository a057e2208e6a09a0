/*
 * Fills the item information header and description from one of two inputs. With a bare Item, the
 * icon, title, held amount and description come from the item. With ItemIcon.Contents, the
 * contents data supplies them, and the held count is read from the item or token holder by type.
 * The created icon is then moved into the header slot and enlarged.
 */
using UnityEngine;

namespace Saga
{
    public class ItemInformationUIView : MonoBehaviour
    {
        [SerializeField]
        ItemInformationHeaderUIView header;

        [SerializeField]
        ItemScrollDescriptionUIView description;

        /// <summary>
        /// Fixed enlargement applied to the icon after it is placed in the header.
        /// </summary>
        private const float ICON_SCALE = 1.3f;

        public void Initialize(Item _item, ItemIcon.Contents _itemContents)
        {
            ItemIcon icon = null;

            // On this branch _item must be non-null, because its id, name and description are
            // read.
            if (_itemContents == null)
            {
                // Itemで来た場合.
                icon = ItemHelper.CreateIcon(_item, ItemIcon.DefineParts.FRAME, false, false);
                // メソッド内でIDからItemを取得する仕組みになっており、効率は悪いがこれでも呼び出し可能.
                Item itemheld = GameManager.Instance.itemHolder.Get(_item.id);
                // The held amount comes from the holder's entry for this id, not from the passed
                // item.
                header.SetTextTitleAmount(_item.itemName, itemheld.amount.ToString());
                description.SetText(_item.description);
            }
            else {
                // アイコン設定.
                icon = ItemHelper.CreateIcon(_itemContents.type, _itemContents.id, _itemContents.amount, ItemIcon.DefineParts.FRAME, false);

                // 消費アイテムか、
                if (_itemContents.type == 3)
                {
                    Item itemheld = GameManager.Instance.itemHolder.Get(_itemContents.id);
                    header.SetTextTitleAmount(_itemContents.name, itemheld.amount.ToString());
                } // トークン?
                else if (_itemContents.type == 5)
                {
                    int tokenheld = GameManager.Instance.tokenHolder.Get(_itemContents.id);
                    tokenheld = tokenheld < 0 ? 0 : tokenheld; // トークンマスタに持ってない場合負の値を返却
                    header.SetTextTitleAmount(_itemContents.name, tokenheld.ToString());
                }
                else {
                    // Other types show only the title; haveText is not touched and keeps whatever
                    // it held before.
                    header.SetTextTitle(_itemContents.name);
                }
                description.SetText(_itemContents.description);
            }

            // アイコン設定.
            if (icon != null) {
                icon.transform.SetParent(header.icon.transform, false);
                icon.ChangeScale(ICON_SCALE);
            }
        }
    }
}
