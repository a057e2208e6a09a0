/*
 * Keeps a guild list for an infinite-scroll view: a master list is copied into a working list, the
 * scroll is rebuilt from its count, and rows read entries by index and raise role and cheer clicks
 * through events. Enrollment changes are pushed both to the visible row and to the stored entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
    public class GuildsListGenerator : MonoBehaviour
    {
        [SerializeField]
        private InfiniteScroll infiniteScroll;
        private List<GuildData> __master__;
        /// <summary>
        /// Fresh copy of the master list made by InitializeList; stays null until Initialize runs.
        /// </summary>
        private List<GuildData> datas;

        private bool isInitialized;

        public bool isDoneInitializeCoroutine()
        {
            return infiniteScroll.isDoneInitializeCoroutine;
        }

        public enum Order {
            ASC,
            DESC,
        }

        public enum OrderField
        {
            TOTAL_POWER,
            ROLE,
            TODAY_EXP,
            LOGIN_AT,
        }

        //
        //イベント関数
        //
        public event Action<GuildData> onClickRole;
        public event Action<GuildData> onClickCheer;

        //イベント起動関数
        public void CallOnButtonRole(GuildData _data) {
            if (onClickRole == null) {
                return;
            }
            onClickRole(_data);
        }
        //イベント起動関数
        public void CallOnButtonCheer(GuildData _data) {
            if (onClickCheer == null) {
                return;
            }
            onClickCheer(_data);
        }

        public void Initialize(List<GuildData> _datas) {
            SetMaster(_datas);
            InitializeList();
            isInitialized = true;
        }

        public void Generate() {
            StartCoroutine(GenerateCroutine());
        }

        /// <summary>
        /// Resets a previously built scroll, rebuilds it for the working list's count, waits frame
        /// by frame for its setup to finish, then scrolls to the last item.
        /// </summary>
        IEnumerator GenerateCroutine() {
            if (infiniteScroll.isInitialized) {
                infiniteScroll.ResetData();
            }
            //最大メモリ数
            infiniteScroll.Initialize(datas.Count);
            while (!infiniteScroll.isDoneInitializeCoroutine) {
                yield return null;
            }
            //最後のデータを表示
            infiniteScroll.ShowLatestItem();
            yield break;
        }

        private void SetMaster(List<GuildData> _datas) {
            __master__ = _datas;
        }

        public GuildData GetData(int _count) {
            if (datas.Count > _count) {
                return datas[_count];
            } else {
                return null;
            }
        }

        public void InitializeList() {
            datas = new List<GuildData>(__master__);
        }

        public void SetHasEnrolled(GuildData _data, bool _bool) {
            // Returns before touching the rows when Initialize has not run yet.
            if(datas == null) {
                return;
            }
            // Only the first pooled row showing this guild is updated; rows with no data assigned
            // are skipped.
            foreach (RectTransform rect in infiniteScroll.GetItemList()) {
                GuildListUIView listView = rect.GetComponent<GuildListUIView>();
                if(listView.data != null && listView.data.guildId == _data.guildId) {
                    listView.SetHasEnrolled(_bool);
                    break;
                }
            }
            // Also updates the first matching entry in the working list, matched by guildId like
            // the rows.
            foreach (GuildData data in datas) {
                if (data.guildId == _data.guildId) {
                    data.SetHasEnrolled(_bool);
                    break;
                }
            }
        }
    }
}
