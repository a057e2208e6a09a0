using System;
using System.Collections.Generic;

using MiniJSON;
using Saga.Tutorials;

namespace Saga
{
	/// <summary>
	/// 装備プリセット: numbered slots, each holding a whole set of equipment for every character.
	/// Changing the slot re-equips all characters and equipment instances from that slot.
	/// </summary>
	/// <remarks>
	/// "equipment_presets" (a JSON string, in any reply) carries "slots" (slot, name,
	/// unlock_level), "name_length_min", "name_length_max" and "characters" (slot, character_id,
	/// equipped_sequence_ids by type, skin_equipped_sequence_id, skin_equipped_id). Which character
	/// wears an equipment in a slot is derived from the character records.
	/// </remarks>
	public class EquipmentPresetHolder : GameManager.IStateChange
	{
		public const string TUTORIAL_SCRIPT_NAME = "equipment_preset";
		public const int DEFAULT_SLOT = 1;
		const string KEY_CHARACTER_SCENE_SLOT = "character_scene_preset_slot";

		Dictionary<int, string> presetNames = new Dictionary<int, string>();
		Dictionary<int, int> levelLimits = new Dictionary<int, int>();
		/// <summary>slot → character id → that character's set.</summary>
		Dictionary<int, Dictionary<int, PresetEquipmentData>> presets = new Dictionary<int, Dictionary<int, PresetEquipmentData>>();
		/// <summary>slot → equipment sequence id → character wearing it (gear and accessories).</summary>
		Dictionary<int, Dictionary<int, int>> reverseEquipments = new Dictionary<int, Dictionary<int, int>>();
		/// <summary>slot → equipment sequence id → character wearing it as skin.</summary>
		Dictionary<int, Dictionary<int, int>> reverseSkinEquipments = new Dictionary<int, Dictionary<int, int>>();
		int slotNameLimitMin = 0;
		int slotNameLimitMax = 0;

		bool isInitialized = false;
		Action<bool, string> changeSlotNameCallback;
		string changingSlotName;
		int changingSlotNum;
		SessionBase.EventHandler packetDispatchHandler;

		public EquipmentPresetHolder()
		{
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);
		}

		[Obsolete("Please Use GameManager.Inatance.XXXXX", true)]
		public static EquipmentPresetHolder Instance
		{
			get {
				return GameManager.Instance.equipmentPresetHolder;
			}
		}

		public void Initialize()
		{
			isInitialized = false;
			Clear();
		}

		public bool IsInitialized()
		{
			return isInitialized;
		}

		public void Kill()
		{
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
			Clear();
			isInitialized = false;
		}

		void Clear()
		{
			presetNames.Clear();
			levelLimits.Clear();
			presets.Clear();
			reverseEquipments.Clear();
			reverseSkinEquipments.Clear();
		}

		/// <summary>
		/// 装備プリセット一覧を要求する; the reply's "equipment_presets" reaches RecievePreset.
		/// </summary>
		public void RequireEquipmentPresetList()
		{
			isInitialized = false;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_EQUIPMENT_SET_GET_ALL, null, 30));
		}

		/// <summary>
		/// With the feature closed there is nothing to fetch; the holder counts as ready and empty.
		/// </summary>
		public void SetEquipmentPresetHolderOff()
		{
			Clear();
			isInitialized = true;
		}

		public void RecievePreset(IMessage _msg)
		{
			Dictionary<string, object> data = Json.Deserialize(_msg.MessageData["equipment_presets"].ToString()) as Dictionary<string, object>;
			if (data == null) {
				return;
			}
			if (data.ContainsKey("slots")) {
				presetNames.Clear();
				levelLimits.Clear();
				foreach (Dictionary<string, object> slot in (List<object>)data["slots"]) {
					int slotNum = slot["slot"].ToInt();
					presetNames[slotNum] = (slot.ContainsKey("name") && slot["name"] != null) ? slot["name"].ToString() : string.Empty;
					levelLimits[slotNum] = slot.ContainsKey("unlock_level") ? slot["unlock_level"].ToInt() : 0;
				}
			}
			if (data.ContainsKey("name_length_min")) slotNameLimitMin = data["name_length_min"].ToInt();
			if (data.ContainsKey("name_length_max")) slotNameLimitMax = data["name_length_max"].ToInt();
			if (data.ContainsKey("characters")) {
				presets.Clear();
				reverseEquipments.Clear();
				reverseSkinEquipments.Clear();
				foreach (Dictionary<string, object> record in (List<object>)data["characters"]) {
					SetPresetEquipment(record["slot"].ToInt(), record["character_id"].ToInt(), PresetEquipmentData.Create(record));
				}
			}
			isInitialized = true;
		}

		/// <summary>
		/// Stores a character's set for a slot, replacing the reverse links of its previous set.
		/// </summary>
		void SetPresetEquipment(int _slotNum, int _characterId, PresetEquipmentData _data)
		{
			Dictionary<int, PresetEquipmentData> slot = GetSlot(presets, _slotNum);
			PresetEquipmentData old;
			if (slot.TryGetValue(_characterId, out old)) {
				foreach (int sequenceId in old.GetAllEquipmentSequenceIds()) {
					RemoveLink(reverseEquipments, _slotNum, sequenceId, _characterId);
				}
				RemoveLink(reverseSkinEquipments, _slotNum, old.GetSkinEquipmentSequenceId(), _characterId);
			}
			slot[_characterId] = _data;
			foreach (int sequenceId in _data.GetAllEquipmentSequenceIds()) {
				GetSlot(reverseEquipments, _slotNum)[sequenceId] = _characterId;
			}
			if (_data.GetSkinEquipmentSequenceId() != 0) {
				GetSlot(reverseSkinEquipments, _slotNum)[_data.GetSkinEquipmentSequenceId()] = _characterId;
			}
		}

		static Dictionary<int, T> GetSlot<T>(Dictionary<int, Dictionary<int, T>> _table, int _slotNum)
		{
			Dictionary<int, T> slot;
			if (!_table.TryGetValue(_slotNum, out slot)) {
				slot = new Dictionary<int, T>();
				_table.Add(_slotNum, slot);
			}
			return slot;
		}

		static void RemoveLink(Dictionary<int, Dictionary<int, int>> _table, int _slotNum, int _sequenceId, int _characterId)
		{
			Dictionary<int, int> slot;
			int characterId;
			if (_table.TryGetValue(_slotNum, out slot) && slot.TryGetValue(_sequenceId, out characterId) && characterId == _characterId) {
				slot.Remove(_sequenceId);
			}
		}

		static int GetLink(Dictionary<int, Dictionary<int, int>> _table, int _slotNum, int _sequenceId)
		{
			Dictionary<int, int> slot;
			int characterId;
			if (_table.TryGetValue(_slotNum, out slot) && slot.TryGetValue(_sequenceId, out characterId)) {
				return characterId;
			}
			return 0;
		}

		#region 参照
		/// <summary>
		/// The name of every slot the server sent, by slot number (1-based); empty for a slot never
		/// named.
		/// </summary>
		public Dictionary<int, string> GetPresets()
		{
			return presetNames;
		}

		public int GetNumSlot()
		{
			return levelLimits.Count;
		}

		/// <summary>
		/// The player level that unlocks the slot.
		/// </summary>
		public int GetLevelLimit(int _slotNum)
		{
			int level;
			return levelLimits.TryGetValue(_slotNum, out level) ? level : 0;
		}

		/// <summary>
		/// slot → the character that wears this equipment in that slot, as gear, accessory or skin.
		/// </summary>
		public Dictionary<int, int> GetEquippedCharacters(int _sequenceId)
		{
			Dictionary<int, int> result = new Dictionary<int, int>();
			foreach (int slotNum in levelLimits.Keys) {
				int characterId = GetLink(reverseEquipments, slotNum, _sequenceId);
				if (characterId == 0) {
					characterId = GetLink(reverseSkinEquipments, slotNum, _sequenceId);
				}
				if (characterId != 0) {
					result.Add(slotNum, characterId);
				}
			}
			return result;
		}

		/// <summary>
		/// slot → the character's set in that slot; slots where it has none are absent.
		/// </summary>
		public Dictionary<int, PresetEquipmentData> GetPresetEquipments(int _characterId)
		{
			Dictionary<int, PresetEquipmentData> result = new Dictionary<int, PresetEquipmentData>();
			foreach (KeyValuePair<int, Dictionary<int, PresetEquipmentData>> slot in presets) {
				PresetEquipmentData data;
				if (slot.Value.TryGetValue(_characterId, out data)) {
					result.Add(slot.Key, data);
				}
			}
			return result;
		}

		/// <summary>
		/// True when the equipment was linked to a character in the slot but its instance no longer
		/// says it is worn (sold, or taken off by the last request).
		/// </summary>
		public bool IsRemovedEquipment(int _sequenceId, int _slotNum)
		{
			if (GetLink(reverseEquipments, _slotNum, _sequenceId) == 0) {
				return false;
			}
			Equipment equipment = GameManager.Instance.equipmentHolder.Get(_sequenceId);
			return equipment == null || equipment.equippedCharacterId == 0;
		}
		#endregion

		#region プリセット切り替え
		/// <summary>
		/// Puts every owned character and every equipment instance into the state the slot records.
		/// Characters without a set in the slot wear nothing.
		/// </summary>
		public void ChangePreset(int _slotNum)
		{
			Dictionary<int, PresetEquipmentData> slot;
			presets.TryGetValue(_slotNum, out slot);
			foreach (Character character in GameManager.Instance.charactersHolder.Gets().Values) {
				PresetEquipmentData data = null;
				if (slot == null || !slot.TryGetValue(character.characterId, out data)) {
					data = new PresetEquipmentData();
				}
				character.UpdateByEquipmentPreset(data.CopyEquipmentSequenceIds(), data.GetSkinEquipmentSequenceId(), data.GetSkinEquipmentId());
			}
			foreach (Equipment equipment in GameManager.Instance.equipmentHolder.Gets().Values) {
				int sequenceId = equipment.id.ToInt();
				equipment.UpdateByEquipmentPreset(GetLink(reverseEquipments, _slotNum, sequenceId), GetLink(reverseSkinEquipments, _slotNum, sequenceId));
			}
		}

		public int GetCharacterSceneCurrentSlotNumber()
		{
			return EncryptedPlayerPrefs.GetInt(KEY_CHARACTER_SCENE_SLOT, DEFAULT_SLOT);
		}

		public void SaveCharacterSceneCurrentSlotNumber(int _slotNum)
		{
			EncryptedPlayerPrefs.SetInt(KEY_CHARACTER_SCENE_SLOT, _slotNum);
			EncryptedPlayerPrefs.Save();
		}

		/// <summary>
		/// The preset tutorial plays until its phase is finished.
		/// </summary>
		public bool IsTutorialStart()
		{
			return !Tutorial.IsProgressPhaseFhinished(TUTORIAL_SCRIPT_NAME);
		}
		#endregion

		#region 装備変更の反映
		public void RemoveReverseDataEquipment(int _sequenceId, int _slotNum)
		{
			Dictionary<int, int> slot;
			if (reverseEquipments.TryGetValue(_slotNum, out slot)) {
				slot.Remove(_sequenceId);
			}
		}

		public void RemoveReverseDataSkinEquipment(int _sequenceId, int _slotNum)
		{
			Dictionary<int, int> slot;
			if (reverseSkinEquipments.TryGetValue(_slotNum, out slot)) {
				slot.Remove(_sequenceId);
			}
		}

		/// <summary>
		/// Takes who wears the equipment in the slot from its instance, as the last reply left it.
		/// </summary>
		public void UpdateEquipmentInstanceData(int _sequenceId, int _slotNum)
		{
			Equipment equipment = GameManager.Instance.equipmentHolder.Get(_sequenceId);
			if (equipment == null) {
				return;
			}
			if (equipment.equippedCharacterId != 0) {
				GetSlot(reverseEquipments, _slotNum)[_sequenceId] = equipment.equippedCharacterId;
			}
			if (equipment.skinEquippedCharacterId != 0) {
				GetSlot(reverseSkinEquipments, _slotNum)[_sequenceId] = equipment.skinEquippedCharacterId;
			}
		}

		/// <summary>
		/// Takes the character's set in the slot from its instance, as the last reply left it.
		/// </summary>
		public void UpdateCharacterInstanceData(int _characterId, int _slotNum)
		{
			Character character = GameManager.Instance.charactersHolder.Get(_characterId);
			if (character == null) {
				return;
			}
			SetPresetEquipment(_slotNum, _characterId, PresetEquipmentData.Create(character));
		}

		/// <summary>
		/// 消失した装備をすべてのスロットから外す
		/// </summary>
		public void RemoveEquipments(List<long> _sequenceIds)
		{
			foreach (long id in _sequenceIds) {
				int sequenceId = id.ToInt();
				foreach (Dictionary<int, PresetEquipmentData> slot in presets.Values) {
					foreach (PresetEquipmentData data in slot.Values) {
						data.RemoveEquipment(sequenceId);
					}
				}
				foreach (Dictionary<int, int> slot in reverseEquipments.Values) {
					slot.Remove(sequenceId);
				}
				foreach (Dictionary<int, int> slot in reverseSkinEquipments.Values) {
					slot.Remove(sequenceId);
				}
			}
		}

		/// <summary>
		/// Characters the update reports as disabled (disabled_state above 0) lose their sets in
		/// every slot, which frees their equipment.
		/// </summary>
		public void CheckDisableCharacter(Dictionary<string, object> _charactersData)
		{
			foreach (object value in _charactersData.Values) {
				Dictionary<string, object> record = value as Dictionary<string, object>;
				if (record == null || !record.ContainsKey("disabled_state") || record["disabled_state"].ToInt() <= 0) {
					continue;
				}
				int characterId = record["character_id"].ToInt();
				foreach (int slotNum in new List<int>(presets.Keys)) {
					if (presets[slotNum].ContainsKey(characterId)) {
						SetPresetEquipment(slotNum, characterId, new PresetEquipmentData());
						presets[slotNum].Remove(characterId);
					}
				}
			}
		}
		#endregion

		#region スロット名変更
		public int GetSlotNameLimitMin()
		{
			return slotNameLimitMin;
		}

		public int GetSlotNameLimitMax()
		{
			return slotNameLimitMax;
		}

		public bool IsValidSlotNameLength(string _name)
		{
			int length = (_name == null) ? 0 : _name.Length;
			return slotNameLimitMin <= length && length <= slotNameLimitMax;
		}

		/// <summary>
		/// Sends the new name; _callback gets whether the server took it and the name. False, with no
		/// request and no callback, while another rename is still waiting for its reply.
		/// </summary>
		public bool ChangeSlotName(int _slotNum, string _name, Action<bool, string> _callback)
		{
			if (changeSlotNameCallback != null) {
				return false;
			}
			changeSlotNameCallback = _callback;
			changingSlotNum = _slotNum;
			changingSlotName = _name;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_EQUIPMENT_SET_RENAME_SLOT, new Dictionary<string, object>() {
				{ "slot", _slotNum },
				{ "name", _name },
			}, 30));
			return true;
		}

		[PacketDispatch(PacketConst.PK_EQUIPMENT_SET_RENAME_SLOT)]
		public PacketResult ReceiveChangeSlotName(IMessage _msg)
		{
			Action<bool, string> callback = changeSlotNameCallback;
			changeSlotNameCallback = null;
			if (_msg.IsStateOK) {
				presetNames[changingSlotNum] = changingSlotName;
			}
			if (callback != null) {
				callback(_msg.IsStateOK, changingSlotName);
			}
			return _msg.IsStateOK ? PacketResult.SUCCESS : PacketResult.POPUP_FAILURE;
		}
		#endregion
	}

	/// <summary>
	/// One character's set in one preset slot: equipment sequence ids by equipment type (1 gear,
	/// 2 accessory) in slot order, 0 for an empty place, and the skin equipment.
	/// </summary>
	public class PresetEquipmentData
	{
		Dictionary<int, List<int>> equipmentSequenceIds = new Dictionary<int, List<int>>();
		int skinEquipmentSequenceId;
		int skinEquipmentId;

		/// <summary>
		/// From a server record, in the keys a character record uses.
		/// </summary>
		public static PresetEquipmentData Create(Dictionary<string, object> _record)
		{
			PresetEquipmentData data = new PresetEquipmentData();
			if (_record.ContainsKey("equipped_sequence_ids")) {
				foreach (KeyValuePair<string, object> type in (Dictionary<string, object>)_record["equipped_sequence_ids"]) {
					List<int> ids = new List<int>();
					foreach (object id in (List<object>)type.Value) {
						ids.Add(id.ToInt());
					}
					data.equipmentSequenceIds[type.Key.ToInt()] = ids;
				}
			}
			if (_record.ContainsKey("skin_equipped_sequence_id")) data.skinEquipmentSequenceId = _record["skin_equipped_sequence_id"].ToInt();
			if (_record.ContainsKey("skin_equipped_id")) data.skinEquipmentId = _record["skin_equipped_id"].ToInt();
			return data;
		}

		/// <summary>
		/// From what the character wears now.
		/// </summary>
		public static PresetEquipmentData Create(Character _character)
		{
			PresetEquipmentData data = new PresetEquipmentData();
			data.equipmentSequenceIds[1] = ToSequenceIds(_character.GetsGear());
			data.equipmentSequenceIds[2] = ToSequenceIds(_character.GetsAccessory());
			data.skinEquipmentSequenceId = _character.skinEquippedSequenceId;
			data.skinEquipmentId = _character.skinEquippedId;
			return data;
		}

		static List<int> ToSequenceIds(List<Equipment> _equipments)
		{
			List<int> ids = new List<int>();
			foreach (Equipment equipment in _equipments) {
				ids.Add(equipment == null ? 0 : equipment.id.ToInt());
			}
			return ids;
		}

		public List<int> GetEquipmentSequenceIds(int _equipmentType)
		{
			List<int> ids;
			return equipmentSequenceIds.TryGetValue(_equipmentType, out ids) ? ids : new List<int>();
		}

		public int GetSkinEquipmentSequenceId()
		{
			return skinEquipmentSequenceId;
		}

		public int GetSkinEquipmentId()
		{
			return skinEquipmentId;
		}

		/// <summary>
		/// Every non-empty equipment sequence id of the set, skin excluded.
		/// </summary>
		public List<int> GetAllEquipmentSequenceIds()
		{
			List<int> result = new List<int>();
			foreach (List<int> ids in equipmentSequenceIds.Values) {
				result.AddRange(ids.FindAll(id => id != 0));
			}
			return result;
		}

		/// <summary>
		/// A fresh copy, since a character keeps the dictionary it is given.
		/// </summary>
		public Dictionary<int, List<int>> CopyEquipmentSequenceIds()
		{
			Dictionary<int, List<int>> copy = new Dictionary<int, List<int>>();
			foreach (KeyValuePair<int, List<int>> type in equipmentSequenceIds) {
				copy[type.Key] = new List<int>(type.Value);
			}
			return copy;
		}

		/// <summary>
		/// Empties the places the equipment held, keeping the other places where they are.
		/// </summary>
		public void RemoveEquipment(int _sequenceId)
		{
			foreach (List<int> ids in equipmentSequenceIds.Values) {
				for (int i = 0; i < ids.Count; i++) {
					if (ids[i] == _sequenceId) {
						ids[i] = 0;
					}
				}
			}
			if (skinEquipmentSequenceId == _sequenceId) {
				skinEquipmentSequenceId = 0;
				skinEquipmentId = 0;
			}
		}
	}
}
