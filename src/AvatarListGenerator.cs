/*
 * Feeds an infinite scroll with avatar faces laid out in rows of a given column count. Initialize
 * stores a master list, by default two entries per owned character at display levels 1 and 2, and
 * copies it into the working list. Generate then sizes the scroll to the row count and waits for
 * it to finish setting up. Row components register through AddRows, pull their slice with
 * GetsData, and report clicks and updates back through the Call methods, which raise the events.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Saga
{
public class AvatarListGenerator: MonoBehaviour {
	[SerializeField] InfiniteScroll infiniteScroll;
	
	List<AvatarListGenerator.AvatarFaceData> __Master__;
	List<AvatarListGenerator.AvatarFaceData> datas;

	int colCount;
	bool isInitialized;

	List<AvatarListGeneratorRow> rowsList = new List<AvatarListGeneratorRow>();

	public class AvatarFaceData {
		public Character character;
		public int displayLevel = 1;
		public int uniqueId {
			get {
				// Packs character id and level into one key, e.g. id 12 at level 2 gives 1202;
				// keys stay distinct only while displayLevel is below 100.
				return (character.characterId * 100) + displayLevel;
			}
		}
		public bool Has {
			get {
				// True when the character is owned and its display level has reached this entry's
				// level.
				return character.Has && !(character.DisplayLevel < displayLevel);
			}
		}
		public AvatarFaceData(Character _character, int _displayLevel) {
			character = _character;
			displayLevel = _displayLevel;
		}
	}

	public bool isDoneInitializeCoroutine() {
		return infiniteScroll.isDoneInitializeCoroutine;
	}

	public void Initialize(List<AvatarListGenerator.AvatarFaceData> _datas = null) {
		if (_datas == null) {
			_datas = new List<AvatarListGenerator.AvatarFaceData>();
			Dictionary<int, Character> characters = GameManager.Instance.charactersHolder.Gets(true);
			foreach (Character _character in characters.Values) {
				for (int i = 1; i <= 2; i++) {
					// Unowned characters get no entries; the check sits inside the loop, so both
					// levels are skipped.
					if (!_character.Has) {
						continue;
					}
					AvatarListGenerator.AvatarFaceData data = new AvatarListGenerator.AvatarFaceData(_character, i);
					_datas.Add(data);
				}
			}
		}

		SetMaster(_datas);
		InitializeList();
		isInitialized = true;
	}

	public void Generate(int _colCount) {
		if (!isInitialized) {
			Initialize();
		}

		colCount = _colCount;

		StartCoroutine(GenerateCroutine());
	}

	IEnumerator GenerateCroutine() {
		// On a repeat Generate, every registered row is reset and the scroll data cleared before
		// resizing.
		if (infiniteScroll.isInitialized) {
			RowsInitialize();
			infiniteScroll.ResetData();
		}

		// Rows are rounded up, e.g. 7 faces at 3 columns gives 3 rows, the last holding one face.
		infiniteScroll.Initialize(Mathf.CeilToInt((float)datas.Count / (float)colCount), 0);

		while (!infiniteScroll.isDoneInitializeCoroutine) {
			yield return null;
		}

		infiniteScroll.ShowLatestItem(0, 1);
	}
	
	void RowsInitialize() {
		foreach (AvatarListGeneratorRow row in rowsList) {
			row.Initialize();
		}
	}


	void SetMaster(List<AvatarListGenerator.AvatarFaceData> _datas) {
		__Master__ = _datas;
	}

	public UIAvatarPanel GetListItemByUniqueId(int _uniqueId) {
		UIAvatarPanel icon = null;
		foreach (AvatarListGeneratorRow row in rowsList) {
			icon = row.GetItemByUniqueId(_uniqueId);
			if (icon != null) {
				break;
			}
		}
		return icon;
	}

	public UIAvatarPanel GetListItemByData(AvatarListGenerator.AvatarFaceData _data) {
		UIAvatarPanel icon = null;
		foreach (AvatarListGeneratorRow row in rowsList) {
			icon = row.GetItemByData(_data);
			if (icon != null) {
				break;
			}
		}
		return icon;
	}

	public event Action<UIAvatarPanel, AvatarListGenerator.AvatarFaceData> onClick;
	public event Action<UIAvatarPanel, AvatarListGenerator.AvatarFaceData> onLongPress;
	public event Action<UIAvatarPanel, AvatarListGenerator.AvatarFaceData> onPostUpdateItem;

	public void AddRows(AvatarListGeneratorRow _row) {
		// A row that is already registered is ignored, so rows can call this repeatedly.
		if (rowsList.IndexOf(_row) != (-1)) {
			return;
		}
		rowsList.Add(_row);
	}

	public int GetColumnCount() {
		return colCount;
	}

	public void CallOnClickIcon(UIAvatarPanel _icon, AvatarListGenerator.AvatarFaceData _data) {
		if (onClick == null) {
			return;
		}
		onClick(_icon, _data);
	}

	public void CallOnLongPressIcon(UIAvatarPanel _icon, AvatarListGenerator.AvatarFaceData _data) {
		if (onLongPress == null) {
			return;
		}
		onLongPress(_icon, _data);
	}

	public void CallOnPostUpdateItem(UIAvatarPanel _icon, AvatarListGenerator.AvatarFaceData _data) {
		if (onPostUpdateItem == null) {
			return;
		}
		onPostUpdateItem(_icon, _data);
	}

	public List<AvatarListGenerator.AvatarFaceData> GetsData(int _rowCount) {
		List<AvatarListGenerator.AvatarFaceData> datasRow = new List<AvatarListGenerator.AvatarFaceData>();

		// Row 2 at 3 columns covers indexes 6 to 8. Indexes past the end of the list are dropped,
		// giving a short or empty last row.
		int index = _rowCount * colCount;
		for (int i = index; i < (index + colCount); i++) {
			if (i < datas.Count) {
				datasRow.Add(datas[i]);
			}
		}
		return datasRow;
	}

	public void InitializeList() {
		datas = new List<AvatarListGenerator.AvatarFaceData>(__Master__);
	}
}
}
