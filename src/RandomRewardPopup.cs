/*
 * Shows a scrollable list of received items. Raw entries are turned into ReceivedItem objects, a
 * fixed 600 by 600 popup is filled with a list prefab, and the popup is then reparented under the
 * given transform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga {
	public class RandomRewardPopup : Popup {
		public static RandomRewardPopup Show( List<object> _items, Transform _parent ) {
			// Null input gives no popup; any other entry must be a Dictionary<string, object>, or
			// the cast throws.
			if( _items == null ) {
				return null;
			}
			List<ReceivedItem> _items2 = new List<ReceivedItem>();
			for( int i = 0; i < _items.Count; i++ ) {
				_items2.Add( new ReceivedItem( (Dictionary<string, object>)_items[ i ] ) );
			}
			return Show( _items2, _parent );
		}
				
		public static RandomRewardPopup Show( List<ReceivedItem> _items, Transform _parent ) {
			var popup = Popup.Create( 600f, 600f, ( GameObject _gameObject ) => {
				return _gameObject.AddComponent<RandomRewardPopup>();
			}, false ) as RandomRewardPopup;

			popup.SetContents( _items );

			popup.transform.SetParent( _parent, false );

			return popup;
		}
		private void SetContents( List<ReceivedItem> _items ) {
			GameObject list_object = GameObject.Instantiate( Resources.Load<GameObject>( "UI/Popup/RandomRewardList" ) );
			list_object.transform.SetParent( contents.transform, false );

			InfiniteScroll list = list_object.transform.FindChild( "ScrollViewBase/ScrollView/Viewport/ItemList" ).GetComponent<InfiniteScroll>();
			list.GenerateItemList();
			List<RectTransform> item_list = list.GetItemList();
			// Each generated row that has an ItemItemReceived gets the whole list rather than a
			// single item; rows without it are skipped.
			for( int i = 0; i < item_list.Count; i++ ) {
				var view = item_list[i].GetComponent<ItemItemReceived>();
				if( view != null ) {
					view.SetData( _items );
				} 
			}
			// The list is told how many items there are only after the rows have their data.
			list.Initialize( _items.Count, 0 );
		}

		public override void Hide() {
			base.Hide();
		}
	}
}
