// Stand-in for the game's servers: the player's state as the debug scene SuperUser changes it: an equipment added, a content sent to the present box.
using System.Collections.Generic;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		/// <summary>
		/// Adds an equipment of this id, made from its entry in the data's debug "equipments", under the next sequence
		/// id; 0 when the data has no such equipment.
		/// </summary>
		public long AddDebugEquipment(int _equipmentId)
		{
			lock (gate)
			{
				var made = Wire.Copy(Wire.Get(Wire.Map(Wire.Get(Live("debug"), "equipments")), _equipmentId.ToString())) as Dictionary<string, object>;
				if (made == null)
				{
					return 0;
				}
				Dictionary<string, object> equipments = Live("equipments");
				long sequenceId = 0;
				foreach (object held in equipments.Values)
				{
					sequenceId = System.Math.Max(sequenceId, Wire.Long(Wire.Get(Wire.Map(held), "sequence_id")));
				}
				sequenceId++;
				made["sequence_id"] = sequenceId;
				made["equipment_id"] = (long)_equipmentId;
				made["player_id"] = (long)PlayerId;
				made["sort"] = sequenceId;
				equipments[sequenceId.ToString()] = made;
				return sequenceId;
			}
		}

		/// <summary>
		/// Puts a content in the present box under the next inbox id: mana (1), free gems (2) or an item the player's
		/// items know (3); false for any other.
		/// </summary>
		public bool SendInbox(int _type, int _id, long _amount)
		{
			lock (gate)
			{
				if (_amount <= 0 || (_type != 1 && _type != 2 && !(_type == 3 && Live("items").ContainsKey(_id.ToString()))))
				{
					return false;
				}
				List<object> box = Wire.List(Wire.Get(data, "inbox"));
				long inboxId = 0;
				foreach (object entry in box)
				{
					inboxId = System.Math.Max(inboxId, Wire.Long(Wire.Get(Wire.Map(entry), "inbox_id")));
				}
				box.Add(new Dictionary<string, object>()
				{
					{ "inbox_id", inboxId + 1 }, { "content_type", (long)_type }, { "content_id", (long)_id }, { "content_amount", _amount },
					{ "comment_text", "debug" }, { "expired_at", 604800L },
				});
				data["inbox"] = box;
				return true;
			}
		}
	}
}
