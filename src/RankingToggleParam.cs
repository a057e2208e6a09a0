/*
 * Holds one ranking tab's type, event id and season. Initialize stores them and sets every
 * assigned I18nText to the key "ranking_tab_" plus the type. When the toggle turns on, it plays
 * the OK sound and asks the RankingUIView to switch content.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// ランキングタブの絞込みに使うタイプ取得クラス
	/// </summary>
	public class RankingToggleParam : MonoBehaviour
	{
		[SerializeField]
		private RankingUIView uiView = null;
		public int rankingType = 0;
		public int eventId = 0;
		public int eventSeason = 0;

		[SerializeField]
		List<I18nText>	texts = null;

		public void Initialize(int _rankingType, int _eventId, int _eventSeason)
		{
			this.rankingType = _rankingType;
			this.eventId = _eventId;
			this.eventSeason = _eventSeason;

			if(this.texts != null)
			{
				for(var i = 0; i < this.texts.Count; i++)
				{
					if(this.texts[i] == null) { continue; }

					this.texts[i].SetText("ranking_tab_" + this.rankingType);
				}
			}
		}

		public void OnToggleClick(bool _isOn)
		{
			// An off event returns at once, with no sound and no content change.
			if(_isOn == false) { return; }

			SoundPlayer.Instance.PlayButtonOK();

			if(this.uiView != null)
			{
				this.uiView.ChangeContent(this.rankingType, this.eventId, this.eventSeason);
			}
		}
	}
}
