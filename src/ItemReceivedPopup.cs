/*
 * Shows a modal popup listing received rewards, after turning stash records, int dictionaries or
 * object dictionaries into ReceivedItem values. The public Show overloads convert their input and
 * pass it to the ReceivedItem overload. That overload picks a size, creates the popup through the
 * base Create factory, fills it and parents it. SetContents loads the "UI/Popup/ItemReceived"
 * prefab, hands the items to ItemReceivedPopupUIView and wires the OK, quest and blacksmith
 * buttons, each of which ends in Hide. Hide shows GameManager's conversion list, runs any callback
 * set through SetCloseAction, then closes the base popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using Saga;

namespace Saga
{
	public class ItemReceivedPopup : Popup
	{
		/// <summary>
		/// The view component found on the instantiated prefab in SetContents. It decides the
		/// layout and which optional buttons are visible.
		/// </summary>
		private ItemReceivedPopupUIView itemReceivedPopupUIView = null;

		/// <summary>
		/// Set by SetCloseAction and invoked inside Hide, after the conversion list is shown and
		/// before base.Hide. Null means nothing extra runs.
		/// </summary>
		private Action onCloseAction = null;

		/// <summary>
		/// A null list returns null and creates no popup. Passes _isStash as true, which fixes the
		/// width at 720 and adds the stash line to a multi-item title.
		/// </summary>
		public static ItemReceivedPopup Show(List<StashData> _items, Transform _parent, int _state = 1, List<int> _converted = null)
		{
			if(_items == null)
			{
				return null;
			}
			List<ReceivedItem> list = new List<ReceivedItem>();
			for(int i = 0; i < _items.Count; i++)
			{
				list.Add(new ReceivedItem(_items[i]));
			}
			return Show(list, _parent, _state, true, _converted);
		}

		/// <summary>
		/// Each dictionary copies only the keys it contains, so an entry with no "content_type"
		/// keeps ContentType 0.
		/// </summary>
		public static ItemReceivedPopup Show(List<Dictionary<string, int>> _items, Transform _parent, int _state = 1, List<int> _converted = null)
		{
			if(_items == null)
			{
				return null;
			}
			List<ReceivedItem> list = new List<ReceivedItem>();
			for(int i = 0; i < _items.Count; i++)
			{
				list.Add(new ReceivedItem(_items[i]));
			}
			return Show(list, _parent, _state, false, _converted);
		}

		/// <summary>
		/// Object-valued dictionaries also accept the alternate keys "item_id", "amount" and "star"
		/// (see the matching ReceivedItem constructor).
		/// </summary>
		public static ItemReceivedPopup Show(List<Dictionary<string, object>> _items, Transform _parent, int _state = 1, List<int> _converted = null)
		{
			if(_items == null)
			{
				return null;
			}
			List<ReceivedItem> list = new List<ReceivedItem>();
			for(int i = 0; i < _items.Count; i++)
			{
				list.Add(new ReceivedItem(_items[i]));
			}
			return Show(list, _parent, _state, false, _converted);
		}

		/// <summary>
		/// Unlike the other overloads, _items is read before any null check, so it must not be
		/// null. Size example: 3 items give 720x540, while 0 or 1 item gives 640x480. A single
		/// stash item gives 720x480, because _isStash overrides only the width.
		/// </summary>
		public static ItemReceivedPopup Show(List<ReceivedItem> _items, Transform _parent, int _state = 1, bool _isStash = false, List<int> _converted = null)
		{
			float width = 720f;
			float height = 540f;
			if(_items.Count <= 1)
			{
				width = 640f;
				height = 480f;
			}
			if(_isStash)
			{
				width = 720f;
			}

			// Create returns the base Popup type. The lambda adds this component to the new
			// GameObject, so the cast yields an ItemReceivedPopup.
			ItemReceivedPopup popup = Create(width, height, (GameObject _gameObject) =>
			{
				return _gameObject.AddComponent<ItemReceivedPopup>();
			}) as ItemReceivedPopup;
			// Passing false to SetParent keeps the popup's local layout values instead of
			// preserving its world position.
			popup.SetContents(_items, _state, _isStash, _converted);
			popup.transform.SetParent(_parent, false);
			return popup;
		}

		private void SetContents(List<ReceivedItem> _items, int _state, bool _isStash, List<int> _converted = null)
		{
			// The prefab must contain ItemReceivedPopupUIView and the children Buttons/ButtonOk,
			// Buttons/ButtonQuest and Buttons/ButtonBlacksmith. Otherwise the Find or GetComponent
			// results below are null and the next member access throws.
			GameObject itemReceived = Instantiate(Resources.Load<GameObject>("UI/Popup/ItemReceived")) as GameObject;
			itemReceived.transform.SetParent(this.contents.transform, false);

			this.itemReceivedPopupUIView = itemReceived.GetComponent<ItemReceivedPopupUIView>();
			// Initialize also decides whether the quest and blacksmith buttons are active.
			// Listeners are added to all three buttons here regardless.
			this.itemReceivedPopupUIView.Initialize(_items, _state, _isStash, _converted);

			Button buttonOk = itemReceived.transform.Find("Buttons/ButtonOk").GetComponent<Button>();
			buttonOk.onClick.AddListener(() =>
			{
				SoundPlayer.Instance.PlayButtonOK();
				this.Hide();
			});

			//クエスト遷移用ボタン追加刷新
			Button btnQuest = itemReceived.transform.Find("Buttons/ButtonQuest").GetComponent<Button>();
			// The quest scene load is requested first and Hide runs afterwards, so the conversion
			// list and close callback still fire on this path.
			btnQuest.onClick.AddListener(() =>
			{
				SoundPlayer.Instance.PlayButtonOK();
				SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_MAP);
				this.Hide();
			});

			Button btnBlacksmith = itemReceived.transform.Find("Buttons/ButtonBlacksmith").GetComponent<Button>();
			btnBlacksmith.onClick.AddListener(() =>
			{
				SoundPlayer.Instance.PlayButtonOK();
				SceneManager.Instance.LoadScene(SceneManager.SceneId.BLACKSMITH);
				this.Hide();
			});
		}

		public void SetCloseAction(Action _action)
		{
			this.onCloseAction = _action;
		}

        /// <summary>
        /// The order is fixed: conversion list first, then the optional callback, then the base
        /// close.
        /// </summary>
        public override void Hide()
        {
			GameManager.GetConvertResourceInfo().ShowConvertList();
			if(this.onCloseAction != null)
			{
				this.onCloseAction();
			}
			base.Hide();
		}
	}

	/// <summary>
	/// A plain value holder whose private setters make it unchangeable once constructed. Fields not
	/// supplied stay 0, except that the explicit-value constructor defaults EquipmentType to 1.
	/// </summary>
	[Serializable]
	public class ReceivedItem
	{
		public int ContentId { get; private set; }
		public int ContentAmount { get; private set; }
		public int ContentType { get; private set; }
		public int ContentStar { get; private set; }
		public int EquipmentType { get; private set; }

		public ReceivedItem(int _contentId, int _contentAmount, int _contentType, int _contentStar = 0, int _equipmentType = 1)
		{
			this.ContentId = _contentId;
			this.ContentAmount = _contentAmount;
			this.ContentType = _contentType;
			this.ContentStar = _contentStar;
			this.EquipmentType = _equipmentType;
		}

		/// <summary>
		/// Missing keys leave their property at 0, including EquipmentType, unlike the explicit
		/// constructor's default of 1.
		/// </summary>
		public ReceivedItem(Dictionary<string, int> _data)
		{
			if( _data.ContainsKey("content_id") )
				this.ContentId = _data["content_id"];
			
			if( _data.ContainsKey("content_amount") )
				this.ContentAmount = _data["content_amount"];
			
			if( _data.ContainsKey("content_type") )
				this.ContentType = _data["content_type"];
			
			if( _data.ContainsKey("content_star") )
				this.ContentStar = _data["content_star"];

			if( _data.ContainsKey("equipment_type") )
				this.EquipmentType = _data["equipment_type"];
		}

		/// <summary>
		/// Values go through the ToInt extension. The alternate keys are applied last and win: an
		/// entry with content_id 10 and item_id 20 ends with ContentId 20.
		/// </summary>
		public ReceivedItem(Dictionary<string, object> _data)
		{
			if( _data.ContainsKey("content_id") )
				this.ContentId = _data["content_id"].ToInt();
			
			if( _data.ContainsKey("content_amount") )
				this.ContentAmount = _data["content_amount"].ToInt();
			
			if( _data.ContainsKey("content_type") )
				this.ContentType = _data["content_type"].ToInt();
			
			if( _data.ContainsKey("content_star") )
				this.ContentStar = _data["content_star"].ToInt();

			if( _data.ContainsKey("equipment_type") )
				this.EquipmentType = _data["equipment_type"].ToInt();

			if( _data.ContainsKey("item_id") )
				this.ContentId = _data["item_id"].ToInt();
			
			if( _data.ContainsKey("amount") )
				this.ContentAmount = _data["amount"].ToInt();
			
			if( _data.ContainsKey("star") )
				this.ContentStar = _data["star"].ToInt();
		}

		public ReceivedItem(StashData _data)
		{
			// StashData's star field maps to ContentStar.
			this.ContentId = _data.contentId;
			this.ContentAmount = _data.contentAmount;
			this.ContentType = _data.contentType;
			this.ContentStar = _data.star;
			this.EquipmentType = _data.equipmentType;
		}

        /// <summary>
        /// 報酬で獲得した物
        /// </summary>
        /// <param name="_data"></param>
        public ReceivedItem(LoginBonus.ObtainItem _data)
        {
            // Only id, amount and type are copied from the login-bonus item, so ContentStar and
            // EquipmentType remain 0.
            this.ContentId = _data.ContentId;
            this.ContentAmount = _data.ContentAmount;
            this.ContentType = _data.ContentType;
        }
    }
}
