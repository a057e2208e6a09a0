// Stand-in for the rest of Unity's engine core: AnimationCurve, Input, ParticleSystem, Hash128, Caching, Gizmos, RenderSettings, Graphics, the IMGUI Event, and the Rendering/Audio/Director/Sprites namespaces (engine not on this machine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	// a Hermite curve through its keys, as Unity evaluates it
	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> keyList = new List<Keyframe>();

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { if (keys != null) keyList.AddRange(keys); Sort(); }

		public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
		public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

		public Keyframe[] keys { get { return keyList.ToArray(); } set { keyList = new List<Keyframe>(value ?? new Keyframe[0]); Sort(); } }
		public int length { get { return keyList.Count; } }
		public Keyframe this[int index] { get { return keyList[index]; } }

		void Sort() { keyList.Sort((a, b) => a.time.CompareTo(b.time)); }

		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

		public int AddKey(Keyframe key)
		{
			if (keyList.Exists(k => k.time == key.time)) return -1;
			keyList.Add(key);
			Sort();
			return keyList.IndexOf(key);
		}

		public int MoveKey(int index, Keyframe key) { keyList.RemoveAt(index); return AddKey(key); }
		public void RemoveKey(int index) { keyList.RemoveAt(index); }
		/// <summary>
		/// Does nothing here, so the key's tangents stay as they were; Unity recomputes the
		/// tangents at that key.
		/// </summary>
		public void SmoothTangents(int index, float weight) { }

		public float Evaluate(float time)
		{
			int n = keyList.Count;
			if (n == 0) return 0f;
			if (n == 1) return keyList[0].value;
			float start = keyList[0].time, end = keyList[n - 1].time, span = end - start;
			if (time < start) time = Wrap(time, start, span, preWrapMode);
			else if (time > end) time = Wrap(time, start, span, postWrapMode);
			if (time <= start) return keyList[0].value;
			if (time >= end) return keyList[n - 1].value;
			for (int i = 0; i < n - 1; i++)
			{
				Keyframe a = keyList[i], b = keyList[i + 1];
				if (time < a.time || time > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
				float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
				float h00 = 2f * t3 - 3f * t2 + 1f, h10 = t3 - 2f * t2 + t, h01 = -2f * t3 + 3f * t2, h11 = t3 - t2;
				return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
			}
			return keyList[n - 1].value;
		}

		static float Wrap(float time, float start, float span, WrapMode mode)
		{
			if (span <= 0f) return start;
			if (mode == WrapMode.Loop) return start + Mathf.Repeat(time - start, span);
			if (mode == WrapMode.PingPong) return start + Mathf.PingPong(time - start, span);
			return time;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
		{
			return new AnimationCurve(new Keyframe(timeStart, value, 0f, 0f), new Keyframe(timeEnd, value, 0f, 0f));
		}
	}

	[Serializable]
	public class Gradient
	{
		public GradientColorKey[] colorKeys { get; set; } = new GradientColorKey[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		public GradientAlphaKey[] alphaKeys { get; set; } = new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

		public Color Evaluate(float time)
		{
			Color c = Color.white;
			GradientColorKey[] ck = colorKeys;
			if (ck.Length > 0)
			{
				c = ck[0].color;
				for (int i = 0; i < ck.Length - 1; i++)
					if (time >= ck[i].time && time <= ck[i + 1].time)
						c = Color.Lerp(ck[i].color, ck[i + 1].color, Mathf.InverseLerp(ck[i].time, ck[i + 1].time, time));
				if (time > ck[ck.Length - 1].time) c = ck[ck.Length - 1].color;
			}
			float a = 1f;
			GradientAlphaKey[] ak = alphaKeys;
			if (ak.Length > 0)
			{
				a = ak[0].alpha;
				for (int i = 0; i < ak.Length - 1; i++)
					if (time >= ak[i].time && time <= ak[i + 1].time)
						a = Mathf.Lerp(ak[i].alpha, ak[i + 1].alpha, Mathf.InverseLerp(ak[i].time, ak[i + 1].time, time));
				if (time > ak[ak.Length - 1].time) a = ak[ak.Length - 1].alpha;
			}
			c.a = a;
			return c;
		}
	}

	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	// --- input: no device; the start program may feed touches, mouse and keys ---

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public float pressure { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279,
		PageUp = 280, PageDown = 281, F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290,
		F10 = 291, F11 = 292, F12 = 293, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307,
		LeftAlt = 308, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public static class Input
	{
		// what the start program feeds for the coming frame
		public static readonly List<Touch> Touches = new List<Touch>();
		public static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();
		public static readonly bool[] MouseHeld = new bool[3];
		public static readonly bool[] MouseDown = new bool[3];
		public static readonly bool[] MouseUp = new bool[3];

		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool touchSupported { get { return true; } }
		public static bool mousePresent { get { return false; } }
		public static bool anyKey { get { return KeysHeld.Count > 0 || MouseHeld[0] || MouseHeld[1] || MouseHeld[2]; } }
		public static bool anyKeyDown { get { return KeysDown.Count > 0 || MouseDown[0] || MouseDown[1] || MouseDown[2]; } }
		public static string inputString { get; set; } = "";
		public static Vector3 acceleration { get; set; } = new Vector3(0f, 0f, -1f);
		public static bool simulateMouseWithTouches { get; set; } = true;

		public static int touchCount { get { return Touches.Count; } }
		public static Touch[] touches { get { return Touches.ToArray(); } }
		public static Touch GetTouch(int index) { return Touches[index]; }

		public static bool GetKey(KeyCode key) { return KeysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return KeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return KeysUp.Contains(key); }
		/// <summary>
		/// The name is parsed as a KeyCode member name, ignoring case, so a name that is no member
		/// gives false here; Unity uses its own key names, such as "left shift", and throws for an
		/// unknown one.
		/// </summary>
		public static bool GetKey(string name) { KeyCode k; return Enum.TryParse(name, true, out k) && GetKey(k); }
		public static bool GetKeyDown(string name) { KeyCode k; return Enum.TryParse(name, true, out k) && GetKeyDown(k); }
		public static bool GetKeyUp(string name) { KeyCode k; return Enum.TryParse(name, true, out k) && GetKeyUp(k); }
		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && MouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && MouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && MouseUp[button]; }
		/// <summary>
		/// Buttons and axes always read false or zero here, for any name; Unity reads them from its
		/// input settings and throws for a name that is not set up.
		/// </summary>
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
		public static void ResetInputAxes() { }

		// the frame loop clears the one-frame events after each frame
		internal static void EndFrame()
		{
			KeysDown.Clear();
			KeysUp.Clear();
			for (int i = 0; i < 3; i++) { MouseDown[i] = false; MouseUp[i] = false; }
		}
	}

	// --- particles (nothing is emitted; the settings are kept) ---

	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
	public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
	public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }

	public sealed class ParticleSystem : Component
	{
		bool playing;
		float playStarted;

		public struct MinMaxCurve
		{
			public ParticleSystemCurveMode mode { get; set; }
			public float constant { get; set; }
			public float constantMin { get; set; }
			public float constantMax { get; set; }
			public float curveMultiplier { get; set; }
			public AnimationCurve curve { get; set; }
			public AnimationCurve curveMin { get; set; }
			public AnimationCurve curveMax { get; set; }

			public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; this.constant = constant; constantMax = constant; }
			public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
			public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; this.curve = curve; }

			public float Evaluate(float time)
			{
				switch (mode)
				{
					case ParticleSystemCurveMode.Curve: return curve == null ? 0f : curve.Evaluate(time) * curveMultiplier;
					case ParticleSystemCurveMode.TwoConstants: return (constantMin + constantMax) * 0.5f;
					default: return constant;
				}
			}

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MinMaxGradient
		{
			public Color color { get; set; }
			public Color colorMin { get; set; }
			public Color colorMax { get; set; }
			public Gradient gradient { get; set; }
			public MinMaxGradient(Color color) : this() { this.color = color; colorMax = color; }
			public MinMaxGradient(Color min, Color max) : this() { colorMin = min; colorMax = max; color = max; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		public sealed class MainModule
		{
			internal MainModule() { }
			public float duration { get; set; } = 5f;
			public bool loop { get; set; } = true;
			public bool prewarm { get; set; }
			public MinMaxCurve startDelay { get; set; }
			public MinMaxCurve startLifetime { get; set; } = 5f;
			public MinMaxCurve startSpeed { get; set; } = 5f;
			public MinMaxCurve startSize { get; set; } = 1f;
			public MinMaxCurve startRotation { get; set; }
			public MinMaxGradient startColor { get; set; } = Color.white;
			public MinMaxCurve gravityModifier { get; set; }
			public float simulationSpeed { get; set; } = 1f;
			public ParticleSystemSimulationSpace simulationSpace { get; set; }
			public ParticleSystemScalingMode scalingMode { get; set; }
			public bool playOnAwake { get; set; } = true;
			public int maxParticles { get; set; } = 1000;
			public float startLifetimeMultiplier { get; set; } = 1f;
			public float startSizeMultiplier { get; set; } = 1f;
			public float startSpeedMultiplier { get; set; } = 1f;
		}

		public sealed class EmissionModule
		{
			internal EmissionModule() { }
			public bool enabled { get; set; } = true;
			public MinMaxCurve rateOverTime { get; set; } = 10f;
			public MinMaxCurve rateOverDistance { get; set; }
			public float rateOverTimeMultiplier { get; set; } = 1f;
			public int burstCount { get { return 0; } }
		}

		public sealed class TextureSheetAnimationModule
		{
			readonly List<Sprite> sprites = new List<Sprite>();
			internal TextureSheetAnimationModule() { }
			public bool enabled { get; set; }
			public int numTilesX { get; set; } = 1;
			public int numTilesY { get; set; } = 1;
			public MinMaxCurve frameOverTime { get; set; }
			public MinMaxCurve startFrame { get; set; }
			public int cycleCount { get; set; } = 1;
			public int rowIndex { get; set; }
			public int spriteCount { get { return sprites.Count; } }
			public void AddSprite(Sprite sprite) { sprites.Add(sprite); }
			public void RemoveSprite(int index) { sprites.RemoveAt(index); }
			public void SetSprite(int index, Sprite sprite) { sprites[index] = sprite; }
			public Sprite GetSprite(int index) { return sprites[index]; }
		}

		readonly MainModule mainModule = new MainModule();
		readonly EmissionModule emissionModule = new EmissionModule();
		readonly TextureSheetAnimationModule sheetModule = new TextureSheetAnimationModule();

		public MainModule main { get { return mainModule; } }
		public EmissionModule emission { get { return emissionModule; } }
		public TextureSheetAnimationModule textureSheetAnimation { get { return sheetModule; } }

		public float duration { get { return mainModule.duration; } }
		public bool loop { get { return mainModule.loop; } set { mainModule.loop = value; } }
		public bool playOnAwake { get { return mainModule.playOnAwake; } set { mainModule.playOnAwake = value; } }
		public float startDelay { get { return mainModule.startDelay.constant; } set { mainModule.startDelay = value; } }
		public float startLifetime { get { return mainModule.startLifetime.constant; } set { mainModule.startLifetime = value; } }
		public float startSpeed { get { return mainModule.startSpeed.constant; } set { mainModule.startSpeed = value; } }
		public float startSize { get { return mainModule.startSize.constant; } set { mainModule.startSize = value; } }
		public Color startColor { get { return mainModule.startColor.color; } set { mainModule.startColor = value; } }
		public float playbackSpeed { get { return mainModule.simulationSpeed; } set { mainModule.simulationSpeed = value; } }
		public float emissionRate { get { return emissionModule.rateOverTime.constant; } set { emissionModule.rateOverTime = value; } }
		public bool enableEmission { get { return emissionModule.enabled; } set { emissionModule.enabled = value; } }
		public int maxParticles { get { return mainModule.maxParticles; } set { mainModule.maxParticles = value; } }
		/// <summary>
		/// Nothing is emitted, so the count is always zero here, while Unity counts the live
		/// particles.
		/// </summary>
		public int particleCount { get { return 0; } }
		public float time { get { return playing ? Time.time - playStarted : 0f; } set { playStarted = Time.time - value; } }

		public bool isPlaying { get { return playing && (mainModule.loop || Time.time - playStarted < mainModule.duration); } }
		public bool isStopped { get { return !isPlaying; } }
		public bool isPaused { get { return false; } }
		public bool isEmitting { get { return isPlaying; } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			playing = true;
			playStarted = Time.time;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(false);
		}

		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }

		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			playing = false;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Stop(false, stopBehavior);
		}

		/// <summary>
		/// Pause, Clear, Simulate and Emit do nothing in this stub, so isPaused stays false and no
		/// particles are made or removed; in Unity these pause, clear, advance or emit particles.
		/// </summary>
		public void Pause() { }
		public void Pause(bool withChildren) { }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public void Simulate(float t, bool withChildren) { }
		public void Simulate(float t, bool withChildren, bool restart) { }
		public void Emit(int count) { }
		public bool IsAlive() { return isPlaying; }
		public bool IsAlive(bool withChildren) { return isPlaying; }
	}

	// --- asset bundle hashes and the cache (AssetBundle.cs reads the bundles) ---

	public struct Hash128
	{
		readonly uint a, b, c, d;
		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { a = u32_0; b = u32_1; c = u32_2; d = u32_3; }
		public bool isValid { get { return (a | b | c | d) != 0; } }
		public static Hash128 Parse(string hashString)
		{
			uint[] parts = new uint[4];
			string s = (hashString ?? "").PadRight(32, '0');
			for (int i = 0; i < 4; i++) parts[i] = Convert.ToUInt32(s.Substring(i * 8, 8), 16);
			return new Hash128(parts[0], parts[1], parts[2], parts[3]);
		}
		public override string ToString() { return a.ToString("x8") + b.ToString("x8") + c.ToString("x8") + d.ToString("x8"); }
		public static bool operator ==(Hash128 x, Hash128 y) { return x.a == y.a && x.b == y.b && x.c == y.c && x.d == y.d; }
		public static bool operator !=(Hash128 x, Hash128 y) { return !(x == y); }
		public override bool Equals(object o) { return o is Hash128 && (Hash128)o == this; }
		public override int GetHashCode() { return (int)(a ^ b ^ c ^ d); }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool enabled { get; set; } = true;
		public static bool compressionEnabled { get; set; } = true;
		public static long spaceFree { get { return 1L << 32; } }
		public static long spaceOccupied { get { return 0; } }
		public static long maximumAvailableDiskSpace { get; set; } = 1L << 32;
		public static int expirationDelay { get; set; } = 150 * 24 * 3600;
		/// <summary>
		/// Both clearing calls return true without touching anything; Unity deletes cached asset
		/// bundles and returns false when it cannot, for example while a bundle is in use.
		/// </summary>
		public static bool ClearCache() { return true; }
		public static bool CleanCache() { return true; }
		/// <summary>
		/// Always false here, whatever is asked, where Unity looks the version up in its cache.
		/// </summary>
		public static bool IsVersionCached(string url, int version) { return false; }
		public static bool IsVersionCached(string url, Hash128 hash) { return false; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
	}

	public static class Graphics
	{
		// Nothing is drawn, so there is no image to copy into dest.
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	/// <summary>
	/// The IMGUI event being handled. There is no IMGUI pass here, so current stays null, as it is
	/// outside OnGUI.
	/// </summary>
	public sealed class Event
	{
		public static Event current { get; internal set; }
	}

}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer { get; internal set; }
	}

	// keeps its exposed parameters
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();

		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		/// <summary>
		/// Any name is stored and true returned here; Unity returns false unless the name is an
		/// exposed parameter of the mixer.
		/// </summary>
		public bool SetFloat(string name, float value) { values[name] = value; return true; }

		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }

		public bool ClearFloat(string name) { return values.Remove(name); }

		/// <summary>
		/// Each call builds one new group named after the path, or "Master" for null; Unity returns
		/// the mixer's existing groups that match, which can be none.
		/// </summary>
		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			AudioMixerGroup g = new AudioMixerGroup();
			g.name = subPath ?? "Master";
			g.audioMixer = this;
			return new AudioMixerGroup[] { g };
		}

	}
}

namespace UnityEngine.Experimental.Director
{
	/// <summary>
	/// Every member here returns a fixed value or does nothing, and IsValid is false, unlike Unity,
	/// where these read and drive a live animator controller.
	/// </summary>
	public struct AnimatorControllerPlayable
	{
		public bool IsValid() { return false; }
		public int layerCount { get { return 1; } }
		public float GetFloat(string name) { return 0f; }
		public float GetFloat(int id) { return 0f; }
		public void SetFloat(string name, float value) { }
		public void SetFloat(int id, float value) { }
		public bool GetBool(string name) { return false; }
		public bool GetBool(int id) { return false; }
		public void SetBool(string name, bool value) { }
		public void SetBool(int id, bool value) { }
		public int GetInteger(string name) { return 0; }
		public int GetInteger(int id) { return 0; }
		public void SetInteger(string name, int value) { }
		public void SetInteger(int id, int value) { }
		public void SetTrigger(string name) { }
		public void SetTrigger(int id) { }
		public void ResetTrigger(string name) { }
		public void ResetTrigger(int id) { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public bool IsInTransition(int layerIndex) { return false; }
		public void Play(string stateName) { }
		public void Play(string stateName, int layer) { }
		public void Play(int stateNameHash) { }
		public void CrossFade(string stateName, float transitionDuration) { }
	}
}

namespace UnityEngine.Sprites
{
	public static class DataUtility
	{
		/// <summary>
		/// Returns the outer UV here, ignoring the sprite's border; Unity gives the UV of the area
		/// inside the border.
		/// </summary>
		public static Vector4 GetInnerUV(Sprite sprite)
		{
			return GetOuterUV(sprite);
		}

		public static Vector4 GetOuterUV(Sprite sprite)
		{
			if (sprite == null || sprite.texture == null) return new Vector4(0f, 0f, 1f, 1f);
			Rect r = sprite.textureRect;
			float w = sprite.texture.width, h = sprite.texture.height;
			return new Vector4(r.xMin / w, r.yMin / h, r.xMax / w, r.yMax / h);
		}

		/// <summary>
		/// Always zero here; Unity returns the sprite's padding from its packed rectangle.
		/// </summary>
		public static Vector4 GetPadding(Sprite sprite) { return Vector4.zero; }

		public static Vector2 GetMinSize(Sprite sprite)
		{
			if (sprite == null) return Vector2.zero;
			Vector4 b = sprite.border;
			return new Vector2(b.x + b.z, b.y + b.w);
		}
	}
}
