/*
 * Asks the player to confirm setting or unsetting a character for rental and shows the character's
 * icon. OK plays a sound, passes the character to okCallback and closes the popup; only the SET
 * type keeps a cancel button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Saga {
	public class RentalRegistConfirm : Popup {

		public enum Type { 
			SET,
			UNSET,
		}

		public static RentalRegistConfirm Show( Type _type, Character _character, UnityAction<Character> okCallback ) {
			var popup = Popup.Create( 600f, 400f, ( GameObject _gameObject ) => {
				return _gameObject.AddComponent<RentalRegistConfirm>();
			}, false ) as RentalRegistConfirm;

			popup.SetContents( _type, _character, okCallback);
			return popup;
		}

		public void SetContents( Type _type, Character _character, UnityAction<Character> okCallback) {
			GameObject obj = GameObject.Instantiate( Resources.Load<GameObject>( "UI/Popup/RentalRegistConfirm" ) );
			obj.transform.SetParent( contents.transform, false );
			var	characterIcon = CharacterHelper.CreateIcon( _character, CharacterRawIcon.DefineParts.BASIC_ICON	);
			// The scale is set before reparenting, and SetParent with false keeps the local scale,
			// so the 1.4 enlargement still holds under bg.
			characterIcon.ChangeScale( 1.4f );
			characterIcon.transform.SetParent(obj.transform.Find("bg").transform, false);
			Text t = obj.transform.Find( "Comment" ).GetComponent<Text>();
			Button okBtn = obj.transform.Find( "Button/Ok" ).GetComponent<Button>();
			Button cancelBtn = obj.transform.Find( "Button/Cancel" ).GetComponent<Button>();

			if( _type == Type.SET ) {
				t.text = I18n.Instance.t( "regist_confirm_title", "rental" );

				cancelBtn.onClick.AddListener( () => {
					SoundPlayer.Instance.PlayButtonCancel();
					Hide();
				} );
			}
			else {
				t.text = I18n.Instance.t( "unset_title", "rental" );
				// With cancel hidden for UNSET, OK is the only button left.
				cancelBtn.gameObject.SetActive(false);
			}

			okBtn.onClick.AddListener( () => {
				SoundPlayer.Instance.PlayButtonOK();
				// okCallback must be non-null; it runs before the popup closes.
				okCallback.Invoke(_character);
				Hide();
			} );
		}
	}
}
