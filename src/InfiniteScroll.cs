using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Saga.InfiniteScrolls;

/// <summary>
/// Infinite scroll. A few cells are made from a prototype and recycled as the content moves; each
/// cell is handed the index of the data entry it now stands for through onUpdateItem, which the
/// IInfiniteScrollSetup controllers on the same object listen to.
/// </summary>
public class InfiniteScroll : UIBehaviour
{
	public enum Direction
	{
		Vertical,
		Horizontal,
	}

	[System.Serializable]
	public class UpdateItemEvent : UnityEvent<int, GameObject> {}

	#region Public and Protected Fields
	/// <summary>
	/// The cell prototype; it stays hidden and is copied m_instantateItemCount times.
	/// </summary>
	[SerializeField]
	protected RectTransform m_itemBase;
	[SerializeField, Range(0, 30)]
	protected int m_instantateItemCount = 9;

	public Direction direction;
	public UpdateItemEvent onUpdateItem = new UpdateItemEvent();

	/// <summary>
	/// The cells in display order; the first stands for item m_currentItemNo.
	/// </summary>
	protected List<RectTransform> m_itemList = new List<RectTransform>();
	protected float m_diffPreFramePosition = 0;
	protected int m_currentItemNo = 0;
	protected int m_max = 0;
	protected int m_offset = 0;
	/// <summary>
	/// Set once the initialize coroutine has let a frame pass; until then the cells do not follow
	/// the scroll position.
	/// </summary>
	protected bool isInitializeCoroutine = false;
	#endregion

	public bool isInitialized { get; protected set; }

	public bool isDoneInitializeCoroutine
	{
		get { return isInitialized && isInitializeCoroutine; }
	}

	private RectTransform rectTransformCache;
	protected RectTransform _RectTransform
	{
		get
		{
			if(rectTransformCache == null) rectTransformCache = GetComponent<RectTransform>();
			return rectTransformCache;
		}
	}

	/// <summary>
	/// The scroll position; it grows negative as later items come into view.
	/// </summary>
	protected float AnchoredPosition
	{
		get { return direction == Direction.Vertical ? -_RectTransform.anchoredPosition.y : _RectTransform.anchoredPosition.x; }
	}

	/// <summary>
	/// The length of one cell along the scroll direction.
	/// </summary>
	public float ItemScale
	{
		get { return direction == Direction.Vertical ? m_itemBase.sizeDelta.y : m_itemBase.sizeDelta.x; }
	}

	#region public method
	/// <summary>
	/// Makes the cells from the prototype, once.
	/// </summary>
	public void GenerateItemList()
	{
		if(m_itemList.Count > 0) return;

		m_itemBase.gameObject.SetActive(false);
		for(int i = 0; i < m_instantateItemCount; i++)
		{
			RectTransform item = Instantiate(m_itemBase);
			item.SetParent(transform, false);
			item.name = i.ToString();
			item.anchoredPosition = CellPosition(ItemScale * i);
			item.gameObject.SetActive(true);
			m_itemList.Add(item);
		}
	}

	/// <summary>
	/// Sets the number of items, makes the cells if needed and fills them.
	/// </summary>
	/// <param name="_max">The number of items.</param>
	/// <param name="_offset">Extra length after the last item.</param>
	public void Initialize(int _max, int _offset = 0)
	{
		m_offset = _offset;
		GenerateItemList();
		SetMax(_max);
		UpdateItems();

		isInitialized = true;
		isInitializeCoroutine = false;
		// A coroutine cannot run on an inactive object; the scroll then stays not done.
		if(gameObject.activeInHierarchy) StartCoroutine(InitializeCoroutine());
	}

	/// <summary>
	/// Sets the number of items on the controllers, which size the content to it.
	/// </summary>
	public void SetMax(int _max)
	{
		m_max = _max;
		foreach(MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
		{
			IInfiniteScrollSetup setup = behaviour as IInfiniteScrollSetup;
			if(setup == null) continue;
			setup.SetMax(_max);
			setup.SetItemTotal(_max);
			setup.OnPostSetupItems(m_offset);
		}
	}

	/// <summary>
	/// Refills every cell with the item it stands for.
	/// </summary>
	public void UpdateItems()
	{
		for(int i = 0; i < m_itemList.Count; i++)
		{
			onUpdateItem.Invoke(m_currentItemNo + i, m_itemList[i].gameObject);
		}
	}

	/// <summary>
	/// Changes the number of items and refills every cell.
	/// </summary>
	public void UpdateItems(int _max)
	{
		SetMax(_max);
		UpdateItems();
	}

	/// <summary>
	/// Back to the first item, with the cells in their first places; Initialize must follow.
	/// </summary>
	public void ResetData()
	{
		m_currentItemNo = 0;
		m_diffPreFramePosition = 0;

		_RectTransform.anchoredPosition = new Vector2(0, 0);
		for(int i = 0; i < m_itemList.Count; ++i)
		{
			m_itemList[i].anchoredPosition = CellPosition(ItemScale * i);
		}
		isInitialized = false;
		isInitializeCoroutine = false;
	}

	/// <summary>
	/// Moves the content so item _num comes to the start, less _offset; a horizontal scroll takes
	/// the negated index.
	/// </summary>
	public virtual void ShowLatestItem(int _num = 0, int _offset = 0)
	{
		_RectTransform.anchoredPosition = direction == Direction.Vertical
			? new Vector2(0, GetItemPosition(_num, _offset))
			: new Vector2(GetItemPosition(_num, _offset), 0);
		FollowPosition();
	}

	public List<RectTransform> GetItemList()
	{
		return m_itemList;
	}

	public Vector2 GetCurrentPosition()
	{
		return _RectTransform.anchoredPosition;
	}

	/// <summary>
	/// The content position at which ShowLatestItem(_index, _offset) puts it.
	/// </summary>
	public float GetItemPosition(int _index, int _offset)
	{
		return _index * ItemScale - _offset;
	}

	/// <summary>
	/// Moves the content by _delta along the scroll direction.
	/// </summary>
	public void ManualScroll(float _delta)
	{
		Vector2 position = _RectTransform.anchoredPosition;
		if(direction == Direction.Vertical)
		{
			position.y += _delta;
		}
		else
		{
			position.x += _delta;
		}
		_RectTransform.anchoredPosition = position;
		FollowPosition();
	}

	/// <summary>
	/// Whether _num is the last item.
	/// </summary>
	public bool CheckLast(int _num)
	{
		return _num == m_max - 1;
	}
	#endregion

	#region protected method
	protected virtual void Update()
	{
		if(!isInitialized || !isInitializeCoroutine) return;
		FollowPosition();
	}

	/// <summary>
	/// Recycles cells until the window of cells covers the scroll position again.
	/// </summary>
	protected void FollowPosition()
	{
		if(m_itemList.Count == 0 || ItemScale <= 0) return;

		// The content went more than two rows toward later items: the first cell goes to the back.
		while(AnchoredPosition - m_diffPreFramePosition < -ItemScale * 2)
		{
			m_diffPreFramePosition -= ItemScale;
			RectTransform item = m_itemList[0];
			m_itemList.RemoveAt(0);
			m_itemList.Add(item);

			int index = m_currentItemNo + m_itemList.Count;
			item.anchoredPosition = CellPosition(ItemScale * index);
			onUpdateItem.Invoke(index, item.gameObject);
			++m_currentItemNo;
		}
		// The content went back past the first cell: the last cell comes to the front.
		while(AnchoredPosition - m_diffPreFramePosition > 0)
		{
			m_diffPreFramePosition += ItemScale;
			int last = m_itemList.Count - 1;
			RectTransform item = m_itemList[last];
			m_itemList.RemoveAt(last);
			m_itemList.Insert(0, item);

			--m_currentItemNo;
			item.anchoredPosition = CellPosition(ItemScale * m_currentItemNo);
			onUpdateItem.Invoke(m_currentItemNo, item.gameObject);
		}
	}

	private IEnumerator InitializeCoroutine()
	{
		// One frame lets the layout settle before the cells follow the scroll position.
		yield return null;
		isInitializeCoroutine = true;
	}

	private Vector2 CellPosition(float _pos)
	{
		return direction == Direction.Vertical ? new Vector2(0, -_pos) : new Vector2(_pos, 0);
	}
	#endregion
}
