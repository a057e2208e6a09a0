using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Tells the player a tapped article is sold out, and whether the shelf can be restocked by
	/// hand.
	/// </summary>
	public class ShopSoldoutPopup : MessagePopup
	{
		private const string TEXT_FILE_NAME = "shop";

		public static ShopSoldoutPopup Show(float _width, float _height)
		{
			return Create(_width, _height, (GameObject _gameObject) => {
				return _gameObject.AddComponent<ShopSoldoutPopup>();
			}) as ShopSoldoutPopup;
		}

		public void SetContents(ShopData _shopData)
		{
			string message = I18n.Instance.t("message_sold_out", TEXT_FILE_NAME);
			// A merchant that can be restocked by hand points at the refresh button instead.
			if (_shopData.resetContentType != 0)
			{
				message = I18n.Instance.t("message_sold_out_refresh", TEXT_FILE_NAME);
			}

			content = Instantiate(Resources.Load<MessagePopupUIView>("UI/Popup/MessagePopup"));
			content.transform.SetParent(contents.transform, false);
			content.Initialize(message, null, null, MessageBoxConst.MsgBoxButton.OK, this);
		}
	}
}
