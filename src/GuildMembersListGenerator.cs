/*
 * Holds a guild member list for an infinite-scroll view: a master list is copied into a working
 * list, sorted by one of four fields in either direction, and the scroll is rebuilt from its
 * count. Row views read members by index through GetMember and forward button clicks through the
 * CallOn methods to subscribers of the matching events. The current field and order are kept so
 * UpdateData and the sort popup can reapply or show them. Initialize or UpdateData must run before
 * Generate, GetMember or any sort, since they all use the working list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
    public class GuildMembersListGenerator : MonoBehaviour
    {
        /// <summary>
        /// Set in Start to LOGIN_AT ascending; before Start runs they hold the enum defaults,
        /// TOTAL_POWER and ASC.
        /// </summary>
        public OrderField orderField { get; private set; }
        public Order order { get; private set; }

        [SerializeField]
        private InfiniteScroll infiniteScroll;
        /// <summary>
        /// Holds the list passed in, not a copy; the working list below is copied from it, so
        /// sorting never reorders the caller's list.
        /// </summary>
        private List<GuildMember> __master__;
        private List<GuildMember> members;

        public GuildMain.State state = GuildMain.State.INFORMATION;

        public bool isDoneInitializeCoroutine()
        {
            return infiniteScroll.isDoneInitializeCoroutine;
        }

        void Start()
        {
            orderField = OrderField.LOGIN_AT;
            order = Order.ASC;
        }

        public enum Order
        {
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
        public event Action<GuildMember> onClickRole;
        public event Action<GuildMemberUIView> onClickCheer;
        public event Action<GuildMemberUIView> onClickDenial;
        public event Action<GuildMemberUIView> onClickApproval;

        //イベント起動関数
        public void CallOnButtonRole(GuildMember _member) {
            // Invoking a null event would throw, so with no subscribers the click is dropped.
            if (onClickRole == null) {
                return;
            }
            onClickRole(_member);
        }
        //イベント起動関数
        public void CallOnButtonCheer(GuildMemberUIView _view) {
            if (onClickCheer == null) {
                return;
            }
            onClickCheer(_view);
        }
        //イベント起動関数
        public void CallOnButtonDenial(GuildMemberUIView _view) {
            if (onClickDenial == null) {
                return;
            }
            onClickDenial(_view);
        }
        //イベント起動関数
        public void CallOnButtonApproval(GuildMemberUIView _view) {
            if (onClickApproval == null) {
                return;
            }
            onClickApproval(_view);
        }

        /// <summary>
        /// Initialize copies the master list into the working list; UpdateData also rebuilds the
        /// working list in the current sort order before resizing the scroll.
        /// </summary>
        public void Initialize(List<GuildMember> _members) {
            SetMaster(_members);
            InitializeList();
        }

        /// <summary>
        /// Unlike Initialize, this reapplies the stored sort and resizes the existing scroll in
        /// place rather than regenerating it; the count passed matches the working list because
        /// that list is a fresh copy of the same one.
        /// </summary>
        public void UpdateData(List<GuildMember> _members) {
            SetMaster(_members);
            InitializeList();
            Sort();
            infiniteScroll.UpdateItems(_members.Count);
        }

        public void Generate() {
            StartCoroutine(GenerateCroutine());
        }

        /// <summary>
        /// Resets a scroll that was built before, rebuilds it for the working list's count, waits a
        /// frame at a time until its setup coroutine finishes, then scrolls to the last item.
        /// </summary>
        IEnumerator GenerateCroutine() {
            if (infiniteScroll.isInitialized) {
                infiniteScroll.ResetData();
            }
            //最大メモリ数
            infiniteScroll.Initialize(members.Count);
            while (!infiniteScroll.isDoneInitializeCoroutine) {
                yield return null;
            }
            //最後のデータを表示
            infiniteScroll.ShowLatestItem();
            yield break;
        }

        private void SetMaster(List<GuildMember> _members) {
            __master__ = _members;
        }

        public GuildMember GetMember(int _count) {
            // Indices at or past the end return null rather than throwing.
            if (members.Count > _count) {
                return members[_count];
            } else {
                return null;
            }
        }

        public void ShowSortPopup(Transform _transform = null, UnityEngine.UI.Text _text = null) {
            GuildMemberSortSettingPopup popup = GuildMemberSortSettingPopup.Show();
            popup.SetContents(this.orderField, this.order, _text);
            // The popup's sort result is routed to SortWithGenerate, so confirming a choice both
            // resorts and rebuilds the scroll.
            popup.onSort += SortWithGenerate;
            // With no transform given, the popup is parented to this object's parent; false keeps
            // its local layout values instead of its world position.
            popup.transform.SetParent(_transform != null ? _transform : this.transform.parent, false);
        }

        public void InitializeList() {
            members = new List<GuildMember>(__master__);
        }

        /// <summary>
        /// Stores the field and order first, so later calls to Sort() with no arguments, SortAsc
        /// and SortDesc reuse them.
        /// </summary>
        public void Sort(OrderField _orderField, Order _order) {
            orderField = _orderField;
            order = _order;
            switch (_orderField) {
                case OrderField.TOTAL_POWER:
                    if (_order == Order.ASC) {
                        OrderByTotalPowerAsc();
                    } else {
                        OrderByTotalPowerDesc();
                    }
                    break;
                case OrderField.ROLE:
                    if (_order == Order.ASC) {
                        OrderByRoleAsc();
                    } else {
                        OrderByRoleDesc();
                    }
                    break;
                case OrderField.TODAY_EXP:
                    if (_order == Order.ASC) {
                        OrderByAccExpAsc();
                    } else {
                        OrderByAccExpDesc();
                    }
                    break;
                case OrderField.LOGIN_AT:
                    if (_order == Order.ASC) {
                        OrderByLastLoginAtAsc();
                    } else {
                        OrderByLastLoginAtDesc();
                    }
                    break;
            }
        }

        public void SortWithGenerate(OrderField _orderField, Order _order) {
            Sort(_orderField, _order);
            Generate();
        }

        /// <summary>
        /// Keeps the current field and switches only the direction.
        /// </summary>
        public void SortAsc() {
            SortWithGenerate(orderField, Order.ASC);
        }

        public void SortDesc() {
            SortWithGenerate(orderField, Order.DESC);
        }

        public void Sort() {
            Sort(orderField, order);
        }

        /**
         * 戦闘力で並び変え。降順
         */
        public void OrderByTotalPowerDesc() {
            // Comparers return the difference of the two values, so b minus a puts larger values
            // first; for example totals 300 and 500 give 200, placing 500 ahead.
            members.Sort((GuildMember a, GuildMember b) => { return (b.totalPower - a.totalPower); });
        }

        /**
         * 戦闘力で並び変え。昇順
         */
        public void OrderByTotalPowerAsc() {
            members.Sort((GuildMember a, GuildMember b) => { return (a.totalPower - b.totalPower); });
        }

        /**
         * 役職で並び変え。降順
         */
        public void OrderByRoleDesc() {
            // Maps each role to its sort weight from the player's guild role list; each member's
            // role must be a key here, and a role listed twice would make Add throw.
            Dictionary<GuildConst.ROLE, int> sortDatas = new Dictionary<GuildConst.ROLE, int>();
            List<Guild.RoleData> roleDatas = GameManager.GetGuild().playerGuild.roleList;
            for (int i = 0; i < roleDatas.Count; ++i) {
                sortDatas.Add(roleDatas[i].role, roleDatas[i].sort);
            }
            // Members sort by their role's weight rather than the enum value, highest weight
            // first.
            members.Sort((GuildMember a, GuildMember b) => { return (sortDatas[b.role] - sortDatas[a.role]); });
        }

        /**
         * 役職で並び変え。昇順
         */
        public void OrderByRoleAsc() {
            Dictionary<GuildConst.ROLE, int> sortDatas = new Dictionary<GuildConst.ROLE, int>();
            List<Guild.RoleData> roleDatas = GameManager.GetGuild().playerGuild.roleList;
            for (int i = 0; i < roleDatas.Count; ++i) {
                sortDatas.Add(roleDatas[i].role, roleDatas[i].sort);
            }
            // Same lookup as the descending version, lowest weight first.
            members.Sort((GuildMember a, GuildMember b) => { return (sortDatas[a.role] - sortDatas[b.role]); });
        }

        /**
         * 3日分の貢献度で並び変え。降順
         */
        public void OrderByAccExpDesc() {
            // Sorts on accExp3Days, the field both TODAY_EXP choices map to.
            members.Sort((GuildMember a, GuildMember b) => { return (b.accExp3Days - a.accExp3Days); });
        }

        /**
         * 3日分の貢献度で並び変え。昇順
         */
        public void OrderByAccExpAsc() {
            members.Sort((GuildMember a, GuildMember b) => { return (a.accExp3Days - b.accExp3Days); });
        }

        /**
         * 最終ログイン日時で並び変え。降順
         */
        public void OrderByLastLoginAtDesc() {
            members.Sort((GuildMember a, GuildMember b) => { return (b.lastLoginAt - a.lastLoginAt); });
        }

        /**
         * 最終ログイン日時で並び変え。昇順
         */
        public void OrderByLastLoginAtAsc() {
            members.Sort((GuildMember a, GuildMember b) => { return (a.lastLoginAt - b.lastLoginAt); });
        }
    }
}
