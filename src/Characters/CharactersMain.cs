/*
 * Runs the character screen. Awake starts the background load, fits the render camera (Update
 * refits it every frame) and launches Initialize. Initialize waits for readiness, quest text, a
 * character holder refresh and the icon bundle. It then either restores the last view from the
 * RestoreData that Dispose stored, or just signals ready. Listener GameObjects in
 * notifyGameObjects get ready, select and dispose events through ExecuteEvents. Dispose and
 * Initialize must agree on the CHARACTER_LIST scene id and on -1 meaning no item wizard.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SagaTutorials = Saga.Tutorials;

namespace Saga.Characters
{
	public class CharactersMain : SceneMainBase, IDisposable
	{
		public		interface	ISelectListener : IEventSystemHandler
		{
			void OnSelect(int _characterId);
		}

		public		interface	IReadyListener : IEventSystemHandler
		{
			void OnReady(CharactersMain _mainScript);
		}

		public interface IDisposeListener : IEventSystemHandler
		{
			void OnDispose(int _characterId);
		}

		/// <summary>
		/// Snapshot written by Dispose and read back by the next Initialize; an orbIdx of -1
		/// (DISABLED_ITEM_WIZARD) means no wizard was open.
		/// </summary>
		private		class		RestoreData
		{
			public	RestoreData(int _charaId, int _equipNum, List<int> _combinesId, CharactersViewState.ViewState _viewState)
			{
				characterId		= _charaId;
				orbIdx			= _equipNum;
				combinesId		= _combinesId;
				viewState		= _viewState;
			}

			public	int		characterId		{ get; private set; }
			public	int		orbIdx			{ get; private set; }
			public	List<int>	combinesId	{ get; private set; }
			public	CharactersViewState.ViewState viewState	{ get; private set; }
		}

		[SerializeField] ItemWizard			itemWizardForResore;
		[SerializeField] CharactersViewState viewStateForRestore;
		[SerializeField] Image						background;
		[SerializeField] Image						backgroundOrb;
		[SerializeField] EquipmentsUIView equipmentsUIView;

		public List<GameObject>					notifyGameObjects	= new List<GameObject> ();

		private HashSet<CharacterRawIcon>		characterIcons		= new HashSet<CharacterRawIcon> ();

		private bool isCharacterIconLoaded;

		public int currentCharacterId		{ get; private set; }
		public int currentSlotNum				{ get; private set; }

		GameObject UIRoot;

		public CharactersViewState.ViewState	viewState;

		public GameObject		 					characterRenderCamera;
		public GameObject								characterRenderTexture;

		private	const	int		DISABLED_ITEM_WIZARD	= -1;

		public	bool		isInitialized { get; private set; }

		public bool ReadyForStart
		{
			get { return readyForStart; }
			// The setter discards its value, so ReadyForStart always reports the readyForStart
			// field.
			set { }
		}

		public event System.Action restoredAction;

		public override string GetTutorialName()
		{
			return "characters";
		}

		private void UpdateCharacterRenderCamera()
		{
			var camera = characterRenderCamera.GetComponent<Camera> ();
			var offCenter = characterRenderCamera.GetComponent<CameraOffCenter> ();

			var canvasRectTransform = characterRenderTexture.transform as RectTransform;
			var characterRenderTextureUI = characterRenderTexture.GetComponent<RawImage> ();

			// The camera renders only while the texture object is active and its alpha is above
			// one half.
			var isEnabled = characterRenderTexture.activeSelf && 0.5f < characterRenderTextureUI.color.a;
			if (camera.enabled != isEnabled) {
				camera.enabled = isEnabled;
			}

			// Everything is laid out in a 1280-wide reference space; for a 16:9 aspect,
			// base_height is 1280 / 1.777… = 720.
			var base_width = 1280f;
			var base_height = base_width * (1f / camera.aspect);

			camera.fieldOfView = 45f;

			// The near-plane height taken at 45 degrees is scaled by base_height / 1280 (0.5625 at
			// 16:9), and the field of view is recomputed from that height.
			var clipHeight = camera.GetNearClipPlaneHeight();
			clipHeight = clipHeight * base_height / 1280f;

			camera.SetFieldOfViewWithNearClipPlaneHeight (clipHeight);

			// The off-center projection uses the same reference size and shifts by the texture's
			// anchored position, so the rendered character follows the UI element.
			offCenter.screenWidth = base_width;
			offCenter.screenHeight = base_height;
			offCenter.screenOffsetX = canvasRectTransform.anchoredPosition.x;
			offCenter.screenOffsetY = canvasRectTransform.anchoredPosition.y;
		}

		protected override void Awake()
		{
			base.Awake ();

			UIRoot = GameObject.Find("UIRoot");

			var bgPath = "Additional/Images/Backgrounds/bg_chara_detail";
			// The sprite is assigned only if the Image still exists when the bundle callback
			// fires; full white alpha makes the background visible.
			Singleton<ResourceManager>.Instance.GetAssetBundle(bgPath, AssetType.SPRITE, false, (UnityEngine.Object _res) => 
				{
					if(background != null)
					{
						background.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(bgPath);
						background.color = new Color (1f, 1f, 1f, 1f);
					}
				}, false);

			UpdateCharacterRenderCamera ();

			// isInitialized stays false until the last step of Initialize.
			isInitialized = false;
			StartCoroutine(Initialize());
		}

		protected override void Update ()
		{
			base.Update ();
			UpdateCharacterRenderCamera ();
		}

		IEnumerator Initialize()
		{
			while(!readyForStart)
			{
				yield return null;
			}

			I18n.Instance.Load("quest_data");
			while (!I18n.Instance.IsLoaded("quest_data"))
			{
				yield return null;
			}

			yield return UptodateCharacterHolder();

			// During the tutorial the preset character replaces whatever id was current.
			if(SagaTutorials.Tutorial.isAvailable)
			{
				currentCharacterId = SagaTutorials.Tutorial.CharacterPresetId;
			}

			if(equipmentsUIView != null)
			{
				equipmentsUIView.SetImages();

				if(!equipmentsUIView.IsImageLoaded)
				{
					// 装備イメージのロードを待つ
					yield return null;
				}
			}
      
			// The flag is cleared before the request because the load callback sets it to true,
			// and the wait loop below polls it.
			isCharacterIconLoaded = false;
			// キャラのアイコン画像をロードを依頼
			LoadCharactersIcon();

			while(!isCharacterIconLoaded)
			{
				yield return null;
			}


			// Without the equipment_preset feature, currentSlotNum keeps its default of 0 and no
			// preset is applied.
			if(GameManager.GetFeature().IsOpened("equipment_preset"))
			{
				currentSlotNum = GameManager.Instance.equipmentPresetHolder.GetCharacterSceneCurrentSlotNumber();
				GameManager.Instance.equipmentPresetHolder.ChangePreset(currentSlotNum);
			}

			// A missing snapshot or a characterId of 0 counts as nothing to restore.
			var restoreData = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.CHARACTER_LIST) as RestoreData;
			if(restoreData != null && restoreData.characterId != 0)
			{
				currentCharacterId = restoreData.characterId;

				if(SagaTutorials.Tutorial.isAvailable)
				{
					currentCharacterId = SagaTutorials.Tutorial.CharacterPresetId;
				}

				var chara = GameManager.Instance.charactersHolder.Get(currentCharacterId);
				var orbIdx = restoreData.orbIdx;
				// Listeners are notified before the view is rebuilt, on both branches, exactly
				// once.
				NotifyReady();
				if(restoreData.viewState == CharactersViewState.ViewState.ORB)
				{
					viewStateForRestore.OnPressOrb(false);

					// The wizard is reopened only when an orb index was saved; its left content
					// must finish before the saved combine ids are loaded into the right side.
					if(restoreData.orbIdx != DISABLED_ITEM_WIZARD)
					{
						var UIPos = viewStateForRestore.GetOrbViewForRestore ();
						itemWizardForResore.AsyncCreateWizard (
							GameManager.Instance.itemHolder.Get (chara.GetOrbId (orbIdx)), 
							chara, orbIdx, UIPos);
			 
						while (itemWizardForResore.createState != ItemWizard.ContentLoadingState.LEFT_CREATED) {
							yield return null;
						}

						if (restoreData.combinesId.Count != 0) {
							itemWizardForResore.AsyncCreateRightContent (restoreData.combinesId);
							while (itemWizardForResore.createState != ItemWizard.ContentLoadingState.RIGHT_CREATED) {
								yield return null;
							}
						}
					}
				}
        else if(restoreData.viewState == CharactersViewState.ViewState.EQUIPMENT)
				{
          viewStateForRestore.OnPressEquip(true);
				}

				// restoredAction fires at most once and only on the restore path; it is cleared
				// after the call.
				if (restoredAction != null)
				{
					restoredAction();
					restoredAction = null;
				}
			}
			else
			{
				NotifyReady();
			}

			SoundPlayer.Instance.SetBGM(SoundPlayer.BGM.HOME);

			// Waits until no registered icon is loading; an empty set passes at once.
			while(!FinishSetCharactersIcon())
			{
				yield return null;
			}

			isInitialized = true;
			// Fade-in happens only after isInitialized is set.
			LoadingManager.Instance.FadeIn(0.2f, false);
		}

		/// <summary>
		/// Starts a holder refresh and yields each frame until it stops waiting.
		/// </summary>
		private IEnumerator UptodateCharacterHolder()
		{
			var characterHolder = GameManager.Instance.charactersHolder;
			characterHolder.UptodateHolder();
			while (characterHolder.IsWaiting)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Persisting the slot lets the next Initialize read it back through
		/// GetCharacterSceneCurrentSlotNumber.
		/// </summary>
		public void SetSlotNumber(int _slotNum)
		{
			currentSlotNum = _slotNum;
			GameManager.Instance.equipmentPresetHolder.ChangePreset(currentSlotNum);
			GameManager.Instance.equipmentPresetHolder.SaveCharacterSceneCurrentSlotNumber(currentSlotNum);
		}

		/// <summary>
		/// Stops at the first icon still loading; returns true when the set is empty.
		/// </summary>
		private bool FinishSetCharactersIcon()
		{
			var res = true;
			foreach(var element in characterIcons)
			{
				if(element.isLoading)
				{
					res = false;
					break;
				}
			}

			return res;
		}

		/// <summary>
		/// Being a HashSet, adding the same icon twice keeps one entry.
		/// </summary>
		public void AddActiveCharacterIcon(CharacterRawIcon _icon)
		{
			characterIcons.Add (_icon);
		}

		/// <summary>
		/// One icon path per character is gathered into a single bundle request; Dictionary.Add
		/// throws if two characters share an icon path.
		/// </summary>
		private void LoadCharactersIcon()
		{
			var array = GameManager.Instance.charactersHolder.Gets().Values;
			Dictionary<string, AssetType> loadDataBases = new Dictionary<string, AssetType>();
			foreach (var obj in array)
			{
				var chara = obj as Character;
				loadDataBases.Add(Character.GetIconPath(chara), AssetType.SPRITE);
			}
            
			Singleton<ResourceManager>.Instance.GetAssetBundle(
				loadDataBases, 
				false, 
				_pathes => {isCharacterIconLoaded = true; }, 
				true);
		}

		public void SetCharacterId(int _characterId)
		{
			currentCharacterId = _characterId;
			NotifySelect();
		}

		/// <summary>
		/// The orb index stays -1 unless the wizard has created content, so an unopened wizard is
		/// not restored.
		/// </summary>
		public override void Dispose ()
		{

			var equipOrbIndex = -1;
			if (itemWizardForResore.createState != ItemWizard.ContentLoadingState.NONE) 
			{
				equipOrbIndex = itemWizardForResore.orbIndex;
			}

			var restoreData = new RestoreData(currentCharacterId, equipOrbIndex, itemWizardForResore.GetCombinesList (), viewState);
			SceneManager.Instance.StoreSceneData(SceneManager.SceneId.CHARACTER_LIST, restoreData );

			// Listeners get the current id before the base class disposes.
			NotifyDispose();

			base.Dispose ();
		}
  
		/// <summary>
		/// ExecuteEvents calls every component implementing the interface on each object; objects
		/// without one are skipped.
		/// </summary>
		private void NotifyReady()
		{
			for (int i = 0; i < notifyGameObjects.Count; i++)
			{
				var notify = notifyGameObjects [i];
				ExecuteEvents.Execute<IReadyListener>
				(notify, null,
					(_tar, data) =>
					{
						_tar.OnReady(this);
					});
			}
		}

		private void NotifySelect()
		{
			for (int i = 0; i < notifyGameObjects.Count; i++)
			{
				var notify = notifyGameObjects [i];
				ExecuteEvents.Execute<ISelectListener>
				(notify, null,
					(_tar, data) =>
					{
					_tar.OnSelect(currentCharacterId);
                    });
			}
		}

		private void NotifyDispose()
		{
			for (var i = 0; i < notifyGameObjects.Count; i++)
			{
				var notify = notifyGameObjects [i];
				ExecuteEvents.Execute<IDisposeListener>
				(notify, null,
					(_tar, data) =>
					{
					_tar.OnDispose(currentCharacterId);
                    });
			}
		}

		/// <summary>
		/// The blacksmith scene is loaded with no scene data passed.
		/// </summary>
		public void JumpToBlackSmith()
		{
			SceneManager.Instance.LoadScene(SceneManager.SceneId.BLACKSMITH, null);
		}
	}
}
