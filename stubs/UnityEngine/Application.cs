// Stand-in for Unity's UnityEngine.Application, Screen, SystemInfo, Input and Handheld: plain values of a phone-sized player (engine not on this machine).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
		English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Icelandic = 19,
		Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27,
		Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35,
		Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
		Hungarian = 18
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		public static event Action quitting;
		public static event Action<bool> focusChanged;
		public static event Action lowMemory;

		// values the start program may set before the first frame
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		static string persistentPath = Path.Combine(AppContext.BaseDirectory, "PlayerData", "persistent");
		static string cachePath = Path.Combine(AppContext.BaseDirectory, "PlayerData", "cache");

		// the player's data folders exist, as on a device
		public static string persistentDataPath { get { Directory.CreateDirectory(persistentPath); return persistentPath; } set { persistentPath = value; } }
		public static string temporaryCachePath { get { Directory.CreateDirectory(cachePath); return cachePath; } set { cachePath = value; } }
		public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PlayerData", "data");
		public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
		public static string version { get; set; } = "1.0.0";
		public static string identifier { get; set; } = "com.example.saga";
		public static string bundleIdentifier { get { return identifier; } }
		public static string productName { get; set; } = "Saga";
		public static string companyName { get; set; } = "";
		public static string unityVersion { get { return "5.6.0f3"; } }
		public static string installerName { get { return "com.android.vending"; } }
		public static string cloudProjectId { get { return ""; } }

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		/// <summary>
		/// Fixed to true in this stub, while Unity reports whether the player window has focus.
		/// </summary>
		public static bool isFocused { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static bool isShowingSplashScreen { get { return false; } }

		// URLs the game asked the system to open, for the start program to read
		public static readonly List<string> OpenedUrls = new List<string>();

		public static void OpenURL(string url)
		{
			// Unlike Unity, which hands the URL to the system to open, this stub only records it
			// in OpenedUrls and logs it.
			OpenedUrls.Add(url);
			Debug.Log("OpenURL " + url);
		}

		public static void Quit()
		{
			if (quitting != null) quitting();
			Engine.Quit();
		}

		/// <summary>
		/// The exit code is dropped here and Quit() runs as usual; Unity uses it as the process
		/// exit code where the platform allows.
		/// </summary>
		public static void Quit(int exitCode) { Quit(); }

		internal static bool HasLogListeners { get { return logMessageReceived != null || logMessageReceivedThreaded != null; } }

		internal static void Dispatch(string condition, string stackTrace, LogType type)
		{
			LogCallback threaded = logMessageReceivedThreaded;
			if (threaded != null) threaded(condition, stackTrace, type);
			LogCallback main = logMessageReceived;
			if (main != null) main(condition, stackTrace, type);
		}

		public static void RegisterLogCallback(LogCallback handler) { logMessageReceived += handler; }
		public static void RegisterLogCallbackThreaded(LogCallback handler) { logMessageReceivedThreaded += handler; }

		// --- scenes (the old API) ---

		public static int levelCount { get { return SceneManagement.SceneManager.sceneCountInBuildSettings; } }
		public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
		public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
		public static bool isLoadingLevel { get { return SceneManagement.SceneManager.LoadPending; } }

		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
		public static void LoadLevelAdditive(string name) { SceneManagement.SceneManager.LoadScene(name, SceneManagement.LoadSceneMode.Additive); }
		public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
		public static AsyncOperation LoadLevelAsync(int index) { return SceneManagement.SceneManager.LoadSceneAsync(index); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name, SceneManagement.LoadSceneMode.Additive); }

		public static bool CanStreamedLevelBeLoaded(string name) { return SceneManagement.SceneManager.IndexOf(name) >= 0; }
		public static bool CanStreamedLevelBeLoaded(int index) { return index >= 0 && index < levelCount; }

		internal static void RaiseFocus(bool focus) { if (focusChanged != null) focusChanged(focus); }
		internal static void RaiseLowMemory() { if (lowMemory != null) lowMemory(); }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class QualitySettings
	{
		static int level;

		/// <summary>
		/// Only the index is kept; Unity switches to that quality level and applies its settings.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 320f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static bool fullScreen { get; set; } = true;
		/// <summary>
		/// The whole screen in this stub; Unity gives the area clear of notches and rounded corners
		/// on devices that have them.
		/// </summary>
		public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }

		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
		public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) { SetResolution(w, h, fullscreen); }
	}

	public static class SystemInfo
	{
		public const string unsupportedIdentifier = "n/a";
		public static string deviceUniqueIdentifier { get; set; } = "0123456789abcdef0123456789abcdef";
		public static string deviceName { get; set; } = "Android Phone";
		public static string deviceModel { get; set; } = "Generic Android Phone";
		public static string operatingSystem { get; set; } = "Android OS 8.0.0 / API-26";
		public static string processorType { get; set; } = "ARMv7 VFPv3 NEON";
		public static int processorCount { get; set; } = 8;
		public static int processorFrequency { get; set; } = 2000;
		public static int systemMemorySize { get; set; } = 3072;
		public static int graphicsMemorySize { get; set; } = 512;
		public static string graphicsDeviceName { get; set; } = "Adreno (TM) 530";
		public static string graphicsDeviceVendor { get; set; } = "Qualcomm";
		public static string graphicsDeviceVersion { get; set; } = "OpenGL ES 3.2";
		public static int graphicsShaderLevel { get { return 50; } }
		public static bool supportsVibration { get; set; } = true;
		public static bool supportsImageEffects { get; set; } = true;
		public static bool supportsRenderTextures { get { return true; } }
		public static bool supportsAccelerometer { get { return true; } }
		public static bool supportsGyroscope { get { return true; } }
		public static bool supportsLocationService { get { return true; } }
		public static int maxTextureSize { get { return 4096; } }
	}

	public static class Handheld
	{
		public static bool use32BitDisplayBuffer { get; set; } = true;

		// movies the game asked to play, for the start program to read
		public static readonly List<string> PlayedMovies = new List<string>();

		/// <summary>
		/// No movie is shown: the path is recorded and true returned, unlike Unity, which plays it
		/// over the game.
		/// </summary>
		public static bool PlayFullScreenMovie(string path) { PlayedMovies.Add(path); return true; }
		public static bool PlayFullScreenMovie(string path, Color bgColor) { return PlayFullScreenMovie(path); }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return PlayFullScreenMovie(path); }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { return PlayFullScreenMovie(path); }
		/// <summary>
		/// Vibrate and both activity indicator calls do nothing here, while Unity drives the
		/// device.
		/// </summary>
		public static void Vibrate() { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }
}
