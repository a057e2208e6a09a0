using System.Collections.Generic;
using UnityEngine;

namespace Saga {
	public static class EquipmentHelper {

		/// <summary>
		/// 装備アイコンを生成する
		/// </summary>
		/// <param name="_equipment">装備</param>
		/// <param name="_defParts">表示要素</param>
		/// <param name="_isPopup">ポップアップの有無 (ポップアップする場合 true)</param>
		/// <returns>生成したEquipmentIcon/失敗時null</returns>
		public static EquipmentIcon CreateIcon(Equipment _equipment, EquipmentIcon.DefineParts _defParts, bool _isPopup = true) {
			// The prefab must carry an EquipmentIcon component, or this returns null and leaves
			// the instantiated object in the scene.
			var prefab = Resources.Load<GameObject>("UI/Blacksmith/EquipmentIcon");
			var go = Object.Instantiate(prefab) as GameObject;
			var icon = go.GetComponent<EquipmentIcon>();
			if (icon == null)
				return null;
			icon.Initialize(_equipment, _defParts, _isPopup);
			return icon;
		}

		/// <summary>
		/// 装備アイコンを生成する
		/// </summary>
		/// <param name="_equipment">装備</param>
		/// <param name="_defParts">表示要素</param>
		/// <param name="_clicked">タップ時の処理</param>
		/// <param name="_isPopup">ポップアップの有無 (ポップアップする場合 true)</param>
		/// <returns>生成したEquipmentIcon/失敗時null</returns>
		public static EquipmentIcon CreateIcon(Equipment _equipment, EquipmentIcon.DefineParts _defParts, EquipmentIcon.NotifyClicked _clicked, bool _isPopup = true) {
			var icon = CreateIcon(_equipment, _defParts, _isPopup);
			// No null check here, so a failed creation throws instead of returning null.
			icon.notifyClicked = _clicked;
			return icon;
		}

		/// <summary>
		/// 装備アイコンを生成する
		/// </summary>
		/// <param name="_equipmentId">装備ID</param>
		/// <param name="_defParts">表示要素</param>
		/// <param name="_isPopup">ポップアップの有無 (ポップアップする場合 true)</param>
		/// <returns>生成したEquipmentIcon/失敗時null</returns>
		public static EquipmentIcon CreateIcon(int _equipmentId, EquipmentIcon.DefineParts _defParts, bool _isPopup = true) {
			// Builds a temporary Equipment that has only its id, for display, and passes null as
			// the second Create argument.
			var eq = Equipment.Create( new Dictionary<string, object>{{ "equipment_id", _equipmentId }}, null );
			return CreateIcon(eq, _defParts, _isPopup);
		}

		/// <summary>
		/// 装備大アイコンを生成する
		/// </summary>
		/// <param name="_equipmentId">装備ID</param>
		/// <param name="_defParts">表示要素</param>
		/// <param name="_isPopup">ポップアップの有無 (ポップアップする場合 true)</param>
		/// <returns>生成したEquipmentLargeIcon/失敗時null</returns>
		public static EquipmentLargeIcon CreateLargeIcon(int _equipmentId, EquipmentLargeIcon.DefineParts _defParts = EquipmentLargeIcon.DefineParts.NONE, bool _isPopup = true) {
			var eq = Equipment.Create( new Dictionary<string, object>{{ "equipment_id", _equipmentId }}, null );
			return CreateLargeIcon(eq, _defParts, _isPopup);
		}

	    /// <summary>
		/// 装備大アイコンを生成する
		/// </summary>
		/// <param name="_equipment">装備</param>
		/// <param name="_defParts">表示要素</param>
		/// <param name="_isPopup">ポップアップの有無 (ポップアップする場合 true)</param>
		/// <returns>生成したEquipmentLargeIcon/失敗時null</returns>
        public static EquipmentLargeIcon CreateLargeIcon(Equipment _equipment, EquipmentLargeIcon.DefineParts _defParts = EquipmentLargeIcon.DefineParts.NONE, bool _isPopup = true) {
			var prefab = Resources.Load<GameObject>("UI/Blacksmith/EquipmentLargeIcon");
			var go = Object.Instantiate(prefab) as GameObject;
			// The same rule applies here: a prefab without EquipmentLargeIcon gives null and
			// leaves an orphan object.
			var icon = go.GetComponent<EquipmentLargeIcon>();
			if (icon == null)
				return null;
			icon.Initialize(_equipment, _defParts, _isPopup);
			return icon;
		}
	}
}
