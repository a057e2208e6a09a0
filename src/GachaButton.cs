/*
 * Drives one gacha roll button. Initialize fills the counter label, sets the free or paid display
 * through UpdateButton, and wires the click to ConfirmRoll, which then runs the roll action built
 * by RollGacha. While a free roll is pending, Update ticks a countdown label and switches to the
 * free-chance label once the timer ends and server time has been checked. The roll action checks
 * equipment capacity and the player's balance, and shows a redirect or recommend popup when either
 * blocks the roll. Otherwise it shows loading, prepares GachaUIView for the result and sends the
 * play packet; Initialize must run before any click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// Gacha button.
	/// </summary>
	public class GachaButton : MonoBehaviour {

		[SerializeField]
		public int buttonId;

		[SerializeField]
		private Text rollingCountText;

		[SerializeField]
		private Text contentAmount;

		[SerializeField]
		private Image contentImage;

		[SerializeField]
		private Text freeCountDownText;

		[SerializeField]
		private Text freeCountPerText;

		[SerializeField]
		private GameObject RollBadge;
        
		/// <summary>
		/// Non-null only while a free roll is being waited for; Update reads it every frame, and
		/// UpdateButton, SetFreeTexts and Update clear it to stop the countdown display.
		/// </summary>
		private CountDownTimer nextFreeRemainTimer = null;
		private Button buttonComponent;
		/// <summary>
		/// Holds the action from RollGacha; the click listener invokes it through this field, so
		/// whatever is assigned here at click time is what runs.
		/// </summary>
		public UnityEngine.Events.UnityAction onClickForRetry;

        /// <summary>
        /// Filled once, on the first Initialize, with the starting text of each free label that is
        /// set; the non-empty count stops later calls from adding the same keys again, which
        /// Dictionary.Add would reject.
        /// </summary>
        private Dictionary<Text, string> defaultTexts = new Dictionary<Text, string>();

		/// <summary>
		/// Makes the switch to the free label wait at least one frame after the timer finishes, and
		/// until GameManager reports that server time has been checked.
		/// </summary>
		private bool waitUpdateMessageOneFrame;

		private void Awake()
		{
			// A Button on the same GameObject is required, because Initialize adds the click
			// listener to it.
			this.buttonComponent = this.GetComponent<Button>();
			this.waitUpdateMessageOneFrame = false;
		}

		private void Update () {

			if( this.nextFreeRemainTimer != null )
			{
				if( this.nextFreeRemainTimer.IsFinished() )
				{
					// The first finished frame only sets the flag. For example, if the timer ends
					// on frame N, the label changes on frame N+1 or later, once server time is
					// checked.
					if( this.waitUpdateMessageOneFrame && GameManager.Instance.IsCheckedServerTime )
					{
						// Dropping the timer stops Update from touching the labels until
						// SetFreeTexts creates a new one.
						this.nextFreeRemainTimer = null;
						this.freeCountDownText.gameObject.SetActive(false);
						this.contentAmount.text = I18n.Instance.t("free_chance");
						this.freeCountPerText.gameObject.SetActive(true);
						return;
					}
					else
					{
						this.waitUpdateMessageOneFrame = true;
					}
				}
				else
				{
					// Reset while counting, so a restarted timer again waits the extra frame after
					// it ends.
					this.waitUpdateMessageOneFrame = false;
					this.freeCountDownText.gameObject.SetActive(true);
					this.freeCountDownText.text = string.Format(I18n.Instance.t("free_count_down_text"), this.nextFreeRemainTimer.FormatAjustHourMinSec());
					this.freeCountPerText.gameObject.SetActive(false);
				}
			}

		}

		public void Initialize(int _gachaCategoryId, GachaModel.Gacha _gacha)
		{
			if( this.defaultTexts.Count == 0 )
			{
				foreach( var text in new Text[]{ this.freeCountDownText, this.freeCountPerText } )
				{
					// Unassigned labels are skipped and never recorded.
					if( text == null ) continue;
					text.gameObject.SetActive(false);
					this.defaultTexts.Add(text, text.text );
				}
			}
			this.rollingCountText.text = string.Format(I18n.Instance.t("counter_text"), _gacha.master.rollingCount);
			this.UpdateButton(_gacha);
			// Rebuilt on every call, so the closure captures the current category id and gacha.
			this.onClickForRetry = RollGacha(_gachaCategoryId, _gacha);
			// Clearing listeners first keeps repeated Initialize calls from stacking handlers that
			// would roll several times per click.
			this.buttonComponent.onClick.RemoveAllListeners();
			this.buttonComponent.onClick.AddListener(() => {
				ConfirmRoll(_gacha, () => this.onClickForRetry.Invoke());
			});
		}

		/// <summary>
		/// Updates the button.
		/// </summary>
		/// <param name="_gacha">Gacha.</param>
		public void UpdateButton(GachaModel.Gacha _gacha)
		{
			if( _gacha.IsFree() ) {

				this.SetFreeTexts(_gacha);

			} else {

				// For a paid gacha, all free-roll UI is hidden and the timer is dropped, so Update
				// goes idle.
				if( this.freeCountDownText ) { this.freeCountDownText.gameObject.SetActive(false); }
				if( this.freeCountPerText ) { this.freeCountPerText.gameObject.SetActive(false); }
				if (this.RollBadge) { this.RollBadge.SetActive(false); }
				this.nextFreeRemainTimer = null;

			}

			this.SetContentData(_gacha);
		}

		private void SetFreeTexts(GachaModel.Gacha _gacha)
		{
			if(this.freeCountPerText)
			{
				// This block runs before the countdown block, so when both labels exist the
				// countdown block's badge state wins. For example, an unlimited-count gacha that
				// is waiting shows the badge here, then hides it below.
				if( _gacha.IsLimitedFreeCount() )
				{
					this.freeCountPerText.gameObject.SetActive(false);
					if (this.RollBadge) { this.RollBadge.SetActive(false); }
				}
				else
				{
					this.freeCountPerText.gameObject.SetActive(true);
					this.freeCountPerText.text = GetFreeCountText(_gacha.master.contentType, _gacha.master.freeCount, _gacha.counter.freeCount);
					this.nextFreeRemainTimer = null;
					if (this.RollBadge) { this.RollBadge.SetActive(true); }
				}
			}

			if( this.freeCountDownText )
			{
				if( _gacha.IsWaitFree() )
				{
					// The counter's remaining time is cast to float for CountDownTimer.
					this.nextFreeRemainTimer = new CountDownTimer((float)_gacha.counter.nextFreeRemainTime);
					this.freeCountDownText.gameObject.SetActive(true);
					if (this.RollBadge) { this.RollBadge.SetActive(false); }
				}
				else
				{
					this.freeCountDownText.gameObject.SetActive(false);
					this.nextFreeRemainTimer = null;
					if (this.RollBadge) { this.RollBadge.SetActive(true); }
				}
			}
		}

		private string GetFreeCountText(int _contentType, int masterCount, int freeCount)
		{
			var text = string.Empty;
			// Type 1 formats both the difference and the master count: with a master count of 5
			// and a freeCount of 2, it passes 3 and 5. Type 2 passes only the difference, and any
			// other type returns an empty string.
			switch(_contentType) {
				case 1:
					text = I18n.Instance.t("free_count_per_text_mana");
					text = string.Format(text, masterCount - freeCount, masterCount);
					break;
				case 2:
					text = I18n.Instance.t("free_count_per_text");
					text = string.Format(text, masterCount - freeCount);
					break;
			}
			return text;
		}


		/// <summary>
		/// Sets the content data.
		/// </summary>
		/// <param name="_gacha">Gacha.</param>
		private void SetContentData(GachaModel.Gacha _gacha)
		{
			// The price shows only when the roll is not both free and rollable; "{0:#,0}" groups
			// digits, so 1234567 becomes "1,234,567" under a culture that uses commas.
			if( _gacha.IsFree() && _gacha.IsRollableFree() ) {
				this.contentAmount.text = I18n.Instance.t("free_chance");
			} else {
				this.contentAmount.text = string.Format("{0:#,0}", _gacha.master.contentAmount);
			}

			//リソース用の画像貼り付け
			string assetPath = Utility.GetContentResourcePath(_gacha.master.contentType);
			// A null path leaves the previous sprite in place; the loaded prefab must carry an
			// Image.
			if( assetPath != null )
			{
				GameObject obj = Resources.Load<GameObject>( assetPath );
				this.contentImage.sprite = obj.GetComponent<Image>().sprite;
			}
		}

		/// <summary>
		/// Rolls the gacha.
		/// </summary>
		/// <param name="_gacha">Gacha.</param>
		private UnityEngine.Events.UnityAction RollGacha(int _gachaCategoryId, GachaModel.Gacha _gacha)
		{
			return new UnityEngine.Events.UnityAction(() => {
				// UIRoot is looked up when the action runs, not when it is built.
				var uiRoot = GameObject.Find("UIRoot").transform;
				// At or above the equipment cap, no packet is sent: OK opens the blacksmith scene,
				// and any other result tells GachaUIView to play its failure.
				if (GameManager.Instance.equipmentHolder.GetCount() >= GameManager.GetPlayer().equipmentMax)
				{
					MessageBox.Show(I18n.Instance.t("message_limit_equipment"), (object _sender, MessageBoxConst.MsgBoxResult _result) =>
					{
						if (_result == MessageBoxConst.MsgBoxResult.OK)
						{
							SceneManager.Instance.LoadScene(SceneManager.SceneId.BLACKSMITH);
						}
						else
						{
							ExecuteEvents.Execute<GachaUIView>(uiRoot.gameObject, null, (_uiView, _evt) => { _uiView.PlayFailure(); });
						}
					}, MessageBoxConst.MsgBoxButton.OK_CANCEL, MessageBox.WindowSize.DEFAULT);
					return;
				}

				// Each known currency type gets its own recommend popup; any other type returns
				// silently.
				if( ! ValidContentAmount(_gacha) )
				{
					if( _gacha.master.contentType == (int)ItemConst.ResourceType.GEM )
					{
						var popup = RecommendPopup.Show(600f, 350f);
						popup.SetContents( RecommendPopup.Type.GEM );
						popup.SetTransformParent(uiRoot);
					}
					else if( _gacha.master.contentType == (int)ItemConst.ResourceType.MANA )
					{
						var popup = RecommendPopup.Show(600f, 350f);
						popup.SetContents( RecommendPopup.Type.MANA );
						popup.SetTransformParent(uiRoot);
					}
					else if( _gacha.master.contentType == (int)ItemConst.ResourceType.ITEM )
					{
						Item item = GameManager.Instance.itemHolder.Get( _gacha.master.contentId );
						var popup = RecommendPopup.Show(600f, 350f);
						popup.SetContents( RecommendPopup.Type.GACHA_ITEM_NOT_ENOUGH, new Dictionary<string, object>(){ { "item_name", item.itemName }} );
						popup.SetTransformParent(uiRoot);
					}
                    else if (_gacha.master.contentType == (int)ItemConst.ResourceType.GACHA_TOKEN)
                    {
                        var popup = RecommendPopup.Show(600f, 350f);
                        popup.SetContents(RecommendPopup.Type.GACHA_TOKEN_NOT_ENOUGH, new Dictionary<string, object>() { { "token_name", Token.GetTokenName(_gacha.master.contentId) } });
                        popup.SetTransformParent(uiRoot);
                    }
					return;
				}

				// The back key is disabled and loading is shown before the request goes out, so
				// the screen can't be left while the result is pending.
				SceneManager.Instance.EnableBackKeyEvent(false);
				LoadingManager.Instance.ShowLoading(1f);
				uiRoot.GetComponent<GachaUIView>().ReadyGachaResult(this);

				Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_GACHA_PLAY, new Dictionary<string, object>() {
					{ "gacha_category_id", _gachaCategoryId },
					{ "gacha_id", _gacha.gachaId },
					{ "button_id", _gacha.buttonId },
				}, 30));
			});
		}

		/// <summary>
		/// Valids the content amount.
		/// </summary>
		/// <returns><c>true</c>, if content amount was valided, <c>false</c> otherwise.</returns>
		/// <param name="_gacha">Gacha.</param>
		public static bool ValidContentAmount(GachaModel.Gacha _gacha)
		{
			// A free, rollable gacha passes before the player's balance is read.
			if( _gacha.IsFree() && _gacha.IsRollableFree() )
			{
				return true;
			}

			int playerContentAmount = Utility.GetPlayerContentAmount( (ItemConst.ResourceType)_gacha.master.contentType, _gacha.master.contentId );
			// An exact balance passes: holding 300 against a cost of 300 gives 0, which is not
			// negative.
			if( playerContentAmount - _gacha.master.contentAmount < 0 )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Gets the content price.
		/// </summary>
		/// <returns>The content price.</returns>
		/// <param name="_gacha">Gacha.</param>
		public static int GetContentPrice(GachaModel.Gacha _gacha)
		{
			// Uses the same free condition as ValidContentAmount, so a roll that passes there for
			// free is priced 0.
			if( _gacha.IsFree() && _gacha.IsRollableFree() ) { return 0; }
			return _gacha.master.contentAmount;
		}

		/// <summary>
		/// Confirms the roll.
		/// </summary>
		/// <param name="_gacha">Gacha.</param>
		public static void ConfirmRoll(GachaModel.Gacha _gacha, System.Action _callback)
		{
            SoundPlayer.Instance.PlayButtonOK();
            var price = GetContentPrice (_gacha);
			var uiRoot = GameObject.Find("UIRoot").transform;

            //装備数が上限値に達している
            if (LimitChecker.IsEquipmentLimit())
            {
                _callback();
                return;
            }

            // A gem or mana shortfall, or an active tutorial, also skips confirmation, so the roll
            // action's own balance check shows the recommend popup. Item and token shortfalls
            // still reach a confirmation.
            var hasInsufficientGem = _gacha.master.contentType == (int)ItemConst.ResourceType.GEM && price > GameManager.GetPlayer().gem && !_gacha.IsRollableFree();
            var hasInsufficientMana = _gacha.master.contentType == (int)ItemConst.ResourceType.MANA && price > GameManager.GetPlayer().mana && !_gacha.IsRollableFree();
            var isTutorial = Saga.Tutorials.Tutorial.isAvailable;
            if (hasInsufficientGem || hasInsufficientMana || isTutorial)
            {
                _callback();
                return;
            }

			// Each currency type shows a confirmation with the price, and a price of 0 uses the
			// free message; the last argument is 0 for gem and mana and the content id for items
			// and tokens.
			if( _gacha.master.contentType == (int)ItemConst.ResourceType.GEM ) {

				string message = string.Empty;
				if( price > 0 ) {
					message = I18n.Instance.t("confirm_play_gacha");
				} else {
					message = I18n.Instance.t("confirm_play_gacha_free");
				}
				ConfirmUseResourcePopup.Show((int)ItemConst.ResourceType.GEM, price, message, uiRoot, () => {
					_callback();
				}, 0);

			} else if( _gacha.master.contentType == (int)ItemConst.ResourceType.MANA ) {

				string message = string.Empty;
				if( price > 0 ) {
					message = I18n.Instance.t("confirm_play_gacha_mana");
				} else {
					message = I18n.Instance.t("confirm_play_gacha_free");
				}
				ConfirmUseResourcePopup.Show((int)ItemConst.ResourceType.MANA, price, message, uiRoot, () => {
					_callback();
				}, 0);

			} else if( _gacha.master.contentType == (int)ItemConst.ResourceType.ITEM ) {

				string message = string.Empty;
				if( price > 0 ) {
					Item item = GameManager.Instance.itemHolder.Get( _gacha.master.contentId );
					message = string.Format(I18n.Instance.t("confirm_play_gacha_item"), item.itemName );
				} else {
					message = I18n.Instance.t("confirm_play_gacha_free");
				}
				ConfirmUseResourcePopup.Show( (int)ItemConst.ResourceType.ITEM, price, message, uiRoot, () => {
                    _callback();
                }, _gacha.master.contentId );

			} else if( _gacha.master.contentType == (int)ItemConst.ResourceType.GACHA_TOKEN ) {

				string message = string.Empty;
				if( price > 0 ) {
					message = string.Format(I18n.Instance.t("confirm_play_gacha_token"), Token.GetTokenName(_gacha.master.contentId) );
				} else {
					message = I18n.Instance.t("confirm_play_gacha_free");
				}
				ConfirmUseResourcePopup.Show( (int)ItemConst.ResourceType.GACHA_TOKEN, price, message, uiRoot, () => {
                    _callback();
                }, _gacha.master.contentId );

			} else {
				// Other content types roll without confirmation.
				_callback();
			}

		}
		
	}
}
