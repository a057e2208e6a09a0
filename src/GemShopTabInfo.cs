using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// One tab of the gem shop: its id, which products name as TabId, and its place in the row.
	/// </summary>
	public class GemShopTabInfo
	{
		public int tabId { get; private set; }
		public int order { get; private set; }

		public GemShopTabInfo(Dictionary<string, object> _data)
		{
			tabId = _data.GetKeyValue("tab_id", null).ToInt();
			order = _data.GetKeyValue("order", null).ToInt();
		}
	}
}
