using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SLua;

namespace Saga
{
	/// <summary>
	/// Moves between the game's scenes. Each SceneId stands for one Unity scene, loaded by name
	/// behind the loading screen. The manager keeps the back stack of scenes visited, the data
	/// handed to each scene, the back-key actions of the open popups, and the disposables that the
	/// leaving scene registered.
	/// </summary>
	[CustomLuaClass]
	public class SceneManager : MonoBehaviour, IRegisterOnUpdate
	{
		public enum SceneId
		{
			None,
			START,
			TITLE,
			HOME,
			QUEST_MAP,
			QUEST_BATTLE,
			PARTY,
			EVENT,
			EVENT_SUMMARY,
			MISSION_EVENT,
			CAMPAIGN_LANDING,
			CONNECT_BATTLE,
			ARENA,
			GRAND_ARENA,
			TOWER,
			GUILD,
			OTHER_GUILD,
			GUILD_BATTLE,
			RANKING,
			SHOP,
			GACHA,
			SELECT_TICKET,
			CHARACTER_LIST,
			BLACKSMITH,
			INVENTORY,
			FRIEND_LIST,
			ACHIEVEMENT,
			OPTION,
			TEST_MOTION,
			TEST_BATTLE,
		}

		private const string SCHEME_HOST_SCENE = "scene";
		private const string PARAM_SCENE_TO = "to";

		private static SceneManager instance = null;

		public static SceneManager Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject g = new GameObject();
					g.name = "SceneManager";
					instance = g.AddComponent<SceneManager>();
					DontDestroyOnLoad(g);
				}
				return instance;
			}
		}

		private SceneId currentScene = SceneId.None;
		private bool isLoading = false;
		private bool isLuaInitialized = false;
		private bool isLuaReady = false;
		private bool backKeyEnabled = true;

		/// <summary>Scenes to return to, oldest first.</summary>
		private List<SceneId> sceneList = new List<SceneId>();
		private Dictionary<SceneId, object> sceneData = new Dictionary<SceneId, object>();
		private List<IDisposable> disposables = new List<IDisposable>();
		private List<Action> backKeyActions = new List<Action>();
		private List<Action> onUpdateActions = new List<Action>();

		public SceneId CurrentScene
		{
			get { return currentScene; }
		}

		private void Awake()
		{
			if (instance == null)
			{
				instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else if (instance != this)
			{
				Destroy(gameObject);
				return;
			}

			// Before the first LoadScene the current scene is the one Unity started with.
			currentScene = FindSceneId(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}

		private void Update()
		{
			// A copy, so an action may register another while the list is walked.
			Action[] actions = onUpdateActions.ToArray();
			for (int i = 0; i < actions.Length; i++)
			{
				actions[i]();
			}
		}

		public void RegisterOnUpdate(Action _registAction)
		{
			if (_registAction != null)
			{
				onUpdateActions.Add(_registAction);
			}
		}

		#region Scene
		/// <summary>
		/// Starts moving to the scene. The data, when not null, is stored for that scene, where
		/// LoadSceneData reads it. Returns false, and changes nothing, while another scene is
		/// loading or when the id has no scene that can be loaded.
		/// </summary>
		public bool LoadScene(SceneId _sceneId, object _data = null)
		{
			return LoadScene(_sceneId, _data, true);
		}

		private bool LoadScene(SceneId _sceneId, object _data, bool _pushHistory)
		{
			if (isLoading)
			{
				return false;
			}

			string sceneName = GetSceneName(_sceneId);
			if (string.IsNullOrEmpty(sceneName) || !Application.CanStreamedLevelBeLoaded(sceneName))
			{
				return false;
			}

			if (_data != null)
			{
				StoreSceneData(_sceneId, _data);
			}

			if (_pushHistory)
			{
				PushSceneList(_sceneId);
			}

			isLoading = true;
			StartCoroutine(LoadSceneCoroutine(_sceneId, sceneName));
			return true;
		}

		/// <summary>
		/// Going to a scene already in the back stack returns to it, dropping it and everything
		/// after it; otherwise the scene being left is added. Reloading the current scene leaves
		/// the stack as it is.
		/// </summary>
		private void PushSceneList(SceneId _sceneId)
		{
			int index = sceneList.IndexOf(_sceneId);
			if (index >= 0)
			{
				sceneList.RemoveRange(index, sceneList.Count - index);
				return;
			}

			if (_sceneId != currentScene && currentScene != SceneId.None)
			{
				sceneList.Add(currentScene);
			}
		}

		private IEnumerator LoadSceneCoroutine(SceneId _sceneId, string _sceneName)
		{
			LoadingManager.Instance.FadeOut();
			while (LoadingManager.Instance.isFadeing)
			{
				yield return null;
			}

			// What the leaving scene registered goes with it.
			IDisposable[] leaving = disposables.ToArray();
			disposables.Clear();
			for (int i = 0; i < leaving.Length; i++)
			{
				leaving[i].Dispose();
			}
			backKeyActions.Clear();
			backKeyEnabled = true;

			// Set before the load, so the new scene's objects already see their own id.
			currentScene = _sceneId;

			yield return StartCoroutine(LoadSceneScripts(_sceneName));

			AsyncOperation operation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(_sceneName);
			while (!operation.isDone)
			{
				yield return null;
			}

			isLoading = false;
		}

		/// <summary>
		/// Caches the Lua templates of the scene before it loads, so its Lua components find them
		/// in Awake: the scene's main script and the scripts named in its load list, one path
		/// under the Lua root per line. Scenes without them load no scripts.
		/// </summary>
		private IEnumerator LoadSceneScripts(string _sceneName)
		{
			List<string> scripts = new List<string>();
			string mainPath = string.Format(LuaManager.SCENE_MAIN_PATH, _sceneName);
			string listPath = string.Format(LuaManager.SCENE_LIST_PATH, _sceneName);

			if (ResourceManager.Instance.IsExist(mainPath))
			{
				scripts.Add(mainPath);
			}

			if (ResourceManager.Instance.IsExist(listPath))
			{
				TextAsset list = null;
				yield return StartCoroutine(LoadTextAsset(listPath, (TextAsset _asset) => list = _asset));
				if (list != null)
				{
					foreach (string line in list.text.Split('\n'))
					{
						string name = line.Trim();
						if (name.Length > 0)
						{
							scripts.Add(LuaManager.LUA_BYTES_ROOT + name);
						}
					}
				}
			}

			if (scripts.Count == 0)
			{
				yield break;
			}

			yield return StartCoroutine(InitializeLua());

			foreach (string script in scripts)
			{
				if (LuaManager.Instance.IsTemplateCached(script))
				{
					continue;
				}

				TextAsset source = null;
				yield return StartCoroutine(LoadTextAsset(script, (TextAsset _asset) => source = _asset));
				if (source != null)
				{
					LuaManager.Instance.AddScript(script, source.bytes);
				}
			}
		}

		private IEnumerator LoadTextAsset(string _path, Action<TextAsset> _result)
		{
			bool loaded = false;
			ResourceManager.Instance.GetAssetBundle(_path, AssetType.COMMON, true, (UnityEngine.Object _asset) =>
			{
				_result(_asset as TextAsset);
				loaded = true;
			}, false);

			// The loader reports a missing or failed bundle by not calling back; the state tells
			// when to stop waiting.
			while (!loaded)
			{
				Frog.AssetBundles.AssetBundleManager.LoadingState state = ResourceManager.Instance.GetLoadingState(_path);
				if (state == Frog.AssetBundles.AssetBundleManager.LoadingState.ERROR
					|| state == Frog.AssetBundles.AssetBundleManager.LoadingState.NO_ENTRY
					|| state == Frog.AssetBundles.AssetBundleManager.LoadingState.UNKNOWN)
				{
					yield break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Returns to the last scene of the back stack. False when the stack is empty or the scene
		/// cannot be loaded.
		/// </summary>
		public bool BackScene()
		{
			if (isLoading || sceneList.Count == 0)
			{
				return false;
			}

			SceneId backScene = sceneList[sceneList.Count - 1];
			if (!LoadScene(backScene, null, false))
			{
				return false;
			}
			sceneList.RemoveAt(sceneList.Count - 1);
			return true;
		}

		public void ClearSceneList()
		{
			sceneList.Clear();
		}

		/// <summary>
		/// Loads the scene of a link without its scheme, such as "scene/?to=questmap&amp;characterId=3".
		/// </summary>
		public bool LoadSceneByScheme(string _scheme)
		{
			if (string.IsNullOrEmpty(_scheme))
			{
				return false;
			}

			// "scene/?to=questmap&characterId=3" splits into ["scene", "", "to=questmap",
			// "characterId=3"], so the parameters start at index 2.
			string[] splitScheme = _scheme.Split('/', '?', '&');
			if (splitScheme[0] != SCHEME_HOST_SCENE)
			{
				return false;
			}

			Dictionary<string, string> parameters = new Dictionary<string, string>();
			for (int i = 2; i < splitScheme.Length; i++)
			{
				string[] pair = splitScheme[i].Split('=');
				if (pair.Length == 2)
				{
					parameters[pair[0]] = Uri.UnescapeDataString(pair[1]);
				}
			}

			return LoadSceneByParams(parameters);
		}

		/// <summary>
		/// "to" names the scene by its id written without underscores, in any case ("questmap" for
		/// QUEST_MAP). Every other parameter is handed to that scene as its data.
		/// </summary>
		public bool LoadSceneByParams(Dictionary<string, string> _params)
		{
			string to;
			if (_params == null || !_params.TryGetValue(PARAM_SCENE_TO, out to) || string.IsNullOrEmpty(to))
			{
				return false;
			}

			SceneId sceneId = SceneId.None;
			string key = to.Replace("_", string.Empty);
			foreach (SceneId id in Enum.GetValues(typeof(SceneId)))
			{
				if (string.Equals(id.ToString().Replace("_", string.Empty), key, StringComparison.OrdinalIgnoreCase))
				{
					sceneId = id;
					break;
				}
			}
			if (sceneId == SceneId.None)
			{
				return false;
			}

			Dictionary<string, object> data = null;
			foreach (KeyValuePair<string, string> param in _params)
			{
				if (param.Key == PARAM_SCENE_TO)
				{
					continue;
				}
				if (data == null)
				{
					data = new Dictionary<string, object>();
				}
				data[param.Key] = param.Value;
			}

			return LoadScene(sceneId, data);
		}

		/// <summary>
		/// The Unity scene of the id: the id in Pascal case, so START is "Start" and QUEST_MAP is
		/// "QuestMap". None has no scene.
		/// </summary>
		public string GetSceneName(SceneId _sceneId)
		{
			if (_sceneId == SceneId.None)
			{
				return null;
			}

			System.Text.StringBuilder name = new System.Text.StringBuilder();
			foreach (string word in _sceneId.ToString().Split('_'))
			{
				if (word.Length > 0)
				{
					name.Append(word.Substring(0, 1).ToUpperInvariant());
					name.Append(word.Substring(1).ToLowerInvariant());
				}
			}
			return name.ToString();
		}

		/// <summary>
		/// The name of the Unity scene now active.
		/// </summary>
		public string GetCurrentSceneName()
		{
			return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		}

		private SceneId FindSceneId(string _sceneName)
		{
			foreach (SceneId id in Enum.GetValues(typeof(SceneId)))
			{
				if (GetSceneName(id) == _sceneName)
				{
					return id;
				}
			}
			return SceneId.None;
		}
		#endregion

		#region Scene data
		public void StoreSceneData(SceneId _sceneId, object _data)
		{
			sceneData[_sceneId] = _data;
		}

		public bool IsStoredSceneData(SceneId _sceneId)
		{
			return sceneData.ContainsKey(_sceneId);
		}

		/// <summary>
		/// The data stored for the scene, or null. The data stays stored until it is replaced or
		/// removed.
		/// </summary>
		public object LoadSceneData(SceneId _sceneId)
		{
			object data;
			if (sceneData.TryGetValue(_sceneId, out data))
			{
				return data;
			}
			return null;
		}

		public void RemoveSceneData(SceneId _sceneId)
		{
			sceneData.Remove(_sceneId);
		}
		#endregion

		/// <summary>
		/// The object is disposed when the current scene is left. Registering it again changes
		/// nothing.
		/// </summary>
		public void SetDisposable(IDisposable _disposable)
		{
			if (_disposable != null && !disposables.Contains(_disposable))
			{
				disposables.Add(_disposable);
			}
		}

		#region Back key
		/// <summary>
		/// The back key runs the most recently added action, so the front popup closes first.
		/// </summary>
		public void AddBackKeyActionEvent(Action _action)
		{
			backKeyActions.Add(_action);
		}

		/// <summary>
		/// Removes the most recently added action.
		/// </summary>
		public void RemoveBackKeyActionEvent()
		{
			if (backKeyActions.Count > 0)
			{
				backKeyActions.RemoveAt(backKeyActions.Count - 1);
			}
		}

		public int GetBackKeyActionCount()
		{
			return backKeyActions.Count;
		}

		/// <summary>
		/// Runs the most recently added action and leaves it registered; its owner removes it when
		/// it closes. Does nothing while the back key is disabled.
		/// </summary>
		public void CallBackKeyActionEvent()
		{
			if (!backKeyEnabled || backKeyActions.Count == 0)
			{
				return;
			}

			Action action = backKeyActions[backKeyActions.Count - 1];
			if (action != null)
			{
				action();
			}
		}

		/// <summary>
		/// Turns the back key off and on, for example while an effect plays. Every scene change
		/// turns it on again.
		/// </summary>
		public void EnableBackKeyEvent(bool _enable)
		{
			backKeyEnabled = _enable;
		}

		public bool IsEnabledBackKeyEvent()
		{
			return backKeyEnabled;
		}
		#endregion

		/// <summary>
		/// Creates the Lua runtime once, with this manager driving its updates. The routine ends
		/// when the runtime is ready.
		/// </summary>
		public IEnumerator InitializeLua()
		{
			if (!isLuaInitialized)
			{
				isLuaInitialized = true;
				LuaManager.Instance.Initialize(this);
				while (!LuaManager.Instance.ready)
				{
					yield return null;
				}
				LuaManager.Instance.SetUp(this);
				isLuaReady = true;
			}

			// A second caller waits for the first one's set-up.
			while (!isLuaReady)
			{
				yield return null;
			}
		}
	}
}
