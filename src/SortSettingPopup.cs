using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    /// <summary>
    /// Sort choice of the friend list: picking a field sorts the list through FriendListMain.OnSort
    /// and closes the popup.
    /// </summary>
    public class SortSettingPopup : Popup
    {
        private FriendListMain main;
        private FriendListUIView.OrderField orderField;
        private FriendListUIView.Order order;

        public static SortSettingPopup Show()
        {
            return Popup.Create(900f, 300f, (GameObject _gameObject) => _gameObject.AddComponent<SortSettingPopup>()) as SortSettingPopup;
        }

        public void SetContents(FriendListMain _main, FriendListUIView.OrderField _orderField, FriendListUIView.Order _order)
        {
            main = _main;
            orderField = _orderField;
            order = _order;
            GameObject go = Instantiate(Resources.Load<GameObject>("UI/Popup/SortSetting"));
            go.transform.SetParent(contents.transform, false);
            AddToggle(go, "Parameter/OrderByFollow", FriendListUIView.OrderField.FOLLOW);
            AddToggle(go, "Parameter/OrderByPlayerLv", FriendListUIView.OrderField.PLAYER_LV);
            AddToggle(go, "Parameter/OrderByPlayerName", FriendListUIView.OrderField.PLAYER_NAME);
            AddToggle(go, "Parameter/OrderByLastLogin", FriendListUIView.OrderField.LAST_LOGIN);
            AddToggle(go, "Parameter/OrderByTotalPower", FriendListUIView.OrderField.TOTAL_POWER);
        }

        /// <summary>
        /// The current field's toggle is switched on before its listener is added, so showing the
        /// current state does not sort and close the popup.
        /// </summary>
        private void AddToggle(GameObject _root, string _path, FriendListUIView.OrderField _field)
        {
            Toggle toggle = _root.transform.Find(_path).GetComponent<Toggle>();
            if (orderField == _field)
            {
                toggle.isOn = true;
            }
            toggle.onValueChanged.AddListener((bool _isOn) =>
            {
                // Switching toggles also raises false on the one turned off; only the one turned
                // on counts.
                if (_isOn)
                {
                    orderField = _field;
                    main.OnSort(order, orderField);
                    base.Hide();
                }
            });
        }
    }
}
