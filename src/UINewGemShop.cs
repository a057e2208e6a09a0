using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// The gem shop view driven by PaymentManager: one tile per product the store offers, the
	/// loading overlay while the store works, and the purchase confirmation. Whether a purchase
	/// went through is only ever the store's and the server's answer, passed in FinishPurchase.
	/// </summary>
	public class UINewGemShop : MonoBehaviour, IUIGemShop
	{
		private const string TEXT_FILE_NAME = "purchase_data";

		[SerializeField]
		private Transform panelRoot;
		[SerializeField]
		private UIGemShopPanel panelDefault;
		[SerializeField]
		private GameObject goNoItem;

		/// <summary>
		/// Where popups of this shop are put; set by the popup that shows the shop.
		/// </summary>
		public Transform uiRoot;

		protected List<UIGemShopPanel> panels = new List<UIGemShopPanel>();

		protected virtual void Awake()
		{
			panelDefault.gameObject.SetActive(false);
			goNoItem.SetActive(false);
		}

		public void StartInitialize()
		{
			LoadingManager.Instance.ShowLoading();
		}

		public void FinishInitialize(bool successfull)
		{
			LoadingManager.Instance.HideLoading();
		}

		public void SetNoItem()
		{
			goNoItem.SetActive(true);
		}

		/// <summary>
		/// Rebuilds the tiles from the active products in SortNo order.
		/// </summary>
		public virtual void SetItemData(List<GemShopItem> itemList)
		{
			for (int i = 0; i < panels.Count; i++)
			{
				Destroy(panels[i].gameObject);
			}
			panels.Clear();

			List<GemShopItem> activeItems = itemList.FindAll(x => x.IsActive);
			activeItems.Sort((a, b) => a.SortNo - b.SortNo);

			goNoItem.SetActive(activeItems.Count == 0);
			for (int i = 0; i < activeItems.Count; i++)
			{
				UIGemShopPanel panel = Instantiate(panelDefault);
				panel.transform.SetParent(panelRoot, false);
				panel.gameObject.SetActive(true);
				panel.SetData(activeItems[i], this);
				panels.Add(panel);
			}
		}

		/// <summary>
		/// This shop shows every product at once, so tabs are ignored.
		/// </summary>
		public virtual void SetTabInfo(List<GemShopTabInfo> tabList)
		{
		}

		public virtual void SetActiveTab(int tabId)
		{
		}

		public virtual void FinishGetProductInfo()
		{
		}

		public void StartPurchase()
		{
			LoadingManager.Instance.ShowLoading();
		}

		/// <summary>
		/// A failure tells an already owned product apart from any other failure.
		/// </summary>
		public void FinishPurchase(bool successfull, bool isOwned)
		{
			LoadingManager.Instance.HideLoading();

			string key = "purchase_failed";
			if (successfull)
			{
				key = "purchase_succeeded";
			}
			else if (isOwned)
			{
				key = "purchase_owned";
			}
			MessagePopup.Show(uiRoot, I18n.Instance.t(key, TEXT_FILE_NAME));
		}

		public void StartRestore()
		{
			LoadingManager.Instance.ShowLoading();
		}

		public void FinishRestore(bool successfull)
		{
			LoadingManager.Instance.HideLoading();
			MessagePopup.Show(uiRoot, I18n.Instance.t(successfull ? "restore_succeeded" : "restore_nothing", TEXT_FILE_NAME));
		}

		/// <summary>
		/// Opens the confirmation for the product; its purchase button hands the product id to
		/// PaymentManager.
		/// </summary>
		public void SelectBuy(string productID)
		{
			UIGemShopPanel panel = panels.Find(x => x.data.ProductId == productID);
			if (panel == null)
			{
				return;
			}

			PurchaseConfirmPopup popup = PurchaseConfirmPopup.Show();
			popup.transform.SetParent(uiRoot, false);
			popup.SetPurchaseContents(panel.data, PaymentManager.Instance.Purchase);
		}
	}
}
