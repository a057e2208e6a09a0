/*
 * Reads a cell's id and type from server data once, at construction. Neither value can change
 * afterwards.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// マスの固定情報 (ID と種類)。
	/// </summary>
	public class GuildBattleMapCellMasterData
	{
		public int cellId { get; private set; }
		public GuildBattleConst.CellType cellType { get; private set; }

		public GuildBattleMapCellMasterData(Dictionary<string, object> _data)
		{
			cellId = _data.GetKeyValue("cell_id", null).ToInt();
			cellType = (GuildBattleConst.CellType)_data.GetKeyValue("cell_type", null).ToInt();
		}
	}
}
