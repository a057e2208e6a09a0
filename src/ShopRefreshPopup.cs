using System;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Asks whether to restock the merchant's shelf now, showing the refresh cost and what the
	/// player holds of that currency. OK hands over to the refresh action.
	/// </summary>
	public class ShopRefreshPopup : MessagePopup
	{
		private const string TEXT_FILE_NAME = "shop";
		private bool isHidden = false;

		public static ShopRefreshPopup Show(float _width, float _height)
		{
			return Create(_width, _height, (GameObject _gameObject) => {
				return _gameObject.AddComponent<ShopRefreshPopup>();
			}) as ShopRefreshPopup;
		}

		/// <summary>
		/// Cancel and the outside tap only close; the refresh action hides this popup itself.
		/// </summary>
		public void SetContents(ShopData _shopData, Action _refreshAction, Token _token)
		{
			int haveAmount = 0;
			string currencyName = string.Empty;
			switch (_shopData.resetContentType)
			{
				case CommonConst.CONTENT_TYPE_MANA:
					haveAmount = GameManager.GetPlayer().mana;
					currencyName = I18n.Instance.t("mana", string.Empty);
					break;
				case CommonConst.CONTENT_TYPE_GEM:
					haveAmount = GameManager.GetPlayer().gem;
					currencyName = I18n.Instance.t("gem", string.Empty);
					break;
				case CommonConst.CONTENT_TYPE_TOKEN:
					haveAmount = _token.Get(_shopData.resetContentId);
					currencyName = Token.GetTokenName(_shopData.resetContentId);
					break;
			}
			// An unknown token balance is -1 and is shown as 0.
			haveAmount = Mathf.Max(haveAmount, 0);

			string message = string.Format(I18n.Instance.t("confirm_refresh", TEXT_FILE_NAME),
				currencyName, _shopData.resetContentAmount.ToString("#,0"), haveAmount.ToString("#,0"));

			content = Instantiate(Resources.Load<MessagePopupUIView>("UI/Popup/MessagePopup"));
			content.transform.SetParent(contents.transform, false);
			content.Initialize(message, null, (MessageBoxConst.MsgBoxResult _result) =>
			{
				if (_result == MessageBoxConst.MsgBoxResult.OK)
				{
					_refreshAction();
				}
			}, MessageBoxConst.MsgBoxButton.OK_CANCEL, this);
		}

		/// <summary>
		/// The scene hides this popup when the refresh starts and the OK button hides it again, so
		/// only the first call closes it.
		/// </summary>
		public override void Hide()
		{
			if (isHidden)
			{
				return;
			}
			isHidden = true;
			base.Hide();
		}
	}
}
