/*
 * Cell for a chat partner list that fetches the player at its index from the list view. It
 * initializes the ChatPartnerItem with that player when one exists, then refreshes the selection
 * frame in every case.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;                                    // .NET Framework 拡張メソッド
using System.Text.RegularExpressions;                 // .NET Framework 正規表現
using Saga.InfiniteScrolls;

namespace Saga
{
    /// <summary>
    /// チャットの表示対象のプレイヤーリスト
    /// レガシー
    /// </summary>
    [RequireComponent(typeof(ChatPartnerItem))]
    public class ItemChatPartner : UIBehaviour, InfiniteScrolls.Item
    {
        #region 変数 (SerializeField)
        /// <summary>
        /// フレンドリストのセルのグラフィック
        /// </summary>
        [SerializeField] private ChatPartnerItem chatPartnerItem;

        /// <summary>
        /// フレンドリストのセルのビュー
        /// </summary>
        [SerializeField] private ChatPartnerListUIView view;
        #endregion

        /// <summary>
        /// 再生成
        /// </summary>
        /// <param name="index">フレンド情報リストのインデックス</param>
        public void UpdateItem(int index)
        {
            // The list view resolves the index, so range handling is up to GetFriend.
            OtherPlayer otherPlayer = view.GetFriend(index);

            if(otherPlayer != null)
            {
                // フレンドを申請しているプレイヤー
                chatPartnerItem.Initialize(GameManager.GetFriendRequester(), otherPlayer);
            }

            // Runs even when no player was found, so the frame reflects whatever the cell already
            // holds.
            chatPartnerItem.UpdateSelectedFrame();
        }
    }
}
