/*
 * Cell for the connect battle player list. It reads players from one static list shared by all
 * cells and initializes the player view for the index it is given.
 */
using System.Collections.Generic;
using Saga.InfiniteScrolls;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Saga
{
    /// <summary>
    /// コネクトバトルのプレイヤー一覧
    /// </summary>
    [RequireComponent(typeof(ConnectBattlePlayerUIView))]
    public class ItemConnectBattlePlayer : UIBehaviour, InfiniteScrolls.Item
    {
        #region 変数(SerializeField)
        /// <summary>
        /// プレイヤーの表示
        /// </summary>
        [SerializeField] private ConnectBattlePlayerUIView playerView;
        #endregion

        #region 変数(プライベート)
        /// <summary>
        /// プレイヤー情報
        /// </summary>
        private static List<OtherPlayer> otherPlayers = null;
        #endregion

        #region パブリック関数
        /// <summary>
        /// 無限スクロールで使われている関数
        /// </summary>
        /// <param name="count">プレイヤーリストインデックス</param>
        public void UpdateItem(int count)
        {
            // Cells do nothing until SetConnectBattlePlayers has run at least once.
            if (otherPlayers == null)
            {
                return;
            }

            if (count < otherPlayers.Count)
            {
                // Indexes past the list end leave the cell's previous content in place.
                playerView.Initialize(GameManager.GetFriendRequester(), otherPlayers[count], false);
            }
        }
        /// <summary>
        /// プレイヤーデータを取得する
        /// </summary>
        /// <param name="_others">他ユーザー情報</param>
        public void SetConnectBattlePlayers(List<OtherPlayer> _others)
        {
            // Static, so this replaces the list for every cell; the list is stored by reference,
            // not copied.
            otherPlayers = _others;
        }
        #endregion
    }
}
