// Stand-in for the game's servers: the equipment job's state: equipment worn by the characters and
// the preset slots (a set per slot per character), enhanced with materials and mana (the levels and bonus rates of
// data/equipment.json's "equipment_growth", the same levels as the game's equipment_master.json), evolved, and sold
// for crystals.
using System;
using System.Collections.Generic;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		private Dictionary<string, object> HeldEquipment(long _sequenceId)
		{
			return Wire.Map(Wire.Get(Live("equipments"), _sequenceId.ToString()));
		}

		private List<object> EquipmentGrowth(string _table)
		{
			return Wire.List(Wire.Get(Live("equipment_growth"), _table));
		}

		/// <summary>The character's equipped sequence ids of that type (1 gear, 2 accessory), live.</summary>
		private static List<object> Worn(Dictionary<string, object> _chara, int _type)
		{
			var byType = Wire.Map(Wire.Get(_chara, "equipped_sequence_ids"));
			if (byType == null)
			{
				_chara["equipped_sequence_ids"] = byType = new Dictionary<string, object>();
			}
			var ids = Wire.Get(byType, _type.ToString()) as List<object>;
			if (ids == null)
			{
				byType[_type.ToString()] = ids = Wire.List(Wire.Get(byType, _type.ToString()));
			}
			return ids;
		}

		/// <summary>
		/// Puts the held equipment on the character at that place (sort, from 1), taking it off whoever wore it and
		/// the place's old one off; a sequence id 0 only empties the place. The changed characters and equipment go
		/// in the lists; a slot above 0 saves the changed characters' sets in that preset slot (worn as WearPresetSlot
		/// put them).
		/// </summary>
		public int WearEquipment(int _characterId, long _sequenceId, int _type, int _sort, int _slot, List<int> _characters, List<long> _equipments)
		{
			lock (gate)
			{
				Dictionary<string, object> chara = HeldCharacter(_characterId);
				Dictionary<string, object> equipment = HeldEquipment(_sequenceId);
				if (chara == null || _sort < 1 || (_sequenceId != 0 && (equipment == null || Wire.Int(Wire.Get(equipment, "equipment_type")) != _type)))
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				if (equipment != null)
				{
					int wearer = Wire.Int(Wire.Get(equipment, "equipped_character_id"));
					Dictionary<string, object> other = HeldCharacter(wearer);
					if (other != null)
					{
						List<object> ids = Worn(other, _type);
						ids[ids.FindIndex(id => Wire.Long(id) == _sequenceId)] = 0L;
						_characters.Add(wearer);
					}
				}
				List<object> worn = Worn(chara, _type);
				while (worn.Count < _sort)
				{
					worn.Add(0L);
				}
				Dictionary<string, object> old = HeldEquipment(Wire.Long(worn[_sort - 1]));
				if (old != null)
				{
					old["equipped_character_id"] = 0L;
					_equipments.Add(Wire.Long(worn[_sort - 1]));
				}
				worn[_sort - 1] = _sequenceId;
				if (equipment != null)
				{
					equipment["equipped_character_id"] = (long)_characterId;
					_equipments.Add(_sequenceId);
				}
				_characters.Add(_characterId);
				if (_slot > 0)
				{
					_characters.ForEach(id => SavePreset(_slot, HeldCharacter(id)));
				}
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// The characters and equipment put in the preset slot's sets, as the client's ChangePreset shows the slot (a
		/// character with no record in it wears nothing), so that a request naming the slot changes that slot's set.
		/// </summary>
		public void WearPresetSlot(int _slot)
		{
			lock (gate)
			{
				if (_slot < 1)
				{
					return;
				}
				List<Dictionary<string, object>> records = Wire.List(Wire.Get(Live("equipment_presets"), "characters")).ConvertAll(Wire.Map).FindAll(r => Wire.Int(Wire.Get(r, "slot")) == _slot);
				foreach (object equipment in Live("equipments").Values)
				{
					if (Wire.Long(Wire.Get(Wire.Map(equipment), "equipped_character_id")) != 0)
					{
						Wire.Map(equipment)["equipped_character_id"] = 0L;
					}
				}
				foreach (KeyValuePair<string, object> chara in Live("characters"))
				{
					Dictionary<string, object> record = records.Find(r => Wire.Str(Wire.Get(r, "character_id")) == chara.Key);
					var set = (Dictionary<string, object>)Wire.Copy(Wire.Get(record, "equipped_sequence_ids")) ?? new Dictionary<string, object>() { { "1", new List<object>() }, { "2", new List<object>() } };
					Wire.Map(chara.Value)["equipped_sequence_ids"] = set;
					foreach (object ids in set.Values)
					{
						Wire.List(ids).ConvertAll(id => HeldEquipment(Wire.Long(id))).FindAll(e => e != null).ForEach(e => e["equipped_character_id"] = Wire.Long(chara.Key));
					}
				}
			}
		}

		/// <summary>The character's set as it wears it now, saved in the preset slot (a record of the slot per character).</summary>
		private void SavePreset(int _slot, Dictionary<string, object> _chara)
		{
			Dictionary<string, object> presets = Live("equipment_presets");
			List<object> records = Wire.List(Wire.Get(presets, "characters"));
			records.RemoveAll(r => Wire.Int(Wire.Get(Wire.Map(r), "slot")) == _slot && Wire.Int(Wire.Get(Wire.Map(r), "character_id")) == Wire.Int(Wire.Get(_chara, "character_id")));
			records.Add(new Dictionary<string, object>() {
				{ "slot", (long)_slot }, { "character_id", Wire.Get(_chara, "character_id") },
				{ "equipped_sequence_ids", Wire.Copy(Wire.Get(_chara, "equipped_sequence_ids")) },
				{ "skin_equipped_sequence_id", Wire.Long(Wire.Get(_chara, "skin_equipped_sequence_id")) }, { "skin_equipped_id", Wire.Long(Wire.Get(_chara, "skin_equipped_id")) },
			});
			presets["characters"] = records;
		}

		/// <summary>Names a preset slot the data holds, in the name lengths it allows.</summary>
		public int RenamePresetSlot(int _slot, string _name)
		{
			lock (gate)
			{
				Dictionary<string, object> presets = Live("equipment_presets");
				Dictionary<string, object> slot = Wire.List(Wire.Get(presets, "slots")).ConvertAll(Wire.Map).Find(s => Wire.Int(Wire.Get(s, "slot")) == _slot);
				if (slot == null || _name.Length < Wire.Int(Wire.Get(presets, "name_length_min")) || _name.Length > Wire.Int(Wire.Get(presets, "name_length_max")))
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				slot["name"] = _name;
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// The held, unworn, unfavoured materials for the base equipment (refused when there are none, when one is
		/// the base itself, worn or a favourite); null and the refusal in _state when they do not do.
		/// </summary>
		private List<Dictionary<string, object>> Materials(long _sequenceId, List<object> _materialIds, out int _state)
		{
			var materials = new List<Dictionary<string, object>>();
			_state = _materialIds.Count == 0 ? StateConst.STATE_EQUIPMENT_LESS_MATERIAL : StateConst.STATE_OK;
			foreach (object id in _materialIds)
			{
				Dictionary<string, object> material = HeldEquipment(Wire.Long(id));
				if (material == null || Wire.Long(id) == _sequenceId)
				{
					_state = StateConst.STATE_EQUIPMENT_WRONG_MATERIAL;
				}
				else if (Wire.Long(Wire.Get(material, "equipped_character_id")) != 0)
				{
					_state = StateConst.STATE_EQUIPMENT_MATERIAL_EQUIPPED;
				}
				else if (Wire.Long(Wire.Get(material, "is_favorite")) != 0)
				{
					_state = StateConst.STATE_EQUIPMENT_MATERIAL_FAVORITE;
				}
				materials.Add(material);
			}
			return _state == StateConst.STATE_OK ? materials : null;
		}

		/// <summary>
		/// The base equipment enhanced with the materials, as a copy (the live one when _apply): each material gives
		/// its star's "material_exp" times the bonus rate drawn from "bonus_rates" (success_type, rate, weight); the
		/// level rises while the exp reaches the next level's accumulated exp, up to the star's max level. Applied,
		/// the level's mana is spent and the materials leave (their ids in _removed). The success type in _successType.
		/// </summary>
		public int EnhanceEquipment(long _sequenceId, List<object> _materialIds, bool _apply, out Dictionary<string, object> _enhanced, out int _successType, List<long> _removed)
		{
			lock (gate)
			{
				_enhanced = null;
				_successType = 0;
				int state = StateConst.STATE_WRONG_PARAMETERS;
				Dictionary<string, object> equipment = HeldEquipment(_sequenceId);
				List<Dictionary<string, object>> materials = equipment == null ? null : Materials(_sequenceId, _materialIds, out state);
				if (equipment == null)
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				if (materials == null)
				{
					return state;
				}
				List<object> levels = EquipmentGrowth("levels");
				int level = Wire.Int(Wire.Get(equipment, "level"), 1);
				int maxLevel = Wire.Int(Wire.Get(equipment, "max_level"), 1);
				if (level >= maxLevel)
				{
					return StateConst.STATE_EQUIPMENT_MAX_LEVEL;
				}
				Dictionary<string, object> bonus = _apply ? DrawBonusRate() : Wire.Map(EquipmentGrowth("bonus_rates")[0]);
				double exp = 0;
				foreach (Dictionary<string, object> material in materials)
				{
					exp += Wire.Long(EquipmentGrowth("material_exp")[Wire.Int(Wire.Get(material, "star"))]);
				}
				_enhanced = _apply ? equipment : (Dictionary<string, object>)Wire.Copy(equipment);
				if (_apply && !SpendMana(Wire.Long(Wire.Get(Wire.Map(levels[level - 1]), "mana"))))
				{
					return StateConst.STATE_PLAYER_LESS_MANA;
				}
				long total = Wire.Long(Wire.Get(equipment, "exp")) + (long)Math.Floor(exp * Convert.ToDouble(Wire.Get(bonus, "rate")));
				while (level < maxLevel && total >= Wire.Long(Wire.Get(Wire.Map(levels[level]), "expAccumulated")))
				{
					level++;
				}
				_enhanced["exp"] = total;
				_enhanced["level"] = (long)level;
				_successType = Wire.Int(Wire.Get(bonus, "success_type"));
				if (_apply)
				{
					RemoveEquipments(_materialIds, _removed);
				}
				return StateConst.STATE_OK;
			}
		}

		/// <summary>A bonus rate of the data drawn by its weight.</summary>
		private Dictionary<string, object> DrawBonusRate()
		{
			List<object> rates = EquipmentGrowth("bonus_rates");
			long total = 0;
			rates.ForEach(r => total += Wire.Long(Wire.Get(Wire.Map(r), "weight")));
			long draw = Random.Shared.NextInt64(total);
			foreach (object rate in rates)
			{
				draw -= Wire.Long(Wire.Get(Wire.Map(rate), "weight"));
				if (draw < 0)
				{
					return Wire.Map(rate);
				}
			}
			return Wire.Map(rates[0]);
		}

		/// <summary>
		/// The base equipment evolved (a copy, the live one when _apply): one star up, its star's max level, the level
		/// kept; refused at the player's max star. Applied, it takes the star's "evolution_cost" in mana and the
		/// materials, each of the same equipment or an evolution material (material_type 2), of its star and type.
		/// </summary>
		public int EvolveEquipment(long _sequenceId, List<object> _materialIds, bool _apply, out Dictionary<string, object> _evolved, out long _cost, List<long> _removed)
		{
			lock (gate)
			{
				_evolved = null;
				_cost = 0;
				Dictionary<string, object> equipment = HeldEquipment(_sequenceId);
				if (equipment == null)
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				int star = Wire.Int(Wire.Get(equipment, "star"));
				if (star >= Wire.Int(Wire.Get(Live("player"), "max_star")) || star + 1 >= EquipmentGrowth("max_level").Count)
				{
					return StateConst.STATE_EQUIPMENT_MAX_STAR;
				}
				_cost = Wire.Long(EquipmentGrowth("evolution_cost")[star]);
				if (_apply)
				{
					int state;
					List<Dictionary<string, object>> materials = Materials(_sequenceId, _materialIds, out state);
					if (materials == null)
					{
						return state;
					}
					if (materials.Exists(m => Wire.Int(Wire.Get(m, "star")) != star || Wire.Get(m, "equipment_type").ToString() != Wire.Get(equipment, "equipment_type").ToString()
						|| (Wire.Long(Wire.Get(m, "equipment_id")) != Wire.Long(Wire.Get(equipment, "equipment_id")) && Wire.Int(Wire.Get(m, "material_type")) != 2)))
					{
						return StateConst.STATE_EQUIPMENT_WRONG_MATERIAL;
					}
					if (!SpendMana(_cost))
					{
						return StateConst.STATE_PLAYER_LESS_MANA;
					}
				}
				_evolved = _apply ? equipment : (Dictionary<string, object>)Wire.Copy(equipment);
				_evolved["star"] = (long)(star + 1);
				_evolved["max_level"] = Wire.Long(EquipmentGrowth("max_level")[star + 1]);
				if (_apply)
				{
					RemoveEquipments(_materialIds, _removed);
				}
				return StateConst.STATE_OK;
			}
		}

		/// <summary>Sells held, unworn equipment: each one's sell_token_price in crystals (the data's "sell_token_id").</summary>
		public int SellEquipments(List<object> _sequenceIds, List<long> _removed)
		{
			lock (gate)
			{
				long price = 0;
				foreach (object id in _sequenceIds)
				{
					Dictionary<string, object> equipment = HeldEquipment(Wire.Long(id));
					if (equipment == null || Wire.Long(Wire.Get(equipment, "equipped_character_id")) != 0 || Wire.Long(Wire.Get(equipment, "is_favorite")) != 0)
					{
						return StateConst.STATE_EQUIPMENT_SALE_NOT;
					}
					price += Wire.Long(Wire.Get(equipment, "sell_token_price"));
				}
				string tokenId = Wire.Str(Wire.Get(Live("equipment_growth"), "sell_token_id"));
				var token = Wire.Map(Wire.Get(Live("tokens"), tokenId));
				if (token == null)
				{
					Live("tokens")[tokenId] = token = new Dictionary<string, object>() { { "token_id", Wire.Long(tokenId) }, { "amount", 0L } };
				}
				token["amount"] = Wire.Long(Wire.Get(token, "amount")) + price;
				RemoveEquipments(_sequenceIds, _removed);
				return StateConst.STATE_OK;
			}
		}

		/// <summary>The equipment leaves the player, and every preset slot.</summary>
		private void RemoveEquipments(List<object> _sequenceIds, List<long> _removed)
		{
			foreach (object id in _sequenceIds)
			{
				Live("equipments").Remove(Wire.Long(id).ToString());
				_removed.Add(Wire.Long(id));
				foreach (object record in Wire.List(Wire.Get(Live("equipment_presets"), "characters")))
				{
					foreach (object ids in Wire.Map(Wire.Get(Wire.Map(record), "equipped_sequence_ids")).Values)
					{
						var list = (List<object>)ids;
						for (int i = 0; i < list.Count; i++)
						{
							list[i] = Wire.Long(list[i]) == Wire.Long(id) ? 0L : list[i];
						}
					}
				}
			}
		}
	}
}
