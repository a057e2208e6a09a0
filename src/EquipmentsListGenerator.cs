/*
 * Shows the player's equipment as a grid inside an infinite scroll, with sorting, filtering and
 * icon events. Initialize keeps the unfiltered list as the master (the list passed in, or every
 * item from the game's equipment holder). It restores the saved sort from encrypted prefs,
 * optionally records each item's equip state for a target character, then copies the master into a
 * working list and sorts it. Generate sets the column count and starts a coroutine that gives the
 * scroll ceil(items / columns) rows. Each row component registers itself through AddRows, pulls
 * its slice through GetsEquipment, and sends icon clicks back through the Call* methods.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Saga
{
	// 装備一覧の表示コンテンツジェネレーター
	public class EquipmentsListGenerator : MonoBehaviour
	{
		/// <summary>
		/// Saved to prefs as an int and read back by casting, so the numeric value of each member
		/// is what persists between sessions.
		/// </summary>
		public enum OrderField
		{
			SEQUENCE_ID,
			RARITY,
			LEVEL,
			PHYSICAL_ATTACK,
			PHYSICAL_DEFENCE,
			SKILL_LEVEL,
			MAGICAL_ATTACK,
			MAGICAL_DEFENCE,
			AGILITY,
			HP,
			HIT,
			DODGE,
		}

		public enum Order
		{
			ASC,
			DESC,
		}

		/// <summary>
		/// Set false by Generate and true only after the scroll has finished initializing and
		/// ShowLatestItem has run.
		/// </summary>
		public bool isDoneGenerateCoroutine { get; private set; }
		[SerializeField] public InfiniteScrollEquipment infiniteScroll;
		[SerializeField] private GameObject goNoEquipment;

		private RectTransform rectTransform;
		/// <summary>
		/// Rows add themselves here from their Awake through AddRows, so this list grows as row
		/// objects come alive rather than being built by this class.
		/// </summary>
		private List<EquipmentsListGeneratorRow> rowsList = new List<EquipmentsListGeneratorRow>();
		private EquipmentIcon.DefineParts defineParts = EquipmentIcon.DefineParts.BASIC_ICON;

		/// <summary>
		/// Unfiltered source list; equipments is the working copy that sorting and the Select*
		/// filters change in place, and InitializeList restores it from here.
		/// </summary>
		private List<Equipment> __equipmentsMaster__;
		private List<Equipment> equipments;
		/// <summary>
		/// Set only by Generate, so it is 0 until then: GetsEquipment returns empty lists and rows
		/// created earlier build no icons.
		/// </summary>
		private int colCount;
		private bool isFitParent = true;
		/// <summary>
		/// Stays null unless the "equipment_preset" feature is open and a target character was
		/// given; when it is set, every sort first puts equipable items ahead of the rest.
		/// </summary>
		private Dictionary<long, Equipment.EquipableState> equipmentStateDict;

		private OrderField orderField;
		private Order order;

		/// <summary>
		/// Lets Generate run Initialize with default arguments when no caller has initialized
		/// first.
		/// </summary>
		private bool isInitialized = false;

		private const string PREFS_SORT_ORDER_FIELD_KEY = "prefs_equip_sort_orderfield_key";
		private const string PREFS_SORT_ORDER_KEY = "prefs_equip_sort_order_key";

		/// <summary>
		/// Read by Initialize and Generate, so it must be set before those calls to take effect.
		/// </summary>
		public void SetFitParent(bool _bool)
		{
			this.isFitParent = _bool;
		}

		public bool isDoneInitializeCoroutine()
		{
			return infiniteScroll.isDoneInitializeCoroutine;
		}

		/// <summary>
		/// With no saved prefs, orderField and order keep their default values, SEQUENCE_ID and
		/// ASC. The ask/desc objects are toggled only when a saved order exists and both objects
		/// are given.
		/// </summary>
		public void Initialize(EquipmentIcon.DefineParts _defineParts = EquipmentIcon.DefineParts.BASIC_ICON, List<Equipment> _equipments = null, Text _text = null, GameObject _askObject = null, GameObject _descObject = null, Character _targetChara = null)
		{
			this.defineParts = _defineParts;
			this.rectTransform = this.transform as RectTransform;

			// Restores the last sort field chosen through SortWithGenerate.
			if(EncryptedPlayerPrefs.HasKey(PREFS_SORT_ORDER_FIELD_KEY))
			{
				this.orderField = (OrderField)(EncryptedPlayerPrefs.GetInt(PREFS_SORT_ORDER_FIELD_KEY));
			}

			// The label is filled even when no field was saved, in which case it shows the default
			// field's text.
			if(_text != null)
			{
				_text.text = getOnSortText(this.orderField);
			}

			if(EncryptedPlayerPrefs.HasKey(PREFS_SORT_ORDER_KEY))
			{
				this.order = (Order)(EncryptedPlayerPrefs.GetInt(PREFS_SORT_ORDER_KEY));

				if(_askObject != null && _descObject != null && this.order == Order.ASC)
				{
					_askObject.SetActive(true);
					_descObject.SetActive(false);
				}
				else if(_askObject != null && _descObject != null && this.order == Order.DESC)
				{
					_askObject.SetActive(false);
					_descObject.SetActive(true);
				}
			}

			// 初期化
			if (_equipments == null)
			{
				// With no list supplied, the master is built from every value in the equipment
				// holder.
				_equipments = new List<Equipment>();
				foreach (KeyValuePair<long, Equipment> kp in GameManager.Instance.equipmentHolder.Gets())
				{
					_equipments.Add(kp.Value);
				}
			}
			// Stores the reference only; InitializeList makes the working copy that sorts and
			// filters change.
			SetMaster(_equipments);

			this.equipmentStateDict = null;
			// If the same id appears twice, the later item's state overwrites the earlier one.
			if (GameManager.GetFeature().IsOpened("equipment_preset") && _targetChara != null) {
				this.equipmentStateDict = new Dictionary<long, Equipment.EquipableState>();
				for (int i = 0; i < _equipments.Count; i++) {
					Equipment e = _equipments[i];
					if (e != null) {
						Equipment.EquipableState state = Equipment.ValidEquipableStatus(e, _targetChara);
						if (!this.equipmentStateDict.ContainsKey(e.id)) {
							this.equipmentStateDict.Add(e.id, state);
						} else {
							this.equipmentStateDict[e.id] = state;
						}
					}
				}
			}

			// Must run before Sort, because Sort reorders this.equipments, which InitializeList
			// creates.
			InitializeList();
			if (this.isFitParent)
			{
				this.FitParent();
			}
			// Applies the restored field and order without saving them again.
			this.Sort(this.orderField, this.order);

			this.isInitialized = true;
		}

		// _colCount: 1行に生成する列の数
		public void Generate(int _colCount)
		{
			this.isDoneGenerateCoroutine = false;

			// On later calls only the size refresh runs; the master and working lists are left as
			// they are.
			if(!this.isInitialized)
			{
				Initialize(EquipmentIcon.DefineParts.BASIC_ICON);
			}
			else
			{
				if (this.isFitParent)
				{
					this.FitParent();
				}
			}

			this.colCount = _colCount;
			// Shows the placeholder object when filters or the source have left nothing to
			// display.
			this.ShowNoEquipment(this.equipments.Count == 0);
			StartCoroutine(GenerateCroutine());
		}

		/// <summary>
		/// If the scroll was already set up, rows rebuild their icons for the new column count and
		/// defineParts before the data is reset. The row count rounds up, for example 10 items at 4
		/// columns gives ceil(2.5) = 3 rows, and the last row shows 2 icons.
		/// </summary>
		IEnumerator GenerateCroutine()
		{
			if (this.infiniteScroll.isInitialized)
			{
				// 既に初期化されていたら表示系のみ再生成する
				this.RowsInitialize();
				this.infiniteScroll.ResetDataEquipment();
			}
			
			this.infiniteScroll.Initialize(Mathf.CeilToInt(this.equipments.Count / (float)this.colCount), 0);

			// Waits one frame at a time until the scroll reports that its own initialization has
			// finished.
			while(!this.infiniteScroll.isDoneInitializeCoroutine)
			{
				yield return null;
			}

			this.infiniteScroll.ShowLatestItem();
			this.isDoneGenerateCoroutine = true;
		}

		/// <summary>
		/// Each row destroys or creates icons until it has exactly colCount of them.
		/// </summary>
		private void RowsInitialize()
		{
			foreach (EquipmentsListGeneratorRow row in rowsList)
			{
				row.Initialize(this.defineParts);
			}
		}

		/// マスター化する
		private void SetMaster(List<Equipment> _equipments)
		{
			this.__equipmentsMaster__ = _equipments;
		}

		/// 親要素をはみ出さないように調整する
		private void FitParent()
		{
			// Makes this rect's sizeDelta equal to the parent's current width and height.
			RectTransform parentRect = this.transform.parent.transform as RectTransform;
			this.rectTransform.sizeDelta = new Vector2(parentRect.rect.width, parentRect.rect.height);
		}

		/// <summary>
		/// Returns 0 when there is no state dictionary or either id is missing from it, so the
		/// caller falls through to the field comparison. Otherwise EQUIPABLE and the two
		/// RESTRICT_*_LIMIT states count as 0 and all other states as 1. For example, A not
		/// equipable (1) against B equipable (0) gives 1, so A goes after B. The same grouping
		/// applies for both ascending and descending sorts.
		/// </summary>
		private int GenerateSortCategory(Equipment _equipA, Equipment _equipB, Order _order) {
			if (this.equipmentStateDict == null || !this.equipmentStateDict.ContainsKey(_equipA.id) || !this.equipmentStateDict.ContainsKey(_equipB.id)) {
				return 0;
			}
			var _stateEquipA = this.equipmentStateDict[_equipA.id];
			var _stateEquipB = this.equipmentStateDict[_equipB.id];

			// OKなものが前に来るようにした
			var statusA = (_stateEquipA == Equipment.EquipableState.EQUIPABLE || _stateEquipA == Equipment.EquipableState.RESTRICT_SAME_EQUIP_LIMIT || _stateEquipA == Equipment.EquipableState.RESTRICT_SKIN_LIMIT) ? 0 : 1;
			var statusB = (_stateEquipB == Equipment.EquipableState.EQUIPABLE || _stateEquipB == Equipment.EquipableState.RESTRICT_SAME_EQUIP_LIMIT || _stateEquipB == Equipment.EquipableState.RESTRICT_SKIN_LIMIT) ? 0 : 1;
			return statusA - statusB;
		}

		/// <summary>
		/// ユニークIDを指定して、対応する装備アイテムを取得する
		/// </summary>
		public EquipmentIcon GetListItemByUniqueId(long _uniqueId)
		{
			// Returns the icon from the first row whose current slice holds the id, or null if
			// none does.
			EquipmentIcon icon = null;
			foreach (EquipmentsListGeneratorRow row in rowsList)
			{
				icon = row.GetItemByUniqueId(_uniqueId);
				if (icon != null)
				{
					break;
				}
			}
			return icon;
		}

		/// <summary>
		/// 装備データを指定して、対応する装備アイテムを取得する
		/// </summary>
		public EquipmentIcon GetListItemByEquipment(Equipment _equipment)
		{
			EquipmentIcon icon = null;
			foreach (EquipmentsListGeneratorRow row in rowsList)
			{
				icon = row.GetItemByEquipment(_equipment);
				if (icon != null)
				{
					break;
				}
			}
			return icon;
		}

		/// <summary>
		/// Raised through CallOnClickIcon by the click action each row gives its icons.
		/// </summary>
		public event System.Action<EquipmentIcon, Equipment> onClick;

		public event System.Action<EquipmentIcon, Equipment> onLongPress;

		/// <summary>
		/// Raised by a row after each icon is filled in UpdateItem.
		/// </summary>
		public event System.Action<EquipmentIcon, Equipment> onPostUpdateItem;

		/// <summary>
		/// A row is never registered twice, even if it calls this more than once.
		/// </summary>
		public void AddRows(EquipmentsListGeneratorRow _row)
		{
			if (this.rowsList.IndexOf(_row) != -1)
			{
				return;
			}
			this.rowsList.Add(_row);
		}

		public int GetColumnCount()
		{
			return this.colCount;
		}

		/// <summary>
		/// Without a subscriber the click is dropped rather than raising a null delegate.
		/// </summary>
		public void CallOnClickIcon(EquipmentIcon _icon, Equipment _equipment)
		{
			if (this.onClick == null)
			{
				return;
			}
			this.onClick(_icon, _equipment);
		}

		public void CallOnLongPressIcon(EquipmentIcon _icon, Equipment _equipment)
		{
			if (this.onLongPress == null)
			{
				return;
			}
			this.onLongPress(_icon, _equipment);
		}

		public void CallOnPostUpdateItem(EquipmentIcon _icon, Equipment _equipment)
		{
			if (this.onPostUpdateItem == null)
			{
				return;
			}
			this.onPostUpdateItem(_icon, _equipment);
		}

		/// 指定された行数から、colcount分の装備データを返す
		public List<Equipment> GetsEquipment(int _rowCount)
		{
			List<Equipment> list = new List<Equipment>();

			int offset = _rowCount * this.colCount;
			for (int i = offset; i < offset + this.colCount; ++i)
			{
				if (i >= equipments.Count)
				{
					break;
				}
				list.Add(equipments[i]);
			}
			return list;
		}

		/// <summary>
		/// ソート/絞り込みポップアップを表示する
		/// </summary>
		public void ShowSortPopup(Transform _transform = null, Text _text = null, Action<OrderField, Order> _sortedCallback = null)
		{
            // SortWithGenerate is subscribed before _sortedCallback, so the list is saved,
            // re-sorted and regenerated before the caller's callback runs.
            EquipmentSortSettingPopup popupWin = EquipmentSortSettingPopup.Show();
            popupWin.SetContents	(this.orderField, 
									this.order,
									_text != null ? _text : null);

	        popupWin.onSort += this.SortWithGenerate;
			if (_sortedCallback != null) popupWin.onSort += _sortedCallback;

            // With no transform given, the popup is placed under this generator's parent.
            popupWin.transform.SetParent(_transform != null ? _transform : this.transform.parent, false);
		}

		/// <summary>
		/// Throws away all filters and the current order, so callers must Sort again afterwards.
		/// </summary>
		public void InitializeList()
		{
			this.equipments = new List<Equipment>(this.__equipmentsMaster__);
		}

		/// <summary>
		/// Records the field and order so that SortAsc, SortDesc and SortWithGenerate(int) reuse
		/// them, but neither saves them to prefs nor regenerates the display.
		/// </summary>
		public void Sort(OrderField _orderField, Order _order)
		{
			this.orderField = _orderField;
			this.order = _order;

			switch(_orderField)
			{
			case OrderField.SEQUENCE_ID:
				if(_order == Order.ASC) this.OrderBySequentialIdAsc();
				else					this.OrderBySequentialIdDesc();
				break;

			case OrderField.RARITY:
				if(_order == Order.ASC) this.OrderByStarAsc();
				else					this.OrderByStarDesc();
				break;

			case OrderField.LEVEL:
				if(_order == Order.ASC) this.OrderByLevelAsc();
				else					this.OrderByLevelDesc();
				break;

			case OrderField.PHYSICAL_ATTACK:
				if(_order == Order.ASC) this.OrderByPhysicalAttackAsc();
				else					this.OrderByPhysicalAttackDesc();
				break;

			case OrderField.PHYSICAL_DEFENCE:
				if(_order == Order.ASC) this.OrderByPhysicalDefenceAsc();
				else					this.OrderByPhysicalDefenceDesc();
				break;

			case OrderField.SKILL_LEVEL:
				if(_order == Order.ASC) this.OrderBySkillLevelAsc();
				else					this.OrderBySkillLevelDesc();
				break;

			case OrderField.MAGICAL_ATTACK:
				if(_order == Order.ASC) this.OrderByMagicalAttackAsc();
				else					this.OrderByMagicalAttackDesc();
				break;

			case OrderField.MAGICAL_DEFENCE:
				if(_order == Order.ASC) this.OrderByMagicalDefenceAsc();
				else					this.OrderByMagicalDefenceDesc();
				break;

			case OrderField.AGILITY:
				if(_order == Order.ASC) this.OrderByAgilityAsc();
				else					this.OrderByAgilityDesc();
				break;

			case OrderField.HP:
				if(_order == Order.ASC) this.OrderByHPAsc();
				else					this.OrderByHPDesc();
				break;

			case OrderField.HIT:
				if(_order == Order.ASC) this.OrderByHitAsc();
				else					this.OrderByHitDesc();
				break;

			case OrderField.DODGE:
				if(_order == Order.ASC) this.OrderByDodgeAsc();
				else					this.OrderByDodgeDesc();
				break;

			}
		}

		/// <summary>
		/// Keeps the current field and switches only the direction.
		/// </summary>
		public void SortAsc()
		{
			this.SortWithGenerate(this.orderField, Order.ASC);
		}

		public void SortDesc()
		{
			this.SortWithGenerate(this.orderField, Order.DESC);
		}

		/// <summary>
		/// Saves the choice so that the next Initialize restores it, then sorts and regenerates
		/// with the stored column count.
		/// </summary>
		public void SortWithGenerate(OrderField _orderField, Order _order)
		{
			// ソートの順番を保持しておく
			EncryptedPlayerPrefs.SetInt(PREFS_SORT_ORDER_FIELD_KEY, _orderField.ToInt());
			EncryptedPlayerPrefs.SetInt(PREFS_SORT_ORDER_KEY, _order.ToInt());
			EncryptedPlayerPrefs.Save();

			this.Sort(_orderField, _order);
			this.Generate(colCount);
		}

		/// <summary>
		/// Re-applies the current field and order without saving them, then regenerates with the
		/// stored colCount.
		/// </summary>
		public void SortWithGenerate(int _colCount)
		{
			this.Sort(this.orderField, this.order);
			this.Generate(colCount);
		}

		/// <summary>
		/// ソート条件が一致した時に呼び出される共通ソートロジック
		/// </summary>
		private int OrderByCommon(Equipment _equipmentA, Equipment _equipmentB)
		{
			if(_equipmentA.star == _equipmentB.star)
			{
				// 入手番号
				if(_equipmentA.equipmentId  == _equipmentB.equipmentId) return (int)(_equipmentA.id - _equipmentB.id);
				// 図鑑順
				else													return _equipmentA.equipmentId - _equipmentB.equipmentId;
			}
			else
				return _equipmentA.star - _equipmentB.star;		// 星
		}

		/// <summary>
		/// Equip state comes first, then star. On a tie OrderByCommon also finds equal stars, so
		/// the order falls to equipmentId and then id, both reversed.
		/// </summary>
		public void OrderByStarDesc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.DESC);
					if (generate != 0) {
						return generate;
					}

					var star = b.star - a.star;
					if (star == 0) star = this.OrderByCommon(b, a);
					return star;
				});
		}

		public void OrderByStarAsc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.ASC);
					if (generate != 0) {
						return generate;
					}

					var star = a.star - b.star;
					if (star == 0) star = this.OrderByCommon(a, b);
					return star;
				});
		}

		// 入手番号での降り順
		public void OrderBySequentialIdDesc()
		{
			// Orders by id alone after the equip-state grouping; ids are never equal across
			// distinct items.
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.DESC);
					if (generate != 0) {
						return generate;
					}

					return (int)(b.id - a.id);
				});
		}

		// 入手番号での昇り順
		public void OrderBySequentialIdAsc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.ASC);
					if (generate != 0) {
						return generate;
					}

					return (int)(a.id - b.id);
				});
		}

		// レベルでの降り順
		public void OrderByLevelDesc()
		{
			// Ties in level fall back to OrderByCommon with arguments swapped, so the tie order is
			// also descending.
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.DESC);
					if (generate != 0) {
						return generate;
					}

					var level = b.level - a.level;
					if (level == 0) level = this.OrderByCommon(b, a);
					return level;
				});
		}

		// レベルでの昇り順
		public void OrderByLevelAsc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.ASC);
					if (generate != 0) {
						return generate;
					}

					var level = a.level - b.level;
					if (level == 0) level = this.OrderByCommon(a, b);
					return level;
				});
		}

		public void OrderBySkillLevelDesc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.DESC);
					if (generate != 0) {
						return generate;
					}

					var skillLevel = b.skillLevel - a.skillLevel;
					if (skillLevel == 0) skillLevel = this.OrderByCommon(b, a);
					return skillLevel;
				});
		}

		public void OrderBySkillLevelAsc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.ASC);
					if (generate != 0) {
						return generate;
					}

					var skillLevel = a.skillLevel - b.skillLevel;
					if (skillLevel == 0) skillLevel = this.OrderByCommon(a, b);
					return skillLevel;
				});
		}

		public void OrderByPhysicalAttackDesc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.DESC);
					if (generate != 0) {
						return generate;
					}

					// Compares the int conversions of the parameter values; values that convert to
					// the same int go to OrderByCommon.
					var physicalAttack = (int)b.parameter.physicalAttack - (int)a.parameter.physicalAttack;
					if (physicalAttack == 0) physicalAttack = this.OrderByCommon(b, a);
					return physicalAttack;
				});
		}

		public void OrderByPhysicalAttackAsc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.ASC);
					if (generate != 0) {
						return generate;
					}

					var physicalAttack = (int)a.parameter.physicalAttack - (int)b.parameter.physicalAttack;
					if (physicalAttack == 0) physicalAttack = this.OrderByCommon(a, b);
					return physicalAttack;
				});
		}

		public void OrderByPhysicalDefenceDesc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.DESC);
					if (generate != 0) {
						return generate;
					}

					var physicalDefense = (int)b.parameter.physicalDefense - (int)a.parameter.physicalDefense;
					if (physicalDefense == 0) physicalDefense = this.OrderByCommon(b, a);
					return physicalDefense;
				});
		}

		public void OrderByPhysicalDefenceAsc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.ASC);
					if (generate != 0) {
						return generate;
					}

					var physicalDefense = (int)a.parameter.physicalDefense - (int)b.parameter.physicalDefense;
					if (physicalDefense == 0) physicalDefense = this.OrderByCommon(a, b);
					return physicalDefense;
				});
		}

		public void OrderByMagicalAttackDesc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.DESC);
					if (generate != 0) {
						return generate;
					}

					var magicAttack = (int)b.parameter.magicAttack - (int)a.parameter.magicAttack;
					if (magicAttack == 0) magicAttack = this.OrderByCommon(b, a);
					return magicAttack;
				});
		}

		public void OrderByMagicalAttackAsc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.ASC);
					if (generate != 0) {
						return generate;
					}

					var magicAttack = (int)a.parameter.magicAttack - (int)b.parameter.magicAttack;
					if (magicAttack == 0) magicAttack = this.OrderByCommon(a, b);
					return magicAttack;
				});
		}

		public void OrderByMagicalDefenceDesc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.DESC);
					if (generate != 0) {
						return generate;
					}

					var magicDefense = (int)b.parameter.magicDefense - (int)a.parameter.magicDefense;
					if (magicDefense == 0) magicDefense = this.OrderByCommon(b, a);
					return magicDefense;
				});
		}

		public void OrderByMagicalDefenceAsc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.ASC);
					if (generate != 0) {
						return generate;
					}

					var magicDefense = (int)a.parameter.magicDefense - (int)b.parameter.magicDefense;
					if (magicDefense == 0) magicDefense = this.OrderByCommon(a, b);
					return magicDefense;
				});
		}

		public void OrderByAgilityDesc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.DESC);
					if (generate != 0) {
						return generate;
					}

					var agility = (int)b.parameter.agility - (int)a.parameter.agility;
					if (agility == 0) agility = this.OrderByCommon(b, a);
					return agility;
				});
		}

		public void OrderByAgilityAsc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.ASC);
					if (generate != 0) {
						return generate;
					}

					var agility = (int)a.parameter.agility - (int)b.parameter.agility;
					if (agility == 0) agility = this.OrderByCommon(a, b);
					return agility;
				});
		}

		public void OrderByHPDesc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.DESC);
					if (generate != 0) {
						return generate;
					}

					var hp = (int)b.parameter.hp - (int)a.parameter.hp;
					if (hp == 0) hp = this.OrderByCommon(b, a);
					return hp;
				});
		}

		public void OrderByHPAsc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.ASC);
					if (generate != 0) {
						return generate;
					}

					var hp = (int)a.parameter.hp - (int)b.parameter.hp;
					if (hp == 0) hp = this.OrderByCommon(a, b);
					return hp;
				});
		}

		public void OrderByHitDesc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.DESC);
					if (generate != 0) {
						return generate;
					}

					var hit = (int)b.parameter.hit - (int)a.parameter.hit;
					if (hit == 0) hit = this.OrderByCommon(b, a);
					return hit;
				});
		}

		public void OrderByHitAsc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.ASC);
					if (generate != 0) {
						return generate;
					}

					var hit = (int)a.parameter.hit - (int)b.parameter.hit;
					if (hit == 0) hit = this.OrderByCommon(a, b);
					return hit;
				});
		}

		public void OrderByDodgeDesc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.DESC);
					if (generate != 0) {
						return generate;
					}

					var dodge = (int)b.parameter.dodge - (int)a.parameter.dodge;
					if (dodge == 0) dodge = this.OrderByCommon(b, a);
					return dodge;
				});
		}

		public void OrderByDodgeAsc()
		{
			this.equipments.Sort((Equipment a, Equipment b) =>
				{
					var generate = GenerateSortCategory(a, b, Order.ASC);
					if (generate != 0) {
						return generate;
					}

					var dodge = (int)a.parameter.dodge - (int)b.parameter.dodge;
					if (dodge == 0) dodge = this.OrderByCommon(a, b);
					return dodge;
				});
		}

		/// <summary>
		/// Keeps only items whose equipmentType is 1. Filters stack on the already sorted working
		/// list and do not regenerate the display, so Generate must follow.
		/// </summary>
		public void SelectGear()
		{
			this.equipments.RemoveAll((Equipment x) => { return x.equipmentType != 1; });
			this.ShowNoEquipment(this.equipments.Count == 0);
		}

		public void SelectAccessory()
		{
			// Keeps only items whose equipmentType is 2, and like the other filters it does not
			// regenerate.
			this.equipments.RemoveAll((Equipment x) => { return x.equipmentType != 2; });
			this.ShowNoEquipment(this.equipments.Count == 0);
		}

		public void SelectSkin(Character _character)
		{
			// Keeps only skins whose characterRestrictions equals the given character's
			// characterId.
			this.equipments.RemoveAll((Equipment x) => { return (!x.isSkin) || (x.characterRestrictions != _character.characterId); });
			this.ShowNoEquipment(this.equipments.Count == 0);
		}

		// 進化素材一覧表示用の絞り作用する関数
		public void SelectMaterialsForEvolution(Equipment _equipment)
		{
			// Keeps an item only if it has the same star and equipmentType as the given one, and
			// either the same equipmentId or a materialType of 2. The given item passes its own
			// test, so it stays if it is in the list.
			this.equipments.RemoveAll((Equipment x) => { return ((x.equipmentId != _equipment.equipmentId && x.materialType != 2) || x.star != _equipment.star || x.equipmentType != _equipment.equipmentType); });
			this.ShowNoEquipment(this.equipments.Count == 0);
		}

		/// <summary>
		/// The placeholder object is optional; with none assigned, this does nothing.
		/// </summary>
		private void ShowNoEquipment(bool _bool)
		{
			if (this.goNoEquipment != null)
			{
				this.goNoEquipment.SetActive(_bool);
			}
		}

		public Transform GetScrollContens()
		{
			return this.infiniteScroll.transform;
		}

		/// <summary>
		/// Static so that other screens, such as the sort popup, can label a field without an
		/// instance; a value not listed returns an empty string.
		/// </summary>
		public static string getOnSortText(OrderField _orderField)
		{
			string orderText = string.Empty;

			switch(_orderField)
			{
			case OrderField.SEQUENCE_ID:			orderText = I18n.Instance.t("order_by_getting");			break;
			case OrderField.RARITY:					orderText = I18n.Instance.t("rarity", "blacksmith");		break;
			case OrderField.LEVEL:					orderText = I18n.Instance.t("level");						break;
			case OrderField.PHYSICAL_ATTACK:		orderText = I18n.Instance.t("physical_attack");				break;
			case OrderField.PHYSICAL_DEFENCE:		orderText = I18n.Instance.t("physical_defence");			break;
			case OrderField.SKILL_LEVEL:			orderText = I18n.Instance.t("skill_lv", "blacksmith");		break;
			case OrderField.MAGICAL_ATTACK:			orderText = I18n.Instance.t("magical_attack");				break;
			case OrderField.MAGICAL_DEFENCE:		orderText = I18n.Instance.t("magical_defence");				break;
			case OrderField.AGILITY:				orderText = I18n.Instance.t("agility");						break;
			case OrderField.HP:						orderText = I18n.Instance.t("hp");							break;
			case OrderField.HIT:					orderText = I18n.Instance.t("hit");							break;
			case OrderField.DODGE:					orderText = I18n.Instance.t("dodge");						break;
			}

			return orderText;
		}
	}
}
