//----------------------------------------------
// アクション処理
//----------------------------------------------
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    /// <summary>
    /// Keeps a master list of items and a working copy, sorts and filters the copy, and hands it
    /// out a row at a time to the InfiniteScroll through registered ItemsListGeneratorRow objects,
    /// each of which holds colCount icons.
    /// </summary>
    public class ItemsListGenerator : MonoBehaviour
    {
        public enum Order
        {
            ASC = 0,
            DESC = 1,
        }

        /// <summary>
        /// Chosen by Sort together with Order; SORT_KEY is the starting field, and Order starts at
        /// ASC because an unset enum field holds 0.
        /// </summary>
        public enum OrderField
        {
            SEQUENCE_ID = 0,
            RARITY = 1,
            SORT_KEY = 2,
        }

        [SerializeField]
        private InfiniteScroll infiniteScroll;                              // スクロールさせるＰａｎｅｌ

        private RectTransform rectTransform;

        /// <summary>
        /// Rows add themselves here from their own Awake through AddRows; the icon lookups and
        /// RowsInitialize walk this list.
        /// </summary>
        private List<ItemsListGeneratorRow> rowsList = new List<ItemsListGeneratorRow>();

        /// <summary>
        /// The master list is kept as the list that was passed in; Sort and the Select methods
        /// change only items, which InitializeList rebuilds as a new list with the same Item
        /// references.
        /// </summary>
        private List<Item> __itemsMaster__;
        private List<Item> items;

        // 外から設定する値
        private int colCount = 4;
        /// <summary>
        /// Stored by every call to Sort so that the parameterless Sort can apply the same field and
        /// direction again.
        /// </summary>
        private OrderField orderField = OrderField.SORT_KEY;
        private Order order;

        // Initialised
        public bool IsInitialized()
        {
            // Needs more than one registered row as well as a finished Initialize, so with zero or
            // one row this stays false.
            return isInitialized && rowsList.Count > 1;
        }

        /// <summary>
        /// Set only at the end of Initialize; Generate checks it to decide whether to load the held
        /// items first.
        /// </summary>
        private bool isInitialized = false;

        // コールバック
        public event Action<ItemIcon> onClick;
        /// <summary>
        /// Raised by a row after each visible icon is filled, with the icon and the Item shown in
        /// it.
        /// </summary>
        public event Action<ItemIcon, Item> onPostUpdateItem;

        public bool isDoneInitializeCoroutine()
        {
            return infiniteScroll.isDoneInitializeCoroutine;
        }

        // 空かどうかのチェック
        public bool isNoItem()
        {
            // Initialize must have run first, because items is null until InitializeList creates
            // it.
            return items.Count == 0;
        }

        /// <summary>
        /// With no argument the list is built from the player's held items; the list is then stored
        /// as master and copied into items, so sorting never reorders the caller's list.
        /// </summary>
        public void Initialize(List<Item> _items = null)
        {
            rectTransform = transform as RectTransform;

            // 外から何も渡されなければ、所持アイテムから生成
            if (null == _items)
            {
                _items = new List<Item>();

                foreach (KeyValuePair<int, Item> p in GameManager.Instance.itemHolder.Gets())
                {
                    // Held entries with an amount of zero are left out, so only items the player
                    // has are listed.
                    if (0 == p.Value.amount)
                    {
                        continue;
                    }

                    _items.Add(p.Value);
                }
            }

            SetMaster(_items);

            // Any earlier sort or filter on items is dropped here, because the copy is taken again
            // from the master.
            this.InitializeList();

            isInitialized = true;
        }


        /// <summary>
        /// Generate does not sort; call Sort first, or use SortWithGenerate, if the order matters.
        /// </summary>
        public void Generate()
        {
            if (false == isInitialized)
            {
                Initialize();
            }

            StartCoroutine(GenerateCroutine());
        }

        private IEnumerator GenerateCroutine()
        {
            // On a second Generate the rows first re-sync their icon count with colCount, and the
            // old scroll data is cleared before the scroll is built again.
            if (infiniteScroll.isInitialized)
            {
                RowsInitialize();
                infiniteScroll.ResetData();
            }

            // The scroll gets one entry per row, not per item: 10 items at 4 columns gives ceil(10
            // / 4.0) = 3 rows, and 0 items gives 0; without the float cast the integer division
            // would give 2 and drop the last two items.
            infiniteScroll.Initialize((int)Mathf.CeilToInt((float)items.Count / colCount), 0);

            // The scroll runs its own setup coroutine, so this waits one frame at a time until it
            // reports done before moving to index 0.
            while (!infiniteScroll.isDoneInitializeCoroutine)
            {
                yield return null;
            }

            infiniteScroll.ShowLatestItem(0, 1);
        }

        private void RowsInitialize()
        {
            foreach (ItemsListGeneratorRow row in rowsList)
            {
                row.Initialize();
            }
        }

        private void SetMaster(List<Item> _items)
        {
            __itemsMaster__ = _items;
        }

        /// <summary>
        /// Searches only active rows, because hidden rows can still hold the items from an earlier
        /// update; it returns the first icon found, or null.
        /// </summary>
        public ItemIcon GetListItemByUniqueId(int _uniqueId)
        {
            ItemIcon icon = null;
            foreach (ItemsListGeneratorRow row in rowsList)
            {
                if (!row.gameObject.activeSelf)
                {
                    continue;
                }

                icon = row.GetItemByUniqueId(_uniqueId);
                if (null != icon)
                {
                    break;
                }
            }

            return icon;
        }

        /// <summary>
        /// Matches the item with the row's IndexOf, so it depends on Item's Equals; rows that are
        /// not shown are skipped.
        /// </summary>
        public ItemIcon GetListItemByItem(Item _item)
        {
            ItemIcon icon = null;
            foreach (ItemsListGeneratorRow row in rowsList)
            {
                if (!row.gameObject.activeSelf)
                {
                    continue;
                }

                icon = row.GetItemByItem(_item);
                if (null != icon)
                {
                    break;
                }
            }
            return icon;
        }

        /// <summary>
        /// A row that is already in the list is ignored, so a repeated registration does not make
        /// lookups or RowsInitialize visit it twice.
        /// </summary>
        public void AddRows(ItemsListGeneratorRow _row)
        {
            if (-1 != rowsList.IndexOf(_row))
            {
                return;
            }

            rowsList.Add(_row);
        }

        public int GetColumnCount()
        {
            return colCount;
        }

        /// <summary>
        /// When nothing is subscribed the click is ignored without sound; otherwise the OK sound
        /// plays before the handlers run.
        /// </summary>
        public void CallOnClickIcon(ItemIcon _itemIcon)
        {
            if (null == onClick)
            {
                return;
            }

            SoundPlayer.Instance.PlayButtonOK();
            onClick(_itemIcon);
        }

        public void CallOnPostUpdateItem(ItemIcon _icon, Item _item)
        {
            if (null == onPostUpdateItem)
            {
                return;
            }

            onPostUpdateItem(_icon, _item);
        }

        /// <summary>
        /// Returns the items for one row: the row number times colCount gives the first index. With
        /// 10 items and 4 columns, row 2 gives indexes 8 and 9 only, and a row past the end gives
        /// an empty list.
        /// </summary>
        public List<Item> GetsItem(int _rowCount)
        {
            List<Item> _items = new List<Item>();
            int startIndex = _rowCount * colCount;
            for (int i = startIndex; i < startIndex + colCount; ++i)
            {
                if (i >= items.Count)
                {
                    break;
                }
                _items.Add(items[i]);
            }
            return _items;
        }

        /// <summary>
        /// Returns null for an empty list, and also when the row that holds the first item is not
        /// active.
        /// </summary>
        public ItemIcon GetFirstItemIcon()
        {
            if (items.Count <= 0)
            {
                return null;
            }
            return GetListItemByItem(items[0]);
        }

        // ソート設定用のポップアップを表示
        public void ShowSortPopup(Transform _transform = null, Text _text = null)
        {

        }

        /// <summary>
        /// Restores the unsorted, unfiltered working list; the display changes only after Generate
        /// or UpdateItems.
        /// </summary>
        public void InitializeList()
        {
            this.items = new List<Item>(this.__itemsMaster__);
        }

        /// <summary>
        /// Sorts items in place and remembers the choice; nothing on screen changes until Generate
        /// or UpdateItems runs.
        /// </summary>
        public void Sort(OrderField _orderField, Order _order)
        {
            orderField = _orderField;
            order = _order;

            // A field value outside the three cases is still stored, but items is left in its
            // current order.
            switch (_orderField)
            {
                case OrderField.SEQUENCE_ID:
                    if (Order.ASC == _order)
                    {
                        OrderBySequentialIdAsc();
                    }
                    else
                    {
                        OrderBySequentialIdDesc();
                    }
                    break;

                case OrderField.RARITY:
                    if (Order.ASC == _order)
                    {
                        OrderByStarAsc();
                    }
                    else
                    {
                        OrderByStarDesc();
                    }
                    break;

                case OrderField.SORT_KEY:
                    if (Order.ASC == _order)
                    {
                        OrderBySortKeyAsc();
                    }
                    else
                    {
                        OrderBySortKeyDesc();
                    }
                    break;
            }
        }

        public void SortWithGenerate(OrderField _orderField, Order _order)
        {
            this.Sort(_orderField, _order);
            this.Generate();
        }


        /// <summary>
        /// Applies the stored field and order again, for example after InitializeList has reset the
        /// list.
        /// </summary>
        public void Sort()
        {
            this.Sort(orderField, order);
        }

        // 共通ソート
        private int OrderByCommon(Item _itemA, Item _itemB)
        {
            // Used as the tie-breaker for equal sort keys: (a, b) puts the lower id first and (b,
            // a) puts the higher id first.
            return (_itemA.id - _itemB.id);
        }

        /// <summary>
        /// 降順（★ 高い順）
        /// </summary>
        public void OrderByStarDesc()
        {
            // List.Sort is not a stable sort, so items with the same star count may swap places
            // from one call to the next.
            items.Sort(
                delegate (Item a, Item b) {
                    return b.star - a.star;
                }
            );
        }

        /// <summary>
        /// 昇順（★ 低い順）
        /// </summary>
        public void OrderByStarAsc()
        {
            items.Sort(
                delegate (Item a, Item b) {
                    return a.star - b.star;
                }
            );
        }

        /// <summary>
        /// 降順（新着順）
        /// </summary>
        public void OrderBySequentialIdDesc()
        {
            items.Sort(
                delegate (Item a, Item b) {
                    return b.id - a.id;
                }
            );
        }

        /// <summary>
        /// 昇順（新着順）
        /// </summary>
        public void OrderBySequentialIdAsc()
        {
            items.Sort(
                delegate (Item a, Item b) {
                    return a.id - b.id;
                }
            );
        }

        /// <summary>
        /// アイテムの表示順を簡単に設定するために追加
        /// サーバ側の sort_key をマイナス値も使って任意の順番に並び変え可能
        /// </summary>
        public void OrderBySortKeyDesc()
        {
            // Higher sort values come first; for equal values the arguments are passed to
            // OrderByCommon in reverse, so of two items with sort 5 and ids 3 and 7, id 7 comes
            // first.
            items.Sort(
                delegate (Item a, Item b) {
                    int result = b.sort - a.sort;

                    // 共通ギミック
                    if (0 == result)
                    {
                        result = OrderByCommon(b, a);
                    }
                    return result;
                }
            );
        }

        /// <summary>
        /// アイテムの表示順を簡単に設定するために追加
        /// サーバ側の sort_key をマイナス値も使って任意の順番に並び変え可能
        /// </summary>
        public void OrderBySortKeyAsc()
        {
            // Lower sort values come first, so a sort of -1 comes before 0; equal values fall back
            // to the lower id first.
            items.Sort(
                delegate (Item a, Item b) {
                    int result = a.sort - b.sort;

                    // 共通ギミック
                    if (0 == result)
                    {
                        result = OrderByCommon(a, b);
                    }
                    return result;
                }
            );
        }

        /// <summary>
        /// ソウルのみ抽出
        /// </summary>
        public void SelectSoulCrystal()
        {
            // Each Select method removes every item not in one category from the working list, so
            // calling two different ones in a row leaves nothing unless InitializeList runs in
            // between.
            items.RemoveAll(x => x.category != ItemConst.Category.SOUL);
        }

        /// <summary>
        /// コアのみ抽出
        /// </summary>
        public void SelectOrb()
        {
            items.RemoveAll(x => x.category != ItemConst.Category.ORB_AND_CORE);
        }
        /// <summary>
        /// コアの欠片のみ抽出
        /// </summary>
        public void SelectOrbFragment()
        {
            items.RemoveAll(x => x.category != ItemConst.Category.ORB_AND_CORE_FRAGMENT);
        }

        /// <summary>
        /// アイテムのみ抽出
        /// </summary>
        public void SelectItem()
        {
            items.RemoveAll(x => x.category != ItemConst.Category.CONSUMPTION);
        }


        public Transform GetScrollContens()
        {
            return infiniteScroll.transform;
        }


        public void ResetData()
        {
            infiniteScroll.ResetData();
        }

        /// <summary>
        /// Refreshes the scroll without a full rebuild: the row count is worked out the same way as
        /// in GenerateCroutine, then the visible rows are filled again, which suits a change made
        /// by Sort or a Select method.
        /// </summary>
        public void UpdateItems()
        {
            infiniteScroll.SetMax(Mathf.CeilToInt((float)items.Count / colCount));
            infiniteScroll.UpdateItems();
        }
    }
}
