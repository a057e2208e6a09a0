// Stand-in for Unity's UnityEngine.Canvas, CanvasGroup, CanvasRenderer, RectTransformUtility, UIVertex, RectOffset and TextGenerator: values kept, nothing drawn (engine not on this machine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	[Flags]
	public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, TexCoord2 = 2, TexCoord3 = 4, Normal = 8, Tangent = 16 }

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public delegate void WillRenderCanvases();
		public static event WillRenderCanvases willRenderCanvases;

		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;
		public float scaleFactor { get; set; } = 1f;
		public float referencePixelsPerUnit { get; set; } = 100f;
		public bool pixelPerfect { get; set; }
		public bool overrideSorting { get; set; }
		public bool overridePixelPerfect { get; set; }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int targetDisplay { get; set; }
		public int renderOrder { get { return sortingOrder; } }
		public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }

		public bool isRootCanvas
		{
			get
			{
				for (Transform t = transform.parent; t != null; t = t.parent)
					if (t.gameObject.FindComponent(typeof(Canvas)) != null) return false;
				return true;
			}
		}

		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform t = transform.parent; t != null; t = t.parent)
				{
					Canvas c = (Canvas)t.gameObject.FindComponent(typeof(Canvas));
					if (c != null) root = c;
				}
				return root;
			}
		}

		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

		public static void ForceUpdateCanvases()
		{
			WillRenderCanvases h = willRenderCanvases;
			if (h != null) h();
		}

		/// <summary>
		/// Each call makes a new Material here, while Unity hands back its one built-in default UI
		/// material.
		/// </summary>
		public static Material GetDefaultCanvasMaterial() { return new Material(Shader.Find("UI/Default")); }
		public static Material GetETC1SupportedCanvasMaterial() { return new Material(Shader.Find("UI/DefaultETC1")); }
	}

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }

		public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }
	}

	public sealed class CanvasRenderer : Component
	{
		Color colorValue = Color.white;
		float alphaValue = 1f;
		readonly List<Material> materials = new List<Material>();
		Texture textureValue;

		public bool cull { get; set; }
		/// <summary>
		/// hasMoved is always false and absoluteDepth always 0 in this stub, while Unity reports
		/// real values for the renderer.
		/// </summary>
		public bool hasMoved { get { return false; } }
		public int absoluteDepth { get { return 0; } }
		public bool hasPopInstruction { get; set; }
		public int materialCount { get { return materials.Count; } set { while (materials.Count < value) materials.Add(null); while (materials.Count > value) materials.RemoveAt(materials.Count - 1); } }
		public int popMaterialCount { get; set; }
		public bool cullTransparentMesh { get; set; }

		public void SetColor(Color color) { colorValue = color; }
		public Color GetColor() { return colorValue; }
		public void SetAlpha(float alpha) { alphaValue = alpha; }
		public float GetAlpha() { return alphaValue; }
		/// <summary>
		/// This gives only this renderer's own alpha, while Unity multiplies in the alpha of the
		/// parent CanvasGroups.
		/// </summary>
		public float GetInheritedAlpha() { return alphaValue; }
		public void SetMaterial(Material material, int index) { materialCount = Math.Max(materialCount, index + 1); materials[index] = material; }
		public void SetMaterial(Material material, Texture texture) { SetMaterial(material, 0); textureValue = texture; }
		public Material GetMaterial() { return materials.Count > 0 ? materials[0] : null; }
		public Material GetMaterial(int index) { return index < materials.Count ? materials[index] : null; }
		/// <summary>
		/// SetPopMaterial, SetAlphaTexture, SetMesh, Clear and the rect clipping calls do nothing
		/// here, so no geometry, alpha texture or clip rect is kept, unlike Unity, where they
		/// change what the renderer draws.
		/// </summary>
		public void SetPopMaterial(Material material, int index) { }
		public void SetTexture(Texture texture) { textureValue = texture; }
		public void SetAlphaTexture(Texture texture) { }
		public void SetMesh(Mesh mesh) { }
		public void Clear() { }
		public void EnableRectClipping(Rect rect) { }
		public void DisableRectClipping() { }
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Vector4 tangent;
		public Color32 color;
		public Vector2 uv0;
		public Vector2 uv1;
		public Vector2 uv2;
		public Vector2 uv3;

		public static UIVertex simpleVert
		{
			get
			{
				UIVertex v = new UIVertex();
				v.position = Vector3.zero;
				v.normal = Vector3.back;
				v.tangent = new Vector4(1f, 0f, 0f, -1f);
				v.color = new Color32(255, 255, 255, 255);
				return v;
			}
		}
	}

	[Serializable]
	public class RectOffset
	{
		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }

		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }

		public Rect Add(Rect rect) { return new Rect(rect.x - left, rect.y - top, rect.width + horizontal, rect.height + vertical); }
		public Rect Remove(Rect rect) { return new Rect(rect.x + left, rect.y + top, rect.width - horizontal, rect.height - vertical); }
		public override string ToString() { return "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")"; }
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = Vector2.zero;
			if (cam == null)
			{
				worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
				return true;
			}
			Ray ray = cam.ScreenPointToRay(screenPoint);
			Vector3 normal = rect.rotation * Vector3.back;
			float denom = Vector3.Dot(ray.direction, normal);
			if (Mathf.Abs(denom) < 1E-06f) return false;
			float d = Vector3.Dot(rect.position - ray.origin, normal) / denom;
			worldPoint = ray.GetPoint(d);
			return true;
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 world;
			if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector2 local;
			return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
		}

		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
			return cam.WorldToScreenPoint(worldPoint);
		}

		public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
		{
			if (cam != null) return cam.ScreenPointToRay(screenPos);
			return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
		}

		/// <summary>
		/// Both return their input unchanged, while Unity snaps to whole pixels when the canvas is
		/// pixel perfect.
		/// </summary>
		public static Vector2 PixelAdjustPoint(Vector2 point, Transform elementTransform, Canvas canvas) { return point; }
		public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas) { return rectTransform.rect; }

		public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
		{
			RectTransform rt = child as RectTransform;
			if (rt == null) return new Bounds(Vector3.zero, Vector3.zero);
			Vector3[] corners = new Vector3[4];
			rt.GetWorldCorners(corners);
			Bounds b = new Bounds(root.InverseTransformPoint(corners[0]), Vector3.zero);
			for (int i = 1; i < 4; i++) b.Encapsulate(root.InverseTransformPoint(corners[i]));
			return b;
		}

		public static Bounds CalculateRelativeRectTransformBounds(Transform trans) { return CalculateRelativeRectTransformBounds(trans, trans); }

		/// <summary>
		/// Both flips do nothing in this stub, while Unity mirrors the rect's alignment on the
		/// axis, with its children too when recursive is set.
		/// </summary>
		public static void FlipLayoutOnAxis(RectTransform rect, int axis, bool keepPositioning, bool recursive) { }
		public static void FlipLayoutAxes(RectTransform rect, bool keepPositioning, bool recursive) { }
	}

	public struct TextGenerationSettings
	{
		public Font font;
		public Color color;
		public int fontSize;
		public float lineSpacing;
		public bool richText;
		public float scaleFactor;
		public FontStyle fontStyle;
		public TextAnchor textAnchor;
		public bool alignByGeometry;
		public bool resizeTextForBestFit;
		public int resizeTextMinSize;
		public int resizeTextMaxSize;
		public bool updateBounds;
		public VerticalWrapMode verticalOverflow;
		public HorizontalWrapMode horizontalOverflow;
		public Vector2 generationExtents;
		public Vector2 pivot;
		public bool generateOutOfBounds;
	}

	// measures text with the fixed glyph widths of the stand-in Font (half a size per narrow character, a full size for wide ones)
	public sealed class TextGenerator
	{
		public TextGenerator() { }
		public TextGenerator(int initialCapacity) { }

		public int characterCount { get; private set; }
		public int lineCount { get; private set; }
		public int vertexCount { get { return characterCount * 4; } }
		public Rect rectExtents { get; private set; }
		public int fontSizeUsedForBestFit { get; private set; }

		static float Size(TextGenerationSettings s) { return s.fontSize <= 0 ? 14f : s.fontSize; }

		static float LineWidth(string line, float size)
		{
			float w = 0f;
			foreach (char c in line) w += c < 0x1100 ? size / 2f : size;
			return w;
		}

		public float GetPreferredWidth(string str, TextGenerationSettings settings)
		{
			float size = Size(settings), max = 0f;
			foreach (string line in (str ?? "").Split('\n')) max = Math.Max(max, LineWidth(line, size));
			return max;
		}

		public float GetPreferredHeight(string str, TextGenerationSettings settings)
		{
			float size = Size(settings);
			int lines = (str ?? "").Split('\n').Length;
			return lines * size * (settings.lineSpacing == 0f ? 1f : settings.lineSpacing);
		}

		/// <summary>
		/// This always reports success and builds no glyph geometry, only counts and extents, while
		/// Unity fills real vertices. Lines come only from '\n' splits, with no wrapping, so
		/// "ab\ncd" gives lineCount 2 and characterCount 5.
		/// </summary>
		public bool Populate(string str, TextGenerationSettings settings)
		{
			characterCount = (str ?? "").Length;
			fontSizeUsedForBestFit = (int)Size(settings);
			lineCount = (str ?? "").Split('\n').Length;
			rectExtents = new Rect(0f, 0f, GetPreferredWidth(str, settings), GetPreferredHeight(str, settings));
			return true;
		}

		public bool PopulateWithErrors(string str, TextGenerationSettings settings, GameObject context) { return Populate(str, settings); }
		public void Invalidate() { }
	}

	public sealed class Skybox : Behaviour
	{
		public Material material { get; set; }
	}

	public static class GUIUtility
	{
		/// <summary>
		/// This is a plain string kept in memory, while Unity reads and writes the system
		/// clipboard.
		/// </summary>
		public static string systemCopyBuffer { get; set; } = "";
		public static int hotControl { get; set; }
		public static int keyboardControl { get; set; }
	}

	public static class AndroidJNI
	{
		/// <summary>
		/// None of these calls reach a Java VM here, and each returns a fixed zero value, while
		/// Unity calls into JNI on Android.
		/// </summary>
		public static int AttachCurrentThread() { return 0; }
		public static int DetachCurrentThread() { return 0; }
		public static int PushLocalFrame(int capacity) { return 0; }
		public static IntPtr PopLocalFrame(IntPtr ptr) { return IntPtr.Zero; }
		public static IntPtr ExceptionOccurred() { return IntPtr.Zero; }
		public static void ExceptionClear() { }
	}
}
