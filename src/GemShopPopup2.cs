/*
 * Wraps an existing UINewGemShop in a popup sized 1080 by 645. SetContents moves the shop's
 * GameObject into the popup's contents and sets the shop's uiRoot to the given root. Show then
 * parents the popup itself under that same root.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class GemShopPopup2 : Popup {
		private GameObject content;
		private static float width = 1080f;
		private static float height = 645f;
		public static string gemShopPath = "Additional/UI/Purchase/GemShop2";
		private UINewGemShop uiGemShop;

		public static GemShopPopup2 Show(UINewGemShop _gemShop, Transform _uiRoot) {
			GemShopPopup2 popup = Popup.Create(width, height, (GameObject _gameObject) => {
				return _gameObject.AddComponent<GemShopPopup2>();
			}, false) as GemShopPopup2;
			popup.SetContents(_gemShop, _uiRoot);

			popup.transform.SetParent(_uiRoot, false);
			return popup;
		}

		public void SetContents(UINewGemShop _gemShop, Transform _uiRoot) {
			content = _gemShop.gameObject;
			content.transform.SetParent(contents.transform, false);

			uiGemShop = _gemShop;
			uiGemShop.uiRoot = _uiRoot;
		}
	}
}
