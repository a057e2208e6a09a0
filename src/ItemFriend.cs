/*
 * Cell for the friend list. It asks the list view for the player at its index and, when one
 * exists, binds the view and initializes the player cell with that player.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;                                    // .NET Framework 拡張メソッド
using System.Text.RegularExpressions;                 // .NET Framework 正規表現
using Saga.InfiniteScrolls;

namespace Saga
{
    /// <summary>
    /// フレンドリストのアイテム
    /// 他ユーザー情報の指データを持つ
    /// </summary>
    [RequireComponent(typeof(FriendListPlayerView))]
    public class ItemFriend : UIBehaviour, InfiniteScrolls.Item
    {
        #region 変数 (SerializeField)
        /// <summary>
        /// フレンドリストのセルのグラフィック
        /// </summary>
        [SerializeField] private FriendListPlayerView friendListPlayerView;

        /// <summary>
        /// フレンドリストのセルのビュー
        /// </summary>
        [SerializeField] private FriendListUIView view;
        #endregion

        #region public関数
        /// <summary>
        /// 再生成
        /// </summary>
        /// <param name="count">フレンド情報リストのインデックス</param>
        public void UpdateItem(int count)
        {
            // Index resolution, including out-of-range handling, lies with GetFriend.
            OtherPlayer otherPlayer = view.GetFriend(count);

            // With no player, the cell keeps its earlier content and view binding.
            if(otherPlayer != null)
            {
                friendListPlayerView.SetView(view);
                friendListPlayerView.Initialize(GameManager.GetFriendRequester(), otherPlayer, true);
            }
        }
        #endregion
    }
}
