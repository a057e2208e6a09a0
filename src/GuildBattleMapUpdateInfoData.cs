/*
 * Keeps one map diff as raw dictionaries, so GuildBattleMapData can apply them as partial updates
 * to the cells and objects matched by cell_id. A missing cells or objects key gives an empty list,
 * never null.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// マップの差分 (変わったマスとオブジェクト、完成率)。
	/// </summary>
	public class GuildBattleMapUpdateInfoData
	{
		/// <summary>更新の通し番号。大きいほど新しい</summary>
		public long updateId { get; private set; }
		public int completeRate { get; private set; }
		public List<Dictionary<string, object>> cells { get; private set; }
		public List<Dictionary<string, object>> objects { get; private set; }

		public GuildBattleMapUpdateInfoData(Dictionary<string, object> _data)
		{
			// An updateId of 0 makes GuildBattleMapData.UpdateData apply this diff without the
			// ordering check.
			updateId = _data.GetKeyValue("update_id", null).ToLong();
			completeRate = _data.GetKeyValue("complete_rate", null).ToInt();
			cells = new List<Dictionary<string, object>>();
			objects = new List<Dictionary<string, object>>();
			if (_data.ContainsKey("cells"))
			{
				foreach (var cell in (List<object>)_data["cells"])
					cells.Add((Dictionary<string, object>)cell);
			}
			if (_data.ContainsKey("objects"))
			{
				foreach (var obj in (List<object>)_data["objects"])
					objects.Add((Dictionary<string, object>)obj);
			}
		}
	}
}
