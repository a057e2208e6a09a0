/*
 * Lets the user pick which field the guild member list is sorted by. SetContents stores the
 * current field, the order and an optional label, builds the prefab and turns on the toggle for
 * the current field. It then wires each of the four toggles to ChangeField. A toggle turning on
 * records its field, and OnSort raises onSort, writes the localized field name into the label and
 * hides the popup. Subscribers to onSort should be attached before the user can pick, because the
 * event fires once and the popup then closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class GuildMemberSortSettingPopup : Popup
    {
        /// <summary>
        /// Default only; SetContents overwrites it with the caller's field.
        /// </summary>
        private GuildMembersListGenerator.OrderField orderField = GuildMembersListGenerator.OrderField.LOGIN_AT;
        /// <summary>
        /// Passed back to onSort unchanged, because nothing in this popup changes the order.
        /// </summary>
        private GuildMembersListGenerator.Order order;
        /// <summary>
        /// Optional label that shows the chosen field; when it is null the text update is skipped.
        /// </summary>
        private Text textSort;

        public static GuildMemberSortSettingPopup Show()
        {
            GuildMemberSortSettingPopup popup = Popup.Create(900f, 300f, (GameObject _gameObject) => _gameObject.AddComponent<GuildMemberSortSettingPopup>()) as GuildMemberSortSettingPopup;
            return popup;
        }

        public event Action<GuildMembersListGenerator.OrderField, GuildMembersListGenerator.Order> onSort;
        public void SetContents(GuildMembersListGenerator.OrderField _orderField, GuildMembersListGenerator.Order _order, Text _text = null)
        {
            orderField = _orderField;
            order = _order;
            textSort = _text;
            GameObject go = Instantiate(Resources.Load<GameObject>("UI/Popup/GuildMemberSortSetting"));
            go.transform.SetParent(contents.transform, false);
            Toggle totalPowerToggle = go.transform.Find("Parameter/OrderByTotalPower").GetComponent<Toggle>();
            Toggle roleToggle = go.transform.Find("Parameter/OrderByRole").GetComponent<Toggle>();
            Toggle todayExpToggle = go.transform.Find("Parameter/OrderByTodayExp").GetComponent<Toggle>();
            Toggle loginAtToggle = go.transform.Find("Parameter/OrderByLoginAt").GetComponent<Toggle>();
            // The starting toggle is set before this method adds its listeners, so this initial
            // selection does not call ChangeField and does not close the popup at once.
            switch (orderField)
            {
                case GuildMembersListGenerator.OrderField.TOTAL_POWER:
                    totalPowerToggle.isOn = true;
                    break;
                case GuildMembersListGenerator.OrderField.ROLE:
                    roleToggle.isOn = true;
                    break;
                case GuildMembersListGenerator.OrderField.TODAY_EXP:
                    todayExpToggle.isOn = true;
                    break;
                case GuildMembersListGenerator.OrderField.LOGIN_AT:
                    loginAtToggle.isOn = true;
                    break;
            }
            totalPowerToggle.onValueChanged.AddListener(
                (bool _bool) => { ChangeField(GuildMembersListGenerator.OrderField.TOTAL_POWER, _bool); });
            roleToggle.onValueChanged.AddListener(
                (bool _bool) => { ChangeField(GuildMembersListGenerator.OrderField.ROLE, _bool); });
            todayExpToggle.onValueChanged.AddListener(
                (bool _bool) => { ChangeField(GuildMembersListGenerator.OrderField.TODAY_EXP, _bool); });
            loginAtToggle.onValueChanged.AddListener(
                (bool _bool) => { ChangeField(GuildMembersListGenerator.OrderField.LOGIN_AT, _bool); });
        }

        private void ChangeField(GuildMembersListGenerator.OrderField _orderField, bool _bool)
        {
            // Change events with false are ignored, so only the toggle being turned on triggers a
            // sort.
            if (_bool)
            {
                SoundPlayer.Instance.PlayButtonOK();
                orderField = _orderField;
                OnSort();
            }
        }

        private void OnSort()
        {
            // Subscribers receive the new field and the unchanged order before the label is
            // updated and the popup hides.
            if (onSort != null)
            {
				onSort(orderField, order);
            }
            // A field outside the four cases leaves the label text empty.
            string sortText = string.Empty;
            switch (orderField)
            {
                case GuildMembersListGenerator.OrderField.TOTAL_POWER:
                    sortText = I18n.Instance.t("total_power");
                    break;
                case GuildMembersListGenerator.OrderField.ROLE:
                    sortText = I18n.Instance.t("role");
                    break;
                case GuildMembersListGenerator.OrderField.TODAY_EXP:
                    sortText = I18n.Instance.t("todays_exp");
                    break;
                case GuildMembersListGenerator.OrderField.LOGIN_AT:
                    sortText = I18n.Instance.t("order_login");
                    break;
            }
            SoundPlayer.Instance.PlayButtonOK();
            if (textSort != null)
            {
                textSort.text = sortText;
            }
            // One selection finishes the popup; picking again means opening a new one.
            base.Hide();
        }
    }
}
