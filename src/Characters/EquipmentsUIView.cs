/*
 * Runs the character equipment screen, which moves between a per-character slot view and a
 * selectable list of gear, accessories or skins, and sends equip, unequip, swap, auto-equip and
 * unequip-all requests to the game server. Slot cells and the list generator call back into this
 * class. A click stores a preview item in changingEquipment, which drives the parameter comparison
 * and the equip/remove buttons. OnEquip sends a request, and the matching PacketDispatch handler
 * then refreshes the affected icons and returns to the slot view. When the "equipment_preset"
 * feature is open, the send methods first record sequence and character ids in shared lists, and
 * UpdateByPresetData pushes those ids into the preset holder and then clears them.
 */
using Saga.Tutorials;
using UnityEngine;
using UnityEngine.UI;

namespace Saga.Characters {
/**
 * 装備メインクラス.
 */

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Registers itself for packet dispatch in Awake. Most state here lasts for as long as the screen
/// is open and is cleared by Close, by Open, or by the response handlers.
/// </summary>
public class EquipmentsUIView : MonoBehaviour, System.IDisposable {
    [SerializeField]
    private CharactersMain mainScriptForBackButton;

    [SerializeField]
    private RectTransform header;
    [SerializeField]
    private RectTransform scrollContent;

    [SerializeField]
    private GameObject scrollContentPrefab;

    [SerializeField]
    private GameObject equipmentSelectedPrefab;

    [SerializeField]
    private GameObject CharacterEquipmentsUIView;
    [SerializeField]
    private GameObject EquipmentListUIView;
    [SerializeField]
    private Text EquipViewTitle;
    [SerializeField]
    private RectTransform currentCharacterIcon;
    [SerializeField]
    private RectTransform currentCharacterParameters;
    [SerializeField]
    private GameObject parameterLabelValuePrefab;
    [SerializeField]
    private ToggleDisableButton tdEquipmentListInEquipButton;
    [SerializeField]
    private EquipmentsListGenerator listGenerator;
    [SerializeField]
    private HorizonScrollCharacters horizonScroll;
    [SerializeField]
    private Text SortPopupText;
    [SerializeField]
    private GameObject goSortAsc;
    [SerializeField]
    private GameObject goSortDesc;
    [SerializeField]
    private GameObject goEquipButton;
    [SerializeField]
    private GameObject goRemoveButton;
    [SerializeField]
    private CharactersUIViewModel viewModel;

    [SerializeField]
    SkinContent skinContent;

    [SerializeField]
    private RenderCamera characterRenderCamera;

#region Header
    /// <summary>
    /// Slot cells indexed by equip slot, one gear cell per entry in
    /// CharacterConst.GRADE_TO_BORDER_COLOR, created once in Initialize and then reused.
    /// </summary>
    private List<EquipmentCell> equipmentCells = new List<EquipmentCell>();
    /// <summary>
    /// Accessory counterpart of equipmentCells, built in the same loop so both lists always have
    /// the same length.
    /// </summary>
    private List<EquipmentCell> accessoryCells = new List<EquipmentCell>();
    /// <summary>
    /// Guards the one-time creation of cells, parameter rows and list callbacks, so that reopening
    /// the screen only hides and refills them.
    /// </summary>
    private bool isInitialized = false;
    /// <summary>
    /// Column count passed to the list generator on every Generate or SortWithGenerate call.
    /// </summary>
    private const int EQUIPMENT_LIST_COLUMN_COUNT = 7;
#endregion

#region List
    /// <summary>
    /// Anchored positions captured on the first Initialize, so the 60-unit skin-lock offset is
    /// always added to the original position and never piles up over repeated opens.
    /// </summary>
    private Vector2 headerPosition;
    private Vector2 scrollContentPosition;
#endregion

#region 一括装備
    [SerializeField] private GameObject autoEquipUI;
    #endregion

    /// <summary>
    /// Set to true on every path through SetPresetImages, either at once or after the asset bundle
    /// callback has applied the sprites.
    /// </summary>
    private bool isPresetImageLoaded;
    public bool IsImageLoaded {
        get {
            if (isPresetImageLoaded) {
                return true;
            }
            return false;
        }
    }
    #region 装備プリセット
    [SerializeField]private GameObject equipmentPresetsUI;
    [SerializeField]private Text equipmentPresetNameText;
    [SerializeField]private Text presetSlotNumber;
    /// <summary>
    /// Preset slot shown and sent with preset-aware requests; Open sets it only while the preset
    /// feature is open, and Close resets it to 0.
    /// </summary>
    int currentSlotNum;
    Dictionary<int, string> equipmentPresets;
    [SerializeField]private GameObject changePresetButton;
    [SerializeField]private GameObject characterPresetButton;
    [SerializeField]private Image changePresetButtonEffect;

    #endregion

    [SerializeField]private Image presetSlotIconImage;
    [SerializeField]private Image presetHeaderImage;
    //images
    [SerializeField]private Image changePresetButtonImage;

    /// <summary>
    /// Sequence id of the item that SendChangeEquipment displaced, or 0; UpdateByPresetData reads
    /// it and resets it.
    /// </summary>
    int currentEquipSequenceId = 0;
    /// <summary>
    /// True while the character preset list popup is open; OnListItemLongPress passes its inverse
    /// to the detail popup.
    /// </summary>
    bool isShowCharacterPresetPopup;

    private int currentCharacterId;
    private int currentEquipmentType;
    /// <summary>
    /// Slot index being edited, zero-based; requests send it plus one as the "sort" value.
    /// </summary>
    private int currentEquipmentIndex = CharacterConst.EQUIP_INDEX_NONE;
    private ContentType currentContentType = ContentType.GEAR;
    private SessionBase.EventHandler packetDispatchHandler;
    /// <summary>
    /// Item currently previewed from the list, or null when nothing is selected; the parameter
    /// panel, the buttons and every send method read it.
    /// </summary>
    private Equipment changingEquipment;
    /// <summary>
    /// Item whose icon should get the cursor once the list has been built; OnListItemPostUpdate
    /// clears it after its first use.
    /// </summary>
    private Equipment checkCursorEquipment;
    private EquipmentViewState viewState = EquipmentViewState.CHARACTER_EQUIPMENT;
    private bool isSorted = false;
    private EquipmentRequester equipmentRequester;
    /// <summary>
    /// Refresh for the icon of the item that was in the slot, captured before a request is sent and
    /// run by the response handler.
    /// </summary>
    private System.Action equippedAction;

    private GameObject equipmentSelectedMark;
    /// <summary>
    /// Id of the item under the cursor, with 0 meaning none; it lets the cursor follow that item
    /// when its icon is updated again.
    /// </summary>
    private long lastSelectEquipmentId = 0;

	/// <summary>
	/// The handler covers the PacketDispatch-tagged methods below, whose numbers match the codes
	/// passed to PacketMessage.Create in the send methods.
	/// </summary>
	private void Awake() {
		packetDispatchHandler = Network.Instance.GetPacketHandler(this);
		Network.Instance.RegisterPacketHandler(packetDispatchHandler);
		SceneManager.Instance.SetDisposable(this);
	}

	/// <summary>
	/// Removes the handler registered in Awake; after this call no server responses reach this
	/// view.
	/// </summary>
	public void Dispose() {
		Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
    }

    public void SetImages()
    {
        SetPresetImages();
    }

    #region 装備シートの差分
    /// <summary>
    /// Ends with isPresetImageLoaded true in every branch. When the feature is closed, when a
    /// target Image is missing, or when either sprite sheet path does not exist, it sets the flag
    /// without loading anything.
    /// </summary>
    void SetPresetImages() {
        if (!GameManager.GetFeature().IsOpened("equipment_preset") ||
            presetSlotIconImage == null || presetHeaderImage == null || changePresetButtonImage == null)
        {
            isPresetImageLoaded = true;
            return;
        }

        string presetUIPath = "Additional/Images/EquipmentPreset/equipment_set";
        string presetUIFile = "equipment_set";

        string presetIconImagePath = "Additional/Images/EquipmentPreset/equipment_set_icon";
        string presetIconImageFile = "equipment_set_icon";

        if (Singleton<ResourceManager>.Instance.IsExist(presetUIPath) && Singleton<ResourceManager>.Instance.IsExist(presetIconImagePath)) {
            //images.
            Dictionary<string, AssetType> list = new Dictionary<string, AssetType>();
            list.Add(presetUIPath, AssetType.SPRITESHEET);
            list.Add(presetIconImagePath, AssetType.SPRITESHEET);

            // The three sprites are applied only inside the callback, after both sheets in the
            // list have been requested, and only then is the loaded flag raised.
            Singleton<ResourceManager>.Instance.GetAssetBundle(list, true, delegate (string[] _res) {
                SetLoadedImages(presetIconImagePath, presetIconImageFile, "icon_equipment_b", presetSlotIconImage);
                SetLoadedImages(presetUIPath, presetUIFile, "title", presetHeaderImage);
                SetLoadedImages(presetUIPath, presetUIFile, "btn_change", changePresetButtonImage);
                isPresetImageLoaded = true;
            });
        }
        else
        {
            isPresetImageLoaded = true;
        }
    }

    /// <summary>
    /// Hides the target first, so the Image stays disabled when the sheet or the named sub-sprite
    /// is not found. Returns true only when a sprite with that exact name was assigned.
    /// </summary>
    private bool SetLoadedImages(string _path, string _fileName, string _spriteName, Image _targetImage) {
        _targetImage.enabled = false;
        Object[] asset = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(_path, _fileName);
        if (asset != null) {
            //objects.
            Sprite sprite = (Sprite)System.Array.Find(asset, (Object item) => {
                return item.name == _spriteName;
            });
            if (sprite != null)
            {
                //images.
                _targetImage.sprite = sprite;
                _targetImage.enabled = true;
                return true;
            }
        }

        return false;
    }
    #endregion


    /**
     * 装備UI開く
     * @param _character キャラ
     */
    public void Open(int _characterId, int _currentSlotNum) {
        // currentSlotNum must be set before Initialize, because UpdateCurrentEquipmentPresetUI
        // reads it to show the slot number and the preset name.
        if (GameManager.GetFeature().IsOpened("equipment_preset")) {
            equipmentPresetsUI.SetActive(true);
            currentSlotNum = _currentSlotNum;

            SetChangePresetButtonEffect(true);
        }

        // The character id must be stored before Initialize and ChangeView, since both look the
        // character up by this id.
        currentCharacterId = _characterId;

        gameObject.SetActive(true);
        Initialize();
        ChangeView(EquipmentViewState.CHARACTER_EQUIPMENT);
    }

    /**
     * 装備UI閉じる
     */
    public void Close() {
        // Clears the ids so that a later Open always starts from the values it is given.
        currentCharacterId = 0;
        currentSlotNum = 0;

        gameObject.SetActive(false);
        equipmentPresetsUI.SetActive(false);
    }

    /// <summary>
    /// Switches between the slot view and the list view, then clears the cursor and the remove
    /// button. Entering the list view pushes a back-button action that returns to the slot view;
    /// the response handlers pop that action after a successful request.
    /// </summary>
    private void ChangeView(EquipmentViewState _state)
    {
        // The previous state is kept only to decide at the end whether the character icons need
        // sorting again.
        EquipmentViewState preViewState = viewState;
        viewState = _state;

        bool isPresetEnable = GameManager.GetFeature().IsOpened("equipment_preset");

        switch (_state)
        {
            case EquipmentViewState.CHARACTER_EQUIPMENT:
                CharacterEquipmentsUIView.SetActive(true);
                EquipmentListUIView.SetActive(false);
                //Change表示切り替え.
                horizonScroll.gameObject.SetActive(true);
                viewModel.SortCharaIcon.gameObject.SetActive(true);
                // 装備中装備情報格納.
                SetCharactersEquip(GameManager.Instance.charactersHolder.Get(currentCharacterId));

                changePresetButton.SetActive(isPresetEnable);
                characterPresetButton.SetActive(isPresetEnable);
                SetChangePresetButtonEffect(isPresetEnable);
                break;
            case EquipmentViewState.EQUIPMENT_LIST:
                EquipmentListUIView.SetActive(true);
                CharacterEquipmentsUIView.SetActive(false);
                // Change表示切り替え.
                horizonScroll.gameObject.SetActive(false);
                viewModel.SortCharaIcon.gameObject.SetActive(false);

                // Every entry into the list view pushes one action, which is why each successful
                // response handler calls PopBackButtonEvent before ChangeView.
                mainScriptForBackButton.PushBackButtonEvent(delegate ()
                {
                    ChangeView(EquipmentViewState.CHARACTER_EQUIPMENT);
                });

                if (isPresetEnable) {
                    changePresetButton.SetActive(false);
                    SetChangePresetButtonEffect(false);
                }
                break;
        }

        RemoveEquipmentSelectCursor();
        ShowRemoveButton(false);
		viewModel.OnEquip(currentCharacterId);

        // ActSort runs only when the state actually changed and the sort icon is visible, which in
        // practice means on a return to the slot view.
        if (preViewState != viewState && viewModel.SortCharaIcon.gameObject.activeInHierarchy)
        {
            viewModel.SortCharaIcon.ActSort();
        }
    }

    /**
     * 初期化.
     */
    void Initialize() {
        //プリセット表示
        equipmentPresetNameText.text = string.Empty;
        presetSlotNumber.text = "0";
        UpdateCurrentEquipmentPresetUI();

        if (autoEquipUI != null && GameManager.GetFeature().IsOpened("equipment_preset")) {
            autoEquipUI.SetActive(true);
        }

        ShowRemoveButton(false);
        Character character = GameManager.Instance.charactersHolder.Get(currentCharacterId);
        if (isInitialized) {
            foreach (EquipmentCell cell in equipmentCells) {
                cell.gameObject.SetActive(false);
            }
            foreach (EquipmentCell cell in accessoryCells) {
                cell.gameObject.SetActive(false);
            }
        }

        else {
            // グレードごとにリソースを生成.
            foreach (KeyValuePair<int, CharacterConst.GradeBorderColor> pair in CharacterConst.GRADE_TO_BORDER_COLOR) {
                int grade = pair.Key;
                InstantiateEquipment(1, grade, pair.Value);
                InstantiateEquipment(2, grade, pair.Value);
            }


            // 装備リスト
            listGenerator.onClick += OnListItemClick;
            listGenerator.onLongPress += OnListItemLongPress;
            listGenerator.onPostUpdateItem += OnListItemPostUpdate;
            listGenerator.SetFitParent(false);

            // キャラ情報
            for (int i = 0, n = 8; i < n; i++) {
                GameObject instance = Instantiate<GameObject>(this.parameterLabelValuePrefab);
                instance.transform.SetParent(this.currentCharacterParameters, false);
                instance.SetActive(false);
            }

            // スキン.
            skinContent.Initialize(ChangeSkin, OnListItemLongPress);

            headerPosition = header.anchoredPosition;
            scrollContentPosition = scrollContent.anchoredPosition;

            isInitialized = true;
        }

        // When skins are locked, the skin content is hidden and the header and slot list move 60
        // units right, from their captured base positions.
        var changeLockAreaPos = Vector2.zero;

        if (character.isUnlockSkinEquipment) {
            skinContent.gameObject.SetActive(true);
        } else {
            changeLockAreaPos.x = 60.0f;
            skinContent.gameObject.SetActive(false);
        }

        header.anchoredPosition = headerPosition + changeLockAreaPos;
        scrollContent.anchoredPosition = scrollContentPosition + changeLockAreaPos;

        // 装備中装備情報格納.
        SetCharactersEquip(character);
    }

    /// <summary>
    /// Creates one slot cell under scrollContent and files it by the type the cell reports after
    /// Initialize. Cells of any type other than 1 or 2 are created but kept in neither list.
    /// </summary>
    void InstantiateEquipment(int _type, int _releaseGrade, CharacterConst.GradeBorderColor _border)
    {
        GameObject instance = Instantiate<GameObject>(this.scrollContentPrefab);
        instance.transform.SetParent(this.scrollContent, false);

        EquipmentCell cell = instance.GetComponent<EquipmentCell>();

        cell.Initialize(_type, _releaseGrade, _border, ChangeEquipment, OnListItemLongPress);

        if (cell.type == 1)
        {
            equipmentCells.Add(cell);
        }
        else if (cell.type == 2)
        {
            accessoryCells.Add(cell);
        }
    }

    /**
     * table上のアイコンクリック後.
     * @param 1 (gear) or 2 (accessory)
     * @param _equipIndex 装備するindex
     */
    void ChangeEquipment(int _CommonConst_EQUIPMENT_TYPE, int _equipIndex) {
        Character character = GameManager.Instance.charactersHolder.Get(currentCharacterId);
        listGenerator.Initialize(EquipmentIcon.DefineParts.EQUIP_PAGE_ICON, null, SortPopupText, goSortAsc, goSortDesc, character);
        currentEquipmentType = _CommonConst_EQUIPMENT_TYPE;
        currentEquipmentIndex = _equipIndex;

        if (_CommonConst_EQUIPMENT_TYPE == 1) {
            currentContentType = ContentType.GEAR;
            EquipViewTitle.text = I18n.Instance.t("equipment_list_title_gear");

            listGenerator.SelectGear();

        } else if (_CommonConst_EQUIPMENT_TYPE == 2) {
            currentContentType = ContentType.ACCESSORY;
            EquipViewTitle.text = I18n.Instance.t("equipment_list_title_accessory");

            listGenerator.SelectAccessory();
        }

        // Passing null hides the parameter panel and, through ChangeEquipButtonState, hides the
        // equip button until the user picks an item.
        DisplayCalculateParameter(null);
        ChangeEquipButtonState();
        ShowEquipmentsListView();
    }

    /// <summary>
    /// Skin counterpart of ChangeEquipment. The generator is initialised without the character and
    /// then given it in SelectSkin; currentEquipmentType and currentEquipmentIndex keep their last
    /// values.
    /// </summary>
    void ChangeSkin() {
        listGenerator.Initialize(EquipmentIcon.DefineParts.EQUIP_PAGE_ICON, null, SortPopupText, goSortAsc, goSortDesc);
        currentContentType = ContentType.SKIN;
        EquipViewTitle.text = I18n.Instance.t("skin_equipment_list_title");

        Character character = GameManager.Instance.charactersHolder.Get(currentCharacterId);
        listGenerator.SelectSkin(character);

        DisplayCalculateParameter(null);
        ChangeEquipButtonState();
        ShowEquipmentsListView();
    }

    /**
     * キャラの装備情報格納.
     * @param _chara キャラ
     */
    void SetCharactersEquip(Character _chara) {
        for (int i = 0; i < _chara.maxSkillCycle; i++) {
            equipmentCells[i].SetUp(_chara.GetGear(i), _chara, false);
            equipmentCells[i].gameObject.SetActive(true);

            accessoryCells[i].SetUp(_chara.GetAccessory(i), _chara, false);
            accessoryCells[i].gameObject.SetActive(true);
        }

        skinContent.SetUp(_chara.GetSkinEquipment(), _chara, false);
    }

    /**
     * 編集画面表示.
     */
    void ShowEquipmentsListView() {
        // キャラのアイコンを編集画面に
        foreach (Transform child in currentCharacterIcon) {
            Destroy(child.gameObject);
        }
        CharacterRawIcon characterIcon = CharacterHelper.CreateIcon(GameManager.Instance.charactersHolder.Get(currentCharacterId), CharacterRawIcon.DefineParts.BASIC_ICON);
        characterIcon.transform.SetParent(currentCharacterIcon, false);

        ChangeView(EquipmentViewState.EQUIPMENT_LIST);

        // isSorted becomes true after the first sort made through the sort popup and is never
        // reset here, so later lists are generated sorted.
        if (isSorted) {
            listGenerator.SortWithGenerate(EQUIPMENT_LIST_COLUMN_COUNT);
        } else {
            listGenerator.Generate(EQUIPMENT_LIST_COLUMN_COUNT);
        }

        StartCoroutine(SetCheckMarkAfterGenerated());
    }

    /// <summary>
    /// Returns the item in the slot being edited: the typed slot item for gear and accessories, the
    /// equipped skin for skins, or null when the slot is empty.
    /// </summary>
    Equipment GetCurrentEquipment()
    {
        Character character = GameManager.Instance.charactersHolder.Get(currentCharacterId);
        if (currentContentType == ContentType.GEAR || currentContentType == ContentType.ACCESSORY)
        {
            return character.GetEquipment(currentEquipmentType, currentEquipmentIndex);
        }
        else if (currentContentType == ContentType.SKIN)
        {
            return character.GetSkinEquipment();
        }

        return null;
    }

    /// <summary>
    /// Waits for the generator to finish, then previews the slot's current item and arms
    /// checkCursorEquipment. The extra frame lets the icon settle before the cursor is moved onto
    /// its position.
    /// </summary>
    IEnumerator SetCheckMarkAfterGenerated() {
        while (!listGenerator.isDoneGenerateCoroutine) {
            yield return null;
        }

        Equipment currentEquipment = GetCurrentEquipment();
            checkCursorEquipment = currentEquipment;
            DisplayCalculateParameter(currentEquipment);
            ChangeEquipButtonState();

            EquipmentIcon equipmentIcon = listGenerator.GetListItemByEquipment(checkCursorEquipment);

            if (equipmentIcon != null)
            {
                yield return null;
                OnListItemPostUpdate(equipmentIcon, checkCursorEquipment);
            }
    }


    //=========================[装備の変更]===========================
    /**
     * 装備一覧のアイコンタップ.
     * @param _icon icon
     * @param _equipment equipment
     */
    public void OnListItemClick(EquipmentIcon _icon, Equipment _equipment) {
        if (currentContentType == ContentType.SKIN)
        {
            MoveEquipmentSelectCursor(_icon);
            DisplayCalculateParameter(_equipment);
            ChangeEquipButtonState();
            SoundPlayer.Instance.PlayButtonOK();
            return;
        }

        Character character = GameManager.Instance.charactersHolder.Get(currentCharacterId);
        Equipment currentEquipment = GetCurrentEquipment();

        Equipment.EquipableState state = Equipment.ValidEquipableStatus(_equipment, character, currentEquipment);
        if (state == Equipment.EquipableState.EQUIPABLE)
        {
            MoveEquipmentSelectCursor(_icon);
            DisplayCalculateParameter(_equipment);
            ChangeEquipButtonState();
            SoundPlayer.Instance.PlayButtonOK();
        }
        else
        {
            string valueText = _equipment.GetRestrictions(state, character);
            string message = string.Format(I18n.Instance.t("equipment_restrict_message"), valueText);
            MessageBox.Show(message);
        }
    }

    /// <summary>
    /// After a sort the icon positions change, so the cursor, the preview and the equip button are
    /// all cleared, and later lists are generated sorted.
    /// </summary>
    void SortedCallback(EquipmentsListGenerator.OrderField _field, EquipmentsListGenerator.Order _order)
    {
        isSorted = true;
        RemoveEquipmentSelectCursor();
        DisplayCalculateParameter(null);
        ChangeEquipButtonState();

    }

    /**
     * 装備一覧のアイコン長押し.
     * @param _icon icon
     * @param _equipment equipment
     */
    public void OnListItemLongPress(EquipmentIcon _icon, Equipment _equipment) {
        if (_equipment == null)
        {
            return;
        }

        EquipmentDetailPopup popup = EquipmentDetailPopup.Show();

        if (equipmentRequester == null)
        {
            equipmentRequester = new EquipmentRequester();
        }

        popup.SetContents(_equipment, equipmentRequester, false, !isShowCharacterPresetPopup);
        // After a favourite change, redraws the icon with the slot-view parts while the slot view
        // is active, or with the basic icon otherwise, then reapplies cursor and mask state.
        equipmentRequester.favoriteCallback = () =>
        {
            if (CharacterEquipmentsUIView.active)
            {
                EquipmentIcon.DefineParts parts =
                EquipmentIcon.DefineParts.BONUS_ICON | EquipmentIcon.DefineParts.PLUS_LEVEL_1 | EquipmentIcon.DefineParts.EQUIP_STATE_TEXT;

                _icon.Initialize(_equipment, parts, true);
            }
            else
            {
                _icon.Initialize(_equipment, EquipmentIcon.DefineParts.BASIC_ICON, true);
            }

            OnListItemPostUpdate(_icon, _equipment);
        };

        popup.gameObject.transform.SetParent(GameObject.Find("UIRoot").transform, false);
    }

    /**
     * 装備一覧のアイコン更新後.
     * @param _icon icon
     * @param _equipment equipment
     */
    public void OnListItemPostUpdate(EquipmentIcon _icon, Equipment _equipment) {
        if (checkCursorEquipment != null && checkCursorEquipment.id == _equipment.id)
        {
            MoveEquipmentSelectCursor(_icon);
            checkCursorEquipment = null;
        }
        else if (lastSelectEquipmentId != 0 && lastSelectEquipmentId == _equipment.id)
        {
            MoveEquipmentSelectCursor(_icon);
        }

        ChangeIconState(_icon, _equipment);
    }

    /// <summary>
    /// Fills the before/after parameter rows for the previewed item. It hides the panel for null or
    /// for skins, merges the keys of the current slot item with those of the preview without
    /// duplicates, and sizes the grid cells to the number of keys.
    /// </summary>
    void DisplayCalculateParameter(Equipment _changingEquipment) {
        Character character = GameManager.Instance.charactersHolder.Get(currentCharacterId);
        this.changingEquipment = _changingEquipment;

        // 試着装備がなかったら非表示
        if (changingEquipment == null || currentContentType == ContentType.SKIN) {
            currentCharacterParameters.gameObject.SetActive(false);
            return;
        }
        currentCharacterParameters.gameObject.SetActive(true);

        // パラメタキー取得
        List<string> parameterKeys = new List<string>();
        // Keys of the item already in the slot come first, so the rows keep their order and the
        // preview's extra keys are appended.
        Equipment currentEquipment = GetCurrentEquipment();
        if (currentEquipment != null) {
            Dictionary<string, int> currentParameter = currentEquipment.GetDisplayParameters();
            parameterKeys.AddRange(currentParameter.Keys);
        }

        Dictionary<string, int> diffParameter = changingEquipment.GetDisplayParameters();
        foreach (string diffParameterKey in diffParameter.Keys) {
            if (parameterKeys.IndexOf(diffParameterKey) != -1) {
                continue;
            }

            parameterKeys.Add(diffParameterKey);
        }

        // パラメタ表示更新
        for (int i = 0; i < currentCharacterParameters.childCount; i++) {
            Transform child = currentCharacterParameters.GetChild(i);
            if (parameterKeys.Count <= i) {
                child.gameObject.SetActive(false);
                continue;
            }

            child.gameObject.SetActive(true);
            string parameterKey = parameterKeys[i];

            SetChildText(child, "Label", I18n.Instance.t(parameterKey));

            // Keys come from both items, so a key may be missing from one of them. These lookups go
            // through CharacterParameter's string indexer, which gives 0 for an unknown key.
            int currentEquipmentValue = currentEquipment == null ? 0 : currentEquipment.parameter[parameterKey];
            int diffValue = changingEquipment.parameter[parameterKey];
            int currentCharacterValue = character.totalParameter[parameterKey];

            // 適用前
            SetChildText(child, "From", string.Format("{0}", currentCharacterValue.ToString("#,0")));

            // プラス値、緑色にするとこ
            int buffValue = 0;
            // An item this character already wears, moved into an empty slot, changes nothing, so
            // the preview shows no difference.
            if (currentEquipment == null && currentCharacterId == changingEquipment.equippedCharacterId)
            {
                // 別の装備に対して同じ装備をつけようとしているので、適用値は0。
            }
            else if (currentEquipment == null || currentCharacterId != changingEquipment.equippedCharacterId) {
                buffValue = currentEquipmentValue - diffValue;
            }
            else if (currentEquipment.id == changingEquipment.id) {
                buffValue = currentEquipmentValue;
            }

            // 適用後
            int toValue = character.totalParameter[parameterKey] - buffValue;

            StyledText.COLORS toColor = StyledText.COLORS.NONE;
            if (currentCharacterValue == toValue) {
                toColor = StyledText.COLORS.STYLE_A;
            }
            else if (currentCharacterValue < toValue) {
                toColor = StyledText.COLORS.STYLE_UP;
            }
            else {
                toColor = StyledText.COLORS.STYLE_DOWN;
            }

            SetChildText(child, "To", toValue.ToString("#,0"), toColor);

        }

        /* setting for character parameters */
        var grid = currentCharacterParameters.GetComponent<GridLayoutGroup>();
        // Two rows per cell line. Example: height 200 with five keys gives (200 - 30) / ceil(2.5)
        // = 170 / 3, about 56.7 per cell; with more than six keys only 20 is taken off.
        var height = currentCharacterParameters.sizeDelta.y;
        height -= parameterKeys.Count > 6 ? 20 : 30;
        grid.cellSize = new Vector2(grid.cellSize.x, height / Mathf.CeilToInt(parameterKeys.Count / 2f));
    }

    /**
     * アイコンの表示を更新.
     * @param _icon icon
     * @param _equipment equipment
     */
    void ChangeIconState(EquipmentIcon _icon, Equipment _equipment) {
        bool isPresetEnable = GameManager.GetFeature().IsOpened("equipment_preset");
        Character character = GameManager.Instance.charactersHolder.Get(currentCharacterId);

        if (currentContentType == ContentType.GEAR || currentContentType == ContentType.ACCESSORY) {
            // The owner's character icon is shown on list icons only while the list view is open.
            if (CharacterEquipmentsUIView.activeSelf) {
                _icon.EnableCharacterIcon(false);
            } else {
                _icon.EnableCharacterIcon(true);
            }

            // 現在装備中の場合、装備中エフェクト表示
            if (_equipment.equippedCharacterId == currentCharacterId) {
                if (_icon.IsEquipActive() && !CharacterEquipmentsUIView.activeSelf) {
                    _icon.ShowMaskTop(I18n.Instance.t("equipment_state_equipped"), true);
                }

                if (isPresetEnable) {
                    _icon.InitializeMaterial();
                }

                return;
            }

            Equipment.EquipableState state = Equipment.ValidEquipableStatus(_equipment, character, GetCurrentEquipment());
            if (state == Equipment.EquipableState.EQUIPABLE)
            {
                if (_equipment.equippedCharacterId != 0)
                {
                    _icon.ShowMaskTop(I18n.Instance.t("equipment_state_equipped"), true);
                }
                if (isPresetEnable) {
                    _icon.InitializeMaterial();
                }

            }
            else
            {
                _icon.ShowMaskTop(I18n.Instance.t("equipment_state_restrict"), true);
                if (isPresetEnable) {
                    _icon.SetGrayScale();
                }
            }
        } else if (currentContentType == ContentType.SKIN){
            _icon.EnableCharacterIcon(false, true);

            // 現在装備中の場合、装備中エフェクト表示
            if (_equipment.id == character.skinEquippedSequenceId) {
                if (!CharacterEquipmentsUIView.activeSelf) {
                    _icon.ShowMaskTop(I18n.Instance.t("equipment_state_equipped"), true);
                }

                if (isPresetEnable) {
                    _icon.InitializeMaterial();
                }
            }
            else if (_equipment.characterRestrictions != character.characterId)
            {
                _icon.ShowMaskTop(I18n.Instance.t("equipment_state_restrict"), true);
                if (isPresetEnable) {
                    _icon.SetGrayScale();
                }
            }
        }
    }

    /// <summary>
    /// With no preview, the equip button is hidden and shows the equip label. When the preview is
    /// the item already in the slot, the button shows the remove label and the remove button takes
    /// its place.
    /// </summary>
    void ChangeEquipButtonState() {
        Equipment currentEquipment = GetCurrentEquipment();
        if (changingEquipment == null) {
            SetChildText(tdEquipmentListInEquipButton.transform, "Text", I18n.Instance.t("btn_equip"));
            tdEquipmentListInEquipButton.SetActive(false);

            ShowRemoveButton(false);

            return;
        }

        tdEquipmentListInEquipButton.SetActive(true);
        if (EqualsEquipment(currentEquipment, changingEquipment)) {
            SetChildText(tdEquipmentListInEquipButton.transform, "Text", I18n.Instance.t("remove_equipment"));

            ShowRemoveButton(true);
        } else {
            SetChildText(tdEquipmentListInEquipButton.transform, "Text", I18n.Instance.t("btn_equip"));
            ShowRemoveButton(false);
        }
    }

    /// <summary>
    /// Decides which request to send for the previewed item. An unowned item goes into the slot,
    /// the item already in the slot is removed, and an item owned by any character, this one
    /// included, first needs a confirmation. Removal plays the cancel sound; every other branch
    /// plays OK.
    /// </summary>
    public void OnEquip()
    {
        if (changingEquipment == null)
        {
            return;
        }


        if (currentContentType == ContentType.GEAR || currentContentType == ContentType.ACCESSORY)
        {
            Equipment currentEquipment = GetCurrentEquipment();

            bool isRemoveed = false;

            // The slot is empty and the item is unowned, so this is a plain equip.
            // currentEquipment is null here, so no old icon is refreshed afterwards.
            if (changingEquipment.equippedCharacterId == 0 && currentEquipment == null)
            {
                SendEquipEquipment(currentEquipment);
            }
            else if (EqualsEquipment(currentEquipment, changingEquipment) == true) {
                SendUnEquipEquipment(currentEquipment);
                isRemoveed = true;
            }
            else if (changingEquipment.equippedCharacterId == 0) {
                SendEquipEquipment(currentEquipment);
            } else {
                ShowChangeEquipMessage(currentEquipment);
            }

            if (isRemoveed)
            {
                SoundPlayer.Instance.PlayButtonCancel();
            }
            else
            {
                SoundPlayer.Instance.PlayButtonOK();
            }
        } else if (currentContentType == ContentType.SKIN) {
            Equipment currentEquipment = GetCurrentEquipment();
            bool isRemoveed = false;
            Character character = GameManager.Instance.charactersHolder.Get(currentCharacterId);
            long changingEquipmentId = changingEquipment.id;

            // Get render camera
            var renderCamera = characterRenderCamera.GetComponent<Camera>();

            if (currentEquipment == null) {
                ChangeSkinConfirmPopup.Show(GameObject.Find("UIRoot").transform, character, changingEquipment, () => {
                    SendEquipSkin(currentEquipment);
                }, renderCamera.targetTexture);
            } else if (EqualsEquipment(currentEquipment, changingEquipment) == true) {
                SendUnEquipSkin(currentEquipment);
                isRemoveed = true;
            } else {
                ChangeSkinConfirmPopup.Show(GameObject.Find("UIRoot").transform, character, changingEquipment, () => {
                    SendEquipSkin(currentEquipment);
                }, renderCamera.targetTexture);
            }

            if (isRemoveed)
            {
                SoundPlayer.Instance.PlayButtonCancel();
            }
            else
            {
                SoundPlayer.Instance.PlayButtonOK();
            }
        }
    }

    /// <summary>
    /// Looks up the list icon for the item now and returns a closure that redraws it later with the
    /// basic icon and reapplies cursor and mask state. Returns null when the item is null or has no
    /// icon in the list.
    /// </summary>
    System.Action UpdateListIcon(Equipment _equipment)
    {
        if (_equipment == null)
        {
            return null;
        }

        EquipmentIcon icon = listGenerator.GetListItemByEquipment(_equipment);

        if (icon == null)
        {
            return null;
        }

        return () => {
            icon.Initialize(_equipment, EquipmentIcon.DefineParts.BASIC_ICON, true);
            OnListItemPostUpdate(icon, _equipment);
        };
    }

    //=========================[装備する]===========================
    /**
     * 装備リクエスト.
     * @param _currentEquipment
     */
    void SendEquipEquipment(Equipment _currentEquipment) {
        LoadingManager.Instance.ShowLoading(1.0f);
        bool isPresetEnable = GameManager.GetFeature().IsOpened("equipment_preset");
        if (!isPresetEnable)
        {
            Network.Instance.GameServer.Send(PacketMessage.Create(302,

                new Dictionary<string, object>() {  { "character_id", currentCharacterId },
                                                    { "sequence_id", changingEquipment.id },
                                                    { "equipment_id", changingEquipment.equipmentId },
                                                    { "sort", currentEquipmentIndex + 1 },
                                                    { "type", changingEquipment.equipmentType }}));
        }
        else
        {
            SendReplaceEquipment(currentCharacterId, currentEquipmentIndex + 1, changingEquipment.id);
        }

        equippedAction = UpdateListIcon(_currentEquipment);

        // Records what UpdateByPresetData must refresh: the new item, the displaced item as an
        // unequip, this character, and the previous owner when it is a different character.
        if (isPresetEnable)
        {
            updateCharacterId.Clear();
            updateEquipmentSequenceId.Clear();
            unEquipSequenceId.Clear();

            updateEquipmentSequenceId.Add(changingEquipment.id.ToInt());

            if (_currentEquipment != null)
            {
                unEquipSequenceId.Add(_currentEquipment.id.ToInt());
            }

            updateCharacterId.Add(currentCharacterId);

            if (changingEquipment.equippedCharacterId != 0 && changingEquipment.equippedCharacterId != currentCharacterId)
            {
                updateCharacterId.Add(changingEquipment.equippedCharacterId);
            }
        }
    }

    [PacketDispatch(302)]
    public PacketResult ReceiveEquipEquipment(IMessage _msg) {
        if (!_msg.IsStateOK) {
            switch (_msg.StateCode) {
                // データ不整合(イベントがない)
                case 9002:
                case 9003:
                case 326:
                case 2201:
                    MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty,
                        (_sender, _result) => {
                            SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
                        }, TextAnchor.UpperCenter);
                    break;

                default:
                    LoadingManager.Instance.HideLoading();
                    return PacketResult.POPUP_FAILURE;
            }
        }

        if (equippedAction != null)
        {
            equippedAction();
        }

        var newEquippedAction = UpdateListIcon(changingEquipment);
        if (newEquippedAction != null)
        {
            newEquippedAction();
        }

        LoadingManager.Instance.HideLoading();
        mainScriptForBackButton.PopBackButtonEvent();
        ChangeView(EquipmentViewState.CHARACTER_EQUIPMENT);

        return PacketResult.SUCCESS;
    }

    //=========================[装備を解除する]===========================
    /**
     * 装備外すリクエスト.
     * @param _currentEquipment
     */
    public void SendUnEquipEquipment(Equipment _currentEquipment) {
        LoadingManager.Instance.ShowLoading(1.0f);
        Network.Instance.GameServer.Send(PacketMessage.Create(307,
                new Dictionary<string, object>() {  { "character_id", currentCharacterId },
                                                    { "sequence_id", _currentEquipment.id },
                                                    { "equipment_id", _currentEquipment.equipmentId },
                                                    { "slot", mainScriptForBackButton.currentSlotNum }}));

        unEquipSequenceId.Clear();
        updateCharacterId.Clear();
        unEquipSequenceId.Add(_currentEquipment.id.ToInt());
        updateCharacterId.Add(currentCharacterId);

        equippedAction = UpdateListIcon(_currentEquipment);
    }

    [PacketDispatch(307)]
    public PacketResult ReceiveUnEquipEquipment(IMessage _msg) {
        if (!_msg.IsStateOK) {
            LoadingManager.Instance.HideLoading();
            return PacketResult.POPUP_FAILURE;
        }

        // Updates the preset data inline instead of through UpdateByPresetData: it removes reverse
        // data and refreshes instance data for each recorded id, refreshes this character and
        // clears the unequip list.
        if (GameManager.GetFeature().IsOpened("equipment_preset") && unEquipSequenceId.Count > 0)
        {
            for (var i = 0; i < unEquipSequenceId.Count; i++)
            {
                GameManager.Instance.equipmentPresetHolder.RemoveReverseDataEquipment(unEquipSequenceId[i], currentSlotNum);
                GameManager.Instance.equipmentPresetHolder.UpdateEquipmentInstanceData(unEquipSequenceId[i], currentSlotNum);
            }

            GameManager.Instance.equipmentPresetHolder.UpdateCharacterInstanceData(currentCharacterId, currentSlotNum);
            unEquipSequenceId.Clear();
        }

        if (equippedAction != null)
        {
            equippedAction();
        }

        LoadingManager.Instance.HideLoading();
        mainScriptForBackButton.PopBackButtonEvent();
        ChangeView(EquipmentViewState.CHARACTER_EQUIPMENT);

        return PacketResult.SUCCESS;
    }

    //=========================[装備を変更する]===========================
    /**
     * 装備変更メッセージ表示.
     * @param _currentEquipment 元の装着している装備
     */
    void ShowChangeEquipMessage(Equipment _currentEquipment) {
        Character otherCharacter = GameManager.Instance.charactersHolder.Get(changingEquipment.equippedCharacterId);
        string message = string.Format(I18n.Instance.t("change_character_equipment_confirm"), otherCharacter.characterName);
        MessageBox.Show(message, (_obj, _result) => {
            if (_result == MessageBoxConst.MsgBoxResult.OK) {
                if ((_currentEquipment != null && _currentEquipment.equippedCharacterId == changingEquipment.equippedCharacterId) ||
                    (_currentEquipment == null && currentCharacterId == changingEquipment.equippedCharacterId)) {
                    SendReplaceEquipment(_currentEquipment);
                } else if (_currentEquipment != null && changingEquipment.equippedCharacterId == 0) {
                    SendEquipEquipment(_currentEquipment);
                } else {
                    SendChangeEquipment(_currentEquipment);
                }
            }
        }, MessageBoxConst.MsgBoxButton.OK_CANCEL);
    }

    /**
     * 装備変更.
     * @param _currentEquipment
     */
    void SendChangeEquipment(Equipment _currentEquipment) {
        LoadingManager.Instance.ShowLoading(1.0f);
        //装備が存在しない場合、0を指定.

        int otherCharacterId = changingEquipment.equippedCharacterId;
        if (otherCharacterId == 0) {
            otherCharacterId = currentCharacterId;
        }

        bool isPresetEnable = GameManager.GetFeature().IsOpened("equipment_preset");
        if (!isPresetEnable)
        {
            // Code 309 without presets carries the one-based slot and the other owner's sequence
            // id; the preset overload sends the slot number instead.
            Network.Instance.GameServer.Send(PacketMessage.Create(309,

                new Dictionary<string, object>() {  { "character_id", currentCharacterId },
                                                    { "sort", currentEquipmentIndex + 1 },
                                                    { "other_character_id", otherCharacterId },
                                                    { "other_sequence_id", changingEquipment.id }}));
        }
        else
        {
            SendReplaceEquipment(currentCharacterId, currentEquipmentIndex + 1, changingEquipment.id);
        }

        equippedAction = UpdateListIcon(_currentEquipment);

        if (_currentEquipment == null)
        {
            currentEquipSequenceId = 0;
        }
        else
        {
            currentEquipSequenceId = _currentEquipment.id.ToInt();
        }

        if (isPresetEnable)
        {
            updateCharacterId.Clear();
            updateEquipmentSequenceId.Clear();
            unEquipSequenceId.Clear();

            updateEquipmentSequenceId.Add(changingEquipment.id.ToInt());

            if (_currentEquipment != null)
            {
                updateEquipmentSequenceId.Add(_currentEquipment.id.ToInt());
            }

            updateCharacterId.Add(currentCharacterId);
            if (otherCharacterId != 0)
            {
                updateCharacterId.Add(otherCharacterId);
            }
            // otherCharacterId is never 0 at this point because of the fallback above, so with
            // presets the displaced item is recorded only as an update, not as an unequip.
            if (otherCharacterId == 0 && _currentEquipment != null)
            {
                unEquipSequenceId.Add(_currentEquipment.id.ToInt());
            }
        }
    }

    [PacketDispatch(309)]
    public PacketResult ReceiveChangeEquipment(IMessage _msg) {
        if (!_msg.IsStateOK) {
            LoadingManager.Instance.HideLoading();
            return PacketResult.POPUP_FAILURE;
        }

        UpdateByPresetData();

        if (equippedAction != null)
        {
            equippedAction();
        }

        var newEquippedAction = UpdateListIcon(changingEquipment);
        if (newEquippedAction != null)
        {
            newEquippedAction();
        }

        LoadingManager.Instance.HideLoading();
        mainScriptForBackButton.PopBackButtonEvent();
        ChangeView(EquipmentViewState.CHARACTER_EQUIPMENT);

        return PacketResult.SUCCESS;
    }

    //=========================[スキン装備]===========================
    /**
     * スキン装着リクエスト.
     * @param _currentEquipment
     */
    void SendEquipSkin(Equipment _currentEquipment)
    {
        LoadingManager.Instance.ShowLoading(1.0f);

        Network.Instance.GameServer.Send(PacketMessage.Create(315,
                new Dictionary<string, object>() {  { "character_id", currentCharacterId },
                                                    { "sequence_id", changingEquipment.id },
                                                    { "equipment_id", changingEquipment.equipmentId },
                                                    { "slot", currentSlotNum}}));

        equippedAction = UpdateListIcon(_currentEquipment);

        if (GameManager.GetFeature().IsOpened("equipment_preset"))
        {
            updateCharacterId.Clear();
            updateEquipmentSequenceId.Clear();
            unEquipSequenceId.Clear();

            updateEquipmentSequenceId.Add(changingEquipment.id.ToInt());

            if (_currentEquipment != null)
            {
                unEquipSequenceId.Add(_currentEquipment.id.ToInt());
            }

            updateCharacterId.Add(currentCharacterId);

            if (changingEquipment.equippedCharacterId != 0 && changingEquipment.equippedCharacterId != currentCharacterId)
            {
                updateCharacterId.Add(changingEquipment.equippedCharacterId);
            }
        }
    }

    [PacketDispatch(315)]
    public PacketResult ReceiveEquipSkin(IMessage _msg) {
        if (!_msg.IsStateOK) {
            switch (_msg.StateCode) {
                // データ不整合(イベントがない)
                case 9002:
                case 9003:
                case 326:
                case 2201:
                    MessageBox.Show(I18n.Instance.t("error_event_notexists", "error"), string.Empty,
                        (_sender, _result) => {
                            SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
                        }, TextAnchor.UpperCenter);
                    break;

                default:
                    LoadingManager.Instance.HideLoading();
                    return PacketResult.POPUP_FAILURE;
            }
        }

        UpdateByPresetData(true);

        if (equippedAction != null)
        {
            equippedAction();
        }

        var newEquippedAction = UpdateListIcon(changingEquipment);

        if (newEquippedAction != null)
        {
            newEquippedAction();
        }

        LoadingManager.Instance.HideLoading();
        mainScriptForBackButton.PopBackButtonEvent();
        ChangeView(EquipmentViewState.CHARACTER_EQUIPMENT);

        return PacketResult.SUCCESS;
    }

    //=========================[スキン装備を解除する]===========================
    /**
     * スキン装備外すリクエスト.
     * @param _currentEquipment
     */
    public void SendUnEquipSkin(Equipment _currentEquipment)
    {
        LoadingManager.Instance.ShowLoading(1.0f);
        Network.Instance.GameServer.Send(PacketMessage.Create(316,
                new Dictionary<string, object>() {  { "character_id", currentCharacterId },
                                                    { "sequence_id", _currentEquipment.id },
                                                    { "equipment_id", _currentEquipment.equipmentId },
                                                    { "slot", currentSlotNum}}));

        equippedAction = UpdateListIcon(_currentEquipment);

        if (GameManager.GetFeature().IsOpened("equipment_preset"))
        {
            updateCharacterId.Clear();
            updateEquipmentSequenceId.Clear();
            unEquipSequenceId.Clear();

            if (_currentEquipment != null)
            {
                unEquipSequenceId.Add(_currentEquipment.id.ToInt());
            }

            updateCharacterId.Add(currentCharacterId);
        }
    }

    [PacketDispatch(316)]
    public PacketResult ReceiveUnEquipSkin(IMessage _msg) {
        if (!_msg.IsStateOK) {
            LoadingManager.Instance.HideLoading();
            return PacketResult.POPUP_FAILURE;
        }

        UpdateByPresetData(true);

        if (equippedAction != null)
        {
            equippedAction();
        }

        LoadingManager.Instance.HideLoading();
        mainScriptForBackButton.PopBackButtonEvent();
        ChangeView(EquipmentViewState.CHARACTER_EQUIPMENT);

        return PacketResult.SUCCESS;
    }

    //================================================================

    //sorting.
    public void ShowSortPopup() {
        listGenerator.ShowSortPopup(GameObject.Find("UIRoot").transform, SortPopupText, SortedCallback);
        SoundPlayer.Instance.PlayButtonOK();
    }

    /// <summary>
    /// The asc and desc markers are mutually exclusive, and each press shows only the marker for
    /// the order just applied.
    /// </summary>
    public void PressChangeAsc() {
        listGenerator.SortAsc();
        goSortAsc.gameObject.SetActive(true);
        goSortDesc.gameObject.SetActive(false);
    }

    public void PressChangeDesc() {
        listGenerator.SortDesc();
        goSortAsc.gameObject.SetActive(false);
        goSortDesc.gameObject.SetActive(true);
    }

    /// <summary>
    /// Creates the cursor mark once under the generator's scroll content, then moves it to the
    /// icon's world position and remembers the item id so it can follow later icon updates.
    /// </summary>
    void MoveEquipmentSelectCursor(EquipmentIcon _icon)
    {
        if (equipmentSelectedMark == null)
        {
            equipmentSelectedMark = Instantiate<GameObject>(equipmentSelectedPrefab);
            equipmentSelectedMark.transform.SetParent(listGenerator.GetScrollContens(), false);
        }

        lastSelectEquipmentId = _icon.data.id;
        equipmentSelectedMark.transform.position = _icon.transform.position;
    }

    /// <summary>
    /// The id is reset even when no mark exists, so OnListItemPostUpdate stops placing the cursor.
    /// </summary>
    void RemoveEquipmentSelectCursor()
    {
        lastSelectEquipmentId = 0;

        if (equipmentSelectedMark == null)
        {
            return;
        }

        Destroy(equipmentSelectedMark.gameObject);
        equipmentSelectedMark = null;
    }

    #region 装備シートの差分

    #region 装備_装備差し替え
    /**
     * 装備入れ替え.
     * @param _currentEquipment
     */
    void SendReplaceEquipment(Equipment _currentEquipment) {
        LoadingManager.Instance.ShowLoading(1.0f);
        Character character = GameManager.Instance.charactersHolder.Get(currentCharacterId);
        if (character == null) {
            return;
        }

        int otherIndex = 0;
        // The other position is looked up on this character by the current equipment type, and
        // stays 0 for any other type.
        if (currentEquipmentType == 1) {
            otherIndex = character.GetGearIndexOf(changingEquipment);
        } else if (currentEquipmentType == 2) {
            otherIndex = character.GetAccessoryIndexOf(changingEquipment);
        }

        int otherCharacterId = changingEquipment.equippedCharacterId;
        if (otherCharacterId == 0) {
            otherCharacterId = currentCharacterId;
        }

        bool isPresetEnable = GameManager.GetFeature().IsOpened("equipment_preset");
        if (isPresetEnable)
        {
            SendReplaceEquipment(currentCharacterId, currentEquipmentIndex + 1, changingEquipment.id);
        }
        else
        {
            Network.Instance.GameServer.Send(PacketMessage.Create(308,
                new Dictionary<string, object>() { { "character_id", currentCharacterId },
                                                   { "type", currentEquipmentType },
                                                   { "sorts", new int[] { currentEquipmentIndex + 1, otherIndex + 1 } } }));
        }

        equippedAction = UpdateListIcon(_currentEquipment);

        // The unequip list is not cleared here, and both characters, which may be the same id, are
        // queued for a character data refresh.
        if (isPresetEnable)
        {
            updateCharacterId.Clear();
            updateEquipmentSequenceId.Clear();

            updateEquipmentSequenceId.Add(changingEquipment.id.ToInt());

            if (_currentEquipment != null)
            {
                updateEquipmentSequenceId.Add(_currentEquipment.id.ToInt());
            }

            updateCharacterId.Add(currentCharacterId);
            updateCharacterId.Add(otherCharacterId);
        }
    }

    [PacketDispatch(308)]
    public PacketResult ReceiveReplaceEquipment(IMessage _msg) {
        if (!_msg.IsStateOK) {
            LoadingManager.Instance.HideLoading();
            return PacketResult.POPUP_FAILURE;
        }

        if (equippedAction != null)
        {
            equippedAction();
        }

        var newEquippedAction = UpdateListIcon(changingEquipment);
        if (newEquippedAction != null)
        {
            newEquippedAction();
        }

        LoadingManager.Instance.HideLoading();
        mainScriptForBackButton.PopBackButtonEvent();
        ChangeView(EquipmentViewState.CHARACTER_EQUIPMENT);

        return PacketResult.SUCCESS;
    }
    #endregion




    #region 一括装備
    //一括装備
    public void AutoEquip() {
        SoundPlayer.Instance.PlayButtonOK();

        //装備する.
        SendAutoEquip();
    }

    /// <summary>
    /// Asks AutoEquip for a map of sequence id to slot index and sends them as one-based sorts
    /// under code 318. An empty result sends nothing and shows "full_equipped" when the character
    /// is fully equipped, otherwise "unable_to_equip".
    /// </summary>
    void SendAutoEquip() {
        //リストに入っている装備を取得.
        AutoEquip autoEquip = new AutoEquip();

        //解放済みの装備を配列にする.
        List<Equipment> equipments = new List<Equipment>(GameManager.Instance.equipmentHolder.Gets().Values);

        //解放済みの装備をすべて取得.
        Dictionary<long, int> equippedList = autoEquip.SetEquipments(currentCharacterId, equipments);

        List<Dictionary<string, object>> _equipments = new List<Dictionary<string, object>>();
        updateEquipmentSequenceId.Clear();
        updateCharacterId.Clear();
        updateCharacterId.Add(currentCharacterId);

        foreach (KeyValuePair<long, int> item in equippedList)
        {
            var itemDic = new Dictionary<string, object>();
            itemDic.Add("sort", item.Value + 1);
            itemDic.Add("sequence_id", item.Key);
            _equipments.Add(itemDic);
            updateEquipmentSequenceId.Add(item.Key.ToInt());
        }

        if (updateEquipmentSequenceId.Count <= 0)
        {

            var errorMessage = "unable_to_equip";

            if (autoEquip.IsFullEquipped(currentCharacterId))
            {
                errorMessage = "full_equipped";
            }
            MessagePopup.Show(GameObject.Find("UIRoot").transform, I18n.Instance.t(errorMessage), null, null, MessageBoxConst.MsgBoxButton.OK, 520, 390);
            return;
        }

        LoadingManager.Instance.ShowLoading(1.0f);
        Network.Instance.GameServer.Send(PacketMessage.Create(318,
            new Dictionary<string, object>() { { "slot", currentSlotNum },
                                               { "character_id", currentCharacterId },
                                               { "equipments", _equipments }}));
    }


    [PacketDispatch(318)]
    public PacketResult ReceiveAutoEquipEquipment(IMessage _msg) {
        if (!_msg.IsStateOK) {
            LoadingManager.Instance.HideLoading();
            return PacketResult.POPUP_FAILURE;
        }

        //先に装備IDを保存しておく.
        var _tmpEquipmentSequenceId = new List<int>();
        for (int i = 0; i < updateEquipmentSequenceId.Count; i++)
        {
            _tmpEquipmentSequenceId.Add(updateEquipmentSequenceId[i]);
        }

        UpdateByPresetData();

        for (var i = 0; i < _tmpEquipmentSequenceId.Count; i++)
        {
            var equipment = GameManager.Instance.equipmentHolder.Get(_tmpEquipmentSequenceId[i].ToLong());
            if (equipment == null) { continue; }

            var action = UpdateListIcon(equipment);
            if (action != null)
            {
                action();
            }
        }

        LoadingManager.Instance.HideLoading();
        viewModel.SortCharaIcon.ActSort();
        ChangeView(EquipmentViewState.CHARACTER_EQUIPMENT);
        return PacketResult.SUCCESS;
    }
    #endregion

    #region 全て外す
    /// <summary>
    /// Sequence ids to treat as removed in the next preset sync; several send paths fill it and
    /// UpdateByPresetData clears it.
    /// </summary>
    private List<int> unEquipSequenceId = new List<int>();

    public void UnEquipAll() {
        SoundPlayer.Instance.PlayButtonOK();
        MessagePopup.Show(GameObject.Find("UIRoot").transform, I18n.Instance.t("confirm_unequip_all"),
           (result) => {
               if (result == MessageBoxConst.MsgBoxResult.OK) {
                   SendUnEquipAll();
               }
           },
           MessageBoxConst.MsgBoxButton.OK_CANCEL, 520, 390);
    }

    //すべて外す.
    void SendUnEquipAll() {
        Character currentCharacter = GameManager.Instance.charactersHolder.Get(currentCharacterId);

        if (currentCharacter == null) {
            return;
        }

        //現在のキャラのグレードから装備できる数を取得

        int maxSkillCycle = 0;

        foreach (KeyValuePair<int, CharacterConst.GradeBorderColor> pair in CharacterConst.GRADE_TO_BORDER_COLOR)
        {
            int grade = pair.Key;

            if (currentCharacter.grade < grade) break;

            maxSkillCycle++;
        }

        for (int i = 0; i < maxSkillCycle; i++) {
            Equipment _gear = currentCharacter.GetGear(i);
            if (_gear != null) {
                unEquipSequenceId.Add(_gear.id.ToInt());
            }
            Equipment _accessory = currentCharacter.GetAccessory(i);
            if (_accessory != null) {
                unEquipSequenceId.Add(_accessory.id.ToInt());
            }
        }

        // スキン装備を外す.
        var skinEquipmentSequenceId = currentCharacter.skinEquippedSequenceId;
        if (skinEquipmentSequenceId > 0 && !unEquipSequenceId.Contains(skinEquipmentSequenceId))
        {
            unEquipSequenceId.Add(skinEquipmentSequenceId);
        }

        if (unEquipSequenceId.Count <= 0) { return; }

        updateCharacterId.Add(currentCharacterId);

        LoadingManager.Instance.ShowLoading(1.0f);
        // The request carries only the preset slot and the character, so the collected ids serve
        // only the local preset and icon updates.
        Network.Instance.GameServer.Send(PacketMessage.Create(319,
            new Dictionary<string, object>() { { "slot", currentSlotNum },
                                               { "character_id", currentCharacterId }}));
    }


    [PacketDispatch(319)]
    public PacketResult ReceiveAllUnEquipEquipment(IMessage _msg) {
        if (!_msg.IsStateOK) {
            unEquipSequenceId.Clear();
            LoadingManager.Instance.HideLoading();
            return PacketResult.POPUP_FAILURE;
        }

        //先に装備IDを保存しておく.
        var _tmpEquipmentSequenceId = new List<int>();
        for (int i = 0; i < unEquipSequenceId.Count; i++)
        {
            _tmpEquipmentSequenceId.Add(unEquipSequenceId[i]);
        }

        UpdateByPresetData(false, true);

        for (var i = 0; i < _tmpEquipmentSequenceId.Count; i++)
        {
            var equipment = GameManager.Instance.equipmentHolder.Get(_tmpEquipmentSequenceId[i].ToLong());
            if (equipment == null) { continue; }

            var action = UpdateListIcon(equipment);
            if (action != null)
            {
                action();
            }
        }

        LoadingManager.Instance.HideLoading();
        viewModel.SortCharaIcon.ActSort();
        ChangeView(EquipmentViewState.CHARACTER_EQUIPMENT);
        return PacketResult.SUCCESS;
    }
    #endregion

/// <summary>
    /// 装備プリセット情報UIの更新
    /// </summary>
    void UpdateCurrentEquipmentPresetUI()
    {
        equipmentPresets = GameManager.Instance.equipmentPresetHolder.GetPresets();
        var slotNumber = currentSlotNum;
        presetSlotNumber.text = slotNumber.ToString();

        if (equipmentPresets == null)
        {
            return;
        }

        if (!equipmentPresets.ContainsKey(slotNumber))
        {
            equipmentPresetNameText.text = string.Format(I18n.Instance.t("default_preset_name"), slotNumber.ToString());
        }
        else
        {
            equipmentPresetNameText.text = equipmentPresets[slotNumber];
        }
    }

    /// <summary>
    /// プリセット画面を開く処理
    /// </summary>
    public void ShowSelectEquipmentPresetsPopup()
    {
        SoundPlayer.Instance.PlayButtonOK();

        if(GameManager.Instance.equipmentPresetHolder.IsTutorialStart()) {
            StartCoroutine(StartTutorial(EquipmentPresetHolder.TUTORIAL_SCRIPT_NAME));
        }

        EquipmentPresetsPopup.Show(GameObject.Find("UIRoot").transform, currentSlotNum, ChangePresets,
                "select_preset_popup_detail", string.Empty);
    }

    /// <summary>
    /// 装備プリセットの変更処理
    /// </summary>
    public void ChangePresets(int _slotNum)
    {
        if (_slotNum != currentSlotNum)
        {
            mainScriptForBackButton.SetSlotNumber(_slotNum);
            viewModel.SortCharaIcon.ActSort();
        }

        Open(currentCharacterId, _slotNum);
    }

    /// <summary>
    /// キャラクター装備プリセット一覧画面を開く処理
    /// </summary>
    public void ShowAllEquipmentPresetsPopup()
    {
        SoundPlayer.Instance.PlayButtonOK();
        isShowCharacterPresetPopup = true;
        var popup = CharacterEquipmentPresetsPopup.Show(GameObject.Find("UIRoot").transform, currentCharacterId, OnListItemLongPress);
        popup.SetOnCloseClick(() =>
            {
                isShowCharacterPresetPopup = false;
            });
    }

    /// <summary>
    /// プリセットボタンのエフェクトをON/OFFする
    /// </summary>
    /// <param name="_setEnabled"></param>
    void SetChangePresetButtonEffect(bool _setEnabled = true){
        if (!GameManager.Instance.equipmentPresetHolder.IsTutorialStart())
        {
            changePresetButtonEffect.enabled = false;
            return;
        }

        changePresetButtonEffect.enabled = _setEnabled;
    }

    /// <summary>
    /// 指定したスロット、キャラの装備を変更する
    /// </summary>
    private void SendReplaceEquipment(int _currentCharacterId, int _sort, long _sequenceId)
    {
        Network.Instance.GameServer.Send(PacketMessage.Create(309,
            new Dictionary<string, object>() { { "character_id", _currentCharacterId },
                                               { "sort", _sort },
                                               { "slot", currentSlotNum },
                                               { "sequence_id", _sequenceId } }));
    }
    #endregion

    /// <summary>
    /// False whenever either side is null, so an empty slot never matches a preview.
    /// </summary>
    bool EqualsEquipment(Equipment _currentEquipment, Equipment _changingEquipment) {
        return _currentEquipment != null && _changingEquipment != null && _currentEquipment.id == _changingEquipment.id;
    }

    /// <summary>
    /// Writes to a StyledText on the named direct child and does nothing when the child or the
    /// component is missing. COLORS.NONE leaves the current colour unchanged.
    /// </summary>
    void SetChildText(Transform _parent, string _childName, string _text, StyledText.COLORS _color = StyledText.COLORS.NONE) {
        Transform child = _parent.transform.Find(_childName);
        if (child == null) {
            return;
        }

        StyledText styledText = child.GetComponent<StyledText>();
        if (styledText == null)
        {
            return;
        }

        styledText.text = _text;

        if (_color != StyledText.COLORS.NONE)
        {
            styledText.SetColor(_color);
        }
    }

    /// <summary>
    /// The remove and equip buttons are always shown as opposites.
    /// </summary>
    void ShowRemoveButton(bool _bool)
    {
        goRemoveButton.SetActive(_bool);
        goEquipButton.SetActive(!_bool);
    }

    /// <summary>
    /// 指定SEQUENCEIDを基に装備プリセット情報データ、キャラデータを更新する
    /// </summary>
    void UpdateByPresetData(bool _isSkinEquipmentOnly = false, bool _unsetAll = false)
    {
        if (!GameManager.GetFeature().IsOpened("equipment_preset"))
        {
            return;
        }

        var presetHolder = GameManager.Instance.equipmentPresetHolder;
        var character = GameManager.Instance.charactersHolder.Get(currentCharacterId);

        // Only a change request leaves currentEquipSequenceId set. If the preset reports that item
        // removed from this slot, it joins the unequip queue.
        if(!_unsetAll && !_isSkinEquipmentOnly
            && currentEquipSequenceId > 0
            && presetHolder.IsRemovedEquipment(currentEquipSequenceId, currentSlotNum))
        {
            unEquipSequenceId.Add(currentEquipSequenceId);
        }

        for (var i = 0; i < unEquipSequenceId.Count; i++)
        {
            if (!_unsetAll)
            {
                if (_isSkinEquipmentOnly)
                {
                    presetHolder.RemoveReverseDataSkinEquipment(unEquipSequenceId[i], currentSlotNum);
                }
                else
                {
                    presetHolder.RemoveReverseDataEquipment(unEquipSequenceId[i], currentSlotNum);
                }
            }
            else if(character != null)
            {
                if(character.skinEquippedSequenceId == unEquipSequenceId[i])
                {
                    presetHolder.RemoveReverseDataSkinEquipment(unEquipSequenceId[i], currentSlotNum);
                }

                presetHolder.RemoveReverseDataEquipment(unEquipSequenceId[i], currentSlotNum);
            }
            presetHolder.UpdateEquipmentInstanceData(unEquipSequenceId[i], currentSlotNum);
        }

        for (var i = 0; i < updateEquipmentSequenceId.Count; i++)
        {
            presetHolder.UpdateEquipmentInstanceData(updateEquipmentSequenceId[i], currentSlotNum);
        }
        for (var i = 0; i < updateCharacterId.Count; i++)
        {
            presetHolder.UpdateCharacterInstanceData(updateCharacterId[i], currentSlotNum);
        }

        currentEquipSequenceId = 0;
        updateCharacterId.Clear();
        updateEquipmentSequenceId.Clear();
        unEquipSequenceId.Clear();
    }

    /// <summary>
    /// チュートリアル開始
    /// </summary>
    public IEnumerator StartTutorial(string _scriptName)
    {
        Tutorial.SetDefineScriptName(_scriptName);
        yield return StartCoroutine(Tutorial.StartTutorial());

        while (!Tutorial.isSceneStart)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Character ids whose preset instance data must be refreshed in the next UpdateByPresetData;
    /// duplicates are possible.
    /// </summary>
    List<int> updateCharacterId = new List<int>();
    List<int> updateEquipmentSequenceId = new List<int>();


    /// <summary>
    /// Decides which slot lookup, icon rules and request codes apply; GEAR and ACCESSORY share
    /// them, while SKIN uses its own.
    /// </summary>
    enum ContentType : int
    {
        GEAR,
        ACCESSORY,
        SKIN,
    }

    /// <summary>
    /// The two screens that ChangeView switches between.
    /// </summary>
    enum EquipmentViewState : int
    {
        CHARACTER_EQUIPMENT,
        EQUIPMENT_LIST,
    }
}
}
