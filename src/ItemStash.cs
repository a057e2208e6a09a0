/*
 * Cell for the stash box. UpdateItem fetches the stash entry for its index from the home screen's
 * stash and shows it. It also rebinds the receive button so a click reports that entry's inbox id
 * to the action set through SetReceiveAction.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Saga.InfiniteScrolls;

namespace Saga
{
    /// <summary>
    /// ステッシュボックスにあるアイテムのアイテム
    /// </summary>
    [RequireComponent(typeof(StashListItemView))]
    public class ItemStash : UIBehaviour, InfiniteScrolls.Item
    {
        #region 変数(SerializeField)
        /// <summary>
        /// ステッシュにあるアイテムのビュー
        /// </summary>
        [SerializeField] private StashListItemView stashListItemView = null;
        #endregion

        #region 変数(プライベート)
        private UnityEngine.Events.UnityAction<long> receiveAction = null;
        #endregion

        #region パブリック関数
        /// <summary>
        /// IDによるセルの更新
        /// </summary>
        /// <param name="count">番号</param>
        public void UpdateItem(int count)
        {
            // A null entry returns early, leaving both the view and the old button binding in
            // place.
            StashData data = HomeMain.GetStash().Get(count);
            if (data == null)
            {
                return;
            }

            stashListItemView.Initialize(data);

            // Recycled cells would otherwise stack handlers for earlier entries; persistent
            // inspector listeners aren't removed by this call.
            stashListItemView.receiveButton.onClick.RemoveAllListeners();
            stashListItemView.receiveButton.onClick.AddListener(() =>
            {
                // The action is read at click time, so setting it after binding still takes
                // effect.
                if (receiveAction != null)
                {
                    receiveAction.Invoke(data.inboxId);
                }
            });
        }
        /// <summary>
        /// 受け取りボタンを押した際のイベントを取得する
        /// </summary>
        /// <param name="_action">発生するアクション</param>
        public void SetReceiveAction(UnityEngine.Events.UnityAction<long> _action)
        {
            receiveAction = _action;
        }
        #endregion
    }
}
