using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// The difficulty list of one character's locked quests (one ItemLockedQuestDifficulty row per
	/// difficulty) with the keys the player holds.
	/// </summary>
	public class LockedQuestDifficultyUIView : MonoBehaviour
	{
		[SerializeField]
		private InfiniteScroll scroll;

		[SerializeField]
		private LockedQuestKeyIcon silverKey;

		[SerializeField]
		private LockedQuestKeyIcon goldKey;

		[SerializeField]
		private LockedQuestKeyIcon superKey;

		/// <summary>
		/// Builds the rows from the holder's locked quest data; they read it themselves.
		/// </summary>
		public IEnumerator Create()
		{
			LockedQuest data = GameManager.Instance.questMapHolder.LockedQuestData;
			int count = (data != null && data.questList != null) ? data.questList.Count : 0;

			if (scroll.isInitialized)
			{
				scroll.ResetData();
			}
			scroll.Initialize(count, 0);
			UpdateKeyIcons(data);
			// The caller shows the list before this; its rows are not waited for.
			yield return null;
		}

		/// <summary>
		/// Shows each held key in its slot; a key that is neither silver nor gold goes into the
		/// super slot.
		/// </summary>
		public void UpdateKeyIcons(LockedQuest _data)
		{
			if (_data == null || _data.keys == null)
			{
				return;
			}

			for (int i = 0; i < _data.keys.Count; i++)
			{
				Dictionary<string, object> key = _data.keys[i] as Dictionary<string, object>;
				if (key == null)
				{
					continue;
				}
				Item item = Item.Create(key["content_id"].ToInt(), key["content_amount"].ToInt());

				LockedQuestKeyIcon keyIcon = null;
				if (Item.IsSilverKey(item.id))
				{
					keyIcon = silverKey;
				}
				else if (Item.IsGoldKey(item.id))
				{
					keyIcon = goldKey;
				}
				else
				{
					keyIcon = superKey;
				}
				if (keyIcon == null)
				{
					continue;
				}

				foreach (Transform t in keyIcon.emitter)
				{
					Destroy(t.gameObject);
				}
				ItemIcon icon = ItemHelper.CreateIcon(item, ItemIcon.DefineParts.NONE, false, false);
				icon.transform.SetParent(keyIcon.emitter, false);
				keyIcon.amount.text = item.amount.ToString();
			}
		}
	}
}
