using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// Offers to trade in the listed surplus items on entering a merchant: one row per item and
	/// what the whole lot fetches. OK hands over to the redeem action.
	/// </summary>
	public class ShopRedeemPopup : Popup
	{
		private const string TEXT_FILE_NAME = "shop";
		private const string PREFAB_NAME = "UI/Shop/ShopRedeem";
		private const string ROW_PREFAB_NAME = "UI/Shop/UIRedeemItem";

		private bool isHidden = false;

		public static ShopRedeemPopup Show(float _width, float _height)
		{
			return Create(_width, _height, (GameObject _gameObject) => {
				return _gameObject.AddComponent<ShopRedeemPopup>();
			}) as ShopRedeemPopup;
		}

		/// <summary>
		/// The prefab must hold "TextMessage", "ItemList", "TextTotal", "OkButton" and
		/// "CancelButton". Soul items (merchant sell type 5) fetch tokens, the others mana.
		/// </summary>
		public void SetContents(ShopData _shopData, List<Item> _items, UnityAction _redeemAction)
		{
			GameObject contentObject = Instantiate(Resources.Load<GameObject>(PREFAB_NAME));
			contentObject.transform.SetParent(contents.transform, false);

			contentObject.transform.FindChild("TextMessage").GetComponent<Text>().text = I18n.Instance.t("message_redeem", TEXT_FILE_NAME);

			int total = 0;
			Transform itemList = contentObject.transform.FindChild("ItemList");
			foreach (Item item in _items)
			{
				GameObject row = Instantiate(Resources.Load<GameObject>(ROW_PREFAB_NAME));
				row.transform.SetParent(itemList, false);
				row.GetComponent<UIRedeemItem>().Initialize(item);

				total += (_shopData.sellContentType == CommonConst.CONTENT_TYPE_TOKEN ? item.convertTokenAmount : item.sellPrice) * item.amount;
			}
			contentObject.transform.FindChild("TextTotal").GetComponent<Text>().text = total.ToString("#,0");

			contentObject.transform.FindChild("OkButton").GetComponent<Button>().onClick.AddListener(() =>
			{
				SoundPlayer.Instance.PlayButtonOK();
				_redeemAction();
			});
			contentObject.transform.FindChild("CancelButton").GetComponent<Button>().onClick.AddListener(() =>
			{
				SoundPlayer.Instance.PlayButtonCancel();
				Hide();
			});
		}

		/// <summary>
		/// The scene hides this popup once the trade-in is done; only the first call closes it.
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
