using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// One chapter of a quest map as the server sends it under "map": the chapter's quests with
	/// their places on the map, and the star rewards of the chapter.
	/// </summary>
	public class QuestMap
	{
		public int chapterId { get; private set; }

		public int mapId { get; private set; }

		public int effectId { get; private set; }

		/// <summary>
		/// Player level the chapter opens at.
		/// </summary>
		public int openLevel { get; private set; }

		public bool isClear { get; private set; }

		/// <summary>
		/// A chapter is enabled when at least one of its quests can be played.
		/// </summary>
		public bool enabled
		{
			get
			{
				foreach (QuestInformation info in questInformations.Values)
				{
					if (info.open || info.current)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// The quest whose clear finishes the chapter.
		/// </summary>
		public int lastQuestId { get; private set; }

		/// <summary>
		/// Ranking the chapter's quests count for; 0 for none.
		/// </summary>
		public int characterRankingType { get; private set; }

		public int starTotal { get; private set; }

		public int starLimit { get; private set; }

		/// <summary>
		/// The maps this chapter belongs to.
		/// </summary>
		public QuestMaps questMaps { get; private set; }

		public string chapterTitle
		{
			get { return I18n.Instance.t("chapter_" + chapterId, "quest_data"); }
		}

		private Dictionary<int, QuestInformation> questInformations = new Dictionary<int, QuestInformation>();

		private List<StarReward> starRewards = new List<StarReward>();

		/// <summary>
		/// Indexes into starRewards of the rewards already received.
		/// </summary>
		private List<int> opendStarRewards = new List<int>();

		public QuestMap(Dictionary<string, object> _data, QuestMaps _questMaps)
		{
			questMaps = _questMaps;

			chapterId = _data.GetKeyValue<int>("chapter_id", 0);
			mapId = _data.GetKeyValue<int>("map_id", chapterId);
			effectId = _data.GetKeyValue<int>("effect_id", 0);
			openLevel = _data.GetKeyValue<int>("open_level", 0);
			isClear = _data.GetKeyValue<bool>("is_clear", false);
			characterRankingType = _data.GetKeyValue<int>("character_ranking_type", 0);
			starTotal = _data.GetKeyValue<int>("star_total", 0);
			starLimit = _data.GetKeyValue<int>("star_limit", 0);

			Dictionary<string, object> quests = _data.GetKeyValue<Dictionary<string, object>>("quest_infos", null);
			if (quests != null)
			{
				foreach (KeyValuePair<string, object> pair in quests)
				{
					Dictionary<string, object> quest = pair.Value as Dictionary<string, object>;
					if (quest == null)
					{
						continue;
					}
					int questId = quest.GetKeyValue<int>("quest_id", pair.Key.ToInt());
					questInformations[questId] = new QuestInformation(questId, quest, this);
				}
			}

			// Without "last_quest_id" the highest quest id of the chapter is the last one.
			lastQuestId = _data.GetKeyValue<int>("last_quest_id", 0);
			if (lastQuestId == 0)
			{
				foreach (int questId in questInformations.Keys)
				{
					if (questId > lastQuestId)
					{
						lastQuestId = questId;
					}
				}
			}

			List<object> rewards = _data.GetKeyValue<List<object>>("star_rewards", null);
			if (rewards != null)
			{
				for (int i = 0; i < rewards.Count; i++)
				{
					Dictionary<string, object> reward = rewards[i] as Dictionary<string, object>;
					if (reward == null)
					{
						continue;
					}
					StarReward starReward = new StarReward();
					starReward.starNum = reward.GetKeyValue<int>("star", 0);
					List<object> items = reward.GetKeyValue<List<object>>("rewards", null);
					if (items != null)
					{
						for (int j = 0; j < items.Count; j++)
						{
							starReward.AddReward(items[j] as Dictionary<string, object>);
						}
					}
					starRewards.Add(starReward);
					if (reward.GetKeyValue<bool>("is_received", false))
					{
						opendStarRewards.Add(starRewards.Count - 1);
					}
				}
			}
		}

		public QuestInformation GetQuestInformation(int _questId)
		{
			QuestInformation info;
			questInformations.TryGetValue(_questId, out info);
			return info;
		}

		public Dictionary<int, QuestInformation> GetQuestInformations()
		{
			return questInformations;
		}

		/// <summary>
		/// The star counts the chests open at, in reward order.
		/// </summary>
		public List<int> GetNecessaryStarsToOpenTreasures()
		{
			List<int> stars = new List<int>();
			for (int i = 0; i < starRewards.Count; i++)
			{
				stars.Add(starRewards[i].starNum);
			}
			return stars;
		}

		public StarReward GetStarReward(int _index)
		{
			return starRewards[_index];
		}

		public List<StarReward> GetStarRewards()
		{
			return starRewards;
		}

		public bool IsOpendStarReward(int _index)
		{
			return opendStarRewards.Contains(_index);
		}

		public void AddOpendStarReward(int _index)
		{
			if (!opendStarRewards.Contains(_index))
			{
				opendStarRewards.Add(_index);
			}
		}

		/// <summary>
		/// One quest on the map. The same class reads the quest detail replies, which add the
		/// enemies, the drops and the play count.
		/// </summary>
		public class QuestInformation
		{
			public int questId { get; private set; }

			/// <summary>
			/// The chapter the quest stands in; null for a locked quest, which has no map.
			/// </summary>
			public QuestMap questMap { get; private set; }

			public float x { get; private set; }

			public float y { get; private set; }

			/// <summary>
			/// How far the road stops short of the icon's centre.
			/// </summary>
			public float roadOffset { get; private set; }

			public int symbolId { get; private set; }

			public int type { get; private set; }

			public int stageId { get; private set; }

			public bool current { get; private set; }

			public bool open { get; private set; }

			public bool large { get; private set; }

			public bool isClear { get; private set; }

			public int star { get; private set; }

			public int spendStamina { get; private set; }

			public int playCount { get; private set; }

			public int balloonContentType { get; private set; }

			public int balloonContentId { get; private set; }

			/// <summary>
			/// Reward for clearing every sub mission of a scenario quest; null when there is none.
			/// </summary>
			public RewardItem fullCompReward { get; private set; }

			public List<SubMissionInfo> subMissionInfos { get; private set; }

			private List<Enemy> enemies = new List<Enemy>();

			private List<int> items = new List<int>();

			public QuestInformation(int _questId, Dictionary<string, object> _data, QuestMap _questMap)
			{
				questId = _questId;
				questMap = _questMap;

				x = _data.GetKeyValue<float>("x", 0f);
				y = _data.GetKeyValue<float>("y", 0f);
				roadOffset = _data.GetKeyValue<float>("road_offset", 0f);
				symbolId = _data.GetKeyValue<int>("symbol_id", 0);
				type = _data.GetKeyValue<int>("type", 0);
				stageId = _data.GetKeyValue<int>("stage_id", 0);
				current = _data.GetKeyValue<bool>("is_current", false);
				open = _data.GetKeyValue<bool>("is_open", false);
				large = _data.GetKeyValue<bool>("is_large", false);
				isClear = _data.GetKeyValue<bool>("is_clear", false);
				star = _data.GetKeyValue<int>("star", 0);
				spendStamina = _data.GetKeyValue<int>("spend_stamina", 0);
				playCount = _data.GetKeyValue<int>("play_count", 0);
				balloonContentType = _data.GetKeyValue<int>("balloon_content_type", 0);
				balloonContentId = _data.GetKeyValue<int>("balloon_content_id", 0);

				List<object> enemyList = _data.GetKeyValue<List<object>>("enemies", null);
				if (enemyList != null)
				{
					for (int i = 0; i < enemyList.Count; i++)
					{
						Dictionary<string, object> parameters = enemyList[i] as Dictionary<string, object>;
						if (parameters != null)
						{
							enemies.Add(new Enemy(parameters));
						}
					}
				}

				List<object> itemList = _data.GetKeyValue<List<object>>("items", null);
				if (itemList != null)
				{
					for (int i = 0; i < itemList.Count; i++)
					{
						items.Add(itemList[i].ToInt());
					}
				}

				Dictionary<string, object> reward = _data.GetKeyValue<Dictionary<string, object>>("full_comp_reward", null);
				if (reward != null && reward.Count > 0)
				{
					fullCompReward = new RewardItem(reward);
				}

				List<object> missions = _data.GetKeyValue<List<object>>("sub_mission_infos", null);
				if (missions != null)
				{
					subMissionInfos = new List<SubMissionInfo>();
					for (int i = 0; i < missions.Count; i++)
					{
						Dictionary<string, object> mission = missions[i] as Dictionary<string, object>;
						if (mission != null)
						{
							subMissionInfos.Add(new SubMissionInfo(mission));
						}
					}
				}
			}

			/// <summary>
			/// Enemies in the order the server lists them; the first is the boss.
			/// </summary>
			public List<Enemy> GetEnemies()
			{
				return enemies;
			}

			/// <summary>
			/// Ids of the items the quest can drop.
			/// </summary>
			public List<int> GetItems()
			{
				return items;
			}

			public void AddPlayCount(int _amount)
			{
				playCount += _amount;
			}

			public class Enemy
			{
				/// <summary>
				/// The enemy's character parameters, also read by Character.Create.
				/// </summary>
				public Dictionary<string, object> parameters { get; private set; }

				public Enemy(Dictionary<string, object> _parameters)
				{
					parameters = _parameters;
				}
			}
		}

		/// <summary>
		/// A chest of the chapter: the star count it opens at and what it holds.
		/// </summary>
		public class StarReward
		{
			public int starNum;

			public List<StarRewardItem> rewards = new List<StarRewardItem>();

			public void AddReward(Dictionary<string, object> _data)
			{
				if (_data == null)
				{
					return;
				}
				rewards.Add(new StarRewardItem(_data));
			}
		}

		/// <summary>
		/// One content of a chest, in the server's content shape.
		/// </summary>
		public class StarRewardItem
		{
			public int type;

			public int id;

			public int amount;

			/// <summary>
			/// Star of an equipment reward; 1 when the server gives none.
			/// </summary>
			public int star;

			public StarRewardItem(Dictionary<string, object> _data)
			{
				type = _data.GetKeyValue<int>("content_type", 0);
				id = _data.GetKeyValue<int>("item_id", 0);
				amount = _data.GetKeyValue<int>("amount", 0);
				star = _data.GetKeyValue<int>("star", 1);
			}
		}

		public class RewardItem
		{
			public int ContentType { get; private set; }

			public int ContentId { get; private set; }

			public int ContentAmount { get; private set; }

			public int ContentStar { get; private set; }

			public int EquipmentType { get; private set; }

			public RewardItem(Dictionary<string, object> _data)
			{
				ContentType = _data.GetKeyValue<int>("content_type", 0);
				ContentId = _data.GetKeyValue<int>("content_id", 0);
				ContentAmount = _data.GetKeyValue<int>("content_amount", 0);
				ContentStar = _data.GetKeyValue<int>("content_star", 1);
				EquipmentType = _data.GetKeyValue<int>("equipment_type", 0);
			}
		}

		public class SubMissionInfo
		{
			public int id { get; private set; }

			public bool isClear { get; private set; }

			public SubMissionInfo(Dictionary<string, object> _data)
			{
				id = _data.GetKeyValue<int>("id", 0);
				isClear = _data.GetKeyValue<bool>("is_clear", false);
			}
		}
	}
}
