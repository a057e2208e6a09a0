using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// One product tile of the gem shop: icon, gems with bonus, the store's price, and a button
	/// that asks the shop to buy it.
	/// </summary>
	public class UIGemShopPanel : MonoBehaviour
	{
		[SerializeField]
		private Image iconImage;
		[SerializeField]
		private Text textGem;
		[SerializeField]
		private Text textBonus;
		[SerializeField]
		private Text textPrice;
		[SerializeField]
		private Button button;

		public GemShopItem data { get; private set; }

		public void SetData(GemShopItem _data, IUIGemShop _shop)
		{
			data = _data;

			textGem.text = data.Gem.ToString("#,0");
			// The bonus line shows only when there is one.
			textBonus.gameObject.SetActive(0 < data.Bonus);
			textBonus.text = data.Bonus.ToString("#,0");
			textPrice.text = data.LocalizedPrice;

			string imagePath = ResourceManager.GetPurchaseAssetPath(data.ProductId);
			ResourceManager.Instance.GetAssetBundle(imagePath, AssetType.SPRITESHEET, false, (Object _asset) =>
			{
				// The tile may be gone when the load ends.
				if (iconImage != null)
				{
					iconImage.sprite = ResourceManager.Instance.FetchPurchaseIcon(data.ProductId);
				}
			}, false);

			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() =>
			{
				SoundPlayer.Instance.PlayButtonOK();
				_shop.SelectBuy(data.ProductId);
			});
		}
	}
}
