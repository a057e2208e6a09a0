/*
 * Shows a rental token reward. The JSON node supplies type, id and amount, which drive a framed
 * icon, the item name and total, and a split of that total into a rental share and a set share.
 * The OK button closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

namespace Saga {
	public class RentalReward : Popup {
		
		public static RentalReward Show( JSONNode _tokens, int _rental ) {		
			var popup = Popup.Create( 500f, 500f, ( GameObject _gameObject ) => {
				return _gameObject.AddComponent<RentalReward>();
			}, false ) as RentalReward;

			popup.SetContents( _tokens, _rental );
			return popup;
		}

		public void SetContents( JSONNode _tokens, int _rental ) {
			GameObject obj = GameObject.Instantiate( Resources.Load<GameObject>( "UI/Popup/RentalReward" ) );
			obj.transform.SetParent( contents.transform, false );
			Transform iconParent = obj.transform.FindChild("Icon");
			// The same type and id build three icons: this framed one, then two plain ones for the
			// rental and set slots.
			ItemIcon icon = ItemHelper.CreateIcon( _tokens["type"].AsInt, _tokens["id"].AsInt, 0, ItemIcon.DefineParts.FRAME);
			icon.transform.SetParent(iconParent, false);
			Text itemName = obj.transform.Find( "ItemName" ).GetComponent<Text>();
			Text itemAmount = obj.transform.Find( "ItemNum" ).GetComponent<Text>();
			Text rentalReward = obj.transform.Find( "Reward/RewardRentalNum" ).GetComponent<Text>();
			Text setReward = obj.transform.Find( "Reward/RewardSetNum" ).GetComponent<Text>();
		
			// For id 5 the name key is token_5, looked up in the item text file.
			itemName.text = I18n.Instance.t("token_"+_tokens["id"].AsInt, "item");
			itemAmount.text = string.Format(I18n.Instance.t("amount_num"), _tokens["amount"].AsInt);
			rentalReward.text = ""+_rental;
			// The set share is the total minus the rental share: an amount of 10 and a rental of 3
			// show 7.
			setReward.text = ""+(_tokens["amount"].AsInt - _rental);
			iconParent = obj.transform.FindChild("Reward/RewardRentalIcon");
			icon = ItemHelper.CreateIcon( _tokens["type"].AsInt, _tokens["id"].AsInt, 0, ItemIcon.DefineParts.NONE);
			icon.transform.SetParent(iconParent, false);
			iconParent = obj.transform.FindChild("Reward/RewardSetIcon");
			icon = ItemHelper.CreateIcon( _tokens["type"].AsInt, _tokens["id"].AsInt, 0, ItemIcon.DefineParts.NONE);
			icon.transform.SetParent(iconParent, false);
			Button okButton = obj.transform.Find( "Ok" ).GetComponent<Button>();

			okButton.onClick.AddListener( () => {
				SoundPlayer.Instance.PlayButtonOK();
				// RentalReward does not override Hide, so this is the same close as Hide.
				base.Hide();
			} );			
		}
	}
}
