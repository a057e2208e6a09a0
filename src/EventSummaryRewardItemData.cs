/*
 * Copies one reward entry's fields into the item, passing 0 as each default. The reply key
 * "content_amount" fills amount, and the other keys match their field names.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// One item of a season's ranking reward.
	/// </summary>
	public class EventSummaryRewardItemData
	{
		public int contentType;
		public int contentId;
		public int amount;
		public int star;
		public int equipmentType;

		public EventSummaryRewardItemData(Dictionary<string, object> _data)
		{
			contentType = Utility.GetTableData(_data, "content_type", 0);
			contentId = Utility.GetTableData(_data, "content_id", 0);
			amount = Utility.GetTableData(_data, "content_amount", 0);
			star = Utility.GetTableData(_data, "star", 0);
			equipmentType = Utility.GetTableData(_data, "equipment_type", 0);
		}
	}
}
