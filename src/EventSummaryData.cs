using System;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// The event summary screen's content, read from the event summary top reply. Times are local.
	/// </summary>
	public class EventSummaryData
	{
		/// <summary>
		/// A character standing in the background.
		/// </summary>
		public class BackgroundCharacter
		{
			public int id;
			public int grade;
		}

		public int season;
		public DateTime seasonEndAt;
		/// <summary>
		/// Last moment to take the rewards.
		/// </summary>
		public DateTime acquireDeadline;
		public bool isEventFinished;
		public int score;
		/// <summary>
		/// 0 or less when the player is not ranked.
		/// </summary>
		public int ranking;
		public int rankingTabId;
		/// <summary>
		/// 0 or less when the event has no shop.
		/// </summary>
		public int shopId;
		public string shopIconName;
		public int effectId;
		public List<BackgroundCharacter> backgroundCharacters = new List<BackgroundCharacter>();
		/// <summary>
		/// Null when the event has no banner.
		/// </summary>
		public List<EventSummaryBannerData> eventSummaryBanner;
		/// <summary>
		/// Seasons whose ranking reward waits to be taken.
		/// </summary>
		public List<int> unacquiredRewardSeasons = new List<int>();

		public EventSummaryData(Dictionary<string, object> _data)
		{
			season = Utility.GetTableData(_data, "season", 0);
			seasonEndAt = TimeUtil.GetDateTime(Utility.GetTableData(_data, "season_end_at", 0L)).ToLocalTime();
			acquireDeadline = TimeUtil.GetDateTime(Utility.GetTableData(_data, "acquire_deadline", 0L)).ToLocalTime();
			isEventFinished = Utility.GetTableData(_data, "is_event_finished", false);
			score = Utility.GetTableData(_data, "score", 0);
			ranking = Utility.GetTableData(_data, "ranking", 0);
			rankingTabId = Utility.GetTableData(_data, "ranking_tab_id", 0);
			shopId = Utility.GetTableData(_data, "shop_id", 0);
			shopIconName = Utility.GetTableData(_data, "shop_icon_name", string.Empty);
			effectId = Utility.GetTableData(_data, "effect_id", 0);

			var characters = Utility.GetTableData<List<object>>(_data, "background_characters", null);
			if (characters != null)
			{
				foreach (var value in characters)
				{
					var character = value as Dictionary<string, object>;
					if (character == null)
					{
						continue;
					}
					backgroundCharacters.Add(new BackgroundCharacter
					{
						id = Utility.GetTableData(character, "character_id", 0),
						grade = Utility.GetTableData(character, "grade", 0),
					});
				}
			}

			var banners = Utility.GetTableData<List<object>>(_data, "banners", null);
			if (banners != null)
			{
				eventSummaryBanner = new List<EventSummaryBannerData>();
				foreach (var value in banners)
				{
					var banner = value as Dictionary<string, object>;
					if (banner != null)
					{
						eventSummaryBanner.Add(new EventSummaryBannerData(banner));
					}
				}
			}

			var seasons = Utility.GetTableData<List<object>>(_data, "unacquired_reward_seasons", null);
			if (seasons != null)
			{
				foreach (var value in seasons)
				{
					unacquiredRewardSeasons.Add(value.ToInt());
				}
			}
		}

		public bool IsRewardExist()
		{
			return unacquiredRewardSeasons.Count > 0;
		}
	}
}
