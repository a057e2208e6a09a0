using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// One character's locked quests, one entry per difficulty, and the keys the player holds for
	/// them (the difficulty level reply).
	/// </summary>
	public class LockedQuest
	{
		/// <summary>
		/// The quest map screen that shows these quests; it receives the quest detail.
		/// </summary>
		public QuestMapMain Main { get; private set; }

		public List<LockedQuestEntry> questList { get; private set; }

		/// <summary>
		/// The keys in the server's shape: "content_id" and "content_amount" per key.
		/// </summary>
		public List<object> keys { get; private set; }

		public void SetQuestMapMain(QuestMapMain _main)
		{
			Main = _main;
		}

		/// <summary>
		/// Replaces the entries and keys with those of the reply.
		/// </summary>
		public void UpdateLockedQuestDataFromServer(Dictionary<string, object> _data)
		{
			questList = new List<LockedQuestEntry>();
			List<object> quests = _data.GetKeyValue<List<object>>("quests", null);
			if (quests != null)
			{
				for (int i = 0; i < quests.Count; i++)
				{
					Dictionary<string, object> quest = quests[i] as Dictionary<string, object>;
					if (quest != null)
					{
						questList.Add(new LockedQuestEntry(quest));
					}
				}
			}
			// The list is shown from the easiest difficulty up.
			questList.Sort((x, y) => x.Difficulty - y.Difficulty);

			keys = _data.GetKeyValue<List<object>>("keys", new List<object>());
		}
	}

	/// <summary>
	/// One difficulty of a character's locked quest.
	/// </summary>
	public class LockedQuestEntry
	{
		public int Difficulty { get; private set; }

		public int QuestId { get; private set; }

		public int CharacterId { get; private set; }

		public int SpendKeyId { get; private set; }

		public int SpendKeyAmount { get; private set; }

		/// <summary>
		/// Mark shown on the entry; 0 for none.
		/// </summary>
		public int Badge { get; private set; }

		public LockedQuestEntry(Dictionary<string, object> _data)
		{
			Difficulty = _data.GetKeyValue<int>("difficulty", 0);
			QuestId = _data.GetKeyValue<int>("quest_id", 0);
			CharacterId = _data.GetKeyValue<int>("character_id", 0);
			SpendKeyId = _data.GetKeyValue<int>("spend_key_id", 0);
			SpendKeyAmount = _data.GetKeyValue<int>("spend_key_amount", 0);
			Badge = _data.GetKeyValue<int>("badge", 0);
		}
	}
}
