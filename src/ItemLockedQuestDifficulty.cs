/*
 * Cell for locked quest difficulties. UpdateItem reads the locked quest data from GameManager's
 * quest map holder on each call. It then converts the entry at the index into a six-key dictionary
 * for the assigned panel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Saga.InfiniteScrolls;

namespace Saga
{
    /// <summary>
    /// 開放系ステージデータを保持するアイテム
    /// </summary>
    [RequireComponent(typeof(LockedQuestDifficultyPanel))]
    public class ItemLockedQuestDifficulty : UIBehaviour, InfiniteScrolls.Item
    {
        #region Inspectorの変数
        /// <summary>
        /// Inspectorからアサインされた開放系クエストを表示するパネル
        /// </summary>
        [SerializeField]
        private LockedQuestDifficultyPanel panel;
        #endregion
        #region Unityのライフサイクルイベントメソッド
        #endregion


        #region public関数
        /// <summary>
        /// 開放系クエストの更新されたカウント回数
        /// </summary>
        /// <param name="count">次に表示する開放系クエストの配列</param>
        public void UpdateItem(int count)
        {
            // クエスト情報が取得できている場合はパネルを表示
            if(panel != null)
            {
                // Read fresh on every update, so the latest holder data is shown without a setter.
                LockedQuest questData = GameManager.Instance.questMapHolder.LockedQuestData;
                if(questData == null || questData.questList == null)
                {
                    return;
                }

                // 参照では無いので、注意
                if(count < questData.questList.Count)
                {
                    LockedQuestEntry data = questData.questList[count];
                    // A new dictionary is built per call; UpdatePanel receives the entry only in
                    // this key-value form.
                    var newData = new Dictionary<string, object>()
                    {
                        { "difficulty", data.Difficulty },
                        { "quest_id", data.QuestId },
                        { "character_id", data.CharacterId },
                        { "spend_key_id", data.SpendKeyId },
                        { "spend_key_amount", data.SpendKeyAmount },
                        { "badge", data.Badge }
                    };

                    // Indexes past the list end skip this call and leave the panel as it was.
                    panel.UpdatePanel(newData);
                }
            }
        }
        #endregion

        #region private関数
        #endregion
    }
}
