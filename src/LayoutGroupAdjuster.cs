/*
 * Spreads a layout group's cells vertically to fill the root's height, in play mode and in the
 * editor. Awake fills in missing component references. Update reacts to RectTransform changes by
 * first measuring the root height and the child count in GetSize. AdjustContent then spreads the
 * leftover height as equal top padding, bottom padding and spacing, limited to a set range.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    /// <summary>
    /// レイアウトのアジャスト機能
    /// </summary>
    [RequireComponent(typeof(LayoutGroup))]
    [ExecuteInEditMode]
    public class LayoutGroupAdjuster : MonoBehaviour
    {
        #region 変数(SerializeField)
        /// <summary>
        /// 調整間のオフセット
        /// </summary>
        public float Offset;
        /// <summary>
        /// Y軸の最小調整幅
        /// </summary>
        public float MinCellSpaceY;
        /// <summary>
        /// Y軸の最大調整幅
        /// </summary>
        public float MaxCellSpaceY;

        /// <summary>
        /// 汎用リストのコンポーネント情報
        /// </summary>
        [SerializeField] private GridLayoutGroup m_GridLayoutGroup;
        /// <summary>
        /// 縦リストのコンポーネント情報
        /// </summary>
        [SerializeField] private HorizontalOrVerticalLayoutGroup m_HorVLayoutGroup;
        /// <summary>
        /// RectTransformコンポーネント情報
        /// </summary>
        [SerializeField] private RectTransform m_RectTransform;
        #endregion

        #region 変数 (プライベート)
        /// <summary>
        /// Rootオブジェクトの幅
        /// </summary>
        private float rootSizeY;
        /// <summary>
        /// セルの数
        /// </summary>
        private int cellCount;
        /// <summary>
        /// セルの大きさ
        /// </summary>
        [SerializeField]
        private float cellSizeY;
        #endregion

        #region パブリック関数
        /// <summary>
        /// コンポーネント情報を取得する
        /// </summary>
        private void Awake()
        {
            // Inspector assignments win; GetComponent only fills references left empty.
            if(m_RectTransform == null)
            {
                m_RectTransform = GetComponent<RectTransform>();
            }

            if(m_GridLayoutGroup == null)
            {
                m_GridLayoutGroup = GetComponent<GridLayoutGroup>();
            }

            if(m_HorVLayoutGroup == null)
            {
                m_HorVLayoutGroup = GetComponent<HorizontalOrVerticalLayoutGroup>();
            }
        }
        /// <summary>
        /// サイズを取得する
        /// </summary>
        private void Update()
        {
            // The flag is raised by transform changes, so the layout is recomputed only then.
            if(m_RectTransform.hasChanged)
            {
                GetSize();
                AdjustContent();

                // Clearing the flag stops the recomputation from repeating every frame.
                m_RectTransform.hasChanged = false;
            }
        }
        #endregion

        #region プライベート関数
        /// <summary>
        /// 大きさの取得
        /// </summary>
        private void GetSize()
        {
            // Uses the root's sizeDelta height minus Offset, e.g. 1000 - 100 gives 900.
            rootSizeY = m_RectTransform.root.GetComponent<RectTransform>().sizeDelta.y - Offset;
            if(m_GridLayoutGroup != null)
            {
                cellCount = m_GridLayoutGroup.transform.childCount;
            }
            // With both groups present, the later assignment from this group is the count used.
            if(m_HorVLayoutGroup != null)
            {
                cellCount = m_HorVLayoutGroup.transform.childCount;
            }
        }
        /// <summary>
        /// コンテンツを調整する
        /// </summary>
        private void AdjustContent()
        {
            // Example: cellSizeY 100 and 5 cells use 500 of 900; the remaining 400 is split by 7,
            // about 57.14.
            float mapSize = cellSizeY * cellCount;
            float spaceSize = rootSizeY - mapSize;
            // The divisor is at least 2 for zero or more children, so it never divides by zero;
            // with no cells the whole height is split by 2.
            float cellSpaceY = spaceSize / (cellCount + 2);
            // With a range of 20–50, the 57.14 above becomes 50.
            cellSpaceY = Mathf.Clamp(cellSpaceY, MinCellSpaceY, MaxCellSpaceY);

            if(m_GridLayoutGroup != null)
            {
                // Padding is floored to whole units while spacing keeps the fraction, and the
                // grid's horizontal spacing is preserved.
                m_GridLayoutGroup.padding = new RectOffset(m_GridLayoutGroup.padding.left, m_GridLayoutGroup.padding.right, (int)Mathf.Floor(cellSpaceY), (int)Mathf.Floor(cellSpaceY));
                m_GridLayoutGroup.spacing = new Vector2(m_GridLayoutGroup.spacing.x, cellSpaceY);
            }

            if(m_HorVLayoutGroup != null)
            {
                m_HorVLayoutGroup.padding = new RectOffset(m_HorVLayoutGroup.padding.left, m_HorVLayoutGroup.padding.right, (int)Mathf.Floor(cellSpaceY), (int)Mathf.Floor(cellSpaceY));
                m_HorVLayoutGroup.spacing = cellSpaceY;
            }
        }
        #endregion

        #region Inner class
        #endregion
    }
}
