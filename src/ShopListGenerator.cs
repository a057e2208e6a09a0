//----------------------------------------------
// アクション処理
//----------------------------------------------
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
    /// <summary>
    /// Shows a list of shop data in an InfiniteScroll, one entry per scroll row, and passes button
    /// presses in the rows on to subscribers.
    /// </summary>
    public class ShopListGenerator : MonoBehaviour
    {
        public enum Order
        {
            ASC = 0,
            DESC = 1,
        }

        public enum OrderField
        {
            TOTAL_POWER = 0,          //総合力
            ROLE = 1,                 //役職
            TODAY_EXP = 2,            //本日の経験値
            LOGIN_AT = 3,             //ログイン
        }

        [SerializeField]
        private InfiniteScroll infiniteScroll;                              // スクロールさせるＰａｎｅｌ

        private List<ShopData> __master__;
        private List<ShopData> datas;
        /// <summary>
        /// False from Initialize until the generation coroutine has finished placing the scroll, so
        /// callers can poll it; a Generate without a new Initialize leaves it true.
        /// </summary>
        public bool isGenerateFinished = false;
        private bool isInitialized = false;

        public bool isDoneInitializeCoroutine()
        {
            return infiniteScroll.isDoneInitializeCoroutine;
        }

        /// <summary>
        /// Gives the scroll's ItemScale value to callers.
        /// </summary>
        public float OffsetScrollParam
        {
            get
            {
                return infiniteScroll.ItemScale;
            }
        }


        /// <summary>
        /// Stores the list and works on a copy of it; the scroll changes only when Generate is
        /// called.
        /// </summary>
        public void Initialize(List<ShopData> _datas)
        {
            SetMaster(_datas);
            InitializeList();
            isInitialized = true;
            isGenerateFinished = false;
        }


        public void Generate()
        {
            StartCoroutine(GenerateCroutine());
        }

        private IEnumerator GenerateCroutine()
        {
            // On a second Generate the old scroll data is cleared before the scroll is built
            // again.
            if (infiniteScroll.isInitialized)
            {
                infiniteScroll.ResetData();
            }

            infiniteScroll.Initialize(datas.Count, 0);

            // Waits for the scroll's own setup coroutine before placing it and raising the
            // finished flag.
            while (!infiniteScroll.isDoneInitializeCoroutine)
            {
                yield return null;
            }


            // 一番上のアイテムを表示
            infiniteScroll.ShowLatestItem(0, 1);
            isGenerateFinished = true;
        }

        public void SetMaster(List<ShopData> _datas)
        {
            __master__ = _datas;
        }

        /// <summary>
        /// Raised through CallOnButtonRole and CallOnButtonCheer; with no subscriber the press is
        /// ignored.
        /// </summary>
        public event Action<ShopData> onClickRole;
        public event Action<ShopData> onClickCheer;

        public void CallOnButtonRole(ShopData _data)
        {
            if (null == onClickRole)
            {
                return;
            }

            onClickRole(_data);
        }

        public void CallOnButtonCheer(ShopData _data)
        {
            if (null == onClickCheer)
            {
                return;
            }
            onClickCheer(_data);
        }

        public void InitializeList()
        {
            this.datas = new List<ShopData>(this.__master__);
        }
        public ShopData GetData(int _count)
        {
            // Returns null for an index past the end.
            return datas.Count > _count ? datas[_count] : null;
        }

        public void UpdateItems()
        {
            // Refills the visible rows without changing the number of entries.
            infiniteScroll.UpdateItems();
        }
    }
}
