using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// One difficulty of a character's locked quest in the difficulty list: its stars, the key it
	/// takes and its badge. A tap asks for the quest's detail.
	/// </summary>
	public class LockedQuestDifficultyPanel : MonoBehaviour
	{
		[SerializeField]
		private Text textDifficulty;

		[SerializeField]
		private LockedQuestKeyIcon spendKey;

		[SerializeField]
		private GameObject badge;

		private int questId;
		private int characterId;
		private int difficulty;

		/// <summary>
		/// _data holds "difficulty", "quest_id", "character_id", "spend_key_id",
		/// "spend_key_amount" and "badge".
		/// </summary>
		public void UpdatePanel(Dictionary<string, object> _data)
		{
			questId = _data["quest_id"].ToInt();
			characterId = _data["character_id"].ToInt();
			difficulty = _data["difficulty"].ToInt();

			// One star glyph per difficulty level, as in the quest detail title.
			if (textDifficulty != null)
			{
				textDifficulty.text = string.Empty;
				for (int i = 0; i < difficulty; i++)
				{
					textDifficulty.text += I18n.Instance.t("event_star", string.Empty);
				}
			}

			if (spendKey != null)
			{
				foreach (Transform t in spendKey.emitter)
				{
					Destroy(t.gameObject);
				}
				int keyAmount = _data["spend_key_amount"].ToInt();
				Item item = Item.Create(_data["spend_key_id"].ToInt(), keyAmount);
				ItemIcon icon = ItemHelper.CreateIcon(item, ItemIcon.DefineParts.NONE, false, false);
				icon.transform.SetParent(spendKey.emitter, false);
				spendKey.amount.text = keyAmount.ToString();
			}

			if (badge != null)
			{
				badge.SetActive(_data["badge"].ToInt() != 0);
			}
		}

		/// <summary>
		/// Button callback: the holder asks for the detail, which the quest map then shows.
		/// </summary>
		public void OnTap()
		{
			SoundPlayer.Instance.PlayButtonOK();
			GameManager.Instance.questMapHolder.GetLockedQuestDetail(questId, characterId, difficulty);
		}
	}
}
