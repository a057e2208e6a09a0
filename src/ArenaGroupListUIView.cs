/*
 * Builds the list of arena groups and keeps a countdown label showing when the group can next
 * change. Initialize stores the rank, change time and group type as public properties that each
 * row reads. It then instantiates one row per group under content and starts a coroutine that
 * refreshes the countdown once a second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

namespace Saga
{
    public class ArenaGroupListUIView : MonoBehaviour
    {
        #region EDITABLE VARIABLES
        [HideInInspector]
        public ArenaGroupListPopup popup;

        [SerializeField]
        Text arenaChangeTimeText;
        [SerializeField]
        Transform content;

        [SerializeField]
        ArenaGroupListPanel panelPrefab;
        #endregion

        public int HighestArenaRank { get; private set; }
        public float ArenaChangeTimeSinceLevelLoad { get; private set; }
        public int GroupType { get; private set; }

        #region METHODS
        public void Initialize(ArenaGroupListPopup _popup, List<ArenaGroupInfo> _arenaGroups, int _highestArenaRank, float _arenaChangeTimeSinceLevelLoad, int _groupType)
        {
            popup = _popup;
            HighestArenaRank = _highestArenaRank;
            ArenaChangeTimeSinceLevelLoad = _arenaChangeTimeSinceLevelLoad;
            GroupType = _groupType;

            // An empty list builds no rows, but the countdown still starts.
            for (int i = 0; i < _arenaGroups.Count; i++)
            {
                var arenaGroupListPanel = Instantiate(panelPrefab);
                // Passing false keeps the prefab's local layout instead of its world position when
                // it is parented into content.
                arenaGroupListPanel.transform.SetParent(content, false);
                arenaGroupListPanel.Initialize(this, _arenaGroups[i]);
            }

            StartCoroutine(UpdateArenaChangeTimeText());
        }

        /// <summary>
        /// The loop never ends by itself; Unity stops it only when this object is destroyed or
        /// deactivated. Each tick uses the same +60 as the confirm popup, so 59.9 seconds left
        /// shows as 59 + 60 = 119 seconds, and once the time has passed the label is blanked.
        /// </summary>
        private IEnumerator UpdateArenaChangeTimeText()
        {
            while (true)
            {
                var timeRemain = ArenaChangeTimeSinceLevelLoad - Time.timeSinceLevelLoad;
                if (timeRemain > 0)
                {
                    arenaChangeTimeText.text = I18n.Instance.t("group_change_time_remain").Replace("{0}", TimeUtil.SecondsToStringTimeRemaining((int)timeRemain + 60));
                }
                else
                {
                    arenaChangeTimeText.text = string.Empty;
                }
                yield return new WaitForSeconds(1f);
            }
        }
        #endregion
    }
}
