/*
 * Shows a campaign banner with a countdown. SetContents stores the campaign data and loads the
 * banner sprite asynchronously. Once the sprite arrives it adds a button that opens CampaignPopup.
 * Each frame, Update refreshes the remaining time and deactivates the banner when less than one
 * second is left, unless the campaign has no expiration.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
public class UICampaignView : MonoBehaviour
{
	private const string PREFIX_BTN_TOP_TEXT    = "btn_text_top_";
	private const string PREFIX_BTN_BUTTOM_TEXT = "btn_text_buttom_";

	[SerializeField]
	private Image       campaignImage;
	[SerializeField]
	private StyledText  campaignTextTop;
	[SerializeField]
	private StyledText  campaignTextBottom;

	private string      resourceId;
	private string      campaignImagePath;
	private string      urlSchema;
	private DateTime    endTime;
	private bool        isNoExpiration;

	void Update()
	{
		this.UpdateRemainTime();
	}

	void UpdateRemainTime()
	{
		if ( this.campaignTextBottom == null || this.isNoExpiration ) return;
		int remain = this.remainSeconds();
		// Deactivating the object also stops Update, so the countdown ends here.
		if ( remain < 1 ) {
			this.gameObject.SetActive( false );
			return;
		}
		this.campaignTextBottom.text = TimeUtil.SecondsToStringTimeRemaining( remain );
	}

	private int remainSeconds()
	{
		// The cast truncates toward zero: 59.8 seconds becomes 59.
		return (int)( this.endTime - TimeUtil.UtcNow ).TotalSeconds;
	}

	public void SetContents(
		string    _resourceId,
		string    homeButtonImagePath,
		string    _campaignImagePath,
		string    _urlSchema,
		DateTime  _endTime,
		bool      _isNoExpiration
	){
		this.resourceId      = _resourceId;
		this.campaignImagePath = _campaignImagePath;
		this.urlSchema       = _urlSchema;
		this.endTime         = _endTime;
		this.isNoExpiration  = _isNoExpiration;

		if ( I18n.Instance.isJapanese ) {
			// The top text is shown only for the Japanese locale.
			this.campaignTextTop.text = I18n.Instance.t( PREFIX_BTN_TOP_TEXT + resourceId, "campaign" );
		} else {
			this.campaignTextTop.text = string.Empty;
		}

		Singleton<ResourceManager>.Instance.GetAssetBundle(
			homeButtonImagePath,
			AssetType.SPRITE,
			false,
			( UnityEngine.Object _sprite ) => {
				// The button is added only when a sprite loads, so a failed load leaves the banner
				// without a click action.
				var texture = _sprite as Sprite;
				if ( texture != null ) {
					this.campaignImage.sprite = texture;

					var button = this.gameObject.AddComponent<Button>();
					button.targetGraphic = this.campaignImage;
					button.onClick.AddListener(
						() => {
							var popup = CampaignPopup.Show( 1050f, 650f );
							popup.SetContents( this.resourceId, this.campaignImagePath, this.urlSchema );
							// The popup is placed under the banner's grandparent, so the banner
							// needs at least two ancestors.
							popup.transform.SetParent( this.transform.parent.transform.parent, false );
							SoundPlayer.Instance.PlayButtonOK();
						}
					);
				}
			},
			false
		);


		// With no expiration the bottom text is cleared, and UpdateRemainTime never fills it.
		if ( this.isNoExpiration ) {
			this.campaignTextBottom.text = string.Empty;
		}
	}
}

} // Saga
