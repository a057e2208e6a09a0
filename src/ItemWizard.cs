/*
 * Drives a two-pane item panel: the left pane shows an item's name, held amount and either orb
 * stats with equip and obtain buttons or, for souls, where to get it, while the right pane walks
 * the item's combine tree. AsyncCreateWizard first waits until the item and every material below
 * it in its combine tree have full data, then builds the left pane; AsyncCreateRightContent builds
 * the right pane from combinesStack, whose bottom entry is the root item and whose top is the one
 * shown. createState, written only by ChangeState, gates re-entry and Hide and drives the Animator
 * triggers. Combining sends packet 502, and ReceiveCombine redraws both panes from the reply.
 */
namespace Saga {

	using UnityEngine;
	using UnityEngine.UI;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Saga.Characters;

public class ItemWizard : MonoBehaviour, IDisposable {

	/// <summary>
	/// Slot index of the character's orb being viewed; passed to GetOrbState and GetOrbId, and
	/// reset to 0 on close.
	/// </summary>
	public int orbIndex { get; private set; }
	/// <summary>
	/// One step of the combine path: the item, its header icon (destroyed when popped) and whether
	/// CreateCombineBody found enough materials, which ExecCombine checks before sending.
	/// </summary>
	private class Combine {
		public Item item { get; private set; }
		public  GameObject icon;
		public bool combinable = true;

		public Combine(Item _item) {
			item = _item;
			combinable = true;
		}
	}

	/// <summary>
	/// Only the two CREATED states let Hide run; the LOADING states raise the mask.
	/// </summary>
	public enum ContentLoadingState {
		NONE,
		LEFT_LOADING,
		LEFT_CREATED,
		RIGHT_LOADING,
		RIGHT_CREATED
	}

	/// <summary>
	/// IsOption tests these as bit flags; HIDE_LEFT_CONTENT_BUTTONS is applied last in
	/// CreateSubjectDetail, so it overrides every other button decision.
	/// </summary>
	public enum Options {
		NONE						= 0,
		HIDE_LEFT_CONTENT_BUTTONS	= 1, // 下部のボタンを表示させないオプション
	}

	public ContentLoadingState createState { get; private set; }

	[SerializeField]
	private GameObject statusKeyValuePrefab;

	private SessionBase.EventHandler packetDispatchHandler;
	private TransformFinder leftFinder;
	private TransformFinder rightFinder;
	private Animator animator;
	private OrbUIView  orbUIView;
	private Item item;
	private Character character;
	private Stack<Combine> combinesStack = new Stack<Combine>();
	private Material disableMaterial;
	private Options options;
	private GameObject miniArrow;
	private GameObject perText;
	/// <summary>
	/// Kept so SetTrigger can reset the previous trigger before setting the next one.
	/// </summary>
	private string currentTrigger;

	public void SetOptions(Options _options) { options = _options; }

	private bool IsOption(Options _option) { return ((options & _option) != 0); }

	void Awake () {
		leftFinder = new TransformFinder(transform.Find("SlideInPanel/Contents/LeftContent"));
		rightFinder = new TransformFinder(transform.Find("SlideInPanel/Contents/RightContent"));
		animator = GetComponent<Animator>();

		ChangeState(ContentLoadingState.NONE);

		// パケットハンドラ登録
		packetDispatchHandler = Network.Instance.GetPacketHandler(this);
		// Replies to packet 502 reach ReceiveCombine through this handler, which Dispose
		// unregisters.
		Network.Instance.RegisterPacketHandler(packetDispatchHandler);

		SceneManager.Instance.SetDisposable(this);

		// A per-instance copy of the grayscale material, put on the left button image to show it
		// as unavailable.
		disableMaterial = Instantiate(Resources.Load<Material>("QuestBattle/GrayScale"));
	}

	/// <summary>
	/// Both LOADING states raise the mask, LEFT_CREATED plays Half, RIGHT_CREATED plays Full, and
	/// NONE only records the state; createState is written after these side effects.
	/// </summary>
	private void ChangeState(ContentLoadingState _state) {
		switch (_state) {
			case ContentLoadingState.LEFT_LOADING:
			case ContentLoadingState.RIGHT_LOADING:
				Masking(true);
				break;
			case ContentLoadingState.LEFT_CREATED:
				Half();
				break;
			case ContentLoadingState.RIGHT_CREATED:
				Full();
				break;
		}
		createState = _state;
	}

	/// <summary>
	/// Entry point for the left pane; it also binds Hide to the back key, which CloseItemWizard
	/// removes. The fields set here are read by every later build step.
	/// </summary>
	public void AsyncCreateWizard(Item _item, Character _character, int _orbIndex, OrbUIView _view) {
		SceneManager.Instance.AddBackKeyActionEvent(Hide);
		item = _item;
		character = _character;
		orbIndex = _orbIndex;
		orbUIView = _view;
		StartCoroutine(CreateWizardCoroutine(_character));
	}

	IEnumerator CreateWizardCoroutine(Character _character) {
		LoadingManager.Instance.ShowLoading();
		ChangeState(ContentLoadingState.LEFT_LOADING);

		// ソウル以外はitemHolderから直に情報取得する
		// そのため合成ツリーのItemDetail未読対策を講じる
		List<int> sendList = new List<int>();
		// An item counts as incomplete while its category is NONE, or while an orb or core still
		// lacks orbDetail.
		if (!isEnoughItemData(this.item)) {
			sendList.Add(this.item.id);
		}
		// Every material below the item in its tree is checked too, since the right pane later
		// reads them from itemHolder.
		Dictionary<int, int> children = GameManager.Instance.itemHolder.GetChildrenRecursive(new List<int>() { this.item.id });
		foreach (KeyValuePair<int, int> child in children) {
			if (!isEnoughItemData(GameManager.Instance.itemHolder.Get(child.Key))) {
				sendList.Add(child.Key);
			}
		}
		if (0 < sendList.Count) {
			GameManager.Instance.itemHolder.SendItemIds(sendList);
			// Orb details are requested when any sent id lacks them, and the wait below covers
			// every id sent.
			if (sendList.Exists(id => GameManager.Instance.itemHolder.Get(id).orbDetail == null)) {
				GameManager.Instance.itemHolder.SendOrbDetails(sendList);
			}
			for (int i = 0; i < sendList.Count; i++) {
				Item orbItem = GameManager.Instance.itemHolder.Get(sendList[i]);
				// Polls once per frame on the same Item instance, so the loop ends only after
				// itemHolder fills that instance in.
				while (!isEnoughItemData(orbItem)) {
					yield return null;
				}
			}
		}

		// The panes are built only once all data is present; LEFT_CREATED then plays the Half
		// animation.
		CreateSubjectHeader();
		CreateSubjectBody();
		ChangeState(ContentLoadingState.LEFT_CREATED);
		LoadingManager.Instance.HideLoading();
	}
	/// <summary>
	/// Example: an ORB_AND_CORE item whose orbDetail is still null returns false, while a SOUL with
	/// any category set returns true.
	/// </summary>
	private static bool isEnoughItemData(Item _item) { 
		if (_item.category == ItemConst.Category.NONE) {
			return false;
		}
		if (_item.category == ItemConst.Category.ORB_AND_CORE && _item.orbDetail == null) {
			return false;
		}
		return true;
	}
     		
	private void CreateSubjectHeader() {
		Text nameLabel = leftFinder.Find<Text>("SubjectHeader/Name/SubjectName");
		nameLabel.text = item.itemName;

		Transform iconCenter = leftFinder.Find("SubjectHeader/Held/IconCenter");
		// Destroy takes effect at end of frame, so the old icon lingers this frame alongside the
		// new one.
		foreach (Transform child in iconCenter) {
			Destroy(child.gameObject);
		}
		ItemIcon icon = ItemHelper.CreateIcon(item);
		icon.transform.SetParent(iconCenter, false);

		string amountFormat = string.Empty;
		// Souls with a character show owned against the evolution amount needed; other items, or
		// souls without a character, show only the owned amount.
		if (item.category == ItemConst.Category.SOUL && character != null) {
			// ソウルの場合、必要数字を表示------------
			int needAmount = character.GetNeedEvolutionItemAmount();
			amountFormat = string.Format(I18n.Instance.t("have_amount_per"), item.amount, needAmount);
			//-------------------------
		} else {
			amountFormat =  string.Format(I18n.Instance.t("have_amount"), item.amount);
		}
		Text amountLabel = leftFinder.Find<Text>("SubjectHeader/Held/HeldAmountText");
		amountLabel.text = amountFormat;
	}

	/// <summary>
	/// Both body panels are hidden first, then souls show HowToGet and every other item shows the
	/// orb detail.
	/// </summary>
	private void CreateSubjectBody() {
		leftFinder.Find("SubjectBody/SubjectDetail").gameObject.SetActive(false);
		leftFinder.Find("SubjectBody/HowToGet").gameObject.SetActive(false);

		if (item.category == ItemConst.Category.SOUL) {
			leftFinder.Find("HowToGet").gameObject.SetActive(true);
			StartCoroutine(leftFinder.Find<HowToGet>("HowToGet").Initialize(item.id));
		} else {
			leftFinder.Find("SubjectDetail").gameObject.SetActive(true);
			CreateSubjectDetail();
		}
	}

	/// <summary>
	/// Reads item.orbDetail without a null check, so it is only valid for non-soul items.
	/// </summary>
	private void CreateSubjectDetail() {
		//オーブパラメータ----
		Transform status = leftFinder.Find("SubjectBody/SubjectDetail/ItemStatus");
		foreach (Transform child in status) {
			Destroy(child.gameObject);
		}
		// One row per orb parameter, its label translated from the "main" table and its value
		// shown as a percentage, e.g. 5 becomes "+5%".
		foreach (KeyValuePair<string, int> keyValue in item.orbDetail.GetsParameterKeyValue()) {
			GameObject keyPrefab = Instantiate(statusKeyValuePrefab);
			keyPrefab.transform.Find("Key").GetComponent<Text>().text = I18n.Instance.t(keyValue.Key, "main");
			keyPrefab.transform.Find("Value").GetComponent<Text>().text = string.Format("+{0}%", keyValue.Value);
			keyPrefab.transform.SetParent(status, false);
		}
		//------------------
		// 装備可能（レベル）の表示----------------------
		StyledText equipNotice = leftFinder.Find<StyledText>("SubjectBody/SubjectDetail/EquipNotice");
		equipNotice.text = string.Format(I18n.Instance.t("equip_notice"), item.orbDetail.necessityLevel);
		// Red when the character's level is below the requirement, teal otherwise, including when
		// there is no character.
		equipNotice.SetColor(character != null && character.level < item.orbDetail.necessityLevel ? StyledText.COLORS.RED : StyledText.COLORS.TEAL);
		//---------------------------------------------
		// [装備する]の表示------------------
		Text equipButton = leftFinder.Find<Text>("SubjectBody/SubjectDetail/SubjectControll/LeftButton/LeftButtonText");
		equipButton.text = I18n.Instance.t("orb_set");
		// Default before the checks below: right button shown with its notice hidden. Later calls
		// override earlier ones, so the order of these checks decides the final state.
		RightButtonSetActive(true, false);
		//-----------------------------
		if (item.amount == 0) {
			// 持っていない場合----
			LeftButtonSetActive(false);
			//-------------------
		}
		if (character == null) {
			LeftButtonSetActive(false);
		} else if (character.level < item.orbDetail.necessityLevel) {
			// キャラクターのレベルが足りない-------
			LeftButtonSetActive(false);
			//----------------------------------
		} else {
			// EQUIPED greys the left button, EQUIP brightens it, CRAFT greys it and lights the
			// right button's notice, and the last two states grey it.
			switch (character.GetOrbState(orbIndex)) {
				case Character.OrbState.EQUIPED:
					LeftButtonSetActive(false);
					RightButtonSetActive(true, false);
					break;
				case Character.OrbState.EQUIP:
					LeftButtonSetActive(true);
					break;
				case Character.OrbState.CRAFT:
					LeftButtonSetActive(false);
					RightButtonSetActive(true, true);
					break;
				case Character.OrbState.CAN_ONLY_CRAFT:
				case Character.OrbState.NOT_EQUIP:
					LeftButtonSetActive(false);
					break;
			}
		}
		// Only COMBINABLE and NO_COMBINE keep the right button, relabelled with the how_obtain
		// text; any other combine state greys and hides both.
		switch (item.GetCombineState()) {
			case ItemHolder.CombineState.COMBINABLE:
			case ItemHolder.CombineState.NO_COMBINE:
				leftFinder.Find<Text>("RightButton", "RightButtonText").text = I18n.Instance.t("how_obtain");
				break;
			default:
				BothButtonSetActive(false);
				break;
		}

		if (IsOption(Options.HIDE_LEFT_CONTENT_BUTTONS)) {
			BothButtonSetActive(false);
		}
	}

	/// <summary>
	/// Inactive here only swaps in the grayscale material and hides the notice icon; the button
	/// object itself stays active.
	/// </summary>
	private void LeftButtonSetActive(bool _isActive) {
		Image leftImage = leftFinder.Find("SubjectBody/SubjectDetail/SubjectControll/LeftButton").GetComponent<Image>();
		Transform noticeIcon = leftFinder.Find("SubjectBody/SubjectDetail/SubjectControll/LeftButton/NoticeIcon");
		if (_isActive) {
			leftImage.material = null;
			noticeIcon.gameObject.SetActive(true);
		} else {
			leftImage.material = disableMaterial;
			noticeIcon.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Unlike the left button, this toggles the GameObject itself, calling SetActive only when the
	/// state actually differs.
	/// </summary>
	private void RightButtonSetActive(bool _isActive, bool _isNotice) {
		Transform rightButton = leftFinder.Find("SubjectBody/SubjectDetail/SubjectControll/RightButton");
		if (_isActive != rightButton.gameObject.activeSelf) {
			rightButton.gameObject.SetActive(_isActive);
		}
		Transform noticeIcon = leftFinder.Find("SubjectBody/SubjectDetail/SubjectControll/RightButton/NoticeIcon");
		if (_isNotice != noticeIcon.gameObject.activeSelf) {
			noticeIcon.gameObject.SetActive(_isNotice);
		}
	}

	private void BothButtonSetActive(bool _isActive) {
		LeftButtonSetActive(_isActive);
		RightButtonSetActive(_isActive, _isActive);
	}

	/// <summary>
	/// Returns ids root first, the order in which AsyncCreateRightContent(List&lt;int&gt;) pushes
	/// them back to rebuild the same path.
	/// </summary>
	public List<int>  GetCombinesList() {
		List<int> itemIds = new List<int>();
		foreach(Combine combine in combinesStack) {
			itemIds.Add(combine.item.id);
		}
		itemIds.Reverse();//stack はpushの逆順でyieldできます
		return itemIds;
	}

	/// <summary>
	/// Returns at once if a right-pane build is already running. With no list, the first call
	/// pushes the root item and later calls pop back to it, redrawing only if something was popped.
	/// With a list, each id is pushed, one per frame, onto the current stack.
	/// </summary>
	private IEnumerator CreateCombineCoroutine(List<int> _stackIdList = null) {
		if (createState == ContentLoadingState.RIGHT_LOADING) {
			yield break;
		}
		ChangeState(ContentLoadingState.RIGHT_LOADING);

		bool isExecute = true;
		if (_stackIdList == null) {
			if (combinesStack.Count == 0) {
				// これまで何も操作を受け付けていないなら、100%最初のItem--------------------.
				PushCombineStack(item);
				//--------------------------------------------------------------
			} else {
				// Pop条件を受けているか-----------
				isExecute = PopCombineStack(item);
				//--------------------------------
			}
		} else {
			foreach (int stackId in _stackIdList) {
				// 復元用--------------------
				PushCombineStack(GameManager.Instance.itemHolder.Get(stackId));
				//--------------------
				yield return null;
			}
		}
		if (isExecute) {
			// Stackを操作せずにCreateも呼ばれる可能性もあるため------
			CreateCombineBody();
			//-----------------------
		}
		ChangeState(ContentLoadingState.RIGHT_CREATED);
	}

	/// <summary>
	/// Adds a header icon for _item whose tap pops back to that entry and redraws. Every entry
	/// after the first gets a MiniArrow child placed 70 units to its left, and the header is
	/// scrolled to the new depth.
	/// </summary>
	private void PushCombineStack(Item _item) {
		Item itm = _item;
		Combine combine = new Combine(itm);

		ItemIcon icon = ItemHelper.CreateIcon(itm, ItemIcon.DefineParts.NONE, (Item _itm) => {
				if (PopCombineStack(_itm)) {
					CreateCombineBody();
				}
			});
		icon.ChangeScale(0.8f);
		icon.transform.SetParent(rightFinder.Find("CombineHeader/Viewport/Combines", "CombineStack"), false);
		if(combinesStack.Count != 0) {
			if (miniArrow == null) {
				// Loaded on first use and cached in the field.
				miniArrow = Resources.Load<GameObject>("UI/Common/ItemWizard/MiniArrow");
			}
			GameObject miniArrow_clone = Instantiate<GameObject>(miniArrow);
			miniArrow_clone.transform.SetParent(icon.transform, false);
			miniArrow_clone.transform.localPosition = new Vector3(-70, 0, 0);
		}

		combine.icon = icon.gameObject;
		combinesStack.Push(combine);
		StartCoroutine(ScrollCombinesStack(combinesStack.Count));
	}

	/// <summary>
	/// Pops from the top until the top equals _item, never removing the root entry; with null it
	/// pops at most one. Example: with A, B, C and C on top, calling with A pops C and B and
	/// returns true, while calling with C pops nothing and returns false.
	/// </summary>
	private bool PopCombineStack(Item _item = null) {
		bool isExecute = false;
		while (1 < combinesStack.Count && !combinesStack.Peek().item.Equals(_item)) {
			Combine combine = combinesStack.Pop();
			Destroy(combine.icon);
			isExecute = true;
			if (_item == null) {
				break;
			}
		}
		return isExecute;
	}

	private void ClearCombineStack() {
		combinesStack.Clear();
		DestroyChildren(rightFinder.Find("CombineHeader/Viewport/Combines", "CombineStack"));
	}

	private void DestroyChildren(Transform _parent) {
		foreach (Transform child in _parent) {
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Redraws the right pane for the top entry. An item that can't be combined shows HowToGet and
	/// stops here; a combinable one gets its result icon, material icons, cost and a branch graphic
	/// matching the icon count.
	/// </summary>
	private void CreateCombineBody() {
		if (combinesStack.Count == 0) {
			return;
		}

		//----------------------
		if (perText == null) {
			perText = Resources.Load<GameObject>("UI/Common/ItemWizard/PerText");
		}
		//----------------------

		MoveCombineCursor(combinesStack.Count);

		Combine combine = combinesStack.Peek();
		rightFinder.Find<Text>("CombineBody/Name/CombineName").text = combine.item.itemName;

		rightFinder.Find("CombineBody/CombineTree").gameObject.SetActive(false);

		if (combine.item.GetCombineState() != ItemHolder.CombineState.COMBINABLE) {
			// 合成不可-----------
			rightFinder.Find("CombineBody/HowToGet").gameObject.SetActive(true);
			StartCoroutine(rightFinder.Find<HowToGet>("HowToGet").Initialize(combine.item.id));
			//------------
			return;
		}
		rightFinder.Find("CombineBody/HowToGet").gameObject.SetActive(false);

		Transform combineItemIconCenter = rightFinder.Find("CombineTree", "CombineItemIcon");
		DestroyChildren(combineItemIconCenter);
		ItemIcon combineItemIcon = ItemHelper.CreateIcon(combine.item);
		combineItemIcon.transform.SetParent(combineItemIconCenter, false);

		Transform materials = rightFinder.Find("CombineTree", "Materials");
		// Reset before the material loop, which clears it whenever any material falls short.
		combine.combinable = true;
		int materialIndex = 0;
		DestroyChildren(materials);

		// 材料アイコン生成-----------------
		Dictionary<int, int> globalIdList = GameManager.Instance.itemHolder.GetChildren(combine.item.id);
		foreach (KeyValuePair<int, int> id_amount in globalIdList) {
			int id = id_amount.Key;
			Item mtrils_itm = GameManager.Instance.itemHolder.Get(id);
			// Orbs and cores get one icon per required unit, each showing its share of the owned
			// stock as "n/1".
			if (mtrils_itm.category == ItemConst.Category.ORB_AND_CORE) {
				int mtrils_owned = mtrils_itm.amount;
				int combinesEachAmount = id_amount.Value;
				for (int i = 0; i < combinesEachAmount; i++) {
					// Tapping a material pushes it onto the path and redraws the pane for it.
					ItemIcon iconElement = ItemHelper.CreateIcon(mtrils_itm, ItemIcon.DefineParts.FRAME, (Item _itm) => {
						PushCombineStack(_itm);
						CreateCombineBody();
					});
					iconElement.ChangeScale(new Vector3(0.8f, 0.8f, 0.8f));
					GameObject iconElement_obj;
					iconElement_obj = iconElement.gameObject;
					iconElement_obj.transform.SetParent(materials, false);
					GameObject appearWithPerTxt = GameObject.Instantiate(perText);
					StyledText enabled_txt = appearWithPerTxt.GetComponent<StyledText>();
					// Spreads the owned stock over the remaining slots, rounding up. Example:
					// owning 1 of 2 needed, slot 0 gets ceil(1/2)=1 and leaves 0, then slot 1 gets
					// ceil(0/1)=0, turns red and marks the combine as blocked; owning 3 gives 2,
					// then 1.
					int enabled_per = (int)Math.Ceiling(((float)mtrils_owned / (combinesEachAmount - i)));
					mtrils_owned = mtrils_owned - enabled_per;
					enabled_txt.text = string.Format("{0}/{1}", enabled_per, 1);
					RectTransform iconPerTextRect = appearWithPerTxt.GetComponent<RectTransform>();
					iconPerTextRect.SetParent(iconElement_obj.transform, false);
					if (enabled_per < 1) {
						enabled_txt.SetColor(StyledText.COLORS.RED);
						combine.combinable = false;
					}
					Image notifyBadge = appearWithPerTxt.transform.Find("CreatNotify").GetComponent<Image>();
					if (mtrils_itm.makeState == Item.MakeStatus.CRAFTABLE) {
						notifyBadge.enabled = true;
					} else {
						notifyBadge.enabled = false;
					}
					// Only for a short material whose status is HAVE, itemHolder is asked to
					// refresh its make status, and the callback updates this badge.
					if (mtrils_itm.makeState == Item.MakeStatus.HAVE && enabled_per < 1) {
						// 足りないコアか-------.
						GameManager.Instance.itemHolder.UpdateMakeStatus(
							mtrils_itm.id,
							(Item.MakeStatus _makeState) => {
								if (_makeState == Item.MakeStatus.CRAFTABLE) {
									notifyBadge.enabled = true;
								} else {
									notifyBadge.enabled = false;
								}
							},
							new List<int>(),
							true);
					}
					materialIndex++;
				}
			} else {
				// Other materials get a single icon showing owned against required, e.g. "3/5",
				// red when owned is below required.
				ItemIcon iconElement = ItemHelper.CreateIcon(mtrils_itm, ItemIcon.DefineParts.FRAME, (Item _itm) => {
					PushCombineStack(_itm);
					CreateCombineBody();
				});
				iconElement.ChangeScale(new Vector3(0.8f, 0.8f, 0.8f));
				GameObject iconElement_obj;
				iconElement_obj = iconElement.gameObject;
				iconElement_obj.transform.SetParent(materials, false);
				GameObject appearWithPerTxt = GameObject.Instantiate(perText);
				StyledText enabled_txt = appearWithPerTxt.GetComponent<StyledText>();
				enabled_txt.text = string.Format("{0}/{1}", mtrils_itm.amount, id_amount.Value);
				RectTransform iconPerTextRect = appearWithPerTxt.GetComponent<RectTransform>();
				iconPerTextRect.SetParent(iconElement_obj.transform, false);
				if (mtrils_itm.amount < id_amount.Value) {
					enabled_txt.SetColor(StyledText.COLORS.RED);
					combine.combinable = false;
				}
				Image notifyBadge = appearWithPerTxt.transform.Find("CreatNotify").GetComponent<Image>();
				if (mtrils_itm.makeState == Item.MakeStatus.CRAFTABLE) {
					notifyBadge.enabled = true;
				} else {
					notifyBadge.enabled = false;
				}
				materialIndex++;
			}
		}
		//---------------------------------
		// 合成時のリソース（ミラクルマナなど）表示----------
		rightFinder.Find<Text>("CombineTree", "CombineSubmit/CombineCost/CostText").text = combine.item.combineCost.ToString("#,0");
		rightFinder.Find<Image>("CombineTree", "CombineSubmit/CombineNotify").enabled = combine.combinable;
		//-------------------------------
		// バンザイズ-----------
		foreach (Transform overChild in rightFinder.Find("CombineTree", "CombineBranches")) {
			overChild.gameObject.SetActive(false);
		}
		//---------
		rightFinder.Find("CombineBranches", "Branch" + materialIndex).gameObject.SetActive(true);
		rightFinder.Find("CombineTree").gameObject.SetActive(true);
	}

	private void MoveCombineCursor(int _posNum) {
		RectTransform rect = rightFinder.Find("CombineHeader/Viewport/Combines", "CombineCursor") as RectTransform;
		// Each header slot is 115 units wide, starting at 71; depth 3 puts the cursor at x = 71 +
		// 2*115 = 301.
		rect.anchoredPosition = new Vector2(71 + (_posNum - 1) * 115, -20);
	}

	/// <summary>
	/// Does nothing until the stack holds more than four entries; after that it scrolls the header
	/// fully right so the newest icon is in view.
	/// </summary>
	private IEnumerator ScrollCombinesStack(int _posNum) {
		if (_posNum <= 4) {
			yield break;
		}
		// ドンピシャだと正常にスクロールできないので一瞬待つ------
		yield return new WaitForEndOfFrame();
		//-----------------------
		ScrollRect scroll = transform.Find("SlideInPanel/Contents/RightContent/CombineHeader").GetComponent<ScrollRect>();
		scroll.horizontalNormalizedPosition = 1f;
	}

	/// <summary>
	/// 右側創作物ページ生成処理（非同期）
	/// </summary>
	public void AsyncCreateRightContent() {
		StartCoroutine(CreateCombineCoroutine());
	}

	/// <summary>
	/// Rebuilds a saved path, such as one taken from GetCombinesList.
	/// </summary>
	public void AsyncCreateRightContent(List<int> _stackIdList) {
		StartCoroutine(CreateCombineCoroutine(_stackIdList));
	}

	/// <summary>
	/// Checks run in this order: already equipped, orb in the slot not owned, level or equip limit,
	/// and otherwise the equip request goes through orbUIView. Every path except the
	/// missing-character return then hides the wizard and plays the OK sound.
	/// </summary>
	public void PressEuipButton() {
		if (character == null) {
			return;
		}
		// 装備し終わっているキャラクターには適用したくないので--------
		int current_orb_id = character.GetOrbId(orbIndex);
		Character.OrbState orbState = character.GetOrbState(orbIndex);
		Item itm = item;
		//--------------
		if (orbState == Character.OrbState.EQUIPED) {
			MessageBox.Show(I18n.Instance.t("orb_already_set"));
		} else if (GameManager.Instance.itemHolder.Get(current_orb_id).amount == 0) {
			MessageBox.Show(I18n.Instance.t("orb_confirm_obtain"));
		} else if (orbState == Character.OrbState.CAN_ONLY_CRAFT || orbState == Character.OrbState.NOT_EQUIP) {
			MessageBox.Show(string.Format(I18n.Instance.t("equip_orb_limit_message"), itm.orbDetail.necessityLevel));
		} else {
			orbUIView.SendSetCharacterOrb(character, orbIndex);
		}
		Hide();
		SoundPlayer.Instance.PlayButtonOK();
	}

	public void PressCombineButton() {
		// The top entry is captured now, so the confirmation callback combines that entry even if
		// the stack changes meanwhile.
		Combine combine = combinesStack.Peek();
		ConfirmUseResourcePopup.Show(
			1,
			combine.item.combineCost,
			I18n.Instance.t("combine_confirm_message"),
			transform.parent,
			() => { ExecCombine(combine); }
		);
	}

	private void ExecCombine(Combine combine) {
		if (!combine.combinable) {
			MessageBox.Show(I18n.Instance.t("dont_combine_collect_orb"));
			return;
		}

		// Cost strictly above mana opens the mana recommend popup; mana equal to the cost is
		// enough to proceed.
		if (combine.item.combineCost > GameManager.GetPlayer().mana) {
			RecommendPopup recommendPopup = RecommendPopup.Show(600f, 350f);
			recommendPopup.SetContents(RecommendPopup.Type.MANA);
			recommendPopup.SetTransformParent(transform.parent);
			return;
		}

		RequestCombine(combine);
	}

	private void Masking(bool _isMasking) {
		GameObject mask = transform.Find("Mask").gameObject;
		// The mask is only touched when its state actually changes.
		if (mask.activeSelf != _isMasking) {
			mask.SetActive(_isMasking);
		}
	}

	private void Half() {
		SetTrigger("Half");
		Masking(true);
	}

	private void Full() {
		SetTrigger("Full");
		Masking(true);
	}

	/// <summary>
	/// Ignored while a pane is loading or the wizard is closed, so the back key can't cut a build
	/// short; otherwise it plays Hide, resets state and stack, then drops the mask.
	/// </summary>
	public void Hide() {
		if (createState != ContentLoadingState.LEFT_CREATED && createState != ContentLoadingState.RIGHT_CREATED) {
			return;
		}
		SetTrigger("Hide");
		CloseItemWizard();
		Masking(false);
	}

	public void PressHideButton() {
		SoundPlayer.Instance.PlayButtonCancel();
		Hide();
	}

	/// <summary>
	/// Resetting the old trigger stops one the Animator hasn't consumed yet from firing after the
	/// new one.
	/// </summary>
	private void SetTrigger(string _triggerName) {
		if (currentTrigger != null) {
			animator.ResetTrigger(currentTrigger);
		}
		currentTrigger = _triggerName;
		animator.SetTrigger(currentTrigger);
	}

	//
	// 合成リクエスト
	//
	private void RequestCombine(Combine _combine) {
		// The loading overlay shown here is hidden by ReceiveCombine; the request asks the server
		// to combine one unit of the entry's item.
		LoadingManager.Instance.ShowLoading();
		Network.Instance.GameServer.Send(PacketMessage.Create(
			502,
			new Dictionary<string, object> {
				{"item_id", _combine.item.id},
				{"amount", 1}
			},
			30
		));
	}

	//
	// 合成リクエスト後のレスポンス
	//
	[PacketDispatch(502)]
	public PacketResult ReceiveCombine(IMessage _msg) {
		// On failure it only hides loading and returns POPUP_FAILURE_JUMP_START. On success it
		// refreshes the header's owned amount, pops the top entry unless it is the root so the
		// parent shows again, then rebuilds both bodies.
		if (!_msg.IsStateOK) {
			LoadingManager.Instance.HideLoading();
			return PacketResult.POPUP_FAILURE_JUMP_START;
		}
		CreateSubjectHeader();
		if (1 < combinesStack.Count) {
			PopCombineStack();
		}
		CreateSubjectBody();
		CreateCombineBody();
		LoadingManager.Instance.HideLoading();
		MessageBox.Show(I18n.Instance.t("combine_completed"), delegate { });
		return PacketResult.SUCCESS;
	}

	/// <summary>
	/// Undoes the back-key binding and per-open state from AsyncCreateWizard; item and orbUIView
	/// keep their values.
	/// </summary>
	private void CloseItemWizard() {
		SceneManager.Instance.RemoveBackKeyActionEvent();
		ChangeState(ContentLoadingState.NONE);
		character = null;
		orbIndex = 0;
		ClearCombineStack();
	}

	//
	// IDisposable
	//
	public void Dispose() {
		// Releases the handler registered in Awake.
		Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
	}
}

}
