/*
 * Manages one row of avatar icon panels in an infinite scroll. On Awake it registers with the
 * generator and creates one panel per column from a prefab, sending each click back to the
 * generator. UpdateItem asks the generator for the data for a given index, fills and shows panels
 * that have data, and hides the rest. Lookups find a panel by matching its data's position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using Saga.InfiniteScrolls;

namespace Saga
{
	public class AvatarListGeneratorRow : UIBehaviour, InfiniteScrolls.Item
	{
		[SerializeField] private AvatarListGenerator generator;

		[SerializeField] private GameObject basePrefab;
		private List<UIAvatarPanel> children = new List<UIAvatarPanel>();
		private List<AvatarListGenerator.AvatarFaceData> datas = new List<AvatarListGenerator.AvatarFaceData>();

		private void Awake()
		{
			this.generator.AddRows(this);
			this.Initialize();
		}

		public void Initialize()
		{
			var targetSize = this.generator.GetColumnCount();
			// Looping to the larger count lets one pass both remove extra panels and add missing
			// ones; for example, 3 columns with 5 panels destroys panels 3 and 4.
			var max = Mathf.Max(targetSize, this.children.Count);

			for (var i = 0; i < max; i++)
			{
				if (targetSize <= i && targetSize < this.children.Count)
				{
					Destroy(this.children[i].gameObject);
					// Nulling keeps indices stable during the loop, and the nulls are removed
					// afterward.
					this.children[i] = null;

					continue;
				}

				if (i < this.children.Count) continue;

				var instance = Instantiate(this.basePrefab);
				var component = instance.GetComponent<UIAvatarPanel>();
				component.transform.SetParent(this.transform, false);
				component.SetClickAction((_icon, _data) =>
                {
                    this.generator.CallOnClickIcon(_icon, _data);
                });
				this.children.Add(component);
			}

			this.basePrefab.SetActive(false);

			this.children.RemoveAll(x => x == null);
		}

		public void UpdateItem(int count)
		{
			this.datas = this.generator.GetsData(count);

			for (var i = 0; i < this.children.Count; i++)
			{
				var icon = this.children[i];
				if (i < this.datas.Count)
				{
					icon.SetCharacter(this.datas[i]);
					icon.gameObject.SetActive(true);
					this.generator.CallOnPostUpdateItem(icon, this.datas[i]);
				}
				else
				{
					icon.gameObject.SetActive(false);
				}
			}
		}

		public UIAvatarPanel GetItemByUniqueId(int _uniqueId)
		{
			AvatarListGenerator.AvatarFaceData data = null;

			foreach (var d in datas)
			{
				// If several entries share the id, the last match is used; if none match, data
				// stays null.
				if (d.uniqueId != _uniqueId) continue;

				data = d;
			}

			return this.GetItemByData(data);
		}

		public UIAvatarPanel GetItemByData(AvatarListGenerator.AvatarFaceData _data)
		{
			var index = this.datas.IndexOf(_data);
			if (index == -1) return null;
			// Panels and data are paired by list position.
			return index < this.children.Count ? this.children[index] : null;
		}
	}
}
