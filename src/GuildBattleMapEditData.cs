/*
 * Groups what is needed to edit one's own map: members with the cell each occupies, owned walls
 * with their counts, wall limits per category, wall tab groups and an edit deadline. The
 * placedAmount and placedCellId fields are public and writable, so placement counts can be
 * recomputed against the map. All other values are fixed at construction.
 */
using System;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 自陣マップ編集の材料 (置けるメンバーと壁、その上限と置いた数、編集期限)。
	/// 置いた数は GuildBattleMain.BakeMapEditData がマップから数え直す。
	/// </summary>
	public class GuildBattleMapEditData
	{
		/// <summary>置けるメンバー</summary>
		public class MemberData
		{
			public int playerId { get { return player.playerId; } }
			public OtherPlayer player { get; private set; }
			public GuildConst.ROLE role { get; private set; }
			/// <summary>置かれたマス (0:未配置)</summary>
			public int placedCellId;

			public MemberData(Dictionary<string, object> _data)
			{
				player = new OtherPlayer(_data);
				role = (GuildConst.ROLE)_data.GetKeyValue("role", null).ToInt();
				placedCellId = _data.GetKeyValue("placed_cell_id", null).ToInt();
			}
		}

		/// <summary>壁の種類ごとの配置上限</summary>
		public class WallCategoryLimitData
		{
			public int category { get; private set; }
			public int limit { get; private set; }
			/// <summary>
			/// The number of walls of this category now on the map. The edit popup disables the
			/// whole category once this reaches limit.
			/// </summary>
			public int placedAmount;

			public WallCategoryLimitData(Dictionary<string, object> _data)
			{
				category = _data.GetKeyValue("category", null).ToInt();
				limit = _data.GetKeyValue("limit", null).ToInt();
			}
		}

		/// <summary>持っている壁</summary>
		public class WallEditData
		{
			public int wallId { get; private set; }
			public int category { get; private set; }
			public int hpMax { get; private set; }
			/// <summary>持っている数</summary>
			public int amount { get; private set; }
			/// <summary>
			/// The number of copies of this wall on the map. The edit popup offers amount minus
			/// this, so amount 5 with 3 placed shows x2.
			/// </summary>
			public int placedAmount;

			public WallEditData(Dictionary<string, object> _data)
			{
				wallId = _data.GetKeyValue("wall_id", null).ToInt();
				category = _data.GetKeyValue("category", null).ToInt();
				hpMax = _data.GetKeyValue("hp_max", null).ToInt();
				amount = _data.GetKeyValue("amount", null).ToInt();
			}
		}

		/// <summary>壁のまとまり (編集画面のタブ)</summary>
		public class WallGroupData
		{
			public int groupId { get; private set; }
			public List<int> wallIds { get; private set; }

			public WallGroupData(Dictionary<string, object> _data)
			{
				groupId = _data.GetKeyValue("group_id", null).ToInt();
				wallIds = new List<int>();
				// A missing wall_ids key leaves the group with an empty list rather than null.
				if (_data.ContainsKey("wall_ids"))
				{
					foreach (var id in (List<object>)_data["wall_ids"])
						wallIds.Add(id.ToInt());
				}
			}
		}

		public List<MemberData> memberDatas = new List<MemberData>();
		public List<WallCategoryLimitData> wallCategoryLimitData = new List<WallCategoryLimitData>();
		public List<WallEditData> wallEditDatas = new List<WallEditData>();
		public List<WallGroupData> wallGroupData = new List<WallGroupData>();
		/// <summary>編集の期限</summary>
		public DateTime expiredAt;
	}
}
