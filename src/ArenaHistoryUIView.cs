using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

namespace Saga
{
	/// <summary>
	/// Shows one entry of the arena or grand arena battle history: the rival, the result and the
	/// ranking after the battle; the battle detail button shows for the grand arena only.
	/// </summary>
	public class ArenaHistoryUIView : MonoBehaviour
	{
		[SerializeField]
		private StyledText playerName;
		[SerializeField]
		private StyledText ranking;
		[SerializeField]
		private Transform iconEmitter;
		[SerializeField]
		private Image battleResult;
		[SerializeField]
		private Sprite imageWin;
		[SerializeField]
		private Sprite imageLose;
		[SerializeField]
		private GameObject battleDetailButton;

		private bool isGrandArena;
		private AvatarIcon icon;

		public void SetArenaHistory(JSONNode _history)
		{
			if (_history == null)
			{
				return;
			}
			isGrandArena = false;
			SetHistory(_history["rival_player_name"].Value,
				_history["rival_player_icon_id"].AsInt, _history["rival_player_icon_frame_id"].AsInt,
				_history["win_flag_result"].AsInt, _history["ranking"].AsInt);
		}

		public void SetGrandArenaHistory(Dictionary<string, object> _history)
		{
			if (_history == null)
			{
				return;
			}
			isGrandArena = true;
			SetHistory(_history["rival_player_name"].ToString(),
				_history["rival_player_icon_id"].ToInt(), _history["rival_player_icon_frame_id"].ToInt(),
				_history["win_flag_result"].ToInt(), _history["ranking"].ToInt());
		}

		private void SetHistory(string _name, int _iconId, int _frameId, int _result, int _ranking)
		{
			playerName.text = _name;
			ranking.text = string.Format(I18n.Instance.t("place"), _ranking > 0 ? _ranking.ToString() : "-");
			battleResult.sprite = (_result == (int)ArenaProtocol.BattleResult.WIN) ? imageWin : imageLose;

			// The cell is reused while scrolling, so the previous rival's icon is replaced.
			if (icon != null)
			{
				Destroy(icon.gameObject);
				icon = null;
			}
			icon = AvatarHelper.CreateIcon(_iconId, _frameId);
			if (icon != null)
			{
				icon.transform.SetParent(iconEmitter, false);
			}

			if (battleDetailButton != null)
			{
				battleDetailButton.SetActive(isGrandArena);
			}
		}
	}
}
