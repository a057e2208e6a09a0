/*
 * Popup, 570x620 by default, that shows one item's information from either an Item or an
 * ItemIcon.Contents.
 */
using UnityEngine;

namespace Saga
{
    public class ItemInformationPopup : Popup
    {
        /// <summary>
        /// コンテンツのスクロー ビューにプレハブを置き換えます.
        /// </summary>
        public static ItemInformationPopup Show(float _width = 570f, float _height = 620f)
        {
            ItemInformationPopup popup = Popup.Create(_width, _height, (GameObject _gameObject) => _gameObject.AddComponent<ItemInformationPopup>()) as ItemInformationPopup;
            return (popup);
        }

        /// <summary>
        /// The view reads _itemContents when it is non-null and otherwise reads _item, so at least
        /// one of them must be given.
        /// </summary>
        public void SetContents(Item _item = null, ItemIcon.Contents _itemContents = null)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("UI/Popup/ItemInformation"));
            go.transform.SetParent(contents.transform, false);
            ItemInformationUIView view = go.GetComponent<ItemInformationUIView>();
            view.Initialize(_item, _itemContents);
        }
    }
}
