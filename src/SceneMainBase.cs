using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Saga.Tutorials;

namespace Saga
{
	/// <summary>
	/// Base of every scene's main component. It registers the scene with SceneManager (which
	/// disposes it when the scene is left), starts the scene's tutorial, makes sure the game data
	/// is initialized before readyForStart turns true, and handles the back key.
	/// </summary>
	public class SceneMainBase : MonoBehaviour, IDisposable
	{
		private const string POPUP_ROOT_PATH = "UIRoot/UIPopupRoot";
		private const string UI_ROOT_PATH = "UIRoot";

		/// <summary>
		/// The player level-up view shown by CheckAndShowPlayerLevelup.
		/// </summary>
		[SerializeField]
		private LevelUpPlayerUIView prefabLevelUpPlayer;

		/// <summary>
		/// Steps back inside the scene (a sub view closing), newest last; the back button takes
		/// these before it leaves the scene.
		/// </summary>
		private Stack<Action> backButtonEvents = new Stack<Action>();

		/// <summary>
		/// Hands the server's replies to the scene main's [PacketDispatch] methods.
		/// </summary>
		private SessionBase.EventHandler packetDispatchHandler;

		private bool ready;
		private bool preparing;

		/// <summary>
		/// True once the game data is initialized; subclasses wait for it before they build the
		/// scene. A subclass whose own Start hides this class's (a private Start, which the engine
		/// calls instead) starts the preparation when it first waits here.
		/// </summary>
		protected bool readyForStart
		{
			get
			{
				Prepare();
				return ready;
			}
			private set { ready = value; }
		}

		/// <summary>
		/// The id this scene was loaded under.
		/// </summary>
		public SceneManager.SceneId SceneId { get; private set; }

		/// <summary>
		/// The name of this scene's tutorial definitions; null when it has none.
		/// </summary>
		public virtual string GetTutorialName()
		{
			return null;
		}

		protected virtual void Awake()
		{
			readyForStart = false;
			SceneId = SceneManager.Instance.CurrentScene;
			SceneManager.Instance.SetDisposable(this);
			Tutorial.SetScenesDefineName(this);
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);
		}

		protected virtual void Start()
		{
			Prepare();
		}

		private void Prepare()
		{
			if (!preparing)
			{
				preparing = true;
				StartCoroutine(PrepareScene());
			}
		}

		private IEnumerator PrepareScene()
		{
			// The tutorial must exist before the scene fades in, because the fade reports the
			// scene's initialization to it.
			if (Tutorial.isAvailable)
			{
				StartCoroutine(Tutorial.StartTutorial());
			}

			yield return StartCoroutine(GameManager.Instance.InitializeGameData());
			while (!GameManager.Instance.IsInitializedGameData)
			{
				yield return null;
			}

			readyForStart = true;
		}

		protected virtual void Update()
		{
			if (!readyForStart || LoadingManager.Instance.IsShowLoading)
			{
				return;
			}

			if (Input.GetKeyDown(KeyCode.Escape) && SceneManager.Instance.IsEnabledBackKeyEvent())
			{
				// Open popups take the back key first; only with none open does the scene go back.
				if (SceneManager.Instance.GetBackKeyActionCount() > 0)
				{
					SceneManager.Instance.CallBackKeyActionEvent();
				}
				else
				{
					PressBackButton();
				}
			}
		}

		/// <summary>
		/// Whether the scene takes more than one touch at a time.
		/// </summary>
		public bool MultiTouchEnable
		{
			get { return Input.multiTouchEnabled; }
			set { Input.multiTouchEnabled = value; }
		}

		/// <summary>
		/// The next back press runs the action (and forgets it) instead of leaving the scene.
		/// </summary>
		public void PushBackButtonEvent(Action _action)
		{
			backButtonEvents.Push(_action);
		}

		/// <summary>
		/// Forgets the newest pushed action without running it, for a sub view closed another way.
		/// </summary>
		public void PopBackButtonEvent()
		{
			if (backButtonEvents.Count > 0)
			{
				backButtonEvents.Pop();
			}
		}

		/// <summary>
		/// Runs the newest pushed action if there is one; otherwise goes back to the previous
		/// scene, or home when there is none.
		/// </summary>
		public virtual void PressBackButton()
		{
			if (backButtonEvents.Count > 0)
			{
				Action action = backButtonEvents.Pop();
				if (action != null)
				{
					action();
				}
				return;
			}

			if (!SceneManager.Instance.BackScene() && SceneManager.Instance.CurrentScene != SceneManager.SceneId.HOME)
			{
				SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
			}
		}

		/// <summary>
		/// Called by SceneManager when the scene is left.
		/// </summary>
		public virtual void Dispose()
		{
			readyForStart = false;
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
		}

		/// <summary>
		/// When the player has levelled up since the last check, shows the level-up view and
		/// returns true.
		/// </summary>
		public bool CheckAndShowPlayerLevelup()
		{
			Player player = GameManager.GetPlayer();
			if (player == null || !player.isLevelup)
			{
				return false;
			}

			if (prefabLevelUpPlayer != null)
			{
				GameObject root = GameObject.Find(POPUP_ROOT_PATH);
				if (root == null)
				{
					root = GameObject.Find(UI_ROOT_PATH);
				}

				LevelUpPlayerUIView view = Instantiate(prefabLevelUpPlayer);
				view.transform.SetParent((root != null) ? root.transform : transform, false);
				view.Initialize();
				view.StartAnimation();
			}

			// The view reads the level before the rise from the player's saved parameters, so
			// the level-up is marked as shown at once.
			player.ResetPrevLevel();
			return true;
		}

		/// <summary>
		/// Checks which features the player's progress has unlocked.
		/// </summary>
		public void CheckUnlockFeature()
		{
			GameManager.GetFeature().CheckUnlockFeatureAll();
		}
	}
}
