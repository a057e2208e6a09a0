/*
 * Hosts the guild role view for one member and relays its notifications. SetContents builds the
 * view, passes it the member, this popup and a UI root, and gives it Hide as its close action.
 * RefreshMember runs every action collected through AddRefreshAction. InitializeGuild runs only
 * the single action last set.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Saga
{
    public class GuildRolePopup : Popup
    {
        private Action refreshAction;
        private Action initializeGuildAction;

        public static GuildRolePopup Show()
        {
            GuildRolePopup popup = Popup.Create(980f, 600f , (GameObject _gameObject) => _gameObject.AddComponent<GuildRolePopup>()) as GuildRolePopup;
            return popup;
        }

        public void SetContents(GuildMember _member, Transform _uiRoot)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("UI/Popup/GuildRole"));
            go.transform.SetParent(contents.transform, false);
            GuildRoleUIView view = go.GetComponent<GuildRoleUIView>();
            view.Initialize(_member, this, _uiRoot);
            view.SetHideAction(new UnityAction(Hide));
        }

        public void AddRefreshAction(Action _action)
        {
            // Actions accumulate; the same action added twice runs twice on each refresh.
            refreshAction += _action;
        }

        public void RefreshMember()
        {
            if (refreshAction != null)
            {
                refreshAction();
            }
        }

        public void SetInitializeGuildAction(Action _action)
        {
            // Replaces any earlier action rather than adding to it.
            initializeGuildAction = _action;
        }

        public void InitializeGuild()
        {
            if (initializeGuildAction != null)
            {
                initializeGuildAction();
            }
        }

        /// <summary>
        /// 閉じます.
        /// </summary>
        public void Hide()
        {
            base.Hide();
        }
    }
}
