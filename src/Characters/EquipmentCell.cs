/*
 * Shows one equipment slot for a character in one of three looks: the equipped item with its name,
 * parameters and skill; an empty slot; or a locked slot with a grade-release hint. Initialize
 * fixes the slot's type, release grade and border colour, and wires the click callback. SetUp can
 * then be called again and again to rebuild the view for a given equipment and character. The look
 * is chosen by comparing the character's grade with the release grade, and clicks do nothing while
 * the slot is locked.
 */
namespace Saga.Characters
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    using System.Collections.Generic;

    public class EquipmentCell : MonoBehaviour
    {
        #region Enum

        /// <summary>
        /// ChangeView hands each state's ToInt() value to the ImageChanger, so each state also
        /// selects the slot image.
        /// </summary>
        private enum ViewState
        {
            EQUIPPED,
            NOT_EQUIP,
            LOCK,
            NOR_EQUIP_OTHER,
        }

        #endregion

        #region Inspector

        [SerializeField] GameObject equippedObject = null;
        [SerializeField] GameObject notEquipObject = null;
        [SerializeField] GameObject lockObject = null;
        [SerializeField] Image iconObject = null;
        [SerializeField] GameObject iconLock = null;
        /// <summary>
        /// Taken from iconObject on the first Initialize and reused afterwards.
        /// </summary>
        ImageChanger imageChanger = null;

        [SerializeField] Text equipmentName = null;
        [SerializeField] Transform equipmentParameters = null;
        [SerializeField] Image equipmentSkillIcon = null;
        [SerializeField] Text equipmentSkillName = null;
        [SerializeField] RectTransform lockIconEmitter = null;
        [SerializeField] Text lockText = null;
        #endregion

        public int type { get; private set; }
        public int releaseGrade { get; private set; }
        public CharacterConst.GradeBorderColor borderColor { get; private set; }

        private string releaseTexti18nKey = string.Empty;

        /// <summary>
        /// Derived from the border colour in Initialize and passed to the click callback.
        /// </summary>
        private int equipIndex = CharacterConst.EQUIP_INDEX_NONE;
        private ViewState currentViewState = ViewState.LOCK;
        private UnityEngine.Events.UnityAction clickAction = null;
        private Action<EquipmentIcon, Equipment> longPressAction = null;

        /// <summary>
        /// The click wrapper reads currentViewState at click time, so the lock check follows the
        /// latest SetUp; it passes the slot type and equip index and plays the OK sound. The lock
        /// text key is built from the border colour's ToInt() value.
        /// </summary>
        public void Initialize(int _type, int _releaseGrade, CharacterConst.GradeBorderColor _borderColor,
                               Action<int, int> _onClick, Action<EquipmentIcon, Equipment> _onLongPress = null)
        {
            this.type = _type;
            this.releaseGrade = _releaseGrade;
            this.borderColor = _borderColor;
            this.releaseTexti18nKey = string.Format("release_border_color_{0}", _borderColor.ToInt());
            this.equipIndex = Character.GetEquipIndex(_borderColor);
            this.longPressAction = _onLongPress;

            if (this.imageChanger == null)
            {
                this.imageChanger = this.iconObject.GetComponent<ImageChanger>();
            }

            var iconButton = this.iconObject.GetComponent<Button>();
            if (_onClick == null)
            {
                this.clickAction = null;
            }
            else
            {
                this.clickAction = () =>
                {
                    if (this.currentViewState == ViewState.LOCK)
                    {
                        return;
                    }
                    _onClick(_type, this.equipIndex);
                    SoundPlayer.Instance.PlayButtonOK();
                };

                iconButton.onClick.AddListener(this.clickAction);
            }
        }

        /// <summary>
        /// Resets every part first, then shows only the part for the new state. For another
        /// player's character an empty slot becomes NOR_EQUIP_OTHER, whose view disables the icon
        /// button.
        /// </summary>
        public void SetUp(Equipment _equipment, Character _chara, bool _isOtherPlayer = false)
        {
            this.HideAllObject();
            this.currentViewState = this.GetViewState(_equipment, _chara);

            switch (this.currentViewState)
            {
            case ViewState.EQUIPPED:
                this.ShowEquipped(_equipment);
                break;
            case ViewState.NOT_EQUIP:
                if (_isOtherPlayer)
                {
                    // HideAllObject re-enables the button on the next SetUp for the same cell.
                    this.currentViewState = ViewState.NOR_EQUIP_OTHER;
                }
                this.ShowNotEquip();
                break;
            case ViewState.LOCK:
                this.ShowLock(_chara);
                break;
            }
        }

        /// <summary>
        /// Locking wins over equipment: a character below releaseGrade gets LOCK even when
        /// _equipment is not null.
        /// </summary>
        private ViewState GetViewState(Equipment _equipment, Character _chara)
        {
            if (_chara.grade < this.releaseGrade)
            {
                return ViewState.LOCK;
            }

            return _equipment != null ? ViewState.EQUIPPED : ViewState.NOT_EQUIP;
        }

        #region SetUp

        /// <summary>
        /// Returns the cell to a neutral look: first image, button enabled, white background,
        /// markers and sections hidden, and icons from earlier SetUp calls destroyed.
        /// </summary>
        private void HideAllObject()
        {
            this.imageChanger.Change(0, true);
            this.iconObject.GetComponent<Button>().enabled = true;
            this.GetComponent<Image>().color = Color.white;
            this.iconLock.SetActive(false);
            this.equippedObject.SetActive(false);
            this.notEquipObject.SetActive(false);
            this.lockObject.SetActive(false);

            this.DestroyEquipIcon();
        }

        private void DestroyEquipIcon()
        {
            foreach (Transform _deleteTarget in this.iconObject.transform)
            {
                Destroy(_deleteTarget.gameObject);
            }
        }

        /// <summary>
        /// Builds a fresh icon. Its click goes through clickAction, so the lock check and sound
        /// apply, and its long press calls longPressAction with the OK sound when one was given.
        /// </summary>
        private void ShowEquipped(Equipment _equipment)
        {
            this.ChangeView(this.currentViewState);

            var icon = EquipmentHelper.CreateIcon(_equipment,
                                                  EquipmentIcon.DefineParts.EXPAND | EquipmentIcon.DefineParts.STATUS_IV_SHORT |
                                                  EquipmentIcon.DefineParts.EMPHASIS | EquipmentIcon.DefineParts.SKILL_ADD);
            icon.gameObject.transform.SetParent(this.iconObject.transform, false);

            icon.SetClickAction((EquipmentIcon _equipIcon, Equipment _equip) =>
            {
                if (this.clickAction != null)
                {
                    this.clickAction();
                }
            });

            icon.SetLongPressAction((EquipmentIcon _equipIcon, Equipment _equip) =>
            {
                if (this.longPressAction != null)
                {
                    this.longPressAction(_equipIcon, _equip);
                    SoundPlayer.Instance.PlayButtonOK();
                }
            });

            this.equipmentName.text = _equipment.itemName;

            var _displayParameterKeys = _equipment.displayParameterKeys;

            // The children are copied into a list, and then the rows are filled in order. The
            // first displayParameterKeys.Count rows get a translated label and the value at the
            // same index; the remaining rows are hidden. For example, 5 rows and 3 keys show rows
            // 0–2, and keys beyond the row count are not shown.
            var _childTransformList = new List<Transform>();
            foreach (Transform _child in this.equipmentParameters)
            {
                _childTransformList.Add(_child);
            }

            for (var _index = 0; _index < this.equipmentParameters.childCount; ++_index)
            {
                if (_index < _displayParameterKeys.Count)
                {
                    _childTransformList[_index].gameObject.SetActive(true);
                    this.SetParameter(_childTransformList[_index], "Label", I18n.Instance.t(_displayParameterKeys[_index]));
                    this.SetParameter(_childTransformList[_index], "Value", _equipment.GetDisplayParameter(_index).ToString());
                }
                else
                {
                    _childTransformList[_index].gameObject.SetActive(false);
                }
            }

            var skillId = _equipment.skill.skillId;
            Skill.GetSkillIconSprite(this.equipmentSkillIcon, skillId);
            this.equipmentSkillName.text = _equipment.skill.skillName;

            this.equippedObject.SetActive(true);
        }

        /// <summary>
        /// Leaves the row unchanged when it has no child with that name.
        /// </summary>
        private void SetParameter(Transform _labelValue, string _childName, string _setText)
        {
            var child = _labelValue.transform.Find(_childName);
            if (child == null)
            {
                return;
            }

            var childText = child.GetComponent<Text>();
            childText.text = _setText;
        }

        private void ShowNotEquip()
        {
            this.ChangeView(this.currentViewState);
            if (this.currentViewState == ViewState.NOR_EQUIP_OTHER)
            {
                var iconButton = this.iconObject.GetComponent<Button>();
                iconButton.enabled = false;
            }
        }

        /// <summary>
        /// Previews the character at the release grade. It builds a temporary character with the
        /// same id and releaseGrade and places its simple icon in the emitter, replacing any
        /// earlier icon there.
        /// </summary>
        private void ShowLock(Character _chara)
        {
            this.ChangeView(this.currentViewState);

            foreach (Transform _deleteTarget in this.lockIconEmitter)
            {
                Destroy(_deleteTarget.gameObject);
            }

            var character = Character.Create(new Dictionary<string, object>() { { "character_id", _chara.characterId }, { "grade", this.releaseGrade } });
            var icon = CharacterHelper.CreateIcon(character, CharacterRawIcon.DefineParts.SIMPLE_ICON);
            icon.transform.SetParent(this.lockIconEmitter.transform, false);
            icon.transform.localPosition = Vector3.zero;

            this.lockText.text = I18n.Instance.t(this.releaseTexti18nKey);

            this.lockObject.SetActive(true);
        }

        /// <summary>
        /// Beyond switching the image, the empty states show the empty section, and LOCK greys the
        /// background and shows the lock marker; EQUIPPED adds nothing here.
        /// </summary>
        private void ChangeView(ViewState _viewState)
        {
            this.imageChanger.Change(_viewState.ToInt(), true);

            switch (_viewState)
            {
            case ViewState.NOT_EQUIP:
            case ViewState.NOR_EQUIP_OTHER:
                this.notEquipObject.SetActive(true);
                break;
            case ViewState.LOCK:
                this.GetComponent<Image>().color = Color.gray;
                this.iconLock.SetActive(true);
                break;
            }
        }
        #endregion
    }
}
