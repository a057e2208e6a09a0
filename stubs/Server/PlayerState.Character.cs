// Stand-in for the game's servers: the characters job's state: a held character's level (mana spent as exp), evolution (soul stones and mana), orbs, grade and skin, grown by data/character.json's "character_growth".
using System;
using System.Collections.Generic;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		/// <summary>The held character of this id, live, or null.</summary>
		private Dictionary<string, object> HeldCharacter(int _characterId)
		{
			return Wire.Map(Wire.Get(Live("characters"), _characterId.ToString()));
		}

		private long Growth(string _table, int _index, string _field)
		{
			List<object> table = Wire.List(Wire.Get(Live("character_growth"), _table));
			return _index >= 0 && _index < table.Count ? Wire.Long(_field == null ? table[_index] : Wire.Get(Wire.Map(table[_index]), _field)) : -1;
		}

		/// <summary>Takes mana from the player: false (nothing taken) when the player holds less.</summary>
		private bool SpendMana(long _mana)
		{
			Dictionary<string, object> player = Live("player");
			long held = Wire.Long(Wire.Get(player, "mana"));
			if (held < _mana)
			{
				return false;
			}
			player["mana"] = held - _mana;
			return true;
		}

		/// <summary>
		/// Spends mana as a character's exp: its level rises while the exp reaches the level's end,
		/// up to the player's level, each level adding "level_parameters" to its base parameters; the
		/// exp stops at the end of the player's level (only the mana used is taken). Refused for a character not held, no mana, or mana the player lacks.
		/// </summary>
		public int EnhanceCharacter(int _characterId, long _mana)
		{
			lock (gate)
			{
				Dictionary<string, object> chara = HeldCharacter(_characterId);
				if (chara == null || _mana <= 0)
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				int playerLevel = Wire.Int(Wire.Get(Live("player"), "level"));
				long exp = Wire.Long(Wire.Get(chara, "exp"));
				long added = Math.Min(_mana, Math.Max(0, Growth("levels", playerLevel, null) - exp));
				if (!SpendMana(added))
				{
					return StateConst.STATE_PLAYER_LESS_MANA;
				}
				exp += added;
				int level = Wire.Int(Wire.Get(chara, "level"));
				Dictionary<string, object> parameters = Wire.Map(Wire.Get(chara, "base_parameters"));
				while (level < playerLevel && Growth("levels", level, null) >= 0 && exp >= Growth("levels", level, null))
				{
					level++;
					foreach (KeyValuePair<string, object> grown in Wire.Map(Wire.Get(Live("character_growth"), "level_parameters")))
					{
						parameters[grown.Key] = Wire.Long(Wire.Get(parameters, grown.Key)) + Wire.Long(grown.Value);
					}
				}
				chara["exp"] = exp;
				chara["level"] = (long)level;
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// Evolves a held character one star with its own soul stones and the mana of its star.
		/// Refused at the last star, for another item, or with soul stones or mana short.
		/// </summary>
		public int EvolveCharacter(int _characterId, int _itemId)
		{
			lock (gate)
			{
				Dictionary<string, object> chara = HeldCharacter(_characterId);
				int star = Wire.Int(Wire.Get(chara, "star"));
				long need = Growth("evolutions", star, "need_soul_stones");
				if (chara == null || need < 0 || _itemId != Wire.Int(Wire.Get(chara, "soul_item_id")))
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				if (ItemAmount(_itemId) < need)
				{
					return StateConst.STATE_CHARACTER_LESS_SOUL;
				}
				if (!SpendMana(Growth("evolutions", star, "use_mana")))
				{
					return StateConst.STATE_PLAYER_LESS_MANA;
				}
				Dictionary<string, object> item = Wire.Map(Wire.Get(Live("items"), _itemId.ToString()));
				item["amount"] = Wire.Long(Wire.Get(item, "amount")) - need;
				chara["star"] = (long)(star + 1);
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// Sets the orb a slot (1 to 6) names into it: one orb leaves the items and its bonus joins
		/// the character's orb parameters. Refused for another orb, a slot already set, no orb held
		/// or a character below the orb's level.
		/// </summary>
		public int SetOrb(int _characterId, int _itemId, int _position)
		{
			lock (gate)
			{
				Dictionary<string, object> chara = HeldCharacter(_characterId);
				List<object> orbs = Wire.List(Wire.Get(chara, "orbs"));
				Dictionary<string, object> slot = _position >= 1 && _position <= orbs.Count ? Wire.Map(orbs[_position - 1]) : null;
				Dictionary<string, object> orb = Wire.Map(Wire.Get(Live("orb_masters"), _itemId.ToString()));
				if (slot == null || orb == null || Wire.Int(Wire.Get(slot, "orb_id")) != _itemId)
				{
					return StateConst.STATE_CHARACTER_SET_ORB_WRONG;
				}
				if (Wire.Long(Wire.Get(slot, "orb_state")) != 0)
				{
					return StateConst.STATE_CHARACTER_ALREADY_EQUIPPED;
				}
				if (ItemAmount(_itemId) < 1)
				{
					return StateConst.STATE_ITEM_LESS_ITEM;
				}
				if (Wire.Long(Wire.Get(chara, "level")) < Wire.Long(Wire.Get(orb, "necessity_level")))
				{
					return StateConst.STATE_CHARACTER_LESS_LEVEL;
				}
				Dictionary<string, object> item = Wire.Map(Wire.Get(Live("items"), _itemId.ToString()));
				item["amount"] = Wire.Long(Wire.Get(item, "amount")) - 1;
				slot["orb_state"] = 1L;
				Dictionary<string, object> bonus = Wire.Map(Wire.Get(chara, "orb_parameters")) ?? new Dictionary<string, object>();
				foreach (KeyValuePair<string, object> parameter in orb)
				{
					if (parameter.Key != "necessity_level")
					{
						bonus[parameter.Key] = Wire.Long(Wire.Get(bonus, parameter.Key)) + Wire.Long(parameter.Value);
					}
				}
				chara["orb_parameters"] = bonus;
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// Raises a character whose six orbs are all set one grade for the grade's mana; the slots
		/// then name the next grade's orbs, none set. Refused at the last grade, with an orb unset
		/// or mana short.
		/// </summary>
		public int GradeUpCharacter(int _characterId)
		{
			lock (gate)
			{
				Dictionary<string, object> chara = HeldCharacter(_characterId);
				int grade = Wire.Int(Wire.Get(chara, "grade"));
				List<object> grades = Wire.List(Wire.Get(Live("character_growth"), "grade_ups"));
				if (chara == null || grade >= Wire.Int(Wire.Get(chara, "max_grade")) || grade + 1 >= grades.Count)
				{
					return StateConst.STATE_CHARACTER_MAX_GRADE;
				}
				List<object> orbs = Wire.List(Wire.Get(chara, "orbs"));
				if (orbs.Exists(_orb => Wire.Long(Wire.Get(Wire.Map(_orb), "orb_state")) == 0))
				{
					return StateConst.STATE_CHARACTER_SET_ORB_WRONG;
				}
				if (!SpendMana(Growth("grade_ups", grade, "mana")))
				{
					return StateConst.STATE_PLAYER_LESS_MANA;
				}
				orbs.Clear();
				foreach (object orbId in Wire.List(Wire.Get(Wire.Map(grades[grade + 1]), "orbs")))
				{
					orbs.Add(new Dictionary<string, object>() { { "orb_id", Wire.Long(orbId) }, { "orb_state", 0L } });
				}
				chara["orbs"] = orbs;
				chara["grade"] = (long)(grade + 1);
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// Dresses a held character in a held skin made for it, in place of the one it wore, or with
		/// _wear false takes off the skin it wears; the changed skins' sequence ids go in _changed.
		/// </summary>
		public int SetSkin(int _characterId, long _sequenceId, bool _wear, List<long> _changed)
		{
			lock (gate)
			{
				Dictionary<string, object> chara = HeldCharacter(_characterId);
				Dictionary<string, object> equipments = Live("equipments");
				Dictionary<string, object> skin = Wire.Map(Wire.Get(equipments, _sequenceId.ToString()));
				if (chara == null || skin == null || Wire.Long(Wire.Get(skin, "is_skin")) != 1)
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				long worn = Wire.Long(Wire.Get(chara, "skin_equipped_sequence_id"));
				if (!_wear && worn != _sequenceId)
				{
					return StateConst.STATE_CHARACTER_NO_EQUIPPED;
				}
				if (_wear && Wire.Long(Wire.Get(skin, "character_restrictions")) != _characterId)
				{
					return StateConst.STATE_CHARACTER_CHARACTER_RESTRICTION;
				}
				foreach (long sequenceId in new[] { worn, _sequenceId })
				{
					Dictionary<string, object> changed = Wire.Map(Wire.Get(equipments, sequenceId.ToString()));
					if (changed != null)
					{
						changed["skin_equipped_character_id"] = _wear && sequenceId == _sequenceId ? (long)_characterId : 0L;
						_changed.Add(sequenceId);
					}
				}
				chara["skin_equipped_sequence_id"] = _wear ? _sequenceId : 0L;
				chara["skin_equipped_id"] = _wear ? Wire.Long(Wire.Get(skin, "equipment_id")) : 0L;
				return StateConst.STATE_OK;
			}
		}
	}
}
