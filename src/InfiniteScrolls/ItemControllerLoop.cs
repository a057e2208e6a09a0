using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Saga.InfiniteScrolls
{
    [RequireComponent(typeof(InfiniteScroll))]
    public class ItemControllerLoop : UIBehaviour, IInfiniteScrollSetup
    {
        public void OnPostSetupItems(int itemOffsetLast = 0, int itemOffsetFirst = 0)
        {
            InfiniteScroll infiniteScroll = GetComponent<InfiniteScroll>();
            infiniteScroll.onUpdateItem.RemoveListener(OnUpdateItem);
            infiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

            // Unrestricted movement lets the content scroll forever, since the indexes wrap.
            GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;
        }

        public void OnUpdateItem(int itemCount, GameObject obj)
        {
            Item item = obj.GetComponentInChildren<Item>();
            // With a total set, indexes wrap; for example, total 5 maps index 7 to 2. Negative
            // indexes wrap to the end, since the result of % is shifted into range.
            item.UpdateItem(itemTotal == null ? itemCount : ((itemCount % (int)itemTotal) + (int)itemTotal) % (int)itemTotal);
        }

        public void SetMax(int _max)
        {
        }

        public void SetItemTotal(int _itemTotal)
        {
            itemTotal = _itemTotal;
        }

        private int? itemTotal;
    }
}
