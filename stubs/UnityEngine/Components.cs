// Stand-in for Unity's rendering, audio, physics, animation and particle components: they hold the values the code sets and reads back, nothing is drawn or simulated (engine not on this machine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public struct Ray
	{
		Vector3 originValue, directionValue;
		public Ray(Vector3 origin, Vector3 direction) { originValue = origin; directionValue = direction.normalized; }
		public Vector3 origin { get { return originValue; } set { originValue = value; } }
		public Vector3 direction { get { return directionValue; } set { directionValue = value.normalized; } }
		public Vector3 GetPoint(float distance) { return originValue + directionValue * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public sealed class Camera : Behaviour
	{
		static readonly List<Camera> cameras = new List<Camera>();

		public Camera() { cameras.Add(this); }

		public static Camera main
		{
			get
			{
				foreach (Camera c in cameras.ToArray())
					if (c != null && c.isActiveAndEnabled && c.gameObject.CompareTag("MainCamera")) return c;
				// scenes are not written, so no camera carries the tag: the first active one stands for it
				foreach (Camera c in cameras.ToArray())
					if (c != null && c.isActiveAndEnabled) return c;
				return null;
			}
		}

		/// <summary>
		/// current is main here, while Unity's Camera.current is the camera being rendered at that
		/// moment.
		/// </summary>
		public static Camera current { get { return main; } }

		public static Camera[] allCameras
		{
			get
			{
				cameras.RemoveAll(c => c == null);
				return cameras.FindAll(c => c.isActiveAndEnabled).ToArray();
			}
		}

		public static int allCamerasCount { get { return allCameras.Length; } }

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		/// <summary>
		/// The aspect setter is ignored, so aspect always follows pixelWidth / pixelHeight (1 when
		/// the height is 0), while Unity keeps a set aspect until ResetAspect.
		/// </summary>
		public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } set { } }
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } set { } }
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : (int)(rect.width * Screen.width); } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : (int)(rect.height * Screen.height); } }
		public bool useOcclusionCulling { get; set; } = true;
		public bool allowHDR { get; set; }
		public bool allowMSAA { get; set; }
		public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * transform.worldToLocalMatrix; } }
		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

		public Matrix4x4 projectionMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.zero;
				float n = nearClipPlane, f = farClipPlane;
				if (orthographic)
				{
					float h = orthographicSize, w = h * aspect;
					m.m00 = 1f / w; m.m11 = 1f / h; m.m22 = -2f / (f - n); m.m23 = -(f + n) / (f - n); m.m33 = 1f;
				}
				else
				{
					float t = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
					m.m00 = t / aspect; m.m11 = t; m.m22 = -(f + n) / (f - n); m.m23 = -2f * f * n / (f - n); m.m32 = -1f;
				}
				return m;
			}
			// A set projection matrix is dropped, and the getter always rebuilds it from
			// fieldOfView or orthographicSize and the clip planes, unlike Unity, which uses a set
			// matrix until ResetProjectionMatrix.
			set { }
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint(position);
			Vector4 clip = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
			float w = clip.w == 0f ? 1f : clip.w;
			return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
			float z = position.z;
			Vector3 ndc = new Vector3(position.x * 2f - 1f, position.y * 2f - 1f, 0f);
			if (orthographic)
			{
				Vector3 p = inv.MultiplyPoint(ndc);
				Vector3 fwd = transform.forward;
				return p + fwd * (z - Vector3.Dot(p - transform.position, fwd));
			}
			Vector3 onNear = inv.MultiplyPoint(new Vector3(ndc.x, ndc.y, -1f));
			Vector3 dir = (onNear - transform.position).normalized;
			float cos = Vector3.Dot(dir, transform.forward);
			return transform.position + dir * (cos == 0f ? z : z / cos);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return ViewportToWorldPoint(new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z));
		}

		public Vector3 ScreenToViewportPoint(Vector3 position) { Rect r = pixelRect; return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z); }
		public Vector3 ViewportToScreenPoint(Vector3 position) { Rect r = pixelRect; return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z); }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, far - near);
		}

		public Ray ViewportPointToRay(Vector3 position) { return ScreenPointToRay(ViewportToScreenPoint(position)); }

		public void Render() { }
		public void ResetAspect() { }
		public void ResetProjectionMatrix() { }
		public void SetReplacementShader(Shader shader, string replacementTag) { }
		public void ResetReplacementShader() { }
	}

	public abstract class Renderer : Component
	{
		// a blank model's materials: its body's and, second, its face's (CharacterFace's faceMatNo)
		Material[] mats = new Material[] { new Material(), new Material() };
		Material[] sharedMats;

		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public bool receiveShadows { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
		/// <summary>
		/// bounds is a zero-size box at the transform's position here, not the world bounds of the
		/// drawn mesh as in Unity.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Material material
		{
			// The getter hands back the stored object itself, while Unity's material getter gives
			// this renderer its own copy of the shared material the first time it is read.
			get { return mats.Length > 0 ? mats[0] : null; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}

		public Material sharedMaterial
		{
			get { return sharedMats != null && sharedMats.Length > 0 ? sharedMats[0] : material; }
			set { sharedMats = new Material[] { value }; material = value; }
		}

		public Material[] materials { get { return (Material[])mats.Clone(); } set { mats = value ?? new Material[0]; } }
		public Material[] sharedMaterials { get { return sharedMats ?? materials; } set { sharedMats = value; mats = value ?? new Material[0]; } }

	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform rootBone { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public bool updateWhenOffscreen { get; set; }
		public float GetBlendShapeWeight(int index) { return 0f; }
		public void SetBlendShapeWeight(int index, float value) { }
	}

	public sealed class MeshFilter : Component
	{
		Mesh meshValue;
		/// <summary>
		/// mesh and sharedMesh are the same object here. An empty Mesh is made when none is set, as
		/// in Unity, but Unity's mesh getter gives a copy of a set shared mesh.
		/// </summary>
		public Mesh mesh { get { if (meshValue == null) meshValue = new Mesh(); return meshValue; } set { meshValue = value; } }
		public Mesh sharedMesh { get { return meshValue; } set { meshValue = value; } }
	}

	// --- physics (no simulation) ---

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		/// <summary>
		/// Colliders have no shape here: bounds has zero size at the transform, ClosestPoint always
		/// gives the transform position and Raycast never hits, while Unity tests the collider's
		/// geometry.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Vector3 ClosestPoint(Vector3 position) { return transform.position; }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }

	// moves its transform by what it is asked to move; the only thing to collide with is the ground, the plane y = 0 (the field's placeholder)
	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public float slopeLimit { get; set; } = 45f;
		public float stepOffset { get; set; } = 0.3f;
		public float skinWidth { get; set; } = 0.08f;
		public float minMoveDistance { get; set; } = 0.001f;
		public bool detectCollisions { get; set; } = true;
		public bool enableOverlapRecovery { get; set; } = true;
		public Vector3 velocity { get; private set; }
		public bool isGrounded { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }

		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 from = transform.position, to = from + motion;
			// The move is grounded only when it starts at or above y = 0 and ends at or below it,
			// and the end is then snapped to 0. From y 0.5 with motion y -1 the transform lands on
			// y 0. From y -1 it never grounds. Unity tests against scene colliders instead.
			isGrounded = from.y >= 0f && to.y <= 0f;
			if (isGrounded) to.y = 0f;
			if (motion.sqrMagnitude >= minMoveDistance * minMoveDistance) transform.position = to;
			velocity = Time.deltaTime > 0f ? (transform.position - from) / Time.deltaTime : Vector3.zero;
			collisionFlags = isGrounded ? CollisionFlags.Below : CollisionFlags.None;
			return collisionFlags;
		}

		public bool SimpleMove(Vector3 speed)
		{
			// The y of speed is dropped and no gravity is added, so a controller above y = 0 keeps
			// its height, while Unity's SimpleMove applies gravity.
			Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime);
			return isGrounded;
		}
	}

	public class ControllerColliderHit
	{
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
		public float moveLength { get; internal set; }
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		public const int DefaultRaycastLayers = -5;
		public const int IgnoreRaycastLayer = 4;
		public const int AllLayers = -1;

		/// <summary>
		/// Every query misses here: Raycast returns false with an empty hit, RaycastAll and
		/// OverlapSphere give empty arrays and the ignore calls do nothing, while Unity queries the
		/// physics scene.
		/// </summary>
		public static bool Raycast(Ray ray) { return false; }
		public static bool Raycast(Ray ray, float maxDistance) { return false; }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return new Collider[0]; }
		public static void IgnoreCollision(Collider a, Collider b) { }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore) { }
		public static void IgnoreLayerCollision(int a, int b) { }
		public static void IgnoreLayerCollision(int a, int b, bool ignore) { }
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		int maskValue;

		public int value { get { return maskValue; } set { maskValue = value; } }

		public static implicit operator int(LayerMask mask) { return mask.maskValue; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.maskValue = intVal; return m; }

		public static int NameToLayer(string layerName)
		{
			// A name not yet in the list is appended and gets the next index (the first new name
			// gets 6), until 32 layers exist. Unity returns -1 for a layer that is not defined in
			// the project.
			int i = names.IndexOf(layerName);
			if (i >= 0) return i;
			if (string.IsNullOrEmpty(layerName)) return -1;
			if (names.Count >= 32) return -1;
			names.Add(layerName);
			return names.Count - 1;
		}

		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Count ? names[layer] : ""; }

		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames)
			{
				int l = NameToLayer(n);
				if (l >= 0) m |= 1 << l;
			}
			return m;
		}
	}

	// --- audio (silent) ---

	public sealed class AudioSource : Behaviour
	{
		float startedAt = -1f;
		bool pausedValue;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;
		public float panStereo { get; set; }
		public float spatialBlend { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public bool bypassEffects { get; set; }
		public bool ignoreListenerPause { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

		public float time
		{
			get { return startedAt < 0f ? 0f : Time.time - startedAt; }
			set { startedAt = Time.time - value; }
		}

		public int timeSamples { get { return clip == null ? 0 : (int)(time * clip.frequency); } set { } }

		// a clip plays for its length (or until stopped when looping)
		public bool isPlaying
		{
			get
			{
				if (startedAt < 0f || pausedValue) return false;
				if (loop) return true;
				return clip != null && Time.time - startedAt < clip.length;
			}
		}

		public void Play() { startedAt = Time.time; pausedValue = false; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { startedAt = Time.time + delay; pausedValue = false; }
		public void PlayScheduled(double time) { Play(); }
		/// <summary>
		/// PlayOneShot plays nothing and leaves time and isPlaying untouched, while Unity plays the
		/// clip on this source without changing its clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { startedAt = -1f; pausedValue = false; }
		/// <summary>
		/// Pause only sets a flag. time keeps running from startedAt, so after UnPause it includes
		/// the paused span, while Unity's time holds while paused.
		/// </summary>
		public void Pause() { pausedValue = true; }
		public void UnPause() { pausedValue = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	// --- animation (no playback: state and parameters are kept) ---

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public sealed class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
		public string stringParameter { get; set; }
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
	}

	public sealed class AnimationClip : Motion
	{
		readonly List<AnimationEvent> eventsList = new List<AnimationEvent>();
		public AnimationClip() { }
		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; }
		public bool isLooping { get { return wrapMode == WrapMode.Loop; } }
		public AnimationEvent[] events { get { return eventsList.ToArray(); } set { eventsList.Clear(); if (value != null) eventsList.AddRange(value); } }
		public void AddEvent(AnimationEvent evt) { eventsList.Add(evt); }
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { }
		public void SampleAnimation(GameObject go, float time) { }
	}

	public class Motion : Object { }

	public sealed class AnimationState
	{
		internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }
		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public bool enabled { get; set; }
		public float weight { get; set; } = 1f;
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float length { get { return clip == null ? 0f : clip.length; } }
		public WrapMode wrapMode { get; set; }
		public int layer { get; set; }
	}

	public sealed class Animation : Behaviour, System.Collections.IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		string playingName;
		float playStarted;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = states.Find(x => x.name == name);
				if (s == null && clip != null && clip.name == name) { s = new AnimationState(name, clip); states.Add(s); }
				return s;
			}
		}

		public int GetClipCount() { return states.Count; }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
		public void AddClip(AnimationClip clip, string newName) { RemoveClip(newName); states.Add(new AnimationState(newName, clip)); }
		public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }
		public void RemoveClip(AnimationClip clip) { states.RemoveAll(s => s.clip == clip); }

		public bool isPlaying
		{
			get
			{
				if (playingName == null) return false;
				AnimationState s = this[playingName];
				float length = s == null ? 0f : s.length;
				return (s != null && (s.wrapMode == WrapMode.Loop || wrapMode == WrapMode.Loop)) || Time.time - playStarted < length;
			}
		}

		public bool IsPlaying(string name) { return playingName == name && isPlaying; }

		public bool Play() { return Play(clip != null ? clip.name : null); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { if (animation == null || this[animation] == null) return false; playingName = animation; playStarted = Time.time; return true; }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		/// <summary>
		/// CrossFade and the queued plays start the state at once, with no fade or queue, and Blend
		/// and Sample do nothing, unlike Unity.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
		public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
		public AnimationState CrossFadeQueued(string animation) { Play(animation); return this[animation]; }
		public void Stop() { playingName = null; }
		public void Stop(string name) { if (playingName == name) playingName = null; }
		public void Rewind() { playStarted = Time.time; }
		public void Rewind(string name) { if (playingName == name) playStarted = Time.time; }
		public void Sample() { }
		public void Blend(string animation) { }
		public void Blend(string animation, float targetWeight) { }
		public void Blend(string animation, float targetWeight, float fadeLength) { }

		public System.Collections.IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public class AnimatorControllerParameter
	{
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
		public int nameHash { get { return Animator.StringToHash(name); } }
		public float defaultFloat { get; set; }
		public int defaultInt { get; set; }
		public bool defaultBool { get; set; }
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
		public float weight { get; internal set; }
	}

	public struct AnimatorStateInfo
	{
		internal int fullPathHashValue, shortNameHashValue, tagHashValue;
		internal float normalizedTimeValue, lengthValue, speedValue;
		internal bool loopValue;

		public int fullPathHash { get { return fullPathHashValue; } }
		public int nameHash { get { return fullPathHashValue; } }
		public int shortNameHash { get { return shortNameHashValue; } }
		public int tagHash { get { return tagHashValue; } }
		public float normalizedTime { get { return normalizedTimeValue; } }
		public float length { get { return lengthValue; } }
		public float speed { get { return speedValue; } }
		public float speedMultiplier { get { return 1f; } }
		public bool loop { get { return loopValue; } }

		public bool IsName(string name)
		{
			int h = Animator.StringToHash(name);
			return h == fullPathHashValue || h == shortNameHashValue;
		}

		public bool IsTag(string tag) { return Animator.StringToHash(tag) == tagHashValue; }
	}

	// keeps its parameters and the state it was told to play; a played state runs for one second of game time (length 1).
	// The controller assets are not in the project, so the characters' controller is this table of the states the code
	// names (src: the AnimationState values set on "state", Play("down"/"wait_switch"), "Base Layer.Run.run_loop", the
	// CharacterBaseState* behaviours, the clip events CharacterBaseView receives). Rules, on layer 0, played each frame:
	// - Play/CrossFade enter the named state; setting "state" to a value enters the table's state for it (unless already in it);
	// - a state whose name has a "_loop" sibling moves to it at its end (a "state" value naming that sibling waits for the end);
	//   any other non-loop state of the table goes back to the default "wait" at its end, except "down" (the defeat) and "Open", which stay;
	// - a state's behaviour gets OnStateEnter/Update/Exit; its clip's events are sent (SendMessage) at their normalized time.
	// The chest's (beside a TresureChildView) starts in Appear once active; ">X" moves a state to X at its end, or at once on
	// the trigger X's row names (OnOpen); the Open clip's events end the chest. The result view's triggers "star" and "win" ("*")
	// enter its row from any state, and it stays; "Name=N" sends N with the event (CheckStarNumFromAnimation for each star lit).
	// The grand arena's battle result plays In, then its Loop over and over.
	public class Animator : Behaviour
	{
		// state, "state" values entering it, behaviour, event@normalized time
		static readonly string[][] graph = {
			new[] { "wait", "1", "CharacterBaseStateWait" }, new[] { "home_loop", "2", "CharacterBaseStateHomeLoop" },
			new[] { "damage", "4", "CharacterBaseStateDamage", "OnDamageEnd@1" }, new[] { "Run.run", "5", "" },
			new[] { "Run.run_loop", "6", "CharacterBaseStateRunLoop" }, new[] { "attack", "8", "", "OnAttackHit@0.5" },
			new[] { "auto_01", "9", "" }, new[] { "auto_02", "10", "" }, new[] { "skill", "11", "CharacterBaseStateSkillStart" },
			new[] { "skill_loop", "12", "CharacterBaseStateSkillLoop" }, new[] { "skill_end", "13", "" },
			new[] { "damage_heavy", "14", "CharacterBaseStateDamage" }, new[] { "burst", "15", "CharacterBaseStateBurst" },
			new[] { "down", "", "", "OnDownFade@1" }, new[] { "win", "17", "" }, new[] { "win_loop", "18", "CharacterBaseStateWinLoop" },
			new[] { "wait_switch", "", "" },
			new[] { "Appear", "", "", ">Wait" }, new[] { "Wait", "", "", ">Open" }, new[] { "Open", "OnOpen", "", "OnFadeStart@1", "OnFadeEnd@1" },
			new[] { "result_win@In", "", "", ">result_win@Loop" }, new[] { "result_win@Loop", "", "", ">result_win@Loop" },
			new[] { "result_lose@In", "", "", ">result_lose@Loop" }, new[] { "result_lose@Loop", "", "", ">result_lose@Loop" },
			new[] { "Result", "*star,*win", "", "PlayStarSE@0.2", "CheckStarNumFromAnimation=1@0.2", "PlayStarSE@0.5", "CheckStarNumFromAnimation=2@0.5", "PlayStarSE@0.8", "CheckStarNumFromAnimation=3@0.8" },
		};
		static readonly List<Animator> playing = new List<Animator>();
		readonly Dictionary<string, StateMachineBehaviour> behaviours = new Dictionary<string, StateMachineBehaviour>();
		string[] current;
		float played, lastEvent;

		public Animator() { if (playing.Count == 0) Engine.pollers.Add(PlayAll); playing.Add(this); }

		static string[] Row(string name)
		{
			foreach (string[] r in graph) if (r[0] == name || "Base Layer." + r[0] == name || r[0].EndsWith("." + name)) return r;
			return null;
		}

		static void PlayAll()
		{
			playing.RemoveAll(a => a.destroyed);
			foreach (Animator a in playing.ToArray())
			{
				if (a.current == null && !a.layerStates.ContainsKey(0) && a.gameObject.activeInHierarchy && a.GetComponent("TresureChildView") != null) a.Enter(Row("Appear"));
				if (a.current != null && a.enabled && a.gameObject.activeInHierarchy) a.Step();
			}
		}

		void Step()
		{
			// played counts seconds since the state was entered, scaled by speed. As every state
			// lasts 1, this is also its normalized time.
			float before = played;
			played += Time.deltaTime * speed;
			string[] row = current;
			// Events stop at the first '>' entry, and each fires once, in the frame played crosses
			// its time. The check lastEvent <= t lets two events that share a time both fire, such
			// as OnFadeStart and OnFadeEnd at 1 on Open, unless the first handler enters another
			// state.
			for (int i = 3; i < row.Length && row[i][0] != '>'; i++)
			{
				string[] ev = row[i].Split('@'), arg = ev[0].Split('=');
				float t = float.Parse(ev[1], System.Globalization.CultureInfo.InvariantCulture);
				if (before < t && played >= t && lastEvent <= t) { lastEvent = t; SendMessage(arg[0], arg.Length > 1 ? (object)int.Parse(arg[1]) : null, SendMessageOptions.DontRequireReceiver); }
			}
			if (row != current) return;
			StateMachineBehaviour b = Behaviour(row);
			if (b != null) { b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0); b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0, new Experimental.Director.AnimatorControllerPlayable()); }
			// A state ends at played 1 and moves to its '>' target, else to its _loop sibling,
			// else to wait. So attack goes to wait, skill to skill_loop, Run.run to Run.run_loop,
			// and result_win@Loop re-enters itself.
			if (row != current || played < 1f || row[0].EndsWith("_loop") || row[0] == "wait" || row[0] == "down" || row[0] == "Open" || row[1].StartsWith("*")) return;
			Enter(row.Length > 3 && row[3][0] == '>' ? Row(row[3].Substring(1)) : Row(row[0] + "_loop") ?? Row("wait"));
		}

		StateMachineBehaviour Behaviour(string[] row)
		{
			// The behaviour type is found by its simple name in every loaded assembly, where the
			// last match wins, while Unity makes behaviours from the controller asset. One
			// instance per name is cached for this animator, and a missing type caches null too.
			if (row[2].Length == 0) return null;
			StateMachineBehaviour b;
			if (!behaviours.TryGetValue(row[2], out b))
			{
				Type t = null;
				foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
					foreach (Type x in Engine.TypesOf(asm)) if (x.Name == row[2] && typeof(StateMachineBehaviour).IsAssignableFrom(x)) t = x;
				behaviours[row[2]] = b = t == null ? null : (StateMachineBehaviour)ScriptableObject.CreateInstance(t);
			}
			return b;
		}

		void Enter(string[] row)
		{
			string[] was = current;
			// The old state's behaviour gets OnStateExit before current moves, so the state info
			// it receives still describes the state being left.
			if (was != null && Behaviour(was) != null) Behaviour(was).OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0, new Experimental.Director.AnimatorControllerPlayable());
			current = row;
			played = 0f;
			lastEvent = -1f;
			layerStates[0] = Key("Base Layer." + row[0]);
			layerStarts[0] = Time.time;
			StateMachineBehaviour b = Behaviour(row);
			if (b != null) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0, new Experimental.Director.AnimatorControllerPlayable());
		}

		void Parameter(string name, int value)
		{
			// Only SetInteger by name reaches here, and only for "state". The first row listing
			// the value is entered, unless it is already current or is the current state's _loop
			// sibling, so in skill, setting 12 (skill_loop) waits for skill to end.
			if (name != "state") return;
			foreach (string[] r in graph)
				if (Array.IndexOf(r[1].Split(','), value.ToString()) >= 0 && r != current && (current == null || r[0] != current[0] + "_loop")) { Enter(r); return; }
		}
		readonly Dictionary<int, string> names = new Dictionary<int, string>();
		readonly Dictionary<int, int> layerStates = new Dictionary<int, int>();
		readonly Dictionary<int, float> layerStarts = new Dictionary<int, float>();
		readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		readonly float madeAt = Time.time;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public Avatar avatar { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public bool isInitialized { get { return true; } }
		public bool hasBoundPlayables { get { return runtimeAnimatorController != null; } }
		public int layerCount { get { return 1; } }
		public bool logWarnings { get; set; } = true;
		public bool fireEvents { get; set; } = true;
		public bool keepAnimatorControllerStateOnDisable { get; set; }
		public bool isHuman { get { return false; } }
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Quaternion deltaRotation { get { return Quaternion.identity; } }
		public Vector3 rootPosition { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rootRotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public AnimatorControllerParameter[] parameters
		{
			get
			{
				List<AnimatorControllerParameter> list = new List<AnimatorControllerParameter>();
				foreach (KeyValuePair<int, object> p in parametersBacking)
				{
					string n;
					names.TryGetValue(p.Key, out n);
					AnimatorControllerParameter a = new AnimatorControllerParameter();
					a.name = n;
					a.type = p.Value is bool ? AnimatorControllerParameterType.Bool : p.Value is int ? AnimatorControllerParameterType.Int : AnimatorControllerParameterType.Float;
					list.Add(a);
				}
				return list.ToArray();
			}
		}

		public int parameterCount { get { return parametersBacking.Count; } }

		readonly Dictionary<int, object> parametersBacking = new Dictionary<int, object>();

		public static int StringToHash(string name)
		{
			if (name == null) return 0;
			uint h = 2166136261;
			foreach (char c in name) { h ^= c; h *= 16777619; }
			return (int)h;
		}

		int Key(string name)
		{
			int h = StringToHash(name);
			names[h] = name;
			return h;
		}

		T Get<T>(int id, T fallback)
		{
			object v;
			return parametersBacking.TryGetValue(id, out v) && v is T ? (T)v : fallback;
		}

		public void SetBool(string name, bool value) { parametersBacking[Key(name)] = value; }
		public void SetBool(int id, bool value) { parametersBacking[id] = value; }
		public bool GetBool(string name) { return Get(Key(name), false); }
		public bool GetBool(int id) { return Get(id, false); }
		public void SetFloat(string name, float value) { parametersBacking[Key(name)] = value; }
		public void SetFloat(int id, float value) { parametersBacking[id] = value; }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { parametersBacking[Key(name)] = value; }
		public void SetFloat(int id, float value, float dampTime, float deltaTime) { parametersBacking[id] = value; }
		public float GetFloat(string name) { return Get(Key(name), 0f); }
		public float GetFloat(int id) { return Get(id, 0f); }
		public void SetInteger(string name, int value) { parametersBacking[Key(name)] = value; Parameter(name, value); }
		public void SetInteger(int id, int value) { parametersBacking[id] = value; }
		public int GetInteger(string name) { return Get(Key(name), 0); }
		public int GetInteger(int id) { return Get(id, 0); }
		/// <summary>
		/// A "*name" row is entered from any state. A row whose trigger is name is entered only
		/// when the current state's first '&gt;' entry targets it, so OnOpen in Wait enters Open at
		/// once. The id overloads of SetTrigger and SetInteger store the value but enter no state,
		/// unlike Unity, where name and hash act alike.
		/// </summary>
		public void SetTrigger(string name) { parametersBacking[Key(name)] = true; foreach (string[] r in graph) if (Array.IndexOf(r[1].Split(','), "*" + name) >= 0 || r[1] == name && (current != null && current.Length > 3 && current[3] == ">" + r[0])) { Enter(r); return; } }
		public void SetTrigger(int id) { parametersBacking[id] = true; }
		public void ResetTrigger(string name) { parametersBacking[Key(name)] = false; }
		public void ResetTrigger(int id) { parametersBacking[id] = false; }
		public bool IsParameterControlledByCurve(string name) { return false; }

		/// <summary>
		/// Only the part after the last dot is kept, so Play("Base Layer.Run.run_loop") looks up
		/// run_loop, which Row matches to Run.run_loop.
		/// </summary>
		public void Play(string stateName) { Play(Key(Tail(stateName)), -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(Key(Tail(stateName)), layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(Key(Tail(stateName)), layer, normalizedTime); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			int l = layer < 0 ? 0 : layer;
			string n;
			// A hash reaches a table row only if its name was passed as a string before, through
			// Key. A row starts at 0 and drops normalizedTime, unlike Unity. Any other state only
			// stores the hash, with its start moved back by normalizedTime read as seconds.
			string[] row = l == 0 && names.TryGetValue(stateNameHash, out n) ? Row(n) : null;
			if (row != null) { Enter(row); return; }
			if (l == 0) current = null;
			layerStates[l] = stateNameHash;
			layerStarts[l] = Time.time - (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
		}

		public void PlayInFixedTime(string stateName) { Play(stateName); }
		public void PlayInFixedTime(string stateName, int layer) { Play(stateName, layer); }
		public void PlayInFixedTime(string stateName, int layer, float fixedTime) { Play(stateName, layer, fixedTime); }
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
		public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash); }
		public void CrossFade(int stateNameHash, float transitionDuration, int layer) { Play(stateNameHash, layer); }
		public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime) { Play(stateNameHash, layer, normalizedTime); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }

		static string Tail(string stateName)
		{
			if (stateName == null) return "";
			int dot = stateName.LastIndexOf('.');
			return dot < 0 ? stateName : stateName.Substring(dot + 1);
		}

		public bool HasState(int layerIndex, int stateID) { return true; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			int state;
			if (layerStates.TryGetValue(layerIndex, out state))
			{
				info.fullPathHashValue = state;
				// For a table row, the full path is "Base Layer." plus the row name, and the short
				// name is the part after the last dot. So IsName("run_loop") and IsName("Base
				// Layer.Run.run_loop") both hold in Run.run_loop.
				info.shortNameHashValue = layerIndex == 0 && current != null ? StringToHash(Tail(current[0])) : state;
				info.loopValue = current != null && (current[0].EndsWith("_loop") || current[0] == "wait");
				info.lengthValue = 1f;
				info.speedValue = speed;
				info.normalizedTimeValue = layerIndex == 0 && current != null ? played : (Time.time - layerStarts[layerIndex]) * speed;
			}
			else
			{
				// before a state is played the layer is in its default state, playing since the animator was made
				info.lengthValue = 1f;
				info.speedValue = speed;
				info.normalizedTimeValue = (Time.time - madeAt) * speed;
			}
			return info;
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public bool IsInTransition(int layerIndex) { return false; }

		readonly Dictionary<int, AnimationClip> stateClips = new Dictionary<int, AnimationClip>();

		// the clip of the current state: the controller's first clip, or a one-second clip named after the state
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			int state;
			layerStates.TryGetValue(layerIndex, out state);
			AnimationClip clip;
			if (!stateClips.TryGetValue(state, out clip))
			{
				AnimationClip[] clips = runtimeAnimatorController == null ? null : runtimeAnimatorController.animationClips;
				string stateName;
				names.TryGetValue(state, out stateName);
				clip = clips != null && clips.Length > 0 && stateName == null ? clips[0] : new AnimationClip();
				if (clip.length == 0f) clip.length = 1f;
				if (stateName != null) clip.name = stateName;
				stateClips[state] = clip;
			}
			AnimatorClipInfo info = new AnimatorClipInfo();
			info.clip = clip;
			info.weight = 1f;
			return new AnimatorClipInfo[] { info };
		}
		public float GetLayerWeight(int layerIndex) { float w; return layerWeights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1f : 0f); }
		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
		public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : ""; }
		public int GetLayerIndex(string layerName) { return layerName == "Base Layer" ? 0 : -1; }
		public void Rebind() { parametersBacking.Clear(); layerStates.Clear(); current = null; }
		public void Update(float deltaTime) { }

		// the playback clock of the controller: the time since the current state began
		public void SetTime(double time)
		{
			foreach (int layer in new List<int>(layerStarts.Keys)) layerStarts[layer] = Time.time - (float)time;
		}

		public double GetTime()
		{
			float start;
			return layerStarts.TryGetValue(0, out start) ? Time.time - start : 0.0;
		}
		public void StopPlayback() { }
		public void StartPlayback() { }
		public void WriteDefaultValues() { }
		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			foreach (string[] r in graph) if (r[2] == typeof(T).Name) return (T)Behaviour(r);
			return null;
		}
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour { return new T[0]; }
	}

	public sealed class Avatar : Object
	{
		public bool isValid { get { return true; } }
		public bool isHuman { get { return false; } }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
		public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, Experimental.Director.AnimatorControllerPlayable controller) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, Experimental.Director.AnimatorControllerPlayable controller) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, Experimental.Director.AnimatorControllerPlayable controller) { }
		public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, Experimental.Director.AnimatorControllerPlayable controller) { }
		public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, Experimental.Director.AnimatorControllerPlayable controller) { }
	}
}
