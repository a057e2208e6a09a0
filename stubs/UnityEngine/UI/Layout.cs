// Stand-in for Unity's UnityEngine.UI layout, scrolling and canvas components (layout groups, LayoutElement, ScrollRect, CanvasScaler, GraphicRaycaster; engine not on this machine).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public interface ILayoutElement
	{
		void CalculateLayoutInputHorizontal();
		void CalculateLayoutInputVertical();
		float minWidth { get; }
		float preferredWidth { get; }
		float flexibleWidth { get; }
		float minHeight { get; }
		float preferredHeight { get; }
		float flexibleHeight { get; }
		int layoutPriority { get; }
	}

	public interface ILayoutController
	{
		void SetLayoutHorizontal();
		void SetLayoutVertical();
	}

	public interface ILayoutGroup : ILayoutController { }

	public interface ILayoutIgnorer
	{
		bool ignoreLayout { get; }
	}

	// Layout is redone for the outermost layout group above a changed rect, once a frame or on demand.
	public static class LayoutRebuilder
	{
		static readonly List<RectTransform> s_Pending = new List<RectTransform>();
		static bool s_Hooked;

		public static void MarkLayoutForRebuild(RectTransform rect)
		{
			if (rect == null)
				return;
			RectTransform root = null;
			// Only an enabled LayoutGroup counts as a group in this stub. Unity counts any enabled
			// ILayoutGroup as one, so a ScrollRect qualifies there. Unity also still marks a rect
			// that has no group above it when that rect carries its own layout controller; here
			// such a rect is dropped.
			for (RectTransform t = rect; t != null; t = t.parent as RectTransform)
			{
				if (HasGroup(t))
					root = t;
				else if (t != rect)
					break;
			}
			if (root == null || s_Pending.Contains(root))
				return;
			s_Pending.Add(root);
			if (!s_Hooked)
			{
				s_Hooked = true;
				Engine.pollers.Add(RebuildPending);
				Canvas.willRenderCanvases += RebuildPending;
			}
		}

		internal static void RebuildPending()
		{
			RectTransform[] pending = s_Pending.ToArray();
			s_Pending.Clear();
			foreach (RectTransform rect in pending)
				if (rect != null)
					ForceRebuildLayoutImmediate(rect);
		}

		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
			if (layoutRoot == null || !layoutRoot.gameObject.activeInHierarchy)
				return;
			// Each rect gets both axes, inputs then sets, before its children are visited. Unity
			// instead runs the whole horizontal pass first (inputs bottom-up, then sets top-down)
			// and only then the vertical pass.
			foreach (ILayoutElement e in layoutRoot.GetComponents<ILayoutElement>())
			{
				e.CalculateLayoutInputHorizontal();
				e.CalculateLayoutInputVertical();
			}
			foreach (ILayoutController c in layoutRoot.GetComponents<ILayoutController>())
			{
				Behaviour b = c as Behaviour;
				if (b != null && !b.isActiveAndEnabled)
					continue;
				c.SetLayoutHorizontal();
				c.SetLayoutVertical();
			}
			foreach (Transform child in layoutRoot)
				ForceRebuildLayoutImmediate(child as RectTransform);
		}

		internal static bool HasGroup(RectTransform t)
		{
			foreach (LayoutGroup g in t.GetComponents<LayoutGroup>())
				if (g.isActiveAndEnabled)
					return true;
			return false;
		}
	}

	public static class LayoutUtility
	{
		public static float GetMinSize(RectTransform rect, int axis) { return Get(rect, axis == 0 ? (Func<ILayoutElement, float>)(e => e.minWidth) : e => e.minHeight, 0f); }
		public static float GetPreferredSize(RectTransform rect, int axis) { return Mathf.Max(GetMinSize(rect, axis), Get(rect, axis == 0 ? (Func<ILayoutElement, float>)(e => e.preferredWidth) : e => e.preferredHeight, 0f)); }
		public static float GetFlexibleSize(RectTransform rect, int axis) { return Get(rect, axis == 0 ? (Func<ILayoutElement, float>)(e => e.flexibleWidth) : e => e.flexibleHeight, 0f); }
		public static float GetMinWidth(RectTransform rect) { return GetMinSize(rect, 0); }
		public static float GetPreferredWidth(RectTransform rect) { return GetPreferredSize(rect, 0); }
		public static float GetFlexibleWidth(RectTransform rect) { return GetFlexibleSize(rect, 0); }
		public static float GetMinHeight(RectTransform rect) { return GetMinSize(rect, 1); }
		public static float GetPreferredHeight(RectTransform rect) { return GetPreferredSize(rect, 1); }
		public static float GetFlexibleHeight(RectTransform rect) { return GetFlexibleSize(rect, 1); }

		// the enabled layout elements are asked in priority order; a negative answer means "not set", and among equal priorities the largest wins
		static float Get(RectTransform rect, Func<ILayoutElement, float> read, float fallback)
		{
			if (rect == null)
				return 0f;
			float value = fallback;
			int best = int.MinValue;
			foreach (ILayoutElement e in rect.GetComponents<ILayoutElement>())
			{
				Behaviour b = e as Behaviour;
				if (b != null && !b.isActiveAndEnabled)
					continue;
				float v = read(e);
				if (v < 0f)
					continue;
				if (e.layoutPriority > best)
				{
					best = e.layoutPriority;
					value = v;
				}
				else if (e.layoutPriority == best && v > value)
					value = v;
			}
			return value;
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
	{
		bool m_IgnoreLayout;
		float m_MinWidth = -1f;
		float m_MinHeight = -1f;
		float m_PreferredWidth = -1f;
		float m_PreferredHeight = -1f;
		float m_FlexibleWidth = -1f;
		float m_FlexibleHeight = -1f;
		int m_LayoutPriority = 1;

		public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; SetDirty(); } }
		public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; SetDirty(); } }
		public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; SetDirty(); } }
		public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; SetDirty(); } }
		public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; SetDirty(); } }
		public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; SetDirty(); } }
		public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; SetDirty(); } }
		public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; SetDirty(); } }

		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }

		protected override void OnEnable() { base.OnEnable(); SetDirty(); }
		protected override void OnDisable() { SetDirty(); base.OnDisable(); }

		protected void SetDirty() { LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform); }
	}

	// Places its active children (those not ignoring layout) inside its rect, less the padding.
	[DisallowMultipleComponent]
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
	{
		protected RectOffset m_Padding = new RectOffset();
		protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

		public RectOffset padding { get { return m_Padding; } set { m_Padding = value ?? new RectOffset(); SetDirty(); } }
		public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; SetDirty(); } }

		protected RectTransform rectTransform { get { return transform as RectTransform; } }

		protected List<RectTransform> rectChildren
		{
			get
			{
				List<RectTransform> list = new List<RectTransform>();
				foreach (Transform t in transform)
				{
					RectTransform r = t as RectTransform;
					if (r == null || !r.gameObject.activeInHierarchy)
						continue;
					bool ignored = false;
					foreach (ILayoutIgnorer ig in r.GetComponents<ILayoutIgnorer>())
					{
						Behaviour b = ig as Behaviour;
						if ((b == null || b.isActiveAndEnabled) && ig.ignoreLayout)
							ignored = true;
					}
					if (!ignored)
						list.Add(r);
				}
				return list;
			}
		}

		// the room the children need along an axis, padding included: (min, preferred)
		protected abstract Vector2 Needed(int axis);

		// moves and sizes the children along an axis
		protected abstract void Arrange(int axis);

		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual float minWidth { get { return Needed(0).x; } }
		public virtual float preferredWidth { get { return Needed(0).y; } }
		/// <summary>
		/// A group here never reports flexibility. In Unity a layout group reports the total
		/// flexible size it computed from its children, so a nested group can stretch.
		/// </summary>
		public virtual float flexibleWidth { get { return -1f; } }
		public virtual float minHeight { get { return Needed(1).x; } }
		public virtual float preferredHeight { get { return Needed(1).y; } }
		public virtual float flexibleHeight { get { return -1f; } }
		public virtual int layoutPriority { get { return 0; } }
		public virtual void SetLayoutHorizontal() { Arrange(0); }
		public virtual void SetLayoutVertical() { Arrange(1); }

		protected float PaddingOn(int axis) { return axis == 0 ? m_Padding.horizontal : m_Padding.vertical; }
		protected float StartPadding(int axis) { return axis == 0 ? m_Padding.left : m_Padding.top; }

		// 0 = left/top, 0.5 = centre, 1 = right/bottom
		protected float AlignmentOn(int axis)
		{
			int a = (int)m_ChildAlignment;
			return (axis == 0 ? a % 3 : a / 3) * 0.5f;
		}

		// puts the child's near edge at offset from the group's left (axis 0) or top (axis 1) edge, with the given size
		protected static void Place(RectTransform child, int axis, float offset, float size)
		{
			Vector2 anchor = child.anchorMin;
			anchor[axis] = axis == 0 ? 0f : 1f;
			Vector2 aMin = child.anchorMin, aMax = child.anchorMax;
			aMin[axis] = anchor[axis];
			aMax[axis] = anchor[axis];
			child.anchorMin = aMin;
			child.anchorMax = aMax;
			Vector2 sd = child.sizeDelta;
			sd[axis] = size;
			child.sizeDelta = sd;
			Vector2 pos = child.anchoredPosition;
			pos[axis] = axis == 0 ? offset + size * child.pivot.x : -offset - size * (1f - child.pivot.y);
			child.anchoredPosition = pos;
		}

		protected override void OnEnable() { base.OnEnable(); SetDirty(); }
		protected override void OnDisable() { SetDirty(); base.OnDisable(); }
		protected override void OnRectTransformDimensionsChange() { SetDirty(); }
		protected virtual void OnTransformChildrenChanged() { SetDirty(); }

		// children added, removed or shown/hidden, or the rect resized, since the last frame: lay out again
		[NonSerialized] int m_LastShape;

		/// <summary>
		/// Unity's LayoutGroup has no per-frame check like this. It relies on the child-change and
		/// dimension-change callbacks alone.
		/// </summary>
		void LateUpdate()
		{
			int shape = rectTransform.rect.size.GetHashCode();
			foreach (Transform t in transform)
				shape = shape * 31 + t.GetInstanceID() * (t.gameObject.activeSelf ? 1 : -1);
			if (shape == m_LastShape)
				return;
			m_LastShape = shape;
			SetDirty();
		}

		protected void SetDirty() { LayoutRebuilder.MarkLayoutForRebuild(rectTransform); }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		protected float m_Spacing;
		protected bool m_ChildForceExpandWidth = true;
		protected bool m_ChildForceExpandHeight = true;
		protected bool m_ChildControlWidth = true;
		protected bool m_ChildControlHeight = true;

		public float spacing { get { return m_Spacing; } set { m_Spacing = value; SetDirty(); } }
		public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; SetDirty(); } }
		public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; SetDirty(); } }
		public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; SetDirty(); } }
		public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; SetDirty(); } }

		protected abstract int mainAxis { get; }

		bool Controls(int axis) { return axis == 0 ? m_ChildControlWidth : m_ChildControlHeight; }
		bool Expands(int axis) { return axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight; }

		// a child's (min, preferred, flexible) along an axis; its own size when the group does not control it
		Vector3 ChildSize(RectTransform child, int axis)
		{
			if (!Controls(axis))
				return new Vector3(child.sizeDelta[axis], child.sizeDelta[axis], Expands(axis) ? 1f : 0f);
			float flexible = LayoutUtility.GetFlexibleSize(child, axis);
			if (Expands(axis))
				flexible = Mathf.Max(flexible, 1f);
			return new Vector3(LayoutUtility.GetMinSize(child, axis), LayoutUtility.GetPreferredSize(child, axis), flexible);
		}

		protected override Vector2 Needed(int axis)
		{
			List<RectTransform> children = rectChildren;
			float min = 0f, preferred = 0f;
			foreach (RectTransform c in children)
			{
				Vector3 s = ChildSize(c, axis);
				if (axis == mainAxis)
				{
					min += s.x;
					preferred += s.y;
				}
				else
				{
					min = Mathf.Max(min, s.x);
					preferred = Mathf.Max(preferred, s.y);
				}
			}
			if (axis == mainAxis && children.Count > 1)
			{
				min += m_Spacing * (children.Count - 1);
				preferred += m_Spacing * (children.Count - 1);
			}
			return new Vector2(min + PaddingOn(axis), Mathf.Max(min, preferred) + PaddingOn(axis));
		}

		protected override void Arrange(int axis)
		{
			List<RectTransform> children = rectChildren;
			float available = rectTransform.rect.size[axis] - PaddingOn(axis);
			if (axis != mainAxis)
			{
				// across the flow each child takes the whole room when it may grow, else its preferred size, aligned
				foreach (RectTransform c in children)
				{
					Vector3 s = ChildSize(c, axis);
					float size = Controls(axis) ? (s.z > 0f ? Mathf.Max(s.x, available) : Mathf.Clamp(available, s.x, s.y)) : s.y;
					Place(c, axis, StartPadding(axis) + (available - size) * AlignmentOn(axis), size);
				}
				return;
			}
			// along the flow: preferred sizes, the spare room shared by flexibility, or the block aligned when nothing grows
			List<Vector3> sizes = new List<Vector3>();
			float totalPreferred = 0f, totalMin = 0f, totalFlexible = 0f;
			foreach (RectTransform c in children)
			{
				Vector3 s = ChildSize(c, axis);
				sizes.Add(s);
				totalMin += s.x;
				totalPreferred += s.y;
				totalFlexible += s.z;
			}
			float gaps = children.Count > 1 ? m_Spacing * (children.Count - 1) : 0f;
			float spare = available - gaps - totalPreferred;
			float shrink = 1f;
			if (spare < 0f && totalPreferred > totalMin)
				shrink = Mathf.Clamp01((available - gaps - totalMin) / (totalPreferred - totalMin));
			float pos = StartPadding(axis);
			if (spare > 0f && (totalFlexible <= 0f || !Controls(axis)))
				pos += spare * AlignmentOn(axis);
			for (int i = 0; i < children.Count; i++)
			{
				Vector3 s = sizes[i];
				float size = spare < 0f ? Mathf.Lerp(s.x, s.y, shrink) : s.y;
				float cell = size;
				if (spare > 0f && totalFlexible > 0f)
				{
					cell += spare * s.z / totalFlexible;
					if (Controls(axis))
						size = cell;
				}
				Place(children[i], axis, pos + (cell - size) * AlignmentOn(axis), size);
				pos += cell + m_Spacing;
			}
		}
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		protected override int mainAxis { get { return 0; } }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		protected override int mainAxis { get { return 1; } }
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

		protected Corner m_StartCorner = Corner.UpperLeft;
		protected Axis m_StartAxis = Axis.Horizontal;
		protected Vector2 m_CellSize = new Vector2(100f, 100f);
		protected Vector2 m_Spacing = Vector2.zero;
		protected Constraint m_Constraint = Constraint.Flexible;
		protected int m_ConstraintCount = 2;

		public Corner startCorner { get { return m_StartCorner; } set { m_StartCorner = value; SetDirty(); } }
		public Axis startAxis { get { return m_StartAxis; } set { m_StartAxis = value; SetDirty(); } }
		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; SetDirty(); } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; SetDirty(); } }
		public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; SetDirty(); } }
		public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); SetDirty(); } }

		// how many cells fit along an axis in the rect
		int Fit(int axis)
		{
			float step = m_CellSize[axis] + m_Spacing[axis];
			if (step <= 0f)
				return int.MaxValue;
			return Mathf.Max(1, Mathf.FloorToInt((rectTransform.rect.size[axis] - PaddingOn(axis) + m_Spacing[axis] + 0.001f) / step));
		}

		// columns and rows the children take
		Vector2 Grid(int count)
		{
			int cols, rows;
			if (m_Constraint == Constraint.FixedColumnCount)
			{
				cols = m_ConstraintCount;
				rows = Mathf.Max(1, (count + cols - 1) / cols);
			}
			else if (m_Constraint == Constraint.FixedRowCount)
			{
				rows = m_ConstraintCount;
				cols = Mathf.Max(1, (count + rows - 1) / rows);
			}
			else if (m_StartAxis == Axis.Horizontal)
			{
				cols = Mathf.Min(Fit(0), Mathf.Max(1, count));
				rows = Mathf.Max(1, (count + cols - 1) / cols);
			}
			else
			{
				rows = Mathf.Min(Fit(1), Mathf.Max(1, count));
				cols = Mathf.Max(1, (count + rows - 1) / rows);
			}
			return new Vector2(cols, rows);
		}

		protected override Vector2 Needed(int axis)
		{
			// For the Flexible constraint, Unity reports a minimum of one column and a preferred
			// count of the rounded-up square root of the child count. This stub gives one size as
			// both minimum and preferred, taken from the grid as it fits the rect now.
			int n = (int)Grid(rectChildren.Count)[axis];
			float size = n * m_CellSize[axis] + (n - 1) * m_Spacing[axis] + PaddingOn(axis);
			return new Vector2(size, size);
		}

		protected override void Arrange(int axis)
		{
			List<RectTransform> children = rectChildren;
			Vector2 grid = Grid(children.Count);
			int cols = (int)grid.x, rows = (int)grid.y;
			int lines = axis == 0 ? cols : rows;
			float block = lines * m_CellSize[axis] + (lines - 1) * m_Spacing[axis];
			float start = StartPadding(axis) + (rectTransform.rect.size[axis] - PaddingOn(axis) - block) * AlignmentOn(axis);
			bool fromFar = axis == 0 ? ((int)m_StartCorner % 2 == 1) : ((int)m_StartCorner / 2 == 1);
			for (int i = 0; i < children.Count; i++)
			{
				int col = m_StartAxis == Axis.Horizontal ? i % cols : i / rows;
				int row = m_StartAxis == Axis.Horizontal ? i / cols : i % rows;
				int index = axis == 0 ? col : row;
				if (fromFar)
					index = lines - 1 - index;
				Place(children[i], axis, start + index * (m_CellSize[axis] + m_Spacing[axis]), m_CellSize[axis]);
			}
		}
	}

	// --- scrolling ---

	// Moves its content inside the view by drag or wheel; positions are read and set as 0..1 of the scrollable range.
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler, ILayoutElement, ILayoutGroup
	{
		public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content;
		bool m_Horizontal = true;
		bool m_Vertical = true;
		MovementType m_MovementType = MovementType.Elastic;
		float m_Elasticity = 0.1f;
		bool m_Inertia = true;
		float m_DecelerationRate = 0.135f;
		float m_ScrollSensitivity = 1f;
		RectTransform m_Viewport;
		ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		Vector2 m_Velocity;
		bool m_Dragging;
		Vector2 m_DragStartCursor;
		Vector2 m_DragStartContent;
		Vector2 m_LastPosition;
		Vector2 m_LastNormalized;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
		public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
		public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
		public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
		public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

		public override bool IsActive() { return base.IsActive() && m_Content != null; }

		public virtual void StopMovement() { m_Velocity = Vector2.zero; }

		// the content's rect in the view's space
		Rect ContentInView()
		{
			Vector3[] corners = new Vector3[4];
			m_Content.GetWorldCorners(corners);
			Vector3 a = viewRect.InverseTransformPoint(corners[0]);
			Vector3 b = viewRect.InverseTransformPoint(corners[2]);
			return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
		}

		// how far the content has to move on an axis to stop overrunning the view
		float Overrun(int axis, Rect c)
		{
			Rect v = viewRect.rect;
			float cMin = c.min[axis], cMax = c.max[axis], vMin = v.min[axis], vMax = v.max[axis];
			if (cMax - cMin <= vMax - vMin)
			{
				// a content smaller than the view stays at the view's start (left, or top)
				float target = axis == 0 ? vMin : vMax - (cMax - cMin);
				return target - cMin;
			}
			if (cMin > vMin)
				return vMin - cMin;
			if (cMax < vMax)
				return vMax - cMax;
			return 0f;
		}

		float GetNormalized(int axis)
		{
			if (m_Content == null)
				return 0f;
			Rect c = ContentInView();
			Rect v = viewRect.rect;
			float hidden = c.size[axis] - v.size[axis];
			if (hidden <= 0.001f)
				return v.min[axis] > c.min[axis] ? 1f : 0f;
			return (v.min[axis] - c.min[axis]) / hidden;
		}

		protected virtual void SetNormalizedPosition(float value, int axis)
		{
			if (m_Content == null)
				return;
			Rect c = ContentInView();
			Rect v = viewRect.rect;
			float hidden = c.size[axis] - v.size[axis];
			float wantedMin = v.min[axis] - value * hidden;
			float move = wantedMin - c.min[axis];
			if (Mathf.Abs(move) <= 0.001f)
				return;
			Vector2 p = m_Content.anchoredPosition;
			p[axis] += move;
			m_Content.anchoredPosition = p;
			Vector2 vel = m_Velocity;
			vel[axis] = 0f;
			m_Velocity = vel;
		}

		public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalizedPosition(value, 0); } }
		public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalizedPosition(value, 1); } }

		public Vector2 normalizedPosition
		{
			get { return new Vector2(GetNormalized(0), GetNormalized(1)); }
			set
			{
				SetNormalizedPosition(value.x, 0);
				SetNormalizedPosition(value.y, 1);
			}
		}

		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			if (!m_Horizontal)
				position.x = m_Content.anchoredPosition.x;
			if (!m_Vertical)
				position.y = m_Content.anchoredPosition.y;
			m_Content.anchoredPosition = position;
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
				m_Velocity = Vector2.zero;
		}

		Vector2 LocalCursor(PointerEventData eventData)
		{
			Vector2 local;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out local);
			return local;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive())
				return;
			m_DragStartCursor = LocalCursor(eventData);
			m_DragStartContent = m_Content.anchoredPosition;
			m_Dragging = true;
		}

		// the content follows the pointer; past the edges an elastic view gives way by half, a clamped one not at all
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
				return;
			Vector2 target = m_DragStartContent + (LocalCursor(eventData) - m_DragStartCursor);
			Vector2 old = m_Content.anchoredPosition;
			SetContentAnchoredPosition(target);
			if (m_MovementType != MovementType.Unrestricted)
			{
				Rect c = ContentInView();
				Vector2 p = m_Content.anchoredPosition;
				for (int axis = 0; axis < 2; axis++)
				{
					float over = Overrun(axis, c);
					// While the pointer drags past an edge, Unity resists with a rubber-band curve
					// scaled by the view's size. This stub moves the content back by a fixed half
					// of the overrun.
					p[axis] += m_MovementType == MovementType.Clamped ? over : over * 0.5f;
				}
				SetContentAnchoredPosition(p);
			}
			if (Time.unscaledDeltaTime > 0f)
				m_Velocity = (m_Content.anchoredPosition - old) / Time.unscaledDeltaTime;
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
				m_Dragging = false;
		}

		public virtual void OnScroll(PointerEventData data)
		{
			if (!IsActive())
				return;
			Vector2 delta = data.scrollDelta;
			delta.y = -delta.y;
			if (m_Vertical && !m_Horizontal)
				delta = new Vector2(0f, Mathf.Abs(delta.x) > Mathf.Abs(delta.y) ? delta.x : delta.y);
			else if (m_Horizontal && !m_Vertical)
				delta = new Vector2(Mathf.Abs(delta.y) > Mathf.Abs(delta.x) ? delta.y : delta.x, 0f);
			SetContentAnchoredPosition(m_Content.anchoredPosition + delta * m_ScrollSensitivity);
			if (m_MovementType == MovementType.Clamped)
				ClampNow();
		}

		void ClampNow()
		{
			Rect c = ContentInView();
			Vector2 p = m_Content.anchoredPosition;
			p.x += Overrun(0, c);
			p.y += Overrun(1, c);
			SetContentAnchoredPosition(p);
		}

		// after a drag: the content coasts with decaying velocity, and an elastic view pulls it back inside
		protected virtual void LateUpdate()
		{
			if (m_Content == null)
				return;
			float dt = Time.unscaledDeltaTime;
			if (!m_Dragging && dt > 0f)
			{
				Vector2 p = m_Content.anchoredPosition;
				Rect c = ContentInView();
				for (int axis = 0; axis < 2; axis++)
				{
					float over = m_MovementType == MovementType.Unrestricted ? 0f : Overrun(axis, c);
					Vector2 vel = m_Velocity;
					if (m_MovementType == MovementType.Elastic && Mathf.Abs(over) > 0.001f)
					{
						// Unity springs the content back with Mathf.SmoothDamp, using elasticity
						// as the smoothing time. This stub moves a dt/elasticity share of the
						// overrun each frame, so it snaps back at once when elasticity is zero or
						// below.
						float pull = m_Elasticity <= 0f ? 1f : Mathf.Clamp01(dt / m_Elasticity);
						p[axis] += over * pull;
						vel[axis] = 0f;
					}
					else if (m_Inertia)
					{
						vel[axis] *= Mathf.Pow(m_DecelerationRate, dt);
						if (Mathf.Abs(vel[axis]) < 1f)
							vel[axis] = 0f;
						p[axis] += vel[axis] * dt;
					}
					else
						vel[axis] = 0f;
					m_Velocity = vel;
				}
				SetContentAnchoredPosition(p);
				if (m_MovementType == MovementType.Clamped)
					ClampNow();
			}
			Vector2 normalized = normalizedPosition;
			if (m_Content.anchoredPosition != m_LastPosition || normalized != m_LastNormalized)
			{
				m_LastPosition = m_Content.anchoredPosition;
				m_LastNormalized = normalized;
				m_OnValueChanged.Invoke(normalized);
			}
		}

		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual float minWidth { get { return -1f; } }
		public virtual float preferredWidth { get { return -1f; } }
		public virtual float flexibleWidth { get { return -1f; } }
		public virtual float minHeight { get { return -1f; } }
		public virtual float preferredHeight { get { return -1f; } }
		public virtual float flexibleHeight { get { return -1f; } }
		public virtual int layoutPriority { get { return -1; } }
		/// <summary>
		/// In Unity these calls stretch the viewport and show or hide the scrollbars. Here they do
		/// nothing, and the stub has no scrollbar members.
		/// </summary>
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }

		protected override void OnDisable()
		{
			m_Dragging = false;
			m_Velocity = Vector2.zero;
			base.OnDisable();
		}
	}

	// --- canvas components ---

	// Sets its canvas's scale factor from the screen size once a frame.
	[RequireComponent(typeof(Canvas))]
	[DisallowMultipleComponent]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
		public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

		ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
		float m_ScaleFactor = 1f;
		float m_ReferencePixelsPerUnit = 100f;
		Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
		ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
		float m_MatchWidthOrHeight;

		public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }
		public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
		public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }
		public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }

		protected override void OnEnable() { base.OnEnable(); Handle(); }
		protected virtual void Update() { Handle(); }

		protected virtual void Handle()
		{
			Canvas canvas = GetComponent<Canvas>();
			if (canvas == null || !canvas.isRootCanvas)
				return;
			canvas.referencePixelsPerUnit = m_ReferencePixelsPerUnit;
			// Unity derives the constant-physical-size factor from Screen.dpi and its physical
			// unit settings. This stub fixes that factor at 1. For world space it also uses 1,
			// where Unity uses its dynamic pixels-per-unit setting.
			if (canvas.renderMode == RenderMode.WorldSpace || m_UiScaleMode == ScaleMode.ConstantPhysicalSize)
			{
				canvas.scaleFactor = 1f;
				return;
			}
			if (m_UiScaleMode == ScaleMode.ConstantPixelSize || m_ReferenceResolution.x <= 0f || m_ReferenceResolution.y <= 0f)
			{
				canvas.scaleFactor = m_ScaleFactor;
				return;
			}
			float byWidth = Screen.width / m_ReferenceResolution.x;
			float byHeight = Screen.height / m_ReferenceResolution.y;
			float scale;
			if (m_ScreenMatchMode == ScreenMatchMode.Expand)
				scale = Mathf.Min(byWidth, byHeight);
			else if (m_ScreenMatchMode == ScreenMatchMode.Shrink)
				scale = Mathf.Max(byWidth, byHeight);
			else
				scale = Mathf.Pow(byWidth, 1f - m_MatchWidthOrHeight) * Mathf.Pow(byHeight, m_MatchWidthOrHeight);
			canvas.scaleFactor = scale;
		}
	}

	// Finds the graphics of its canvas under a screen point; the one drawn last (lowest in the hierarchy) comes first.
	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster
	{
		bool m_IgnoreReversedGraphics = true;

		public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }

		Canvas canvas { get { return GetComponent<Canvas>(); } }

		public override int sortOrderPriority { get { Canvas c = canvas; return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : base.sortOrderPriority; } }

		public override Camera eventCamera
		{
			get
			{
				Canvas c = canvas;
				if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay)
					return null;
				return c.worldCamera != null ? c.worldCamera : (c.renderMode == RenderMode.WorldSpace ? Camera.main : null);
			}
		}

		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			Canvas c = canvas;
			if (c == null)
				return;
			Camera cam = eventCamera;
			Graphic[] graphics = c.GetComponentsInChildren<Graphic>();
			// Unity orders hits by each graphic's render depth, highest first, and stores that
			// depth. This stub walks the hierarchy order backwards and stores the array index as
			// depth.
			for (int i = graphics.Length - 1; i >= 0; i--)
			{
				Graphic g = graphics[i];
				if (g.canvas != c || !g.raycastTarget || g.canvasRenderer.cull)
					continue;
				if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, cam) || !g.Raycast(eventData.position, cam))
					continue;
				if (m_IgnoreReversedGraphics && Vector3.Dot(g.transform.rotation * Vector3.forward, cam == null ? Vector3.forward : cam.transform.forward) <= 0f)
					continue;
				// Unity measures distance along the pointer ray to the graphic's plane. This stub
				// measures along the camera's forward axis to the graphic's position, which
				// differs for graphics away from the screen centre or tilted.
				float distance = cam == null ? 0f : Vector3.Dot(g.transform.position - cam.transform.position, cam.transform.forward);
				if (distance < 0f)
					continue;
				resultAppendList.Add(new RaycastResult
				{
					gameObject = g.gameObject,
					module = this,
					distance = distance,
					screenPosition = eventData.position,
					index = resultAppendList.Count,
					depth = i,
					sortingLayer = c.sortingLayerID,
					sortingOrder = c.sortingOrder
				});
			}
		}
	}
}
