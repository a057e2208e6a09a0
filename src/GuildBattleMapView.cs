/*
 * Binds prefab cell views to map data by position, then looks them up by cell id. Initialize pairs
 * each view with the cell at the same index, hides extra views, wires clicks, waits a frame and
 * fills every cell. Later calls refresh states and objects, optionally playing attack effects for
 * changed objects. The class also stores the scroll position in PlayerPrefs per battle and map
 * side, and times the battle start effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// ギルドバトルのマップ。プレハブに並べたマスの表示を、マップのデータに合わせて更新する。
	/// cellViews の並びは GuildBattleMapData.cells の並びと同じ。
	/// </summary>
	public class GuildBattleMapView : MonoBehaviour
	{
		private const string SCROLL_POSITION_KEY_FORMAT = "guild_battle_map_scroll_{0}_{1}_{2}";

		[SerializeField] private ScrollRect scrollRect;
		[SerializeField] private List<GuildMapCellView> cellViews = new List<GuildMapCellView>();
		[SerializeField] private GameObject startEffect;
		[SerializeField] private float startEffectSeconds = 2.0f;

		/// <summary>
		/// Filled only by InitializeProcess. Until it runs, updates and arrows find no views and do
		/// nothing, and PlayAttackWallEffect returns null.
		/// </summary>
		private Dictionary<int, GuildMapCellView> cellViewById = new Dictionary<int, GuildMapCellView>();

		public Coroutine Initialize(GuildBattleMapData _mapData, Action<int> _onCellClick)
		{
			return StartCoroutine(InitializeProcess(_mapData, _onCellClick));
		}

		private IEnumerator InitializeProcess(GuildBattleMapData _mapData, Action<int> _onCellClick)
		{
			// Cleared so that a repeated Initialize drops views bound to an earlier map.
			cellViewById.Clear();
			// When there are more cells than views, the extra cells get no view and later updates
			// skip them.
			for (int i = 0; i < cellViews.Count; i++)
			{
				var cellView = cellViews[i];
				// マスの数よりビューが多ければ余りは隠す
				if (i >= _mapData.cells.Count)
				{
					cellView.gameObject.SetActive(false);
					continue;
				}
				cellView.LoadChildObjects();
				cellView.SetCellMasterData(_mapData.cells[i].master);
				cellView.SetClickDelegate(_onCellClick);
				// If two cells shared an id, only the last view would stay in the dictionary.
				cellViewById[_mapData.cells[i].master.cellId] = cellView;
			}
			// アイコンの生成を1フレーム待ってから中身を入れる
			yield return null;
			UpdateAllCellView(_mapData);
		}

		public void UpdateAllCellView(GuildBattleMapData _mapData)
		{
			UpdateAllCellView(_mapData, false);
		}

		/// <summary>変化したオブジェクトには攻撃の演出も出す</summary>
		public void UpdateAllCellViewWithAutoEffect(GuildBattleMapData _mapData)
		{
			UpdateAllCellView(_mapData, true);
		}

		private void UpdateAllCellView(GuildBattleMapData _mapData, bool _withAutoEffect)
		{
			foreach (var cell in _mapData.cells)
			{
				GuildMapCellView cellView;
				if (!cellViewById.TryGetValue(cell.master.cellId, out cellView))
				{
					continue;
				}
				cellView.SetCellStateData(cell.state);
				// Null when nothing stands on the cell; it is passed to the view as is.
				var objectData = _mapData.GetObjectDataFromCellId(cell.master.cellId);
				if (_withAutoEffect)
				{
					cellView.SetObjectDataWithAutoEffect(objectData);
				}
				else
				{
					cellView.SetObjectData(objectData);
				}
			}
		}

		/// <summary>スキルの対象を選ぶ間、選べるマスに矢印を出す</summary>
		public void SetAllCellSelectableArrow(GuildBattleConst.SelectArrowMode _mode)
		{
			foreach (var cellView in cellViewById.Values)
			{
				cellView.SetArrowMode(_mode);
			}
		}

		/// <summary>壁マスに攻撃の演出を出し、終わるまで待てる Coroutine を返す</summary>
		public Coroutine PlayAttackWallEffect(GuildBattleMapCellData _cellData, bool _isBroken)
		{
			GuildMapCellView cellView;
			if (!cellViewById.TryGetValue(_cellData.master.cellId, out cellView))
			{
				// Null when the cell has no view. Yielding a null Coroutine waits one frame, so
				// callers can still yield on the result.
				return null;
			}
			return cellView.PlayAttackEffect(_isBroken, GuildBattleConst.ObjectType.Wall);
		}

		/// <summary>スクロール位置を対戦とマップ (自陣・相手) ごとに覚える</summary>
		public void SaveMapScrollPosition(long _guildBattleId, GuildBattleSceneMode _mode)
		{
			var position = scrollRect.normalizedPosition;
			// Stored as two floats under keys such as guild_battle_map_scroll_42_own_x, one pair
			// per battle id and side.
			PlayerPrefs.SetFloat(GetScrollPositionKey(_guildBattleId, _mode, "x"), position.x);
			PlayerPrefs.SetFloat(GetScrollPositionKey(_guildBattleId, _mode, "y"), position.y);
		}

		/// <summary>覚えたスクロール位置に戻す。覚えていなければそのまま</summary>
		public void RestoreMapScrollPosition(long _guildBattleId, GuildBattleSceneMode _mode)
		{
			var keyX = GetScrollPositionKey(_guildBattleId, _mode, "x");
			var keyY = GetScrollPositionKey(_guildBattleId, _mode, "y");
			// Both axes must be stored; otherwise the current position is kept.
			if (!PlayerPrefs.HasKey(keyX) || !PlayerPrefs.HasKey(keyY))
			{
				return;
			}
			scrollRect.normalizedPosition = new Vector2(PlayerPrefs.GetFloat(keyX), PlayerPrefs.GetFloat(keyY));
		}

		private string GetScrollPositionKey(long _guildBattleId, GuildBattleSceneMode _mode, string _axis)
		{
			// Every mode that is not an edit mode shares the rival key.
			return string.Format(SCROLL_POSITION_KEY_FORMAT, _guildBattleId, _mode.IsEditMap ? "own" : "rival", _axis);
		}

		/// <summary>開戦演出の前に演出を隠しておく</summary>
		public void PresetGuildBattleStartEffect()
		{
			startEffect.SetActive(false);
		}

		/// <summary>開戦演出を出し、終わったら _resultCallback を呼ぶ</summary>
		public void PlayGuildBattleStartEffect(UnityAction _resultCallback)
		{
			StartCoroutine(PlayGuildBattleStartEffectProcess(_resultCallback));
		}

		private IEnumerator PlayGuildBattleStartEffectProcess(UnityAction _resultCallback)
		{
			startEffect.SetActive(true);
			// The callback runs only after startEffectSeconds (2 by default), once the effect is
			// hidden again. If this object is deactivated or destroyed first, the coroutine stops
			// and the callback never runs.
			yield return new WaitForSeconds(startEffectSeconds);
			startEffect.SetActive(false);
			if (_resultCallback != null)
			{
				_resultCallback();
			}
		}
	}
}
