/*
 * Shows a gacha consume item's icon and the amount of it the player holds. Initialize first makes
 * the three images transparent and clears the amount text, then runs the base initialization. If a
 * model is set, it then reads the consume item from the model and requests its icon and amount.
 * The icon arrives later through a ResourceManager callback, which puts the same sprite on all
 * three images. UpdateContents refreshes only the amount and does not reload the icon.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

namespace Saga {
public class GachaContentConsumeItem : GachaContent {

	//------------------------------------
	// Inspector Settings
	//------------------------------------

	[SerializeField] Image consumeItemButton1;

	[SerializeField] Image consumeItemButton2;

	[SerializeField] Image consumeItemAmount;

	[SerializeField] Text consumeItemAmountText;
	
	//------------------------------------
	// Privates
	//------------------------------------

	GachaModel.ConsumeItem consumeItem;

	//------------------------------------
	// Public Methods
	//------------------------------------

	public override IEnumerator Initialize(GachaModel _model, GameObject _goItemBgEffect, GameObject _goCharacterScaffold, Image _character2DImage, GameObject _charaLookPoint, Action _finishCallBack = null)
	{
		// White with alpha zero keeps the images invisible until the sprite callback sets them to
		// opaque white; if no sprite ever arrives they stay hidden.
		var defaultColor = new Color(1, 1, 1, 0);
		if(consumeItemButton1 != null) consumeItemButton1.color = defaultColor;
		if(consumeItemButton2 != null) consumeItemButton2.color = defaultColor;
		if(consumeItemAmount != null) consumeItemAmount.color = defaultColor;
		if(consumeItemAmountText != null) consumeItemAmountText.text = string.Empty;

		yield return StartCoroutine(base.Initialize(_model, _goItemBgEffect, _goCharacterScaffold, _character2DImage, _charaLookPoint, _finishCallBack));

		// When model is still null after base initialization, consumeItem stays unset and neither
		// the icon nor the amount is requested.
		if(model == null) yield break;

		consumeItem = model.GetConsumeItem();
		this.SetConsumeItemIcon();
		this.SetConsumeItemAmount();
	}

	//------------------------------------
	// Private Methods
	//------------------------------------

	void SetConsumeItemIcon()
	{
		// A null sprite from the callback leaves every image in its transparent default state.
		Singleton<ResourceManager>.Instance.LoadOtherItemIcon(consumeItem.contentType, consumeItem.contentId, delegate(UnityEngine.Sprite sprite) {
			if(sprite != null)
			{
				if(consumeItemButton1 != null)
				{
					consumeItemButton1.sprite = sprite;
					consumeItemButton1.color  = Color.white;
				}
				if(consumeItemButton2 != null)
				{
					consumeItemButton2.sprite = sprite;
					consumeItemButton2.color  = Color.white;
				}
				if(consumeItemAmount != null)
				{
					consumeItemAmount.sprite  = sprite;
					consumeItemAmount.color   = Color.white;
				}
			}
		});
	}

	void SetConsumeItemAmount()
	{
		if(consumeItem == null) return;
		if(consumeItemAmountText != null)
		{
			var amount = Utility.GetPlayerContentAmount(consumeItem.contentType, consumeItem.contentId);
			// The "#,#" format renders zero as an empty string, so the non-positive case writes
			// "0" explicitly; for example 12345 becomes "12,345", and 0 or a negative amount shows
			// "0".
			consumeItemAmountText.text = amount > 0 ? string.Format("{0:#,#}", amount) : "0";
		}
	}

	//------------------------------------
	// Override Methods
	//------------------------------------

	public override void UpdateContents()
	{
		base.UpdateContents();
		this.SetConsumeItemAmount();
	}
}
}
