/*
 * Places an existing UIGemShop3 inside a popup sized 1200 by 590. The shop's GameObject is moved
 * into the popup's contents and its uiRoot is set to the given transform. After that, Show
 * attaches the popup under the same transform.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class GemShopPopup3 : Popup {
		private GameObject content;
		private static float width = 1200f;
		private static float height = 590f;
		public static string gemShopPath = "Additional/UI/Purchase/GemShop3";
		private UIGemShop3 uiGemShop;

		public static GemShopPopup3 Show(UIGemShop3 _gemShop, Transform _uiRoot) {
			GemShopPopup3 popup = Popup.Create(width, height, (GameObject _gameObject) => {
				return _gameObject.AddComponent<GemShopPopup3>();
			}, false) as GemShopPopup3;
			popup.SetContents(_gemShop, _uiRoot);

			popup.transform.SetParent(_uiRoot, false);
			return popup;
		}

		public void SetContents(UIGemShop3 _gemShop, Transform _uiRoot) {
			content = _gemShop.gameObject;
			content.transform.SetParent(contents.transform, false);

			uiGemShop = _gemShop;
			uiGemShop.uiRoot = _uiRoot;
		}
	}
}
