// Stand-in for the game's servers: the characters job's requests (level up with mana, evolution, orb set, grade up, skin on and off), each answered with the changed character and what it spent.
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>
		/// The state code, and when granted the character as it now is, with the player (its mana)
		/// and the items of these ids, for the game's UpdateGameModels.
		/// </summary>
		private void CharacterReply(Dictionary<string, object> _reply, int _state, int _characterId, params int[] _itemIds)
		{
			_reply["state_code"] = (long)_state;
			if (_state != StateConst.STATE_OK)
			{
				return;
			}
			string id = _characterId.ToString();
			_reply["characters"] = Wire.ToJson(new Dictionary<string, object>() { { id, Wire.Get(State.Section("characters"), id) } });
			_reply["player"] = Wire.ToJson(State.Section("player"));
			if (_itemIds.Length > 0)
			{
				_reply["items"] = Wire.ToJson(State.GetItems(_itemIds));
			}
		}

		[Packet(PacketConst.PK_CHARACTER_ENHANCE)]
		private void CharacterEnhance(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int id = Wire.Int(Wire.Get(_request, "character_id"));
			CharacterReply(_reply, State.EnhanceCharacter(id, Wire.Long(Wire.Get(_request, "mana"))), id);
		}

		[Packet(PacketConst.PK_CHARACTER_EVOLUTION)]
		private void CharacterEvolution(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int id = Wire.Int(Wire.Get(_request, "character_id"));
			int itemId = Wire.Int(Wire.Get(_request, "item_id"));
			CharacterReply(_reply, State.EvolveCharacter(id, itemId), id, itemId);
		}

		[Packet(PacketConst.PK_CHARACTER_SET_ORB)]
		private void CharacterSetOrb(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int id = Wire.Int(Wire.Get(_request, "character_id"));
			int itemId = Wire.Int(Wire.Get(_request, "item_id"));
			CharacterReply(_reply, State.SetOrb(id, itemId, Wire.Int(Wire.Get(_request, "position"))), id, itemId);
		}

		[Packet(PacketConst.PK_CHARACTER_GRADE_UP)]
		private void CharacterGradeUp(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int id = Wire.Int(Wire.Get(_request, "character_id"));
			CharacterReply(_reply, State.GradeUpCharacter(id), id);
		}

		[Packet(PacketConst.PK_CHARACTER_SKIN_EQUIP)]
		private void CharacterSkinEquip(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			CharacterSkin(_request, _reply, true);
		}

		[Packet(PacketConst.PK_CHARACTER_SKIN_UNEQUIP)]
		private void CharacterSkinUnequip(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			CharacterSkin(_request, _reply, false);
		}

		/// <summary>A skin put on or taken off: the character and the skins it changed.</summary>
		private void CharacterSkin(Dictionary<string, object> _request, Dictionary<string, object> _reply, bool _wear)
		{
			int id = Wire.Int(Wire.Get(_request, "character_id"));
			var changed = new List<long>();
			CharacterReply(_reply, State.SetSkin(id, Wire.Long(Wire.Get(_request, "sequence_id")), _wear, changed), id);
			Dictionary<string, object> equipments = State.Section("equipments");
			var skins = new Dictionary<string, object>();
			foreach (long sequenceId in changed)
			{
				skins[sequenceId.ToString()] = Wire.Get(equipments, sequenceId.ToString());
			}
			if (changed.Count > 0)
			{
				_reply["equipments"] = Wire.ToJson(skins);
			}
		}
	}
}
