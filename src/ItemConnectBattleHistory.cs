/*
 * Cell for connect battle history. One static history list feeds every cell, while each cell keeps
 * its own popup reference. UpdateItem passes the dictionary entry at the index, with this cell's
 * popup, to the history view.
 */
using System.Collections.Generic;
using Saga.InfiniteScrolls;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Saga
{
    /// <summary>
    /// コネクトバトルの履歴
    /// </summary>
    [RequireComponent(typeof(ConnectBattleHistoryUIView))]
    public class ItemConnectBattleHistory : UIBehaviour, InfiniteScrolls.Item
    {
        #region 変数(SerializeField)
        /// <summary>
        /// 履歴の表示
        /// </summary>
        [SerializeField] private ConnectBattleHistoryUIView historyView;
        #endregion

        #region 変数(プライベート)
        /// <summary>
        /// 履歴に紐づいたポップアップ
        /// </summary>
        private GameObject popup;
        /// <summary>
        /// 履歴リスト
        /// </summary>
        private static List<object> histories = null;
        #endregion

        #region パブリック関数
        /// <summary>
        /// IDによるセルの更新
        /// </summary>
        /// <param name="count">番号</param>
        public void UpdateItem(int count)
        {
            // Until a list is set, cells stay unchanged.
            if(histories == null)
            {
                return;
            }

            // 履歴が最大数を超える場合は、nullチェックを通さない
            if(count < histories.Count)
            {
                // Entries that aren't string-keyed dictionaries are skipped rather than shown.
                Dictionary<string, object> history = histories[count] as Dictionary<string, object>;
                if (history == null) return;

                historyView.SetUp(history, popup);
            }

        }
        /// <summary>
        /// 履歴情報を取得
        /// </summary>
        /// <param name="_histories">履歴情報</param>
        /// <param name="_popup">ポップアップ</param>
        public void SetConnectBattleHistories(List<object> _histories, GameObject _popup)
        {
            // The list is shared, but the popup is stored on this instance only, so other cells
            // keep their own popup.
            histories = _histories;
            popup = _popup;
        }
        #endregion
    }
}
