/*
 * Shows a first-time reward notice. It loads the prefab, fills the remaining count, receiving
 * method and amount texts, places an icon under GemIcon and makes the button play a sound and
 * close. The popup is reparented under the given transform only after all of this is filled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class ReceiveFirstTimeRewardPopup : Popup {
		public static ReceiveFirstTimeRewardPopup Show( int _amount, int _remainingCount, Transform _parent ) {
			var popup = Popup.Create( 800f, 500f, ( GameObject _gameObject ) => {
				return _gameObject.AddComponent<ReceiveFirstTimeRewardPopup>();
			}, false ) as ReceiveFirstTimeRewardPopup;

			popup.SetContents( _amount, _remainingCount );

			popup.transform.SetParent( _parent, false );
			return popup;
		}
		private void SetContents( int _amount, int _remainingCount ) {
			GameObject obj = GameObject.Instantiate( Resources.Load<GameObject>( "UI/Popup/ReceiveFirstTimeReward" ) );
			obj.transform.SetParent( contents.transform, false );
			
			// _remainingCount fills the first placeholder; in the amount line below, the gem word
			// comes first and _amount second.
			string t = string.Format( I18n.Instance.t( "remaining_reward_obtain_count" ), _remainingCount );
			obj.transform.Find( "RemainObtainText" ).GetComponent<StyledText>().text = t;
			//インボックスが届かない仕様になるまでの暫定装飾
			obj.transform.Find( "ReceivingMethodText" ).GetComponent<StyledText>().text = I18n.Instance.t( "reward_granted" );
			//本来の装飾
			obj.transform.Find( "ReceivingMethodText" ).GetComponent<StyledText>().text = I18n.Instance.t( "receive_from_inbox" );
			t = string.Format( I18n.Instance.t( "amount_item" ), I18n.Instance.t( "gem" ), _amount );
			obj.transform.Find( "AmountGem/Text" ).GetComponent<StyledText>().text = t;
			var icon = ItemHelper.CreateIcon( 2, 0, 0, ItemIcon.DefineParts.NONE );
			// If no icon is created, the GemIcon slot is left empty.
			if( icon != null ) {
				icon.transform.SetParent( obj.transform.Find( "GemIcon" ), false );
			}
			Button btn = obj.transform.Find( "Button" ).GetComponent<Button>();
			btn.onClick.AddListener( () => {
				SoundPlayer.Instance.PlayButtonOK();
				Hide();
			} );
		}
	}
}
