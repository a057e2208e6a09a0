/*
 * Runs the shop scene. It picks the shop to open from stored scene data, waits for the text
 * tables, the item holder and the Shop model to finish loading, then builds the item rows and the
 * scrolling list of shops, and brings the assistant character in. Buying, refreshing, redeeming
 * and switching shops each start a Shop request, poll shop.waiting every frame until it clears,
 * and then reload the page through SetCurrentShopData; buying and refreshing also branch on
 * shop.state to choose an error popup. SetCurrentShopData raises the shared flag
 * isSettedCurrentShopData that the calling coroutines wait on, and it starts the countdown that
 * Update turns into an automatic refresh. popupShopItem carries the item opened by ShowPopup
 * through to OnBuy and OnBuyProgress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Saga.Tutorials;
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Saga
{
	public class ShopMain : SceneMainBase, System.IDisposable
	{
		/// <summary>
		/// Model that performs the server requests and holds each shop's data; it is created in
		/// Start and disposed in Dispose.
		/// </summary>
		public Shop shop { get; private set; }

		/// <summary>
		/// Starts as 1, can be replaced by stored scene data, is forced back to 1 during the
		/// tutorial, and is changed by ChangeShopProgress. It also forms the title key, for example
		/// "shop_title_3".
		/// </summary>
		public int shopId { get; private set; }

		[SerializeField]
		private Transform transformUIRoot;
		[SerializeField]
		private GameObject buttonRefresh;
		[SerializeField]
		private Transform transformItemList;
		[SerializeField]
		private Image imageAssistant;
		[SerializeField]
		private uTweener assistantTweener;
		[SerializeField]
		private I18nText textShopTitle;
		[SerializeField]
		private Text labelNextUpdate;
		[SerializeField]
		private Text textNextUpdate;
		[SerializeField]
		private Animator animatorAssistantBalloon;
		[SerializeField]
		private Text textAssistant;
		[SerializeField]
		private ShopListGenerator generator;
		[SerializeField]
		private RectTransform rectScroll;
		[SerializeField]
		private RectTransform rectScrollContent;
		[SerializeField]
		private GameObject goArrowLeft;
		[SerializeField]
		private GameObject goArrowRight;
		[SerializeField]
		private Image background;

		private const string TEXT_FILE_NAME = "shop";

		private ShopItemPopup shopPopup;
		private ShopRefreshPopup refreshPopup;
		private ShopRedeemPopup redeemPopup;
		private ShopMedalPopup shopMedalPopup;
		private ShopSoldoutPopup shopSoldoutPopup;
		/// <summary>
		/// Cache from content id to the characters returned by ExploreEquipmentableCharacters,
		/// filled lazily by SetEquipable. ShowPopup indexes it directly, so SetShopData must
		/// already have added the item's content id.
		/// </summary>
		private Dictionary<int, List<Character>> equipmentableCharacters = new Dictionary<int, List<Character>>();
		/// <summary>
		/// Items last passed to ShowRedeemPopup; OnRedeemProgress sends exactly this list to the
		/// server.
		/// </summary>
		private List<Item> redeemItems = new List<Item>();
		private Token token;

		private ShopData currentShopData;
		/// <summary>
		/// Item shown in the item popup. ShowPopup sets it, HidePopup clears it, and OnBuy and
		/// OnBuyProgress read it.
		/// </summary>
		private ShopItem popupShopItem;
		/// <summary>
		/// Handshake flag. SetCurrentShopData clears it on entry and sets it when done, and every
		/// caller polls it before going on.
		/// </summary>
		private bool isSettedCurrentShopData = false;

		/// <summary>
		/// Margin in anchored-position units that Update uses to decide when the scroll arrows
		/// appear.
		/// </summary>
		private static float ACTIVE_ARROW_THRESHOLD = 50.0f;
		/// <summary>
		/// True only when the shop list content is wider than its viewport; GenerateShopList sets
		/// it, and Update reads it to toggle the arrows.
		/// </summary>
		private bool isActiveArrow = false;

		/// <summary>
		/// Each type is the middle part of a dialogue key "&lt;serifId&gt;_&lt;type&gt;_&lt;n&gt;"
		/// in the shop text file, and also the value that ShowAssistansMessage switches on.
		/// </summary>
		private const string SERIF_TYPE_WELCOME = "welcome";
		private const string SERIF_TYPE_TAP = "tap";
		private const string SERIF_TYPE_REFRESH = "refresh";
		private const string SERIF_TYPE_BOUGHT = "bought";
		private const string SERIF_TYPE_REDEEM = "redeem";

		/// <summary>
		/// Candidate assistant lines for each type. UpdateSerifWord rebuilds them whenever the
		/// current shop changes.
		/// </summary>
		private List<string> welcomeWordList = new List<string>();
		private List<string> tapWordList = new List<string>();
		private List<string> refreshWordList = new List<string>();
		private List<string> boughtWordList = new List<string>();
		private List<string> redeemWordList = new List<string>();

		/// <summary>
		/// During the tutorial, the next-update labels and the countdown stay off until
		/// StartAutoRefreshShopProgress sets this flag.
		/// </summary>
		private bool isTutorialTimerActive = false;

		/// <summary>
		/// Countdown to the next automatic refresh; it is null when none is running. Update drives
		/// it and clears it when it ends.
		/// </summary>
		private CountDownTimer timer;

		/// <summary>
		/// The same name serves as the I18n table, the help request key and the tutorial name.
		/// </summary>
		public override string GetTutorialName()
		{
			return TEXT_FILE_NAME;
		}

		protected override void Start()
		{
			base.Start();

			shop = new Shop();
			token = GameManager.Instance.tokenHolder;
			shop.SetTokenClass(token);

			shopId = 1;
			// A fresh event is needed so that the later RemoveAllListeners and AddListener calls
			// in Initialize and ChangeShopProgress always have an event to work on.
			assistantTweener.onFinished = new UnityEngine.Events.UnityEvent();

			// The stored value is either a plain int or a dictionary holding "shop_id". For
			// example, 4 or {"shop_id": 4} both open shop 4; any other form keeps shop 1.
			if (SceneManager.Instance.IsStoredSceneData(SceneManager.SceneId.SHOP))
			{
				object _val = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.SHOP);
				if (_val is int)
				{
					shopId = _val.ToInt();
				}
				else
				{
					Dictionary<string, object> data = _val as Dictionary<string, object>;
					if (data != null && data.ContainsKey("shop_id"))
					{
						shopId = data["shop_id"].ToInt();
					}
				}
			}

			string bgPath = "Additional/Images/Backgrounds/bg_shop";
			// The background loads asynchronously. The callback checks the field first because the
			// scene may already be torn down, and it sets the color to opaque white so the sprite
			// is drawn untinted.
			Singleton<ResourceManager>.Instance.GetAssetBundle(bgPath, AssetType.SPRITE, false, (UnityEngine.Object _res) =>
			{
				if (background != null)
				{
					background.sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(bgPath);
					background.color = new Color(1.0f, 1.0f, 1.0f);
				}
			}, false);

			// The assistant stays invisible until Initialize has built its standing material.
			imageAssistant.enabled = false;

			// Initialize first waits on readyForStart, so everything after this point happens in
			// later frames.
			StartCoroutine(Initialize());

			GameManager.Instance.AddPlayerListener(this);

			// The shop table loads early here; Initialize checks it again and waits until it
			// reports loaded.
			I18n.Instance.Load(TEXT_FILE_NAME);
		}

		protected override void Update()
		{
			base.Update();

			// The timer is set to null before the refresh starts, so a finished countdown triggers
			// only one refresh. While it runs, the label shows the remaining time every frame.
			if (timer != null)
			{
				if (timer.IsFinished())
				{
					timer = null;
					StartCoroutine(AutoRefreshShopProgress());
				}
				else
				{
					textNextUpdate.text = timer.FormatAjustHourMinSec(0);
				}
			}

			// The arrow visibility follows the scroll position. For example, content at x = -120
			// satisfies -120 <= -50, so the left arrow shows; with a viewport xMin of -400, the
			// right arrow shows while x >= -350.
			if (isActiveArrow && goArrowLeft != null && goArrowRight != null)
			{
				float contentX = Mathf.Floor(rectScrollContent.anchoredPosition.x);
				goArrowLeft.gameObject.SetActive(contentX <= -ACTIVE_ARROW_THRESHOLD);
				goArrowRight.gameObject.SetActive(contentX >= rectScroll.rect.xMin + ACTIVE_ARROW_THRESHOLD);
			}
		}

		private IEnumerator Initialize()
		{
			// readyForStart comes from the base scene class. Nothing here touches shop data before
			// it is set.
			while (!readyForStart)
			{
				yield return null;
			}

			// The tutorial overrides any shop id taken from scene data.
			if (Tutorial.isAvailable)
			{
				shopId = 1;
			}

			if (!I18n.Instance.IsLoaded(TEXT_FILE_NAME))
			{
				I18n.Instance.Load(TEXT_FILE_NAME);
			}
			if (!I18n.Instance.IsLoaded("item"))
			{
				I18n.Instance.Load("item");
			}
			if (!I18n.Instance.IsLoaded("equipment"))
			{
				I18n.Instance.Load("equipment");
			}

			shop.Initialize(shopId);
			if (!GameManager.Instance.itemHolder.IsInitialized())
			{
				GameManager.Instance.itemHolder.Initialize();
			}

			// The forward tween runs while the data loads. This flag, set from its finish
			// listener, makes sure the new assistant material is applied only after that tween has
			// ended.
			bool _tweenFinished = false;

			assistantTweener.onFinished.RemoveAllListeners();
			assistantTweener.onFinished.AddListener(() =>
			{
				_tweenFinished = true;
			});
			assistantTweener.PlayForward();

			HideAssistansMessage();

			// Waits for every text table, the item holder and the shop model. A shop.state of
			// 900026 or 2 ends the wait early.
			while (!(
				I18n.Instance.IsLoaded(TEXT_FILE_NAME) &&
				I18n.Instance.IsLoaded("main") &&
				I18n.Instance.IsLoaded("item") &&
				I18n.Instance.IsLoaded("equipment") &&
				GameManager.Instance.itemHolder.IsInitialized() &&
				shop.IsInitialized()))
			{
				if (shop.state == 900026 ||
					shop.state == 2)
				{
					// Shows the connection error and leaves the scene when the box is closed.
					// yield break stops the rest of the setup.
					MessageBox.Show(I18n.Instance.t("error_connection", "error"), delegate(object sender, MessageBoxConst.MsgBoxResult _result) {
						PressBackButton();
					}, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
					yield break;
				}

				yield return null;
			}

			ShopData shopData = shop.Get(shopId);
			// Passing true makes GenerateShopList build the shop list from scratch and scroll it
			// to the current shop.
			StartCoroutine(SetCurrentShopData(shopData, true));

			while (!isSettedCurrentShopData)
			{
				yield return null;
			}

			// This must come after SetCurrentShopData, because the line keys depend on
			// currentShopData.serifId.
			UpdateSerifWord();
			// When a standing material exists, the screen fades in, waits for the forward tween,
			// builds the material, and then plays the tween in reverse; the welcome line and the
			// hiding of loading happen only when that reverse ends. Without a material, no welcome
			// line is shown.
			if (Character.IsExistStandingMaterial(currentShopData.characterName))
			{
				LoadingManager.Instance.FadeIn(0.2f, true);
				while (!_tweenFinished)
				{
					yield return null;
				}

				imageAssistant.material = Character.CreateStandingMaterial(currentShopData.characterName, delegate()
				{
					// The callback may fire after the scene objects are destroyed, so it does
					// nothing in that case.
					if (imageAssistant == null || assistantTweener == null)
					{
						return;
					}

					imageAssistant.enabled = true;

					imageAssistant.SetMaterialDirty();

					// This removes the _tweenFinished listener, so the end of the reverse tween
					// only shows the welcome line and hides loading.
					assistantTweener.onFinished.RemoveAllListeners();

					assistantTweener.onFinished.AddListener(() =>
					{
						ShowAssistansMessage(SERIF_TYPE_WELCOME);
						LoadingManager.Instance.ForceHideLoading();
					});

					assistantTweener.PlayReverse();
				});
			}
			else
			{
				LoadingManager.Instance.FadeIn(0.2f, false);
			}

			SoundPlayer.Instance.SetBGM(SoundPlayer.BGM.SHOP);

			// Runs last because it reads currentShopData.sellContentType.
			CheckRedeem();

			yield return null;
		}

		/// <summary>
		/// Rebuilds the item rows for currentShopData. Unity's Destroy takes effect at the end of
		/// the frame, so the old rows still exist while the new ones are added.
		/// </summary>
		private void SetShopData()
		{
			foreach (Transform _child in this.transformItemList)
			{
				Destroy(_child.gameObject);
			}

			textShopTitle.SetText("shop_title_" + shopId, TEXT_FILE_NAME);

			// A resetContentType of 0 means the shop offers no paid refresh, so the button is
			// hidden.
			buttonRefresh.SetActive(!(currentShopData.resetContentType == 0));

			SetNextUpdateTime();

			// Each row gets its affordability from GetShopItemInfo. Only rows already bought get
			// the sold-out button handler.
			for (int i = 0; i < currentShopData.GetAllItems().Count; i++)
			{
				ShopItem shopItem = currentShopData.GetAllItems()[i];

				GameObject gameObject = (GameObject)Instantiate(Resources.Load("UI/Shop/UIShopItem"));

				gameObject.transform.SetParent(this.transformItemList, false);
				UIShopItem uiShopItem = gameObject.GetComponent<UIShopItem>();

				ShopItemInfo shopItemInfo = GetShopItemInfo(shopItem);

				uiShopItem.Initialize(shopItem, shopItemInfo.isBuy, this);

				ShopItem tempShopItem = shopItem;
				if (shopItem.isBought)
				{
					uiShopItem.GetButtonSoldOut().onClick.AddListener(() =>
					{
						OnSoldOutPopup();
					});
				}

				SetEquipable(uiShopItem, tempShopItem);
			}
		}

		/// <summary>
		/// Only sets the visibility of the labels and clears the text; Update fills in the
		/// remaining time while a timer runs.
		/// </summary>
		private void SetNextUpdateTime()
		{
			if (Tutorial.isAvailable &&
				!isTutorialTimerActive)
			{
				textNextUpdate.gameObject.SetActive(false);
				labelNextUpdate.gameObject.SetActive(false);
			}
			else
			{
				textNextUpdate.gameObject.SetActive(currentShopData.isNextUpdate);
				labelNextUpdate.gameObject.SetActive(currentShopData.isNextUpdate);

				textNextUpdate.text = string.Empty;
			}
		}

		/// <summary>
		/// Result of GetShopItemInfo. It holds the amount of the price currency the player has,
		/// never below 0, and whether that amount covers the price. isBuy starts true, so price
		/// types other than 1, 2 and 5 count as affordable.
		/// </summary>
		private class ShopItemInfo
		{
			public int considerationHaveAmount;
			public bool isBuy = true;
		}

		/// <summary>
		/// With _initialize false, the existing generator reloads its data in place and the scroll
		/// position is kept. With true, the list is generated, the coroutine waits for it to
		/// finish, the arrows are set, and the content is scrolled to the current shop.
		/// </summary>
		private IEnumerator GenerateShopList(bool _initialize)
		{
			List<ShopData> shopList = new List<ShopData>();
			foreach (ShopData shopData in shop.Gets().Values)
			{
				shopList.Add(shopData);
			}

			if (!_initialize)
			{
				generator.SetMaster(shopList);
				generator.InitializeList();

				generator.UpdateItems();

				yield break;
			}

			generator.Initialize(shopList);
			generator.Generate();

			while (!generator.isGenerateFinished)
			{
				yield return null;
			}

			isActiveArrow = rectScroll.rect.width < rectScrollContent.rect.width;
			goArrowLeft.SetActive(isActiveArrow);
			goArrowRight.SetActive(isActiveArrow);

			if (_initialize)
			{
				// For example, index 2 with an OffsetScrollParam of 200 shifts the content by
				// -400. IndexOf returns -1 when the shop is absent, which shifts the content by
				// +200 instead.
				int _currentGenerateListIndex = shopList.IndexOf(currentShopData);
				float _posX = -generator.OffsetScrollParam * _currentGenerateListIndex;
				rectScrollContent.anchoredPosition = new Vector2(rectScrollContent.anchoredPosition.x + _posX, rectScrollContent.anchoredPosition.y);
			}

			yield return null;
		}

		/// <summary>
		/// Marks the row when at least one character is returned for the item's content id. The
		/// lookup runs at most once per content id.
		/// </summary>
		private void SetEquipable(UIShopItem _uiShopItem, ShopItem _shopItem)
		{
			if (!equipmentableCharacters.ContainsKey(_shopItem.contentId))
			{
				equipmentableCharacters.Add(_shopItem.contentId, this.ExploreEquipmentableCharacters(_shopItem.contentId));
			}

			if (equipmentableCharacters[_shopItem.contentId].Count() > 0)
			{
				_uiShopItem.EnableEquipmentable();
			}
		}

		/// <summary>
		/// Adds a character when one of its slots 0 to 5 holds this id in a state other than
		/// EQUIPED. The break stops after the first match, so a character with two such slots is
		/// still listed once.
		/// </summary>
		private List<Character> ExploreEquipmentableCharacters(int _itemId)
		{
			List<Character> _characters = new List<Character>();

			foreach (Character character in GameManager.Instance.charactersHolder.Gets().Values)
			{
				for (int i = 0; i < 6; i++)
				{
					if (character.GetOrbId(i) == _itemId
						&& character.GetOrbState(i) != Character.OrbState.EQUIPED)
					{
						_characters.Add(character);
						break;
					}
				}
			}

			return _characters;
		}

		/// <summary>
		/// Locked shops only show the lock popup and leave the page unchanged. The medal popup also
		/// uses this method as its callback.
		/// </summary>
		public void ChangeShop(int _shopId)
		{
			if (shop.Get(_shopId).isLock)
			{
				ShowLockMessage(_shopId);
			}
			else
			{
				StartCoroutine(ChangeShopProgress(_shopId));
			}
		}

		/// <summary>
		/// Works like the matching part of Initialize, with three differences: loading is shown and
		/// hidden rather than faded, the data is fetched again with GetShopDataRequest, and the
		/// shop list is updated in place (false) rather than regenerated.
		/// </summary>
		private IEnumerator ChangeShopProgress(int _shopId)
		{
			LoadingManager.Instance.ShowLoading(1f);

			shopId = _shopId;
			foreach (Transform _child in this.transformItemList)
			{
				Destroy(_child.gameObject);
			}

			bool _tweenFinished = false;

			assistantTweener.onFinished.RemoveAllListeners();
			assistantTweener.onFinished.AddListener(() =>
			{
				_tweenFinished = true;
			});
			assistantTweener.PlayForward();

			HideAssistansMessage();

			shop.GetShopDataRequest(shopId);
			while (shop.waiting)
			{
				yield return null;
			}

			ShopData newShopData = shop.Get(shopId);
			StartCoroutine(SetCurrentShopData(newShopData, false));

			while (!isSettedCurrentShopData)
			{
				yield return null;
			}

			UpdateSerifWord();
			if (Character.IsExistStandingMaterial(newShopData.characterName))
			{
				while (!_tweenFinished)
				{
					yield return null;
				}

				imageAssistant.material = Character.CreateStandingMaterial(newShopData.characterName, delegate()
				{
					if (imageAssistant == null || assistantTweener == null)
					{
						return;
					}

					imageAssistant.enabled = true;

					imageAssistant.SetMaterialDirty();

					assistantTweener.onFinished.RemoveAllListeners();

					assistantTweener.onFinished.AddListener(() =>
					{
						ShowAssistansMessage(SERIF_TYPE_WELCOME);
						LoadingManager.Instance.HideLoading();
					});

					assistantTweener.PlayReverse();
				});
			}
			else
			{
				LoadingManager.Instance.HideLoading();
			}

			// Switching shops closes the medal popup if it was open.
			if (shopMedalPopup != null)
			{
				shopMedalPopup.Hide();
			}

			CheckRedeem();

			yield return null;
		}

		private void ShowLockMessage(int _shopId)
		{
			RecommendPopup popup = RecommendPopup.Show(600f, 350f);
			popup.SetContents(RecommendPopup.Type.SHOP_LOCKED, SetLockMessage(shop.Get(_shopId)));
			popup.SetTransformParent(transformUIRoot);
		}

		/// <summary>
		/// Returns the key and the format parameters for the lock popup. The textParams list is
		/// stored by reference, so filling it after Add still reaches the popup.
		/// </summary>
		public Dictionary<string, object> SetLockMessage(ShopData _shopData)
		{
			Dictionary<string, object> popupUIParameter = new Dictionary<string, object>();

			List<object> textParams = new List<object>();
			switch (_shopData.shopId)
			{
				case 2:
					{
						popupUIParameter.Add("lock_message_key", "message_locked_random_merchant_with_stamina");
						popupUIParameter.Add("textParams", textParams);
						textParams.Add(I18n.Instance.t("shop_name_" + _shopData.shopId, TEXT_FILE_NAME));
					}
					break;
				// Permanent level takes precedence over the level limit. For example,
				// permanentPlayerLevel 0 with playerLevelLimitations 20 gives the level key with
				// [shop name, "20"]; if neither is above 0, the generic key is used with an empty
				// list.
				default:
					{
						string key = "message_locked_other_merchant";

						if (_shopData.permanentPlayerLevel > 0)
						{
							key = "message_locked_merchant_with_level";
							textParams.Add(I18n.Instance.t("shop_name_" + _shopData.shopId, TEXT_FILE_NAME));
							textParams.Add(_shopData.permanentPlayerLevel.ToString());
						}
						else if (_shopData.playerLevelLimitations > 0)
						{
							key = "message_locked_merchant_with_level";
							textParams.Add(I18n.Instance.t("shop_name_" + _shopData.shopId, TEXT_FILE_NAME));
							textParams.Add(_shopData.playerLevelLimitations.ToString());
						}

						popupUIParameter.Add("lock_message_key", key);
						popupUIParameter.Add("textParams", textParams);
					}
					break;
			}

			return popupUIParameter;
		}

		/// <summary>
		/// Fetches the current data again at no cost to the player and shows a refresh line.
		/// SetCurrentShopData may start a new countdown from the fresh remaining time.
		/// </summary>
		private IEnumerator AutoRefreshShopProgress()
		{
			LoadingManager.Instance.ShowLoading(1f);

			shop.GetShopDataRequest(shopId);
			while (shop.waiting)
			{
				yield return null;
			}

			StartCoroutine(SetCurrentShopData(shop.Get(shopId), false));

			while (!isSettedCurrentShopData)
			{
				yield return null;
			}

			LoadingManager.Instance.HideLoading();
			ShowAssistansMessage(SERIF_TYPE_REFRESH);

			yield return null;
		}

		/// <summary>
		/// Public entry point that starts the countdown and auto-refresh behaviour during the
		/// tutorial, then refreshes at once.
		/// </summary>
		public void StartAutoRefreshShopProgress()
		{
			isTutorialTimerActive = true;
			StartCoroutine(AutoRefreshShopProgress());
		}

		/// <summary>
		/// StartCoroutine runs this body up to its first yield immediately, so the flag is already
		/// true when the call returns. The list coroutine it starts is not awaited.
		/// </summary>
		private IEnumerator SetCurrentShopData(ShopData _shopData, bool _initialize)
		{
			isSettedCurrentShopData = false;

			currentShopData = _shopData;

			SetShopData();
			StartCoroutine(GenerateShopList(_initialize));

			// During the tutorial, before the timer is activated, no countdown is created.
			// Otherwise a new timer starts only when time remains; with 0 or less, any existing
			// timer is left as it is.
			if (Tutorial.isAvailable &&
				!this.isTutorialTimerActive)
			{
			}
			else if (currentShopData.nextUpdateRemainTime > 0)
			{
				timer = new CountDownTimer((float)currentShopData.nextUpdateRemainTime);
			}

			isSettedCurrentShopData = true;

			yield return null;
		}

		/// <summary>
		/// Opens the item popup with the characters cached by SetEquipable, the player's held
		/// amount, and OnBuy as the buy callback.
		/// </summary>
		public void ShowPopup(ShopItem _shopItem)
		{
			popupShopItem = _shopItem;
			ShopItemInfo shopItemInfo = GetShopItemInfo(_shopItem);

			shopPopup = ShopItemPopup.Show(500f, 600f);
			shopPopup.SetContents(_shopItem, equipmentableCharacters[_shopItem.contentId], this.OnBuy, shopItemInfo.considerationHaveAmount, shopItemInfo.isBuy);
			shopPopup.transform.SetParent(transformUIRoot, false);
		}

		public void HidePopup()
		{
			shopPopup.Hide();
			popupShopItem = null;
		}

		/// <summary>
		/// The refresh popup calls OnRefresh when confirmed.
		/// </summary>
		public void ShowRefreshPopup()
		{
			refreshPopup = ShopRefreshPopup.Show(720f, 450f);
			refreshPopup.SetContents(currentShopData, this.OnRefresh, token);
			refreshPopup.transform.SetParent(transformUIRoot, false);

			//SEを再生
			SoundPlayer.Instance.PlayButtonOK();
		}

		public void HideRefreshPopup()
		{
			refreshPopup.Hide();
		}

		/// <summary>
		/// Outside the tutorial, sell content types 0 to 2 offer the general redeem items, and type
		/// 5 offers soul items only in shop 5. Nothing is offered for other types or when the list
		/// is empty.
		/// </summary>
		private void CheckRedeem()
		{
			if (Tutorial.isAvailable)
			{
				return;
			}

			List<Item> _redeemItems = null;

			switch (currentShopData.sellContentType)
			{
				case 0:
				case 1:
				case 2:
					{
						_redeemItems = GameManager.Instance.itemHolder.GetRedeemItems();
						if(_redeemItems.Count > 0)
						{
							ShowRedeemPopup(_redeemItems);
						}
					}
					break;
				case 5:
					{
						if (currentShopData.shopId == 5)
						{
							_redeemItems = GameManager.Instance.itemHolder.GetRedeemSoulItems();
							if (_redeemItems.Count > 0)
							{
								ShowRedeemPopup(_redeemItems);
							}
						}
					}
					break;
			}
		}

		/// <summary>
		/// Keeps the list so that OnRedeemProgress sells exactly these items.
		/// </summary>
		public void ShowRedeemPopup(List<Item> _items)
		{
			redeemItems = _items;
			redeemPopup = ShopRedeemPopup.Show(740f, 625f);
			redeemPopup.SetContents(currentShopData, _items, this.OnRedeem);
			redeemPopup.transform.SetParent(transformUIRoot, false);
		}

		public void HideRedeemPopup()
		{
			redeemPopup.Hide();
		}

		/// <summary>
		/// Initialize also calls this to leave the scene after a connection error.
		/// </summary>
		public override void PressBackButton()
		{
			//SEを再生
			SoundPlayer.Instance.PlayButtonCancel();

			base.PressBackButton();
		}

		/// <summary>
		/// Ignored while a request is running. The cost check depends on resetContentType: 1
		/// compares mana, 2 compares gem, and 5 compares the token held under resetContentId. When
		/// the player falls short, loading is hidden, a recommend popup opens, and no request is
		/// sent; other types skip the check.
		/// </summary>
		public void OnRefresh()
		{
			if (shop.waiting)
			{
				return;
			}

			LoadingManager.Instance.ShowLoading(1f);

			bool _isConsumeCost = true;

			switch (currentShopData.resetContentType)
			{
				case 1:
					{
						if (GameManager.GetPlayer().mana < currentShopData.resetContentAmount)
						{
							_isConsumeCost = false;
							LoadingManager.Instance.HideLoading();
							RecommendPopup popup = RecommendPopup.Show(600f, 350f);
							popup.SetContents(RecommendPopup.Type.MANA);
							popup.SetTransformParent(transformUIRoot);
						}
					}
					break;
				case 2:
					{
						if (GameManager.GetPlayer().gem < currentShopData.resetContentAmount)
						{
							_isConsumeCost = false;
							LoadingManager.Instance.HideLoading();
							RecommendPopup popup = RecommendPopup.Show(600f, 350f);
							popup.SetContents(RecommendPopup.Type.GEM);
							popup.SetTransformParent(transformUIRoot);
						}
					}
					break;
				case 5:
					{
						if (token.Get(currentShopData.resetContentId) < currentShopData.resetContentAmount)
						{
							_isConsumeCost = false;
							LoadingManager.Instance.HideLoading();
							RecommendPopup popup = RecommendPopup.Show(600f, 350f);
							popup.SetContents(RecommendPopup.Type.TOKEN);
							popup.SetTransformParent(transformUIRoot);
						}
					}
					break;
			}

			if (_isConsumeCost)
			{
				StartCoroutine(OnRefreshProgress());
			}
		}

		/// <summary>
		/// Clears the rows before calling shop.Reset. State 208 leads to the gem popup and 903 to
		/// the token popup; 1 reloads the page; any other state shows the generic failure message.
		/// </summary>
		private IEnumerator OnRefreshProgress()
		{
			HideRefreshPopup();

			foreach (Transform _child in this.transformItemList)
			{
				Destroy(_child.gameObject);
			}

			float startTime = Time.timeSinceLevelLoad;
			shop.Reset(shopId);
			while (shop.waiting)
			{
				yield return null;
			}

			RecommendPopup popup = null;
			switch (shop.state)
			{
				case 208:
					LoadingManager.Instance.HideLoading();
					popup = RecommendPopup.Show(600f, 350f);
					popup.SetContents(RecommendPopup.Type.GEM);
					popup.SetTransformParent(transformUIRoot);
					yield break;
				case 903:
					LoadingManager.Instance.HideLoading();
					popup = RecommendPopup.Show(600f, 350f);
					popup.SetContents(RecommendPopup.Type.TOKEN);
					popup.SetTransformParent(transformUIRoot);
					yield break;
				case 1:
					// Keeps loading on screen for at least 0.5 s. For example, a reply after 0.2 s
					// waits a further 0.3 s.
					while (Time.timeSinceLevelLoad - startTime < 0.5f)
					{
						yield return null;
					}

					StartCoroutine(SetCurrentShopData(shop.Get(shopId), false));

					while (!isSettedCurrentShopData)
					{
						yield return null;
					}

					LoadingManager.Instance.HideLoading();
					ShowAssistansMessage(SERIF_TYPE_REFRESH);

					yield return null;
					yield break;
			}

			LoadingManager.Instance.HideLoading();
			MessageBox.Show(I18n.Instance.t("fail_list_update", string.Empty), null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
		}

		/// <summary>
		/// Ignored while a request is running. It then checks, in order: the price against mana,
		/// gem or token (returning at once when short), the capacity limit, and quest keys and soul
		/// items. At the end it buys directly, asks for confirmation, or stops.
		/// </summary>
		public void OnBuy()
		{
			if (shop.waiting)
			{
				return;
			}

			LoadingManager.Instance.ShowLoading(1f);

			bool _isConsumeCost = true;
			bool _isLimitAmount = true;

			switch (popupShopItem.sellContentType)
			{
				case 1:
					{
						if (GameManager.GetPlayer().mana < popupShopItem.sellContentAmount)
						{
							_isConsumeCost = false;
							LoadingManager.Instance.HideLoading();
							RecommendPopup popup = RecommendPopup.Show(600f, 350f);
							popup.SetContents(RecommendPopup.Type.MANA);
							popup.SetTransformParent(transformUIRoot);
							return;
						}
					}
					break;
				case 2:
					{
						if (GameManager.GetPlayer().gem < popupShopItem.sellContentAmount)
						{
							_isConsumeCost = false;
							LoadingManager.Instance.HideLoading();
							RecommendPopup popup = RecommendPopup.Show(600f, 350f);
							popup.SetContents(RecommendPopup.Type.GEM);
							popup.SetTransformParent(transformUIRoot);
							return;
						}
					}
					break;
				case 5:
					{
						if (token.Get(popupShopItem.sellContentId) < popupShopItem.sellContentAmount)
						{
							_isConsumeCost = false;
							LoadingManager.Instance.HideLoading();
							RecommendPopup popup = RecommendPopup.Show(600f, 350f);
							popup.SetContents(RecommendPopup.Type.TOKEN);
							popup.SetTransformParent(transformUIRoot);
							return;
						}
					}
					break;
			}

			bool isMaxLimit = false;

			// Content type 8 uses the equipment limit and all others the shop item limit; the
			// tutorial ignores both. Hitting the limit shows the amount popup and blocks the buy
			// through _isLimitAmount.
			switch (popupShopItem.contentType)
			{
				case 8:
					{
						if (LimitChecker.IsEquipmentLimit())
						{
							isMaxLimit = true;
						}
					}
					break;
				default:
					{
						if (LimitChecker.IsShopItemLimit(popupShopItem))
						{
							isMaxLimit = true;
						}
					}
					break;
			}

			if (Tutorial.isAvailable)
			{
				isMaxLimit = false;
			}

			if (isMaxLimit)
			{
				_isLimitAmount = false;
				LoadingManager.Instance.HideLoading();
				RecommendPopup popup = RecommendPopup.Show(600f, 350f);
				popup.SetContents(RecommendPopup.Type.AMOUNT);
				popup.SetTransformParent(transformUIRoot);
			}

			bool isLockedQuestKey = false;

			// Gold and silver keys only require confirmation. Soul items are checked only when the
			// matching character is owned.
			if (popupShopItem.contentType == CommonConst.CONTENT_TYPE_ITEM)
			{
				if (Item.IsGoldKey(popupShopItem.contentId) ||
					Item.IsSilverKey(popupShopItem.contentId))
				{
					isLockedQuestKey = true;
				}
				else
				{
					Item _item = Item.Create(popupShopItem.contentId, popupShopItem.contentAmount);
					if (_item.category == ItemConst.Category.SOUL)
					{
						int _characterId = Item.GetCharacterId(_item);
						Character _character = GameManager.Instance.charactersHolder.Get(_characterId);
						if (_character != null)
						{
							bool _isExceed = false;
							if (_character.IsMaxEvolution())
							{
								_isExceed = true;
							}
							else
							{
								Item _haveSoul = GameManager.Instance.itemHolder.Get(_item.id);
								if (_haveSoul != null)
								{
									int _restSoul = 0;
									// Sums the soul stones needed for each remaining star up to 5.
									// For example, at star 3 with needs of 50 and 100, holding 150
									// or more counts as exceeding and blocks the buy.
									for (int _star = _character.star; _star < 5; ++_star)
									{
										_restSoul += GameManager.Instance.master.CharacterMaster.Data.evolutions[_star].needSoulStones;
									}
									if (_haveSoul.amount >= _restSoul)
									{
										_isExceed = true;
									}
								}

							}

							if (_isExceed)
							{
								_isLimitAmount = false;
								LoadingManager.Instance.HideLoading();
								MessagePopup.Show(
									transformUIRoot,
									I18n.Instance.t("message_not_but_soul_crystal", TEXT_FILE_NAME),
									null,
									null,
									MessageBoxConst.MsgBoxButton.OK,
									520,
									390);
							}
						}
					}
				}
			}

			if (_isConsumeCost && _isLimitAmount)
			{
				// Gem prices always go through a confirmation popup, with key-specific wording for
				// quest keys. Other quest-key buys ask OK/Cancel. Only in the remaining case does
				// the buy start at once with loading still showing.
				if (popupShopItem.sellContentType == CommonConst.CONTENT_TYPE_GEM)
				{
					LoadingManager.Instance.HideLoading();
					string _message = I18n.Instance.t("confirm_buy_with_diamonds", TEXT_FILE_NAME);
					if (isLockedQuestKey)
					{
						_message = I18n.Instance.t("confirm_buy_locked_quest_key_with_diamonds", TEXT_FILE_NAME);
					}
					ConfirmUseResourcePopup.Show(2,
						popupShopItem.sellContentAmount,
						_message,
						transformUIRoot,
						delegate ()
						{
							LoadingManager.Instance.ShowLoading(1f);

							StartCoroutine(OnBuyProgress());
						},
						0);
				}
				else if (isLockedQuestKey)
				{
					LoadingManager.Instance.HideLoading();
					MessagePopup.Show(
						transformUIRoot,
						I18n.Instance.t("confirm_buy_locked_quest_key", TEXT_FILE_NAME),
						delegate (MessageBoxConst.MsgBoxResult _result)
						{
							if (_result == MessageBoxConst.MsgBoxResult.OK)
							{
								LoadingManager.Instance.ShowLoading(1f);
								StartCoroutine(OnBuyProgress());
							}
						},
						MessageBoxConst.MsgBoxButton.OK_CANCEL,
						600,
						450
					);
				}
				else
				{
					StartCoroutine(OnBuyProgress());
				}
			}
		}

		/// <summary>
		/// Sends the buy for popupShopItem. States 205, 903 and 208 open the mana, token and gem
		/// popups, 805 and 806 open the amount popup, and 1 fetches and reloads the data; any other
		/// state shows the generic failure message.
		/// </summary>
		private IEnumerator OnBuyProgress()
		{
			shop.Buy(popupShopItem);

			while (shop.waiting)
			{
				yield return null;
			}

			RecommendPopup popup = null;
			switch (shop.state)
			{
				case 205:
					LoadingManager.Instance.HideLoading();
					popup = RecommendPopup.Show(600f, 350f);
					popup.SetContents(RecommendPopup.Type.MANA);
					popup.SetTransformParent(transformUIRoot);
					yield break;
				case 903:
					LoadingManager.Instance.HideLoading();
					popup = RecommendPopup.Show(600f, 350f);
					popup.SetContents(RecommendPopup.Type.TOKEN);
					popup.SetTransformParent(transformUIRoot);
					yield break;
				case 208:
					LoadingManager.Instance.HideLoading();
					popup = RecommendPopup.Show(600f, 350f);
					popup.SetContents(RecommendPopup.Type.GEM);
					popup.SetTransformParent(transformUIRoot);
					yield break;
				case 1:
					shop.GetShopDataRequest(shopId);

					while (shop.waiting)
					{
						yield return null;
					}

					StartCoroutine(SetCurrentShopData(shop.Get(shopId), false));

					while (!isSettedCurrentShopData)
					{
						yield return null;
					}

					// The item popup closes only after a successful buy; on errors it stays open
					// over the recommend popup.
					HidePopup();
					LoadingManager.Instance.HideLoading();

					ShowAssistansMessage(SERIF_TYPE_BOUGHT);

					yield return null;
					yield break;
				case 805:
				case 806:
					popup = RecommendPopup.Show(600f, 350f);
					popup.SetContents(RecommendPopup.Type.AMOUNT);
					popup.SetTransformParent(transformUIRoot);
					LoadingManager.Instance.HideLoading();
					yield break;
			}

			LoadingManager.Instance.HideLoading();
			MessageBox.Show(I18n.Instance.t("fail_buy_content", string.Empty), null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
		}

		/// <summary>
		/// Ignored while a request is running, so a second tap cannot resend the sale.
		/// </summary>
		public void OnRedeem()
		{
			if (shop.waiting)
			{
				return;
			}

			StartCoroutine(OnRedeemProgress());
		}

		/// <summary>
		/// Sells redeemItems, then fetches fresh data without checking shop.state, then closes the
		/// redeem popup and shows a redeem line.
		/// </summary>
		private IEnumerator OnRedeemProgress()
		{
			LoadingManager.Instance.ShowLoading(1f);

			shop.SellItems(redeemItems);

			while (shop.waiting)
			{
				yield return null;
			}

			shop.GetShopDataRequest(shopId);
			while (shop.waiting)
			{
				yield return null;
			}

			StartCoroutine(SetCurrentShopData(shop.Get(shopId), false));

			while (!isSettedCurrentShopData)
			{
				yield return null;
			}

			HideRedeemPopup();
			LoadingManager.Instance.HideLoading();
			ShowAssistansMessage(SERIF_TYPE_REDEEM);
		}

		/// <summary>
		/// An unknown type leaves the list empty and shows nothing. Otherwise the first entry after
		/// Shuffle() becomes the balloon text.
		/// </summary>
		private void ShowAssistansMessage(string type)
		{
			List<string> _assistantWordList = new List<string>();
			switch (type)
			{
				case SERIF_TYPE_WELCOME: _assistantWordList = welcomeWordList; break;
				case SERIF_TYPE_TAP: _assistantWordList = tapWordList; break;
				case SERIF_TYPE_REFRESH: _assistantWordList = refreshWordList; break;
				case SERIF_TYPE_BOUGHT: _assistantWordList = boughtWordList; break;
				case SERIF_TYPE_REDEEM: _assistantWordList = redeemWordList; break;
			}

			if (_assistantWordList.Count > 0)
			{
				textAssistant.text = _assistantWordList.Shuffle().FirstOrDefault();
				animatorAssistantBalloon.SetTrigger("Show");
			}
		}

		private void HideAssistansMessage()
		{
			animatorAssistantBalloon.SetTrigger("Hide");
		}

		public void OnSoldOutPopup()
		{
			shopSoldoutPopup = ShopSoldoutPopup.Show(720f, 450f);
			shopSoldoutPopup.SetContents(currentShopData);
			shopSoldoutPopup.transform.SetParent(transformUIRoot, false);

			//SEを再生
			SoundPlayer.Instance.PlayButtonOK();
		}

		public void OnAssistant()
		{
			ShowAssistansMessage(SERIF_TYPE_TAP);
		}

		/// <summary>
		/// Only one medal popup opens while the reference is set. Choosing a shop in it calls
		/// ChangeShop, and choosing a token opens its detail.
		/// </summary>
		public void OnPossessionMedal()
		{
			if (shopMedalPopup != null)
			{
				return;
			}

			shopMedalPopup = ShopMedalPopup.Show(1000f, 650f);
			shopMedalPopup.SetContents(token, shop, this.ChangeShop,
			delegate(int _tokenId)
			{
				this.ShowMedalDetail(_tokenId);
			});
			shopMedalPopup.transform.SetParent(transformUIRoot, false);

			//SEを再生
			SoundPlayer.Instance.PlayButtonOK();
		}

		public void ShowMedalDetail(int _tokenId)
		{
			ShopMedalDetailPopup popup = ShopMedalDetailPopup.Show(600f, 450f);
			popup.SetContents(_tokenId);
			popup.transform.SetParent(transformUIRoot, false);

			//SEを再生
			SoundPlayer.Instance.PlayButtonOK();
		}

		public Transform GetTransformUIRoot()
		{
			return transformUIRoot;
		}

		/// <summary>
		/// Stops quietly when the help popup cannot be created.
		/// </summary>
		public void PressHelpButton()
		{
			SoundPlayer.Instance.PlayButtonOK();

			InformationPopup informationPopup = InformationPopup.Show(980f, 660f);

			if (informationPopup == null)
			{
				return;
			}

			informationPopup.LoadRequestHelp(TEXT_FILE_NAME);
		}

		/// <summary>
		/// Undoes the player listener registration made in Start.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			this.shop.Dispose();
			GameManager.Instance.RemovePlayerListener(this);
		}

		/// <summary>
		/// Type 1 prices are read from mana, 2 from gem and 5 from the token held under
		/// sellContentId. For example, a gem price of 300 with 120 held gives isBuy false and an
		/// amount of 120; a negative holding is reported as 0.
		/// </summary>
		private ShopItemInfo GetShopItemInfo(ShopItem _shopItem)
		{
			ShopItemInfo shopItemInfo = new ShopItemInfo();

			int _considerationHaveAmount = 0;

			switch (_shopItem.sellContentType)
			{
				case 1:
					_considerationHaveAmount = GameManager.GetPlayer().mana;
					if (_considerationHaveAmount < _shopItem.sellContentAmount)
					{
						shopItemInfo.isBuy = false;
					}
					break;
				case 2:
					_considerationHaveAmount = GameManager.GetPlayer().gem;
					if (_considerationHaveAmount < _shopItem.sellContentAmount)
					{
						shopItemInfo.isBuy = false;
					}
					break;
				case 5:
					_considerationHaveAmount = token.Get(_shopItem.sellContentId);
					if (_considerationHaveAmount < _shopItem.sellContentAmount)
					{
						shopItemInfo.isBuy = false;
					}
					break;
			}

			shopItemInfo.considerationHaveAmount = _considerationHaveAmount <= 0 ? 0 : _considerationHaveAmount;

			return shopItemInfo;
		}

		private void UpdateSerifWord()
		{
			// Reset
			welcomeWordList.Clear();
			tapWordList.Clear();
			refreshWordList.Clear();
			boughtWordList.Clear();
			redeemWordList.Clear();

			// The total key count of the shop table bounds each loop, so a loop ends even when
			// every key exists. Starting at 1 allows at most _loopCount - 1 lines per type.
			int _loopCount = I18n.Instance.Count(TEXT_FILE_NAME);
			// Reads consecutive keys from 1 up to the first missing one. For example, with serifId
			// 3 and keys 3_welcome_1 to 3_welcome_3 present, three lines are added, and the
			// missing 3_welcome_4 stops the loop.
			string _key = currentShopData.serifId + "_" + SERIF_TYPE_WELCOME + "_";
			for (int i = 1; i < _loopCount; ++i)
			{
				if (I18n.Instance.ContainsKey(_key + i.ToString(), TEXT_FILE_NAME))
				{
					welcomeWordList.Add(I18n.Instance.t(_key + i.ToString(), TEXT_FILE_NAME));
				}
				else
				{
					break;
				}
			}

			_key = currentShopData.serifId + "_" + SERIF_TYPE_TAP + "_";
			for (int i = 1; i < _loopCount; ++i)
			{
				if (I18n.Instance.ContainsKey(_key + i.ToString(), TEXT_FILE_NAME))
				{
					tapWordList.Add(I18n.Instance.t(_key + i.ToString(), TEXT_FILE_NAME));
				}
				else
				{
					break;
				}
			}

			_key = currentShopData.serifId + "_" + SERIF_TYPE_REFRESH + "_";
			for (int i = 1; i < _loopCount; ++i)
			{
				if (I18n.Instance.ContainsKey(_key + i.ToString(), TEXT_FILE_NAME))
				{
					refreshWordList.Add(I18n.Instance.t(_key + i.ToString(), TEXT_FILE_NAME));
				}
				else
				{
					break;
				}
			}

			_key = currentShopData.serifId + "_" + SERIF_TYPE_BOUGHT + "_";
			for (int i = 1; i < _loopCount; ++i)
			{
				if (I18n.Instance.ContainsKey(_key + i.ToString(), TEXT_FILE_NAME))
				{
					boughtWordList.Add(I18n.Instance.t(_key + i.ToString(), TEXT_FILE_NAME));
				}
				else
				{
					break;
				}
			}

			_key = currentShopData.serifId + "_" + SERIF_TYPE_REDEEM + "_";
			for (int i = 1; i < _loopCount; ++i)
			{
				if (I18n.Instance.ContainsKey(_key + i.ToString(), TEXT_FILE_NAME))
				{
					redeemWordList.Add(I18n.Instance.t(_key + i.ToString(), TEXT_FILE_NAME));
				}
				else
				{
					break;
				}
			}
		}
	}
}
