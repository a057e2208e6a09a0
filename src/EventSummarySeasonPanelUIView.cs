/*
 * Shows one season row of the history. Initialize sets the title and the start-to-end period, then
 * branches on isOpen. An open season shows score, ranking and a ranking button, plus a reward
 * button when rewards are still unacquired. A closed season shows placeholders, hides the reward
 * button and switches both background images to gray sprites. The button listeners send the season
 * or the ranking tab id to the EventSummaryUIView passed in.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga
{
	public class EventSummarySeasonPanelUIView : MonoBehaviour
	{
		[SerializeField]
		private StyledText seasonTitle;

		[SerializeField]
		private StyledText seasonPeriod;

		[SerializeField]
		private StyledText score;

		[SerializeField]
		private StyledText ranking;

		[SerializeField]
		private GameObject unacquiredReward;

		[SerializeField]
		private GameObject rankingButton;

		[SerializeField]
		private Image baseImage;

		[SerializeField]
		private Image titleBaseImage;

		[SerializeField]
		private Sprite grayBaseSprite;

		[SerializeField]
		private Sprite grayTitleBaseSprite;

		[SerializeField]
		private GameObject seasonEnd;

		public void Initialize(EventSummarySeasonData _seasonData, EventSummaryUIView _eventSummaryUIView, EventSummarySeasonHistoryPopup _popup)
		{
			this.seasonTitle.text = string.Format(I18n.Instance.t("event_summary_history_season", string.Empty), _seasonData.season.ToString());
			// Both minutes are zero-padded. Start month, day, hour and minute fill format
			// arguments 0 to 3, and the end values fill 4 to 7.
			string startMinute = string.Format("{0:D2}", _seasonData.seasonStartAt.Minute);
			string endMinute = string.Format("{0:D2}", _seasonData.seasonEndAt.Minute);
			this.seasonPeriod.text = string.Format(I18n.Instance.t("event_summary_history_period", string.Empty), new object[]
			{
				_seasonData.seasonStartAt.Month,
				_seasonData.seasonStartAt.Day,
				_seasonData.seasonStartAt.Hour,
				startMinute,
				_seasonData.seasonEndAt.Month,
				_seasonData.seasonEndAt.Day,
				_seasonData.seasonEndAt.Hour,
				endMinute
			});
			// The ranking button shows only for open seasons. The season-end marker follows its
			// own flag, whether or not the season is open.
			this.rankingButton.SetActive(_seasonData.isOpen);
			this.seasonEnd.SetActive(_seasonData.enableSeasonEnd);
			if (_seasonData.isOpen)
			{
				// The localization key is "event_summary_score_" plus the current event summary
				// id, so each event can word its score differently.
				this.score.text = string.Format(I18n.Instance.t("event_summary_score_" + EventSummaryMain.GetEventSummaryId(), string.Empty), _seasonData.score.ToString());
				// A ranking of zero or below shows " - " instead of a number, for example ranking
				// 0 gives the place text with " - ".
				if (_seasonData.ranking <= 0)
				{
					this.ranking.text = string.Format(I18n.Instance.t("event_summary_place", string.Empty), " - ");
				}
				else
				{
					this.ranking.text = string.Format(I18n.Instance.t("event_summary_place", string.Empty), _seasonData.ranking.ToString());
				}
				this.unacquiredReward.SetActive(_seasonData.unacquiredReward);
				if (_seasonData.unacquiredReward)
				{
					// AddListener appends, so listeners added by an earlier Initialize on the same
					// panel stay registered as well.
					this.unacquiredReward.GetComponent<Button>().onClick.AddListener(delegate
					{
						SoundPlayer.Instance.PlayButtonOK();
						// Asks the summary view to show this season's reward, then hides the
						// history popup.
						_eventSummaryUIView.OnClickShowAquiredRewardButton(_seasonData.season);
						_popup.Hide();
					});
				}
				this.rankingButton.GetComponent<Button>().onClick.AddListener(delegate
				{
					SoundPlayer.Instance.PlayButtonOK();
					_eventSummaryUIView.OnClickRankingButton(_seasonData.rankingTabId);
				});
				return;
			}
			// For a closed season the score is a literal "-" with no localization. The ranking
			// button was already hidden above.
			this.score.text = "-";
			this.ranking.text = string.Format(I18n.Instance.t("event_summary_place", string.Empty), " - ");
			this.unacquiredReward.SetActive(false);
			this.baseImage.sprite = this.grayBaseSprite;
			this.titleBaseImage.sprite = this.grayTitleBaseSprite;
		}
	}
}
