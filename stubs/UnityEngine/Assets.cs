// Stand-in for Unity's asset types (Sprite, Texture, Material, Shader, TextAsset, AudioClip, Font, Mesh...): they hold the values set on them, nothing is drawn (engine not on this machine).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9 }
	public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }
	public enum SpriteMeshType { FullRect = 0, Tight = 1 }

	public class Texture : Object
	{
		internal int widthValue = 2;
		internal int heightValue = 2;

		public virtual int width { get { return widthValue; } set { widthValue = value; } }
		public virtual int height { get { return heightValue; } set { heightValue = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }
		public Vector2 texelSize { get { return new Vector2(1f / width, 1f / height); } }
		public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
	}

	public sealed class Texture2D : Texture
	{
		Color32[] pixels;
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		public int mipmapCount { get { return 1; } }
		public bool alphaIsTransparency { get; set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			widthValue = width;
			heightValue = height;
			format = textureFormat;
			pixels = new Color32[Math.Max(0, width * height)];
		}

		internal Texture2D() : this(2, 2) { }

		/// <summary>
		/// Unlike Unity, which hands back one shared built-in texture, each read here makes a new
		/// 4x4 texture; blackTexture does the same.
		/// </summary>
		public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); t.Fill(new Color32(255, 255, 255, 255)); return t; } }
		public static Texture2D blackTexture { get { Texture2D t = new Texture2D(4, 4); t.Fill(new Color32(0, 0, 0, 255)); return t; } }

		void Fill(Color32 c) { for (int i = 0; i < pixels.Length; i++) pixels[i] = c; }

		public Color GetPixel(int x, int y)
		{
			if (pixels.Length == 0) return Color.clear;
			// Coordinates are clamped whatever wrapMode says; Unity repeats them when wrapMode is
			// Repeat.
			x = Mathf.Clamp(x, 0, widthValue - 1);
			y = Mathf.Clamp(y, 0, heightValue - 1);
			return pixels[y * widthValue + x];
		}

		/// <summary>
		/// Takes the nearest pixel; Unity blends the neighbouring pixels by bilinear filtering.
		/// </summary>
		public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * widthValue), (int)(v * heightValue)); }

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= widthValue || y >= heightValue) return;
			pixels[y * widthValue + x] = color;
		}

		public Color[] GetPixels()
		{
			Color[] r = new Color[pixels.Length];
			for (int i = 0; i < r.Length; i++) r[i] = pixels[i];
			return r;
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}

		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

		public void SetPixels(Color[] colors)
		{
			for (int i = 0; i < colors.Length && i < pixels.Length; i++) pixels[i] = colors[i];
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}

		public void SetPixels32(Color32[] colors)
		{
			for (int i = 0; i < colors.Length && i < pixels.Length; i++) pixels[i] = colors[i];
		}

		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		public bool Resize(int width, int height)
		{
			widthValue = width;
			heightValue = height;
			pixels = new Color32[width * height];
			return true;
		}

		public bool Resize(int width, int height, TextureFormat f, bool hasMipMap) { format = f; return Resize(width, height); }

		/// <summary>
		/// Both overloads do nothing, while Unity copies pixels from the active render target into
		/// the texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

		// image bytes are kept as they are; PNG/JPEG headers give the size
		internal byte[] encoded;

		public bool LoadImage(byte[] data) { return LoadImage(data, false); }

		/// <summary>
		/// Only the size is read from the header: the pixels are reset to blank and the bytes are
		/// kept as they are, whereas Unity decodes the image into the pixels.
		/// </summary>
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length == 0) return false;
			int w, h;
			if (!ImageSize(data, out w, out h)) return false;
			Resize(w, h);
			encoded = data;
			return true;
		}

		/// <summary>
		/// The raw data is only stored, not unpacked into pixels as Unity does.
		/// </summary>
		public void LoadRawTextureData(byte[] data) { encoded = data; }
		public byte[] GetRawTextureData() { return encoded ?? new byte[0]; }
		/// <summary>
		/// The bytes last given to LoadImage or LoadRawTextureData come back unchanged, whatever
		/// their format and whatever SetPixels did since; Unity encodes the current pixels.
		/// </summary>
		public byte[] EncodeToPNG() { return encoded ?? new byte[0]; }
		public byte[] EncodeToJPG() { return encoded ?? new byte[0]; }
		public byte[] EncodeToJPG(int quality) { return encoded ?? new byte[0]; }

		internal static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d.Length > 24 && d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47)
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte marker = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xC3)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return true;
					}
					i += 2 + len;
				}
				return false;
			}
			return false;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool useMipMap { get; set; }
		public bool enableRandomWrite { get; set; }
		public int antiAliasing { get; set; } = 1;

		public RenderTexture(int width, int height, int depth) { widthValue = width; heightValue = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth) { this.format = format; }
		internal RenderTexture() : this(256, 256, 0) { }

		public bool Create() { return true; }
		public void Release() { }
		public bool IsCreated() { return true; }
		public void DiscardContents() { }

		/// <summary>
		/// Each call makes a new texture and ReleaseTemporary does nothing; Unity reuses textures
		/// from a pool.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return new RenderTexture(width, height, depthBuffer, format); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public sealed class Sprite : Object
	{
		Texture2D tex;
		Rect rectValue;
		Vector2 pivotValue;
		float ppu = 100f;
		Vector4 borderValue;

		internal Sprite() { tex = new Texture2D(2, 2); rectValue = new Rect(0f, 0f, 2f, 2f); pivotValue = new Vector2(1f, 1f); }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero); }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			Sprite s = new Sprite();
			s.tex = texture;
			s.rectValue = rect;
			s.pivotValue = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.ppu = pixelsPerUnit;
			s.borderValue = border;
			if (texture != null) s.name = texture.name;
			return s;
		}

		public Texture2D texture { get { return tex; } }
		public Texture2D associatedAlphaSplitTexture { get { return null; } }
		public Rect rect { get { return rectValue; } }
		public Rect textureRect { get { return rectValue; } }
		public Vector2 textureRectOffset { get { return Vector2.zero; } }
		public Vector2 pivot { get { return pivotValue; } }
		public float pixelsPerUnit { get { return ppu; } }
		public Vector4 border { get { return borderValue; } }
		public bool packed { get { return false; } }
		/// <summary>
		/// Centred on zero whatever the pivot; Unity shifts the box by the pivot.
		/// </summary>
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rectValue.width / ppu, rectValue.height / ppu, 0f)); } }
		public Vector2[] uv { get { return new Vector2[] { new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(0f, 0f), new Vector2(1f, 0f) }; } }
		/// <summary>
		/// vertices and triangles are empty here; Unity gives the sprite's mesh.
		/// </summary>
		public Vector2[] vertices { get { return new Vector2[0]; } }
		public ushort[] triangles { get { return new ushort[0]; } }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

		internal Shader() { }

		/// <summary>
		/// Any name gives a shader, made on first request and reused after that; Unity returns null
		/// for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!shaders.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				shaders[name] = s;
			}
			return s;
		}

		public static int PropertyToID(string name)
		{
			int id;
			if (!ids.TryGetValue(name, out id)) { id = ids.Count + 1; ids[name] = id; }
			return id;
		}

		internal static string NameOf(int id)
		{
			foreach (KeyValuePair<string, int> p in ids) if (p.Value == id) return p.Key;
			return "#" + id;
		}

		public bool isSupported { get { return true; } }
		public int renderQueue { get { return 2000; } }
		public int maximumLOD { get; set; }

		public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
		public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
		public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }
		public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
		public static void SetGlobalInt(string name, int value) { globals[name] = value; }
		public static void EnableKeyword(string keyword) { }
		public static void DisableKeyword(string keyword) { }
		public static void WarmupAllShaders() { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		readonly HashSet<string> keywords = new HashSet<string>();
		Shader shaderValue;

		public Material(Shader shader) { shaderValue = shader; if (shader != null) name = shader.name; }
		public Material(Material source)
		{
			if (source == null) return;
			shaderValue = source.shaderValue;
			foreach (KeyValuePair<string, object> p in source.props) props[p.Key] = p.Value;
			foreach (string k in source.keywords) keywords.Add(k);
			renderQueue = source.renderQueue;
			name = source.name;
		}
		/// <summary>
		/// The shader text is ignored and Standard is used; Unity builds the shader from the text.
		/// </summary>
		public Material(string contents) { shaderValue = Shader.Find("Standard"); }
		internal Material() { shaderValue = Shader.Find("Standard"); }

		public Shader shader { get { return shaderValue; } set { shaderValue = value; } }
		public int renderQueue { get; set; } = 2000;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public string[] shaderKeywords { get { return new List<string>(keywords).ToArray(); } set { keywords.Clear(); if (value != null) foreach (string k in value) keywords.Add(k); } }
		public int passCount { get { return 1; } }

		T Get<T>(string n, T fallback)
		{
			object v;
			return props.TryGetValue(n, out v) && v is T ? (T)v : fallback;
		}

		/// <summary>
		/// True for any property set on this material plus _Color and _MainTex; Unity answers from
		/// the shader's properties.
		/// </summary>
		public bool HasProperty(string n) { return props.ContainsKey(n) || n == "_Color" || n == "_MainTex"; }
		public bool HasProperty(int id) { return HasProperty(Shader.NameOf(id)); }
		public void SetFloat(string n, float v) { props[n] = v; }
		public void SetFloat(int id, float v) { props[Shader.NameOf(id)] = v; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public float GetFloat(int id) { return GetFloat(Shader.NameOf(id)); }
		public void SetInt(string n, int v) { props[n] = (float)v; }
		public void SetInt(int id, int v) { props[Shader.NameOf(id)] = (float)v; }
		public int GetInt(string n) { return (int)Get(n, 0f); }
		public int GetInt(int id) { return GetInt(Shader.NameOf(id)); }
		public void SetColor(string n, Color v) { props[n] = v; }
		public void SetColor(int id, Color v) { props[Shader.NameOf(id)] = v; }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public Color GetColor(int id) { return GetColor(Shader.NameOf(id)); }
		public void SetVector(string n, Vector4 v) { props[n] = v; }
		public void SetVector(int id, Vector4 v) { props[Shader.NameOf(id)] = v; }
		public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
		public Vector4 GetVector(int id) { return GetVector(Shader.NameOf(id)); }
		public void SetTexture(string n, Texture v) { props[n] = v; }
		public void SetTexture(int id, Texture v) { props[Shader.NameOf(id)] = v; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public Texture GetTexture(int id) { return GetTexture(Shader.NameOf(id)); }
		public void SetTextureOffset(string n, Vector2 v) { props[n + "_ST_offset"] = v; }
		public Vector2 GetTextureOffset(string n) { return Get(n + "_ST_offset", Vector2.zero); }
		public void SetTextureScale(string n, Vector2 v) { props[n + "_ST_scale"] = v; }
		public Vector2 GetTextureScale(string n) { return Get(n + "_ST_scale", Vector2.one); }
		public void SetMatrix(string n, Matrix4x4 v) { props[n] = v; }
		public void SetFloatArray(string n, float[] v) { props[n] = v; }
		public void EnableKeyword(string k) { keywords.Add(k); }
		public void DisableKeyword(string k) { keywords.Remove(k); }
		public bool IsKeywordEnabled(string k) { return keywords.Contains(k); }
		public void CopyPropertiesFromMaterial(Material m) { foreach (KeyValuePair<string, object> p in m.props) props[p.Key] = p.Value; }
		public bool SetPass(int pass) { return true; }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }

		public string text
		{
			get
			{
				int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, start, data.Length - start);
			}
		}

		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

	public sealed class AudioClip : Object
	{
		float[] samplesData = new float[0];
		internal AudioClip() { }

		public float length { get { return frequency == 0 ? 0f : (float)samples / frequency; } }
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
		public bool preloadAudioData { get { return true; } }
		public bool LoadAudioData() { return true; }
		public bool UnloadAudioData() { return true; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c.samples = lengthSamples;
			c.channels = channels;
			c.frequency = frequency;
			c.samplesData = new float[lengthSamples * channels];
			return c;
		}

		public bool GetData(float[] data, int offsetSamples) { Array.Copy(samplesData, offsetSamples, data, 0, Math.Min(data.Length, samplesData.Length - offsetSamples)); return true; }
		public bool SetData(float[] data, int offsetSamples) { Array.Copy(data, 0, samplesData, offsetSamples, Math.Min(data.Length, samplesData.Length - offsetSamples)); return true; }
	}

	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
	public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }

		public static event Action<Font> textureRebuilt;

		public Material material { get; set; }
		public int fontSize { get { return 14; } }
		public bool dynamic { get { return true; } }
		public int lineHeight { get { return 16; } }
		public string[] fontNames { get; set; } = new string[0];

		public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname); }
		public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size) { return new Font(fontnames.Length > 0 ? fontnames[0] : ""); }
		public static string[] GetOSInstalledFontNames() { return new string[0]; }

		/// <summary>
		/// Always true; Unity gives false for characters the font lacks.
		/// </summary>
		public bool HasCharacter(char c) { return true; }

		public void RequestCharactersInTexture(string characters) { }
		public void RequestCharactersInTexture(string characters, int size) { }
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }


	}

	public sealed class Mesh : Object
	{
		public Mesh() { }
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public int[] triangles { get; set; } = new int[0];
		public int vertexCount { get { return vertices.Length; } }
		public int subMeshCount { get; set; } = 1;
		public Bounds bounds { get; set; }
		/// <summary>
		/// normals and colors32 stay as they were, while Unity's Clear removes all vertex data.
		/// </summary>
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
		/// <summary>
		/// Empty; Unity computes normals from the triangles.
		/// </summary>
		public void RecalculateNormals() { }
		public void MarkDynamic() { }
		public void SetVertices(List<Vector3> v) { vertices = v.ToArray(); }
		public void SetTriangles(int[] t, int submesh) { triangles = t; }
		public void SetTriangles(List<int> t, int submesh) { triangles = t.ToArray(); }
		/// <summary>
		/// The channel is ignored and uv is always set; Unity writes the given UV channel.
		/// </summary>
		public void SetUVs(int channel, List<Vector2> u) { uv = u.ToArray(); }
		public void SetColors(List<Color32> c) { colors32 = c.ToArray(); }
		public void SetColors(List<Color> c) { colors = c.ToArray(); }
	}
}
