/*
 * Holds a battle map as two lists, cells and placed objects, linked by cell id, and keeps them in
 * step. Edit calls (PutObject, PopObject, PopAllObjects) change the objects list together with
 * each affected cell's object fields. Server diffs go through UpdateData, which drops stale update
 * ids, or through ForceUpdateData. ToEditObject turns the player and wall placements back into
 * dictionaries.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// ギルドバトルのマップ (マスと、そこに置かれたオブジェクト)。
	/// </summary>
	public class GuildBattleMapData
	{
		public long guildBattleId { get; private set; }
		/// <summary>マップの完成率 (%)</summary>
		public int completeRate { get; private set; }
		/// <summary>最後に反映した更新の通し番号</summary>
		public long updateId { get; private set; }
		public List<GuildBattleMapCellData> cells { get; private set; }
		public List<GuildBattleMapObjectData> objects { get; private set; }

		public GuildBattleMapData(Dictionary<string, object> _data)
		{
			guildBattleId = _data.GetKeyValue("guild_battle_id", null).ToLong();
			completeRate = _data.GetKeyValue("complete_rate", null).ToInt();
			updateId = _data.GetKeyValue("update_id", null).ToLong();
			cells = new List<GuildBattleMapCellData>();
			objects = new List<GuildBattleMapObjectData>();
			if (_data.ContainsKey("cells"))
			{
				foreach (var cell in (List<object>)_data["cells"])
					cells.Add(new GuildBattleMapCellData((Dictionary<string, object>)cell));
			}
			if (_data.ContainsKey("objects"))
			{
				foreach (var obj in (List<object>)_data["objects"])
					objects.Add(new GuildBattleMapObjectData((Dictionary<string, object>)obj));
			}
		}

		public GuildBattleMapCellData GetCellData(int _cellId)
		{
			// Linear search that returns null when no cell has the id; the callers in this class
			// check for that.
			return cells.Find(_cell => _cell.master.cellId == _cellId);
		}

		public GuildBattleMapObjectData GetObjectDataFromCellId(int _cellId)
		{
			return objects.Find(_obj => _obj.cellId == _cellId);
		}

		/// <summary>プレイヤーIDから配置されたプレイヤーを探す (未配置なら null)</summary>
		public GuildBattleMapObjectData GetObjectDataFromObjectId(int _playerId)
		{
			return objects.Find(_obj => _obj.objectType == GuildBattleConst.ObjectType.Player && _obj.objectId == _playerId);
		}

		public int GetPlacedObjectCountByObjectId(int _objectId, GuildBattleConst.ObjectType _objectType)
		{
			return objects.FindAll(_obj => _obj.objectType == _objectType && _obj.objectId == _objectId).Count;
		}

		public int GetPlacedWallCountByCategory(int _category)
		{
			return objects.FindAll(_obj => _obj.objectType == GuildBattleConst.ObjectType.Wall && _obj.wall != null && _obj.wall.category == _category).Count;
		}

		/// <summary>マスのオブジェクトを外す (編集用)</summary>
		public void PopObject(int _cellId)
		{
			// Removes every object on the cell, then clears the cell's type and id. The cell then
			// reads as empty (objectId 0) to CheckEmptyRoute and the edit info view.
			objects.RemoveAll(_obj => _obj.cellId == _cellId);
			var cell = GetCellData(_cellId);
			if (cell != null)
			{
				cell.state.SetObject(GuildBattleConst.ObjectType.None, 0);
			}
		}

		/// <summary>マスにオブジェクトを置く。すでに置かれていれば置き換える (編集用)</summary>
		public void PutObject(GuildBattleMapObjectData _objectData)
		{
			// Popping first is what makes this a replace. Without it a cell could hold two
			// objects, and GetObjectDataFromCellId would return only the older one.
			PopObject(_objectData.cellId);
			objects.Add(_objectData);
			var cell = GetCellData(_objectData.cellId);
			if (cell != null)
			{
				cell.state.SetObject(_objectData.objectType, _objectData.objectId);
			}
		}

		/// <summary>置けるオブジェクト (プレイヤーと壁) を全部外す。キングは残る</summary>
		public void PopAllObjects()
		{
			// Targets are collected first because PopObject removes entries from objects, which
			// must not change while a foreach walks it.
			var targets = objects.FindAll(_obj => _obj.objectType == GuildBattleConst.ObjectType.Player || _obj.objectType == GuildBattleConst.ObjectType.Wall);
			foreach (var obj in targets)
			{
				PopObject(obj.cellId);
			}
		}

		/// <summary>オブジェクトを置けるマスがすべて埋まっていれば true</summary>
		public bool CheckEmptyRoute()
		{
			foreach (var cell in cells)
			{
				// Only Object-type cells count, and one of them with objectId 0 is a gap that
				// makes the result false.
				if (cell.master.cellType == GuildBattleConst.CellType.Object && cell.state.objectId == 0)
				{
					return false;
				}
			}
			// A map with no Object-type cells also returns true.
			return true;
		}

		/// <summary>自陣マップ保存用に、置かれたプレイヤーと壁の一覧を作る</summary>
		public List<object> ToEditObject()
		{
			var result = new List<object>();
			foreach (var obj in objects)
			{
				if (obj.objectType != GuildBattleConst.ObjectType.Player && obj.objectType != GuildBattleConst.ObjectType.Wall)
					continue;
				result.Add(new Dictionary<string, object>()
				{
					{ "cell_id", obj.cellId },
					{ "object_type", (int)obj.objectType },
					{ "object_id", obj.objectId },
				});
			}
			return result;
		}

		/// <summary>反映済みより新しい更新だけを反映する</summary>
		public void UpdateData(GuildBattleMapUpdateInfoData _updateInfoData)
		{
			// An updateId of 0 skips the ordering check and is always applied; otherwise equal or
			// older ids are dropped. With a stored updateId of 10, diffs 9 and 10 are ignored and
			// 11 applies.
			if (_updateInfoData.updateId != 0 && _updateInfoData.updateId <= updateId)
				return;
			ForceUpdateData(_updateInfoData);
		}

		/// <summary>通し番号に関係なく更新を反映し、反映した更新を返す</summary>
		public GuildBattleMapUpdateInfoData ForceUpdateData(GuildBattleMapUpdateInfoData _updateInfoData)
		{
			completeRate = _updateInfoData.completeRate;
			// The stored id only rises, so forcing an older diff does not let later older diffs
			// through.
			if (_updateInfoData.updateId > updateId)
				updateId = _updateInfoData.updateId;

			foreach (var cellInfo in _updateInfoData.cells)
			{
				var cell = GetCellData(cellInfo.GetKeyValue("cell_id", null).ToInt());
				// Cells not found in the map are skipped, but objects on an unknown cell are added
				// as new entries.
				if (cell != null)
					cell.state.UpdateData(cellInfo);
			}
			foreach (var objectInfo in _updateInfoData.objects)
			{
				var obj = GetObjectDataFromCellId(objectInfo.GetKeyValue("cell_id", null).ToInt());
				if (obj != null)
					obj.UpdateData(objectInfo);
				else
					objects.Add(new GuildBattleMapObjectData(objectInfo));
			}
			return _updateInfoData;
		}
	}
}
