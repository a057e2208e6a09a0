using System;
using System.Collections.Generic;

using MiniJSON;

namespace Saga
{
	/// <summary>
	/// プレイヤーが持つ<see cref="Equipment"/>全体を取り仕切るクラス. Filled from the "equipments"
	/// entry of any server reply (GameManager.UpdateGameModels), keyed by sequence id.
	/// </summary>
	public class EquipmentHolder : IDataHolder<Equipment, long>, GameManager.IStateChange
	{
		Dictionary<long, Equipment> equipments = new Dictionary<long, Equipment>();
		bool isInitialized = false;

		[Obsolete("Please Use GameManager.Inatance.XXXXX", true)]
		public static EquipmentHolder Instance
		{
			get {
				return GameManager.Instance.equipmentHolder;
			}
		}

		public bool IsInitialized()
		{
			// Stays false until an equipment list reply has been processed by ReceiveEquipmentList.
			return isInitialized;
		}

		public void Initialize()
		{
			I18n.Instance.Load("equipment");
			equipments = new Dictionary<long, Equipment>();
			isInitialized = false;

			// 装備一覧を要求する
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_EQUIPMENT_GET_ALL, null, 30));
		}

		public void Kill()
		{
			equipments.Clear();
			isInitialized = false;
		}

		/// <summary>
		/// Null when the player has no equipment with this sequence id.
		/// </summary>
		public Equipment Get(long _sequenceId)
		{
			Equipment equipment = null;
			equipments.TryGetValue(_sequenceId, out equipment);
			return equipment;
		}

		/// <summary>
		/// The live dictionary; the holder's own contents.
		/// </summary>
		public Dictionary<long, Equipment> Gets()
		{
			return equipments;
		}

		public int GetCount()
		{
			return equipments.Count;
		}

		/// <summary>
		/// "equipments" arrives as a JSON string of records keyed by sequence id; ".alias" may rename
		/// the record keys. Known equipment is updated in place, so references held elsewhere stay
		/// current.
		/// </summary>
		public void ReceiveEquipmentList(IMessage _msg)
		{
			Dictionary<string, object> alias = null;
			if (_msg.MessageData.ContainsKey(".alias")) {
				alias = (Dictionary<string, object>)_msg.MessageData[".alias"];
			}

			Dictionary<string, object> list = Json.Deserialize(_msg.MessageData["equipments"].ToString()) as Dictionary<string, object>;
			if (list != null) {
				foreach (KeyValuePair<string, object> data in list) {
					AddEquipmentInstance((Dictionary<string, object>)data.Value, alias);
				}
			}
			isInitialized = true;
		}

		public void AddEquipmentInstance(Dictionary<string, object> _data, Dictionary<string, object> _alias = null)
		{
			string idKey = "sequence_id";
			if (_alias != null && _alias.ContainsKey("sequence_id")) {
				idKey = _alias["sequence_id"].ToString();
			}
			long sequenceId = _data[idKey].ToLong();

			Equipment known;
			if (equipments.TryGetValue(sequenceId, out known)) {
				known.UpdateByServerParameters(_data, _alias);
			} else {
				equipments.Add(sequenceId, Equipment.Create(_data, _alias));
			}
		}

		/// <summary>
		/// 売却・合成などで消えた装備を外す
		/// </summary>
		public void Remove(List<long> _sequenceIds)
		{
			for (int i = 0; i < _sequenceIds.Count; i++) {
				equipments.Remove(_sequenceIds[i]);
			}
		}
	}
}
