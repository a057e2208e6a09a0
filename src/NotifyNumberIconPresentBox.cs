/*
 * Number badge driven only by notifications: Start does nothing, so it stays hidden from the
 * inherited Awake until the first count arrives.
 */
using UnityEngine;

namespace Saga
{
    public class NotifyNumberIconPresentbox : NotifyNumberIcon
    {
        public void Start()
        {
        }

        [GlobalNotification]
        public void GlobalNotifyEnableOperationPresentBox(int _count)
        {
            SetNumber(_count); 
        }
    }
}
