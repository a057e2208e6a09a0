/*
 * Drives cells of a sibling InfiniteScroll over a bounded list of max entries. OnPostSetupItems
 * subscribes OnUpdateItem to the scroll and sizes the content to hold every entry. After that, the
 * scroll calls OnUpdateItem for each recycled cell, which hides the cell outside 0..max-1 and
 * otherwise passes the index to the cell's Item.
 */
#region using
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
#endregion

namespace Saga.InfiniteScrolls
{
    /// <summary>
    /// アイテムコントロール制限クラス
    /// </summary>
    [RequireComponent(typeof(InfiniteScroll))]
    public class ItemControllerLimited : UIBehaviour, IInfiniteScrollSetup
    {
        #region 公開変数
        [SerializeField, Range(1, 999)] private int max = 30;
        #endregion

        #region 公開関数
        /// <summary>
        /// ポストセットアップアイテム
        /// </summary>
        /// <param name="_itemOffsetLast"></param>
        /// <param name="_itemOffsetFirst"></param>
        public void OnPostSetupItems(int _itemOffsetLast = 0, int _itemOffsetFirst = 0)
        {
            InfiniteScroll infiniteScroll = GetComponent<InfiniteScroll>();
            // Removing before adding keeps repeated setup calls from registering the handler
            // twice.
            infiniteScroll.onUpdateItem.RemoveListener(OnUpdateItem);
            infiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

            RectTransform rectTransform = GetComponent<RectTransform>();
            Vector2 sizeDelta           = rectTransform.sizeDelta;
            if(infiniteScroll.direction == InfiniteScroll.Direction.Vertical)
            {
                // Full content length along the scroll axis, e.g. ItemScale 100, max 30, last
                // offset 20 and first offset 0 give 3020.
                sizeDelta.y             =
                    infiniteScroll.ItemScale * max + _itemOffsetLast -
                    _itemOffsetFirst;
            }
            else
            {
                sizeDelta.x             =
                    infiniteScroll.ItemScale * max + _itemOffsetLast -
                    _itemOffsetFirst;
            }

            rectTransform.sizeDelta     = sizeDelta;
        }
        /// <summary>
        /// 更新アイテム
        /// </summary>
        /// <param name="itemCount"></param>
        /// <param name="obj"></param>
        public void OnUpdateItem(int itemCount, GameObject obj)
        {
            // Out-of-range indexes hide the cell, so scrolling past either end shows nothing
            // there.
            if(itemCount < 0 || itemCount >= max)
            {
                obj.SetActive(false);
            }
            else
            {
                obj.SetActive(true);

                Item item = obj.GetComponentInChildren<Item>();
                item.UpdateItem(itemCount);
            }
        }
        /// <summary>
        /// 最大値をセットするための関数
        /// </summary>
        /// <param name="_max">最大値</param>
        public void SetMax(int _max)
        {
            // Only the value changes; the content size follows after OnPostSetupItems runs again,
            // and the inspector Range of 1–999 doesn't bound this call.
            max = _max;
        }
        public void SetItemTotal(int _itemTotal)
        {
        }
        #endregion
    }
}
