using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// The locked quest list reply: per character, the keys its quests take, and the super key
	/// that opens any of them.
	/// </summary>
	public class LockedQuestListDatas
	{
		public int superKeyId { get; private set; }

		public int superKeyAmount { get; private set; }

		/// <summary>
		/// Entries by character id.
		/// </summary>
		public Dictionary<int, LockedQuestListData> lockedQuestListData { get; private set; }

		public LockedQuestListDatas(IMessage _msg)
		{
			Dictionary<string, object> data = _msg.MessageData;
			superKeyId = data.GetKeyValue<int>("super_key_id", 0);
			// Without an amount in the reply, the super keys the player holds are shown.
			superKeyAmount = data.ContainsKey("super_key_amount") ? data["super_key_amount"].ToInt() : GameManager.Instance.itemHolder.Get(superKeyId).amount;

			lockedQuestListData = new Dictionary<int, LockedQuestListData>();
			List<object> list = data.GetKeyValue<List<object>>("locked_quest_list", null);
			if (list == null)
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				Dictionary<string, object> entry = list[i] as Dictionary<string, object>;
				if (entry == null)
				{
					continue;
				}
				LockedQuestListData listData = new LockedQuestListData(entry);
				lockedQuestListData[listData.characterId] = listData;
			}
		}
	}

	/// <summary>
	/// One character of the locked quest list and the keys shown on its row.
	/// </summary>
	public class LockedQuestListData
	{
		public int characterId { get; private set; }

		public int normalKeyContentId { get; private set; }

		public int normalKeyAmount { get; private set; }

		public int specialKeyContentId { get; private set; }

		public int specialKeyAmount { get; private set; }

		public LockedQuestListData(Dictionary<string, object> _data)
		{
			characterId = _data.GetKeyValue<int>("character_id", 0);
			normalKeyContentId = _data.GetKeyValue<int>("normal_key_content_id", 0);
			normalKeyAmount = _data.GetKeyValue<int>("normal_key_amount", 0);
			specialKeyContentId = _data.GetKeyValue<int>("special_key_content_id", 0);
			specialKeyAmount = _data.GetKeyValue<int>("special_key_amount", 0);
		}
	}
}
