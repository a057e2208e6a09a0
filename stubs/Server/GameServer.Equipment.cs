// Stand-in for the game's servers: the equipment job's packets: equip and unequip on the character
// screen (in the preset slot the request names), and the blacksmith's enhance, evolve and sell.
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>The state, and when it is OK the changed characters, equipment and the player.</summary>
		private void EquipmentReply(Dictionary<string, object> _reply, int _state, List<int> _characters, List<long> _equipments)
		{
			_reply["state_code"] = (long)_state;
			if (_state != StateConst.STATE_OK)
			{
				return;
			}
			Dictionary<string, object> characters = State.Section("characters"), equipments = State.Section("equipments");
			var changed = new Dictionary<string, object>();
			_characters.ForEach(id => changed[id.ToString()] = Wire.Get(characters, id.ToString()));
			_reply["characters"] = Wire.ToJson(changed);
			changed = new Dictionary<string, object>();
			_equipments.ForEach(id => changed[id.ToString()] = Wire.Get(equipments, id.ToString()));
			_reply["equipments"] = Wire.ToJson(changed);
			_reply["player"] = Wire.ToJson(State.Section("player"));
			servers.Log(socket.Name + ": characters " + _reply["characters"] + ", equipment " + _reply["equipments"] + ", mana " + Wire.Get(State.Section("player"), "mana"));
		}

		private void Wear(Dictionary<string, object> _reply, int _characterId, long _sequenceId, int _type, int _sort, int _slot)
		{
			var characters = new List<int>();
			var equipments = new List<long>();
			EquipmentReply(_reply, State.WearEquipment(_characterId, _sequenceId, _type, _sort, _slot, characters, equipments), characters, equipments);
		}

		/// <summary>The type of a held equipment (0 when not held).</summary>
		private int EquipmentType(object _sequenceId)
		{
			return Wire.Int(Wire.Get(Wire.Map(Wire.Get(State.Section("equipments"), Wire.Long(_sequenceId).ToString())), "equipment_type"));
		}

		[Packet(PacketConst.PK_CHARACTER_EQUIP)]
		private void EquipmentSet(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Wear(_reply, Wire.Int(Wire.Get(_request, "character_id")), Wire.Long(Wire.Get(_request, "sequence_id")), Wire.Int(Wire.Get(_request, "type")), Wire.Int(Wire.Get(_request, "sort")), 0);
		}

		[Packet(PacketConst.PK_CHARACTER_EQUIPMENT_REPLACE)]
		private void EquipmentReplace(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			State.WearPresetSlot(Wire.Int(Wire.Get(_request, "slot")));
			Wear(_reply, Wire.Int(Wire.Get(_request, "character_id")), Wire.Long(Wire.Get(_request, "sequence_id")), EquipmentType(Wire.Get(_request, "sequence_id")), Wire.Int(Wire.Get(_request, "sort")), Wire.Int(Wire.Get(_request, "slot")));
		}

		/// <summary>The equipment taken off the place it holds on the character.</summary>
		[Packet(PacketConst.PK_CHARACTER_UNEQUIP)]
		private void EquipmentUnset(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			State.WearPresetSlot(Wire.Int(Wire.Get(_request, "slot")));
			int id = Wire.Int(Wire.Get(_request, "character_id"));
			long sequenceId = Wire.Long(Wire.Get(_request, "sequence_id"));
			int type = EquipmentType(sequenceId);
			List<object> worn = Wire.List(Wire.Get(Wire.Map(Wire.Get(Wire.Map(Wire.Get(State.Section("characters"), id.ToString())), "equipped_sequence_ids")), type.ToString()));
			Wear(_reply, id, 0, type, worn.FindIndex(s => Wire.Long(s) == sequenceId) + 1, Wire.Int(Wire.Get(_request, "slot")));
		}

		/// <summary>Every place of the character emptied.</summary>
		[Packet(PacketConst.PK_CHARACTER_EQUIPMENT_UNSET_ALL)]
		private void EquipmentUnsetAll(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			State.WearPresetSlot(Wire.Int(Wire.Get(_request, "slot")));
			int id = Wire.Int(Wire.Get(_request, "character_id"));
			var characters = new List<int>();
			var equipments = new List<long>();
			int state = StateConst.STATE_WRONG_PARAMETERS;
			foreach (KeyValuePair<string, object> type in Wire.Map(Wire.Get(Wire.Map(Wire.Get(State.Section("characters"), id.ToString())), "equipped_sequence_ids")) ?? new Dictionary<string, object>())
			{
				for (int sort = 1; sort <= Wire.List(type.Value).Count; sort++)
				{
					state = State.WearEquipment(id, 0, Wire.Int(type.Key), sort, Wire.Int(Wire.Get(_request, "slot")), characters, equipments);
				}
			}
			EquipmentReply(_reply, state, characters, equipments);
		}

		[Packet(PacketConst.PK_EQUIPMENT_SET_RENAME_SLOT)]
		private void EquipmentPresetRename(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["state_code"] = (long)State.RenamePresetSlot(Wire.Int(Wire.Get(_request, "slot")), Wire.Str(Wire.Get(_request, "name")));
		}

		/// <summary>The blacksmith's top: the campaign text of the bonus rates' master.</summary>
		[Packet(PacketConst.PK_EQUIPMENT_ENHANCEMENT_BONUS_RATE_MASTER)]
		private void EquipmentBonusRateMaster(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["campaign_text_key"] = Wire.Str(Wire.Get(State.Section("equipment_growth"), "campaign_text_key"));
		}

		[Packet(PacketConst.PK_EQUIPMENT_ENHANCEMENT_INFO)]
		private void EquipmentEnhancementInfo(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> enhanced;
			int successType;
			_reply["state_code"] = (long)State.EnhanceEquipment(Wire.Long(Wire.Get(_request, "sequence_id")), Wire.List(Wire.Get(_request, "material_sequence_ids")), false, out enhanced, out successType, new List<long>());
			if (enhanced != null)
			{
				_reply["enhanced_equipment"] = Wire.ToJson(enhanced);
				_reply["skill_level_up_rate"] = 0L;
			}
		}

		[Packet(PacketConst.PK_EQUIPMENT_ENHANCEMENT)]
		private void EquipmentEnhancement(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> enhanced;
			int successType;
			var removed = new List<long>();
			long sequenceId = Wire.Long(Wire.Get(_request, "sequence_id"));
			EquipmentReply(_reply, State.EnhanceEquipment(sequenceId, Wire.List(Wire.Get(_request, "material_sequence_ids")), true, out enhanced, out successType, removed), new List<int>(), new List<long>() { sequenceId });
			_reply["success_type"] = (long)successType;
			_reply["removed_sequence_ids"] = removed;
		}

		[Packet(PacketConst.PK_EQUIPMENT_EVOLUTION_INFO)]
		private void EquipmentEvolutionInfo(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> evolved;
			long cost;
			_reply["state_code"] = (long)State.EvolveEquipment(Wire.Long(Wire.Get(_request, "sequence_id")), new List<object>(), false, out evolved, out cost, new List<long>());
			if (evolved != null)
			{
				_reply["evolved_equipment"] = Wire.ToJson(evolved);
				_reply["evolution_cost"] = cost;
			}
		}

		[Packet(PacketConst.PK_EQUIPMENT_EVOLUTION)]
		private void EquipmentEvolution(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> evolved;
			long cost;
			var removed = new List<long>();
			long sequenceId = Wire.Long(Wire.Get(_request, "sequence_id"));
			EquipmentReply(_reply, State.EvolveEquipment(sequenceId, Wire.List(Wire.Get(_request, "material_sequence_ids")), true, out evolved, out cost, removed), new List<int>(), new List<long>() { sequenceId });
			_reply["removed_sequence_ids"] = removed;
		}

		[Packet(PacketConst.PK_EQUIPMENT_SELL)]
		private void EquipmentSell(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var removed = new List<long>();
			_reply["state_code"] = (long)State.SellEquipments(Wire.List(Wire.Get(_request, "sequence_ids")), removed);
			_reply["removed_sequence_ids"] = removed;
			_reply["tokens"] = Wire.ToJson(State.Section("tokens"));
			servers.Log(socket.Name + ": sold equipment " + Wire.ToJson(removed) + ", tokens " + _reply["tokens"]);
		}
	}
}
