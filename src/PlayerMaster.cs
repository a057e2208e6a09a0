using System.Collections.Generic;
using SimpleJSON;

namespace Saga
{
	/// <summary>
	/// プレイヤーマスター: one row per player level.
	/// </summary>
	public class PlayerMaster : MasterBase<PlayerMasterData>
	{
		public PlayerMaster() : base("player_master") {}

		protected override PlayerMasterData Parse(JSONNode _node)
		{
			PlayerMasterData data = new PlayerMasterData();
			data.levels = ParseList(_node["levels"], n => new PlayerMasterData.Level() {
				expAccumulated = n["expAccumulated"].AsInt,
				staminaCapacity = n["staminaCapacity"].AsInt,
			});
			return data;
		}
	}

	public class PlayerMasterData
	{
		/// <summary>
		/// levels[n].expAccumulated is the total exp needed to leave level n; staminaCapacity is the
		/// stamina cap of that row.
		/// </summary>
		public List<Level> levels = new List<Level>();

		public class Level
		{
			public int expAccumulated;
			public int staminaCapacity;
		}
	}
}
