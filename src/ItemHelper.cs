/*
 * Creates item icons from the ItemIcon prefab in three ways: from an Item with popup flags, from
 * an Item with a click notification, or from a content type and id. Item content types are routed
 * through Item.Create and the first overload, and every other type initializes the icon directly.
 */
using UnityEngine;

namespace Saga
{
	/// <summary>アイテムアイコンの生成に必要なモノを付けたProvider</summary>
	public static class ItemHelper
	{
		#region member

		// ファイルパス
		private static string PATH = "UI/Common/ItemIcon";

		#endregion

		/// <summary>アイコンを生成する</summary>
		public static ItemIcon CreateIcon(Item _item, ItemIcon.DefineParts _defParts = ItemIcon.DefineParts.BASIC_ICON, bool _isClickPopup = true, bool _isLongTapPopup = false)
		{
			// 元データを読み取る
			var pref = Resources.Load<GameObject>(PATH);

			// 生成する
			var obj = GameObject.Instantiate<GameObject>(pref);
			var icon = obj.GetComponent<ItemIcon>();

			if (icon == null)
			{
				return null;
			}

			icon.Initialize(_item, _defParts, _isClickPopup, _isLongTapPopup);
			
			return icon;
		}

		public static ItemIcon CreateIcon(Item _item, ItemIcon.DefineParts _defParts, ItemIcon.NotifyClicked _clicked, bool _isPopup = false)
		{
			// The click popup is turned off here, and _isPopup becomes the long-tap popup flag, so
			// the given click notification takes the place of the popup.
			var icon = CreateIcon(_item, _defParts, false, _isPopup);
			if (icon == null)
			{
				return null;
			}

			icon.notifyClicked = _clicked;

			// The frame is removed only for soul items that have a non-null click notification.
			if(_item.category == ItemConst.Category.SOUL && _clicked != null)
			{
				//魂でクリック通知がセットされていた場合はフレームは削除する
				icon.NoFrameClickEnabled();
			}

			return icon;
		}


		/// <summary>アイコンを生成する</summary>
		public static ItemIcon CreateIcon(int _contentType, int _contentId = 0, int _amount = 0, ItemIcon.DefineParts _defParts = ItemIcon.DefineParts.NONE, bool _isPopup = false, ItemIcon.NotifyClickedIcon _clicked = null)
		{
			// Content type 3 goes through the Item path; the click callback is set on the icon it
			// returns.
			if(_contentType == CommonConst.CONTENT_TYPE_ITEM)
			{
				//	アイテムの場合はHaveも作成してからそちらで全てを行う
				var item = Item.Create(_contentId, _amount);
				// _isPopup is passed as the click-popup flag, with the long-tap popup off.
				var itemIcon = CreateIcon(item, _defParts, _isPopup, false);
				if (itemIcon != null)
				{
					itemIcon.notifyClickedIcon = _clicked;
				}
				return itemIcon;
			}

			// 元データを読み取る
			var pref = Resources.Load<GameObject>(PATH);

			// 生成する
			var obj = GameObject.Instantiate<GameObject>(pref);
			var icon = obj.GetComponent<ItemIcon>();

			if (icon == null)
			{
				return null;
			}

			// Other content types initialize straight from the type, id and amount. _clicked may
			// be null.
			icon.Initialize(_contentType, _contentId, _amount,  _defParts, _isPopup);

			icon.notifyClickedIcon = _clicked;
			
			return icon;
		}
	}
}
