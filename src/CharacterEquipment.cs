/*
 * Answers equipment and skill queries for a character by mapping equipment-type keys to lists of
 * slot sequence ids, then resolving each id through GameManager.Instance.equipmentHolder.
 * UpdateParameter must run first: until then the map is empty and maxCycle is 0, so the list
 * getters return empty lists and single-slot lookups return null. The list getters return exactly
 * maxCycle entries, with null for empty slots, and the parameters dictionary is ignored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
    public class CharacterEquipment : Character.ICharacterEquipment
    {
        /// <summary>
        /// Keyed by equipment type (1 is read for auto skills and 2 for passive skills); each list
        /// holds sequence ids by slot, and 0 marks an empty slot. UpdateParameter stores the
        /// caller's dictionary reference, so later changes to it show through here.
        /// </summary>
        private Dictionary<int, List<int>> equippedSequenceIds = new Dictionary<int, List<int>>();
        private int maxCycle;

        public void UpdateParameter(Dictionary<int, List<int>> _equippedSequenceIds, int _maxCycle, Dictionary<string, object> _parameters)
        {
            this.equippedSequenceIds = _equippedSequenceIds;
            this.maxCycle = _maxCycle;
        }

        public Equipment GetBySequenceId(int _sequenceId)
        {
            return GameManager.Instance.equipmentHolder.Get(_sequenceId);
        }

        public List<Equipment> GetsBySequenceId(List<int> _sequenceIds)
        {
            var _equipments = new List<Equipment>();

            // For example, maxCycle 3 and ids [12, 0] give [equipment 12, null, null], and ids
            // past maxCycle are dropped.
            for (int i = 0; i < this.maxCycle; i++)
            {
                if (i < _sequenceIds.Count && _sequenceIds[i] != 0)
                {
                    _equipments.Add(GetBySequenceId(_sequenceIds[i]));
                }
                else
                {
                    _equipments.Add(null);
                }
            }

            return _equipments;
        }

        private int GetSequenceIdByIndex(int _CommonConst_EQUIPMENT_TYPE, int _slotIndex)
        {
            List<int> _ids;
            if (!this.equippedSequenceIds.TryGetValue(_CommonConst_EQUIPMENT_TYPE, out _ids))
            {
                return 0;
            }

            // A missing type and a slot past the end both yield 0, which GetSkillByIndex treats as
            // an empty slot.
            return _ids.Count > _slotIndex ? _ids[_slotIndex] : 0;
        }

        private Skill GetSkillByIndex(int _CommonConst_EQUIPMENT_TYPE, int _slotIndex)
        {
            var _id = GetSequenceIdByIndex(_CommonConst_EQUIPMENT_TYPE, _slotIndex);
            if (_id == 0)
            {
                return null;
            }
            Equipment _equipment = GetBySequenceId(_id);
            if (_equipment == null)
            {
                return null;
            }
            return _equipment.skill;
        }

        /// <summary>
        /// Gets the auto skill by slot index.
        /// Note: slot index begins with 0.
        /// </summary>
        public Skill GetAutoSkill(int _slotIndex)
        {
            return GetSkillByIndex(1, _slotIndex);
        }

        public List<Skill> GetsAutoSkill()
        {
            List<Skill> _skills = new List<Skill>();

            for (int i = 0; i < this.maxCycle; i++)
            {
                _skills.Add(GetAutoSkill(i));
            }

            return _skills;
        }

        /// <summary>
        /// Gets the passive skill by slot index.
        /// Note: slot index begins with 0.
        /// </summary>
        public Skill GetPassiveSkill(int _slotIndex)
        {
            return GetSkillByIndex(2, _slotIndex);
        }

        public List<Skill> GetsPassiveSkill()
        {
            List<Skill> _skills = new List<Skill>();

            for (int i = 0; i < this.maxCycle; i++)
            {
                _skills.Add(GetPassiveSkill(i));
            }

            return _skills;
        }
    }
}
