/*
 * Counts a map's Object-type cells by what they hold and writes three totals: members, walls and
 * empty cells.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// 自陣マップに置いたメンバーと壁の数。
	/// </summary>
	public class GuildBattleMapEditInfoView : MonoBehaviour
	{
		[SerializeField] private Text memberCountText;
		[SerializeField] private Text wallCountText;
		[SerializeField] private Text emptyCellCountText;

		public void SetData(GuildBattleMapData _mapData)
		{
			int memberCount = 0;
			int wallCount = 0;
			int emptyCount = 0;
			foreach (var cell in _mapData.cells)
			{
				if (cell.master.cellType != GuildBattleConst.CellType.Object)
				{
					continue;
				}
				// An objectId of 0 counts as empty whatever objectType says. A filled cell of any
				// other object type is counted in none of the three totals.
				if (cell.state.objectId == 0)
				{
					emptyCount++;
				}
				else if (cell.state.objectType == GuildBattleConst.ObjectType.Player)
				{
					memberCount++;
				}
				else if (cell.state.objectType == GuildBattleConst.ObjectType.Wall)
				{
					wallCount++;
				}
			}
			memberCountText.text = memberCount.ToString();
			wallCountText.text = wallCount.ToString();
			emptyCellCountText.text = emptyCount.ToString();
		}
	}
}
