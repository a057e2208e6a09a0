/*
 * Recycles a fixed set of equipment cells as the content scrolls. Update adds a spare-row margin
 * to the anchored position, then calls ScrollDown or ScrollUp once per item step until the tracker
 * m_diffPreFramePosition is within one ItemScale of that position. ScrollDown moves the first cell
 * of m_itemList to the end and ScrollUp moves the last cell to the front; each places the cell in
 * its new slot and raises onUpdateItem so a listener can fill it. The counter m_currentItemNo and
 * the tracker change together on every call, and ResetDataEquipment zeroes both.
 */
using UnityEngine;
using Saga.InfiniteScrolls;

/// <summary>
/// Infinite scroll. It creates a cell for your data and scrolls.
/// </summary>
public class InfiniteScrollEquipment : InfiniteScroll
{
    #region Public and Protected Fields
    /// <summary>
    /// The number of Topspare rows.
    /// めり込まないように_RectTransform.anchoredPosition.xにオフセットをかける
    /// </summary>
    [SerializeField]
    protected int m_topSpareRows = 2;
    /// <summary>
    /// Added to y in vertical mode only, so with -10 slot 3 at ItemScale 100 lands at y -310;
    /// horizontal placement ignores it.
    /// </summary>
    protected float heightOffset = -10f;
    #endregion

    #region public method
    /// <summary>
    /// Get the number of instantiated item.
    /// </summary>
    /// <value>The number of instantiated item.</value>
    public int instantiateItemCount
    {
        get
        {
            return m_instantateItemCount;
        }
    }
    #endregion

    #region protected method

#region Unity functions
    protected override void Update()
    {
        if(!isInitialized || !isInitializeCoroutine) return;
        //Bottomから見ているので逆さまになる為足す
        //めり込まないように_RectTransform.anchoredPosition.xにオフセットをかける
        float scrollPosition = AnchoredPosition + ItemScale * m_topSpareRows;

        // Each ScrollDown lowers the tracker by ItemScale, so this loop ends; a fast scroll can
        // recycle several cells in one frame.
        for(;scrollPosition - m_diffPreFramePosition < 0;) ScrollDown(scrollPosition);
        for(;scrollPosition - m_diffPreFramePosition > ItemScale;) ScrollUp(scrollPosition);
    }
#endregion
    /// <summary>
    /// Show the latest item.
    /// </summary>
    /// <param name="_num">The item number.</param>
    /// <param name="_offset">The offset.</param>
    public override void ShowLatestItem(int _num = 0, int _offset = 0)
    {
        //生成しているインスタンス数の表示位置を変更
        {
            //数値分座標を変更
            _RectTransform.anchoredPosition = direction == Direction.Vertical
                ? new Vector2(0, _num * ItemScale - _offset)
                : new Vector2(_num * ItemScale - _offset, 0);
        }
        

        //めり込まないように_RectTransform.anchoredPosition.xにオフセットをかける
        float scrollPosition = AnchoredPosition + ItemScale * m_topSpareRows;
        // The content was first moved to _num * ItemScale - _offset (5, 20 and 100 give 480). Only
        // the downward loop runs here, so cells only catch up on forward jumps.
        for(; scrollPosition - m_diffPreFramePosition < 0;) ScrollDown(scrollPosition);
    }

    /// <summary>
    /// Scroll down.
    /// </summary>
    /// <param name="_scrollPosition">The new scroll position.</param>
    protected void ScrollDown(float _scrollPosition)
    {
        // The slot just past the last live cell: with 8 instances and counter 2 this is 10, placed
        // at 1000 when ItemScale is 100.
        int index = m_currentItemNo + m_instantateItemCount;
        m_diffPreFramePosition -= ItemScale;

        RectTransform item = m_itemList[0];
        // Past m_max or with a negative counter no cell moves, yet the counter still advances,
        // keeping it paired with the tracker.
        if(index < m_max && m_currentItemNo >= 0)
        {
            m_itemList.RemoveAt(0);

            m_itemList.Add(item);

            float pos = ItemScale * m_instantateItemCount + ItemScale * m_currentItemNo;

            //上記インスタンスの表示位置
            //めり込まないように_RectTransform.anchoredPosition.xにオフセットをかける
            item.anchoredPosition = direction == Direction.Vertical
                ? new Vector2(0, -pos + heightOffset)
                : new Vector2(pos, 0);

            // Tested after the tracker step, so during a long jump a cell that this same loop will
            // recycle again is not refilled.
            if(_scrollPosition - m_diffPreFramePosition + ItemScale * m_instantateItemCount >= 0)
            {
                onUpdateItem.Invoke(index, item.gameObject);
            }
        }
        ++m_currentItemNo;
    }

    /// <summary>
    /// Scroll up.
    /// </summary>
    /// <param name="_scrollPosition">The new scroll position.</param>
    protected void ScrollUp(float _scrollPosition)
    {
        // Taken before the decrement below, so the m_max test uses the pre-move counter.
        int index = m_currentItemNo + m_instantateItemCount;
        m_diffPreFramePosition += ItemScale;

        int lastIndex = m_instantateItemCount - 1;
        RectTransform item = m_itemList[lastIndex];

        if(m_currentItemNo > 0 && index <= m_max)
        {
            m_itemList.RemoveAt(lastIndex);

            m_itemList.Insert(0, item);

            --m_currentItemNo;

            float pos = ItemScale * m_currentItemNo;

            //上記インスタンスの表示位置
            //めり込まないように_RectTransform.anchoredPosition.xにオフセットをかける
            item.anchoredPosition = direction == Direction.Vertical
                ? new Vector2(0, -pos + heightOffset)
                : new Vector2(pos, 0);

            if(_scrollPosition - m_diffPreFramePosition - ItemScale * m_instantateItemCount <= ItemScale)
            {
                onUpdateItem.Invoke(m_currentItemNo, item.gameObject);
            }
        }
        else
        {
            // At the top the counter still drops, matching the tracker change above.
            --m_currentItemNo;
        }
    }

    /// <summary>
    /// Resets the data.
    /// </summary>
    public void ResetDataEquipment()
    {
        // Cells return to slots 0, 1, 2… in list order; they are only moved and are not refilled
        // through onUpdateItem.
        m_currentItemNo = 0;
        m_diffPreFramePosition = 0;

        _RectTransform.anchoredPosition = new Vector2(0, 0);
        for(int i = 0; i < m_itemList.Count; ++i)
        {
            RectTransform item = m_itemList[i];
            //めり込まないように_RectTransform.anchoredPosition.xにオフセットをかける
            item.anchoredPosition = direction == Direction.Vertical
                ? new Vector2(0, -ItemScale * i + heightOffset)
                : new Vector2(ItemScale * i, 0);
        }
    }
#endregion
}
