/*
 * Announces a newly opened shop. Show builds the popup, and SetContents starts a coroutine that
 * waits for the shop text file before filling the view. isReady blocks closing from SetContents
 * until one second after the view is filled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class RandomShopOpenPopup : Popup {
		private const string TEXT_FILE_NAME = "shop";
		private RandomShopOpenUIView view;
		private bool isReady = true;

		public static RandomShopOpenPopup Show( int _shopId ) {
			var popup = Create( 520f, 390f, ( GameObject _gameObject ) => {
				return _gameObject.AddComponent<RandomShopOpenPopup>();
			}, "UI/PopupRoot" ) as RandomShopOpenPopup;

			popup.SetContents( _shopId );

			return popup;
		}

		private void SetContents( int _shopId ) {
			isReady = false;
			GameObject view_object = Instantiate( Resources.Load<GameObject>( "UI/Popup/RandomShopOpen" ) );
			view_object.transform.SetParent( contents.transform, false );

			view = view_object.GetComponent<RandomShopOpenUIView>();
		
			StartCoroutine( InitializeCoroutine( _shopId ) );
		}
		private IEnumerator InitializeCoroutine( int _shopId ) {
			I18n.Instance.Load( TEXT_FILE_NAME );
			// Polls once per frame, so the view never reads text that is still loading.
			while( !I18n.Instance.IsLoaded( TEXT_FILE_NAME ) ) {
				yield return null;
			}
			view.Initialize( _shopId, this );
			yield return new WaitForSeconds( 1f );

			isReady = true;
		}

		public override void Hide() {
			//処理中は閉じられないように
			if( !isReady ) {
				return;
			}
			base.Hide();
		}
		public void BaseHide() {
			// Calls Hide, so the isReady guard also applies here.
			Hide();
		}
	}
}
