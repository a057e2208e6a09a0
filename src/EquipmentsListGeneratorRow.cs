/*
 * One row of the equipment infinite scroll. In Awake it registers with its generator and keeps as
 * many EquipmentIcon children as the generator's column count. When the scroll asks it to show a
 * row index, it fetches that slice from the generator, fills and shows matching icons, and hides
 * the rest. Icon clicks and long presses go to the generator, which raises its events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

namespace Saga
{
	// 装備一覧の表示コンテンツジェネレーター内の行表示
	public class EquipmentsListGeneratorRow : UIBehaviour , InfiniteScrolls.Item
	{
		[SerializeField] private EquipmentsListGenerator generator;

		private RectTransform rectTransform;
		private EquipmentIcon.DefineParts defineParts = EquipmentIcon.DefineParts.BASIC_ICON;

		// 表示される予定のアイテム一覧を含む子要素が入る
		private List<EquipmentIcon> children = new List<EquipmentIcon>();
		private List<Equipment> equipments = new List<Equipment>(); 

		protected bool m_isLayoutEnabled = true;

		/// <summary>
		/// The generator's colCount is usually still 0 here, so this provisional Initialize creates
		/// no icons; the generator's RowsInitialize builds them later.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			this.rectTransform = this.transform as RectTransform;
			this.generator.AddRows(this);

			// 仮で初期化しておく
			this.Initialize(EquipmentIcon.DefineParts.BASIC_ICON);
		}

		/// <summary>
		/// Trims or grows children to colCount. For example, with 5 children and colCount 3,
		/// children 3 and 4 are destroyed; with 2 children and colCount 4, two new icons are
		/// created.
		/// </summary>
		public void Initialize(EquipmentIcon.DefineParts _defineParts)
		{
			this.defineParts = _defineParts;

			int colCount = this.generator.GetColumnCount();

			for (int cnt = System.Math.Max(colCount, this.children.Count), i = 0; i < cnt; ++i)
			{
				// コンテンツを削る
				if (i >= colCount && i < this.children.Count)
				{
					UnityEngine.Object.Destroy(this.children[i].gameObject);
					// A null placeholder keeps the indices stable while the loop runs; the nulls
					// are removed after the loop.
					this.children[i] = null;
					continue;
				}

				// コンテンツが足りなかったら追加生成する
				if (i < this.children.Count)
				{
					continue;
				}

				// Each new icon is loaded from the resource path, parented here without keeping
				// world position, and wired to relay its actions to the generator.
				UnityEngine.Object obj = Resources.Load("UI/Blacksmith/EquipmentIcon");
				GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;
				EquipmentIcon component = go.GetComponent<EquipmentIcon>();
				component.transform.SetParent(this.transform, false);
				component.SetClickAction(delegate(EquipmentIcon _icon, Equipment _equipment)
				{
					this.generator.CallOnClickIcon(_icon, _equipment);
				});
				component.SetLongPressAction(delegate(EquipmentIcon _icon, Equipment _equipment)
				{
					this.generator.CallOnLongPressIcon(_icon, _equipment);
				});
				this.children.Add(component);
				// New icons stay hidden until UpdateItem gives them data.
				go.SetActive(false);
			}

			// 削除したindexに対するnull_listを除外する
			this.children.RemoveAll((EquipmentIcon x) => x == null);
		}

		/// <summary>
		/// count is this row's index in the scroll, and the generator turns it into a slice of up
		/// to colCount items.
		/// </summary>
		public void UpdateItem(int count)
		{
			this.equipments = this.generator.GetsEquipment(count);

			for (int i = 0; i < this.children.Count; ++i)
			{
				EquipmentIcon list_item = this.children[i];

				if (i < this.equipments.Count)
				{
					list_item.Initialize(this.equipments[i], this.defineParts, true);
					list_item.gameObject.SetActive(true);
					this.generator.CallOnPostUpdateItem(list_item, this.equipments[i]);

					// チュートリアルプレイ機能用に装備オブジェクトに自身のデータを含めた名前を付ける
					if (Tutorials.Tutorial.isPlayingUser)
					{
						// Named from equipmentId, level, skillLevel and equippedCharacterId so
						// that tutorial steps can find the object by name.
						list_item.name = this.equipments[i].equipmentId + "_" + this.equipments[i].level + "_" + this.equipments[i].skillLevel + "_" + this.equipments[i].equippedCharacterId;
					}

				}
				else
				{
					list_item.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// ユニークIDを指定して、該当する装備アイテムを取得する
		/// </summary>
		public EquipmentIcon GetItemByUniqueId(long _uniqueId)
		{
			// Finds the last item in this row with the id; if none matches, null is passed on and
			// the lookup returns null.
			Equipment equipment = null;

			foreach (Equipment _equipment in this.equipments)
			{
				if (_equipment.id != _uniqueId)
				{
					continue;
				}
				equipment = _equipment;
			}

			return this.GetItemByEquipment(equipment);
		}

		/// <summary>
		/// 装備データを指定して、該当する装備アイテムを取得する
		/// </summary>
		public EquipmentIcon GetItemByEquipment(Equipment _equipment)
		{
			// A slice index matches the child index, because UpdateItem fills children in slice
			// order.
			int listIndex = this.equipments.IndexOf(_equipment);
			if (listIndex == -1)
			{
				return null;
			}

			return (listIndex >= this.children.Count) ? null : this.children[listIndex];
		}
	}
}
