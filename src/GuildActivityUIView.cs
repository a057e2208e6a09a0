/*
 * A scroll row for one guild activity entry: when the infinite scroll updates it for a row index,
 * it reads that entry from the list view and shows its message and elapsed-time text.
 */
using UnityEngine;
using UnityEngine.UI;
using Saga.InfiniteScrolls;
using UnityEngine.EventSystems;

namespace Saga
{
    using ActivityLog = Guild.ActivityLog;
    public class GuildActivityUIView : UIBehaviour, InfiniteScrolls.Item
    {
        [SerializeField] private GuildActivityListUIView view;

        [SerializeField] private Text textMessage;
        [SerializeField] private Text textDate;

        private ActivityLog activityLog;

        public void UpdateItem(int _count)
        {
            activityLog = view.GetAcitvityLog(_count);

            textMessage.text = activityLog.message;
            textDate.text = activityLog.elapseTimeString;
        }

        public void OnClick()
        {

        }
    }
}
