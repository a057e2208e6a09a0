/*
 * Runs scripted tutorials by reading tab-separated instruction files line by line and sending each
 * command to a Lua function or to a C# handler here. Static state holds the progress of each
 * tutorial: its version, step and phase, plus its step script lists per version.
 * InitializeCurrentProgresses fills this state from saved data, LoadDefines then merges in the
 * definitions and sets status to READY, and the availability properties read the result.
 * StartTutorial adds this component to the EventSystem object, whose Awake and Initialize load the
 * Lua core script and the first instruction file before InstructionCroutine runs it. Progress is
 * reported as packet 2302, either sent at once or held in appendParameters and attached to the
 * next outgoing packet of a given type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MiniJSON;
using SLua;

namespace Saga.Tutorials
{
    /// <summary>
    /// The component must sit on the same GameObject as an EventSystem; ChangeTutorialMode adds it
    /// to the object of the first EventSystem it finds.
    /// </summary>
    [RequireComponent( typeof( EventSystem ) )]
	[CustomLuaClass]
    public class Tutorial : LuaBaseBehaviour, IDisposable
    {
        #region Constant Variable.
        /// <summary>
        /// 進行状態.
        /// </summary>
        private enum PlayState
        {
            /// <summary> 無効 </summary>
            NONE,
            
            /// <summary> 再生開始 </summary>
            PLAY_START,
            
            /// <summary> シーン初期化開始 </summary>
            START_SCENE_INITIALIZE,
            
            /// <summary> シーン初期化終了 </summary>
            INITIALIZED_SCENE,
            
            /// <summary> 操作可能 </summary>
            PLAYING_USER,
        }

        /// <summary>
        /// チュートリアルの状態.
        /// </summary>
        private enum TutorialStatus
        {
            /// <summary>チュートリアル無効(アクセス不可)</summary>
            NONE,

            /// <summary>チュートリアルデータロード中(アクセス不可)</summary>
            READY,

            /// <summary>全て完了(記録終了済み故、アクセス不可)</summary>
            ALL_FINISHED,
        }

        /// <summary>
        /// チュートリアルの全体の状態を定義.
        /// </summary>
        private static TutorialStatus s_Status = TutorialStatus.NONE;
        
        /// <summary>
        /// 進捗を一時記録するクラス.
        /// </summary>
        private class TutorialProgress
        {
            /// <summary>
			/// フェイズ 投稿読了.
			/// </summary>
			public const int PHASE_FINISHED = 9999;
            
            /// <summary>
            /// 登録されているシナリオバージョン.
            /// </summary>
            public int version;

            /// <summary> 
            /// ステップ番号 
            /// シナリオのバージョン毎に独立で開始確認する都合で読み込ませています。 
            /// </summary>
            public int step;

            /// <summary>
            /// フェイズ番号.
            /// </summary>
            public int phase;

            /// <summary>
            /// バージョン別ステップシナリオの記録.
            /// </summary>
            public Dictionary<int, List<string> > stepDict = new Dictionary<int, List<string> >();

            /// <summary>
            /// 進行中か.
            /// </summary>
            /// <returns></returns>
            public bool IsInProgress()
            {
                // In progress means started (phase not 0) and not finished; a phase of 0 marks a
                // tutorial that has never been advanced.
                return ( ! IsFinished() && phase != 0 );
            }

            /// <summary>
            /// 終了フェイズか.
            /// </summary>
            /// <returns></returns>
            public bool IsFinished()
            {
                // Only the exact value PHASE_FINISHED counts as finished here, while
                // IsProgressPhaseFhinished accepts any phase at or above it.
                return ( phase == PHASE_FINISHED );
            }

            /// <summary>
            /// 現在のステップバージョンに基づいたスクリプト名を取得.
            /// </summary>
            public string GetStepScriptName()
            {
                // Returns an empty string when finished or when no list is stored for the current
                // version; otherwise step indexes the list directly, so it must be below the
                // list's count. Example: version 2 with list ["a","b"] and step 1 gives "b".
                if ( IsFinished() )
                {
                    return string.Empty;
                }

                if ( ! stepDict.ContainsKey( version ) )
                {
                    return string.Empty;
                }

                return stepDict[ version ][ step ];
            }

            /// <summary>
            /// ステップシナリオを記録.
            /// </summary>
            public void SetSteps( int _version, List<System.Object> _steps )
            {
                // Registering a version again replaces its list, so running LoadDefines a second
                // time does not duplicate entries.
                if ( stepDict.ContainsKey( _version ) )
                {
                    stepDict.Remove( _version );
                }

                // Each element is converted with ToString, so array entries become script names
                // whatever type the JSON parser produced for them.
                List<string> steps = new List<string>();
                for ( int i = 0; i < _steps.Count; ++i )
                {
                    steps.Add( _steps[i].ToString() );
                }

                stepDict.Add( _version, steps );
            }
        }
        
        /// <summary> 
        /// 有効フラグ
        /// なんらかの事情でチュートリアルを無効にしたい場合に、 
        /// 制作の都合を考慮して機能OFFのように制御できる手段を考える前の 
        /// 施策は仮です。 
        /// </summary>
        private static bool enableDebug = true;

        /// <summary>
        /// 完全な初見プレーヤーを判定する変数.
        /// </summary>
        private static TutorialProgress beginnerTutorialProgress = null;
        
        /// <summary>
        /// シーン内で有効なチュートリアルのデータを保持.
        /// </summary>
        private static Dictionary<string, TutorialProgress> availableScenesTutorial = new Dictionary<string, TutorialProgress >();

        /// <summary> クエスト中のチュートリアルフラグ </summary>
        private static bool s_isTutorialQuesting = false;

        /// <summary>
        /// Damage and target id are set together by the InterruptDamage instruction and read
        /// through the static QuestInterruptDamage and QuestInterruptTargetId properties; 0 means
        /// nothing is pending.
        /// </summary>
        private int m_QuestInterruptDamage;
        private int m_QuestInterruptTargetId;

        /// <summary>
        /// インスタンス.
        /// </summary>
        private static Tutorial instance = null;
        
        /// <summary>
        /// 入力制御用.
        /// </summary>
        [HideInInspector]
        public TutorialInputModule inputModule;
		
		/// <summary>
		/// The core Lua bytes are cached statically after the first load, so later Tutorial
		/// instances skip the asset bundle request in Initialize.
		/// </summary>
		private static byte[] tutorialCoreBytes = null;
    
        private const string TUTORIAL_LUA_CORE_SCRIPT = "Layout/Tutorial/TutorialCore";
        
        /// <summary>
        /// 読み込み用Lua値.
        /// </summary>
        private static string definesScriptName = null;
        
        /// <summary>
        /// Root folder for the Defines file, the preload list and the instruction files.
        /// </summary>
        private const string INSTRUCTIONS_ROOT_PATH = "Additional/Tutorials";
        
        /// <summary>
        /// Filled with the "Beginner" or "Scenes" folder and the current step's script name by
        /// GetInstructionPath.
        /// </summary>
        private const string INSTRUCTIONS_PATH_FORMAT = "Additional/Tutorials/{0}/{1}";
        
        /// <summary>
        /// 指示命令事があったStreamReader.
        /// </summary>
        private StringReader instruction;

		/// <summary>
		/// Set by the SelectCharacter instruction and exposed through CharacterPresetId; 0 means no
		/// choice has been made.
		/// </summary>
		private int m_CharacterPresetId;

        public static int CharacterPresetId
        {
            get
            {
                // With no live instance the result is 0, so callers can treat 0 as no preset.
                if ( instance == null || instance.m_CharacterPresetId == 0 )
                    return 0;

                return instance.m_CharacterPresetId;
            }
        }

        public static int tutorialQuestId
        {
            get
            {
                // Read from common master data on every access, not cached here.
                return GameManager.Instance.master.CommonMaster.Data.TUTORIAL_QUEST_ID;
            }
        }

		public static bool ready
		{
			get
			{
				// READY is set only at the end of LoadDefines, and Kill returns the status to
				// NONE.
				return ( s_Status == TutorialStatus.READY );
			}
		}

		private static bool finished
		{
			get
			{
				return ( s_Status == TutorialStatus.ALL_FINISHED );
			}
		}

		private static bool isPlaying
		{
			get
			{
				// These three checks rely on the declared order NONE < PLAY_START <
				// START_SCENE_INITIALIZE < INITIALIZED_SCENE < PLAYING_USER, so each is true from
				// its state onward. isPlaying becomes true as soon as InstructionCroutine starts.
				return ( instance != null && ( PlayState.PLAY_START <= instance.playState ) );
			}
		}
		public static bool isSceneStart
		{
			get
			{
				// True once a StartScene instruction has run.
				return ( instance != null && ( PlayState.START_SCENE_INITIALIZE <= instance.playState ) );
			}
		}
		public static bool isPlayingUser
		{
			get
			{
				// True once a Loading instruction with isActive false has run.
				return ( instance != null && ( PlayState.PLAYING_USER <= instance.playState ) );
			}
		}

        /// <summary>
        /// クエスト専用割り込みのダメージを取得.
        /// </summary>
        public static int QuestInterruptDamage
        {
            get
            {
                // Reading the damage consumes it: both the damage and the target id are reset to
                // 0, so read QuestInterruptTargetId first. Both properties return 0 whenever the
                // beginner tutorial is not available.
                if( instance == null || instance.m_QuestInterruptDamage == 0 || ! isAvailableBeginner )
                    return 0;

                int value = instance.m_QuestInterruptDamage;
                instance.m_QuestInterruptDamage = 0;
                instance.m_QuestInterruptTargetId = 0;

                return value;
            }
        }
        /// <summary>
        /// クエスト専用割り込みのターゲットIDを取得.
        /// </summary>
        public static int QuestInterruptTargetId
        {
            get
            {
                // Unlike the damage getter, this read leaves the stored values in place.
                if( instance == null || instance.m_QuestInterruptTargetId == 0 || ! isAvailableBeginner )
                    return 0;

                return instance.m_QuestInterruptTargetId;
            }
        }

        /// <summary>
        /// クエスト中のチュートリアルを判定.
        /// チュートリアルの宣言中のみ、扱う判定です。
        /// </summary>
        public static bool isTutorialQuesting
        {
            get
            {
                // The flag is static and changed only by the TutorialQuesting instruction, so it
                // outlives the instance, but it counts only while isAvailable is true.
                return ( isAvailable && s_isTutorialQuesting );
            }
        }
        #endregion

		/// <summary>
		/// 初期化.
		/// </summary>
		public static void InitializeCurrentProgresses( Dictionary<string, object> _progressDict )
		{
			// Kill runs first, so each call discards prior progress, step lists and
			// definesScriptName and drops the status to NONE. LoadDefines therefore has to run
			// after this call, not before.
			Kill();

			// An empty dictionary leaves the freshly reset state: a new beginner progress at phase
			// 0 and no scene tutorials.
			if ( _progressDict.Count == 0 )
			{
				return;
			}

			foreach ( var key in _progressDict.Keys )
			{
				// Each value must be a dictionary with "version", "step" and "phase"; the
				// "beginner" key fills the beginner progress and any other key becomes a scene
				// tutorial under that name.
				Dictionary<string, object> defineDict = ( Dictionary<string, object> )_progressDict[ key ];

				if ( key == "beginner" )
				{
					beginnerTutorialProgress.version = defineDict[ "version" ].ToInt();
					beginnerTutorialProgress.step = defineDict[ "step" ].ToInt();
					beginnerTutorialProgress.phase = defineDict[ "phase" ].ToInt();
				}
				else
				{
					TutorialProgress progress = new TutorialProgress();
					progress.version = defineDict[ "version" ].ToInt();
					progress.step = defineDict[ "step" ].ToInt();
					progress.phase = defineDict[ "phase" ].ToInt();

					// Add would throw on a duplicate name, but the scene dictionary was just
					// cleared and the source keys are unique.
					availableScenesTutorial.Add( key, progress );
				}
			}
		}

		public static void Kill()
		{
			beginnerTutorialProgress = new TutorialProgress();
			availableScenesTutorial.Clear();
			definesScriptName = null;
			s_Status = TutorialStatus.NONE;
		}

        /// <summary>
        /// 事前に設定情報を読み込みます.
        /// </summary>
        public static IEnumerator LoadDefines()
        {
            string defines = null;
            // The text arrives through a callback; defines stays null until then, and the loop
            // below yields one frame at a time until it is set.
            Singleton<ResourceManager>.Instance.GetAssetBundle( INSTRUCTIONS_ROOT_PATH + "/Defines", 
                AssetType.COMMON, true, ( UnityEngine.Object _asset ) => 
                {
                    TextAsset ta = ( TextAsset )_asset;
                    defines = ta.text;
                }, false );
            
            while ( defines == null )
            {
                yield return null;
            }
		
			// Expected shape: each top-level key maps to an object with "version" and a "steps"
			// object, whose keys are version numbers as strings and whose values are arrays of
			// step script names.
			Dictionary<string, object> defs = ( Dictionary<string, object> )MiniJSON.Json.Deserialize( defines );
			
			foreach ( var key in defs.Keys )
			{
				TutorialProgress progress;
				if ( key == "beginner" )
				{
					// Definitions merge into progress already loaded by
					// InitializeCurrentProgresses; a defined tutorial with no saved progress gets
					// a new entry at phase 0.
					progress = beginnerTutorialProgress;
				}
				else
				{
					if ( availableScenesTutorial.ContainsKey( key ) )
					{
						progress = availableScenesTutorial[ key ];
					}
					else
					{
						progress = new TutorialProgress();
						availableScenesTutorial.Add( key, progress );
					}
				}

				Dictionary<string, object> defineDict = ( Dictionary<string, object> )defs[ key ];
				
				int version = defineDict[ "version" ].ToInt();
				Dictionary<string, object> stepDict = ( Dictionary<string, object> )defineDict[ "steps" ];
				
				// A version of 0 means nothing was saved, so the defined version is adopted. A
				// saved version that is absent from "steps" is ended instead: for example, saved
				// version 2 with steps only for "3" gets phase 9999, the PHASE_FINISHED value,
				// which is then saved to the server.
				if ( progress.version == 0 )
				{
					progress.version = version;
				}
				else if ( ! stepDict.ContainsKey( progress.version.ToString() ) )
				{
					progress.phase = 9999;
					
					Network.Instance.GameServer.Send(
						PacketMessage.Create( 2302, new Dictionary<string, object>()
						{
							{ "name", key },
							{ "version", progress.version },
							{ "step", progress.step },
							{ "phase", progress.phase },
							{ "save", true },
						}, 15 )
					);
				}

				// Step lists for every defined version are stored, not only the active one, so
				// GetStepScriptName still works after ForceChangeTutorialVersion switches
				// versions.
				foreach ( var stepVersion in stepDict )
				{
					string version_str = stepVersion.Key;
					List<object> steps = ( List<object> )stepDict[ version_str ];

					progress.SetSteps( version_str.ToInt(), steps );
				}
			}
			
			// Set only after every definition is merged, so isAvailable stays false until then.
			s_Status = TutorialStatus.READY;
        }

		[DoNotToLua]
        [Conditional( "UNITY_EDITOR" )]
		private static void PrintCurrentTutorialForDebug()
		{
			TutorialProgress progress = GetCurrentProgress();

			if ( progress == null )
			{
				return;
			}
		}

        /// <summary>
        /// 事前に読み込んでおくはずのグラフィックとサウンドをロード.
        /// </summary>
        private static IEnumerable LoadAssetsByFile( string _fileName )
        {
			// Keeps the device awake during the download; the handler registered next runs on
			// failed downloads and sends the player back to the START scene.
			Screen.sleepTimeout = ( int )SleepTimeout.NeverSleep;
			
			Singleton<ResourceManager>.Instance.RegisterErrorEventHandler( ResourcesDownloadErrorHandler );
			
			// The "main" text set is loaded first because the loading and completion texts below
			// are read through I18n.
			if ( ! I18n.Instance.IsLoaded( "main" ) )
			{
				I18n.Instance.Load( "main" );
				while ( ! I18n.Instance.IsLoaded( "main" ) )
				{
					yield return null;
				}
			}
			
			// The list file holds one asset path per line; paths already cached are dropped, so
			// only absent assets are fetched.
			string loadListPath = INSTRUCTIONS_ROOT_PATH + "/" + _fileName;

			StringReader reader = null;
			Singleton<ResourceManager>.Instance.GetAssetBundle( loadListPath, 
				AssetType.COMMON, true, ( UnityEngine.Object _ta ) => 
				{
					TextAsset ta = ( TextAsset )_ta;
					reader = new StringReader( ta.text );
					
					if ( reader.Peek() == -1 )
					{
						return;
					}
				}, false );

			while ( reader == null )
			{
				yield return null;
			}
			
			List<string> loadList = new List<string>();
			while ( reader.Peek() != -1 )
			{
				string instruction = reader.ReadLine();
				
				if ( Singleton<ResourceManager>.Instance.IsCached( instruction ) )
				{
					continue;
				}
				
				loadList.Add( instruction );
			}
			
			reader.Close();
			
			int progressCount = 0;
			// The counter compares items handled against the uncached total, so for 4 items the
			// bar goes 0/4, 1/4 and so on. Paths that do not exist are skipped without advancing
			// it.
			LoadingManager.Instance.SetProgressOverride( true );
			LoadingManager.Instance.SetTextStatus( I18n.Instance.t( "tutorial_need_resources_downloading", "tutorial" ) );
			LoadingManager.Instance.SetDownloadingProgress( Mathf.Min( progressCount, loadList.Count ), loadList.Count );
			
			foreach ( var path in loadList )
			{
				if ( ! Singleton<ResourceManager>.Instance.IsExist( path ) )
				{
					continue;
				}
				
				// Each asset is loaded with its dependencies, waited for, then unloaded at once,
				// so the load only fills the cache and nothing stays in memory.
				Singleton<ResourceManager>.Instance.Load( path, AssetType.DEPENDECIES );
				
				while ( Singleton<ResourceManager>.Instance.GetLoadingState( path ) != Frog.AssetBundles.AssetBundleManager.LoadingState.LOADED )
				{
					yield return null;
				}
				
				Singleton<ResourceManager>.Instance.Unload( path, true );
				
				LoadingManager.Instance.SetDownloadingProgress( Mathf.Min( ++progressCount, loadList.Count ), loadList.Count );
			}
			
			// On success the handler is removed here; on failure ResourcesDownloadErrorHandler
			// removes it itself.
			LoadingManager.Instance.SetProgressOverride( false );
			Singleton<ResourceManager>.Instance.UnRegisterErrorEventHandler( ResourcesDownloadErrorHandler );
			
			bool isOK = false;
			
			// The coroutine ends only after the player closes the completion dialog.
			MessageBox.Show( 
				I18n.Instance.t( "resource_download_completed", "tutorial" ), 
				( sender, result ) => 
				{
					isOK = true;
				}, 
				MessageBoxConst.MsgBoxButton.OK
			);
			
			while ( ! isOK )
			{
				yield return null;
			}
        }

		private static void ResourcesDownloadErrorHandler( string _path, Frog.AssetBundles.WWWextention.WWWErrorCode _error, string _message )
		{
			// On any download error the state is wiped with Kill and the game returns to the START
			// scene; the status becomes NONE, so LoadDefines must run again before any tutorial is
			// available.
			Singleton<ResourceManager>.Instance.UnRegisterErrorEventHandler( ResourcesDownloadErrorHandler );
			Kill();
			LoadingManager.Instance.SetProgressOverride( false );
			SceneManager.Instance.LoadScene( SceneManager.SceneId.START, null );
		}

		/// <summary> 通常設定を変更するチュートリアル用設定 </summary>
		public static IEnumerator SetUpForTutorial( Action _callback = null )
        {
			// Waits until GameManager reports that game data is initialized. The preload runs only
			// while the beginner tutorial is unfinished, and the callback runs in either case,
			// after any preload.
			while ( ! GameManager.Instance.IsInitializedGameData )
			{
				yield return null;
			}
			
			if ( Tutorial.isAvailableBeginner )
			{
				// LoadAssetsByFile is an IEnumerable iterator, so each value it yields is passed
				// on here, letting this coroutine wait on it frame by frame.
				foreach ( object i in LoadAssetsByFile( "PreLoadList" ) )
				{
					yield return i;
				}
			}
            
            if ( _callback != null )
            {
                _callback();
            }
        }
        
        /// <summary>
        /// チュートリアルを開始.
        /// </summary>
        public static IEnumerator StartTutorial()
        {
			// The returned component is not used; the wait below ends when its InstructionCroutine
			// sets PLAY_START. If no EventSystem exists, or Initialize stops early for lack of
			// unfinished progress, that state is never reached.
			Tutorial tutorial = ChangeTutorialMode();
			while ( ! isPlaying )
			{
				yield return null;
			}
        }
        
		/// <summary> チュートリアル開始時 </summary>
		private static void StartBeginner()
		{
		}

        
        /// <summary> チュートリアル終了時 </summary>
        private static void FinishedBeginner()
        {
            // Reinitializes game data, clears the scene history and loads the quest map; this runs
            // only when a beginner instruction file ends with its phase finished.
            GameManager.Instance.Initialize();
            SceneManager.Instance.ClearSceneList();
            SceneManager.Instance.LoadScene( SceneManager.SceneId.QUEST_MAP, null );
        }


        /// <summary>
        /// チュートリアルが有効か.
        /// </summary>
        public static bool isAvailable
        {
            get
            {
                // All three conditions must hold: the status is not ALL_FINISHED, it is READY, and
                // either the beginner tutorial or a scene tutorial is available. Reading
                // isAvailableScene can itself set ALL_FINISHED through GetCurrentProgress.
                return ( ! finished && ready && ( isAvailableBeginner || isAvailableScene ) );
            }
        }

        private static bool isAvailableBeginner
        {
            get
            {
                // The beginner tutorial stays available until its phase reaches PHASE_FINISHED,
                // including while its phase is still 0.
                if ( ! enableDebug || beginnerTutorialProgress == null )
                {
                    return false;
                }

                return ( ! beginnerTutorialProgress.IsFinished() );
            }
        }
        private static bool isAvailableScene
        {
            get
            {
                if ( ! enableDebug )
                {
                    return false;
                }
                
                // While the beginner tutorial is unfinished, GetCurrentProgress returns the
                // beginner progress, so in that case this property reports on that progress.
                TutorialProgress progress = GetCurrentProgress();
                if ( progress == null )
                {
                    return false;
                }
                
                // 最終帯でない場合、バージョン進行中ならプレイ可能.
                if ( definesScriptName == null || SceneManager.Instance.CurrentScene == SceneManager.SceneId.START )
                {
                    // Example: with no scene name set, a tutorial at phase 0 is not playable but
                    // one at phase 3 is; once a name is set outside the START scene, phase 0 plays
                    // too.
                    return progress.IsInProgress();
                }
                
                // シーン内完結タイプで、バージョンが終了済みでないなら再生.
                return ( ! progress.IsFinished() );
            }
        }
        
		public static void SetScenesDefineName( SceneMainBase _sceneMainBase )
		{
			// A null scene leaves definesScriptName unchanged; while the beginner tutorial is
			// unfinished the name is always "beginner", whatever the scene's own tutorial name.
			if ( _sceneMainBase != null )
			{
				if ( isAvailableBeginner )
				{
					definesScriptName = "beginner";
				}
				else
				{
					definesScriptName = _sceneMainBase.GetTutorialName();
				}
			}
		}

        public static void SetDefineScriptName( string _definesScriptName )
        {
            // Sets the name with no beginner check; it becomes the key GetCurrentProgress looks up
            // first and the name CreateProgressParameter sends for scene tutorials.
            definesScriptName = _definesScriptName;
        }
        
        #region Initialize.
        /// <summary>
        /// チュートリアルシステム作成.
        /// </summary>
        private static Tutorial ChangeTutorialMode()
        {
            // Without an EventSystem in the scene, no component is added and null is returned.
            EventSystem current = FindObjectOfType< EventSystem >();
            if ( current == null )
            {
                return null;
            }
            
            return current.gameObject.AddComponent<Tutorial>();
        }

		/// <summary>
		/// そのチュートリアルのプロセスが終了地点か.
		/// </summary>
		public static bool IsProgressPhaseFhinished( string _target )
		{
			// An unknown target counts as finished, and so does any phase at or above
			// PHASE_FINISHED.
			if ( ! availableScenesTutorial.ContainsKey( _target ) )
			{
				return true;
			}

			TutorialProgress progress = availableScenesTutorial[ _target ];
			return ( TutorialProgress.PHASE_FINISHED <= progress.phase );
		}

		public static bool ForceChangeTutorialVersion( string _target, int _version )
		{
			// Only scene tutorials can be targeted; the beginner progress is not in this
			// dictionary. Only the version changes, so the existing step must still fit the new
			// version's list.
			if ( ! availableScenesTutorial.ContainsKey( _target ) )
			{
				return false;
			}

			TutorialProgress progress = availableScenesTutorial[ _target ];
			progress.version = _version;

			return true;
		}

		public static bool ForcePhaseEndVersion( string _target, int _version )
		{
			if ( ! availableScenesTutorial.ContainsKey( _target ) )
			{
				return false;
			}

			TutorialProgress progress = availableScenesTutorial[ _target ];
			// Ends the tutorial only if its version is at or below the given one and it is not
			// already finished, then saves this to the server. Example: version 3 with _version 5
			// is ended, while version 6 is left alone. True is returned for any known target,
			// whether or not it changed.
			if ( progress.version <= _version && progress.phase != TutorialProgress.PHASE_FINISHED )
			{
				progress.phase = TutorialProgress.PHASE_FINISHED;

				Network.Instance.GameServer.Send(
					PacketMessage.Create( 2302, new Dictionary<string, object>()
					{
						{ "name", _target },
						{ "version", progress.version },
						{ "step", progress.step },
						{ "phase", progress.phase },
						{ "save", true },
					}, 15 )
				);
			}

			return true;
		}

        #endregion
        
        private static string GetInstructionPath()
        {
            string basePath;
            
            // Example: with step script "S1" on the beginner path, the result is
            // "Additional/Tutorials/Beginner/S1". GetCurrentProgress must not return null here,
            // and a finished progress yields an empty script name.
            if( isAvailableBeginner )
            {
                basePath = "Beginner";
            }
            else
            {
                basePath = "Scenes";
            }
			
            string stepShText = GetCurrentProgress().GetStepScriptName();
            
            return string.Format( INSTRUCTIONS_PATH_FORMAT, basePath, stepShText );
        }
        
        private static TutorialProgress GetCurrentProgress()
        {
            // Selection order: the unfinished beginner progress; else the scene tutorial named by
            // definesScriptName if it is not finished; else the first in-progress scene tutorial
            // in dictionary order.
            if ( isAvailableBeginner )
            {
                return beginnerTutorialProgress;
            }
            
			TutorialProgress progress = null;
			
			// If the named tutorial is finished, progress still holds it, so when no other
			// tutorial is in progress that finished entry is returned rather than null.
			if ( definesScriptName != null && availableScenesTutorial.TryGetValue( definesScriptName, out progress ) )
			{
				if ( ! progress.IsFinished() )
				{
					return progress;
				}
			}
			
			// The loop breaks early only on finding an in-progress entry, which is already
			// unfinished, so isAllFinished stays true only when every scene entry is finished. An
			// empty dictionary also counts as all finished.
			bool isAllFinished = true;
			
			foreach ( var pro in availableScenesTutorial.Values )
			{
				if ( isAllFinished && ! pro.IsFinished() )
				{
					isAllFinished = false;
				}
				
				if ( ! pro.IsInProgress() )
				{
					continue;
				}
				
				progress = pro;
				break;
			}
			
			if ( isAllFinished )
			{
				// This lookup has a side effect: once every scene tutorial is finished, the status
				// becomes ALL_FINISHED, which makes ready and isAvailable false until Kill.
				s_Status = TutorialStatus.ALL_FINISHED;
			}

            return progress;
        }
        
        #region Property.
        public GameObject currentArrow
        {
            get
            {
                // The arrow is created lazily from arrowPrefab, which Initialize sets only after
                // the instruction file loads, so it must not be requested before then. Assigning
                // null makes the next read create a fresh copy.
                if ( m_Arrow == null )
                {
                    m_Arrow = Instantiate( arrowPrefab );
                }
                return m_Arrow;
            }
            set
            {
                m_Arrow = value;
            }
        }
        #endregion
        
        /// <summary>
        /// アロー装置プレハブ.
        /// </summary>
        private GameObject arrowPrefab;
        
        /// <summary>
        /// 現在のアロー装置.
        /// </summary>
        private GameObject m_Arrow;
        
        /// <summary>
        /// パケットを割り込ませるサーバーパケット追加命令用.
        /// </summary>
        private Dictionary<int/* packetType */ , object/* parameter */> appendParameters = new Dictionary<int, object>();
        
        #region MonoBehavior.
        /// <summary>
        /// Built by Network.GetPacketHandler from this instance in Awake, registered there and
        /// unregistered in Dispose.
        /// </summary>
        private SessionBase.EventHandler packetDispatchHandler;

		/// <summary>
		/// Loaded through Resources, not an asset bundle, near the end of Initialize.
		/// </summary>
		private string ARROW_PREFAB_PATH = "Tutorials/TutorialArrow";
		
		private PlayState playState = PlayState.NONE;
        
        private void Awake()
        {
            // SetUp makes this the static instance and swaps in the tutorial input module before
            // the packet handler is registered. SetDisposable hands this object to SceneManager,
            // and Dispose undoes the log hook and packet registration made here.
            SetUp();
            
            packetDispatchHandler = Network.Instance.GetPacketHandler( this );
            Network.Instance.RegisterPacketHandler( packetDispatchHandler );
            
            SceneManager.Instance.SetDisposable( this );
        }
        
        private void Start()
        {
            // Initialization is a coroutine because the core script, the Lua state, the
            // instruction file and the arrow prefab all load asynchronously.
            StartCoroutine( Initialize() );
        }
        
        private void Update()
        {
            // Unity lifecycle calls are passed on to the matching Lua-side functions through the
            // LuaBaseBehaviour base class.
            LuaUpdate();
        }
        
        private void OnEnable()
        {
            LuaOnEnable();
        }
        
        private void OnDisable()
        {
            LuaOnDisable();
        }

        private void OnDestroy()
        {
            LuaOnDestroy();
        }

		/// <summary>
		/// Command names match the first tab-separated field of each instruction line; for most
		/// commands the same name is also the Lua function called.
		/// </summary>
		private const string INSTRUCT_START_SCENE = "StartScene";
		
		private const string INSTRUCT_WAIT_SCENE_INIT = "WaitSceneInit";
        
		private const string INSTRUCT_LOAD_SCENE = "LoadScene";
		
		private const string INSTRUCT_SHOW_LOADING = "Loading";
		
        private const string INSTRUCT_RESTRICT = "Restrict";

        private const string INSTRUCT_MESSAGE = "Message";
        
        private const string INSTRUCT_NAVIGATE = "Navigate";
        
        private const string INSTRUCT_WAIT = "Wait";

		private const string INSTRUCT_EQUIPLIST_WAIT = "EquipListWait";
		
		private const string INSTRUCT_GACHA_ENABLE_RETRY_BUTTON = "GachaEnableRetryButton";
		
		private const string INSTRUCT_SELECT_CHARACTER = "SelectCharacter";

        private const string INSTRUCT_SHOW_TIPS = "ShowTips";

		private const string INSTRUCT_INVOKE = "Invoke";

		private const string INSTRUCT_INVOKE_BUTTON = "InvokeButton";

		private const string INSTRUCT_INVOKE_TOGGLE = "InvokeToggle";
		
		private const string INSTRUCT_CALL = "Call";
		
		private const string INSTRUCT_YCALL = "YCall";
		
		private const string INSTRUCT_VISIBLE = "Visible";

		private const string INSTRUCT_UNVISIBLE = "UnVisible";
		
		private const string INSTRUCT_ARROW = "Arrow";
		
		private const string INSTRUCT_UNARROW = "UnArrow";

		private const string INSTRUCT_MASK = "Mask";
		
		private const string INSTRUCT_UNMASK = "UnMask";
		
		private const string INSTRUCT_HIGH_LIGHT = "HighLight";

		private const string INSTRUCT_UNHIGH_LIGHT = "UnHighLight";
		
		private const string INSTRUCT_BLOCK_INPUT = "BlockInput";

		private const string INSTRUCT_SEEK_QUEST_PARTY = "SeekQuestParty";

		private const string INSTRUCT_OPENING_MOVIE = "OpeningMovie";
        
		private const string INSTRUCT_SEND_PROGRESS = "SendProgress";
        
		private const string INSTRUCT_APPEND_PROGRESS = "AppendProgress";
        
		private const string INSTRUCT_SKIPPABLE = "Skippable";
        
        private const string INSTRUCT_ENABLED = "Enabled";
        
        private const string INSTRUCT_ENABLED_SE = "EnabledSE";

        private const string INSTRUCT_ENABLED_BGM = "EnabledBGM";

        private const string INSTRUCT_TUTORIAL_INTERRUPT_DAMAGE = "InterruptDamage";
        
		private const string INSTRUCT_WAIT_CHANGE_SCENE = "WaitChangeScene";

        private const string INSTRUCT_TUTORIAL_QUESTING = "TutorialQuesting";

        private const string INSTRUCT_SET_ACTIVE = "SetActive";

        private const string INSTRUCT_BIND_TUTORRIAL_CONNECT = "BindTutorialConnect";

        private const string INSTRUCT_OPEN_CONNECT_PARTY = "OpenConnectParty";

		private const string INSTRUCT_CHAT_WINDOW_VISIBLE = "ChatWin";

        private const string INSTRUCT_CHAT_CLEAR_PARTY_HOLDER = "ClearPartyHolder";

		private const string INSTRUCT_RESET_PLAYER_PREV_LV = "ResetPlayerPrevLv";

        private const string INSTRUCT_RAY_TARGET = "RayTarget";

        /// <summary>
        /// Set by StepNext and cleared before each instruction; the main loop waits for it after
        /// every command, so each command must eventually lead to a StepNext call.
        /// </summary>
        private bool isNext = false;

        private IEnumerator InstructionCroutine()
        {
            // Reaching PLAY_START ends the wait in StartTutorial. The progress read here stays
            // fixed for the whole file, even if GetCurrentProgress would pick another one later.
            playState = PlayState.PLAY_START;
            TutorialProgress progress = GetCurrentProgress();

			// Non-zero while skipping, where it holds the phase number of the progress instruction
			// that ends the skip.
			int skipToStep = 0; // シナリオのskip先のステップを記憶.
			while ( this.instruction.Peek() != -1 )
			{
                this.isNext = false;

                // Each line is split on tabs: field 0 is the command, and field 1 (field 2 for
                // Call and YCall) is a Lua table literal.
                string insText = this.instruction.ReadLine();

                string[] instruction = insText.Split( new char[]{ '\t' } );
				
				// Skippable lines are ignored once the progress is finished. The test compares the
				// saved phase: "equals" needs an exact match, "grater" needs the phase at or above
				// the value, and "less" needs it at or below; only the first key present is used.
				if ( instruction[0] == INSTRUCT_SKIPPABLE && ! progress.IsFinished() )
				{
					SLua.LuaTable skippableParam = GetParameter( instruction[1] );
					System.Func<bool> isJump = null;
					
					if ( skippableParam[ "equals" ] != null )
					{
						isJump = () =>
						{
							return ( skippableParam[ "equals" ].ToInt() == progress.phase );
						};
					}
					else if ( skippableParam[ "grater" ] != null )
					{
						isJump = () =>
						{
							return ( skippableParam[ "grater" ].ToInt() <= progress.phase );
						};
					}
					else if ( skippableParam[ "less" ] != null )
					{
						isJump = () =>
						{
							return ( skippableParam[ "less" ].ToInt() >= progress.phase );
						};
					}
					
					if ( isJump() )
					{
						// Example: at phase 3, {equals=3, to=5} sets skipToStep to 5, so lines are
						// skipped until a SendProgress or AppendProgress with phase 5.
						skipToStep = skippableParam[ "to" ].ToInt();
					}
					
					continue;
				}

				// Loading lines still run while skipping. The progress line whose phase equals
				// skipToStep ends the skip but is itself skipped, so execution resumes with the
				// line after it.
				if ( skipToStep != 0 && instruction[0] != INSTRUCT_SHOW_LOADING )
				{
					if ( instruction[0] == INSTRUCT_SEND_PROGRESS || instruction[0] == INSTRUCT_APPEND_PROGRESS )
					{
						SLua.LuaTable skippableParam = GetParameter( instruction[1] );
						int phase = skippableParam[ "phase" ].ToInt();
						if ( phase == skipToStep )
						{
							skipToStep = 0;
						}
					}

					continue;
				}

                switch ( instruction[0] )
                {
					// These commands only call the Lua function of the same name; advancing is
					// left to whatever calls StepNext.
					case INSTRUCT_LOAD_SCENE:
					case INSTRUCT_NAVIGATE:
					case INSTRUCT_INVOKE:
					case INSTRUCT_INVOKE_BUTTON:
					case INSTRUCT_INVOKE_TOGGLE:
					case INSTRUCT_MASK:
					case INSTRUCT_HIGH_LIGHT:
					case INSTRUCT_UNHIGH_LIGHT:
					case INSTRUCT_ENABLED:
					case INSTRUCT_ENABLED_SE:
					case INSTRUCT_ENABLED_BGM:
					case INSTRUCT_RAY_TARGET:
					{
						LuaCall( instruction[0], GetParameter( instruction[1] ) );
					}
					break;
					
					case INSTRUCT_START_SCENE:
					{
						// The state is set before the Lua call, so isSceneStart is already true
						// while the scene is being started.
						playState = PlayState.START_SCENE_INITIALIZE;
						LuaCall( instruction[0], GetParameter( instruction[1] ) );
					}
					break;

					case INSTRUCT_WAIT_SCENE_INIT:
					{
						// Waits until InitializedScene is called from outside to mark the scene
						// ready.
						while ( playState != PlayState.INITIALIZED_SCENE )
						{
							yield return null;
							continue;
						}

						LuaCall( instruction[0], GetParameter( instruction[1] ) );
					}
					break;
					
					case INSTRUCT_SHOW_LOADING:
					{
						SLua.LuaTable param = GetParameter( instruction[1] );
						// The table must hold a boolean "isActive"; hiding the loading screen is
						// what moves the state to PLAYING_USER.
						bool isActive = ( bool )param[ "isActive" ];
						
						if ( ! isActive )
						{
							playState = PlayState.PLAYING_USER;
						}

						LuaCall( instruction[0], param );
					}
					break;
					
					case INSTRUCT_UNMASK:
					{
						SLua.LuaTable param = GetParameter( instruction[1] );
						// With a delay, the script advances immediately and the unmask runs later
						// through DelayAction; without one, it runs now.
						if ( param[ "delay" ] != null )
						{
							StepNext();
							string inst = instruction[0];
							StartCoroutine( DelayAction( param[ "delay" ].ToFloat(), () =>
							{
								LuaCall( inst, param );
							} ) );
						}
						else
						{
							LuaCall( instruction[0], param );
						}
					}
					break;
					
					case INSTRUCT_RESTRICT:
					case INSTRUCT_BLOCK_INPUT:
					{
						LuaCall( instruction[0], GetParameter( instruction[1] ) );
					}
					break;

					case INSTRUCT_MESSAGE:
					{
						// The Lua function returns the message text, and the script advances when
						// the box is closed.
						string message = LuaCall( instruction[0], GetParameter( instruction[1] ) ).ToString();

			            MessageBox.Show( message, ( obj, res ) =>
						{
							this.StepNext();
						}, MessageBoxConst.MsgBoxButton.OK );
					}
					break;
                    
                    case INSTRUCT_WAIT:
                    {
						SLua.LuaTable parameter = GetParameter( instruction[1] );
						// The Lua function is called with "pre" before the waits and "post" after
						// them. The waits present run in this order: end of frame, fixed update,
						// seconds, frames. For example, {time=0.5, frame=2} waits half a second
						// and then two more frames.
						LuaCall( instruction[0], GetParameter( instruction[1] ), "pre" );
						
						if ( parameter[ "endOfFrame" ] != null )
                        {
							yield return new WaitForEndOfFrame();
						}

						if ( parameter[ "fixUpdate" ] != null )
						{
							yield return new WaitForFixedUpdate();
						}
						
                        if ( parameter[ "time" ] != null )
                        {
                            yield return new WaitForSeconds( parameter[ "time" ].ToFloat() );
                        }
                        
                        if ( parameter[ "frame" ] != null )
                        {
							int frameCount = parameter[ "frame" ].ToInt();
							for ( int i = 0; i < frameCount; ++i )
							{
                            	yield return null;
							}
                        }

						LuaCall( instruction[0], parameter, "post" );
                    }
                    break;

					case INSTRUCT_EQUIPLIST_WAIT:
					{
						// リストのイニシャライズまで待つ.
						SLua.LuaTable param = GetParameter( instruction[1] );
						GameObject listObject = null;
						// GameObject.Find returns only active objects, so this polls each frame
						// until the list at the path is active, then waits for its infinite
						// scroll's initialization flag.
						while ( ( listObject = GameObject.Find( param[ "path" ].ToString() ) ) == null )
						{
							yield return null;
						}
						
                                                // nullチェックでは届かないためこちらのフラグ見るしかないと思う
                                                while ( false == listObject.GetComponent<EquipmentsListGenerator>().infiniteScroll.isDoneInitializeCoroutine )
                                                {
							yield return null;
						}

						// The optional sort casts "orderfield" and "order" to the generator's
						// enums; one frame is yielded and the same flag is polled again before
						// advancing.
						if ( param[ "orderfield" ] != null )
						{
							listObject.GetComponent<EquipmentsListGenerator>().SortWithGenerate( 
								( EquipmentsListGenerator.OrderField )param[ "orderfield" ].ToInt(),
								( EquipmentsListGenerator.Order )param[ "order" ].ToInt()
							);
						}

						yield return null;
						
						while ( false == listObject.GetComponent<EquipmentsListGenerator>().infiniteScroll.isDoneInitializeCoroutine )
						{
							yield return null;
						}
						
						StepNext();
					}
					break;
					
					case INSTRUCT_GACHA_ENABLE_RETRY_BUTTON:
					{
						SLua.LuaTable param = GetParameter( instruction[1] );
						GameObject panel = null;
						// Polls each frame until the gacha panel is found, then sets its retry
						// button from the "enable" boolean.
						while ( ( panel = GameObject.Find( param[ "path" ].ToString() ) ) == null )
						{
							yield return null;
						}

						panel.GetComponent< GachaUIView >().EnableRetry( ( bool )param[ "enable" ] );

						StepNext();
					}
					break;
					
					case INSTRUCT_SELECT_CHARACTER:
					{
						SLua.LuaTable parameter = GetParameter( instruction[1] );
						int targetId = parameter[ "target_id" ].ToInt();
						
						// Stored for CharacterPresetId; the instruction does nothing else.
						this.m_CharacterPresetId = targetId;
						StepNext();
					}
					break;

					case INSTRUCT_SHOW_TIPS:
					{
						SLua.LuaTable parameter = GetParameter( instruction[1] );
						string path = parameter[ "img_path" ].ToString();

                        // Shows the image at "img_path" and advances when the dialog is closed.
                        TipsDialog.Show( path, ( object _obj, MessageBoxConst.MsgBoxResult _result ) =>
                        {
							this.StepNext();
						} );
					}
					break;
					
					case INSTRUCT_WAIT_CHANGE_SCENE:
					{
						// Captures the scene at the start and yields until SceneManager reports a
						// different one; this case does not call StepNext.
						SceneManager.SceneId currentScene = SceneManager.Instance.CurrentScene;
						
						while ( currentScene == SceneManager.Instance.CurrentScene )
						{
							yield return null;
						}
					}
					break;

					case INSTRUCT_CALL:
					{
						// Call takes the Lua function name from field 1 and its parameter table
						// from field 2.
						string name = instruction[1];
						LuaCall( name, GetParameter( instruction[2] ) );
					}
					break;
					
					case INSTRUCT_CHAT_WINDOW_VISIBLE:
					{
						SLua.LuaTable param = GetParameter( instruction[1] );
						ChatRoot.Instance.ChatWindow.SetVisible( ( bool )param[ "enable" ] );

						StepNext();
					}
					break;

					case INSTRUCT_YCALL:
					{
						// コルーチン呼び出し.
						string name = instruction[1];
						SLua.LuaTable parameter = GetParameter( instruction[2] );

						// The named Lua function is polled every frame with the same table until
						// it returns true, so it must return a boolean.
						while ( ! (bool)LuaCall( name, parameter ) )
						{
							yield return null;
						}

						StepNext();
					}
					break;
					
					case INSTRUCT_VISIBLE:
					{
						SLua.LuaTable param = GetParameter( instruction[1] );
						float elapsed = 0f;
						// Polls the Lua check each frame until it is true or "timeout" seconds
						// pass; a missing or zero timeout waits without limit. With timeout 2, the
						// loop breaks on the first frame the summed deltaTime exceeds 2, and the
						// script advances either way.
						float timeout = ( param[ "timeout" ] == null ? 0f : param[ "timeout" ].ToFloat() );

						while ( ! (bool)LuaCall( instruction[0], param ) )
						{
							if ( timeout != 0f && timeout < ( elapsed += Time.deltaTime ) )
							{
								break;
							}

							yield return null;
						}

						StepNext();
					}
					break;
					
					case INSTRUCT_UNVISIBLE:
					{
						SLua.LuaTable param = GetParameter( instruction[1] );
						float elapsed = 0f;
						// Same polling and timeout as Visible, but calling the UnVisible Lua
						// function.
						float timeout = ( param[ "timeout" ] == null ? 0f : param[ "timeout" ].ToFloat() );

						while ( ! (bool)LuaCall( instruction[0], param ) )
						{
							if ( timeout != 0f && timeout < ( elapsed += Time.deltaTime ) )
							{
								break;
							}

							yield return null;
						}

						StepNext();
					}
					break;

					case INSTRUCT_ARROW:
					{
						LuaCall( instruction[0], GetParameter( instruction[1] ) );
					}
					break;
					
					case INSTRUCT_UNARROW:
					{
						LuaCall( instruction[0], GetParameter( instruction[1] ) );
					}
					break;

					case INSTRUCT_OPEN_CONNECT_PARTY:
                    {
						SLua.LuaTable param = GetParameter( instruction[1] );
						// Opens the party formation screen directly and advances at once.
						OpenConnectBattleParty( param );
						StepNext();
                    }
                    break;
					
					case INSTRUCT_OPENING_MOVIE:
					{
						// The Lua function returns the movie path; playback can be cancelled by
						// input, and the script advances right after the call.
						string path = LuaCall( instruction[0], GetParameter( instruction[1] ) ).ToString();

						Handheld.PlayFullScreenMovie( path, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit );
                        this.StepNext();
					}
					break;

					case INSTRUCT_SEEK_QUEST_PARTY:
					{
						SLua.LuaTable param = GetParameter( instruction[1] );
						// The root at "path" must exist. With no icons under it, the script
						// advances at once; otherwise up to "count" icons are handled in order.
						GameObject root = GameObject.Find( param[ "path" ].ToString() );
						CharacterIcon[] icons = root.GetComponentsInChildren<CharacterIcon>();
						if ( icons.Length == 0 )
						{
							StepNext();
							break;
						}

						int count = Mathf.Min( icons.Length, param[ "count" ].ToInt() );
						for ( int i = 0; i < count; ++i )
						{
							CharacterIcon icon = icons[i];
							while ( icon.isLoading )
							{
								yield return null;
							}

							// For each icon: wait until it has loaded, call the Pre function,
							// clear isNext and wait for StepNext, then call the Post function. The
							// last StepNext also satisfies the main loop's wait.
							LuaCall( "Pre" + instruction[0], icon, GetParameter( instruction[1] ) );
							isNext = false;

							while ( ! isNext )
							{
								yield return null;
							}

							LuaCall( "Post" + instruction[0], icon, GetParameter( instruction[1] ) );
						}
					}
					break;

					case INSTRUCT_SEND_PROGRESS:
					{
						// Progress commands go to Lua; while skipping, they serve only as the
						// markers that end the skip.
						LuaCall( instruction[0], GetParameter( instruction[1] ) );
					}
					break;
					
					case INSTRUCT_APPEND_PROGRESS:
					{
						LuaCall( instruction[0], GetParameter( instruction[1] ) );
					}
					break;
					
					case INSTRUCT_TUTORIAL_INTERRUPT_DAMAGE:
					{
                        SLua.LuaTable param = GetParameter( instruction[1] );
						
						// Kept until the quest reads them through the static properties; reading
						// the damage clears both.
						m_QuestInterruptDamage = param[ "damage" ].ToInt();
						m_QuestInterruptTargetId = param[ "target_id" ].ToInt();

						StepNext();
					}
					break;

                    case INSTRUCT_TUTORIAL_QUESTING:
                    {
                        SLua.LuaTable param = GetParameter( instruction[1] );
                        bool enable = ( bool )param[ "enable" ];
                        
                        // Static, so the value persists after this instance is disposed and is not
                        // reset by Kill.
                        Tutorial.s_isTutorialQuesting = enable;
                        StepNext();
                    }
                    break;

                    case INSTRUCT_SET_ACTIVE:
                    {
                        SLua.LuaTable param = GetParameter( instruction[1] );
                        
                        // Find only sees active objects; a target that is not found is skipped and
                        // the script still advances.
                        GameObject target = GameObject.Find( param["path"].ToString() );
                        if( target != null )
                        {
                            target.SetActive( (bool)param["enable"] );
                        }

                        StepNext();
                    }
                    break;

					case INSTRUCT_CHAT_CLEAR_PARTY_HOLDER:
					{
						this.ClearPartyHolder();
						StepNext();
					}
					break;

					case INSTRUCT_RESET_PLAYER_PREV_LV:
					{
						Player player = GameManager.GetPlayer();
						if ( player != null )
							player.ResetPrevLevel();
						StepNext();
					}
					break;

                    default:
                    {
                        // Lines beginning with "--" are treated as comments and skipped. Any other
                        // unknown command leaves isNext false, so the loop waits below until
                        // StepNext is called.
                        if (instruction[0].IndexOf("--") == 0)
                        {
                            StepNext();
                        }
                    }
                    break;
                }
                
                while ( ! isNext ) yield return null;
            }

            // Clearing the reader matters: LoadInstruction waits while instruction is null, so a
            // leftover reader would let it return at once.
            this.instruction.Close();
            this.instruction = null;
            
			// A finished beginner tutorial ends with FinishedBeginner, and a finished scene
			// tutorial just stops. Otherwise the next file is chosen from the updated progress and
			// a new run of this coroutine starts.
			if ( progress.IsFinished() )
			{
				if ( progress == beginnerTutorialProgress )
				{
					FinishedBeginner();
				}
			}
			else
			{
	            yield return StartCoroutine( LoadInstruction() );
				StartCoroutine( InstructionCroutine() );
			}
        }

        public void SendProgress( bool _addStep, int _phase, bool _isSave )
        {
            // The parameters come from CreateProgressParameter, which updates local progress
            // immediately rather than waiting for the server's reply.
            Network.Instance.GameServer.Send(
                PacketMessage.Create( 2302, CreateProgressParameter( _addStep, _phase, _isSave ), 15 )
                
            );

		}
        
        [PacketDispatch( 2302 )]
		public PacketResult ReceiveProgress( IMessage _msg )
		{
			// A failed reply returns POPUP_FAILURE_JUMP_START; local progress was already changed
			// before the packet was sent.
			if ( _msg.IsStateOK )
			{
				return PacketResult.SUCCESS;
			}

			return PacketResult.POPUP_FAILURE_JUMP_START;
		}
        
        public void AppendProgress( int _packetType, bool _addStep, int _phase, bool _isSave )
        {
            // Only one pending parameter is kept per packet type, and a later call replaces it.
            // Progress is updated now, when the parameter is built, not when the packet goes out.
            object parameter = CreateProgressParameter( _addStep, _phase, _isSave );

            if ( appendParameters.ContainsKey( _packetType ) )
            {
                appendParameters[ _packetType ] = parameter;
            }
            else
            {
                appendParameters.Add( _packetType, parameter );
            }
        }

        public void SetArrowTween( uTools.uTweenPosition _tween )
        {
            // PingPong makes the tween run back and forth, and enabling it starts the motion.
            _tween.style = uTools.uTweener.Style.PingPong;
            _tween.enabled = true;
        }
        
        public void StepNext()
        {
            isNext = true;
        }

        public SLua.LuaTable GetParameter( string _param )
        {
            // Evaluates the text as a Lua expression: "{time=1}" becomes "return {time=1}", and
            // the resulting table is returned.
            return Singleton<LuaManager>.Instance.DoString( string.Format( "return {0}", _param ) );
        }
        #endregion
        
        private static Dictionary<string, object> CreateProgressParameter( bool _addStep, int _phase, bool _isSave )
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();
            
            // GetCurrentProgress must return a progress here; the beginner progress is chosen
            // while it is unfinished.
            TutorialProgress progress = GetCurrentProgress();
			
			string name;
			if ( Tutorial.isAvailableBeginner )
			{
				name = "beginner";
				// On the first beginner report, while the phase is still 0, a default comment is
				// added and StartBeginner is called.
				if ( progress.phase == 0 )
				{
					parameter.Add( "comment", I18n.Instance.t( "default_comment", "tutorial" ) );
					Tutorial.StartBeginner();
				}
			}
			else
			{
				name = definesScriptName;
			}
			
            // Example: at step 2, _addStep true and _phase 10 store step 3 and phase 10 in the
            // progress, and both are sent.
            if ( _addStep )
            {
                ++progress.step;
            }
            progress.phase = _phase;
            
            parameter.Add( "name", name );
            parameter.Add( "version", progress.version );
            parameter.Add( "step", progress.step );
            parameter.Add( "phase", _phase );
            parameter.Add( "save", _isSave );
            
            return parameter;
        }
        
        public static void AppendTutorialParameter( IMessage _msg )
        {
            if ( instance == null )
            {
                return;
            }
            
            object parameter;
            // Attaches the pending parameter under "tutorial" in the outgoing message and removes
            // it, so each stored parameter rides on one packet only. With no instance or nothing
            // pending, the message is left unchanged.
            if ( ! instance.appendParameters.TryGetValue( _msg.PacketType, out parameter ) )
            {
                return;
            }
            
            _msg.MessageData[ "tutorial" ] = parameter;
            instance.appendParameters.Remove( _msg.PacketType );
        }

        #region Setup
        public static void InitializedScene()
        {
            // Must be called while an instance exists; it releases the WaitSceneInit instruction.
            instance.playState = PlayState.INITIALIZED_SCENE;
        }

        private void SetUp()
        {
            // The instance is set here and cleared only in Dispose; the static properties and
            // InitializedScene read it.
            instance = this;
            
            // While this hook is in place, any exception logged anywhere triggers OnError.
            Application.logMessageReceived += HandleLog;
            
            playState = PlayState.NONE;
            // scriptName comes from the base class; Initialize uses it both as the asset path and
            // as the Lua cache key.
            scriptName = LuaManager.LUA_BYTES_ROOT + TUTORIAL_LUA_CORE_SCRIPT;

            SetUpInputModule();
        }

        /// <summary>
        /// チュートリアル中の入力を制御するモジュールをセット.
        /// </summary>
        private void SetUpInputModule()
        {
            // If an input module is already set, nothing changes. Otherwise every
            // PointerInputModule in the scene is destroyed and a TutorialInputModule is added
            // here.
            if ( this.inputModule != null )
            {
                return;
            }
            
            PointerInputModule[] inputModules = FindObjectsOfType<PointerInputModule>();
            for ( int i = 0 ; i < inputModules.Length ; ++i )
            {
                Destroy( inputModules[i] );
            }
            
            inputModule = gameObject.AddComponent< TutorialInputModule >();
        }

		private IEnumerator Initialize()
		{
            TutorialProgress progress = GetCurrentProgress();
            // No current progress, or a finished one, ends initialization, and the component then
            // stays without running instructions.
            if ( progress == null || progress.IsFinished() )
            {
                yield break;
            }

			// isRequired starts true when the bytes are already cached; otherwise the callback
			// sets it. A null asset leaves it false, and the loop below keeps waiting.
			bool isRequired = ( tutorialCoreBytes != null );
			if ( ! isRequired )
			{
				Singleton<ResourceManager>.Instance.GetAssetBundle( scriptName, 
				AssetType.COMMON, true, ( UnityEngine.Object _ta ) => 
				{
					TextAsset ta = ( TextAsset )_ta;
					if ( ta == null )
					{
						return;
					}
					
					tutorialCoreBytes = ta.bytes;
					isRequired = true;
				}, false );
			}

			while ( ! isRequired )
			{
				yield return null;
			}

			// SceneManager must initialize Lua before the script is added, and the template must
			// be cached before SetUpLua. The instruction file and then the arrow prefab load
			// before the instructions start.
			yield return StartCoroutine( SceneManager.Instance.InitializeLua() );

			Singleton<LuaManager>.Instance.AddScript( scriptName, tutorialCoreBytes );

			while ( ! Singleton<LuaManager>.Instance.IsTemplateCached( scriptName ) )
			{
				yield return null;
			}

			SetUpLua();

			yield return StartCoroutine( LoadInstruction() );

			ResourceRequest arrowOp = Resources.LoadAsync< GameObject >( ARROW_PREFAB_PATH );
			
			while ( ! arrowOp.isDone )
			{
				yield return null;
			}
			
			arrowPrefab = ( GameObject )arrowOp.asset;
			
			StartCoroutine( InstructionCroutine() );
		}
        
        private IEnumerator LoadInstruction()
        {
            string instructionPath = GetInstructionPath();

            // An empty file does not set instruction, so the wait continues; a non-empty one
            // becomes the reader that InstructionCroutine consumes.
            Singleton<ResourceManager>.Instance.GetAssetBundle( instructionPath, 
                AssetType.COMMON, true, ( UnityEngine.Object _ta ) => 
                {
                    TextAsset ta = ( TextAsset )_ta;
                    StringReader reader = new StringReader( ta.text );
                    
                    if ( reader.Peek() == -1 )
                    {
                        return;
                    }

                    instruction = reader;
                } , false );

            while ( instruction == null )
            {
                yield return null;
            }
        }
		
		private void OpenConnectBattleParty( SLua.LuaTable _param )
		{
			// Reads the canvas name, child path and party ids from the table; the ids are stored
			// as PARTY scene data before the screen is opened, and both the canvas and the path
			// under it must exist.
			string canvasName = _param[ "canvas" ].ToString();
			string path = _param[ "path" ].ToString();

			int type = _param[ "module_id" ].ToInt();
			int eventID = _param[ "event_id" ].ToInt();
			int battleID = _param[ "battle_id" ].ToInt();
			int difficulty = _param[ "difficulty" ].ToInt();

			SceneManager.Instance.StoreSceneData( SceneManager.SceneId.PARTY, new Dictionary<string, object>()
			{
				{ "type", type },
				{ "event_id", eventID },
				{ "battle_id", battleID },
				{ "difficulty", difficulty },
			} );

			Transform transform = GameObject.Find( canvasName ).transform;
			PartyFormation2 scene = transform.Find( path ).GetComponent<PartyFormation2>();
			scene.Open( null, null, false );
		}
		
		private IEnumerator DelayAction( float _time = 0f, Action _act = null )
		{
			// With a time of 0 there is no yield, so the action runs during the StartCoroutine
			// call.
			if ( _time != 0f )
			{
				yield return new WaitForSeconds( _time );
			}
			
			if ( _act != null )
			{
				_act();
			}
		}

        private void ClearPartyHolder()
        {
            GameManager.Instance.partyHolder.ClearParty();
        }

		public override void Dispose()
		{
			// Clearing the instance makes the static accessors return their defaults; the log hook
			// and packet handler added in SetUp and Awake are removed.
			instance = null;
			
			Application.logMessageReceived -= HandleLog;
			Network.Instance.UnregisterPacketHandler( packetDispatchHandler );
			playState = PlayState.NONE;
			LuaDispose();
			base.Dispose();
		}
		
		private void HandleLog( string logString, string stackTrace, LogType type )
		{
			// Only LogType.Exception triggers recovery; errors and warnings are ignored.
			if ( type != UnityEngine.LogType.Exception )
			{
				return;
			}

			OnError();
		}
		
		private void OnError()
		{
			if ( inputModule == null )
			{
				return;
			}

			// Recovery unblocks input and clears any restriction target; without an input module
			// there is nothing to release.
			inputModule.BlockInput( false );
			inputModule.SetRestrictTarget( null, TutorialInputModule.RestrictType.None );
		}

		public static void OnDisconnect()
		{
			// Disconnects and network errors use the same recovery, and with no instance they do
			// nothing.
			if ( instance == null )
			{
				return;
			}
			
			instance.OnError();
		}

		public static void OnNetworkError()
		{
			if ( instance == null )
			{
				return;
			}

			instance.OnError();
		}
        
        #endregion
    }
}
