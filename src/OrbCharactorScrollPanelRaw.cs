/*
 * Draws one row of the orb character scroll. For a row number it removes the old icons and makes
 * up to COLUMN_COUNT battle icons from the parent panel's charaIdList.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Saga.InfiniteScrolls;

namespace Saga
{
	public class OrbCharactorScrollPanelRaw : UIBehaviour, Saga.InfiniteScrolls.Item
	{
		/// ---------------------------------------------------------------------
		/// <summary>
		/// 親参照
		/// </summary>
		/// 
		//----------------------------------------------------------------------
		[SerializeField]
		private OrbCharactorScrollPanel display;
		/// ---------------------------------------------------------------------
		/// <summary>
		/// スクロールパネルIconを更新
		/// </summary>
		/// <param name="count">Count.</param>
		//----------------------------------------------------------------------
		public void UpdateItem(int count)
		{
			foreach (Transform trans in transform)
			{
				// Destroy takes effect later in the frame, so the old children still exist while
				// the new icons are added.
				Destroy(trans.gameObject);
			}

			int startIndex = display.CountToIndex(count, 0);
			// Row 2 covers indices 8 to 11.
			CreateIcons(startIndex, startIndex + OrbCharactorScrollPanel.COLUMN_COUNT - 1);
		}		
		/// ---------------------------------------------------------------------
		/// <summary>
		/// アイコンを作成
		/// </summary>
		/// <param name="_index">Index.</param>
		/// <param name="_maxIndex">Max index.</param>
		//----------------------------------------------------------------------
		private void CreateIcons(int _index, int _maxIndex)
		{
			// Stops at the end of the row or the end of the list, so the last row may be short;
			// with 9 ids, row 2 draws only index 8.
			if ((_maxIndex < _index) || (display.charaIdList.Count <= _index)) 
			{
				return;
			}
				
			var chara = GameManager.Instance.charactersHolder.Get(display.charaIdList.ToArray() [_index], false);

			var icon = CharacterHelper.CreateIcon(chara, CharacterRawIcon.DefineParts.BATTLE_ICON);
			icon.transform.SetParent(transform, false);


			// Each call adds one icon and moves on to the next index, so icons come in list order.
			CreateIcons(_index + 1, _maxIndex);
		}
	}
}
