/*
 * Lets the player pick which field the equipment list is sorted by, with one toggle per field.
 * SetContents stores the current field, order and optional label, loads the prefab, and turns on
 * the toggle for the current field before attaching listeners. When a toggle turns on, ChangeField
 * records its field. OnSort then raises onSort with that field and the unchanged order, refreshes
 * the optional label and closes the popup. The sort direction passes through untouched, since no
 * control here changes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class EquipmentSortSettingPopup : Popup
    {
        /// <summary>
        /// Raised once per pick with the chosen field and the order given to SetContents.
        /// </summary>
        public event Action<EquipmentsListGenerator.OrderField, EquipmentsListGenerator.Order> onSort;

        private EquipmentsListGenerator.OrderField orderField;
        private EquipmentsListGenerator.Order order;
        /// <summary>
        /// Optional label that receives the sort text of the picked field. When it is null, no
        /// label is updated.
        /// </summary>
        private Text textSort;

        public static EquipmentSortSettingPopup Show()
        {

            var _popup = Create(900f, 500f, (_gameObject) => _gameObject.AddComponent<EquipmentSortSettingPopup>()) as EquipmentSortSettingPopup;

            return _popup;
        }

        public void SetContents(EquipmentsListGenerator.OrderField _orderField, EquipmentsListGenerator.Order _order, Text _text = null)
        {
            orderField = _orderField;
            order      = _order;
            textSort   = _text;

            GameObject _obj = Instantiate(Resources.Load<GameObject>("UI/Popup/EquipmentSortSetting"));
            _obj.transform.SetParent(contents.transform, false);

            // Each toggle is looked up by a fixed child path in the prefab, so the prefab must
            // keep these child names for Find to return a transform.
            Toggle _orderByGetting          = _obj.transform.Find("Parameter/OrderByGetting").GetComponent<Toggle>();
            Toggle _orderByRarity           = _obj.transform.Find("Parameter/OrderByRarity").GetComponent<Toggle>();
            Toggle _orderByLevel            = _obj.transform.Find("Parameter/OrderByLevel").GetComponent<Toggle>();
            Toggle _orderByPhysicalAttack   = _obj.transform.Find("Parameter/OrderPhysicalAttack").GetComponent<Toggle>();
            Toggle _orderByPhysicalDefence  = _obj.transform.Find("Parameter/OrderByPhysicalDefence").GetComponent<Toggle>();
            Toggle _orderBySkillLevel       = _obj.transform.Find("Parameter/OrderBySkillLevel").GetComponent<Toggle>();
            Toggle _orderByMagicalAttack    = _obj.transform.Find("Parameter/OrderByMagicalAttack").GetComponent<Toggle>();
            Toggle _orderByMagicalDefence   = _obj.transform.Find("Parameter/OrderByMagicalDefence").GetComponent<Toggle>();
            Toggle _orderByAgility          = _obj.transform.Find("Parameter/OrderByAgility").GetComponent<Toggle>();
            Toggle _orderByHP               = _obj.transform.Find("Parameter/OrderByHP").GetComponent<Toggle>();
            Toggle _orderByHit              = _obj.transform.Find("Parameter/OrderByHit").GetComponent<Toggle>();
            Toggle _orderByDodge            = _obj.transform.Find("Parameter/OrderByDodge").GetComponent<Toggle>();

            // Turns on the toggle for the current field, and an unlisted field leaves every toggle
            // off. This runs before the listeners below are attached, so opening the popup
            // triggers no sort.
            switch (orderField)
            {
                case EquipmentsListGenerator.OrderField.SEQUENCE_ID:
                    _orderByGetting.isOn = true;
                    break;
                case EquipmentsListGenerator.OrderField.RARITY:
                    _orderByRarity.isOn = true;
                    break;
                case EquipmentsListGenerator.OrderField.LEVEL:
                    _orderByLevel.isOn = true;
                    break;
                case EquipmentsListGenerator.OrderField.PHYSICAL_ATTACK:
                    _orderByPhysicalAttack.isOn = true;
                    break;
                case EquipmentsListGenerator.OrderField.PHYSICAL_DEFENCE:
                    _orderByPhysicalDefence.isOn = true;
                    break;
                case EquipmentsListGenerator.OrderField.SKILL_LEVEL:
                    _orderBySkillLevel.isOn = true;
                    break;
                case EquipmentsListGenerator.OrderField.MAGICAL_ATTACK:
                    _orderByMagicalAttack.isOn = true;
                    break;
                case EquipmentsListGenerator.OrderField.MAGICAL_DEFENCE:
                    _orderByMagicalDefence.isOn = true;
                    break;
                case EquipmentsListGenerator.OrderField.AGILITY:
                    _orderByAgility.isOn = true;
                    break;
                case EquipmentsListGenerator.OrderField.HP:
                    _orderByHP.isOn = true;
                    break;
                case EquipmentsListGenerator.OrderField.HIT:
                    _orderByHit.isOn = true;
                    break;
                case EquipmentsListGenerator.OrderField.DODGE:
                    _orderByDodge.isOn = true;
                    break;
                default:
                    break;
            }

            // Each listener maps its toggle to one field. Every change calls ChangeField, which
            // ignores the false value sent by a toggle turning off.
            _orderByGetting.onValueChanged.AddListener((_bool) => {
                ChangeField(EquipmentsListGenerator.OrderField.SEQUENCE_ID, _bool);
            });
            _orderByRarity.onValueChanged.AddListener((_bool) => {
                ChangeField(EquipmentsListGenerator.OrderField.RARITY, _bool);
            });
            _orderByLevel.onValueChanged.AddListener((_bool) => {
                ChangeField(EquipmentsListGenerator.OrderField.LEVEL, _bool);
            });
            _orderByPhysicalAttack.onValueChanged.AddListener((_bool) => {
                ChangeField(EquipmentsListGenerator.OrderField.PHYSICAL_ATTACK, _bool);
            });
            _orderByPhysicalDefence.onValueChanged.AddListener((_bool) => {
                ChangeField(EquipmentsListGenerator.OrderField.PHYSICAL_DEFENCE, _bool);
            });
            _orderBySkillLevel.onValueChanged.AddListener((_bool) => {
                ChangeField(EquipmentsListGenerator.OrderField.SKILL_LEVEL, _bool);
            });
            _orderByMagicalAttack.onValueChanged.AddListener((_bool) => {
                ChangeField(EquipmentsListGenerator.OrderField.MAGICAL_ATTACK, _bool);
            });
            _orderByMagicalDefence.onValueChanged.AddListener((_bool) => {
                ChangeField(EquipmentsListGenerator.OrderField.MAGICAL_DEFENCE, _bool);
            });
            _orderByAgility.onValueChanged.AddListener((_bool) => {
                ChangeField(EquipmentsListGenerator.OrderField.AGILITY, _bool);
            });
            _orderByHP.onValueChanged.AddListener((_bool) => {
                ChangeField(EquipmentsListGenerator.OrderField.HP, _bool);
            });
            _orderByHit.onValueChanged.AddListener((_bool) => {
                ChangeField(EquipmentsListGenerator.OrderField.HIT, _bool);
            });
            _orderByDodge.onValueChanged.AddListener((_bool) => {
                ChangeField(EquipmentsListGenerator.OrderField.DODGE, _bool);
            });
        }

        /// <summary>
        /// Acts only when a toggle turns on. For example, switching on OrderByRarity sets
        /// orderField to RARITY and sorts at once.
        /// </summary>
        private void ChangeField(EquipmentsListGenerator.OrderField _orderField, bool _bool)
        {
            if (_bool)
            {
                orderField = _orderField;
                SoundPlayer.Instance.PlayButtonOK();
                OnSort();
            }
        }

        /// <summary>
        /// Subscribers run first, then the label is refreshed, then the popup closes through
        /// base.Hide.
        /// </summary>
        private void OnSort()
        {
            if (onSort != null)
            {
                onSort(orderField, order);
            }
            if (textSort != null)
            {
                textSort.text = EquipmentsListGenerator.getOnSortText(orderField);
            }
            base.Hide();
            SoundPlayer.Instance.PlayButtonOK();
        }
    }
}
