/*
 * One row of the infinite-scrolling medal list. On Awake the row registers itself with the owning
 * ShopMedalUIView and creates one ShopMedalContentView slot per column. Initialize can run again
 * later, through the view's RowsInitialize, to add or destroy slots when the column count changes.
 * When the scroll assigns a row index, UpdateItem starts a coroutine. The coroutine fetches that
 * row's token ids and fills the slots one per frame with amount, shop id and lock state. It then
 * turns off the horizontal layout and hides the slots that have no token.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Saga
{
    /// <summary>
    /// トークンUI１行生成.
    /// </summary>
    /// <remarks>
    /// 横に並ぶ単位をRowと定義.
    /// 縦に並ぶ単位をColumnと定義.
    /// </remarks>
    public class ShopMedalListGeneratorRow : UIBehaviour,  InfiniteScrolls.Item
    {
        [SerializeField]
        private ShopMedalUIView shopMedalUIVeiw;

        private List<int> tokenIdList = new List<int>();

        private List<ShopMedalContentView> children = new List<ShopMedalContentView>();

        /// <summary>
        /// Mirrors whether the HorizontalLayoutGroup is on. The layout is switched off after every
        /// fill and switched back on only when a new slot has to be created, so positions are
        /// recomputed exactly when slots are added.
        /// </summary>
        private bool _isLayoutEnabled = true;


        protected override void Awake()
        {
            base.Awake();

            // Registering here lets ShopMedalUIView re-run Initialize on every existing row when
            // it regenerates the list; AddRows ignores a row that is already registered.
            shopMedalUIVeiw.AddRows(this);
            
            Initialize();
        }

        public void Initialize()
        {
            int chilrenLength = shopMedalUIVeiw.GetColumnCount();
            // Looping to the larger of the column count and the current slot count visits both
            // missing and surplus slots. For example, 3 slots with 5 columns creates slots at i=3
            // and 4, while 5 slots with 3 columns destroys the slots at i=3 and 4.
            int childCount = Mathf.Max(chilrenLength, children.Count);

            for (int i = 0; i < childCount; i++)
            {
                //列数を超える子は削除
                if (chilrenLength <= i && chilrenLength < children.Count)
                {
                    Destroy(children[i].gameObject);
                    // The destroyed slot is set to null here and removed from the list once the
                    // loop ends, so later loops over children do not visit that slot.
                    children[i] = null;
                    continue;
                }

                //生成済みの子はそのまま
                if (i < children.Count)
                {
                    // Slots that already exist below the column count are kept as they are; only
                    // UpdateItem refreshes their contents.
                    continue;
                }

                //子にViewがない場合は、生成.
                if (_isLayoutEnabled == false)
                {
                    GetComponent<HorizontalLayoutGroup>().enabled = true;
                    _isLayoutEnabled = true;
                }

                GameObject prefab = Resources.Load("UI/Shop/ItemShopMedal") as GameObject;
                GameObject newInstance = Instantiate(prefab) as GameObject;
                ShopMedalContentView contentView = newInstance.GetComponent<ShopMedalContentView>();
                // SetParent with false keeps the prefab's local position, rotation and scale under
                // this row.
                newInstance.transform.SetParent(transform, false);
                children.Add(contentView);
            }

            children.RemoveAll(child => child == null);
        }

        /// <summary>
        /// Medal更新処理.
        /// </summary>
        /// <param name="_count">行数.</param>
        public void UpdateItem(int _count)
        {
            StartCoroutine(UpdateItemCoroutine(_count));
        }

        private IEnumerator UpdateItemCoroutine(int _count)
        {
            tokenIdList = shopMedalUIVeiw.GetsTokenIdList(_count);

            int i = 0;
            // The coroutine yields once after each slot, so a row of n slots takes n frames to
            // fill. Slots past the row's token count are not touched but still use one frame each.
            while (i < children.Count)
            {
                var child = children[i];

                if (i < tokenIdList.Count)
                {
                    int tokenId = tokenIdList[i];
                    int tokenAmount = shopMedalUIVeiw.GetTokenDatas().Get(tokenId);

                    int shopId = shopMedalUIVeiw.GetTokenDatas().GetShopId(tokenId);
                    ShopData shopData = shopMedalUIVeiw.GetShopData().Get(shopId);
                    // A null ShopData for the token's shop id marks the slot as locked, which
                    // disables and tints its shop button.
                    bool isLock = shopData == null; 

                    child.Initialize(tokenId , tokenAmount , shopId, isLock);
                    child.SetShopButtonAction(shopMedalUIVeiw.GetShopButtonAction());
                    child.SetDetailButtonAction(shopMedalUIVeiw.GetDetailButtonAction());
                }

                yield return null;
                i++;
            }

            if (_isLayoutEnabled)
            {
                // The layout is disabled once the row is filled, so it stops repositioning the
                // slots while they are shown or hidden below.
                GetComponent<HorizontalLayoutGroup>().enabled = false;
                _isLayoutEnabled = false;
            }

            for (int index = 0; index < children.Count; index++)
            {
                var child = children[index];
                // Only slots that received a token stay visible. For example, with 5 tokens and 3
                // columns, row 1 gets the ids at indices 3 and 4 and its third slot is hidden.
                bool _active = index < tokenIdList.Count;
                child.gameObject.SetActive(_active);
            }
        }
    }
}
