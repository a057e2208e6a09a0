/*
 * Offers the same lookup contract as CharacterEquipment, but resolves sequence ids against its own
 * dictionary of Equipment built from the "equipments" entry passed to UpdateParameter. Each update
 * refreshes known ids in place and adds new ones, and entries missing from a later payload stay.
 * An id with no entry resolves to null, so a slot can be filled in the id map yet give no
 * equipment or skill. Until UpdateParameter runs, maxCycle is 0 and the list getters return empty
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
    public class CharacterEquipmentDisposable : Character.ICharacterEquipment
    {
        private Dictionary<int, List<int>> equippedSequenceIds = new Dictionary<int, List<int>>();
        /// <summary>
        /// Maps sequence id to Equipment, is owned by this instance, and is written only by
        /// UpdateHolder.
        /// </summary>
        private Dictionary<int, Equipment> holder = new Dictionary<int, Equipment>();
        private int maxCycle;

        public void UpdateParameter(Dictionary<int, List<int>> _equippedSequenceIds, int _maxCycle, Dictionary<string, object> _parameters)
        {
            this.equippedSequenceIds = _equippedSequenceIds;
            this.maxCycle = _maxCycle;

            // The id map and maxCycle are replaced even when no equipment data arrives, so ids can
            // point at entries the holder does not have yet.
            if (_parameters.ContainsKey("equipments") == false)
            {
                return;
            }

            // The entry is cast to a string-keyed dictionary; its values must themselves be such
            // dictionaries.
            this.UpdateHolder((Dictionary<string, object>)_parameters["equipments"]);
        }

        private void UpdateHolder(Dictionary<string, object> _equipmentsParameter)
        {
            // Only the values are read and the outer keys are ignored; each inner dictionary must
            // carry "sequence_id", converted with ToInt.
            foreach (var egm in _equipmentsParameter.Values)
            {
                var parameter = (Dictionary<string, object>)egm;
                var sequenceId = parameter["sequence_id"].ToInt();

                // A known id keeps its existing Equipment object and updates it, so an object
                // returned earlier by GetBySequenceId receives the update; Equipment.Create is
                // used only for new ids.
                if (this.holder.ContainsKey(sequenceId))
                {
                    this.holder[sequenceId].UpdateByServerParameters(parameter);
                }
                else
                {
                    this.holder.Add(sequenceId, Equipment.Create(parameter));
                }
            }
        }

        public Equipment GetBySequenceId(int _sequenceId)
        {
            Equipment _equipment;
            if (this.holder.TryGetValue(_sequenceId, out _equipment))
            {
                return _equipment;
            }
            return null;
        }

        public List<Equipment> GetsBySequenceId(List<int> _sequenceIds)
        {
            var _equipments = new List<Equipment>();

            // For example, maxCycle 2 and ids [5] give [entry 5, or null if the holder lacks it,
            // null].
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

            return _ids.Count > _slotIndex ? _ids[_slotIndex] : 0;
        }

        private Skill GetSkillByIndex(int _CommonConst_EQUIPMENT_TYPE, int _slotIndex)
        {
            // An id of 0 returns early; a non-zero id the holder does not know also yields null.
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
