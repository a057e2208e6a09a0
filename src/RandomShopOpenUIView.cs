/*
 * Fills the shop-open texts and handles the two buttons: OK loads the shop scene for the stored
 * id, and cancel closes the owning popup. Initialize must run first, since it sets both the id and
 * the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class RandomShopOpenUIView : MonoBehaviour {
		private const string TEXT_FILE_NAME = "shop";
		[SerializeField]
		private Text textCancel;
		[SerializeField]
		private Text textOk;
		[SerializeField]
		private Text textBody;
		[SerializeField]
		private Text textTitle;
		private int shopId;
		private RandomShopOpenPopup popup;

		public void Initialize( int _shopId, RandomShopOpenPopup _popup ) {
			shopId = _shopId;
			popup = _popup;
			// For id 3 the key is shop_name_3, and the resulting name fills the placeholder in the
			// title, body and OK texts.
			string name = I18n.Instance.t( "shop_name_" + _shopId, TEXT_FILE_NAME );
			textTitle.text = string.Format( I18n.Instance.t( "appear_shop_with_name", TEXT_FILE_NAME ), name );
			textBody.text = string.Format( I18n.Instance.t( "appear_shop_detail_with_name", TEXT_FILE_NAME ), name );
			textOk.text = string.Format( I18n.Instance.t( "button_to_shop_with_name", TEXT_FILE_NAME ), name );
			textCancel.text = I18n.Instance.t( "button_later", TEXT_FILE_NAME );
		}

		public void OnOk() {
			SceneManager.Instance.LoadScene( SceneManager.SceneId.SHOP, shopId );
		}

		public void OnCancel() {
			// BaseHide still checks the popup's isReady flag, so cancel does nothing while the
			// popup is initializing.
			popup.BaseHide();
		}
	}
}
