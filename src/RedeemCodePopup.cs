/*
 * Hosts the redeem code view. Create makes only the empty frame, SetContents must then load the
 * prefab from redeemCodePopupPath and show it, and Hide disposes that view before closing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class RedeemCodePopup : Popup {

		private RedeemCodeUIView uiPopupRedeemCode;

		public static string redeemCodePopupPath = "UI/Popup/RedeemCode";
	
		public static RedeemCodePopup Create() {

			RedeemCodePopup popup = Popup.Create( 600f, 450f, ( GameObject _gamaobject ) => {
				return _gamaobject.AddComponent<RedeemCodePopup>();
			}, false ) as RedeemCodePopup;
			
			return popup;
		}

		public void SetContents() {
			
			GameObject popup_object = GameObject.Instantiate( Resources.Load<GameObject>( redeemCodePopupPath ) );
			popup_object.transform.SetParent( contents.transform, false );

			uiPopupRedeemCode = popup_object.GetComponent<RedeemCodeUIView>();
			// The view receives the popup's parent transform, not the popup itself.
			uiPopupRedeemCode.SetUIRoot(transform.parent);
			uiPopupRedeemCode.Show();
		}

		public override void Hide() {

			if(uiPopupRedeemCode != null){
				// The null check allows Hide even when SetContents never ran.
				uiPopupRedeemCode.Dispose();
			}

			base.Hide();
		}
	}
}
