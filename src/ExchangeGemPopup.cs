/*
 * Wraps the crystal-to-gem exchange view in a popup. SetContents loads the view prefab, gives it
 * the popup's parent as the root for the popups it opens, and starts its initialization. Hide
 * disposes the view first, which unregisters its packet handler, and then closes.
 */
using UnityEngine;

namespace Saga
{
    public class ExchangeGemPopup : Popup
    {
        public static string exchangeGemPopupPath = "UI/Popup/ExchangeGem";
        private ExchangeGemUIView uiPopupExchangeGem;

        public static ExchangeGemPopup Show()
        {
            var popup = Create(600f, 450f, (_gameObject) => _gameObject.AddComponent<ExchangeGemPopup>()) as ExchangeGemPopup;

            return popup;
        }

        public void SetContents()
        {
            var content = Instantiate(Resources.Load<GameObject>(exchangeGemPopupPath));
            content.transform.SetParent(contents.transform, false);
            uiPopupExchangeGem = content.GetComponent<ExchangeGemUIView>();

            uiPopupExchangeGem.SetUIRoot(this.transform.parent);
            uiPopupExchangeGem.Initialize();
        }

        public override void Hide()
        {
            if (uiPopupExchangeGem != null)
            {
                uiPopupExchangeGem.Dispose();
            }

            base.Hide();
        }
    }
}
