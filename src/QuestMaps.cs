using System.Collections;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// State of a quest maps request, compared with QuestMaps.state: the reply's state code, so a
	/// request that the server answered with OK reads FINISHED.
	/// </summary>
	public static class APIState
	{
		public const int FINISHED = StateConst.STATE_OK;
	}

	/// <summary>
	/// The chapters of one quest line: the normal quests, one character's quests, or one
	/// difficulty of a scenario event. Requests go through the QuestMapHolder, which fills these
	/// maps from its replies.
	/// </summary>
	public class QuestMaps
	{
		private Dictionary<int, QuestMap> maps = new Dictionary<int, QuestMap>();

		private int currentChapterId;

		/// <summary>
		/// Highest chapter that may be shown; 0 until CheckEnabledChapter has run.
		/// </summary>
		public int EnabledChapterId { get; set; }

		public int? characterId { get; private set; }

		public int scenarioQuestEventId { get; private set; }

		public int scenarioQuestModuleId { get; private set; }

		public int scenarioQuestDifficulty { get; private set; }

		/// <summary>
		/// The quest detail from the last GetQuestDetailFromServer; null until it arrives or when
		/// the request failed.
		/// </summary>
		public QuestMap.QuestInformation questInformationFromServer;

		/// <summary>
		/// The normal quests.
		/// </summary>
		public QuestMaps()
		{
		}

		/// <summary>
		/// One character's quests.
		/// </summary>
		public QuestMaps(int _characterId)
		{
			characterId = _characterId;
		}

		/// <summary>
		/// One difficulty of a scenario event.
		/// </summary>
		public QuestMaps(int _eventId, int _moduleId, int _difficulty)
		{
			scenarioQuestEventId = _eventId;
			scenarioQuestModuleId = _moduleId;
			scenarioQuestDifficulty = _difficulty;
		}

		public Character character
		{
			get { return characterId.HasValue ? GameManager.Instance.charactersHolder.Get(characterId.Value) : null; }
		}

		/// <summary>
		/// True while a request of the holder is on its way.
		/// </summary>
		public bool waiting
		{
			get { return GameManager.Instance.questMapHolder.waiting; }
		}

		/// <summary>
		/// State code of the holder's last reply (see APIState).
		/// </summary>
		public int state
		{
			get { return GameManager.Instance.questMapHolder.state; }
		}

		public bool IsCharacterQuest()
		{
			return characterId.HasValue;
		}

		public bool IsScenarioQuest()
		{
			return scenarioQuestEventId != 0;
		}

		public bool IsQuestMapData(int _chapterId)
		{
			return maps.ContainsKey(_chapterId);
		}

		public QuestMap Get(int _chapterId)
		{
			QuestMap map;
			maps.TryGetValue(_chapterId, out map);
			return map;
		}

		public Dictionary<int, QuestMap> Gets()
		{
			return maps;
		}

		/// <summary>
		/// Stores the chapter of a "map" reply, replacing an older copy of the same chapter.
		/// </summary>
		public void SetData(Dictionary<string, object> _map)
		{
			QuestMap map = new QuestMap(_map, this);
			maps[map.chapterId] = map;
		}

		public void SetCurrentChapterId(int _chapterId)
		{
			currentChapterId = _chapterId;
		}

		/// <summary>
		/// The quest the player stands on; 0 when no stored chapter has one.
		/// </summary>
		public int GetCurrentQuestId()
		{
			int questId = 0;
			foreach (QuestMap map in maps.Values)
			{
				foreach (QuestMap.QuestInformation info in map.GetQuestInformations().Values)
				{
					if (info.current && info.questId > questId)
					{
						questId = info.questId;
					}
				}
			}
			return questId;
		}

		/// <summary>
		/// Asks the holder for one chapter of these maps; waiting stays true until it is stored.
		/// </summary>
		public void LoadChapterDataFromServer(int _chapterId)
		{
			QuestMapHolder holder = GameManager.Instance.questMapHolder;
			if (IsScenarioQuest())
			{
				holder.GetScenarioQuestMapInfo(scenarioQuestEventId, scenarioQuestModuleId, scenarioQuestDifficulty, _chapterId);
			}
			else if (IsCharacterQuest())
			{
				holder.GetCharacterQuestMapInfo(characterId.Value, _chapterId);
			}
			else
			{
				holder.LoadChapterDataFromServer(_chapterId);
			}
		}

		/// <summary>
		/// Asks for a quest's detail; questInformationFromServer holds it once waiting is false.
		/// </summary>
		public void GetQuestDetailFromServer(int _chapterId, int _questId)
		{
			questInformationFromServer = null;
			QuestMap map = Get(_chapterId);
			if (IsScenarioQuest())
			{
				GameManager.Instance.questMapHolder.GetScenarioQuestDetailFromServer(scenarioQuestEventId, scenarioQuestDifficulty, _chapterId, _questId, (Dictionary<string, object> _data) => {
					questInformationFromServer = new QuestMap.QuestInformation(_questId, (Dictionary<string, object>)_data["quest"], map);
				});
			}
			else
			{
				GameManager.Instance.questMapHolder.GetQuestDetailFromServer(_chapterId, _questId, (Dictionary<string, object> _quest) => {
					questInformationFromServer = new QuestMap.QuestInformation(_questId, _quest, map);
				}, characterId.HasValue ? characterId.Value : 0);
			}
		}

		public bool IsInitializedEnabledChapterId()
		{
			return EnabledChapterId != 0;
		}

		public int GetEnabledChapterId()
		{
			return EnabledChapterId;
		}

		/// <summary>
		/// A chapter opens at its open level. A chapter not fetched yet cannot be checked, so it
		/// is let through and checked once it has been fetched.
		/// </summary>
		public bool EnableChapter(int _chapterId, int _level)
		{
			QuestMap map = Get(_chapterId);
			if (map == null)
			{
				return true;
			}
			return map.openLevel <= _level;
		}

		/// <summary>
		/// Finds the highest chapter that may be shown: the current chapter, then each next one
		/// while the one before is cleared and the next is enabled for the player's level. Missing
		/// chapters are fetched on the way.
		/// </summary>
		public IEnumerator CheckEnabledChapter()
		{
			// Without a current chapter from the server, the highest stored chapter (or the first)
			// is the start.
			int chapterId = currentChapterId;
			if (chapterId == 0)
			{
				chapterId = 1;
				foreach (int id in maps.Keys)
				{
					chapterId = System.Math.Max(chapterId, id);
				}
			}

			if (!IsQuestMapData(chapterId))
			{
				LoadChapterDataFromServer(chapterId);
				while (waiting)
				{
					yield return null;
				}
			}
			EnabledChapterId = chapterId;

			QuestMap map = Get(chapterId);
			int level = GameManager.GetPlayer().level;
			while (map != null && map.isClear)
			{
				int nextChapterId = chapterId + 1;
				if (!IsQuestMapData(nextChapterId))
				{
					LoadChapterDataFromServer(nextChapterId);
					while (waiting)
					{
						yield return null;
					}
				}

				QuestMap next = Get(nextChapterId);
				if (next == null || !next.enabled || !EnableChapter(nextChapterId, level))
				{
					break;
				}
				chapterId = nextChapterId;
				EnabledChapterId = chapterId;
				map = next;
			}
		}
	}
}
