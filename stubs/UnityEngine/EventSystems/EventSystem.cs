// Stand-in for Unity's UnityEngine.EventSystems (event system, event data, handler interfaces, ExecuteEvents; engine not on this machine).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnValidate() { }
		protected virtual void Reset() { }
		protected virtual void OnRectTransformDimensionsChange() { }
		protected virtual void OnBeforeTransformParentChanged() { }
		protected virtual void OnTransformParentChanged() { }
		protected virtual void OnDidApplyAnimationProperties() { }
		protected virtual void OnCanvasGroupChanged() { }
		protected virtual void OnCanvasHierarchyChanged() { }

		public virtual bool IsActive() { return isActiveAndEnabled; }

		public bool IsDestroyed() { return this == null; }
	}

	// --- handler interfaces ---

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
	public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

	// --- event data ---

	public abstract class AbstractEventData
	{
		protected bool m_Used;

		public virtual void Reset() { m_Used = false; }
		public virtual void Use() { m_Used = true; }
		public virtual bool used { get { return m_Used; } }
	}

	public class BaseEventData : AbstractEventData
	{
		readonly EventSystem m_EventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			m_EventSystem = eventSystem;
		}

		public BaseInputModule currentInputModule { get { return m_EventSystem == null ? null : m_EventSystem.currentInputModule; } }

		public GameObject selectedObject
		{
			get { return m_EventSystem == null ? null : m_EventSystem.currentSelectedGameObject; }
			set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); }
		}
	}

	public enum MoveDirection { Left = 0, Up = 1, Right = 2, Down = 3, None = 4 }

	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { moveDir = MoveDirection.None; }

		public Vector2 moveVector { get; set; }
		public MoveDirection moveDir { get; set; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }
		public enum FramePressState { Pressed = 0, Released = 1, PressedAndReleased = 2, NotChanged = 3 }

		GameObject m_PointerPress;

		public List<GameObject> hovered = new List<GameObject>();

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
			eligibleForClick = false;
			pointerId = -1;
			useDragThreshold = true;
			button = InputButton.Left;
		}

		public GameObject pointerEnter { get; set; }
		public GameObject lastPress { get; private set; }
		public GameObject rawPointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public bool eligibleForClick { get; set; }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public float clickTime { get; set; }
		public int clickCount { get; set; }
		public Vector2 scrollDelta { get; set; }
		public bool useDragThreshold { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }

		public GameObject pointerPress
		{
			get { return m_PointerPress; }
			set
			{
				if (m_PointerPress == value) return;
				lastPress = m_PointerPress;
				m_PointerPress = value;
			}
		}

		public Camera enterEventCamera { get { return pointerCurrentRaycast.module == null ? null : pointerCurrentRaycast.module.eventCamera; } }
		public Camera pressEventCamera { get { return pointerPressRaycast.module == null ? null : pointerPressRaycast.module.eventCamera; } }

		public bool IsPointerMoving() { return delta.sqrMagnitude > 0f; }
		public bool IsScrolling() { return scrollDelta.sqrMagnitude > 0f; }
	}

	public struct RaycastResult
	{
		GameObject m_GameObject;

		public BaseRaycaster module;
		public float distance;
		public float index;
		public int depth;
		public int sortingLayer;
		public int sortingOrder;
		public Vector3 worldPosition;
		public Vector3 worldNormal;
		public Vector2 screenPosition;

		public GameObject gameObject { get { return m_GameObject; } set { m_GameObject = value; } }

		public bool isValid { get { return module != null && m_GameObject != null; } }

		public void Clear()
		{
			m_GameObject = null;
			module = null;
			distance = 0f;
			index = 0f;
			depth = 0;
			sortingLayer = 0;
			sortingOrder = 0;
			worldPosition = Vector3.zero;
			worldNormal = Vector3.up;
			screenPosition = Vector2.zero;
		}

		public override string ToString()
		{
			return isValid ? "Name: " + m_GameObject.name + "\nmodule: " + module + "\ndistance: " + distance + "\nindex: " + index + "\ndepth: " + depth : "";
		}
	}

	// --- raycasters ---

	public abstract class BaseRaycaster : UIBehaviour
	{
		internal static readonly List<BaseRaycaster> all = new List<BaseRaycaster>();

		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

		/// <summary>
		/// Returns null in this stub; in Unity eventCamera is abstract, so every raycaster has to
		/// supply its own camera.
		/// </summary>
		public virtual Camera eventCamera { get { return null; } }
		public virtual int sortOrderPriority { get { return int.MinValue; } }
		public virtual int renderOrderPriority { get { return int.MinValue; } }

		protected override void OnEnable()
		{
			base.OnEnable();
			if (!all.Contains(this))
				all.Add(this);
		}

		protected override void OnDisable()
		{
			all.Remove(this);
			base.OnDisable();
		}

		public override string ToString() { return "Name: " + gameObject + "\neventCamera: \nsortOrderPriority: " + sortOrderPriority + "\nrenderOrderPriority: " + renderOrderPriority; }
	}

	// --- the event system ---

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();

		GameObject m_CurrentSelected;
		BaseInputModule m_CurrentInputModule;
		bool m_SelectionGuard;

		[SerializeField] GameObject m_FirstSelected;
		[SerializeField] bool m_sendNavigationEvents = true;
		[SerializeField] int m_DragThreshold = 10;

		public static EventSystem current
		{
			get { return systems.Count > 0 ? systems[0] : null; }
			set
			{
				int i = systems.IndexOf(value);
				if (i >= 0)
				{
					systems.RemoveAt(i);
					systems.Insert(0, value);
				}
			}
		}

		public bool sendNavigationEvents { get { return m_sendNavigationEvents; } set { m_sendNavigationEvents = value; } }
		public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }
		public BaseInputModule currentInputModule { get { return m_CurrentInputModule; } }
		public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
		public bool alreadySelecting { get { return m_SelectionGuard; } }
		/// <summary>
		/// Always true in this stub; Unity reports whether the application currently has focus, as
		/// updated from OnApplicationFocus.
		/// </summary>
		public bool isFocused { get { return true; } }

		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

		// the old selection gets OnDeselect, the new one OnSelect
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_SelectionGuard)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			m_SelectionGuard = true;
			if (selected == m_CurrentSelected)
			{
				m_SelectionGuard = false;
				return;
			}
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
			m_CurrentSelected = selected;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			m_SelectionGuard = false;
		}

		// results are sorted front first: higher sort order, then later-drawn (higher depth), then nearer
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			foreach (BaseRaycaster module in BaseRaycaster.all.ToArray())
			{
				if (module == null || !module.IsActive())
					continue;
				module.Raycast(eventData, raycastResults);
			}
			// Unlike Unity, this comparer never compares the event cameras' depth for results from
			// different raycasters. It also orders sortingLayer by its raw ID instead of by the
			// layer's place in the sorting-layer list, so hits from several cameras or sorting
			// layers can come out in a different order than in Unity.
			raycastResults.Sort((a, b) =>
			{
				if (a.module != b.module && a.module != null && b.module != null)
				{
					if (a.module.sortOrderPriority != b.module.sortOrderPriority)
						return b.module.sortOrderPriority.CompareTo(a.module.sortOrderPriority);
					if (a.module.renderOrderPriority != b.module.renderOrderPriority)
						return b.module.renderOrderPriority.CompareTo(a.module.renderOrderPriority);
				}
				if (a.sortingLayer != b.sortingLayer)
					return b.sortingLayer.CompareTo(a.sortingLayer);
				if (a.sortingOrder != b.sortingOrder)
					return b.sortingOrder.CompareTo(a.sortingOrder);
				if (a.depth != b.depth && a.module == b.module)
					return b.depth.CompareTo(a.depth);
				if (a.distance != b.distance)
					return a.distance.CompareTo(b.distance);
				return a.index.CompareTo(b.index);
			});
		}

		public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }

		public bool IsPointerOverGameObject(int pointerId)
		{
			return m_CurrentInputModule != null && m_CurrentInputModule.IsPointerOverGameObject(pointerId);
		}

		/// <summary>
		/// Unlike Unity, this picks the first active input module and, when that differs from the
		/// current one, deactivates the old module and activates the new one. Unity's UpdateModules
		/// only refreshes the list of active modules and leaves the switch to Update.
		/// </summary>
		public void UpdateModules()
		{
			BaseInputModule found = null;
			foreach (BaseInputModule m in GetComponents<BaseInputModule>())
			{
				if (m.IsActive())
				{
					found = m;
					break;
				}
			}
			if (found == m_CurrentInputModule)
				return;
			if (m_CurrentInputModule != null)
				m_CurrentInputModule.DeactivateModule();
			m_CurrentInputModule = found;
			if (found != null)
				found.ActivateModule();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			systems.Add(this);
		}

		protected override void OnDisable()
		{
			if (m_CurrentInputModule != null)
			{
				m_CurrentInputModule.DeactivateModule();
				m_CurrentInputModule = null;
			}
			systems.Remove(this);
			base.OnDisable();
		}

		protected virtual void Update()
		{
			if (current != this)
				return;
			foreach (BaseInputModule m in GetComponents<BaseInputModule>())
				if (m.IsActive())
					m.UpdateModule();
			BaseInputModule active = null;
			foreach (BaseInputModule m in GetComponents<BaseInputModule>())
			{
				if (m.IsActive() && m.IsModuleSupported() && m.ShouldActivateModule())
				{
					active = m;
					break;
				}
			}
			if (active != m_CurrentInputModule)
			{
				if (m_CurrentInputModule != null)
					m_CurrentInputModule.DeactivateModule();
				m_CurrentInputModule = active;
				if (active != null)
					active.ActivateModule();
				if (m_CurrentSelected == null && m_FirstSelected != null)
					SetSelectedGameObject(m_FirstSelected);
			}
			if (m_CurrentInputModule != null)
				m_CurrentInputModule.Process();
		}
	}

	// --- input modules ---

	[RequireComponent(typeof(EventSystem))]
	public abstract class BaseInputModule : UIBehaviour
	{
		protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();
		EventSystem m_EventSystem;
		BaseEventData m_BaseEventData;

		protected EventSystem eventSystem { get { return m_EventSystem; } }

		public abstract void Process();

		public virtual void UpdateModule() { }
		public virtual bool IsModuleSupported() { return true; }
		public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }
		public virtual void ActivateModule() { }
		public virtual void DeactivateModule() { }
		public virtual bool IsPointerOverGameObject(int pointerId) { return false; }

		protected override void OnEnable()
		{
			base.OnEnable();
			m_EventSystem = GetComponent<EventSystem>();
			if (m_EventSystem != null)
				m_EventSystem.UpdateModules();
		}

		protected override void OnDisable()
		{
			if (m_EventSystem != null)
				m_EventSystem.UpdateModules();
			base.OnDisable();
		}

		protected virtual BaseEventData GetBaseEventData()
		{
			if (m_BaseEventData == null)
				m_BaseEventData = new BaseEventData(eventSystem);
			m_BaseEventData.Reset();
			return m_BaseEventData;
		}

		protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
		{
			foreach (RaycastResult r in candidates)
				if (r.gameObject != null)
					return r;
			return new RaycastResult();
		}

		// pointer enter / exit between the old hovered object and newEnterTarget, up to their common root
		protected void HandlePointerExitAndEnter(PointerEventData currentPointerData, GameObject newEnterTarget)
		{
			if (newEnterTarget == null || currentPointerData.pointerEnter == null)
			{
				foreach (GameObject h in currentPointerData.hovered.ToArray())
					ExecuteEvents.Execute(h, currentPointerData, ExecuteEvents.pointerExitHandler);
				currentPointerData.hovered.Clear();
				if (newEnterTarget == null)
				{
					currentPointerData.pointerEnter = null;
					return;
				}
			}
			if (currentPointerData.pointerEnter == newEnterTarget && newEnterTarget != null)
				return;
			GameObject commonRoot = null;
			if (currentPointerData.pointerEnter != null)
			{
				for (Transform t = newEnterTarget.transform; t != null && commonRoot == null; t = t.parent)
					for (Transform o = currentPointerData.pointerEnter.transform; o != null; o = o.parent)
						if (o == t)
						{
							commonRoot = t.gameObject;
							break;
						}
				for (Transform t = currentPointerData.pointerEnter.transform; t != null; t = t.parent)
				{
					if (commonRoot != null && t.gameObject == commonRoot)
						break;
					ExecuteEvents.Execute(t.gameObject, currentPointerData, ExecuteEvents.pointerExitHandler);
					currentPointerData.hovered.Remove(t.gameObject);
				}
			}
			currentPointerData.pointerEnter = newEnterTarget;
			for (Transform t = newEnterTarget.transform; t != null && t.gameObject != commonRoot; t = t.parent)
			{
				ExecuteEvents.Execute(t.gameObject, currentPointerData, ExecuteEvents.pointerEnterHandler);
				currentPointerData.hovered.Add(t.gameObject);
			}
		}
	}

	public abstract class PointerInputModule : BaseInputModule
	{
		public const int kMouseLeftId = -1;
		public const int kMouseRightId = -2;
		public const int kMouseMiddleId = -3;
		public const int kFakeTouchesId = -4;

		protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

		protected bool GetPointerData(int id, out PointerEventData data, bool create)
		{
			if (!m_PointerData.TryGetValue(id, out data) && create)
			{
				data = new PointerEventData(eventSystem) { pointerId = id };
				m_PointerData.Add(id, data);
				return true;
			}
			return false;
		}

		protected void RemovePointerData(PointerEventData data) { m_PointerData.Remove(data.pointerId); }

		public override bool IsPointerOverGameObject(int pointerId)
		{
			PointerEventData data;
			m_PointerData.TryGetValue(pointerId, out data);
			return data != null && data.pointerEnter != null;
		}

		protected void ClearSelection()
		{
			BaseEventData baseEventData = GetBaseEventData();
			foreach (PointerEventData p in m_PointerData.Values)
				HandlePointerExitAndEnter(p, null);
			m_PointerData.Clear();
			eventSystem.SetSelectedGameObject(null, baseEventData);
		}

		protected void DeselectIfSelectionChanged(GameObject currentOverGo, BaseEventData pointerEvent)
		{
			GameObject selectHandlerGO = ExecuteEvents.GetEventHandler<ISelectHandler>(currentOverGo);
			if (selectHandlerGO != eventSystem.currentSelectedGameObject)
				eventSystem.SetSelectedGameObject(null, pointerEvent);
		}

		// one pointer's frame: raycast at position, then enter/exit, press, drag, release and click
		protected void ProcessPointer(int id, Vector2 position, Vector2 scroll, bool pressed, bool released, bool held)
		{
			PointerEventData data;
			bool created = GetPointerData(id, out data, true);
			data.Reset();
			data.delta = created ? Vector2.zero : position - data.position;
			data.position = position;
			data.scrollDelta = scroll;
			data.button = PointerEventData.InputButton.Left;
			eventSystem.RaycastAll(data, m_RaycastResultCache);
			RaycastResult raycast = FindFirstRaycast(m_RaycastResultCache);
			data.pointerCurrentRaycast = raycast;
			m_RaycastResultCache.Clear();
			GameObject over = raycast.gameObject;

			if (pressed)
			{
				data.eligibleForClick = true;
				data.delta = Vector2.zero;
				data.dragging = false;
				data.useDragThreshold = true;
				data.pressPosition = position;
				data.pointerPressRaycast = raycast;
				DeselectIfSelectionChanged(over, data);
				HandlePointerExitAndEnter(data, over);
				// the press goes to the nearest handler up the hierarchy; a click handler there counts as the pressed object too
				GameObject pressedGo = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler);
				if (pressedGo == null)
					pressedGo = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
				float now = Time.unscaledTime;
				data.clickCount = pressedGo == data.lastPress && now - data.clickTime < 0.3f ? data.clickCount + 1 : 1;
				data.clickTime = now;
				data.pointerPress = pressedGo;
				data.rawPointerPress = over;
				data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
				if (data.pointerDrag != null)
					ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
			}
			else if (!held && !released)
				HandlePointerExitAndEnter(data, over);

			if (held && !released && data.pointerDrag != null)
			{
				int threshold = eventSystem.pixelDragThreshold;
				if (!data.dragging && (!data.useDragThreshold || (position - data.pressPosition).sqrMagnitude >= threshold * threshold))
				{
					ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
					data.dragging = true;
				}
				if (data.dragging && data.IsPointerMoving())
				{
					// once dragging, the press no longer ends in a click
					if (data.pointerPress != null && data.pointerPress != data.pointerDrag)
					{
						ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
						data.eligibleForClick = false;
						data.pointerPress = null;
						data.rawPointerPress = null;
					}
					ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
				}
			}

			if (released)
			{
				ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
				if (data.pointerPress != null && data.eligibleForClick && data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over))
					ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
				else if (data.dragging && data.pointerDrag != null)
					ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.dropHandler);
				if (data.dragging && data.pointerDrag != null)
					ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
				data.eligibleForClick = false;
				data.pointerPress = null;
				data.rawPointerPress = null;
				data.dragging = false;
				data.pointerDrag = null;
				HandlePointerExitAndEnter(data, over);
			}

			if (scroll.sqrMagnitude > 0f)
				ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.scrollHandler);
		}
	}

	public class StandaloneInputModule : PointerInputModule
	{
		[SerializeField] bool m_ForceModuleActive;

		public bool forceModuleActive { get { return m_ForceModuleActive; } set { m_ForceModuleActive = value; } }

		public override bool IsModuleSupported() { return true; }

		/// <summary>
		/// Here forceModuleActive turns the module on even when base.ShouldActivateModule is false,
		/// and no input is needed. In Unity the base check must pass first, and forceModuleActive
		/// only stands in for recent submit, cancel, mouse or touch input.
		/// </summary>
		public override bool ShouldActivateModule() { return m_ForceModuleActive || base.ShouldActivateModule(); }

		public override void ActivateModule()
		{
			base.ActivateModule();
			GameObject toSelect = eventSystem.currentSelectedGameObject;
			if (toSelect == null)
				toSelect = eventSystem.firstSelectedGameObject;
			eventSystem.SetSelectedGameObject(toSelect, GetBaseEventData());
		}

		public override void DeactivateModule()
		{
			base.DeactivateModule();
			ClearSelection();
		}

		/// <summary>
		/// Unlike Unity's StandaloneInputModule, this never sends move, submit or cancel navigation
		/// events, and sendNavigationEvents is not read.
		/// </summary>
		public override void Process()
		{
			if (eventSystem.currentSelectedGameObject != null)
				ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, GetBaseEventData(), ExecuteEvents.updateSelectedHandler);
			ProcessInput();
		}

		// touches when there are any, else the left mouse button; a finished touch leaves (exit events) and is forgotten
		protected virtual void ProcessInput()
		{
			if (Input.touchCount > 0)
			{
				foreach (Touch t in Input.touches)
				{
					bool ended = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
					ProcessPointer(t.fingerId, t.position, Vector2.zero, t.phase == TouchPhase.Began, ended, !ended);
					if (ended)
					{
						PointerEventData data;
						GetPointerData(t.fingerId, out data, false);
						if (data != null)
						{
							HandlePointerExitAndEnter(data, null);
							RemovePointerData(data);
						}
					}
				}
				return;
			}
			// Only the left mouse button is processed; Unity's module also sends pointer events
			// for the right and middle buttons, under kMouseRightId and kMouseMiddleId.
			ProcessPointer(kMouseLeftId, Input.mousePosition, Input.mouseScrollDelta, Input.GetMouseButtonDown(0), Input.GetMouseButtonUp(0), Input.GetMouseButton(0) || Input.GetMouseButtonDown(0));
		}
	}

	// --- dispatch ---

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			T t = data as T;
			if (t == null)
				throw new ArgumentException("Invalid type: " + data.GetType() + " passed to event expecting " + typeof(T));
			return t;
		}

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, d) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IDropHandler> dropHandler { get; } = (h, d) => h.OnDrop(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IScrollHandler> scrollHandler { get; } = (h, d) => h.OnScroll(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get; } = (h, d) => h.OnUpdateSelected(d);
		public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
		public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);
		public static EventFunction<IMoveHandler> moveHandler { get; } = (h, d) => h.OnMove(ValidateEventData<AxisEventData>(d));
		public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);
		public static EventFunction<ICancelHandler> cancelHandler { get; } = (h, d) => h.OnCancel(d);

		// the target's enabled components implementing T (plain components count; behaviours must be active and enabled)
		static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
		{
			List<T> list = new List<T>();
			if (target == null || !target.activeInHierarchy)
				return list;
			foreach (Component c in target.GetComponents<Component>())
			{
				if (!(c is T))
					continue;
				Behaviour b = c as Behaviour;
				if (b != null && !b.isActiveAndEnabled)
					continue;
				list.Add((T)(object)c);
			}
			return list;
		}

		// hands eventData to every handler of T on target; true if at least one got it
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = Handlers<T>(target);
			foreach (T h in handlers)
			{
				try
				{
					functor(h, eventData);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		// runs on the first object from root upward that handles T, and returns it
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			if (root == null)
				return null;
			for (Transform t = root.transform; t != null; t = t.parent)
				if (Execute(t.gameObject, eventData, callbackFunction))
					return t.gameObject;
			return null;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			return Handlers<T>(go).Count > 0;
		}

		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			if (root == null)
				return null;
			for (Transform t = root.transform; t != null; t = t.parent)
				if (CanHandleEvent<T>(t.gameObject))
					return t.gameObject;
			return null;
		}
	}

	// --- EventTrigger ---

	public enum EventTriggerType
	{
		PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
		UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14,
		Submit = 15, Cancel = 16
	}

	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IDragHandler, IDropHandler, IPointerDownHandler, IPointerUpHandler,
		IPointerClickHandler, ISelectHandler, IDeselectHandler, IScrollHandler, IMoveHandler, IUpdateSelectedHandler, IInitializePotentialDragHandler,
		IBeginDragHandler, IEndDragHandler, ISubmitHandler, ICancelHandler
	{
		[Serializable]
		public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		[SerializeField] List<Entry> m_Delegates;

		public List<Entry> triggers
		{
			get
			{
				if (m_Delegates == null)
					m_Delegates = new List<Entry>();
				return m_Delegates;
			}
			set { m_Delegates = value; }
		}

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry e in triggers.ToArray())
				if (e != null && e.eventID == id && e.callback != null)
					e.callback.Invoke(eventData);
		}

		public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
		public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
		public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
		public virtual void OnDrop(PointerEventData eventData) { Execute(EventTriggerType.Drop, eventData); }
		public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
		public virtual void OnSelect(BaseEventData eventData) { Execute(EventTriggerType.Select, eventData); }
		public virtual void OnDeselect(BaseEventData eventData) { Execute(EventTriggerType.Deselect, eventData); }
		public virtual void OnScroll(PointerEventData eventData) { Execute(EventTriggerType.Scroll, eventData); }
		public virtual void OnMove(AxisEventData eventData) { Execute(EventTriggerType.Move, eventData); }
		public virtual void OnUpdateSelected(BaseEventData eventData) { Execute(EventTriggerType.UpdateSelected, eventData); }
		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { Execute(EventTriggerType.InitializePotentialDrag, eventData); }
		public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
		public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
		public virtual void OnSubmit(BaseEventData eventData) { Execute(EventTriggerType.Submit, eventData); }
		public virtual void OnCancel(BaseEventData eventData) { Execute(EventTriggerType.Cancel, eventData); }
	}
}
