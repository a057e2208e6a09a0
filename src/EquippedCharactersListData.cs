/*
 * Holds one selectable preset entry: its select number, its sequence id and the slot-to-card map
 * read from the equipment preset holder; isValid is true only when the map is non-empty and
 * selectNum is positive.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
    public class EquippedCharactersListData {
        public readonly int selectNum;
        public readonly int sequenceId;
        public readonly Dictionary<int, int> equippedCharacters;
        public readonly bool isValid;

        public EquippedCharactersListData(int _selectNum, int _sequenceId)
        {
            selectNum = _selectNum;
            sequenceId = _sequenceId;
            equippedCharacters = GameManager.Instance.equipmentPresetHolder.GetEquippedCharacters(_sequenceId);

            if (equippedCharacters.Count > 0 && selectNum > 0)
            {
                isValid = true;
            }
        }
    }
}
