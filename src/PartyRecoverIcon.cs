/*
 * Drives a party recovery button that shows a recovery cost, an optional free-recovery countdown
 * and an enabled or greyed state, all read through delegates that Initialize stores. Initialize
 * must run before the first Update, since the per-second refresh calls the cost and all-recovered
 * delegates directly and checks only the countdown delegate for null. Update triggers
 * OnUpdatePerSec about once a second, which refreshes the countdown, button state, cost text and
 * any open confirmation popup. OnClick opens a gem or skill point confirmation popup whose confirm
 * handler rechecks cost against the held amount before running the stored click action.
 */
namespace Saga
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	public class PartyRecoverIcon : MonoBehaviour
	{
		public enum RecoverResourceType
		{
			NONE,
			GEM,
			SKILL_POINT
		}

		#region members

		private PartyFormation2 partyFormation;

		[SerializeField]
		private Text freeCountDownText;

		[SerializeField]
		private Image recoverButtonImage;

		[SerializeField]
		private Text recoverTextActive;

		[SerializeField]
		private Text recoverTextDeactive;

		[SerializeField]
		private Image resourceImage;

		[SerializeField]
		private Text recoverCostText;

		[SerializeField]
		private Sprite gemSprite;

		[SerializeField]
		private Sprite skillPointSprite;
		/// <summary>
		/// Rich-text wrapper put into the localized countdown text when red text is requested, so
		/// that the time lands inside the color tag.
		/// </summary>
		private const string FONT_FORMAT_COLOR_RED = "<color=#ff0000>{0}</color>";
		private string countDownText = "{0}";
		/// <summary>
		/// Time.timeSinceLevelLoad of the last refresh, which Update compares against to throttle
		/// refreshes.
		/// </summary>
		private float lastUpdated;

		/// <summary>
		/// Last all-recovered state that was applied, so that UpdateButtonStatus restyles the
		/// button only when the state flips.
		/// </summary>
		private bool prevAllRecoverd;

		/// <summary>
		/// Confirmation popup opened by OnClick, kept so the per-second refresh can push the latest
		/// cost into it, and cleared once the click action runs.
		/// </summary>
		private ConfirmUseResourcePopup useResourcePopup;

		#endregion

		#region properties

		private PartyRecoverIcon.RecoverResourceType recoverResourceType;
		private Action onClickAction;
		private Func<int> getRecoverCost;
		private Func<int> getHaveAmount;
		private Func<int> getRecoverSecondsRemain;
		private Func<bool> allRecoveredCheck;

		#endregion

		#region public methods

		private void Awake()
		{
			this.lastUpdated = Time.timeSinceLevelLoad;
		}

		private void Update()
		{
			// Refreshes only after more than one second has passed; for example, a refresh at 10.0
			// makes the next one run on the first frame past 11.0.
			var spentTime = this.lastUpdated + 1f;
			if (spentTime < Time.timeSinceLevelLoad)
			{
				this.OnUpdatePerSec();
			}
		}

		public void Initialize(
			PartyFormation2 _partyFormation,
			Action _callback,
			PartyRecoverIcon.RecoverResourceType _recoverResourceType,
			Func<int> _getCost,
			Func<int> _getHaveAmount,
			Func<int> _gerRemainSec,
			Func<bool> _getAllRecoverd,
			bool _fontColerRed = false
		)
		{
			this.partyFormation = _partyFormation;
			this.recoverResourceType = _recoverResourceType;
			this.onClickAction = _callback;
			this.getRecoverCost = _getCost;
			this.getHaveAmount = _getHaveAmount;
			this.getRecoverSecondsRemain = _gerRemainSec;
			this.allRecoveredCheck = _getAllRecoverd;
			// The localized text is expected to hold a {0} placeholder for the formatted time.
			this.countDownText = I18n.Instance.t("free_recover_count_down_text", string.Empty);
			if (_fontColerRed)
			{
				// Replaces the placeholder with the red wrapper, which still contains {0}, so the
				// later format in OnUpdatePerSec puts the time inside the color tag.
				this.countDownText = string.Format(countDownText, FONT_FORMAT_COLOR_RED);
			}

			// A type of NONE leaves the resource image's sprite unchanged.
			switch (_recoverResourceType)
			{
				case PartyRecoverIcon.RecoverResourceType.GEM:
					this.resourceImage.sprite = this.gemSprite;
					break;
				case PartyRecoverIcon.RecoverResourceType.SKILL_POINT:
					this.resourceImage.sprite = this.skillPointSprite;
					break;
			}
			// Forced because prevAllRecoverd starts false, and an unforced call with nothing
			// recovered would return without setting any button visuals.
			this.UpdateButtonStatus(true);
			this.OnUpdatePerSec();
		}

		/// <summary>
		/// Uses whole TotalHours, so spans over a day keep counting hours: 3725 seconds gives
		/// "1:02:05", 90000 gives "25:00:00", and 125 gives "02:05" with no hour field.
		/// </summary>
		private static string FormatAjustHourMinSec(TimeSpan spanToFinish)
		{
			if (Math.Floor(spanToFinish.TotalHours) > 0)
			{
				return string.Format("{0}:{1,0:D2}:{2,0:D2}", Math.Floor(spanToFinish.TotalHours), spanToFinish.Minutes, Math.Min(59, spanToFinish.Seconds));
			}
			return string.Format("{0,0:D2}:{1,0:D2}", spanToFinish.Minutes, Math.Min(59, spanToFinish.Seconds));
		}

		private void OnUpdatePerSec()
		{
			var recoverCost = this.getRecoverCost();

			// The countdown shows only when a remaining-time delegate exists and recovery costs
			// something; a cost of zero or less hides it.
			if (this.getRecoverSecondsRemain == null)
			{
				this.freeCountDownText.gameObject.SetActive(false);
			}
			else if (recoverCost <= 0)
			{
				this.freeCountDownText.gameObject.SetActive(false);
			}
			else
			{
				TimeSpan t = new TimeSpan(0, 0, this.getRecoverSecondsRemain());
				this.freeCountDownText.gameObject.SetActive(true);
				this.freeCountDownText.text = string.Format(this.countDownText, FormatAjustHourMinSec(t));
			}

			this.UpdateButtonStatus();
			this.UpdatePopupStatus(recoverCost);

			// Uses a group separator format, so 1234 becomes "1,234" and 0 stays "0".
			this.recoverCostText.text = recoverCost.ToString("#,0");
			// Resetting here also covers the call from Initialize, so the next Update waits a full
			// second.
			this.lastUpdated = Time.timeSinceLevelLoad;
		}
		
		public void UpdateButtonStatus(bool _force = false)
		{
			// Unless forced, this returns early when the state matches the last one applied, so
			// the UI is restyled only on a change.
			if (allRecoveredCheck())
			{
				if (!_force && this.prevAllRecoverd)
				{
					return;
				}

				recoverButtonImage.color = Color.gray;
				recoverTextActive.gameObject.SetActive(false);
				recoverTextDeactive.gameObject.SetActive(true);
				prevAllRecoverd = true;
			}
			else
			{
				if (!_force && !this.prevAllRecoverd)
				{
					return;
				}

				recoverButtonImage.color = Color.white;
				recoverTextActive.gameObject.SetActive(true);
				recoverTextDeactive.gameObject.SetActive(false);
				prevAllRecoverd = false;
			}
		}
		
		#endregion

		#region private methods

		private void UpdatePopupStatus(int _amount)
		{
			if (this.useResourcePopup != null)
			{
				useResourcePopup.UpdateAmount(_amount);
				
				// Once the cost falls below 1 while the popup is open, its text switches to the
				// free-recovery message.
				if (_amount < 1)
				{
					this.useResourcePopup.UpdateConfirmText(I18n.Instance.t("message_confirm_character_recover_free"));
				}
			}
		}
		
		#endregion

		public void OnClick()
		{
			// Popups are parented under the UIRoot object, which must exist in the scene.
			Transform canvas = GameObject.Find("UIRoot").transform;

			// リカバリー済みの場合はメッセージを出して帰る
			if (allRecoveredCheck())
			{
				MessagePopup.Show(canvas, I18n.Instance.t("message_no_character_recover"), null, null, MessageBoxConst.MsgBoxButton.OK, 520, 390);
				SoundPlayer.Instance.PlayButtonCancel();
				return;
			}

			SoundPlayer.Instance.PlayButtonOK();

			string messageText = string.Empty;
			var recoverCost = this.getRecoverCost();
			// A type of NONE opens no popup, although the OK sound has already played.
			switch (this.recoverResourceType)
			{
				case RecoverResourceType.GEM:
					if (recoverCost > 0)
					{
						messageText = I18n.Instance.t("message_confirm_character_recover");
					}
					else
					{
						messageText = I18n.Instance.t("message_confirm_character_recover_free");
					}

					// The confirm handler re-reads the cost and the held amount at confirm time
					// rather than reusing recoverCost. When gems fall short, it opens a gem
					// recommendation popup and leaves useResourcePopup set.
					this.useResourcePopup = ConfirmUseResourcePopup.Show(2, recoverCost, messageText, canvas, delegate
					{
						if (this.getRecoverCost() > this.getHaveAmount())
						{
							RecommendPopup popup = RecommendPopup.Show(600f, 350f);
							popup.SetContents(RecommendPopup.Type.GEM, null);
							popup.SetTransformParent(canvas);
							return;
						}

						this.onClickAction();
						this.useResourcePopup = null;
						
					}, 0);
					break;
				case RecoverResourceType.SKILL_POINT:
					if (recoverCost > 0)
					{
						messageText = I18n.Instance.t("message_confirm_character_recover_skill_point");
					}
					else
					{
						messageText = I18n.Instance.t("message_confirm_character_recover_free");
					}

					// This follows the same confirm flow as the gem case, but a shortage opens the
					// skill point how-to-get popup, and the current held amount is also passed to
					// the popup.
					this.useResourcePopup = ConfirmUseResourcePopup.ShowSkillPoint(recoverCost, messageText, this.getHaveAmount(), canvas, delegate
					{
						if (this.getRecoverCost() > this.getHaveAmount())
						{
							GuildBattleHowToGetPopup.Show(canvas, GuildBattleHowToGetPopup.Type.NOT_ENOUGH_SP);
							return;
						}

						this.onClickAction();
						this.useResourcePopup = null;

					});
					break;
			}
		}
	}
}
