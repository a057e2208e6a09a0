using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// One tab button of the gem shop. Its label is "tab_&lt;tabId&gt;" in the purchase text, and a
	/// click reports the tab id.
	/// </summary>
	public class UIGemShopTab : MonoBehaviour
	{
		[SerializeField]
		private Button button;
		[SerializeField]
		private I18nText textName;
		[SerializeField]
		private GameObject goSelect;

		public GemShopTabInfo info { get; private set; }

		public event Action<int> onClick;

		public void SetData(GemShopTabInfo _info)
		{
			info = _info;
			textName.SetText("tab_" + info.tabId, "purchase_data");

			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() =>
			{
				SoundPlayer.Instance.PlayButtonOK();
				if (onClick != null)
				{
					onClick(info.tabId);
				}
			});
		}

		public void SetSelect(bool _isSelect)
		{
			goSelect.SetActive(_isSelect);
		}
	}
}
