/*
 * Pairs a cell's fixed data with its changeable state, both parsed from the same dictionary. Later
 * updates write only into the state object.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// マス1つ分 (固定情報と状態)。
	/// </summary>
	public class GuildBattleMapCellData
	{
		public GuildBattleMapCellMasterData master { get; private set; }
		public GuildBattleMapCellStateData state { get; private set; }

		public GuildBattleMapCellData(Dictionary<string, object> _data)
		{
			master = new GuildBattleMapCellMasterData(_data);
			state = new GuildBattleMapCellStateData(_data);
		}
	}
}
