/*
 * Cell for connect battle requests. Entries come from one static list that every cell reads, and
 * the entry at the cell's index is passed to the request view when it is a string-keyed
 * dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Saga.InfiniteScrolls;

namespace Saga
{
    /// <summary>
    /// コネクトバトルのリクエストアイテム
    /// </summary>
    [RequireComponent(typeof(ConnectBattleRequestUIView))]
    public class ItemConnectBattleRequest : UIBehaviour, InfiniteScrolls.Item
    {
        #region 変数(SerializeField)
        /// <summary>
        /// リクエストの表示
        /// </summary>
        [SerializeField] private ConnectBattleRequestUIView requestView;
        #endregion

        #region 変数(プライベート)
        /// <summary>
        /// Shared by all cells; the list reference is stored as given by SetRequestList.
        /// </summary>
        private static List<object> requests = null;
        #endregion

        #region パブリック関数
        /// <summary>
        /// IDによるセルの更新
        /// </summary>
        /// <param name="count">番号</param>
        public void UpdateItem(int count)
        {
            if (requests == null)
            {
                return;
            }

            // 一覧の数を超える場合は、nullチェックで抜ける
            if (count < requests.Count)
            {
                // An entry of any other type is skipped, leaving the cell unchanged.
                Dictionary<string, object> request = requests[count] as Dictionary<string, object>;
                if (request == null)
                {
                    return;
                }
                requestView.SetUp(request);
            }

        }
        /// <summary>
        /// 申請情報を代入
        /// </summary>
        /// <param name="_requests">申請情報</param>
        public void SetRequestList(List<object> _requests)
        {
            // Replaces the list for every cell at once.
            requests = _requests;
        }
        #endregion
    }
}
