/*
 * Cell controller for InfiniteScrollEquipment with a bounded entry count m_max. OnPostSetupItems
 * subscribes to the scroll's update event and caches the scroll's instance count. It also sets the
 * parent ScrollRect to elastic movement and sizes the content to m_max items plus the offsets.
 * OnUpdateItem then shows or hides each recycled cell by index.
 */
#region using
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
#endregion

namespace Saga.InfiniteScrolls
{
    /// <summary>
    /// Infinite item controller.
    /// </summary>
    [RequireComponent(typeof(InfiniteScrollEquipment))]
    public class ItemEquipment : UIBehaviour, IInfiniteScrollSetup
    {
        #region public and protected valiables
        protected int m_instantiateItemCount;
        [SerializeField, Range(1, 999)] protected int   m_max = 30;
        #endregion

        #region public and protected method
        public void OnPostSetupItems(int _itemOffsetLast = 0, int _itemOffsetFirst = 0)
        {
            InfiniteScrollEquipment infiniteScroll = GetComponent<InfiniteScrollEquipment>();
            infiniteScroll.onUpdateItem.RemoveListener(OnUpdateItem);
            infiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

            // Looks on the direct parent only, so the ScrollRect must sit on that object.
            transform.parent.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Elastic;

            m_instantiateItemCount  = infiniteScroll.instantiateItemCount;
            RectTransform rectTransform = GetComponent<RectTransform>();
            Vector2 sizeDelta       = rectTransform.sizeDelta;
            if(infiniteScroll.direction == InfiniteScroll.Direction.Vertical)
            {
                // Same sizing as elsewhere: ItemScale 100, m_max 30, offsets 20 and 0 give 3020.
                sizeDelta.y         = infiniteScroll.ItemScale * m_max
                + _itemOffsetLast
                - _itemOffsetFirst;
            }
            else
            {
                sizeDelta.x         = infiniteScroll.ItemScale * m_max
                + _itemOffsetLast
                - _itemOffsetFirst;
            }
            rectTransform.sizeDelta = sizeDelta;
        }

        public void OnUpdateItem(int _itemCount, GameObject _obj)
        {
            // A negative index matches neither branch, so the cell keeps its current visibility
            // and content; only indexes at or past m_max hide it.
            if(_itemCount >= 0 && _itemCount < m_max)
            {
                _obj.SetActive(true);
                Item item = _obj.GetComponentInChildren<Item>();
                item.UpdateItem(_itemCount);
            }
            else if(_itemCount >= m_max)
            {
                _obj.SetActive(false);
            }
        }
#endregion

#region Interfaces
        public void SetMax(int _max)
        {
            // Content size is recomputed only by a later OnPostSetupItems call.
            m_max = _max;
        }

        public void SetItemTotal(int _itemTotal)
        {
        }
#endregion
    }
}
