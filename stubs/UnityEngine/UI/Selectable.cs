// Stand-in for Unity's UnityEngine.UI controls (Selectable, Button, Toggle, ToggleGroup, Slider, Dropdown, InputField; engine not on this machine).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
		public Color selectedColor;
		public Color disabledColor;
		public float colorMultiplier;
		public float fadeDuration;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				ColorBlock c = new ColorBlock();
				c.normalColor = Color.white;
				c.highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f);
				c.pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f);
				c.selectedColor = new Color(0.96f, 0.96f, 0.96f, 1f);
				c.disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f);
				c.colorMultiplier = 1f;
				c.fadeDuration = 0.1f;
				return c;
			}
		}
	}

	[Serializable]
	public struct SpriteState
	{
		public Sprite highlightedSprite;
		public Sprite pressedSprite;
		public Sprite selectedSprite;
		public Sprite disabledSprite;
	}

	// A control that can be selected and pressed; its target graphic shows the state by tint or sprite.
	[DisallowMultipleComponent]
	[SelectionBase]
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler, IMoveHandler
	{
		public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }

		protected enum SelectionState { Normal = 0, Highlighted = 1, Pressed = 2, Selected = 3, Disabled = 4 }

		Transition m_Transition = Transition.ColorTint;
		ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		SpriteState m_SpriteState;
		bool m_Interactable = true;
		Graphic m_TargetGraphic;
		bool m_PointerInside;
		bool m_PointerDown;
		bool m_HasSelection;

		public Transition transition { get { return m_Transition; } set { m_Transition = value; OnSetProperty(); } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; OnSetProperty(); } }
		public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; OnSetProperty(); } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; OnSetProperty(); } }
		public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }

		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value)
					return;
				m_Interactable = value;
				if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
					EventSystem.current.SetSelectedGameObject(null);
				OnSetProperty();
			}
		}

		// interactable, and not turned off by an enclosing CanvasGroup
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled)
						continue;
					if (!g.interactable)
						return false;
					if (g.ignoreParentGroups)
						return true;
				}
			}
			return true;
		}

		protected SelectionState currentSelectionState
		{
			get
			{
				if (!IsInteractable())
					return SelectionState.Disabled;
				if (m_PointerDown)
					return SelectionState.Pressed;
				if (m_HasSelection)
					return SelectionState.Selected;
				if (m_PointerInside)
					return SelectionState.Highlighted;
				return SelectionState.Normal;
			}
		}

		protected bool IsHighlighted() { return IsActive() && IsInteractable() && m_PointerInside && !m_PointerDown && !m_HasSelection; }
		protected bool IsPressed() { return IsActive() && IsInteractable() && m_PointerDown; }

		protected override void Awake()
		{
			if (m_TargetGraphic == null)
				m_TargetGraphic = BaseMeshEffect.FirstGraphic(this);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
				m_HasSelection = true;
			m_PointerDown = false;
			DoStateTransition(currentSelectionState, true);
		}

		protected override void OnDisable()
		{
			m_PointerInside = false;
			m_PointerDown = false;
			m_HasSelection = false;
			DoStateTransition(currentSelectionState, true);
			base.OnDisable();
		}

		protected override void OnCanvasGroupChanged() { OnSetProperty(); }

		void OnSetProperty()
		{
			if (isActiveAndEnabled)
				DoStateTransition(currentSelectionState, false);
		}

		protected virtual void InstantClearState()
		{
			m_PointerInside = false;
			m_PointerDown = false;
			m_HasSelection = false;
			DoStateTransition(SelectionState.Normal, true);
		}

		// shows the state on the target graphic: a tint from the colour block, or a sprite from the sprite state
		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			if (m_TargetGraphic == null)
				return;
			// The Animation transition does nothing in this stub, which handles only ColorTint and
			// SpriteSwap; Unity's Selectable sets the Animator trigger named for each state.
			if (m_Transition == Transition.ColorTint)
			{
				Color c;
				switch (state)
				{
					case SelectionState.Highlighted: c = m_Colors.highlightedColor; break;
					case SelectionState.Pressed: c = m_Colors.pressedColor; break;
					case SelectionState.Selected: c = m_Colors.selectedColor; break;
					case SelectionState.Disabled: c = m_Colors.disabledColor; break;
					default: c = m_Colors.normalColor; break;
				}
				m_TargetGraphic.CrossFadeColor(c * m_Colors.colorMultiplier, instant ? 0f : m_Colors.fadeDuration, true, true);
			}
			else if (m_Transition == Transition.SpriteSwap && image != null)
			{
				Sprite s = null;
				switch (state)
				{
					case SelectionState.Highlighted: s = m_SpriteState.highlightedSprite; break;
					case SelectionState.Pressed: s = m_SpriteState.pressedSprite; break;
					case SelectionState.Selected: s = m_SpriteState.selectedSprite; break;
					case SelectionState.Disabled: s = m_SpriteState.disabledSprite; break;
				}
				image.overrideSprite = s;
			}
		}

		public virtual void Select()
		{
			if (EventSystem.current == null || EventSystem.current.alreadySelecting)
				return;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			// Unity's Selectable also leaves the selection alone when the navigation mode is None.
			// This stub has no navigation setting, so an interactable control is always selected
			// on a left press.
			if (IsInteractable() && EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			m_PointerDown = true;
			DoStateTransition(currentSelectionState, false);
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			m_PointerDown = false;
			DoStateTransition(currentSelectionState, false);
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			m_PointerInside = true;
			DoStateTransition(currentSelectionState, false);
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			m_PointerInside = false;
			DoStateTransition(currentSelectionState, false);
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
			m_HasSelection = true;
			DoStateTransition(currentSelectionState, false);
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
			m_HasSelection = false;
			DoStateTransition(currentSelectionState, false);
		}

		/// <summary>
		/// Empty in this stub, so arrow keys and gamepad moves never change the selection. Unity's
		/// Selectable moves the selection to the neighbouring selectable in the event's move
		/// direction.
		/// </summary>
		public virtual void OnMove(AxisEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		void Press()
		{
			if (!IsActive() || !IsInteractable())
				return;
			m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			Press();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			// Unity's Button also shows the pressed state on submit and then fades back. This stub
			// only invokes onClick.
			Press();
		}
	}

	// An on/off control; in a group, switching one on switches the others off.
	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
	{
		public enum ToggleTransition { None = 0, Fade = 1 }

		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleTransition toggleTransition = ToggleTransition.Fade;
		public Graphic graphic;
		public ToggleEvent onValueChanged = new ToggleEvent();
		ToggleGroup m_Group;
		bool m_IsOn;

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null)
					m_Group.UnregisterToggle(this);
				m_Group = value;
				if (m_Group != null && IsActive())
				{
					m_Group.RegisterToggle(this);
					if (m_IsOn)
						m_Group.NotifyToggleOn(this);
				}
				PlayEffect(true);
			}
		}

		public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

		void Set(bool value, bool sendCallback)
		{
			bool was = m_IsOn;
			if (was == value)
				return;
			m_IsOn = value;
			if (m_Group != null && IsActive())
			{
				// the last toggle on in a group that forbids none being on stays on
				if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this, sendCallback);
				}
			}
			PlayEffect(toggleTransition == ToggleTransition.None);
			if (sendCallback && m_IsOn != was)
				onValueChanged.Invoke(m_IsOn);
		}

		void PlayEffect(bool instant)
		{
			if (graphic == null)
				return;
			// Setting the alpha before the cross-fade leaves nothing to fade, so the Fade
			// transition shows as an instant change here. Unity sets the alpha directly only in
			// the editor outside play mode, and otherwise cross-fades over 0.1 seconds.
			graphic.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
			graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (m_Group != null)
			{
				m_Group.RegisterToggle(this);
				if (m_IsOn)
					m_Group.NotifyToggleOn(this, false);
			}
			PlayEffect(true);
		}

		protected override void OnDisable()
		{
			if (m_Group != null)
				m_Group.UnregisterToggle(this);
			base.OnDisable();
		}

		void InternalToggle()
		{
			if (!IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
				InternalToggle();
		}

		public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }

		public virtual void Rebuild(CanvasUpdate executing) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
	}

	[DisallowMultipleComponent]
	public class ToggleGroup : UIBehaviour
	{
		bool m_AllowSwitchOff;
		List<Toggle> m_Toggles = new List<Toggle>();

		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		public void RegisterToggle(Toggle toggle)
		{
			if (toggle != null && !m_Toggles.Contains(toggle))
				m_Toggles.Add(toggle);
		}

		public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }

		public void NotifyToggleOn(Toggle toggle) { NotifyToggleOn(toggle, true); }

		// every other toggle of the group goes off
		public void NotifyToggleOn(Toggle toggle, bool sendCallback)
		{
			if (toggle == null || !m_Toggles.Contains(toggle))
				throw new ArgumentException("Toggle " + toggle + " is not part of ToggleGroup " + this);
			bool allow = m_AllowSwitchOff;
			m_AllowSwitchOff = true;
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (t == toggle)
					continue;
				if (sendCallback)
					t.isOn = false;
				else
					t.SetIsOnWithoutNotify(false);
			}
			m_AllowSwitchOff = allow;
		}

		public bool AnyTogglesOn()
		{
			foreach (Toggle t in m_Toggles)
				if (t.isOn)
					return true;
			return false;
		}

		public IEnumerable<Toggle> ActiveToggles()
		{
			List<Toggle> on = new List<Toggle>();
			foreach (Toggle t in m_Toggles)
				if (t.isOn)
					on.Add(t);
			return on;
		}

		public Toggle GetFirstActiveToggle()
		{
			foreach (Toggle t in m_Toggles)
				if (t.isOn)
					return t;
			return null;
		}

		public void SetAllTogglesOff() { SetAllTogglesOff(true); }

		public void SetAllTogglesOff(bool sendCallback)
		{
			bool allow = m_AllowSwitchOff;
			m_AllowSwitchOff = true;
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (sendCallback)
					t.isOn = false;
				else
					t.SetIsOnWithoutNotify(false);
			}
			m_AllowSwitchOff = allow;
		}
	}

	// A value between minValue and maxValue; the fill and handle follow it, and dragging sets it.
	public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler, ICanvasElement
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }

		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		RectTransform m_FillRect;
		RectTransform m_HandleRect;
		Direction m_Direction = Direction.LeftToRight;
		float m_MinValue;
		float m_MaxValue = 1f;
		bool m_WholeNumbers;
		protected float m_Value;
		SliderEvent m_OnValueChanged = new SliderEvent();

		public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; UpdateVisuals(); } }
		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; UpdateVisuals(); } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; UpdateVisuals(); } }
		public float minValue { get { return m_MinValue; } set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value, true); UpdateVisuals(); } } }
		public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value, true); UpdateVisuals(); } } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { if (m_WholeNumbers != value) { m_WholeNumbers = value; Set(m_Value, true); UpdateVisuals(); } } }
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }

		public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

		public float normalizedValue
		{
			get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}

		float ClampValue(float input)
		{
			float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
			return m_WholeNumbers ? Mathf.Round(v) : v;
		}

		protected virtual void Set(float input, bool sendCallback)
		{
			float v = ClampValue(input);
			if (m_Value == v)
				return;
			m_Value = v;
			UpdateVisuals();
			if (sendCallback)
				m_OnValueChanged.Invoke(v);
		}

		int axis { get { return m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft ? 0 : 1; } }
		bool reversed { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }

		// the fill spans from the start to the value, the handle sits at the value
		void UpdateVisuals()
		{
			float n = normalizedValue;
			if (m_FillRect != null)
			{
				Vector2 min = Vector2.zero, max = Vector2.one;
				if (reversed)
					min[axis] = 1f - n;
				else
					max[axis] = n;
				m_FillRect.anchorMin = min;
				m_FillRect.anchorMax = max;
			}
			if (m_HandleRect != null)
			{
				Vector2 min = Vector2.zero, max = Vector2.one;
				min[axis] = max[axis] = reversed ? 1f - n : n;
				m_HandleRect.anchorMin = min;
				m_HandleRect.anchorMax = max;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			Set(m_Value, false);
			UpdateVisuals();
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }

		public override void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
				return;
			base.OnPointerDown(eventData);
			UpdateDrag(eventData);
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
				return;
			UpdateDrag(eventData);
		}

		// the value under the pointer, along the slider's own rect
		void UpdateDrag(PointerEventData eventData)
		{
			// Unity's Slider measures the drag against the parent rect of the handle (or of the
			// fill). When the press lands on the handle, it keeps that offset so the value does
			// not jump. This stub maps the pointer over the slider's own rect, so any press,
			// handle included, sets the value to the point under the pointer.
			RectTransform area = transform as RectTransform;
			Vector2 local;
			if (area == null || !RectTransformUtility.ScreenPointToLocalPointInRectangle(area, eventData.position, eventData.pressEventCamera, out local))
				return;
			Rect r = area.rect;
			float size = r.size[axis];
			if (size <= 0f)
				return;
			float n = Mathf.Clamp01((local[axis] - r.min[axis]) / size);
			normalizedValue = reversed ? 1f - n : n;
		}

		public virtual void Rebuild(CanvasUpdate executing) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
	}

	// A choice among options; the caption shows the chosen one. The list is not drawn: Show and Hide only open and close it.
	public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;
			[SerializeField] Sprite m_Image;

			public OptionData() { }
			public OptionData(string text) { m_Text = text; }
			public OptionData(Sprite image) { m_Image = image; }
			public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }

			public string text { get { return m_Text; } set { m_Text = value; } }
			public Sprite image { get { return m_Image; } set { m_Image = value; } }
		}

		[Serializable]
		public class OptionDataList
		{
			[SerializeField] List<OptionData> m_Options = new List<OptionData>();
			public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		RectTransform m_Template;
		[SerializeField] Text m_CaptionText;
		Image m_CaptionImage;
		Text m_ItemText;
		Image m_ItemImage;
		int m_Value;
		OptionDataList m_Options = new OptionDataList();
		DropdownEvent m_OnValueChanged = new DropdownEvent();
		bool m_Expanded;

		public RectTransform template { get { return m_Template; } set { m_Template = value; } }
		public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
		public Image captionImage { get { return m_CaptionImage; } set { m_CaptionImage = value; RefreshShownValue(); } }
		public Text itemText { get { return m_ItemText; } set { m_ItemText = value; } }
		public Image itemImage { get { return m_ItemImage; } set { m_ItemImage = value; } }
		public List<OptionData> options { get { return m_Options.options; } set { m_Options.options = value; RefreshShownValue(); } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public bool isExpanded { get { return m_Expanded; } }

		public int value { get { return m_Value; } set { Set(value, true); } }

		public void SetValueWithoutNotify(int input) { Set(input, false); }

		void Set(int input, bool sendCallback)
		{
			int v = Mathf.Clamp(input, 0, options.Count - 1);
			if (v < 0)
				v = 0;
			if (m_Value == v && options.Count > 0)
				return;
			bool changed = m_Value != v;
			m_Value = v;
			RefreshShownValue();
			if (sendCallback && changed)
				m_OnValueChanged.Invoke(m_Value);
		}

		public void RefreshShownValue()
		{
			OptionData data = m_Value >= 0 && m_Value < options.Count ? options[m_Value] : new OptionData();
			if (m_CaptionText != null)
				m_CaptionText.text = data.text ?? "";
			if (m_CaptionImage != null)
			{
				m_CaptionImage.sprite = data.image;
				m_CaptionImage.enabled = data.image != null;
			}
		}

		public void AddOptions(List<OptionData> options)
		{
			this.options.AddRange(options);
			RefreshShownValue();
		}

		public void AddOptions(List<string> options)
		{
			foreach (string s in options)
				this.options.Add(new OptionData(s));
			RefreshShownValue();
		}

		public void AddOptions(List<Sprite> options)
		{
			foreach (Sprite s in options)
				this.options.Add(new OptionData(s));
			RefreshShownValue();
		}

		public void ClearOptions()
		{
			options.Clear();
			m_Value = 0;
			RefreshShownValue();
		}

		protected override void Start()
		{
			base.Start();
			RefreshShownValue();
		}

		public void Show()
		{
			if (IsActive() && IsInteractable())
				m_Expanded = true;
		}

		public void Hide() { m_Expanded = false; }

		public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
		public virtual void OnSubmit(BaseEventData eventData) { Show(); }
		public virtual void OnCancel(BaseEventData eventData) { Hide(); }
	}

	// Editable text: while focused, typed characters (the touch keyboard's text, or Input.inputString) go into text.
	public class InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler, ICanvasElement, ILayoutElement
	{
		public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
		public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }
		public enum CharacterValidation { None = 0, Integer = 1, Decimal = 2, Alphanumeric = 3, Name = 4, EmailAddress = 5 }
		public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }

		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		protected TouchScreenKeyboard m_Keyboard;
		[SerializeField] protected Text m_TextComponent;
		protected Graphic m_Placeholder;
		ContentType m_ContentType = ContentType.Standard;
		InputType m_InputType = InputType.Standard;
		char m_AsteriskChar = '*';
		TouchScreenKeyboardType m_KeyboardType = TouchScreenKeyboardType.Default;
		LineType m_LineType = LineType.SingleLine;
		bool m_HideMobileInput;
		CharacterValidation m_CharacterValidation = CharacterValidation.None;
		int m_CharacterLimit;
		SubmitEvent m_OnEndEdit = new SubmitEvent();
		OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		OnValidateInput m_OnValidateInput;
		bool m_ReadOnly;
		protected string m_Text = string.Empty;
		bool m_Focused;
		bool m_WasCanceled;
		string m_OriginalText = "";
		int m_Caret;

		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
		public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }
		public char asteriskChar { get { return m_AsteriskChar; } set { m_AsteriskChar = value; UpdateLabel(); } }
		public TouchScreenKeyboardType keyboardType { get { return m_KeyboardType; } set { m_KeyboardType = value; } }
		public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
		public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
		public bool shouldHideMobileInput { get { return m_HideMobileInput; } set { m_HideMobileInput = value; } }
		public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; } }
		public InputType inputType { get { return m_InputType; } set { m_InputType = value; UpdateLabel(); } }
		public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }
		public bool isFocused { get { return m_Focused; } }
		public bool wasCanceled { get { return m_WasCanceled; } }
		public int caretPosition { get { return m_Caret; } set { m_Caret = Mathf.Clamp(value, 0, m_Text.Length); } }

		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set
			{
				m_CharacterLimit = Math.Max(0, value);
				if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit)
					SetText(m_Text, true);
			}
		}

		// a content type fixes the input type, line type and validation it implies
		public ContentType contentType
		{
			get { return m_ContentType; }
			set
			{
				m_ContentType = value;
				switch (value)
				{
					case ContentType.IntegerNumber: case ContentType.Pin: m_CharacterValidation = CharacterValidation.Integer; break;
					case ContentType.DecimalNumber: m_CharacterValidation = CharacterValidation.Decimal; break;
					case ContentType.Alphanumeric: m_CharacterValidation = CharacterValidation.Alphanumeric; break;
					case ContentType.Name: m_CharacterValidation = CharacterValidation.Name; break;
					case ContentType.EmailAddress: m_CharacterValidation = CharacterValidation.EmailAddress; break;
					case ContentType.Custom: return;
					default: m_CharacterValidation = CharacterValidation.None; break;
				}
				if (value != ContentType.Standard && value != ContentType.Autocorrected)
					m_LineType = LineType.SingleLine;
				m_InputType = value == ContentType.Password || value == ContentType.Pin ? InputType.Password : value == ContentType.Autocorrected ? InputType.AutoCorrect : InputType.Standard;
				UpdateLabel();
			}
		}

		public string text { get { return m_Text; } set { SetText(value, true); } }

		public void SetTextWithoutNotify(string input) { SetText(input, false); }

		// the text kept is the input passed through the validation and the character limit
		void SetText(string value, bool sendCallback)
		{
			if (value == null)
				value = "";
			if (m_Text == value && (m_CharacterLimit <= 0 || value.Length <= m_CharacterLimit))
				return;
			string filtered = "";
			foreach (char c in value)
			{
				if (m_CharacterLimit > 0 && filtered.Length >= m_CharacterLimit)
					break;
				char v = m_CharacterValidation == CharacterValidation.None ? c : Validate(filtered, filtered.Length, c);
				if (v != 0)
					filtered += v;
			}
			if (m_Text == filtered)
				return;
			m_Text = filtered;
			m_Caret = m_Text.Length;
			if (m_Keyboard != null)
				m_Keyboard.text = m_Text;
			UpdateLabel();
			if (sendCallback)
				m_OnValueChanged.Invoke(m_Text);
		}

		// the character as typed, or 0 when the validation refuses it there
		protected char Validate(string text, int pos, char ch)
		{
			switch (m_CharacterValidation)
			{
				case CharacterValidation.Integer:
					if (ch >= '0' && ch <= '9')
						return ch;
					return ch == '-' && pos == 0 && text.IndexOf('-') < 0 ? ch : (char)0;
				case CharacterValidation.Decimal:
					if (ch >= '0' && ch <= '9')
						return ch;
					if (ch == '-' && pos == 0 && text.IndexOf('-') < 0)
						return ch;
					return (ch == '.' || ch == ',') && text.IndexOf('.') < 0 && text.IndexOf(',') < 0 ? ch : (char)0;
				case CharacterValidation.Alphanumeric:
					return (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') ? ch : (char)0;
				case CharacterValidation.Name:
					if (char.IsLetter(ch))
					{
						bool wordStart = pos == 0 || text[pos - 1] == ' ';
						return wordStart ? char.ToUpper(ch) : char.ToLower(ch);
					}
					return (ch == ' ' || ch == '\'') && pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'' ? ch : (char)0;
				case CharacterValidation.EmailAddress:
					if ((ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z'))
						return ch;
					if (ch == '@')
						return text.IndexOf('@') < 0 ? ch : (char)0;
					if ("!#$%&'*+-/=?^_`{|}~".IndexOf(ch) >= 0)
						return ch;
					return ch == '.' && pos > 0 && text[pos - 1] != '.' ? ch : (char)0;
			}
			return ch;
		}

		// the label shows the text (masked for passwords); the placeholder shows only while the text is empty
		void UpdateLabel()
		{
			if (m_TextComponent != null)
				m_TextComponent.text = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
			if (m_Placeholder != null)
				m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
		}

		public void ForceLabelUpdate() { UpdateLabel(); }

		/// <summary>
		/// shift is ignored here. Unity's InputField extends the selection when shift is true,
		/// while this stub has no selection and only moves the caret.
		/// </summary>
		public void MoveTextEnd(bool shift) { m_Caret = m_Text.Length; }
		public void MoveTextStart(bool shift) { m_Caret = 0; }

		protected override void OnEnable()
		{
			base.OnEnable();
			UpdateLabel();
		}

		protected override void OnDisable()
		{
			DeactivateInputField();
			base.OnDisable();
		}

		public void ActivateInputField()
		{
			if (m_TextComponent == null && m_Placeholder == null || !IsActive() || !IsInteractable())
				return;
			if (m_Focused)
				return;
			m_Focused = true;
			m_WasCanceled = false;
			m_OriginalText = m_Text;
			m_Caret = m_Text.Length;
			if (TouchScreenKeyboard.isSupported && !m_ReadOnly)
				m_Keyboard = TouchScreenKeyboard.Open(m_Text, m_KeyboardType, m_InputType == InputType.AutoCorrect, multiLine, m_InputType == InputType.Password);
		}

		public void DeactivateInputField()
		{
			if (!m_Focused)
				return;
			m_Focused = false;
			if (m_Keyboard != null)
			{
				if (m_Keyboard.status == TouchScreenKeyboard.Status.Canceled)
				{
					m_WasCanceled = true;
					SetText(m_OriginalText, true);
				}
				m_Keyboard.active = false;
				m_Keyboard = null;
			}
			m_OnEndEdit.Invoke(m_Text);
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			ActivateInputField();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (IsActive() && IsInteractable() && !m_Focused)
				ActivateInputField();
		}

		/// <summary>
		/// Unity's InputField reads and applies the pending key events here. This stub only marks
		/// the event used and does its typing in LateUpdate.
		/// </summary>
		public virtual void OnUpdateSelected(BaseEventData eventData)
		{
			if (m_Focused)
				eventData.Use();
		}

		/// <summary>
		/// These drag handlers are empty in this stub. Unity's InputField moves the caret and
		/// extends the selection while the pointer drags.
		/// </summary>
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }

		// a typed character goes in at the caret, after the validation and the caller's onValidateInput
		protected virtual void Append(char input)
		{
			if (m_ReadOnly)
				return;
			if (m_OnValidateInput != null)
				input = m_OnValidateInput(m_Text, m_Caret, input);
			else if (m_CharacterValidation != CharacterValidation.None)
				input = Validate(m_Text, m_Caret, input);
			if (input == 0 || (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit))
				return;
			int at = Mathf.Clamp(m_Caret, 0, m_Text.Length);
			m_Text = m_Text.Insert(at, input.ToString());
			m_Caret = at + 1;
			UpdateLabel();
			m_OnValueChanged.Invoke(m_Text);
		}

		// while focused: the keyboard's text is taken over, or Input.inputString typed in (backspace deletes, return ends a single line, escape cancels)
		protected virtual void LateUpdate()
		{
			if (!m_Focused)
				return;
			if (m_Keyboard != null)
			{
				if (!m_ReadOnly && m_Keyboard.text != m_Text)
					SetText(m_Keyboard.text, true);
				if (m_Keyboard.status != TouchScreenKeyboard.Status.Visible)
					DeactivateInputField();
				return;
			}
			// Unity's InputField works from keyboard events, so arrow keys, delete, selection and
			// clipboard shortcuts also edit the text. This stub has none of these and reads only
			// Input.inputString.
			string typed = Input.inputString;
			if (string.IsNullOrEmpty(typed))
				return;
			foreach (char c in typed)
			{
				if (c == '\b')
				{
					if (!m_ReadOnly && m_Caret > 0 && m_Text.Length > 0)
					{
						int at = Mathf.Clamp(m_Caret, 1, m_Text.Length);
						m_Text = m_Text.Remove(at - 1, 1);
						m_Caret = at - 1;
						UpdateLabel();
						m_OnValueChanged.Invoke(m_Text);
					}
				}
				else if (c == (char)27)
				{
					// escape cancels the edit and brings the text back to what it was
					m_WasCanceled = true;
					SetText(m_OriginalText, true);
					DeactivateInputField();
					return;
				}
				else if (c == '\n' || c == '\r')
				{
					if (m_LineType == LineType.MultiLineNewline)
						Append('\n');
					else
					{
						DeactivateInputField();
						return;
					}
				}
				else if (c >= ' ')
					Append(c);
			}
		}

		/// <summary>
		/// Unity's InputField rebuilds the caret and selection highlight in Rebuild. This stub
		/// draws neither.
		/// </summary>
		public virtual void Rebuild(CanvasUpdate update) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }

		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual float minWidth { get { return 0f; } }
		public virtual float preferredWidth { get { return m_TextComponent == null ? 0f : m_TextComponent.preferredWidth; } }
		public virtual float flexibleWidth { get { return -1f; } }
		public virtual float minHeight { get { return 0f; } }
		public virtual float preferredHeight { get { return m_TextComponent == null ? 0f : m_TextComponent.preferredHeight; } }
		public virtual float flexibleHeight { get { return -1f; } }
		public virtual int layoutPriority { get { return 1; } }
	}
}

namespace UnityEngine
{
	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7, Social = 8, Search = 9 }

	// Stand-in for Unity's TouchScreenKeyboard: this machine has no touch keyboard, so none is ever opened.
	public class TouchScreenKeyboard
	{
		public enum Status { Visible = 0, Done = 1, Canceled = 2, LostFocus = 3 }

		public string text { get; set; } = "";
		public bool active { get; set; }
		/// <summary>
		/// status can be set in this stub. Unity's status is read-only and reported by the system
		/// keyboard.
		/// </summary>
		public Status status { get; set; } = Status.Visible;

		/// <summary>
		/// Fixed to false here, so Open returns null and InputField always takes the
		/// Input.inputString path. Unity reports true on platforms that have a touch keyboard.
		/// </summary>
		public static bool isSupported { get { return false; } }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
		{
			if (!isSupported)
				return null;
			return new TouchScreenKeyboard { text = text ?? "", active = true };
		}
	}
}
