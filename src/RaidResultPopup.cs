/*
 * Builds the raid result popup in two steps: Show creates only the empty frame, and SetContents
 * must run next to load the view prefab, wire the mask and hand the data, close button and mask to
 * the view. The overridden Hide hands closing to the view, while BaseHide keeps the frame's own
 * close reachable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class RaidResultPopup : Popup {
		private RaidResultPopupUIView view;
	
		public static RaidResultPopup Show( float _width = 800f, float _height = 500f ) {
			var popup = Popup.Create( _width, _height, ( GameObject _gameObject ) => {
				return _gameObject.AddComponent<RaidResultPopup>();
			}, false ) as RaidResultPopup;

			return popup;
		}

		public void SetContents( List<RaidResult> _data, QuestMapMain _main ) {
			GameObject view_object = GameObject.Instantiate( Resources.Load<GameObject>( "UI/Popup/RaidResultPopup" ) );
			view_object.transform.SetParent( contents.transform, false );
			GameObject close_ = transform.FindChild( "Popup/CloseButton" ).gameObject;
			Button mask_ = this.transform.FindChild("Mask").GetComponent<Button>();

			// Clearing first leaves OnOutOfFrameClick as the mask's only click handler.
			mask_.onClick.RemoveAllListeners();
			mask_.onClick.AddListener( OnOutOfFrameClick);

			view = view_object.GetComponent<RaidResultPopupUIView>();
			view.Show( _data, this, _main, close_, mask_ );
		}
		private void OnOutOfFrameClick() {
			view.OutOfFrameClick();
			SoundPlayer.Instance.PlayButtonOK();
		}

		public override void Hide() {
			// Needs SetContents to have run, because that is where view is set.
			view.Hide();
		}
		public void BaseHide() {
			base.Hide();
		}
	}
}
