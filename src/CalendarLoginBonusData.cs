using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// One login bonus calendar: the reward of each day and which of them were received.
	/// </summary>
	public class CalendarLoginBonusData
	{
		public int categoryId;
		/// <summary>
		/// The day of the calendar received by this login; 0 when none was received.
		/// </summary>
		public int currentCount;
		/// <summary>
		/// One entry per day, in the calendar's order; Count is the day's number.
		/// </summary>
		public List<LoginBonus.ObtainItem> rewards = new List<LoginBonus.ObtainItem>();

		/// <summary>
		/// A null dictionary gives an empty calendar.
		/// </summary>
		public CalendarLoginBonusData(Dictionary<string, object> _data)
		{
			categoryId = Utility.GetTableData(_data, "category_id", 0);
			currentCount = Utility.GetTableData(_data, "current_count", 0);
			var rewardList = Utility.GetTableData<List<object>>(_data, "login_bonus_list", null);
			if (rewardList == null)
			{
				return;
			}
			foreach (var value in rewardList)
			{
				var reward = value as Dictionary<string, object>;
				if (reward == null)
				{
					continue;
				}
				var item = new LoginBonus.ObtainItem(
					Utility.GetTableData(reward, "content_type", 0),
					Utility.GetTableData(reward, "content_id", 0),
					Utility.GetTableData(reward, "content_amount", 0),
					Utility.GetTableData(reward, "count", 0),
					Utility.GetTableData(reward, "obtained", false));
				item.Star = Utility.GetTableData(reward, "star", 0);
				item.EquipmentType = Utility.GetTableData(reward, "equipment_type", 0);
				rewards.Add(item);
			}
		}
	}
}
