/*
 * Cell for an arena history list that reads its data from a list view assigned through
 * SetHistoryList. When the scroll asks for an index, UpdateItem picks either the arena or the
 * grand arena history collection by type. It then hands the entry at that index to the
 * ArenaHistoryUIView. Until the list is set, updates are ignored, and indexes past the chosen
 * collection leave the cell unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;                                    // .NET Framework 拡張メソッド
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Saga.InfiniteScrolls;

namespace Saga
{
    /// <summary>
    /// アリーナ履歴のアイテム
    /// </summary>
    [RequireComponent(typeof(ArenaHistoryUIView))]
    public class ItemArenaHistory : UIBehaviour, InfiniteScrolls.Item
    {
        #region 公開定数
        /// <summary>
        /// アリーナ履歴受信データ用の種別
        /// </summary>
        public const int HISTORY_TYPE_ARENA = 1;
        /// <summary>
        /// グランドアリーナ履歴受信データ用の種別
        /// </summary>
        public const int HISTORY_TYPE_GRAND_ARENA = 2;
        #endregion

        #region Inspectorの変数
        /// <summary>
        /// アリーナ履歴リストの内容
        /// </summary>
        [SerializeField] private ArenaHistoryUIView historyUIView = null;
        #endregion

        #region private変数
        /// <summary>
        /// アリーナ履歴リストのモード
        /// </summary>
        private ArenaHistoryListUIView historyList = null;
        /// <summary>
        /// アリーナ履歴の種別
        /// </summary>
        private int historyType = 1;
        #endregion

        #region Unityのライフサイクルイベントメソッド
        #endregion

        #region public関数
        /// <summary>
        /// 無限スクロールで使用されているメソッド
        /// </summary>
        /// <param name="count">リストの番号</param>
        public void UpdateItem(int count)
        {
            // 先にリストが設定されていない場合は無視する
            if(historyList == null)
            {
                // SetHistoryList must run before cells can show anything.
                return;
            }
            // アリーナ履歴情報の更新
            if(historyType == HISTORY_TYPE_ARENA)
            {
                // Only the upper bound is checked, so count is expected to be non-negative.
                if(count < historyList.ArenaHistories.Count)
                {
                    historyUIView.SetArenaHistory(historyList.ArenaHistories[count]);
                }
            }
            // グランドアリーナ履歴情報の更新
            else
            {
                if(count < historyList.GrandArenaHistories.Count)
                {
                    // An entry that isn't a string-keyed dictionary reaches the view as null
                    // through the as cast.
                    Dictionary<string, object> data = historyList.GrandArenaHistories[count] as Dictionary<string, object>;
                    historyUIView.SetGrandArenaHistory(data);
                }
            }

        }
        /// <summary>
        /// アリーナ履歴リストのモードを設定する
        /// </summary>
        /// <param name="_listView">アリーナ履歴リストのモード</param>
        /// <param name="_type">アリーナ履歴の種別</param>
        public void SetHistoryList(ArenaHistoryListUIView _listView, int _type)
        {
            // The type defaults to 1, so a cell given no type reads the arena collection.
            historyList = _listView;
            historyType = _type;
        }
        #endregion
    }
}
