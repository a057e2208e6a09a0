using System.Collections.Generic;
using SimpleJSON;

namespace Saga
{
	/// <summary>
	/// 装備マスター: one row per equipment level.
	/// </summary>
	public class EquipmentMaster : MasterBase<EquipmentMasterData>
	{
		public EquipmentMaster() : base("equipment_master") {}

		protected override EquipmentMasterData Parse(JSONNode _node)
		{
			EquipmentMasterData data = new EquipmentMasterData();
			data.levels = ParseList(_node["levels"], n => new EquipmentMasterData.Level() {
				expAccumulated = n["expAccumulated"].AsInt,
				mana = n["mana"].AsInt,
			});
			return data;
		}
	}

	public class EquipmentMasterData
	{
		/// <summary>
		/// levels[n].expAccumulated is the total exp needed to leave level n; levels[level - 1].mana
		/// is the mana an enhancement costs at that level.
		/// </summary>
		public List<Level> levels = new List<Level>();

		public class Level
		{
			public int expAccumulated;
			public int mana;
		}
	}
}
