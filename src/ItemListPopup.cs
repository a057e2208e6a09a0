/*
 * Popup showing a message above a list of items. SetContents stores the close action and loads the
 * panel prefab from an asset bundle. When the bundle arrives, the list view is built and given the
 * message and list. Hide closes the popup and then runs the stored close action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Saga
{
	public class ItemListPopup : Popup
	{
        const string PREFAB_NAME = "Additional/UI/Popup/ItemListPanel";

        ItemListUIView itemListView = null;
        UnityAction		closeAction = null;

		/// <summary>
		/// コンテンツのスクロー ビューにプレハブを置き換えます.
		/// </summary>
        public static ItemListPopup Show(float _width = 800f, float _height = 500f)
		{
			ItemListPopup popup = Popup.Create(_width, _height, (GameObject _gameObject) => _gameObject.AddComponent<ItemListPopup>()) as ItemListPopup;
			return (popup);
		}

        public void SetContents(string _textMessage, List<object> _itemList, UnityAction _closeAction = null)
        {
            closeAction = _closeAction;

            Singleton<ResourceManager>.Instance.GetAssetBundle(PREFAB_NAME, AssetType.COMMON, false , (UnityEngine.Object _ab) => {
                // チェック.
                if (this == null) { return; }
                if (contents == null) { return; }

                // 取得したプレハブを元に生成.
                GameObject prefab = (GameObject)Instantiate(Singleton<ResourceManager>.Instance.Fetch(PREFAB_NAME));
                if (prefab != null) {
                    prefab.transform.SetParent(contents.transform, false);
                    itemListView = prefab.GetComponent<ItemListUIView>();
                    itemListView.Initialize(_textMessage, _itemList);
                }
            }, false);
        }

        /// <summary>
        /// The close action runs after base.Hide on every call and is not cleared.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            if (closeAction != null){
                closeAction.Invoke();
            }
        }
	}
}
