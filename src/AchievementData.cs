using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// One mission of the achievement list, read from an entry of the server's "achievements".
	/// </summary>
	public class AchievementData
	{
		public int id;
		public AchievementConst.AchievementCategory achievementCategory;
		public int actionType;
		public int optionId;
		public int resourceId;
		public int achievementValue;
		public int achievementTarget;
		public int rewardContentType;
		public int rewardContentId;
		public int rewardContentAmount;
		public int star;
		public int equipmentType;
		/// <summary>
		/// True when the mission is done and its reward not yet taken.
		/// </summary>
		public bool isAchieved;
		/// <summary>
		/// Lower values are shown first.
		/// </summary>
		public int sortParam;
		/// <summary>
		/// Seconds left until the mission ends, from the server's "expired_at" unix time.
		/// </summary>
		public int expiredAt;
		/// <summary>
		/// Unix time when the monthly pass of the mission ends; 0 when it has none.
		/// </summary>
		public long monthlyExpiredAt;
		/// <summary>
		/// Where the challenge button leads; null when the action type has no destination.
		/// </summary>
		public string urlScheme;

		/// <summary>
		/// The text table holding the mission's descriptions.
		/// </summary>
		public virtual string i18nTextFile { get { return "achievement"; } }

		public static AchievementData Create(Dictionary<string, object> _data)
		{
			return new AchievementData(_data);
		}

		public AchievementData(Dictionary<string, object> _data)
		{
			id = Utility.GetTableData(_data, "achievement_id", 0);
			achievementCategory = (AchievementConst.AchievementCategory)Utility.GetTableData(_data, "achievement_type", 0);
			actionType = Utility.GetTableData(_data, "action_type", 0);
			optionId = Utility.GetTableData(_data, "option_id", 0);
			resourceId = Utility.GetTableData(_data, "resource_id", 0);
			achievementValue = Utility.GetTableData(_data, "achievement_value", 0);
			achievementTarget = Utility.GetTableData(_data, "achievement_target", 0);
			rewardContentType = Utility.GetTableData(_data, "reward_content_type", 0);
			rewardContentId = Utility.GetTableData(_data, "reward_content_id", 0);
			rewardContentAmount = Utility.GetTableData(_data, "reward_content_amount", 0);
			star = Utility.GetTableData(_data, "reward_init_star", 0);
			equipmentType = Utility.GetTableData(_data, "reward_equipment_type", 0);
			isAchieved = Utility.GetTableData(_data, "is_achieved", false);
			sortParam = Utility.GetTableData(_data, "sort", 0);
			long expired = Utility.GetTableData(_data, "expired_at", 0L);
			expiredAt = expired > 0 ? (int)(TimeUtil.GetDateTime(expired) - TimeUtil.UtcNow).TotalSeconds : 0;
			monthlyExpiredAt = Utility.GetTableData(_data, "monthly_expired_at", 0L);
			urlScheme = GameManager.Instance.achievementHolder.GetUrlScheme(actionType);
		}
	}
}
