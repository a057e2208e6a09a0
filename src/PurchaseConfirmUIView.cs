/*
 * Fills a purchase confirmation view for one gem shop item and wires its buttons. Initialize picks
 * one of two layouts. A monthly card that still has time left gets only a remaining-time message.
 * Every other item gets detail rows with an icon and a gem total. Icons load asynchronously
 * through ResourceManager, and each button setter replaces earlier listeners before adding its
 * own.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class PurchaseConfirmUIView : MonoBehaviour
	{
		[SerializeField]		Text textHeader;
		[SerializeField]		GameObject detailHorizontalGroup;
		[SerializeField]		RectTransform detailVerticalGroup;
		[SerializeField]		Image iconImage;
		[SerializeField]		Text textBasic;
		[SerializeField]		Text textBonus;
		[SerializeField]		Text textFirstBonus;
		[SerializeField]		GameObject separator;
		[SerializeField]		Text textTotal;

		[SerializeField]		I18nText textMonthlyRemain;
		[SerializeField]		GameObject detailBase;
		[SerializeField]		GameObject monthlySpace;
		[SerializeField]		Image monthlyIcon;
		[SerializeField]		Image monthlyTotalIcon;
		[SerializeField]		Text textMonthly;
		[SerializeField]		Text textTotalMonthly;
		[SerializeField]		Text labelMonthly;
		[SerializeField]		I18nText textMonthlyExplanation;

		[SerializeField]		Button purchaseButton;
		[SerializeField]		Button cancelButton;
		[SerializeField]		Button okButton;


		/// <summary>
		/// Kept so the purchase button reads ProductId when it is clicked.
		/// </summary>
		private GemShopItem data;
		
		public void Initialize(GemShopItem _data)
		{
			I18n.Instance.Load ("purchase_data");

			data = _data;

			// An empty product id shows a message and returns before any layout is set.
			if(string.IsNullOrEmpty(data.ProductId)){
				MessageBox.Show("Invalid Purchase Item.");
				return;
			}

			// Period days above 0 marks a monthly card; the remaining-time layout also needs
			// MonthlyCardRemainSecond above 0.
			var isMonthly = 0 < _data.MonthlyCardPeriodDay;
			if (isMonthly && 0 < _data.MonthlyCardRemainSecond) {
				textHeader.transform.parent.gameObject.SetActive (false);
				detailVerticalGroup.anchoredPosition = new Vector2 (detailVerticalGroup.anchoredPosition.x, 100); 
				textMonthlyRemain.gameObject.SetActive (true);
				iconImage.gameObject.SetActive (false);

				// With BuyState above 0 the card's remaining seconds are shown; otherwise the
				// purchasable seconds are.
				var remainSecond = _data.PurchasableMonthlyCardSecond;
				if (0 < _data.BuyState) {
					remainSecond = _data.MonthlyCardRemainSecond;
				}

				string remainTime = string.Empty;
				// Integer division rounds down: 5400 seconds takes the hours branch and gives 1,
				// and 59 seconds gives 0 minutes.
				if (remainSecond < 3600) {		// 1 hour = 3600 seconds
					remainTime = string.Format (I18n.Instance.t ("minutes_remain"), remainSecond / 60);

				} else if (remainSecond < 86400) {	// 24 hours = 86400 seconds
					remainTime = string.Format (I18n.Instance.t ("hours_remain"), remainSecond / 3600);

				} else {
					remainTime = string.Format (I18n.Instance.t ("days_remain"), remainSecond / 86400);
				}

				// BuyState above 0 fills the text with remaining time and period days. Otherwise
				// the sold-out text is shown and OK replaces purchase and cancel. The key prefix
				// is used as spelled.
				if (0 < _data.BuyState) {
					var i18nKey = "repeat_purchash_" + _data.ProductId;
					textMonthlyRemain.text = string.Format (I18n.Instance.t (i18nKey, "purchase_data"), remainTime, _data.MonthlyCardPeriodDay);

				} else {
					var i18nKey = "soldout_" + _data.ProductId;
					textMonthlyRemain.text = string.Format (I18n.Instance.t (i18nKey, "purchase_data"), remainTime);
					okButton.gameObject.SetActive (true);
					purchaseButton.gameObject.SetActive (false);
					cancelButton.gameObject.SetActive (false);
				}
				detailBase.SetActive (false);
				detailHorizontalGroup.SetActive (false);

			} else {
				SetIcon (data.ProductId);
				detailHorizontalGroup.SetActive (true);
				// When AchievementOptionId is 0, the texts SetMonthlyDetail wrote are overwritten
				// with a computed total. Example: Gem 300, DailyRewardGem 100 and 30 days give 300
				// + 3000 = 3300.
				if (isMonthly) {
					SetMonthlyDetail (_data.ProductId, _data.AchievementOptionId, _data.MonthlyCardPeriodDay);
					if (data.AchievementOptionId == 0) {
						var total = _data.Gem;
						var monthlyReward = _data.DailyRewardGem * _data.MonthlyCardPeriodDay;
						total += monthlyReward;
						textMonthly.text = string.Format (I18n.Instance.t ("saga_monthly_card"), _data.DailyRewardGem, _data.MonthlyCardPeriodDay);
						textTotalMonthly.text = total.ToString ();
					}

				} else {
					// The total starts from Gem even when the Gem row stays hidden. Each positive
					// Bonus or FirstBonus adds its own row. Example: 100, 20 and 100 give 220.
					var total = _data.Gem;
					if (0 < _data.Gem) {
						textBasic.transform.parent.gameObject.SetActive (true);
						textBasic.text = _data.Gem.ToString ();
					}

					if (0 < _data.Bonus) {
						total += _data.Bonus;
						textBonus.transform.parent.gameObject.SetActive (true);
						textBonus.text = _data.Bonus.ToString ();
					}

					if (0 < _data.FirstBonus) {
						textFirstBonus.transform.parent.gameObject.SetActive (true);
						textFirstBonus.text = _data.FirstBonus.ToString ();
						total += _data.FirstBonus.ToInt ();
					}

					// In this branch the separator and total row always show, even when every part
					// is 0.
					separator.SetActive (true);
					textTotal.transform.parent.gameObject.SetActive (true);
					textTotal.text = total.ToString ();
				}
			}
		}

		/// <summary>
		/// The icon stays hidden until the bundle callback runs; the sprite is then fetched by
		/// product name.
		/// </summary>
		public void SetIcon(string  _name){
			var imagePath = ResourceManager.GetPurchaseAssetPath (_name);
			ResourceManager.Instance.GetAssetBundle (imagePath, AssetType.SPRITESHEET, false, (UnityEngine.Object asset) => {
				iconImage.sprite = ResourceManager.Instance.FetchPurchaseIcon(_name);
				iconImage.gameObject.SetActive (true);
			}, false);
		}

		public void SetMonthlyDetail(string _productId, int _optionId, int _periodday){
			// The sprite path comes from the option id, so each option needs its own asset.
			var imagePath = string.Format ("Additional/UI/Purchase/diashop_icon_{0}", _optionId);
			ResourceManager.Instance.GetAssetBundle (imagePath, AssetType.SPRITE, true, (UnityEngine.Object _path) => {
				// Only monthlyIcon is checked, but both icons receive the same sprite.
				if(monthlyIcon != null){
					monthlyIcon.sprite = ResourceManager.Instance.Fetch<Sprite> (imagePath);
					monthlyTotalIcon.sprite = ResourceManager.Instance.Fetch<Sprite> (imagePath);
				}
			}, false);
			labelMonthly.transform.parent.gameObject.SetActive (true);
			labelMonthly.text = string.Format (I18n.Instance.t ("monthly_day"), _periodday);
			textMonthly.transform.parent.gameObject.SetActive (true);
			// Uses the product id itself as the localization key, formatted with the day count.
			textMonthly.text = string.Format (I18n.Instance.t (_productId), _periodday);
			monthlySpace.SetActive (true);
			separator.SetActive (true);
			textTotalMonthly.transform.parent.gameObject.SetActive (true);
			textTotalMonthly.text = I18n.Instance.t ("total_" + _productId);
			textMonthlyExplanation.gameObject.SetActive (true);
		}


		/// <summary>
		/// Listeners are removed first so repeated calls don't stack extra handlers.
		/// </summary>
		public void SetCancelButtonAction (UnityEngine.Events.UnityAction _hideAction)
		{
			cancelButton.onClick.RemoveAllListeners ();
			cancelButton.onClick.AddListener (() => {
				SoundPlayer.Instance.PlayButtonCancel();
				_hideAction();
			});
		}

		/// <summary>
		/// The purchase action gets the stored item's ProductId before the view is hidden.
		/// </summary>
		public void SetPurchaseButtonAction (UnityEngine.Events.UnityAction<string> _purchaseAction, UnityEngine.Events.UnityAction _hideAction)
		{
			purchaseButton.onClick.RemoveAllListeners ();
			purchaseButton.onClick.AddListener (() => {
				SoundPlayer.Instance.PlayButtonOK();
				_purchaseAction(data.ProductId);
				_hideAction();
			});
		}

		public void SetOKButtonAction (UnityEngine.Events.UnityAction _hideAction)
		{
			okButton.onClick.RemoveAllListeners ();
			okButton.onClick.AddListener (() => {
				SoundPlayer.Instance.PlayButtonOK();
				_hideAction();
			});
		}
	}
}
