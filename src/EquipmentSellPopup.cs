/*
 * Shows a sale confirmation listing the equipment icons to sell, the token amount the sale yields
 * and the amount the player owns. Show only creates the empty popup, so SetContents must be called
 * next to build the body and wire the Cancel and OK buttons. The OK button runs the caller's sell
 * action, while closing is left to Cancel or to the caller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class EquipmentSellPopup : Popup
    {
        private const int CURRENCY_ITEM_TYPE = 5;
        private const int CRYSTAL_TOKEN_ID = 5002;

        protected UnityEngine.Events.UnityAction sellAction;

        public static EquipmentSellPopup Show()
        {

            var _popup = Create(800f, 650f, (_gameObject) => _gameObject.AddComponent<EquipmentSellPopup>()) as EquipmentSellPopup;

            return _popup;
        }

        public void SetContents(Token _token, int _price, List<GameObject> _gameObjects, UnityEngine.Events.UnityAction _sellAction)
        {
            sellAction = _sellAction;

            GameObject _obj = Instantiate(Resources.Load<GameObject>("UI/Popup/EquipmentSell"));
            _obj.transform.SetParent(contents.transform, false);

            Transform _equipmentArea = _obj.transform.Find("Equipment/Scroll/EquipmentArea");

            // The caller's icon objects are moved into the scroll area rather than cloned. Their
            // selection, enhance-target and disabled marks are cleared.
            for (int _i = 0; _i < _gameObjects.Count; _i++)
            {
                GameObject _icon = _gameObjects[_i];
                _icon.transform.SetParent(_equipmentArea, false);

                EquipmentIcon _equipmentIcon = _icon.GetComponent<EquipmentIcon>();
                _equipmentIcon.HideSelectIcon();
                _equipmentIcon.SetStateEnhanceTarget(false);
                _equipmentIcon.SetStateDisable(false);
            }

            // 獲得トークン量の表示
            _obj.transform.Find("Acquisition/TextAcquisition").GetComponent<Text>().text = _price.ToString();
            Transform _tokenArea = _obj.transform.Find("Acquisition/Token");
            // Both token icons show the same item, scaled to 0.45 to sit beside the amounts.
            var _tokenIcon = ItemHelper.CreateIcon(CURRENCY_ITEM_TYPE, CRYSTAL_TOKEN_ID, 0, ItemIcon.DefineParts.NONE);
            _tokenIcon.ChangeScale(0.45f);
            _tokenIcon.transform.SetParent(_tokenArea, false);

            // 所持トークン量の表示
            int _playerToken = _token.Get(CRYSTAL_TOKEN_ID);
            _obj.transform.Find("HaveToken/HaveAmount").GetComponent<Text>().text
                = string.Format(I18n.Instance.t("have_amount"), (_playerToken == -1 ? 0 : _playerToken));
            Transform _haveTokenArea = _obj.transform.Find("HaveToken/Token");
            var _haveTokenIcon = ItemHelper.CreateIcon(CURRENCY_ITEM_TYPE, CRYSTAL_TOKEN_ID, 0, ItemIcon.DefineParts.NONE);
            _haveTokenIcon.ChangeScale(0.45f);
            _haveTokenIcon.transform.SetParent(_haveTokenArea, false);

            _obj.transform.Find("ButtonCancel").GetComponent<Button>().onClick.AddListener(() =>
            {
                Hide();
                SoundPlayer.Instance.PlayButtonCancel();
            });

            // OK runs the sell action before playing its sound, and does not close the popup
            // itself.
            _obj.transform.Find("ButtonOK").GetComponent<Button>().onClick.AddListener(() =>
            {
                if (sellAction != null)
                {
                    sellAction();
                }
                SoundPlayer.Instance.PlayButtonOK();
            });
        }

        /// <summary>
        /// Forwards to the base Popup.Hide; the Cancel button calls it.
        /// </summary>
        public void Hide()
        {
            base.Hide();
        }
    }
}
