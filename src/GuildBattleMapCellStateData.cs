/*
 * Holds a cell's changeable state and applies server dictionaries as partial updates. A key absent
 * from a dictionary leaves the matching property unchanged, so the constructor and later diffs
 * share one path. SetObject changes only the object type and id, for local edits.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// マスの状態 (見えるか、攻撃できるか、置かれたオブジェクト、戦闘中のプレイヤー)。
	/// </summary>
	public class GuildBattleMapCellStateData
	{
		public GuildBattleConst.CellState state { get; private set; }
		public GuildBattleConst.ObjectType objectType { get; private set; }
		/// <summary>置かれたオブジェクトのID (0:空き)</summary>
		public int objectId { get; private set; }
		public bool isVisible { get; private set; }
		/// <summary>1:雲を晴らすスキルの対象にできる</summary>
		public int enableOpenCloud { get; private set; }
		/// <summary>1:投石スキルの対象にできる</summary>
		public int enableThrowStone { get; private set; }
		/// <summary>このマスで戦闘中のプレイヤー (戦闘中以外は null)</summary>
		public OtherPlayer lockPlayer { get; private set; }

		public GuildBattleMapCellStateData(Dictionary<string, object> _data)
		{
			UpdateData(_data);
		}

		/// <summary>渡された項目だけ書き換える</summary>
		public void UpdateData(Dictionary<string, object> _data)
		{
			if (_data.ContainsKey("state"))
				state = (GuildBattleConst.CellState)_data["state"].ToInt();
			if (_data.ContainsKey("object_type"))
				objectType = (GuildBattleConst.ObjectType)_data["object_type"].ToInt();
			if (_data.ContainsKey("object_id"))
				objectId = _data["object_id"].ToInt();
			if (_data.ContainsKey("is_visible"))
				isVisible = _data["is_visible"].ToInt() == 1;
			if (_data.ContainsKey("enable_open_cloud"))
				enableOpenCloud = _data["enable_open_cloud"].ToInt();
			if (_data.ContainsKey("enable_throw_stone"))
				enableThrowStone = _data["enable_throw_stone"].ToInt();
			if (_data.ContainsKey("lock_player_info"))
			{
				var lockPlayerInfo = _data["lock_player_info"] as Dictionary<string, object>;
				// A present key whose value is not a dictionary, null included, clears the lock
				// player.
				lockPlayer = lockPlayerInfo != null ? new OtherPlayer(lockPlayerInfo) : null;
			}
		}

		/// <summary>編集でオブジェクトを置いた・外したときに使う</summary>
		public void SetObject(GuildBattleConst.ObjectType _objectType, int _objectId)
		{
			objectType = _objectType;
			objectId = _objectId;
		}
	}
}
