/*
 * Drives the tower event screen. It builds the background, title, tower outline gauge, floor icons
 * joined by roads, the player's character marker and the treasure slots. Player taps become
 * requests through the TowerMain reference `main`. Initialize starts a coroutine that begins
 * several asset-bundle loads at once, waits for the tower sprite atlas before anything reads from
 * it, and waits for the rest before finishing. Objects created for the map are kept in mapObjects
 * and mapFloorObjects, so each rebuild destroys the previous set. Which party formation component
 * to drive is decided once in Awake, and later methods branch on that choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Saga
{
	public class TowerUIView : MonoBehaviour
	{
		/// <summary>
		/// Source of tower state (`main.tower`) and of the coroutines that perform server requests;
		/// most methods read from it after yielding on one of its calls.
		/// </summary>
		[SerializeField] private TowerMain main;
		[SerializeField] private Image backgroundImage;
		[SerializeField] private Text titleText;
		[SerializeField] private GameObject enemyParamRate;
		[SerializeField] private Text enemyParamRateText;
		[SerializeField] private Button retryButton;
		[SerializeField] private Text retryButtonTextEnabled;
		[SerializeField] private Text retryButtonTextDisabled;
		[SerializeField] private Text retryRemainTimeText;
		[SerializeField] private FloorDetailUIView floorDetail;
		/// <summary>
		/// Serialized formation panel; when it is present, isUsingPartyFormation2 becomes true in
		/// Awake and partyFormation1 stays null.
		/// </summary>
		[SerializeField] private PartyFormation2 partyFormation;
        /// <summary>
        /// Fallback formation found under UIRoot in Awake; it is used only when
        /// isUsingPartyFormation2 is false.
        /// </summary>
        private PartyFormation partyFormation1;
        private bool isUsingPartyFormation2 = false;

		[SerializeField] private GameObject floorsRoot;
		[SerializeField] private FloorIcon floorIconPrefab;
		[SerializeField] private GameObject roadRoot;
		[SerializeField] private GameObject roadIconPrefab;
		
		[SerializeField] private Camera characterRenderCamera;
		[SerializeField] private GameObject characterImagePrefab;
		/// <summary>
		/// Live marker instance. It is also listed in mapObjects, so a re-initialization destroys
		/// it; Unity's overloaded null check then reports null, and PlacementMapIconProcess creates
		/// a new one instead of animating it.
		/// </summary>
		private GameObject characterImage;
		/// <summary>
		/// Seconds MoveCharacterImage takes to slide the marker from one floor to the next.
		/// </summary>
		[SerializeField] private float characterImageMoveTime = 1.2f;
		private QuestMapCharacterController characterController;

		[SerializeField] private TreasureGetEffect treasureGetEffectPrefab;
		/// <summary>
		/// Treasure-get effect currently on screen. The slot-treasure open and remove paths close
		/// it and clear this field.
		/// </summary>
		[HideInInspector] public TreasureGetEffect treasureGetEffect;

		[SerializeField] private GameObject towerOutlineLayer;
		private TowerOutline towerOutlinePrefab;
		/// <summary>
		/// Sprites from the tower resource atlas, keyed by sprite name. GetResourceSprite reads
		/// them for the gauge, road, floor icons and reward button.
		/// </summary>
		private Dictionary<string, Sprite> towerResourceSprites;

		[SerializeField] private Image ImgShopButton;
		[SerializeField] private Image ImgRewardButton;

		[SerializeField] private GameObject GoGetTreasure;

		/// <summary>
		/// One view per treasure slot, indexed by Tower.Treasure.Slot; slot numbers at or beyond
		/// Count are ignored by SetTreasureInSlot.
		/// </summary>
		[SerializeField] private List<TowerTreasureSlotUIView> SlotTreasures = new List<TowerTreasureSlotUIView>();
		private TowerOpenTreasurePopup towerOpenTreasurePopup;

		/// <summary>
		/// Holds the running retry-timer loop so that repeated Initialize calls start it only once.
		/// </summary>
		private IEnumerator updateRetryTimeButtonTask;

		/// <summary>
		/// Localized tower name, set in InitializeProcess and reused to build later titles.
		/// </summary>
		private string towerName;

		public const int INFINITY_AREA_INDEX = 11;

		/// <summary>
		/// Chooses which formation component to drive. The character controller is created only
		/// once, because Awake and this null check both guard it.
		/// </summary>
		private void Awake ()
		{
			if(characterController == null){
				characterController = new QuestMapCharacterController();
				characterController.SetMain(main, characterRenderCamera);
			}
            if(partyFormation!= null && partyFormation.GetComponent<PartyFormation2>() != null)
            {
                isUsingPartyFormation2 = true;
            }
            else
            {
                isUsingPartyFormation2 = false;
                // Assumes the scene has a UIRoot object with a child named PartyFormation carrying
                // a PartyFormation component; otherwise these lookups fail with a null reference.
                GameObject ui = GameObject.Find("UIRoot");
                Transform bg = ui.transform.Find("PartyFormation");
                partyFormation1 = bg.gameObject.GetComponent<PartyFormation>(); 
            }
		}

		/// <summary>
		/// Hides the formation and floor detail panels, then runs the build coroutine; callers such
		/// as RetryTowerProcess and GetRewardProcess yield on the returned Coroutine to wait for
		/// the whole rebuild.
		/// </summary>
		public Coroutine Initialize(Tower _tower, bool _updateFloorLayer = true)
		{
            if (!isUsingPartyFormation2)
            {
                partyFormation1.gameObject.SetActive(false);
            }
			floorDetail.gameObject.SetActive(false);
			return StartCoroutine(InitializeProcess(_tower, _updateFloorLayer));
		}

		private List<GameObject> mapObjects = new List<GameObject>();
		/// <summary>
		/// Order matters: the atlas wait comes before the outline and floor icons because both call
		/// GetResourceSprite, while the background, shop icon and formation are awaited only at the
		/// end so their loads overlap the rest of the build.
		/// </summary>
		private IEnumerator InitializeProcess(Tower _tower, bool _updateFloorLayer){
			// Clears effects and the character marker left by the previous build, so
			// re-initializing does not stack duplicates.
			for(int i = 0; i < mapObjects.Count; i ++)
			{
				DestroyImmediate(mapObjects[i]);
			}
			mapObjects.Clear();

            main.SetTowerPartyStoreData();
            if (isUsingPartyFormation2)
            {
                partyFormation.Initialize();
            }
            else
            {
                partyFormation1.gameObject.SetActive(true);
            }

			var isBackgroundLoaded = false;
			// Each of the three branches below sets isBackgroundLoaded: a missing asset leaves the
			// current sprite, a loaded bundle is fetched at once, and otherwise the async callback
			// assigns it.
			var spritePath = "Additional/Images/Backgrounds/bg_" + _tower.MapId;
			if(!ResourceManager.Instance.IsExist(spritePath))
			{
				isBackgroundLoaded = true;
			}
			else if(ResourceManager.Instance.GetLoadingState(spritePath) == Frog.AssetBundles.AssetBundleManager.LoadingState.LOADED)
			{
				backgroundImage.sprite = ResourceManager.Instance.Fetch<Sprite>(spritePath);
				isBackgroundLoaded = true;
			}
			else
			{
				ResourceManager.Instance.GetAssetBundle(spritePath,
					AssetType.SPRITE,
					false,
					_res =>
					{
						// The flag is set before the guard so the final wait loop still ends when
						// the view was destroyed or the load returned nothing.
						isBackgroundLoaded = true;
						if (this == null
							|| backgroundImage == null
							|| _res == null)
						{
							return;
						}
						backgroundImage.sprite = _res as Sprite;
					});
			}

			var isResourceAtlasLoaded = false;
			// TowerType is formatted to two digits, e.g. TowerType 3 gives "tower_resource_03".
			var resourceAtlasName = string.Format("tower_resource_{0:d2}", _tower.TowerType);
			var resourceAtlasPath = I18n.GetI18nPath("Localized/{LCID}/") + "UI/Tower/Res/" + resourceAtlasName;
			// Once filled, the dictionary is reused by every later Initialize call whatever
			// _tower.TowerType is, and no load is started.
			if (towerResourceSprites != null && towerResourceSprites.Count > 0)
			{
				isResourceAtlasLoaded = true;
			}
			else if(!ResourceManager.Instance.IsExist(resourceAtlasPath))
			{
				isResourceAtlasLoaded = true;
			}
			else if(ResourceManager.Instance.GetLoadingState(resourceAtlasPath) == Frog.AssetBundles.AssetBundleManager.LoadingState.LOADED)
			{
				towerResourceSprites = new Dictionary<string, Sprite>();
				var loadedSprites = ResourceManager.Instance.FetchWithSubAssets<Sprite>(resourceAtlasPath, resourceAtlasName);
				for(int i = 0; i < loadedSprites.Length; i ++)
				{
					var img = (Sprite)loadedSprites[i];
					if (img == null)
					{
						continue;
					}
					// Dictionary.Add throws ArgumentException if two sprites in the atlas share a
					// name.
					towerResourceSprites.Add(img.name, img);
				}
				isResourceAtlasLoaded = true;
			}
			else
			{
				ResourceManager.Instance.GetAssetBundle(resourceAtlasPath,
					AssetType.SPRITESHEET,
					true,
					_res =>
					{

						towerResourceSprites = new Dictionary<string, Sprite>();
						var sprites = ResourceManager.Instance.FetchWithSubAssets<Sprite>(resourceAtlasPath, resourceAtlasName);
						for(int i = 0; i < sprites.Length; i ++)
						{
							var img = (Sprite)sprites[i];
							if (img == null)
							{
								continue;
							}
							towerResourceSprites.Add(img.name, img);
						}
						isResourceAtlasLoaded = true;
					});
			}
			var shopIconAtlasPath = "Additional/Images/icon_shop";
			var stopIconAtlasName = "icon_shop";
			var isShopIconLoaded = false;
			// The shop icon is always requested; isShopIconLoaded is set even when no sprite
			// matches ShopIconName, so the button then keeps its current sprite.
			ResourceManager.Instance.GetAssetBundle(shopIconAtlasPath,
				AssetType.SPRITESHEET,
				false,
				_paths =>
				{
					var res = ResourceManager.Instance.FetchWithSubAssets<Sprite>(shopIconAtlasPath, stopIconAtlasName);
					if (res != null)
					{
						var sp = Array.Find<UnityEngine.Object>(res, image => image.name == _tower.ShopIconName) as Sprite;
						if (sp != null)
						{
							ImgShopButton.color = new UnityEngine.Color(192f, 192f, 192f, 255f);
							ImgShopButton.sprite = sp;
						}
					}
					isShopIconLoaded = true;
				});

			// A background effect is added only when EffectId is positive and its prefab exists.
			if(_tower.EffectId > 0){
				var bgPath = "Additional/Effects/EF_UI/Prefab/EF_UI_bg_" + _tower.EffectId;
				if (ResourceManager.Instance.IsExist(bgPath))
				{
					if (ResourceManager.Instance.GetLoadingState(bgPath) == Frog.AssetBundles.AssetBundleManager.LoadingState.LOADED)
					{
						var eff = Instantiate<GameObject>(ResourceManager.Instance.Fetch<GameObject>(bgPath));
						mapObjects.Add(eff);
						Transform t = eff.transform;
						// Placed as the first child so it renders behind the rest of the view, and
						// listed in mapObjects so the next build destroys it. The inactive/active
						// toggle makes Unity run its OnDisable and OnEnable again.
						t.SetParent(this.transform, false);
						t.SetAsFirstSibling();
						t.position = new Vector3(0.0f, 0.0f, 5.0f);
						eff.SetActive(false);
						eff.SetActive(true);
					}
					else
					{
						ResourceManager.Instance.GetAssetBundle(bgPath,
							AssetType.COMMON,
							false,
							_res =>
							{
								if (this == null
									|| this.gameObject == null
									|| _res == null)
								{
									return;
								}

								var eff = Instantiate<GameObject>(_res as GameObject);
								mapObjects.Add(eff);
								Transform t = eff.transform;
								t.SetParent(this.transform, false);
								t.SetAsFirstSibling();
								t.position = new Vector3(0.0f, 0.0f, 5.0f);
								eff.SetActive(false);
								eff.SetActive(true);
							});
					}
				}
			}
			while(!isResourceAtlasLoaded)
			{
				yield return null;
			}


			// The title prefers a tower-specific key and falls back to the generic one; {0} takes
			// the tower name and {1} takes AreaIndex.
			towerName = I18n.Instance.t("tower_name_" + _tower.TowerId, "towerDatas");

			if (I18n.Instance.ContainsKey("tower_area_title_" + _tower.TowerId, "towerDatas"))
			{
				titleText.text = I18n.Instance.t("tower_area_title_" + _tower.TowerId, "towerDatas")
					.Replace("{0}", towerName)
					.Replace("{1}", _tower.AreaIndex.ToString());
			}
			else
			{
				titleText.text = I18n.Instance.t("tower_area_title", "tower")
					.Replace("{0}", towerName)
					.Replace("{1}", _tower.AreaIndex.ToString());
			}

			// A rate of 0 hides the enemy-status badge; any other value is shown through the
			// enemy_status_rate_up text.
			if(_tower.StatusRevisionRate == 0)
			{
				enemyParamRate.SetActive(false);
				enemyParamRateText.text = string.Empty;
			}
			else
			{
				enemyParamRate.SetActive(true);
				enemyParamRateText.text = I18n.Instance.t("enemy_status_rate_up", "tower")
					.Replace("{0}", _tower.StatusRevisionRate.ToString());
			}

			// Preloads the area-clear bundle so GetRewardProcess can later fetch the prefab
			// without waiting.
			yield return LoadAreaClearEffect(_tower);
			yield return PlacementTowerOutline(_tower);

			// With _updateFloorLayer false, the floor icons, roads and character marker from the
			// previous build stay as they are.
			if (_updateFloorLayer)
			{
				yield return PlacementMapIcon(_tower.GetFloorData());
			}

			if (updateRetryTimeButtonTask == null)
			{
				updateRetryTimeButtonTask = UpdateRetryTimeButton();
				StartCoroutine(updateRetryTimeButtonTask);
			}

			var slotTreasureDatas = this.main.tower.GetTreasuresInSlots();
			var maxSlotNum = this.SlotTreasures.Count;
			
			// Restores every slotted treasure as an initial set-up (the true argument), one view
			// per reported slot.
			for (int i = 0; i < slotTreasureDatas.Count; i++)
			{
				var data = slotTreasureDatas[i];
				SetTreasureInSlot(true, data);
			}
            if (!isUsingPartyFormation2)
            {
                // The fallback formation was made active earlier so it could initialize; this
                // waits for that, the background and the shop icon together.
                while (!(partyFormation1.IsInitialized && isBackgroundLoaded && isShopIconLoaded))
                {
                    yield return null;
                }
            }
            else
            {
                while (!(partyFormation.IsInitialized && isBackgroundLoaded && isShopIconLoaded))
                {
                    yield return null;
                }
            }

			// Requires the atlas to have loaded and to contain this name, because the dictionary
			// indexer throws otherwise.
			this.ImgRewardButton.sprite = this.GetResourceSprite("icon_right_reward");

            if (!isUsingPartyFormation2)
            {
                partyFormation1.gameObject.SetActive(false);
            }
        }

		/// <summary>
		/// Plain dictionary lookup: it throws KeyNotFoundException for an unknown name and a null
		/// reference if the atlas was never loaded.
		/// </summary>
		private Sprite GetResourceSprite(string name)
		{
			return this.towerResourceSprites[name];
		}

		/// <summary>
		/// Binds a treasure to its slot view; when the view reports a tap, the open path starts
		/// with the view's pay flag as the instant-open choice and with no follow-up action.
		/// </summary>
		private void SetTreasureInSlot(bool _isInit, Tower.Treasure _treasureData)
		{
			if (_treasureData.Slot >= this.SlotTreasures.Count)
			{
				return;
			}
			var view = this.SlotTreasures[_treasureData.Slot];
			if (view == null)
			{
				return;
			}
			view.SetTreasure(_isInit, _treasureData, (_needPayForOpen) =>
			{
				this.SlotTreasureOpen(_needPayForOpen, _treasureData, null);
			});
		}

		/// <summary>
		/// Plays the effect for a newly won treasure. When it finishes, a full set of slots leads
		/// to the choice popup; otherwise the treasure goes into its slot as a non-initial
		/// addition.
		/// </summary>
		public void ShowSlotTreasureGet()
		{
			this.treasureGetEffect = UnityEngine.Object.Instantiate<TreasureGetEffect>(this.treasureGetEffectPrefab);
			this.treasureGetEffect.Initialize(this.main.tower.GetNewSlotTreasure(), this.GoGetTreasure.transform, () =>
			{
				if (this.main.tower.HasMaxSlotTreasure())
				{
					this.ShowSlotTreasureDealWithPopup();
				}
				else
				{
					this.treasureGetEffect.CloseWithAddTreasure(_treasureData =>
					{
						this.SetTreasureInSlot(false, _treasureData);
					});
				}
			});
		}

		/// <summary>
		/// Makes the player either pay to open the new treasure now or discard it. Any cancel
		/// (_isOk false) from either path shows this popup again, so it stays until one action
		/// completes.
		/// </summary>
		private void ShowSlotTreasureDealWithPopup()
		{
			this.towerOpenTreasurePopup = TowerOpenTreasurePopup.Show(760, 560);
			this.towerOpenTreasurePopup.transform.SetParent(this.transform, false);
			this.towerOpenTreasurePopup.SetContents(
				this.main.tower.GetNewSlotTreasure(),
				(_treasureData, _isInstant) =>
				{
					if (_isInstant)
					{
						this.SlotTreasureOpen(true, _treasureData, (_isOk) =>
						{
							if (!_isOk) this.ShowSlotTreasureDealWithPopup();
						});
					}
					else
					{
						this.SlotTreasureRemove(_treasureData.SequenceId, (_isOk) =>
						{
							if (!_isOk) this.ShowSlotTreasureDealWithPopup();
						});
					}
				});
		}

		private bool HasMaxEquipments()
		{
			// Counts as full when the held count has reached or passed equipmentMax, e.g. 300 held
			// with a max of 300.
			return GameManager.Instance.equipmentHolder.Gets().Count >= GameManager.GetPlayer().equipmentMax;
		}

		/// <summary>
		/// Shared flag set while a popup from ShowTowerConfirmPopup is open; the open and remove
		/// coroutines poll it to wait for the answer, so only one such popup can be tracked at a
		/// time.
		/// </summary>
		private bool isWatingForConfirmPopup;
		private void ShowTowerConfirmPopup(string _txtExplaign, Tower.Treasure _treasureData, UnityEngine.Events.UnityAction<bool> _onAction)
		{
			this.isWatingForConfirmPopup = true;
			var confirmPopup = TowerConfirmPopup.Show(500, 300);
			confirmPopup.SetContents(_txtExplaign, _treasureData, (_isOk) =>
			{
				this.isWatingForConfirmPopup = false;
				_onAction.Invoke(_isOk);
			});
			confirmPopup.transform.SetParent(this.transform, false);
		}

		private void ShowTowerConfirmPopup(string _txtExplaign, UnityEngine.Events.UnityAction<bool> _onAction)
		{
			this.ShowTowerConfirmPopup(_txtExplaign, null, _onAction);
		}

		/// <summary>
		/// Starts the open flow; the third argument is passed on as the process's _onConfirmAction.
		/// </summary>
		private Coroutine SlotTreasureOpen(bool _isInstant, Tower.Treasure _treasure, UnityEngine.Events.UnityAction<bool> _onCancelAction)
		{
			return this.StartCoroutine(this.SlotTreasureOpenProcess(_isInstant, _treasure, _onCancelAction));
		}

		/// <summary>
		/// Checks run in order: gems (instant only), equipment capacity, instant-open confirmation.
		/// Only after all pass is the server request made, the slot or effect cleared, and the
		/// rewards shown. _onConfirmAction receives false on every cancel so the caller can reopen
		/// its popup.
		/// </summary>
		private IEnumerator SlotTreasureOpenProcess(bool _isInstant, Tower.Treasure _treasureData, UnityEngine.Events.UnityAction<bool> _onConfirmAction)
		{
			if (_isInstant)
			{
				var playerGem = GameManager.GetPlayer().gem;
				var payGem = _treasureData.GetUnlockPayGem();
				// Too few gems: OK opens the purchase UI without calling _onConfirmAction, and the
				// coroutine ends at once without waiting for the popup.
				if (playerGem < payGem)
				{
					this.ShowTowerConfirmPopup(I18n.Instance.t("confirm_purchase_gem", string.Empty), (_isOk) =>
					{
						if (_isOk)
						{
							PaymentManager.Instance.ShowUI(this.transform);
						}
						else
						{
							if (_onConfirmAction != null) _onConfirmAction(_isOk);
						}
					});
					yield break;
				}
			}

			// Full inventory: OK leaves for the blacksmith scene, cancel reports false; this
			// branch waits on the shared flag before ending.
			if (HasMaxEquipments())
			{
				this.ShowTowerConfirmPopup(I18n.Instance.t("message_limit_equipment", string.Empty), (_isOk) =>
				{
					if(_isOk)
					{
						SceneManager.Instance.LoadScene(SceneManager.SceneId.BLACKSMITH, null);
					}
					else
					{
						if (_onConfirmAction != null) _onConfirmAction(_isOk);
					}
				});
				while (this.isWatingForConfirmPopup)
				{
					yield return null;
				}
				yield break;
			}
			
			if (_isInstant)
			{
				// Uses local flags instead of isWatingForConfirmPopup because this popup is shown
				// directly rather than through ShowTowerConfirmPopup.
				var isWating = true;
				var isOkFromConfirmPopup = false;
				var txtExplaign = _isInstant ? I18n.Instance.t("confirm_instant_open_treasure", "tower") : I18n.Instance.t("confirm_instant_open_treasure", "tower");
				var popup = TowerConfirmPopup.Show(500, 300);
				var isCountDownGem = this.main.tower.HasMaxSlotTreasure();
				popup.SetContents(txtExplaign, _treasureData, (_isOk) =>
					{
						isWating = false;
						isOkFromConfirmPopup = _isOk;
						if (_onConfirmAction != null) _onConfirmAction(_isOk);
					});
				popup.transform.SetParent(this.transform, false);

				while (isWating)
				{
					yield return null;
				}

				if (!isOkFromConfirmPopup) yield break;
			}

			LoadingManager.Instance.ShowLoading(1.0f);
			if (_isInstant)
			{
				yield return this.main.SlotTreasureInstantOpen(_treasureData.SequenceId);
			}
			else
			{
				yield return this.main.SlotTreasureOpen(_treasureData.SequenceId);
			}
			LoadingManager.Instance.HideLoading();

			// A treasure not yet displayed in a slot is the one shown by the get effect, so that
			// effect is closed; otherwise the slot view is emptied.
			if (!_treasureData.IsDisplayed)
			{
				if (this.treasureGetEffect != null)
				{
					this.treasureGetEffect.Close();
					this.treasureGetEffect = null;
				}
			}
			else
			{
				var view = this.SlotTreasures[_treasureData.Slot];
				view.RemoveTreasure();
			}

			var reward = new QuestMap.StarReward();
			// Each entry of rewardsSlotTreasure must be a Dictionary<string, object>, or the cast
			// throws.
			for (int i = 0; i < this.main.tower.rewardsSlotTreasure.Count; i ++)
			{
				reward.AddReward((Dictionary<string, object>)this.main.tower.rewardsSlotTreasure[i]);
			}
			var ef = TresureBoxOpenEffect.Show(reward.rewards, _treasureData.GetRewardTreasurePrefabNum(), false, true);
		}

		private Coroutine SlotTreasureRemove(long _sequenceId, UnityEngine.Events.UnityAction<bool> _onConfirmAction)
		{
			return this.StartCoroutine(this.SlotTreasureRemoveProcess(_sequenceId, _onConfirmAction));
		}

		/// <summary>
		/// Asks for confirmation through the shared popup flag, then removes the treasure on the
		/// server and closes the get effect. It expects treasureGetEffect to be set, as it is when
		/// reached from ShowSlotTreasureDealWithPopup.
		/// </summary>
		private IEnumerator SlotTreasureRemoveProcess(long _sequenceId, UnityEngine.Events.UnityAction<bool> _onConfirmAction)
		{
			var isConfirmOk = false;
			this.ShowTowerConfirmPopup(I18n.Instance.t("confirm_giveup_slot_treasure", "tower"), (_isOk) =>
			{
				isConfirmOk = _isOk;
				if (_onConfirmAction != null) _onConfirmAction(_isOk);
			});
			while (this.isWatingForConfirmPopup)
			{
				yield return null;
			}

			if (!isConfirmOk) yield break;

			LoadingManager.Instance.ShowLoading(1.0f);
			yield return this.main.SlotTreasureRemove(_sequenceId);
			this.treasureGetEffect.Close();
			this.treasureGetEffect = null;
			LoadingManager.Instance.HideLoading();
		}

		public Coroutine LoadAreaClearEffect(Tower _tower)
		{
			return StartCoroutine(LoadAreaClearEffectProcess(_tower));
		}

		/// <summary>
		/// Only loads the bundle and waits; the prefab is instantiated later in GetRewardProcess.
		/// </summary>
		private IEnumerator LoadAreaClearEffectProcess(Tower _tower)
		{
			var prefabPath = string.Format("Additional/Tower/Res/areaclear_{0:d2}", _tower.TowerType);
			if (ResourceManager.Instance.IsExist(prefabPath))
			{
				var isWaitForLoading = true;
				ResourceManager.Instance.GetAssetBundle(prefabPath,
					AssetType.COMMON,
					false,
					_ab =>
					{
						isWaitForLoading = false;
					});
				while (isWaitForLoading)
				{
					yield return null;
				}
			}
		}

		public Coroutine PlacementTowerOutline(Tower _tower)
		{
			return StartCoroutine(PlacementTowerOutlineProcess(_tower));
		}

		/// <summary>
		/// Loads the outline for this TowerType, puts it under towerOutlineLayer and hands it the
		/// gauge sprites. The instance is not added to mapObjects, so InitializeProcess does not
		/// destroy it.
		/// </summary>
		private IEnumerator PlacementTowerOutlineProcess(Tower _tower)
		{
			var prefabPath = string.Format("Additional/Tower/Res/TowerOutline_{0:d2}", _tower.TowerType);
			if (ResourceManager.Instance.IsExist(prefabPath))
			{
				var isWaitForLoading = true;
				ResourceManager.Instance.GetAssetBundle(prefabPath,
					AssetType.COMMON,
					false,
					_ab =>
					{
						isWaitForLoading = false;
					});
				while (isWaitForLoading)
				{
					yield return null;
				}
				var prefab = Instantiate<GameObject>((GameObject)ResourceManager.Instance.Fetch(prefabPath));
				prefab.transform.SetParent(this.towerOutlineLayer.transform, false);
				this.towerOutlinePrefab = prefab.GetComponent<TowerOutline>();
				this.towerOutlinePrefab.SetContents(this.GetResourceSprite("img_tower_gage"), this.GetResourceSprite("img_gage_eff"), _tower);
			}
		}

		public Coroutine PlacementMapIcon(List<Tower.Floor> _floors)
		{
			return StartCoroutine(PlacementMapIconProcess(_floors));
		}

		private List<GameObject> mapFloorObjects = new List<GameObject>();
		/// <summary>
		/// Rebuilds the floor layer from _floors in list order: an icon per floor, a road from each
		/// floor to the next, the character marker on the current floor, and tap actions by floor
		/// Type. Returns only after characterController.ready is true.
		/// </summary>
		public IEnumerator PlacementMapIconProcess(List<Tower.Floor> _floors)
		{
			for(int i = 0; i < mapFloorObjects.Count; i ++)
			{
				DestroyImmediate(mapFloorObjects[i]);
			}
			mapFloorObjects.Clear();

			Tower.Floor prevFloorInfo = null;
			for (int i = 0; i < _floors.Count; i++)
			{
				var floor = _floors[i];
				var floorIcon = Instantiate<FloorIcon>(this.floorIconPrefab);
                floorIcon.Initialize(this.towerResourceSprites, floor, this.floorsRoot.transform);
				this.mapFloorObjects.Add (floorIcon.gameObject);

				//道挿入
				if(prevFloorInfo != null)
				{
					GameObject roadObject = (GameObject)Instantiate(this.roadIconPrefab);
					roadObject.GetComponent<Image>().sprite = this.GetResourceSprite("img_tower_road");
					// Roads join consecutive entries of _floors, so for n floors there are n - 1
					// roads.
					this.SetPrefabToRoad(roadObject, prevFloorInfo, floor);
				}
				prevFloorInfo = floor;

				if(floor.Current && this.characterImagePrefab != null)
				{
					// An iconId of 0 falls back to 10200101. For that value rarity is 10200101 /
					// 100 = 102001 and characterId is 10200101 % 102001 = 1.
					var iconId = GameManager.GetPlayer().iconId != 0 ? GameManager.GetPlayer().iconId : 10200101;
					var rarity = (int)(iconId/100);
					var characterId = iconId % rarity;
					// The character model is generated only while the controller is not ready, so
					// rebuilds reuse it.
					if(characterController != null && !characterController.ready)
					{
						characterController.GenerateCharacter(rarity, characterId);
					}
					if (this.characterImage == null)
					{
						// The first placement sets the marker 50 units below the floor directly;
						// later builds animate it there with MoveCharacterImage.
						this.characterImage = Instantiate(this.characterImagePrefab);
						this.mapObjects.Add(this.characterImage);
						this.characterImage.transform.SetParent(this.floorsRoot.transform, false);
						((RectTransform)this.characterImage.transform).anchoredPosition = new Vector2((float)floor.x, (float)floor.y - 50);
					}
					else
					{
						StartCoroutine(this.MoveCharacterImage(new Vector2(floor.x, floor.y - 50)));
					}
				}

				// Type 0 floors react only when current (battle detail). Type 1 floors claim the
				// reward when current and preview it when not yet cleared. Other floors get no tap
				// action.
				if (floor.Type == 0)
				{
					if (floor.Current)
					{
						floorIcon.SetClickAction(_floor =>
						{
							StartCoroutine(this.ShowTowerBattleDetailProcess());
							SoundPlayer.Instance.PlayButtonOK();
						});
					}
				}
				else if (floor.Type == 1)
				{
					if (floor.Current)
					{
						floorIcon.SetClickAction(_floor =>
						{
							StartCoroutine(this.GetRewardProcess());
							SoundPlayer.Instance.PlayButtonOK();
						});
					}
					else if (!floor.IsClear)
					{
						floorIcon.SetClickAction(_floor =>
						{
							StartCoroutine(this.ShowRewardDetailProcess(_floor.FloorId));
							SoundPlayer.Instance.PlayButtonOK();
						});
					}
				}
			}

			if (this.characterImage != null)
			{
				var rect = this.characterImage.transform as RectTransform;
				// Moves the marker to the last sibling so it draws above the floor icons under the
				// same parent.
				rect.SetAsLastSibling();
			}
			while (!characterController.ready)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Stretches a road image between two floor positions. E.g. from (0,0) to (100,0): angle 0
		/// degrees, width 100, centre (50,0) plus half the unit direction, giving (50.5,0).
		/// </summary>
		private void SetPrefabToRoad (GameObject _object, Tower.Floor _from, Tower.Floor _to)
		{
			_object.transform.SetParent (this.roadRoot.transform, false);
			RectTransform rectTransform = (RectTransform)_object.transform;
			Vector2 fromPos = new Vector2 (_from.x, _from.y);
			Vector2 toPos = new Vector2 (_to.x, _to.y);

			float deltaX = _to.x -  _from.x;
			float deltaY = _to.y - _from.y;
			float radian = Mathf.Atan2 (deltaY, deltaX);
			// Atan2 returns radians; the Z rotation is set in degrees.
			float angle = radian * 180f / Mathf.PI;
			rectTransform.localEulerAngles = new Vector3 (0, 0, angle);
			rectTransform.anchoredPosition = (fromPos + toPos) / 2 + new Vector2 (deltaX, deltaY).normalized / 2;
			rectTransform.sizeDelta = new Vector2 (Vector2.Distance (fromPos, toPos), rectTransform.sizeDelta.y);

			mapFloorObjects.Add (_object);
		}

		/// <summary>
		/// Slides the marker from its current position to _to over characterImageMoveTime while the
		/// controller plays its move animation.
		/// </summary>
		private IEnumerator MoveCharacterImage (Vector2 _to)
		{
			RectTransform characterImageRect = (RectTransform)this.characterImage.transform;
			Vector2 _from = characterImageRect.anchoredPosition;
			float moveStartedTime = Time.timeSinceLevelLoad;

			// The X sign of the move vector depends on direction: -10 when moving right, 10
			// otherwise.
			characterController.StartMove(new Vector3(_to.x - _from.x > 0 ? -10 : 10, 0, 0));
			while (Time.timeSinceLevelLoad < (moveStartedTime + this.characterImageMoveTime))
			{
				// t runs from 1 down to 0, so Lerp(_to, _from, t) starts at _from and ends near
				// _to; e.g. 0.3 s into a 1.2 s move, t = 0.75, a quarter of the way.
				float t = (moveStartedTime + this.characterImageMoveTime - Time.timeSinceLevelLoad) / this.characterImageMoveTime;
				t = Mathf.Clamp(t, 0, 1);
				characterImageRect.anchoredPosition = Vector2.Lerp(_to, _from, t);
				yield return null;
			}
			characterController.StopMove();
		}

		/// <summary>
		/// Fetches the current floor's detail without reloading enemies (false), opens the panel,
		/// and pushes a back-key handler that hides it.
		/// </summary>
		private IEnumerator ShowTowerBattleDetailProcess()
		{
			LoadingManager.Instance.ShowLoading(1.0f);

			yield return this.main.GetFloorDetail(false);
            
			this.floorDetail.gameObject.SetActive(true);
			this.floorDetail.SetupDetail (
				this.main.tower.GetCurrentFloorData(),
				this.OnClickBattleStart,
				this.OnClickReloadEnemy,
                this.towerName,
                this.main.tower.TowerId);

			// Each opening pushes one handler, and OnClickBackKey pops the most recent.
			this.backKeyEvent.Push(() =>
			{
				this.floorDetail.gameObject.SetActive(false);
			});

			LoadingManager.Instance.HideLoading();
		}

		private IEnumerator ShowRewardDetailProcess(int _floorId)
		{

			LoadingManager.Instance.ShowLoading(1.0f);

			yield return this.main.GetRewardDetail(_floorId);

			LoadingManager.Instance.HideLoading();
			RandomRewardPopup.Show(this.main.tower.GetFloorData(_floorId).ItemParams, this.transform);
		}

		/// <summary>
		/// AreaIndex and SymbolId are read before the request, so they hold the values from before
		/// GetReward ran.
		/// </summary>
		private IEnumerator GetRewardProcess ()
		{
			var areaIndex = this.main.tower.AreaIndex;
			var currentIconId = main.tower.GetCurrentFloorData().SymbolId;

			LoadingManager.Instance.ShowLoading(1.0f);

			yield return this.main.GetReward();

			LoadingManager.Instance.HideLoading();

			// Known error states show a recommendation popup and end the flow before any reward is
			// shown.
			var isError = ShowErrorPopup(this.main.tower.State);
			if (isError)
			{
				yield break;
			}

			var reward = new QuestMap.StarReward();
			for (int i = 0; i < main.tower.RewardItemParams.Count; i ++)
			{
				reward.AddReward((Dictionary<string, object>)this.main.tower.RewardItemParams[i]);
			}
			// A SymbolId of 3 selects treasure prefab 4; every other value selects 3.
			var resourceType = (currentIconId == 3)? 4 : 3;
			var ef = TresureBoxOpenEffect.Show(reward.rewards, resourceType, false, true);
			// The effect destroys itself when done; Unity's null check then ends the wait.
			while (ef != null)
			{
				yield return null;
			}
			
			// After an area clear, the clear effect plays, then the screen fades out, is fully
			// rebuilt for the new area, and fades back in; otherwise only the floor layer is
			// rebuilt.
			if (this.main.tower.AreaClear)
			{
				var prefabPath = string.Format("Additional/Tower/Res/areaclear_{0:d2}", this.main.tower.TowerType);
				if (ResourceManager.Instance.IsExist(prefabPath))
				{
					var prefab = Instantiate<GameObject>((GameObject)ResourceManager.Instance.Fetch(prefabPath));
					var areaClearEffection = prefab.GetComponent<AreaClearEffection>();
					areaClearEffection.transform.SetParent(this.transform, false);
					areaClearEffection.Initialize(areaIndex);
					// Waits until the area-clear effect object is destroyed.
					while (areaClearEffection != null)
					{
						yield return null;
					}
				}

				LoadingManager.Instance.FadeOut(0.2f, true);
				while (LoadingManager.Instance.isFadeing)
				{
					yield return null;
				}
				yield return this.Initialize(this.main.tower, true);
				LoadingManager.Instance.FadeIn(0.2f, false);
				while (LoadingManager.Instance.isFadeing)
				{
					yield return null;
				}
			}
			else
			{
				// Not yielded; the rebuild continues while the convert list below is shown.
				PlacementMapIcon(this.main.tower.GetFloorData());
			}

			GameManager.GetConvertResourceInfo().ShowConvertList();
		}

		/// <summary>
		/// Stores the party data and opens the formation; its close action shows the floor detail
		/// panel again. For the fallback formation the title is set here, while for PartyFormation2
		/// EnablePartyFormation sets it.
		/// </summary>
		public void OnClickBattleStart()
		{
			SoundPlayer.Instance.PlayButtonOK();
            this.main.SetTowerPartyStoreData();
            if (!isUsingPartyFormation2)
            {
                partyFormation1.SetCloseAction(() => {
                    this.EnablePartyFormation(false);
                });
            }
            else
            {
                partyFormation.SetCloseAction(() =>
                {
                    this.EnablePartyFormation(false);
                });
            }
			this.EnablePartyFormation(true);
            if (!isUsingPartyFormation2)
            {
                if (I18n.Instance.ContainsKey("tower_floor_title_" + this.main.tower.TowerId, "towerDatas"))
                {
                    partyFormation1.SetTitleText(I18n.Instance.t("tower_floor_title_" + this.main.tower.TowerId, "towerDatas")
                        .Replace("{0}", towerName)
                        .Replace("{1}", this.main.tower.GetCurrentFloorData().FloorNo));
                }
                else
                {
                    partyFormation1.SetTitleText(I18n.Instance.t("tower_floor_title", "tower")
                        .Replace("{0}", towerName)
                        .Replace("{1}", this.main.tower.GetCurrentFloorData().FloorNo));
                }
            }
		}

		/// <summary>
		/// Reload is refused once any battle has been fought on the floor or when the floor
		/// disables it. The mana check happens only after the player confirms the cost.
		/// </summary>
		public void OnClickReloadEnemy()
		{
			SoundPlayer.Instance.PlayButtonOK();
			if (this.main.tower.GetCurrentFloorData().BattleCount > 0)
			{
				MessageBox.Show(I18n.Instance.t("message_can_not_reload_enemy_recommend", "tower"));
				return;
			}

			if (!this.main.tower.GetCurrentFloorData().IsReloadEnabled)
			{
				MessageBox.Show(I18n.Instance.t("message_can_not_reload_floor", "tower"));
				return;
			}

			ConfirmUseResourcePopup.Show (
				1,
				this.main.tower.GetCurrentFloorData().UpdateUseMana,
				I18n.Instance.t("confirm_reload_enemy", "tower"),
				this.transform,
				() =>
				{
					if (this.main.tower.GetCurrentFloorData().UpdateUseMana > GameManager.GetPlayer().mana)
					{
						var recommendPopup = RecommendPopup.Show(600, 350);
						recommendPopup.SetContents(RecommendPopup.Type.MANA);
						recommendPopup.SetTransformParent(this.transform);
					}
					else
					{
						StartCoroutine(this.ReloadEnemyProcess());
					}
				});
		}

		/// <summary>
		/// Requests new enemies (true) and refreshes the open panel in place without pushing
		/// another back-key handler.
		/// </summary>
		private IEnumerator ReloadEnemyProcess()
		{
			LoadingManager.Instance.ShowLoading(1.0f);

			yield return this.main.GetFloorDetail(true);

			this.floorDetail.SetupDetail(
				this.main.tower.GetCurrentFloorData(),
				this.OnClickBattleStart,
				this.OnClickReloadEnemy,
                this.towerName,
                this.main.tower.TowerId);

			LoadingManager.Instance.HideLoading();
		}

		/// <summary>
		/// true opens the formation and hides the floor detail; false shows the floor detail again.
		/// For PartyFormation2, false does not close the formation here.
		/// </summary>
		private void EnablePartyFormation(bool _bool)
		{
			if(_bool && isUsingPartyFormation2)
            {
                // The floor title uses the tower name as {0} and the current floor's FloorNo as
                // {1}.
                string partyTitleText = "";
                if (I18n.Instance.ContainsKey("tower_floor_title_" + this.main.tower.TowerId, "towerDatas"))
                {
                    partyTitleText = I18n.Instance.t("tower_floor_title_" + this.main.tower.TowerId, "towerDatas")
                        .Replace("{0}", towerName)
                        .Replace("{1}", this.main.tower.GetCurrentFloorData().FloorNo);
                }
                else
                {
                    partyTitleText = I18n.Instance.t("tower_floor_title", "tower")
                        .Replace("{0}", towerName)
                        .Replace("{1}", this.main.tower.GetCurrentFloorData().FloorNo);
                }
                partyFormation.Open(null, partyTitleText, false);
            }
            if (!isUsingPartyFormation2)
            {
                partyFormation1.gameObject.SetActive(_bool);
            }
			this.floorDetail.gameObject.SetActive(!_bool);
		}

		/// <summary>
		/// Polls the remaining retry wait every 0.5 seconds for the life of the view. Text objects
		/// are toggled only when their state differs, and the seconds are truncated to int, e.g.
		/// 59.9 becomes 59.
		/// </summary>
		private IEnumerator UpdateRetryTimeButton()
		{
			while (true)
			{
				var reteySecondsRemain = this.main.tower.GetReteySecondsRemain();
				if (reteySecondsRemain > 0)
				{
					this.retryButton.interactable = false;
					if (this.retryButtonTextEnabled.gameObject.activeSelf)
					{
						this.retryButtonTextEnabled.gameObject.SetActive(false);
					}
					if (!this.retryButtonTextDisabled.gameObject.activeSelf)
					{
						this.retryButtonTextDisabled.gameObject.SetActive(true);
					}

					this.retryRemainTimeText.text = TimeUtil.SecondsToStringTimeRemaining((int)reteySecondsRemain);
				}
				else
				{
					this.retryButton.interactable = true;
					if (!this.retryButtonTextEnabled.gameObject.activeSelf)
					{
						this.retryButtonTextEnabled.gameObject.SetActive(true);
					}
					if (this.retryButtonTextDisabled.gameObject.activeSelf)
					{
						this.retryButtonTextDisabled.gameObject.SetActive(false);
					}
					this.retryRemainTimeText.text = string.Empty;
				}
				yield return new WaitForSeconds(0.5f);
			}
		}

		public void OnClickRetryButton ()
		{
			SoundPlayer.Instance.PlayButtonOK();

			MessageBox.Show
			(
				I18n.Instance.t("message_retry_recommend", "tower"),
				(sender, result) =>
				{
					if (result == MessageBoxConst.MsgBoxResult.OK)
					{
						StartCoroutine(this.RetryTowerProcess());
					}
				},
				MessageBoxConst.MsgBoxButton.OK_CANCEL
			);
		}

		/// <summary>
		/// Fades out, asks the server to retry, and rebuilds the whole screen including the floor
		/// layer. The fade-in is started but not awaited.
		/// </summary>
		private IEnumerator RetryTowerProcess()
		{
			LoadingManager.Instance.FadeOut(0.2f, true);
			while (LoadingManager.Instance.isFadeing)
			{
				yield return null;
			}

			yield return this.main.RetryTower();
			yield return this.Initialize(this.main.tower);

			LoadingManager.Instance.FadeIn(0.2f, false);
		}

		public void OnClickRewardButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			TowerRewardsInformationPopup.Show(this.transform, this.main.tower.TowerId);
		}

		public void OnClickShopButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			SceneManager.Instance.LoadScene(SceneManager.SceneId.SHOP,this.main.tower.ShopId);
		}
		public void OnClickEventButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT, null);
		}
		public void OnClickHelpButton()
		{
			SoundPlayer.Instance.PlayButtonOK();
			var infoPopup = InformationPopup.Show(980, 660);
			if (infoPopup == null)
			{
				return;
			}
			infoPopup.LoadRequestHelp("tower");
		}

		/// <summary>
		/// Handlers to run on the back key, latest first.
		/// </summary>
		private Stack<System.Action> backKeyEvent = new Stack<Action>();

		/// <summary>
		/// Returns true when a handler consumed the key, so the caller can fall back to its own
		/// handling when false.
		/// </summary>
		public bool OnClickBackKey()
		{
			if (this.backKeyEvent.Count > 0)
			{
				var act = this.backKeyEvent.Pop();
				if (act != null) act();
				SoundPlayer.Instance.PlayButtonCancel();
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true and shows a matching recommendation popup when _state is one of the listed
		/// codes; any other state returns false with no popup.
		/// </summary>
		private bool ShowErrorPopup(int _state)
		{
			RecommendPopup recommend = null;
			switch (_state)
			{
				case 502:
					recommend = RecommendPopup.Show(600, 350);
					recommend.SetContents(RecommendPopup.Type.LIMIT_ITEM);
					recommend.SetTransformParent(this.transform);
					return true;
					
				case 209:
					recommend = RecommendPopup.Show(600, 350);
					recommend.SetContents(RecommendPopup.Type.LIMIT_GEM);
					recommend.SetTransformParent(this.transform);
					return true;

				case 203:
					recommend = RecommendPopup.Show(600, 350);
					recommend.SetContents(RecommendPopup.Type.LIMIT_STAMINA_TRESURE);
					recommend.SetTransformParent(this.transform);
					return true;

				case 219:
					recommend = RecommendPopup.Show(600, 350);
					recommend.SetContents(RecommendPopup.Type.LIMIT_EQUIPMENT);
					recommend.SetTransformParent(this.transform);
					return true;
			}
			return false;
		}

		void OnDestroy ()
		{

		}

		#region DEBUG

		public void DebugOnClickRESET_RETRY_TIME()
		{
			// Each debug action sends one packet and then reloads the tower scene with the same
			// event and tower ids, so the screen rebuilds from fresh server data.
			var pk = new PK_TOWER_DEBUG_RESET_RETRY_TIME(main.tower.EventId, Network.Instance.GameServer);
			StartCoroutine(DebugPacketInternal(pk));
		}

		public void DebugOnClickADVANCE_RECOVER_TIME()
		{
			var pk = new PK_TOWER_DEBUG_ADVANCE_RECOVER_TIME (main.tower.EventId, Network.Instance.GameServer);
			StartCoroutine (DebugPacketInternal(pk));
		}
		public void DebugOnClickADVANCE_PROGRESS()
		{
			var pk = new PK_TOWER_DEBUG_ADVANCE_PROGRESS (main.tower.EventId, Network.Instance.GameServer);
			StartCoroutine (DebugPacketInternal(pk));
		}

		public void DebugOnClickADVANCE_PROGRESS_Count(int count)
		{
			StartCoroutine(DebugOnClickADVANCE_PROGRESS_CountInternal(count));
		}

		/// <summary>
		/// Sends count packets one after another, waiting for each reply before the next; with
		/// count 0 it only reloads the scene.
		/// </summary>
		private IEnumerator DebugOnClickADVANCE_PROGRESS_CountInternal(int count)
		{
			LoadingManager.Instance.ShowLoading(1.0f);
			for (int i = 0; i < count; ++i)
			{
				var pk  = new PK_TOWER_DEBUG_ADVANCE_PROGRESS (main.tower.EventId, Network.Instance.GameServer);
				pk.Send();
				yield return pk;
			}

			SceneManager.Instance.LoadScene(
				SceneManager.SceneId.TOWER,
				new Dictionary<string, object>
					{
						{"event_id", main.tower.EventId},
						{"tower_id", main.tower.TowerId}
					});

			LoadingManager.Instance.HideLoading();
		}

		public void DebugOnClickALL_RESET()
		{
			var pk = new PK_TOWER_DEBUG_ALL_RESET (main.tower.EventId, Network.Instance.GameServer);
			StartCoroutine (DebugPacketInternal(pk));
		}

		public void DebugOnClickGET_NEW_SLOT_TREASURE()
		{
			var pk = new PK_TOWER_DEBUG_LOT_TREASURE_CHEST (main.tower.EventId, Network.Instance.GameServer);
			StartCoroutine (DebugPacketInternal(pk));
		}

		/// <summary>
		/// Waits for the round trip by yielding on the packet itself before reloading the scene.
		/// </summary>
		private IEnumerator DebugPacketInternal(RoundTripPacketRequest pk)
		{
			LoadingManager.Instance.ShowLoading(1.0f);

			pk.Send ();
			yield return pk;

			SceneManager.Instance.LoadScene(
				SceneManager.SceneId.TOWER,
				new Dictionary<string, object>
			{
				{ "event_id", main.tower.EventId },
				{ "tower_id", main.tower.TowerId }
			});

			LoadingManager.Instance.HideLoading();
		}

		public void DebugOnClickADVANCE_AREA ()
		{
			var pk = new PK_TOWER_DEBUG_ADVANCE_AREA(main.tower.EventId, Network.Instance.GameServer);
			StartCoroutine (DebugPacketInternal(pk));
		}
		#endregion
	}
}
