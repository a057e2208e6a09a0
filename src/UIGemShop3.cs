/*
 * Tabbed gem shop built on UINewGemShop. SetTabInfo clones one tab per tab info, sorted by order,
 * skipping tabs that no panel references. RefreshTab keeps a valid selected tab and shows only the
 * panels whose TabId matches it. FinishGetProductInfo and every tab click trigger RefreshTab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Saga
{
	public class UIGemShop3 : UINewGemShop
	{
		[SerializeField]
		Transform tabRoot;
		[SerializeField]
		UIGemShopTab tabDefault;

		List<UIGemShopTab> tabs = new List<UIGemShopTab>();
		List<GemShopTabInfo> tabInfoList = new List<GemShopTabInfo>();
		List<GemShopItem> itemList = new List<GemShopItem>();
		/// <summary>
		/// A value of 0 means no tab is chosen; RefreshTab then picks the lowest-order tab.
		/// </summary>
		int activeTabId = 0;

		protected override void Awake()
		{
			base.Awake();
			// The template stays hidden; only its clones are shown.
			tabDefault.gameObject.SetActive(false);
		}

		public override void SetItemData(List<GemShopItem> itemList)
		{
			base.SetItemData(itemList);
			this.itemList = itemList;
		}

		public override void SetTabInfo(List<GemShopTabInfo> tabInfoList)
		{
			this.tabInfoList = tabInfoList;
			for (int i = 0; i < tabs.Count; i++)
			{
				Destroy(tabs[i].gameObject);
			}
			tabs.Clear();
			// Sorts the caller's list in place, by ascending order.
			tabInfoList.Sort((GemShopTabInfo a, GemShopTabInfo b) => {
				return a.order - b.order;
			});

			// Activated just while cloning so the clones start active, then hidden again.
			tabDefault.gameObject.SetActive(true);

			for (int i = 0; i < tabInfoList.Count; i++)
			{
				if(panels.Count(x => x.data.TabId == tabInfoList[i].tabId) <= 0)
					continue;

				var newTab = Instantiate(tabDefault);
				newTab.transform.SetParent(tabRoot, false);
				newTab.SetData(tabInfoList[i]);

				newTab.onClick += (int id) =>
				{
					SetActiveTab(id);
					RefreshTab();
				};

				tabs.Add(newTab);
			}

			tabDefault.gameObject.SetActive(false);
		}

		public override void SetActiveTab(int tabId)
		{
			activeTabId = tabId;
		}

		public void RefreshTab()
		{
			// An id with no matching tab is reset to 0. Example: tabs with orders 2 and 5 then
			// select the order-2 tab.
			if(!tabs.Any(x => x.info.tabId == activeTabId))
			{
				activeTabId = 0;
			}

			if(activeTabId == 0 && tabs.Count > 0)
			{
				var minOrder = tabs.Min(x => x.info.order);
				// Takes the first tab info with that order, which may differ from the tab's own
				// info if orders repeat.
				var minInfo = tabInfoList.Find(x => x.order == minOrder);
				activeTabId = minInfo.tabId;
			}

			for (int i = 0; i < tabs.Count; i++)
			{
				tabs[i].SetSelect(tabs[i].info.tabId == activeTabId);
			}

			for (int i = 0; i < panels.Count; i++)
			{
				panels[i].gameObject.SetActive(panels[i].data.TabId == activeTabId);
			}
		}

		public override void FinishGetProductInfo()
		{

			RefreshTab();
		}
	}
}
