/*
 * Holds the guild activity log list and sizes the infinite scroll to its count. Row items fetch
 * their entry by index through GetAcitvityLog, which returns null for an index at or past the end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Saga.InfiniteScrolls;

namespace Saga
{
    using ActivityLog = Guild.ActivityLog;

    public class GuildActivityListUIView : MonoBehaviour
    {
        [SerializeField] private InfiniteScroll infiniteScroll;
        private List<ActivityLog> activityLogs;

        public void Initialize(List<ActivityLog> _activityLogs)
        {
            activityLogs = _activityLogs;

            // The list is still stored without a scroll, so lookups keep working.
            if(infiniteScroll == null)
            {
                return;
            }

            infiniteScroll.Initialize(activityLogs.Count, 0);
        }

        /// <summary>
        /// 対象のアクティビティ取得をする
        /// </summary>
        public ActivityLog GetAcitvityLog(int _num)
        {
            return activityLogs.Count > _num? activityLogs[_num] : null;
        }
    }
}
