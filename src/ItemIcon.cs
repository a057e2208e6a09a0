/*
 * Shows an item or a reward content as a clickable UI icon. Either Initialize overload first hides
 * the images and makes them transparent, then stores the popup flags and display parts, then
 * starts a coroutine that queues sprite sheets for the icon and frame. When ResourceManager
 * reports the bundles loaded, the chained Action delegates assign the sprites and restore alpha,
 * and isLoading clears. Pointer events drive a press state: a press shrinks the icon and starts a
 * long-press timer, and a release with no long press or drag raises the click callbacks or an
 * information popup. OnEnable resumes an initialization coroutine that deactivation interrupted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Saga
{
/// <summary>
/// The EventSystem sends down, up and exit events to the press logic below, but only while
/// baseImage.raycastTarget is on, and Initialize ties that to IsClickAction.
/// </summary>
public class ItemIcon : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	#region Public variable

	/// <summary>
	/// Content types of quest rewards; the values are CommonConst's.
	/// </summary>
	public enum Kind {
		ITEM		= CommonConst.CONTENT_TYPE_ITEM,
		EQUIPMENT	= CommonConst.CONTENT_TYPE_EQUIPMENT,
	}

	/// <summary>
	/// Bit flags that choose the optional parts. The named combinations are aliases: AMOUNT_FRAME
	/// is 1|2 = 3, and BASIC_ICON is 0, which matches no part in IsParts.
	/// </summary>
	public enum DefineParts {
		NONE			= 0,
		AMOUNT			= 1 << 0,
		FRAME			= 1 << 1,

		BASIC_ICON		= NONE,
		WITH_AMOUNT		= AMOUNT,
		ORB_ICON		= FRAME,
		AMOUNT_FRAME	= AMOUNT | FRAME,
	}

	/// <summary>
	/// Set by the Item overload of Initialize and replaced during the grade refresh; the content
	/// overload leaves it as it was.
	/// </summary>
	public Item item { get; private set; }
	/// <summary>
	/// Filled only by the content overload of Initialize.
	/// </summary>
	public Contents contents { get; private set; }

	/// <summary>
	/// True from Reset until the bundle load callback runs; when no asset path is queued no load
	/// starts, so it stays true.
	/// </summary>
	public bool isLoading { get; protected set; }

	public delegate void NotifyClicked(Item _item);
	public delegate void NotifyClickedIcon(ItemIcon _itemIcon);
	public delegate void NotifyLongPressed(Item _item);

	/// <summary>
	/// Any non-null callback counts toward IsClickAction, but raycastTarget is only recomputed
	/// inside Initialize, so assign these before initializing for presses to reach the icon.
	/// </summary>
	public NotifyClicked notifyClicked { protected get; set; }
	public NotifyClickedIcon notifyClickedIcon { protected get; set; }
	public NotifyLongPressed notifyLongPressed { protected get; set; }

	#endregion
	/// <summary>
	/// Unity stops a GameObject's coroutines when it is deactivated; starting the stored enumerator
	/// again continues it from where it paused, and a finished one just ends.
	/// </summary>
	private void OnEnable()
	{
		if (initializeProcess != null)
		{
			StartCoroutine(initializeProcess);
		}
	}

	#region Privatevariable

	/// <summary>
	/// Restored on release and used as the base for the pressed shrink; only ChangeScale updates
	/// it.
	/// </summary>
	protected Vector3 defaultScale = Vector3.one;
	[SerializeField]private Text amountText;
	[SerializeField]private Image baseImage;
	[SerializeField]private Image frameImage;
	[SerializeField]private Image frameImageBase;
	[SerializeField]private Image	 characterImage;				// キャラクターアイコン
	[SerializeField]private GameObject 	characterIcon;				// キャラクターアイコン
	private Color 	iconColor;							// 色
	/// <summary>
	/// x and y shrink to 95 percent; z is left as it is.
	/// </summary>
	private readonly static Vector3 PRESSED_SCALE = new Vector3(0.95f, 0.95f, 1f); 	            // クリック時Scale
	private bool 	isPressed;						// クリックされているか
	/// <summary>
	/// Holds only the long-press coroutine so it can be stopped; the load coroutine is kept in
	/// initializeProcess.
	/// </summary>
	private IEnumerator coroutine;
	private IEnumerator initializeProcess;

	private bool isClickPopup = false;
	private bool 	isPopup = false;
	private GameObject itemPopup = null;
	private static GameObject defaultItemPopupPrefab = null;

	private DefineParts defineParts;

	public GameObject goCheck;

	#endregion

	#region Privatemethod
	/// <summary>
	/// True when the two masks share a bit. For example AMOUNT_FRAME (3) &amp; FRAME (2) = 2 gives
	/// true, while NONE never matches.
	/// </summary>
	private bool IsParts(DefineParts _part1, DefineParts _part2)
	{
		return ((_part1 & _part2) != 0) ? true : false;
	}

	public void ChangeScale(float _scale)
	{
		Vector3 scale = new Vector3(_scale, _scale, _scale);
		ChangeScale(scale);
	}

	public void ChangeScale(Vector3 _scale)
	{
		// Setting both keeps the release path restoring this size rather than the prefab's.
		defaultScale = transform.localScale = _scale;
	}

	//---------------------------------------------------------
	//! @brief クリックアクションの有無を判定する
	//! @param なし
	//! @return 有無
	//!
	//---------------------------------------------------------
	public bool IsClickAction()
	{
		// The popup flags count even when no item is set, so content icons created with _isPopup
		// still take presses.
		return isClickPopup || isPopup || notifyClicked != null || notifyClickedIcon != null || notifyLongPressed != null;
	}

	/// <summary>
	/// Shows the frame base with the frame's RGB at alpha 0, leaving an invisible hit area; the
	/// Item load path uses it for the SOUL category.
	/// </summary>
	public void NoFrameClickEnabled()
	{
		frameImageBase.gameObject.SetActive(true);
		frameImageBase.color = new Color(frameImage.color.r, frameImage.color.g, frameImage.color.b, 0f);
	}

	/// <summary>
	/// Runs at the start of each Initialize: it hides both frame objects and makes base and frame
	/// fully transparent so no stale sprite shows while loading; the load callbacks raise alpha
	/// back to 1.
	/// </summary>
	private void Reset()
	{
		isLoading = true;
		frameImage.gameObject.SetActive(false);
		frameImageBase.gameObject.SetActive(false);
		baseImage.color = new Color(baseImage.color.r, baseImage.color.g, baseImage.color.b, 0);
		frameImage.color = new Color(frameImage.color.r, frameImage.color.g, frameImage.color.b, 0);
	}

	public void Initialize(Item _item, DefineParts _defParts, bool _isClickPopup = true, bool _isLongTapPopup = false)
	{
		Reset();
		item = _item;
		isClickPopup = _isClickPopup;
		isPopup = _isLongTapPopup;
		defineParts = _defParts;

		// Must come after the flags are stored, since IsClickAction reads them.
		baseImage.raycastTarget = IsClickAction();

        // Consumables go through the content coroutine with type 3 and their id and amount, so
        // they skip the orb frame and grade logic; other items use the Item coroutine.
        if(ResourceManager.JudgeItemCategory(_item.id) == ResourceManager.ITEM_RES_CATEGORY.CONSUME)
        {
            initializeProcess = InitializeCroutine(3, item.id, item.amount);
        }
        else
        {
            initializeProcess = InitializeCroutine(_item);
        }
        
		StartCoroutine(initializeProcess);
	}
	/// <summary>
	/// Builds a Contents record instead of an Item; click popups are forced off, so only callbacks
	/// or the long-press flag enable input.
	/// </summary>
	public void Initialize(int _contentType, int _contentId, int _amount, DefineParts _defParts, bool _isPopup = false)
	{
		Reset();
		isClickPopup = false;
		isPopup = _isPopup;
		defineParts = _defParts;

		//情報セット
		contents = new Contents();
		contents.type = _contentType;
		contents.id = _contentId;
		contents.amount = _amount;

		// Tokens read token_<id> and token_detail_<id> from the item table, items read name_<id>
		// and detail_<id>, and any other type gets empty strings.
		if (_contentType == CommonConst.CONTENT_TYPE_TOKEN) {
			contents.name = I18n.Instance.t("token_" + _contentId, "item");
			contents.description = I18n.Instance.t("token_detail_" + _contentId, "item");
		}
		else if (_contentType == CommonConst.CONTENT_TYPE_ITEM) {
			contents.name = I18n.Instance.t("name_" + _contentId, "item");
			contents.description = I18n.Instance.t("detail_" + _contentId, "item");
		}
		else {
			contents.name = string.Empty;
			contents.description = string.Empty;
		}

		baseImage.raycastTarget = IsClickAction();
		initializeProcess = InitializeCroutine(_contentType, _contentId, _amount);
		StartCoroutine(initializeProcess);
	}

	/// <summary>
	/// Re-runs the Item path with the parts and popup flags stored by the previous call.
	/// </summary>
	public void UpdateData(Item _item)
	{
		Initialize(_item, defineParts, isClickPopup, isPopup);
	}

	/// <summary>
	/// Asset paths are collected in a dictionary keyed by path so duplicates are skipped, and one
	/// sprite-setting Action is chained per part; all of them are applied together once every
	/// bundle arrives.
	/// </summary>
	private IEnumerator InitializeCroutine(Item _item)
	{
        Action loadedAction = null;
		Dictionary<string, AssetType> loadResourceList = new Dictionary<string, AssetType>();

		//------------------
		//
		// 事前設定
		//
		//------------------
		{
			if (characterIcon != null)
			{
				characterIcon.SetActive(false);
			}
		}

		//------------------
		//
		// イメージ取得イベント生成
		//
		//------------------
		{
			// A null path skips the base sprite entirely.
			string itemAssetPath = ResourceManager.GetItemAssetPath(_item.id);
			if(itemAssetPath != null)
			{
				if (false == loadResourceList.ContainsKey(itemAssetPath))
				{
					loadResourceList.Add(itemAssetPath, AssetType.SPRITESHEET);
				}
				loadedAction += SetBaseImage(_item.id);
			}
		}

		//------------------
		//
		// 個数テキストの有効化
		//
		//------------------
		{
			// The amount shows only above 1: with WITH_AMOUNT an amount of 1 hides the text, and 5
			// shows "5".
			if (IsParts(DefineParts.AMOUNT, defineParts) && item.amount >  1)
			{
				SetAmountText(item.amount);
				amountText.gameObject.SetActive(true);
			}
			else
			{
				amountText.gameObject.SetActive(false);
			}
		}


		//------------------
		//
		// フレームイメージ取得イベント生成
		//
		//------------------
		{
			// Any orb category other than OTHER gets a frame even without the FRAME flag.
			if (_item.orbCategory != ItemConst.OrbCategory.OTHER || IsParts(DefineParts.FRAME, defineParts))
			{
				// A grade of 0 means the item data is not filled in. The code requests the id from
				// itemHolder, takes the holder's entry, and yields one frame at a time until its
				// grade is non-zero before choosing a frame.
				if(_item.grade == 0)
				{ // 本来は滅多に通らないはずのルート
                    GameManager.Instance.itemHolder.SendItemIds(new List<int>{item.id});
				    item = GameManager.Instance.itemHolder.Get(item.id);
                    while(item.grade == 0)
                    {
                        yield return null;
                    }
                    if(item.category == ItemConst.Category.SOUL)
                    {
                        NoFrameClickEnabled();
                    }
				}
				string framePath = ResourceManager.GetOrbFrameAssetPath(_item.orbCategory);
				if (framePath != null)
				{
					if (false == loadResourceList.ContainsKey(framePath))
					{
						loadResourceList.Add(framePath, AssetType.SPRITESHEET);
					}
					// The frame uses the grade of the possibly refreshed item together with the
					// orb category of the original argument.
					loadedAction += SetFrame(item.grade, _item.orbCategory);
					frameImage.gameObject.SetActive(true);
				}
			}
			else
			{
				frameImage.gameObject.SetActive(false);
			}
		}

		//イメージ読み込み
		if (0 < loadResourceList.Count)
		{
			// The callback checks this != null, which Unity's overloaded comparison makes false
			// once the icon is destroyed, so sprites are not assigned to a destroyed object;
			// isLoading is cleared either way.
			Singleton<ResourceManager>.Instance.GetAssetBundle(
				loadResourceList,
				false,
				(string[] _pathes) => {
					if(this != null)
					{
						loadedAction();
					}
					isLoading = false;
				},
				true);
		}

		yield break;
	}
	//baseImageセットイベント作成
	private Action SetBaseImage(int _itemId)
	{
		// Adding 1 to alpha only when it is 0 turns the transparent state from Reset into alpha 1,
		// without touching a colour already set through SetIconColor.
		return () => {
			Sprite itemIcon = Singleton<ResourceManager>.Instance.FetchItemIcon(_itemId);
			if (itemIcon != null)
			{
				baseImage.sprite = itemIcon;
				if(baseImage.color.a == 0)
				{
					SetIconColor(baseImage.color + new Color(0f, 0f, 0f, 1f));
				}
			}
		};
	}

	//続き(トークンかどうか)
	private IEnumerator InitializeCroutine(int _contentType, int _contentId, int _amount)
	{
		Action loadedAction = null;
		Dictionary<string, AssetType> loadResourceList = new Dictionary<string, AssetType>();

		//------------------
		//
		// イメージ取得イベント生成
		//
		//------------------
		{
			string itemAssetPath = ResourceManager.GetOtherItemAssetPath(_contentType, _contentId);

			loadResourceList.Add(itemAssetPath, AssetType.SPRITESHEET);
			loadedAction += SetBaseImage(_contentType, _contentId);
		}

		//------------------
		//
		// 個数テキストの有効化
		//
		//------------------
		{
			if (IsParts(DefineParts.AMOUNT, defineParts) && 1 < _amount)
			{
				SetAmountText(_amount);
				amountText.gameObject.SetActive(true);
			}
			else
			{
				amountText.gameObject.SetActive(false);
			}
		}

		//------------------
		//
		// 事前設定
		//
		//------------------
		{
			if (characterIcon != null)
			{
				characterIcon.SetActive(false);
			}
		}

		// With FRAME, the frame base is shown, and if the content id maps to a character id above
		// 0, that character's step 2 icon is queued as a single sprite.
		if (IsParts(DefineParts.FRAME, defineParts) )
		{
			frameImageBase.gameObject.SetActive(true);
			int characterId = Item.GetCharacterIdFromKeyId(_contentId);
			if (0 < characterId)
			{// キャラクター情報アイコン
				string iconPath = Character.GetIconPath(characterId, 2);
				if (false == loadResourceList.ContainsKey(iconPath))
				{
					loadResourceList.Add(iconPath, AssetType.SPRITE);
				}
				loadedAction += SetCharacterIcon(iconPath, characterId, 2);
			}
		}
		else
		{
			frameImageBase.gameObject.SetActive(false);
		}

		//イメージ読み込み
		if (0 < loadResourceList.Count)
		{
			Singleton<ResourceManager>.Instance.GetAssetBundle(
				loadResourceList,
				false,
				(string[] _pathes) => {
					if(this != null)
					{
						loadedAction();
					}
					isLoading = false;
				},
				true);
		}

		yield break;
	}

	//アイテム取得baseImageセットイベント生成
	private Action SetBaseImage(int _contentType, int _contentId)
	{
		return () => {
			Sprite itemIcon = Singleton<ResourceManager>.Instance.FetchOtherItemIcon(_contentType, _contentId);
			if (itemIcon != null)
			{
				baseImage.sprite = itemIcon;
				if(baseImage.color.a == 0)
				{
					SetIconColor(baseImage.color + new Color(0f, 0f, 0f, 1f));
				}
			}
		};
	}

	//ベースイメージ(背景)セットイベント生成
	private Action SetFrame(int _grade, ItemConst.OrbCategory _orbCategory)
	{
		// Applies the sprite for this grade and orb category and makes the frame opaque; a null
		// sprite leaves the frame transparent from Reset.
		return () => {
			Sprite frame = Singleton<ResourceManager>.Instance.FetchOrbFrame(_grade, _orbCategory);
			if (frame != null)
			{
				frameImage.sprite = frame;
				frameImage.color = new Color(frameImage.color.r, frameImage.color.g, frameImage.color.b, 1);
			}
		};
	}

	//キャラクターアイコンセットイベント生成
	private Action SetCharacterIcon(string _iconPath, int _characterId, int _step)
	{
		// Turns the character icon object on only after its sprite is set; without characterImage
		// nothing changes.
		return () => {
			if (characterImage != null)
			{
				characterImage.sprite = Singleton<ResourceManager>.Instance.FetchCharacterIcon(_characterId, _step);
				if (characterIcon != null)
				{
					characterIcon.SetActive(true);
				}
			}
		};
	}

	/// <summary>
	/// The default NONE colours only the base image; pass a mask containing FRAME to tint the frame
	/// too.
	/// </summary>
	public void SetIconColor(Color _color, DefineParts _defParts = DefineParts.NONE)
	{
		iconColor = _color;
		DrawIconColor(_defParts);
	}

	private void DrawIconColor(DefineParts _defParts)
	{
		baseImage.color = iconColor;
		if (IsParts(DefineParts.FRAME, _defParts))
		{
			frameImage.color = iconColor;
		}
	}

	private void ChangeMaterial(Material _material)
	{
		baseImage.material = _material;
		frameImage.material = _material;
	}

	/// <summary>
	/// The grey material is loaded and instantiated once and shared by every icon through a static
	/// field; false sets null, which returns the Images to their default material.
	/// </summary>
	public void ChangeGrayScale(bool _isGray) {
		if(disableMaterial == null)
		{
			disableMaterial = Material.Instantiate(Resources.Load<Material>("QuestBattle/GrayScale"));
		}
		if(_isGray)
		{
			ChangeMaterial(disableMaterial);
		}
		else
		{
			ChangeMaterial(null);
		}
	}
	private static Material disableMaterial = null;

	//---------------------------------------------------------
	//! @brief アイテムの数量表示を設定する
	//! @param 表示数
	//! @return なし
	//!
	//---------------------------------------------------------
	public void SetAmountText(int _amount)
	{
		// Switches the text on itself, so calling this directly shows the amount even where
		// Initialize hid it.
		if (!amountText.IsActive())
		{
			amountText.gameObject.SetActive(true);
		}
		amountText.text = _amount.ToString();
	}

	//---------------------------------------------------------
	//! @brief クリック開始
	//! @param なし
	//! @return なし
	//!
	//---------------------------------------------------------
	public void OnPointerDown(PointerEventData eventData)
	{
		// 押されているフラグを更新
		ChangePressedState(true);
	}

	//---------------------------------------------------------
	//! @brief クリック終了
	//! @param なし
	//! @return なし
	//!
	//---------------------------------------------------------
	public void OnPointerUp(PointerEventData eventData)
	{
		// クリックされたイベントを発行
		if (isPressed && state != STATE.LONG_PRESS && !eventData.dragging)
		{
			CallClicked();
		}

		// クリックフラグを更新
		ChangePressedState(false);
	}

	//---------------------------------------------------------
	//! @brief クリック終了
	//! @param なし
	//! @return なし
	//!
	//---------------------------------------------------------
	public void OnPointerExit(PointerEventData eventData)
	{
		// クリックフラグを更新
		ChangePressedState(false);
	}

	//---------------------------------------------------------
	//! @brief 押下状態を変更する
	//! @param 押されているか
	//! @return なし
	//!
	//---------------------------------------------------------
	private void ChangePressedState(bool _isPressed)
	{
		// 押されている状態に変更がなければ何もしない
		if (_isPressed == isPressed)
		{
			return;
		}

		// クリックアクションの有無によって挙動の制御をする
		if (!IsClickAction())
		{
			// Icons with no click action never enter the pressed state, so they neither shrink nor
			// time a long press.
			return;
		}

		if (_isPressed)	// 押された
		{
			if(isChangeScale && !Tutorials.Tutorial.isAvailable)
			{
				// アイテムを縮小する
				Vector3 scale = defaultScale;
				// For example, defaultScale (1.2, 1.2, 1.2) scaled by PRESSED_SCALE gives (1.14,
				// 1.14, 1.2).
				scale.Scale(PRESSED_SCALE);
				gameObject.transform.localScale = scale;					
			}

			// 長押し判定
			SafetyStartCoroutine(PressCoroutine());
		}
		else // 押されていない
		{
			// サイズを元に戻す
			if (isChangeScale)
			{
				gameObject.transform.localScale = defaultScale; 
			}
			// 長押し判定を解除
			StopCoroutine();

			// 状態を解除
			state = STATE.NONE;
		}

		// クリック状態更新
		isPressed = _isPressed;
	}

	//---------------------------------------------------------
	//! @brief コルーチンを安全に開始する
	//! @param 開始するコルーチン
	//! @return なし
	//!
	//---------------------------------------------------------
	protected void SafetyStartCoroutine(IEnumerator _coroutine)
	{
		// Stops any previous long-press timer first, so repeated presses do not run two timers at
		// once.
		StopCoroutine();

		coroutine = _coroutine;
		StartCoroutine(coroutine);
	}

	//---------------------------------------------------------
	//! @brief コルーチンを停止する
	//! @param なし
	//! @return なし
	//!
	//---------------------------------------------------------
	protected void StopCoroutine()
	{
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
		}
	}

	//---------------------------------------------------------
	//! @brief 長押し判定を行う
	//! @param なし
	//! @return なし
	//!
	//---------------------------------------------------------
	private IEnumerator PressCoroutine()
	{
		// A hold of 0.6 s fires the long press. A hold that has a long press action sets state to
		// LONG_PRESS, so the release afterwards raises no click.
		yield return new WaitForSeconds(0.6f);

		// notifyLongPressed takes precedence over the popup; the popup needs both the long-tap
		// flag and an item, so content-only icons open nothing here.
		if (notifyLongPressed != null)
		{
			state = STATE.LONG_PRESS;
			notifyLongPressed(item);
		}
		else if (isPopup && item != null)
		{
			state = STATE.LONG_PRESS;
			SoundPlayer.Instance.PlayButtonOK();
			// The popup is parented under the object named UIRoot, which is looked up by name on
			// each call.
			Transform UIRoot = GameObject.Find("UIRoot").transform;
			// Items in the ORB_AND_CORE category with the ORB orb category open the orb popup
			// through a coroutine that waits for it to load; every other item opens
			// ItemInformationPopup.
			if (item.category.Equals(ItemConst.Category.ORB_AND_CORE) && (item.orbCategory == ItemConst.OrbCategory.ORB) )
			{// オーブ特殊表示
				StartCoroutine(ShowOrbPopupCoroutine(item));
			}
			else
			{
                ItemInformationPopup popup = ItemInformationPopup.Show(570f, 620f);
                popup.transform.SetParent(UIRoot.transform, false);
                popup.SetContents(item);
			}
		}
	}
	/// <summary>
	/// Hides the held popup object rather than destroying it, and only when long-press popups are
	/// enabled.
	/// </summary>
	private void HidePopup()
	{
		if (!isPopup) {
			return;
		}

		if(itemPopup != null)
		{
			itemPopup.SetActive(false);
		}
	}

	/// <summary>
	/// Callbacks take priority over the click popup; when both callbacks are set, notifyClicked
	/// runs before notifyClickedIcon.
	/// </summary>
	private void CallClicked()
	{
		// クリックされたイベントを発行
		if (notifyClicked != null || notifyClickedIcon != null)
		{
			if (notifyClicked != null)
			{
				notifyClicked(item);
			}
			if (notifyClickedIcon != null)
			{
				notifyClickedIcon(this);
			}
		}
		else if (isClickPopup && item != null)
		{
			SoundPlayer.Instance.PlayButtonOK();
			Transform UIRoot = GameObject.Find("UIRoot").transform;
			if (item.category.Equals(ItemConst.Category.ORB_AND_CORE) && (item.orbCategory == ItemConst.OrbCategory.ORB) )
			{// オーブ特殊表示
				StartCoroutine(ShowOrbPopupCoroutine(item));
			}
			else
			{
                ItemInformationPopup popup = ItemInformationPopup.Show(570f, 620f);
                popup.transform.SetParent(UIRoot.transform, false);
                popup.SetContents(item);
			}
		}
	}
	/// <summary>
	/// Keeps the loading indicator up from showing the popup until popup.isInitialized turns true,
	/// checking once per frame.
	/// </summary>
	private IEnumerator ShowOrbPopupCoroutine(Item _item)
	{
		LoadingManager.Instance.ShowLoading(1f);

		Transform UIRoot = GameObject.Find("UIRoot").transform;
		OrbInformationPopup popup = OrbInformationPopup.Show(570f, 620f);
		popup.SetContents(_item);
		popup.transform.SetParent(UIRoot.transform, false);
		while(!popup.isInitialized)
		{
			yield return null;
		}

		LoadingManager.Instance.HideLoading();
	}

	#endregion

	/// <summary>
	/// Turning scaling off stops both the press shrink and the restore on release.
	/// </summary>
	public void EnableChangeScale(bool _bool)
	{
		isChangeScale = _bool;
	}

	private bool isChangeScale = true;


	protected enum STATE
	{
		NONE = 0,
		LONG_PRESS = 1,
	}
	/// <summary>
	/// Reset to NONE on each release, so LONG_PRESS lasts only for the press in which it was set.
	/// </summary>
	protected STATE state;

    /// <summary>
    /// A plain record that the content overload of Initialize fills with type, id, amount and
    /// localized text.
    /// </summary>
    public class Contents
    {
        public int type;
        public int id;
        public int amount;
        public string name;
        public string description;
    }
}
}
