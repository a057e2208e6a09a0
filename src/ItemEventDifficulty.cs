/*
 * Cell for event difficulty rows. SetEventDifficultyList stores a copy of the rows in a static
 * list shared by all cells, plus per-instance event, module and category ids and an EventMain
 * reference. UpdateItem copies the row at its index into a new dictionary and adds the three ids.
 * It then passes that dictionary with the EventMain to the difficulty view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;                        // List
using System.Linq;                                    // .NET Framework 拡張メソッド
using System.Text.RegularExpressions;                 // .NET Framework 正規表現
using Saga.InfiniteScrolls;

namespace Saga
{
    /// <summary>
    /// イベント難易度のアイテム
    /// </summary>
    [RequireComponent(typeof(EventDifficultyUIView))]
    public class ItemEventDifficulty : UIBehaviour, Saga.InfiniteScrolls.Item
    {
        #region 変数(SerializeField)
        /// <summary>
        /// イベント難易度のビュー
        /// </summary>
        [SerializeField] private EventDifficultyUIView difficultyUIView = null;
        #endregion

        #region private変数
        /// <summary>
        /// 難易度リスト
        /// </summary>
        private static List<object> difficultyList = null;
        /// <summary>
        /// イベントID
        /// </summary>
        private int eventId = 0;
        /// <summary>
        /// モジュールID
        /// </summary>
        private int moduleId = 0;
        /// <summary>
        /// 種別
        /// </summary>
        private int category = 0;
        /// <summary>
        /// イベントメインのモード
        /// </summary>
        private EventMain main;
        #endregion

        #region パブリック関数
        /// <summary>
        /// IDによるセルの更新
        /// </summary>
        /// <param name="count">番号</param>
        public void UpdateItem(int count)
        {
            // 先にイベント難易度データが設定されていない場合はスルーさせる
            if(difficultyList == null)
            {
                return;
            }

            // Rows past the end leave the cell unchanged; the index is expected to be
            // non-negative.
            if(count >= difficultyList.Count)
            {
                return;
            }

            Dictionary<string, object> difficultyData = difficultyList[count] as Dictionary<string, object>;
            if(difficultyData == null)
            {
                return;
            }

            // イベントIDとモジュールIDで、できるイベントの取得
            Dictionary<string, object> data = new Dictionary<string, object>(difficultyData);
            // Dictionary.Add throws if the key already exists, so a row must not already hold
            // event_id, module_id or category.
            data.Add("event_id", eventId);
            data.Add("module_id", moduleId);
            data.Add("category", category);

            difficultyUIView.SetUp(data, main);
        }
        /// <summary>
        /// イベント難易度行数リストの設定
        /// </summary>
        /// <param name="_eventId">イベントID</param>
        /// <param name="_moduleId">モジュールID</param>
        /// <param name="_category">種別</param>
        /// <param name="_difficultyList">難易度行数リスト</param>
        /// <param name="_main">イベント画面のビュー</param>
        public void SetEventDifficultyList(int _eventId, int _moduleId, int _category, List<object> _difficultyList, EventMain _main)
        {
            // 難易度リストに何かデータが入っている場合は、前データのクリア
            if(difficultyList != null)
            {
                // The old list is always this class's own copy, so clearing it never touches a
                // caller's list.
                difficultyList.Clear();
            }

            // A null argument throws here, because the List copy constructor rejects null.
            difficultyList = new List<object>(_difficultyList);

            // The ids are per instance, so a cell whose setter never ran sends zeros with the
            // shared rows.
            eventId = _eventId;
            moduleId = _moduleId;
            category = _category;
            main = _main;
        }
        #endregion
    }
}
