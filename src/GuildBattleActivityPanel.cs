/*
 * Shows one row of a guild battle activity list inside an infinite scroll. The whole list is
 * passed in once through SetData. The scroll then calls UpdateItem with a row index, which picks
 * that entry and passes it to Initialize. Initialize rebuilds the avatar, role, level, action text
 * and remaining time. GetActivityString builds the action text from a localized template chosen by
 * the action type and fills its placeholders with names, ids and damage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Saga.InfiniteScrolls;
using UnityEngine.EventSystems;

namespace Saga
{
	/// <summary>
	/// ギルド戦の戦績.
	/// </summary>
	public class GuildBattleActivityPanel : UIBehaviour ,InfiniteScrolls.Item
	{
		/// <summary>
		/// アクティビティデータ
		/// </summary>
		List<GuildBattleHistoryDetailData.Activity> activities;

        /// <summary>
        /// アイコン設置先
        /// </summary>
        [SerializeField]
        private Transform iconTransform;
        /// <summary>
        /// 役職
        /// </summary>
        [SerializeField]
        GuildRole role;
        /// <summary>
        /// レベル
        /// </summary>
        [SerializeField]
        Text levelText;
        /// <summary>
        /// 履歴テキスト
        /// </summary>
        [SerializeField]
        private Text activityText;
        /// <summary>
        /// 残り時間
        /// </summary>
        [SerializeField]
        private Text remainTimeText;

        /// <summary>
        /// アバターアイコン
        /// </summary>
        private GameObject avatorIcon;

		public void UpdateItem(int _count)
		{
			// If no list is set or the index is past its end, the row is left as it was. For
			// example, with 3 activities, index 3 returns without touching the UI.
			if (activities == null || _count >= activities.Count)
			{
				return;
			}
			// Each visible row reads from the same shared list by index.
			Initialize(activities[_count]);
		}
		
        /// <summary>
        /// データをセットする
        /// </summary>
        /// <param name="_activities"></param>
		public void SetData(List<GuildBattleHistoryDetailData.Activity> _activities)
		{
			this.activities = _activities;
		}

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="_activity"></param>
		public void Initialize(GuildBattleHistoryDetailData.Activity _activity)
		{
			if (this.avatorIcon != null)
			{
				// Rows are reused for different entries, so the previous avatar is destroyed
				// before a new one may be created.
				Destroy(this.avatorIcon);
			}

            // A row without a player gets no avatar, and its level is shown as "?".
            if (_activity.player != null)
            {
                this.avatorIcon = AvatarHelper.CreateIcon(_activity.player, null, null).gameObject;

                // Passing false keeps the icon's own local layout under the slot instead of its
                // world position.
                this.avatorIcon.transform.SetParent(this.iconTransform, false);
            }

            this.role.Initialize((GuildConst.ROLE)_activity.guildRole);
            // The "{0}" slot in the level template gets the player's level, or "?" when the row
            // has no player.
            this.levelText.text = I18n.Instance.t("lv_with_param", string.Empty).Replace("{0}", _activity.player == null ? "?" : _activity.player.level.ToString());
            this.activityText.text = this.GetActivityString(_activity);
            this.remainTimeText.text = TimeUtil.SecondsToFormatString(_activity.remainSecond);
        }

        private string GetActivityString(GuildBattleHistoryDetailData.Activity _activity)
        {
            // Rows with no action type skip the template lookup entirely.
            if (_activity.actionType == GuildBattleConst.ActionType.None)
            {
                return "?";
            }

            // The template key ends in the numeric action type. For example, an action type with
            // value 3 reads "guild_battle_activity_text_3".
            var activityString = I18n.Instance.t("guild_battle_activity_text_" + (int)_activity.actionType, string.Empty);
            activityString = activityString.Replace("{player_name}", _activity.player == null ? "?" : _activity.player.name);
            activityString = activityString.Replace("{enemy_name}", _activity.enemyPlayer == null ? "?" : _activity.enemyPlayer.name);
            // Every placeholder is replaced whether or not the template contains it; Replace
            // leaves the text unchanged when the token is absent.
            activityString = activityString.Replace("{wall_name}", I18n.Instance.t("guild_battle_wall_name_" + _activity.targetObjectId, string.Empty));
            // Unlike the other lookups, the cell name passes "guild_battle_data" as the second
            // argument.
            activityString = activityString.Replace("{cell_name}", I18n.Instance.t("guild_battle_cell_name_" + _activity.cellId, "guild_battle_data"));
            activityString = activityString.Replace("{character_name}", _activity.character == null ? "?" : _activity.character.characterName);
            // "#,0" adds group separators and drops decimals. For example, 12345 becomes "12,345"
            // in cultures that use a comma separator.
            activityString = activityString.Replace("{damage}", _activity.damege.ToString("#,0"));

            return activityString;
        }
    }



}
