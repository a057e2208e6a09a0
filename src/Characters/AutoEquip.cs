using System.Collections.Generic;

namespace Saga.Characters
{
	/// <summary>
	/// Picks, for every empty gear and accessory slot of a character, the strongest free equipment
	/// the character may wear there.
	/// </summary>
	public class AutoEquip
	{
		/// <summary>
		/// Gear is type 1; every other type goes to the accessory slots, as Equipment counts them.
		/// </summary>
		private const int TYPE_GEAR = 1;
		private const int TYPE_ACCESSORY = 2;

		/// <summary>
		/// The equipment to put on, as sequence id to slot index (0-based within its type). Only
		/// equipment nobody wears is used, strongest total power first.
		/// </summary>
		public Dictionary<long, int> SetEquipments(int _characterId, List<Equipment> _equipments)
		{
			var result = new Dictionary<long, int>();
			Character character = GameManager.Instance.charactersHolder.Get(_characterId);

			List<Equipment> candidates = _equipments.FindAll(_equipment =>
				_equipment.equippedCharacterId == 0 && _equipment.skinEquippedCharacterId == 0 && !_equipment.isSkin && _equipment.materialType == 0);
			candidates.Sort((_a, _b) => _b.totalPower - _a.totalPower);

			foreach (int type in new[] { TYPE_GEAR, TYPE_ACCESSORY })
			{
				List<Equipment> slots = type == TYPE_GEAR ? character.GetsGear() : character.GetsAccessory();
				for (int slot = 0; slot < slots.Count; slot++)
				{
					if (slots[slot] != null)
					{
						continue;
					}

					Equipment chosen = candidates.Find(_equipment =>
						IsType(_equipment, type)
						&& Equipment.ValidEquipableStatus(_equipment, character) == Equipment.EquipableState.EQUIPABLE
						&& !IsOverSameLimit(_equipment, slots));
					if (chosen == null)
					{
						break;
					}

					// The pick fills the slot here, so later picks count it against the limits.
					slots[slot] = chosen;
					candidates.Remove(chosen);
					result[chosen.id] = slot;
				}
			}

			return result;
		}

		/// <summary>
		/// Whether no gear or accessory slot of the character is empty.
		/// </summary>
		public bool IsFullEquipped(int _characterId)
		{
			Character character = GameManager.Instance.charactersHolder.Get(_characterId);
			return !character.GetsGear().Contains(null) && !character.GetsAccessory().Contains(null);
		}

		private static bool IsType(Equipment _equipment, int _type)
		{
			return _type == TYPE_GEAR ? _equipment.equipmentType == TYPE_GEAR : _equipment.equipmentType != TYPE_GEAR;
		}

		/// <summary>
		/// Whether one more of _equipment would pass its limit of the same equipment among _slots,
		/// which already hold this call's picks.
		/// </summary>
		private static bool IsOverSameLimit(Equipment _equipment, List<Equipment> _slots)
		{
			if (_equipment.sameEquipmentLimit == 0)
			{
				return false;
			}
			int count = _slots.FindAll(_slot => _slot != null && _slot.equipmentId == _equipment.equipmentId).Count;
			return _equipment.sameEquipmentLimit <= count;
		}
	}
}
