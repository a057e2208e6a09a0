// Stand-in for Unity's UnityEngine.UI graphics (Graphic, MaskableGraphic, Text, Image, RawImage, VertexHelper, mesh effects, masks; engine not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

	public interface ICanvasElement
	{
		void Rebuild(CanvasUpdate executing);
		Transform transform { get; }
		void LayoutComplete();
		void GraphicUpdateComplete();
		bool IsDestroyed();
	}

	public interface IMeshModifier
	{
		void ModifyMesh(VertexHelper verts);
	}

	public interface IMaterialModifier
	{
		Material GetModifiedMaterial(Material baseMaterial);
	}

	public interface IMaskable
	{
		void RecalculateMasking();
	}

	public interface IClippable
	{
		GameObject gameObject { get; }
		void RecalculateClipping();
		RectTransform rectTransform { get; }
		void Cull(Rect clipRect, bool validRect);
		void SetClipRect(Rect value, bool validRect);
	}

	// Graphics marked dirty are rebuilt once a frame, or at once by Canvas.ForceUpdateCanvases.
	public sealed class CanvasUpdateRegistry
	{
		static readonly CanvasUpdateRegistry s_Instance = new CanvasUpdateRegistry();
		readonly List<ICanvasElement> m_GraphicQueue = new List<ICanvasElement>();
		bool m_Performing;

		CanvasUpdateRegistry()
		{
			Canvas.willRenderCanvases += PerformUpdate;
			Engine.pollers.Add(PerformUpdate);
		}

		public static CanvasUpdateRegistry instance { get { return s_Instance; } }

		public static void RegisterCanvasElementForGraphicRebuild(ICanvasElement element) { TryRegisterCanvasElementForGraphicRebuild(element); }

		public static bool TryRegisterCanvasElementForGraphicRebuild(ICanvasElement element)
		{
			// While a rebuild is running, registering returns false without a message in this
			// stub, whereas Unity's registry also logs an error.
			if (element == null || s_Instance.m_Performing || s_Instance.m_GraphicQueue.Contains(element))
				return false;
			s_Instance.m_GraphicQueue.Add(element);
			return true;
		}

		public static void UnRegisterCanvasElementForRebuild(ICanvasElement element) { s_Instance.m_GraphicQueue.Remove(element); }

		public static bool IsRebuildingGraphics() { return s_Instance.m_Performing; }

		/// <summary>
		/// Only the graphic queue is processed, at PreRender and then LatePreRender. Unity's
		/// registry also runs a layout queue, from Prelayout to PostLayout, and a clipping pass
		/// before these graphic steps; neither exists in this stub.
		/// </summary>
		void PerformUpdate()
		{
			if (m_Performing)
				return;
			m_Performing = true;
			ICanvasElement[] queued = m_GraphicQueue.ToArray();
			m_GraphicQueue.Clear();
			for (CanvasUpdate step = CanvasUpdate.PreRender; step < CanvasUpdate.MaxUpdateValue; step++)
			{
				foreach (ICanvasElement e in queued)
				{
					if (e.IsDestroyed())
						continue;
					try { e.Rebuild(step); }
					catch (Exception ex) { Debug.LogException(ex); }
				}
			}
			foreach (ICanvasElement e in queued)
				if (!e.IsDestroyed())
					e.GraphicUpdateComplete();
			m_Performing = false;
		}
	}

	[DisallowMultipleComponent]
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour, ICanvasElement
	{
		static Material s_DefaultUI;
		static Texture2D s_WhiteTexture;

		protected static Material s_DefaultMaterial { get { return defaultGraphicMaterial; } }

		protected Material m_Material;
		Color m_Color = Color.white;
		bool m_RaycastTarget = true;
		[NonSerialized] RectTransform m_RectTransform;
		[NonSerialized] CanvasRenderer m_CanvasRenderer;
		[NonSerialized] Canvas m_Canvas;
		[NonSerialized] bool m_VertsDirty;
		[NonSerialized] bool m_MaterialDirty;
		[NonSerialized] protected UnityAction m_OnDirtyLayoutCallback;
		[NonSerialized] protected UnityAction m_OnDirtyVertsCallback;
		[NonSerialized] protected UnityAction m_OnDirtyMaterialCallback;
		[NonSerialized] Coroutine m_Tween;
		[NonSerialized] List<UIVertex> m_Mesh = new List<UIVertex>();
		[NonSerialized] static readonly VertexHelper s_VertexHelper = new VertexHelper();

		public static Material defaultGraphicMaterial
		{
			get
			{
				if (s_DefaultUI == null)
					s_DefaultUI = new Material(Shader.Find("UI/Default"));
				return s_DefaultUI;
			}
		}

		protected static Texture2D s_WhiteTexture2D
		{
			get
			{
				if (s_WhiteTexture == null)
					s_WhiteTexture = Texture2D.whiteTexture;
				return s_WhiteTexture;
			}
		}

		public virtual Color color
		{
			get { return m_Color; }
			set
			{
				if (m_Color == value)
					return;
				m_Color = value;
				SetVerticesDirty();
			}
		}

		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

		public int depth { get { return canvasRenderer.absoluteDepth; } }

		public RectTransform rectTransform
		{
			get
			{
				if (m_RectTransform == null)
					m_RectTransform = transform as RectTransform;
				return m_RectTransform;
			}
		}

		public Canvas canvas
		{
			get
			{
				if (m_Canvas == null)
					CacheCanvas();
				return m_Canvas;
			}
		}

		void CacheCanvas()
		{
			m_Canvas = null;
			for (Transform t = transform; t != null; t = t.parent)
			{
				Canvas c = CanvasOn(t);
				if (c != null && c.isActiveAndEnabled)
				{
					m_Canvas = c;
					return;
				}
			}
		}

		// the canvas the object has, without adding one (GetComponent would on a placeholder object)
		static Canvas CanvasOn(Transform t)
		{
			Canvas[] found = t.GetComponents<Canvas>();
			return found.Length > 0 ? found[0] : null;
		}

		public CanvasRenderer canvasRenderer
		{
			get
			{
				if (m_CanvasRenderer == null)
				{
					m_CanvasRenderer = GetComponent<CanvasRenderer>();
					if (m_CanvasRenderer == null)
						m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
				}
				return m_CanvasRenderer;
			}
		}

		public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial; }
			set
			{
				if (m_Material == value)
					return;
				m_Material = value;
				SetMaterialDirty();
			}
		}

		public virtual Material materialForRendering
		{
			get
			{
				Material m = material;
				foreach (IMaterialModifier mod in GetComponents<IMaterialModifier>())
				{
					Behaviour b = mod as Behaviour;
					if (b == null || b.isActiveAndEnabled)
						m = mod.GetModifiedMaterial(m);
				}
				return m;
			}
		}

		public virtual Texture mainTexture { get { return s_WhiteTexture2D; } }

		public virtual void SetAllDirty()
		{
			SetLayoutDirty();
			SetVerticesDirty();
			SetMaterialDirty();
		}

		public virtual void SetLayoutDirty()
		{
			if (!IsActive())
				return;
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
			if (m_OnDirtyLayoutCallback != null)
				m_OnDirtyLayoutCallback();
		}

		public virtual void SetVerticesDirty()
		{
			if (!IsActive())
				return;
			m_VertsDirty = true;
			CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
			if (m_OnDirtyVertsCallback != null)
				m_OnDirtyVertsCallback();
		}

		public virtual void SetMaterialDirty()
		{
			if (!IsActive())
				return;
			m_MaterialDirty = true;
			CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
			if (m_OnDirtyMaterialCallback != null)
				m_OnDirtyMaterialCallback();
		}

		public void RegisterDirtyLayoutCallback(UnityAction action) { m_OnDirtyLayoutCallback += action; }
		public void UnregisterDirtyLayoutCallback(UnityAction action) { m_OnDirtyLayoutCallback -= action; }
		public void RegisterDirtyVerticesCallback(UnityAction action) { m_OnDirtyVertsCallback += action; }
		public void UnregisterDirtyVerticesCallback(UnityAction action) { m_OnDirtyVertsCallback -= action; }
		public void RegisterDirtyMaterialCallback(UnityAction action) { m_OnDirtyMaterialCallback += action; }
		public void UnregisterDirtyMaterialCallback(UnityAction action) { m_OnDirtyMaterialCallback -= action; }

		protected override void OnRectTransformDimensionsChange()
		{
			if (gameObject.activeInHierarchy)
			{
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		protected override void OnTransformParentChanged()
		{
			base.OnTransformParentChanged();
			if (!IsActive())
				return;
			CacheCanvas();
			SetAllDirty();
		}

		protected override void OnCanvasHierarchyChanged() { CacheCanvas(); }

		protected override void OnEnable()
		{
			base.OnEnable();
			CacheCanvas();
			SetAllDirty();
		}

		protected override void OnDisable()
		{
			CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);
			if (m_CanvasRenderer != null)
				m_CanvasRenderer.Clear();
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
			base.OnDisable();
		}

		protected override void OnDestroy()
		{
			CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);
			base.OnDestroy();
		}

		protected override void OnDidApplyAnimationProperties() { SetAllDirty(); }

		public virtual void Rebuild(CanvasUpdate update)
		{
			if (canvasRenderer.cull)
				return;
			if (update == CanvasUpdate.PreRender)
			{
				if (m_VertsDirty)
				{
					UpdateGeometry();
					m_VertsDirty = false;
				}
				if (m_MaterialDirty)
				{
					UpdateMaterial();
					m_MaterialDirty = false;
				}
			}
		}

		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }

		protected virtual void UpdateMaterial()
		{
			if (!IsActive())
				return;
			canvasRenderer.materialCount = 1;
			canvasRenderer.SetMaterial(materialForRendering, 0);
			canvasRenderer.SetTexture(mainTexture);
		}

		// the mesh is built by OnPopulateMesh, then every enabled mesh modifier on the object runs over it
		protected virtual void UpdateGeometry()
		{
			if (rectTransform == null || rectTransform.rect.width < 0f || rectTransform.rect.height < 0f)
				s_VertexHelper.Clear();
			else
				OnPopulateMesh(s_VertexHelper);
			foreach (IMeshModifier mod in GetComponents<IMeshModifier>())
			{
				Behaviour b = mod as Behaviour;
				if (b == null || b.enabled)
					mod.ModifyMesh(s_VertexHelper);
			}
			// The finished mesh is only copied into m_Mesh. Unlike Unity, it is never filled into
			// a Mesh or handed to the CanvasRenderer, so nothing built here reaches a renderer.
			m_Mesh.Clear();
			s_VertexHelper.GetUIVertexStream(m_Mesh);
		}

		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			Rect r = GetPixelAdjustedRect();
			Color32 c = color;
			vh.Clear();
			vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
			vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}

		public virtual void SetNativeSize() { }

		// true if the screen point sp falls on this graphic and no raycast filter up the hierarchy refuses it
		public virtual bool Raycast(Vector2 sp, Camera eventCamera)
		{
			if (!isActiveAndEnabled)
				return false;
			bool ignoreParentGroups = false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (Component c in t.GetComponents<Component>())
				{
					ICanvasRaycastFilter filter = c as ICanvasRaycastFilter;
					if (filter == null)
						continue;
					Behaviour b = c as Behaviour;
					if (b != null && !b.isActiveAndEnabled)
						continue;
					CanvasGroup group = c as CanvasGroup;
					if (group != null)
					{
						if (ignoreParentGroups)
							continue;
						if (group.ignoreParentGroups)
							ignoreParentGroups = true;
					}
					if (!filter.IsRaycastLocationValid(sp, eventCamera))
						return false;
				}
				Canvas own = CanvasOn(t);
				if (own != null && own.overrideSorting)
					break;
			}
			return true;
		}

		public Vector2 PixelAdjustPoint(Vector2 point)
		{
			if (canvas == null || !canvas.pixelPerfect)
				return point;
			// The stub rounds the local coordinates directly. Unity's version converts the point
			// through the transform and canvas so that it snaps to whole screen pixels.
			return new Vector2(Mathf.Round(point.x), Mathf.Round(point.y));
		}

		public Rect GetPixelAdjustedRect()
		{
			// The rect is returned as is, even on a pixel-perfect canvas. Unity snaps it to screen
			// pixels when canvas.pixelPerfect is on.
			return rectTransform == null ? new Rect() : rectTransform.rect;
		}

		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true); }

		// fades the renderer's color (not the graphic's own color) toward targetColor over duration
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
		{
			if (canvasRenderer == null || (!useRGB && !useAlpha))
				return;
			Color from = canvasRenderer.GetColor();
			if (!useRGB)
				targetColor = new Color(from.r, from.g, from.b, targetColor.a);
			else if (!useAlpha)
				targetColor = new Color(targetColor.r, targetColor.g, targetColor.b, from.a);
			if (m_Tween != null)
			{
				StopCoroutine(m_Tween);
				m_Tween = null;
			}
			if (duration <= 0f || !isActiveAndEnabled)
			{
				canvasRenderer.SetColor(targetColor);
				return;
			}
			m_Tween = StartCoroutine(Fade(from, targetColor, duration, ignoreTimeScale));
		}

		IEnumerator Fade(Color from, Color to, float duration, bool ignoreTimeScale)
		{
			float elapsed = 0f;
			while (elapsed < duration)
			{
				elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				canvasRenderer.SetColor(Color.Lerp(from, to, elapsed / duration));
				yield return null;
			}
			m_Tween = null;
		}

		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}

	public abstract class MaskableGraphic : Graphic, IClippable, IMaskable, IMaterialModifier
	{
		[Serializable]
		public class CullStateChangedEvent : UnityEvent<bool> { }

		bool m_Maskable = true;
		bool m_Culled;
		Rect m_ClipRect;
		bool m_ValidClip;
		protected bool m_ShouldRecalculateStencil = true;
		protected int m_StencilValue;
		CullStateChangedEvent m_OnCullStateChanged = new CullStateChangedEvent();

		public CullStateChangedEvent onCullStateChanged { get { return m_OnCullStateChanged; } set { m_OnCullStateChanged = value; } }

		public bool maskable
		{
			get { return m_Maskable; }
			set
			{
				if (m_Maskable == value)
					return;
				m_Maskable = value;
				m_ShouldRecalculateStencil = true;
				SetMaterialDirty();
			}
		}

		/// <summary>
		/// In this stub, masking never changes how a graphic is drawn, because the base material is
		/// returned unchanged. In Unity, when maskable is set and a Mask is above the graphic, this
		/// returns a stencil material built from m_StencilValue.
		/// </summary>
		public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }

		public virtual void Cull(Rect clipRect, bool validRect)
		{
			bool cull = !validRect || !clipRect.Overlaps(WorldRect());
			if (m_Culled == cull)
				return;
			m_Culled = cull;
			canvasRenderer.cull = cull;
			m_OnCullStateChanged.Invoke(cull);
			if (!cull)
				SetVerticesDirty();
		}

		Rect WorldRect()
		{
			Vector3[] corners = new Vector3[4];
			rectTransform.GetWorldCorners(corners);
			return Rect.MinMaxRect(corners[0].x, corners[0].y, corners[2].x, corners[2].y);
		}

		public virtual void SetClipRect(Rect clipRect, bool validRect)
		{
			// The rect and flag are only stored. Unity also turns rect clipping on or off on the
			// CanvasRenderer here.
			m_ClipRect = clipRect;
			m_ValidClip = validRect;
		}

		/// <summary>
		/// This is empty in the stub. Unity finds the nearest RectMask2D parent here and registers
		/// the graphic with it.
		/// </summary>
		public virtual void RecalculateClipping() { }

		public virtual void RecalculateMasking()
		{
			m_ShouldRecalculateStencil = true;
			SetMaterialDirty();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			m_ShouldRecalculateStencil = true;
		}
	}

	[RequireComponent(typeof(CanvasRenderer))]
	public class Text : MaskableGraphic, ILayoutElement
	{
		Font m_Font;
		int m_FontSize = 14;
		FontStyle m_FontStyle = FontStyle.Normal;
		bool m_BestFit;
		int m_MinSize = 10;
		int m_MaxSize = 40;
		TextAnchor m_Alignment = TextAnchor.UpperLeft;
		bool m_AlignByGeometry;
		bool m_RichText = true;
		HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
		VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
		float m_LineSpacing = 1f;
		protected string m_Text = string.Empty;
		[NonSerialized] TextGenerator m_TextCache;
		[NonSerialized] TextGenerator m_TextCacheForLayout;

		public TextGenerator cachedTextGenerator { get { return m_TextCache ?? (m_TextCache = new TextGenerator()); } }
		public TextGenerator cachedTextGeneratorForLayout { get { return m_TextCacheForLayout ?? (m_TextCacheForLayout = new TextGenerator()); } }

		public override Texture mainTexture
		{
			get
			{
				if (m_Font != null && m_Font.material != null && m_Font.material.mainTexture != null)
					return m_Font.material.mainTexture;
				if (m_Material != null)
					return m_Material.mainTexture;
				return base.mainTexture;
			}
		}

		public Font font
		{
			get { return m_Font; }
			set
			{
				if (m_Font == value)
					return;
				m_Font = value;
				SetAllDirty();
			}
		}

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					if (string.IsNullOrEmpty(m_Text))
						return;
					m_Text = "";
					SetVerticesDirty();
				}
				else if (m_Text != value)
				{
					m_Text = value;
					SetVerticesDirty();
					SetLayoutDirty();
				}
			}
		}

		public bool supportRichText { get { return m_RichText; } set { if (m_RichText != value) { m_RichText = value; SetVerticesDirty(); SetLayoutDirty(); } } }
		public bool resizeTextForBestFit { get { return m_BestFit; } set { if (m_BestFit != value) { m_BestFit = value; SetVerticesDirty(); SetLayoutDirty(); } } }
		public int resizeTextMinSize { get { return m_MinSize; } set { if (m_MinSize != value) { m_MinSize = value; SetVerticesDirty(); SetLayoutDirty(); } } }
		public int resizeTextMaxSize { get { return m_MaxSize; } set { if (m_MaxSize != value) { m_MaxSize = value; SetVerticesDirty(); SetLayoutDirty(); } } }
		public TextAnchor alignment { get { return m_Alignment; } set { if (m_Alignment != value) { m_Alignment = value; SetVerticesDirty(); SetLayoutDirty(); } } }
		public bool alignByGeometry { get { return m_AlignByGeometry; } set { if (m_AlignByGeometry != value) { m_AlignByGeometry = value; SetVerticesDirty(); } } }
		public int fontSize { get { return m_FontSize; } set { if (m_FontSize != value) { m_FontSize = value; SetVerticesDirty(); SetLayoutDirty(); } } }
		public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { if (m_HorizontalOverflow != value) { m_HorizontalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); } } }
		public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { if (m_VerticalOverflow != value) { m_VerticalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); } } }
		public float lineSpacing { get { return m_LineSpacing; } set { if (m_LineSpacing != value) { m_LineSpacing = value; SetVerticesDirty(); SetLayoutDirty(); } } }
		public FontStyle fontStyle { get { return m_FontStyle; } set { if (m_FontStyle != value) { m_FontStyle = value; SetVerticesDirty(); SetLayoutDirty(); } } }

		public float pixelsPerUnit
		{
			get
			{
				Canvas c = canvas;
				// The canvas scale factor is used for every font. Unity gives 1 when the font or
				// the graphic's size is 0, and otherwise the ratio of the font's size to fontSize
				// for fonts that are not dynamic.
				return c == null ? 1f : c.scaleFactor;
			}
		}

		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			TextGenerationSettings s = new TextGenerationSettings();
			s.generationExtents = extents;
			s.font = m_Font;
			s.fontSize = m_FontSize;
			s.resizeTextMinSize = m_MinSize;
			s.resizeTextMaxSize = m_MaxSize;
			s.textAnchor = m_Alignment;
			s.alignByGeometry = m_AlignByGeometry;
			s.scaleFactor = pixelsPerUnit;
			s.color = color;
			s.pivot = rectTransform == null ? new Vector2(0.5f, 0.5f) : rectTransform.pivot;
			s.richText = m_RichText;
			s.lineSpacing = m_LineSpacing;
			s.fontStyle = m_FontStyle;
			s.resizeTextForBestFit = m_BestFit;
			s.updateBounds = false;
			s.horizontalOverflow = m_HorizontalOverflow;
			s.verticalOverflow = m_VerticalOverflow;
			return s;
		}

		public static Vector2 GetTextAnchorPivot(TextAnchor anchor)
		{
			int i = (int)anchor;
			return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
		}

		// one quad per laid-out line, placed by the alignment inside the rect
		protected override void OnPopulateMesh(VertexHelper toFill)
		{
			// In this stub, a single quad spans the generator's extents with 0–1 UVs, and no glyph
			// geometry is made. Unity's Text takes the generator's per-character vertices instead.
			toFill.Clear();
			Rect r = rectTransform.rect;
			TextGenerator gen = cachedTextGenerator;
			gen.Populate(text, GetGenerationSettings(r.size));
			if (string.IsNullOrEmpty(text))
				return;
			Rect ext = gen.rectExtents;
			Vector2 a = GetTextAnchorPivot(m_Alignment);
			float x = Mathf.Lerp(r.xMin, r.xMax - ext.width, a.x);
			float y = Mathf.Lerp(r.yMin, r.yMax - ext.height, a.y);
			Color32 c = color;
			toFill.AddVert(new Vector3(x, y), c, new Vector2(0f, 0f));
			toFill.AddVert(new Vector3(x, y + ext.height), c, new Vector2(0f, 1f));
			toFill.AddVert(new Vector3(x + ext.width, y + ext.height), c, new Vector2(1f, 1f));
			toFill.AddVert(new Vector3(x + ext.width, y), c, new Vector2(1f, 0f));
			toFill.AddTriangle(0, 1, 2);
			toFill.AddTriangle(2, 3, 0);
		}

		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }

		public virtual float minWidth { get { return 0f; } }

		public virtual float preferredWidth
		{
			get { return cachedTextGeneratorForLayout.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero)) / pixelsPerUnit; }
		}

		public virtual float flexibleWidth { get { return -1f; } }
		public virtual float minHeight { get { return 0f; } }

		public virtual float preferredHeight
		{
			get
			{
				float width = rectTransform == null ? 0f : rectTransform.rect.size.x;
				return cachedTextGeneratorForLayout.GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(width, 0f))) / pixelsPerUnit;
			}
		}

		public virtual float flexibleHeight { get { return -1f; } }
		public virtual int layoutPriority { get { return 0; } }

		public void FontTextureChanged()
		{
			if (this == null)
				return;
			SetAllDirty();
		}

		public override string ToString() { return text; }
	}

	[RequireComponent(typeof(CanvasRenderer))]
	public class Image : MaskableGraphic, ICanvasRaycastFilter, ILayoutElement
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
		public enum OriginHorizontal { Left = 0, Right = 1 }
		public enum OriginVertical { Bottom = 0, Top = 1 }
		public enum Origin90 { BottomLeft = 0, TopLeft = 1, TopRight = 2, BottomRight = 3 }
		public enum Origin180 { Bottom = 0, Left = 1, Top = 2, Right = 3 }
		public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }

		Sprite m_Sprite;
		[NonSerialized] Sprite m_OverrideSprite;
		Type m_Type = Type.Simple;
		bool m_PreserveAspect;
		bool m_FillCenter = true;
		FillMethod m_FillMethod = FillMethod.Radial360;
		float m_FillAmount = 1f;
		bool m_FillClockwise = true;
		int m_FillOrigin;
		float m_AlphaHitTestMinimumThreshold;
		bool m_UseSpriteMesh;
		float m_PixelsPerUnitMultiplier = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set
			{
				if (m_Sprite == value)
					return;
				m_Sprite = value;
				SetAllDirty();
			}
		}

		public Sprite overrideSprite
		{
			get { return activeSprite; }
			set
			{
				if (m_OverrideSprite == value)
					return;
				m_OverrideSprite = value;
				SetAllDirty();
			}
		}

		Sprite activeSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } }

		public Type type { get { return m_Type; } set { if (m_Type != value) { m_Type = value; SetVerticesDirty(); } } }
		public bool preserveAspect { get { return m_PreserveAspect; } set { if (m_PreserveAspect != value) { m_PreserveAspect = value; SetVerticesDirty(); } } }
		public bool fillCenter { get { return m_FillCenter; } set { if (m_FillCenter != value) { m_FillCenter = value; SetVerticesDirty(); } } }
		public FillMethod fillMethod { get { return m_FillMethod; } set { if (m_FillMethod != value) { m_FillMethod = value; SetVerticesDirty(); m_FillOrigin = 0; } } }
		public bool fillClockwise { get { return m_FillClockwise; } set { if (m_FillClockwise != value) { m_FillClockwise = value; SetVerticesDirty(); } } }
		public int fillOrigin { get { return m_FillOrigin; } set { if (m_FillOrigin != value) { m_FillOrigin = value; SetVerticesDirty(); } } }
		public bool useSpriteMesh { get { return m_UseSpriteMesh; } set { if (m_UseSpriteMesh != value) { m_UseSpriteMesh = value; SetVerticesDirty(); } } }
		public float pixelsPerUnitMultiplier { get { return m_PixelsPerUnitMultiplier; } set { m_PixelsPerUnitMultiplier = Mathf.Max(0.01f, value); } }

		public float fillAmount
		{
			get { return m_FillAmount; }
			set
			{
				float v = Mathf.Clamp01(value);
				if (m_FillAmount == v)
					return;
				m_FillAmount = v;
				SetVerticesDirty();
			}
		}

		public float alphaHitTestMinimumThreshold { get { return m_AlphaHitTestMinimumThreshold; } set { m_AlphaHitTestMinimumThreshold = value; } }
		public float eventAlphaThreshold { get { return 1f - m_AlphaHitTestMinimumThreshold; } set { m_AlphaHitTestMinimumThreshold = 1f - value; } }

		public bool hasBorder { get { return activeSprite != null && activeSprite.border.sqrMagnitude > 0f; } }

		public float pixelsPerUnit
		{
			get
			{
				float spritePpu = activeSprite != null ? activeSprite.pixelsPerUnit : 100f;
				float referencePpu = canvas != null ? canvas.referencePixelsPerUnit : 100f;
				return spritePpu / referencePpu;
			}
		}

		public override Texture mainTexture
		{
			get
			{
				if (activeSprite != null)
					return activeSprite.texture;
				if (m_Material != null && m_Material.mainTexture != null)
					return m_Material.mainTexture;
				return s_WhiteTexture2D;
			}
		}

		public override void SetNativeSize()
		{
			if (activeSprite == null)
				return;
			float w = activeSprite.rect.width / pixelsPerUnit;
			float h = activeSprite.rect.height / pixelsPerUnit;
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = new Vector2(w, h);
			SetAllDirty();
		}

		// the drawn rect: the whole rect, or the sprite's aspect fitted inside it
		Rect DrawingRect()
		{
			Rect r = GetPixelAdjustedRect();
			if (!m_PreserveAspect || activeSprite == null || activeSprite.rect.height <= 0f || r.height <= 0f)
				return r;
			float spriteRatio = activeSprite.rect.width / activeSprite.rect.height;
			float rectRatio = r.width / r.height;
			Vector2 pivot = rectTransform.pivot;
			if (spriteRatio > rectRatio)
			{
				float h = r.width / spriteRatio;
				return new Rect(r.x, r.y + (r.height - h) * pivot.y, r.width, h);
			}
			float w = r.height * spriteRatio;
			return new Rect(r.x + (r.width - w) * pivot.x, r.y, w, r.height);
		}

		// a quad for the drawn part: the whole rect, or for Filled the fillAmount share from the fill origin
		protected override void OnPopulateMesh(VertexHelper toFill)
		{
			toFill.Clear();
			Rect r = DrawingRect();
			Rect uv = new Rect(0f, 0f, 1f, 1f);
			// Only Filled with Horizontal or Vertical shrinks the quad. Sliced, Tiled and the
			// radial fill methods all draw the full rect, and fillCenter, fillClockwise,
			// useSpriteMesh and the sprite's atlas UVs go unused. Unity builds distinct geometry
			// for each of these.
			if (m_Type == Type.Filled)
			{
				if (m_FillAmount <= 0f)
					return;
				if (m_FillMethod == FillMethod.Horizontal)
				{
					float w = r.width * m_FillAmount;
					r = m_FillOrigin == (int)OriginHorizontal.Right ? new Rect(r.xMax - w, r.y, w, r.height) : new Rect(r.x, r.y, w, r.height);
					uv = m_FillOrigin == (int)OriginHorizontal.Right ? new Rect(1f - m_FillAmount, 0f, m_FillAmount, 1f) : new Rect(0f, 0f, m_FillAmount, 1f);
				}
				else if (m_FillMethod == FillMethod.Vertical)
				{
					float h = r.height * m_FillAmount;
					r = m_FillOrigin == (int)OriginVertical.Top ? new Rect(r.x, r.yMax - h, r.width, h) : new Rect(r.x, r.y, r.width, h);
					uv = m_FillOrigin == (int)OriginVertical.Top ? new Rect(0f, 1f - m_FillAmount, 1f, m_FillAmount) : new Rect(0f, 0f, 1f, m_FillAmount);
				}
			}
			Color32 c = color;
			toFill.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(uv.xMin, uv.yMin));
			toFill.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(uv.xMin, uv.yMax));
			toFill.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(uv.xMax, uv.yMax));
			toFill.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(uv.xMax, uv.yMin));
			toFill.AddTriangle(0, 1, 2);
			toFill.AddTriangle(2, 3, 0);
		}

		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual float minWidth { get { return 0f; } }
		public virtual float preferredWidth { get { return activeSprite == null ? 0f : activeSprite.rect.width / pixelsPerUnit; } }
		public virtual float flexibleWidth { get { return -1f; } }
		public virtual float minHeight { get { return 0f; } }
		public virtual float preferredHeight { get { return activeSprite == null ? 0f : activeSprite.rect.height / pixelsPerUnit; } }
		public virtual float flexibleHeight { get { return -1f; } }
		public virtual int layoutPriority { get { return 0; } }

		// with a hit-test threshold set, only the sprite's pixels at least that opaque take the pointer
		public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
		{
			if (m_AlphaHitTestMinimumThreshold <= 0f)
				return true;
			if (m_AlphaHitTestMinimumThreshold > 1f)
				return false;
			if (activeSprite == null || activeSprite.texture == null)
				return true;
			Vector2 local;
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, eventCamera, out local))
				return false;
			Rect r = DrawingRect();
			if (r.width <= 0f || r.height <= 0f)
				return false;
			float u = (local.x - r.x) / r.width;
			float v = (local.y - r.y) / r.height;
			Rect sr = activeSprite.textureRect;
			Texture2D tex = activeSprite.texture;
			u = (sr.x + u * sr.width) / tex.width;
			v = (sr.y + v * sr.height) / tex.height;
			// A sprite texture that cannot be read throws from here. Unity catches that error,
			// logs it and treats the point as a hit.
			return tex.GetPixelBilinear(u, v).a >= m_AlphaHitTestMinimumThreshold;
		}
	}

	[RequireComponent(typeof(CanvasRenderer))]
	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public override Texture mainTexture
		{
			get
			{
				if (m_Texture == null)
				{
					if (m_Material != null && m_Material.mainTexture != null)
						return m_Material.mainTexture;
					return s_WhiteTexture2D;
				}
				return m_Texture;
			}
		}

		public Texture texture
		{
			get { return m_Texture; }
			set
			{
				if (m_Texture == value)
					return;
				m_Texture = value;
				SetVerticesDirty();
				SetMaterialDirty();
			}
		}

		public Rect uvRect
		{
			get { return m_UVRect; }
			set
			{
				if (m_UVRect == value)
					return;
				m_UVRect = value;
				SetVerticesDirty();
			}
		}

		public override void SetNativeSize()
		{
			Texture tex = mainTexture;
			if (tex == null)
				return;
			int w = Mathf.RoundToInt(tex.width * uvRect.width);
			int h = Mathf.RoundToInt(tex.height * uvRect.height);
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = new Vector2(w, h);
		}

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			Rect r = GetPixelAdjustedRect();
			Color32 c = color;
			vh.Clear();
			vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(m_UVRect.xMin, m_UVRect.yMin));
			vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(m_UVRect.xMin, m_UVRect.yMax));
			vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(m_UVRect.xMax, m_UVRect.yMax));
			vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(m_UVRect.xMax, m_UVRect.yMin));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}
	}

	// The vertices and triangles a graphic's mesh is built from.
	public class VertexHelper : IDisposable
	{
		List<Vector3> m_Positions = new List<Vector3>();
		List<Color32> m_Colors = new List<Color32>();
		List<Vector2> m_Uv0S = new List<Vector2>();
		List<Vector2> m_Uv1S = new List<Vector2>();
		List<Vector2> m_Uv2S = new List<Vector2>();
		List<Vector2> m_Uv3S = new List<Vector2>();
		List<Vector3> m_Normals = new List<Vector3>();
		List<Vector4> m_Tangents = new List<Vector4>();
		List<int> m_Indices = new List<int>();

		public VertexHelper() { }

		public void Clear()
		{
			m_Positions.Clear();
			m_Colors.Clear();
			m_Uv0S.Clear();
			m_Uv1S.Clear();
			m_Uv2S.Clear();
			m_Uv3S.Clear();
			m_Normals.Clear();
			m_Tangents.Clear();
			m_Indices.Clear();
		}

		public int currentVertCount { get { return m_Positions.Count; } }
		public int currentIndexCount { get { return m_Indices.Count; } }

		public void PopulateUIVertex(ref UIVertex vertex, int i)
		{
			vertex.position = m_Positions[i];
			vertex.color = m_Colors[i];
			vertex.uv0 = m_Uv0S[i];
			vertex.uv1 = m_Uv1S[i];
			vertex.uv2 = m_Uv2S[i];
			vertex.uv3 = m_Uv3S[i];
			vertex.normal = m_Normals[i];
			vertex.tangent = m_Tangents[i];
		}

		public void SetUIVertex(UIVertex vertex, int i)
		{
			m_Positions[i] = vertex.position;
			m_Colors[i] = vertex.color;
			m_Uv0S[i] = vertex.uv0;
			m_Uv1S[i] = vertex.uv1;
			m_Uv2S[i] = vertex.uv2;
			m_Uv3S[i] = vertex.uv3;
			m_Normals[i] = vertex.normal;
			m_Tangents[i] = vertex.tangent;
		}

		public void FillMesh(Mesh mesh)
		{
			if (m_Positions.Count >= 65000)
				throw new ArgumentException("Mesh can not have more than 65000 vertices");
			// Only positions and normals reach the mesh. Unity also clears the mesh first and
			// copies colors, all UV channels, tangents and triangles, then recalculates bounds.
			mesh.vertices = m_Positions.ToArray();
			mesh.normals = m_Normals.ToArray();
		}

		public void Dispose() { Clear(); }

		public void AddVert(Vector3 position, Color32 color, Vector2 uv0, Vector2 uv1, Vector3 normal, Vector4 tangent)
		{
			m_Positions.Add(position);
			m_Colors.Add(color);
			m_Uv0S.Add(uv0);
			m_Uv1S.Add(uv1);
			m_Uv2S.Add(Vector2.zero);
			m_Uv3S.Add(Vector2.zero);
			m_Normals.Add(normal);
			m_Tangents.Add(tangent);
		}

		public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
		{
			AddVert(position, color, uv0, Vector2.zero, Vector3.back, new Vector4(1f, 0f, 0f, -1f));
		}

		public void AddVert(UIVertex v)
		{
			AddVert(v.position, v.color, v.uv0, v.uv1, v.normal, v.tangent);
			m_Uv2S[m_Uv2S.Count - 1] = v.uv2;
			m_Uv3S[m_Uv3S.Count - 1] = v.uv3;
		}

		public void AddTriangle(int idx0, int idx1, int idx2)
		{
			m_Indices.Add(idx0);
			m_Indices.Add(idx1);
			m_Indices.Add(idx2);
		}

		public void AddUIVertexQuad(UIVertex[] verts)
		{
			int start = currentVertCount;
			for (int i = 0; i < 4; i++)
				AddVert(verts[i]);
			AddTriangle(start, start + 1, start + 2);
			AddTriangle(start + 2, start + 3, start);
		}

		public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
		{
			int start = currentVertCount;
			if (verts != null)
				foreach (UIVertex v in verts)
					AddVert(v);
			if (indices != null)
				foreach (int i in indices)
					m_Indices.Add(start + i);
		}

		// each three vertices of the stream make a triangle
		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			if (verts == null)
				return;
			int start = currentVertCount;
			foreach (UIVertex v in verts)
				AddVert(v);
			for (int i = 0; i + 2 < verts.Count; i += 3)
				AddTriangle(start + i, start + i + 1, start + i + 2);
		}

		// the triangles as a flat stream: one vertex per index
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			if (stream == null)
				return;
			stream.Clear();
			foreach (int i in m_Indices)
			{
				UIVertex v = new UIVertex();
				PopulateUIVertex(ref v, i);
				stream.Add(v);
			}
		}
	}

	[ExecuteAlways]
	public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
	{
		[NonSerialized] Graphic m_Graphic;

		protected Graphic graphic
		{
			get
			{
				if (m_Graphic == null)
					m_Graphic = FirstGraphic(this);
				return m_Graphic;
			}
		}

		// the graphic the object already has (asking with GetComponent would give a placeholder object an arbitrary new one)
		internal static Graphic FirstGraphic(Component c)
		{
			Graphic[] found = c.GetComponents<Graphic>();
			return found.Length > 0 ? found[0] : null;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (graphic != null)
				graphic.SetVerticesDirty();
		}

		protected override void OnDisable()
		{
			if (graphic != null)
				graphic.SetVerticesDirty();
			base.OnDisable();
		}

		protected override void OnDidApplyAnimationProperties()
		{
			if (graphic != null)
				graphic.SetVerticesDirty();
			base.OnDidApplyAnimationProperties();
		}

		public virtual void ModifyMesh(Mesh mesh) { }

		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class Shadow : BaseMeshEffect
	{
		const float kMaxEffectDistance = 600f;

		Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		Vector2 m_EffectDistance = new Vector2(1f, -1f);
		bool m_UseGraphicAlpha = true;

		public Color effectColor
		{
			get { return m_EffectColor; }
			set
			{
				m_EffectColor = value;
				if (graphic != null)
					graphic.SetVerticesDirty();
			}
		}

		public Vector2 effectDistance
		{
			get { return m_EffectDistance; }
			set
			{
				value.x = Mathf.Clamp(value.x, -kMaxEffectDistance, kMaxEffectDistance);
				value.y = Mathf.Clamp(value.y, -kMaxEffectDistance, kMaxEffectDistance);
				if (m_EffectDistance == value)
					return;
				m_EffectDistance = value;
				if (graphic != null)
					graphic.SetVerticesDirty();
			}
		}

		public bool useGraphicAlpha
		{
			get { return m_UseGraphicAlpha; }
			set
			{
				m_UseGraphicAlpha = value;
				if (graphic != null)
					graphic.SetVerticesDirty();
			}
		}

		// appends a copy of each vertex in [start, end), then moves the ones in the range by (x, y) and paints them in the effect colour
		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			for (int i = start; i < end; i++)
			{
				UIVertex original = verts[i];
				verts.Add(original);
				UIVertex moved = original;
				moved.position = original.position + new Vector3(x, y, 0f);
				Color32 c = color;
				if (m_UseGraphicAlpha)
					c.a = (byte)(c.a * original.color.a / 255);
				moved.color = c;
				verts[i] = moved;
			}
		}

		protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			ApplyShadow(verts, color, start, end, x, y);
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
				return;
			List<UIVertex> output = new List<UIVertex>();
			vh.GetUIVertexStream(output);
			ApplyShadow(output, effectColor, 0, output.Count, effectDistance.x, effectDistance.y);
			vh.Clear();
			vh.AddUIVertexTriangleStream(output);
		}
	}

	// Four shadow copies, one toward each diagonal, under the original.
	public class Outline : Shadow
	{
		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
				return;
			List<UIVertex> verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			int count = verts.Count;
			int start = 0;
			Vector2 d = effectDistance;
			foreach (Vector2 dir in new Vector2[] { new Vector2(1f, 1f), new Vector2(1f, -1f), new Vector2(-1f, 1f), new Vector2(-1f, -1f) })
			{
				// the originals always sit at the end, so each pass turns them into one more copy
				ApplyShadow(verts, effectColor, start, start + count, d.x * dir.x, d.y * dir.y);
				start += count;
			}
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}

	[DisallowMultipleComponent]
	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour, ICanvasRaycastFilter, IMaterialModifier
	{
		bool m_ShowMaskGraphic = true;
		[NonSerialized] Graphic m_Graphic;

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public bool showMaskGraphic
		{
			get { return m_ShowMaskGraphic; }
			set
			{
				if (m_ShowMaskGraphic == value)
					return;
				m_ShowMaskGraphic = value;
				if (graphic != null)
					graphic.SetMaterialDirty();
			}
		}

		public Graphic graphic { get { return m_Graphic ?? (m_Graphic = BaseMeshEffect.FirstGraphic(this)); } }

		public virtual bool MaskEnabled() { return IsActive() && graphic != null; }

		protected override void OnEnable()
		{
			base.OnEnable();
			if (graphic != null)
				graphic.SetMaterialDirty();
			NotifyChildren();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (graphic != null)
				graphic.SetMaterialDirty();
			NotifyChildren();
		}

		void NotifyChildren()
		{
			foreach (IMaskable m in GetComponentsInChildren<IMaskable>())
				m.RecalculateMasking();
		}

		// only points inside the mask's rect reach what it masks
		public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
		{
			if (!isActiveAndEnabled)
				return true;
			return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
		}

		/// <summary>
		/// The material is passed through, so showMaskGraphic only marks the graphic's material
		/// dirty. Unity returns stencil materials that clip the children, and hides the mask's own
		/// graphic when showMaskGraphic is false.
		/// </summary>
		public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }
	}
}
