/*
 * Cell for received items. It holds its own reference to a list set through SetData and
 * initializes the item view with the entry at the requested index.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Saga.InfiniteScrolls;

namespace Saga
{
    /// <summary>
    /// 受け取ったアイテムのアイテムセル
    /// </summary>
    [RequireComponent(typeof(ItemReceivedListItemView))]
    public class ItemItemReceived : UIBehaviour, Saga.InfiniteScrolls.Item
    {
        #region 変数(SerializeField)
        /// <summary>
        /// 受け取ったアイテムのビュー
        /// </summary>
        [SerializeField] private ItemReceivedListItemView itemReceivedListItemView;
        #endregion

        #region 変数(プライベート)
        /// <summary>
        /// Per instance, unlike the static lists of sibling cells, so each cell needs its own
        /// SetData call.
        /// </summary>
        private List<ReceivedItem> receivedItemList;
        #endregion

        #region パブリック関数
        /// <summary>
        /// IDによるセルの更新
        /// </summary>
        /// <param name="_count">番号</param>
        public void UpdateItem(int _count)
        {
            // A missing list or an index at or past the end leaves the cell unchanged.
            if(receivedItemList == null || _count >= receivedItemList.Count)
            {
                return;
            }

            itemReceivedListItemView.Initialize(receivedItemList[_count]);
        }
        /// <summary>
        /// 受け取ったアイテムのリストを取得する
        /// </summary>
        /// <param name="_itemList">受け取ったアイテムのリスト</param>
        public void SetData(List<ReceivedItem> _itemList)
        {
            // Stored by reference, so later changes to the caller's list are seen here.
            receivedItemList = _itemList;
        }
        #endregion
    }
}
