/*
 * Compact slot for equipment presets. It shows a scaled-down equipped icon, an empty marker, or a
 * grey locked marker, based on the character's grade against the release grade and on whether
 * equipment is given. Initialize stores the release grade and long-press callback and hides both
 * markers; SetUp then shows the part for the current state.
 */
namespace Saga.Characters
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;

    public class EquipmentPresetCell : MonoBehaviour
    {
        #region Enum

        private enum ViewState
        {
            EQUIPPED,
            NOT_EQUIP,
            LOCK,
            NOR_EQUIP_OTHER,
        }

        #endregion

        #region Inspector

        [SerializeField] Image iconEmpty = null;
        [SerializeField] Image iconLock = null;
        [SerializeField] GameObject iconEquip = null;

        #endregion

        /// <summary>
        /// Grade the character must reach before the slot unlocks; compared in GetViewState.
        /// </summary>
        private int releaseGrade = 0;
        private ViewState currentViewState = ViewState.LOCK;
        private Action<EquipmentIcon, Equipment> onLongPress = null;

        public void Initialize(int _releaseGrade, Action<EquipmentIcon, Equipment> _onLongPress = null)
        {
            this.releaseGrade = _releaseGrade;
            this.onLongPress = _onLongPress;

            this.iconEmpty.enabled = false;
            this.iconLock.enabled = false;
        }

        /// <summary>
        /// Markers are not reset here, so showing enabled markers from an earlier SetUp
        /// relies on a fresh Initialize in between.
        /// </summary>
        public void SetUp(Equipment _equipment, Character _character)
        {
            this.currentViewState = this.GetViewState(_equipment, _character);

            switch (this.currentViewState)
            {
            case ViewState.EQUIPPED:
                this.ShowEquipped(_equipment);
                break;
            case ViewState.NOT_EQUIP:
                this.ShowNotEquip();
                break;
            case ViewState.LOCK:
                this.ShowLock();
                break;
            }
        }

        /// <summary>
        /// Locking wins over equipment: a character below releaseGrade gets LOCK even when
        /// equipment is given.
        /// </summary>
        private ViewState GetViewState(Equipment _equipment, Character _chara)
        {
            if (_chara.grade < this.releaseGrade)
            {
                return ViewState.LOCK;
            }

            return _equipment != null ? ViewState.EQUIPPED : ViewState.NOT_EQUIP;
        }

        /// <summary>
        /// Replaces any previous icon with a new one at 0.45 scale; a long press is forwarded only
        /// when a callback was given in Initialize.
        /// </summary>
        private void ShowEquipped(Equipment _equipment)
        {
            UnityEngine.Events.UnityAction<EquipmentIcon, Equipment> _call = (_equipIcon, _equip) =>
                                                                             {
                                                                                 if (this.onLongPress != null)
                                                                                 {
                                                                                     this.onLongPress(_equipIcon, _equip);
                                                                                 }
                                                                             };

            foreach (Transform child in this.iconEquip.transform)
            {
                Destroy(child.gameObject);
            }

            var icon = EquipmentHelper.CreateIcon(_equipment, EquipmentIcon.DefineParts.STANDING_BOLT);
            icon.gameObject.transform.SetParent(this.iconEquip.transform, false);
            icon.ChangeScale(0.45f);
            icon.SetLongPressAction(_call);
        }

        private void ShowNotEquip()
        {
            this.iconEmpty.enabled = true;
        }

        /// <summary>
        /// A locked slot also shows the empty marker, tinted grey, alongside the lock marker.
        /// Initialize only disables the markers and does not undo this grey tint.
        /// </summary>
        private void ShowLock()
        {
            this.iconLock.enabled = true;
            this.iconEmpty.enabled = true;
            this.iconEmpty.color = Color.gray;
        }
    }
}
