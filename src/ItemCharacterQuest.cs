/*
 * Row cell that lays character quest data from GameManager's quest map holder across a list of
 * panels, two entries per row. UpdateItem turns a row index into a data index. It fills each panel
 * that has data and deactivates those that run past the end. Rows beyond the computed row count
 * leave the panels as they were.
 */
using System.Collections.Generic;
using Saga.InfiniteScrolls;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Saga
{
    /// <summary>
    /// キャラクターデータを持つアイテム
    /// </summary>
    public class ItemCharacterQuest : UIBehaviour, InfiniteScrolls.Item
    {
        #region Inspectorの変数
        /// <summary>
        /// キャラクターデータが表示されるパネルのリスト
        /// </summary>
        [SerializeField] private List<CharacterQuestListPanelUIView> panels;
        #endregion

        #region Unityのライフサイクルイベントメソッド
        #endregion

        #region public関数
        /// <summary>
        /// キャラクターの情報が更新される度に呼ばれる
        /// </summary>
        /// <param name="count">キャラクター情報を割り当てるパネルの配列のインデックス</param>
        public void UpdateItem(int count)
        {
            // データが取得できていない場合は無視する
            if(GameManager.Instance.questMapHolder.CharacterQuests == null)
            {
                return;
            }
            // パネルが設定されていない場合は無視する
            if(panels == null || panels.Count <= 0)
            {
                return;
            }

            // Panelが2つある(キャラクター情報のリスト数 / 2)の切り上げで配置する
            int total = Mathf.CeilToInt((float)GameManager.Instance.questMapHolder.CharacterQuests.Count / 2.0f);
            // Row count is half the entries rounded up, so 5 entries give 3 rows.
            if(total < 0)
            {
                total = 0;
            }

            // カウントが0以上なら2つ進める
            int num = count;
            // Row 0 stays at 0 either way; row 3 starts at entry 6.
            if(count > 0)
            {
                num *= 2;
            }

            // 繰り返し回数がtotalより小さい場合は、リストを作る
            if(count < total)
            {
                // Rows at or past the row count skip this loop and keep their old panel contents.
                for(int panelNum = 0; panelNum < panels.Count; ++panelNum)
                {
                    // The addition accumulates, so with two panels row 2 uses entries 4 and 5;
                    // with 5 entries, entry 5 is out of range and the second panel is hidden.
                    num += panelNum;
                    if(num < GameManager.Instance.questMapHolder.CharacterQuests.Count)
                    {
                        // データ作成
                        CharacterQuestData data = GameManager.Instance.questMapHolder.CharacterQuests[num];
                        // パネルに仕分け
                        panels[panelNum].Initialize(data);
                        // パネルの作成
                        panels[panelNum].gameObject.SetActive(true);
                    }
                    else
                    {
                        // 分からないならパネルを描く必要なし
                        panels[panelNum].gameObject.SetActive(false);
                    }
                }
            }
        }
        #endregion

        #region private関数
        #endregion
    }
}
