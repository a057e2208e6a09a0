/*
 * Shows one inventory item's details in a view that receives the item, the inventory view and this
 * popup. Hide disposes the view before closing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga
{
    public class InventoryDetailPopup : Popup
    {
        InventoryDetailPopupUIView view;

        public static InventoryDetailPopup Show(float _width = 800f, float _height = 500f)
        {
            InventoryDetailPopup popup = Popup.Create(_width, _height, (GameObject _gameObject) => _gameObject.AddComponent<InventoryDetailPopup>()) as InventoryDetailPopup;
            return popup;
        }

        public void SetContents(Item _item, InventoryUIView _view)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("UI/Popup/InventoryDetailPopup"));
            go.transform.SetParent(contents.transform, false);
            view = go.GetComponent<InventoryDetailPopupUIView>();
            view.Show(_item, _view, this);
        }

        public override void Hide()
        {
            // SetContents must run before Hide, since view is used here without a null check.
            view.Dispose();
            base.Hide();
        }

        /// <summary>
        /// Calls the overriding Hide, so the view is disposed here too.
        /// </summary>
        public void BaseHide()
        {
            Hide();
        }
    }
}
