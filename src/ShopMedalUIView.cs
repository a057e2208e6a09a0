/*
 * Drives the medal exchange screen. Initialize stores the column count, the token and shop data
 * and the two click callbacks, which rows and slots read back through the getters when they fill
 * themselves. With no tokens it shows the no-possession text, greys the scroll area and stops
 * before any list is built. Otherwise it sizes the infinite scroll to the number of rows needed.
 * If the scroll was already set up, it first re-runs Initialize on every registered row and resets
 * the scroll's data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

namespace Saga
{
    /// <summary>
    /// トークン交換画面のviewを管理するクラス.
    /// </summary>
    public class ShopMedalUIView : MonoBehaviour
    {
        [SerializeField]
        private InfiniteScroll infiniteScroll;

        [SerializeField]
        private I18nText noPossetionText;

        [SerializeField] 
        private Image imageScrollArea;

        private int colCount;
        private Token tokenDatas;
        private Shop shopDatas;

        private UnityAction<int> shopButtonAction;
        private UnityAction<int> detailButtonAction;

        private RectTransform rectTransform;

        private bool isInitialized;
        private List<ShopMedalListGeneratorRow> rowsList = new List<ShopMedalListGeneratorRow>();


        public ShopMedalUIView()
        {
        }
        
        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Initialize(int _colCount, Token _tokenDatas, Shop _shopDatas, UnityAction<int> _shopButtonAction, UnityAction<int> _detailButtonAction)
        {
            //各種パラメータ代入
            colCount = _colCount;
            tokenDatas = _tokenDatas;
            shopDatas = _shopDatas;
            shopButtonAction = _shopButtonAction;
            detailButtonAction = _detailButtonAction;

            rectTransform = GetComponent<RectTransform>();
            
            if(tokenDatas.Gets().Count == 0)
            {
                noPossetionText.gameObject.SetActive(true);
                imageScrollArea.color = Color.gray;
                // Returning here skips the infinite scroll entirely, so any rows from an earlier
                // list are left as they were and isInitialized keeps its previous value.
                return;
            }
            else
            {
                noPossetionText.gameObject.SetActive(false);
            }

            isInitialized = true;

            // ScrollView スクロールリスト登録
            GenerateList();
        }

        public int GetColumnCount()
        {
            return colCount;
        }

        public Token GetTokenDatas()
        {
            return tokenDatas;
        }

        public Shop GetShopData()
        {
            return shopDatas;
        }

        public UnityAction<int> GetShopButtonAction()
        {
            return shopButtonAction;
        }

        public UnityAction<int> GetDetailButtonAction()
        {
            return detailButtonAction;
        }

        public void AddRows(ShopMedalListGeneratorRow _row)
        {
            // IndexOf prevents duplicate entries; rows are only ever added to this list, never
            // removed.
            if (rowsList.IndexOf(_row) != -1)
            {
                return;
            }

            rowsList.Add(_row);
        }

        private void GenerateList()
        {
            if(infiniteScroll.isInitialized)
            {
                // Rows are re-initialized first so their slot counts match the new colCount, then
                // the scroll data is reset, and only then is the scroll initialized again.
                RowsInitialize();
                infiniteScroll.ResetData();
            }

            // Rows needed equal the token count divided by the column count, rounded up. The float
            // division keeps the partial last row: 7 tokens with 3 columns gives 2.33, so 3 rows.
            infiniteScroll.Initialize(Mathf.CeilToInt((float)tokenDatas.Gets().Count / colCount), 0);
            infiniteScroll.ShowLatestItem(0, 1);
        }

        private void RowsInitialize()
        {
            foreach (var row in rowsList)
            {
                row.Initialize();
            }
        }

        /// <summary>
        /// 指定行のトークンID一覧を取得.
        /// </summary>
        /// <returns>トークンIDのリスト.</returns>
        /// <param name="_rowCount">行数</param>
        public List<int> GetsTokenIdList(int _rowCount)
        {
            List<int> meDalList = new List<int>();
            // Row r covers indices r*colCount through r*colCount+colCount-1, and indices past the
            // end are skipped. With 3 columns and 7 ids, row 2 starts at 6 and returns a single
            // id.
            int start = _rowCount * colCount;
            for (int i = start; i < start + colCount; ++i)
            {
                if (i < tokenDatas.GetTokenIdList().Count)
                {
                    var tokenId = tokenDatas.GetTokenIdList()[i];
                    meDalList.Add(tokenId);
                }
            }
            return meDalList;
        }
    }
}
