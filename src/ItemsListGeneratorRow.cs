//----------------------------------------------
// アクション処理
//----------------------------------------------
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

using Saga.InfiniteScrolls;

namespace Saga
{
    /// <summary>
    /// ItemsListGeneratorにてアイテムのリストを自動で生成する際に使用する
    /// かつて、GachaResultをInfiniteScrollにより同様に実施していた際に使用していたクラスの流用
    /// この1アイテム分に相当する
    /// </summary>
    public class ItemsListGeneratorRow : UIBehaviour, InfiniteScrolls.Item
    {
        /// <summary>
        /// ItemsListGenerator はアイテムのリストを生成するクラス
        /// </summary>
        [SerializeField]
        private ItemsListGenerator generator;                               // 親となるジェネレータ

        /// <summary>
        /// Cloned once for each column; the clone must carry an ItemIcon component.
        /// </summary>
        [SerializeField]
        private GameObject baseObject;                      // ベースになるＯｂｊｅｃｔ

        [SerializeField]
        private ItemIcon.DefineParts defineParts;

        private RectTransform rectTransform;
        /// <summary>
        /// One icon per column; icon i shows items[i] from the last update.
        /// </summary>
        private List<ItemIcon> children = new List<ItemIcon>();          // 生成した子供

        /// <summary>
        /// The slice of the generator's list given by the last UpdateItem; the lookup methods
        /// search only this.
        /// </summary>
        private List<Item> items = new List<Item>();

        protected override void Awake()
        {
            base.Awake();

            rectTransform = transform as RectTransform;

            // Registers before Initialize runs, and Initialize reads the column count from the
            // same generator.
            generator.AddRows(this);

            Initialize();
        }

        public void Initialize()
        {
            // When no icons are tracked yet, every existing child of the row is destroyed, so only
            // icons made below stay under it.
            if (children.Count == 0)
            {
                foreach (Transform child in transform) {
                  Destroy(child.gameObject);
                }
            }
            
            int colum = generator.GetColumnCount();
            
            // Loops over whichever count is larger: with 4 columns and 6 icons, indexes 4 and 5
            // are destroyed; with 4 columns and 2 icons, indexes 2 and 3 are created.
            for (int i = 0, ii = Mathf.Max(colum, children.Count); i < ii; ++i)
            {
                // 数が減ったらDestroy
                if (colum <= i && colum < children.Count)
                {
                    Destroy(children[i].gameObject);
                    // Slots are set to null rather than removed, so the indexes stay valid while
                    // the loop runs; RemoveAll drops them afterwards.
                    children[i] = null;
                    continue;
                }

                // 使っていない間は作成しない
                if (i < children.Count)
                {
                    continue;
                }

                // 作成
                GameObject prefab = Instantiate(baseObject) as GameObject;
                ItemIcon item = prefab.GetComponent<ItemIcon>();
                item.transform.SetParent(transform, false);
                item.ChangeScale(0.8f);
                // A click on the icon is passed to the generator, which plays the sound and raises
                // its onClick event.
                item.notifyClickedIcon = (_itemIcon) => {
                    generator.CallOnClickIcon(_itemIcon);
                };

                children.Add(item);
            }

            children.RemoveAll( x => (null == x));
        }

        /// <summary>
        /// count is this row's index in the scroll; icons with an item are shown and filled, and
        /// the rest are hidden, so the last row can be partly empty.
        /// </summary>
        public void UpdateItem(int count)
        {
            items = generator.GetsItem(count);

            for (int i = 0; i < children.Count; ++i)
            {
                ItemIcon icon = children[i];

                // アイテムから何かが取れるなら、表示
                if (i < items.Count)
                {
                    icon.gameObject.SetActive(true);
                    icon.Initialize(items[i], defineParts);

                    generator.CallOnPostUpdateItem(icon, items[i]);
                }
                else
                {
                    icon.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Matches on the item's id; if several items share it the last one wins, and with no match
        /// null goes to GetItemByItem, which then returns null unless the slice holds a null entry.
        /// </summary>
        public ItemIcon GetItemByUniqueId(int _uniqueId)
        {
            Item item = null;
            foreach (Item i in this.items)
            {
                if (i.id != _uniqueId)
                {
                    continue;
                }
                item = i;
            }
            return GetItemByItem(item);
        }

        public ItemIcon GetItemByItem(Item _item)
        {
            int index = this.items.IndexOf(_item);
            if (-1 == index)
            {
                return null;
            }

            // The item's index in the slice is also its icon's index among the children.
            return (index < children.Count ? children[index] : null);
        }
    }
}
