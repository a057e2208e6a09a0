/*
 * Draws one piece of equipment as a tappable UI tile and turns presses on it into click and
 * long-press callbacks. Initialize sets up the visible parts selected by a DefineParts bit mask.
 * Parts whose sprites are already loaded are drawn at once. The others are queued into one asset
 * request, and their setters are chained into one Action that runs only if the icon still shows
 * the same item when loading ends. Pointer handlers scale the tile while it is held and run a 0.6
 * second timer to tell a long press from a click. The SetState methods lay a labelled mask over
 * the tile, and a visible mask blocks clickAction.
 */
using Frog.AssetBundles;
using Saga.Tutorials;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Saga
{
    /// <summary>
    /// Initialize must run before any member that reads data. isEquiped, equipmentType,
    /// EnableCharacterIcon and the pointer callbacks all read it without a null check.
    /// </summary>
    public class EquipmentIcon : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        /// <summary>
        /// Bit flags for the parts Initialize draws. Tests go through IsParts, so one part in a
        /// mask is enough to turn that element on. The presets below are sums of distinct bits,
        /// which equals OR-ing them. For example, SIMPLE_ICON = 1 + 2 + 4 + 1024 = 1031.
        /// </summary>
        public enum DefineParts
        {
            NONE = 0,           // 何も表示しない
            FRAME = 1 << 0,		// フレーム
            ICON = 1 << 1,      // アイコン
            STARS = 1 << 2,     // 星
            LEVEL = 1 << 3,     // レベル
            PRICE = 1 << 4,     // 売値（トークン）
            FAVORITE = 1 << 5,  // お気に入り
            CHARACTER = 1 << 6, // キャラクターの装備状態
            SKILL = 1 << 7, // スキルの装備状態
            COUNT = 1 << 8,     // 所持数
            NEW = 1 << 9,       // New表示
            SKIN = 1 << 10,      // スキン表示

            /// <summary>
            /// Choosing PRESET changes what happens to the equip holder. The preset-mark path runs,
            /// and the character-icon path for CHARACTER and skin is skipped.
            /// </summary>
            PRESET = 1 << 11,    // プリセット表示
            SIMPLE_ICON = NONE + FRAME + ICON + STARS + SKIN,  // シンプルアイコン
            SIMPLE_LEVEL_ICON = NONE + FRAME + ICON + STARS + LEVEL + SKIN, // シンプルアイコン
            EQUIP_PAGE_ICON = NONE + FRAME + ICON + STARS + LEVEL + FAVORITE + NEW + SKIN,
            BASIC_ICON = NONE + FRAME + ICON + STARS + LEVEL + FAVORITE + CHARACTER + NEW + SKIN,
            BLACK_SMITH_ICON = NONE + FRAME + ICON + STARS + LEVEL + FAVORITE + CHARACTER + NEW + SKIN + PRESET,
            SELL_ICON = NONE + FRAME + ICON + STARS + LEVEL + PRICE + FAVORITE + CHARACTER + NEW + SKIN + PRESET,
            /// <summary>
            /// Sets bits 0 through 15, so it covers every part listed above.
            /// </summary>
            ALL = 0xFFFF,

            // Names the equipment screens use for the parts above.
            BACKGROUND = FRAME,
            TYPE = ICON,
            RARITY = STARS,
            ENHANCE_NUM = LEVEL,
            PLUS_LEVEL_1 = LEVEL,
            STATUS_IV_SHORT = LEVEL,
            DESCRIPTION_LABEL = CHARACTER,
            EQUIP_STATE_TEXT = CHARACTER,
            EMPHASIS = CHARACTER,
            BONUS_ICON = SKILL,
            SKILL_ADD = SKILL,
            EXPAND = SIMPLE_ICON,
            STANDING_BOLT = SIMPLE_ICON,
        }

        /// <summary>
        /// Fallback click callback. CallClicked uses it only when clickAction is null or clicks are
        /// blocked by the mask.
        /// </summary>
        public delegate void NotifyClicked(Equipment _equipment);

        /// <summary>
        /// Y positions for the level text, set in EnableSellPrice. The higher value is used while
        /// the sell price is shown, so the two labels don't overlap.
        /// </summary>
        const int POSIOTION_TEXT_LEVEL_HIGH = 53;
        const int POSIOTION_TEXT_LEVEL_LOW = 30;
        /// <summary>
        /// LONG_PRESS is set once the press timer ends. It stops the next pointer-up from also
        /// counting as a click, and it goes back to NONE when the press is released.
        /// </summary>
        protected enum STATE
        {
            NONE = 0,
            LONG_PRESS,
        }

        /// <summary>
        /// isChangeScale lets callers turn off the shrink-while-pressed effect through
        /// EnableChangeScale.
        /// </summary>
        protected bool isPressed, isChangeScale = true;
        public NotifyClicked notifyClicked { protected get; set; }
        /// <summary>
        /// The resting scale that the press effect shrinks from and returns to. It must be set
        /// through ChangeScale, or a release would snap the tile back to a stale size.
        /// </summary>
        Vector3 iconScale = Vector3.one;

        /// <summary>
        /// The one running press timer. SafetyStartCoroutine and StopCoroutine manage it, so
        /// overlapping presses never stack timers.
        /// </summary>
        protected IEnumerator coroutine;

        [SerializeField]
        protected Image imageBase, imageIcon;
        [SerializeField]
        protected GameObject iconFavorite;
        [SerializeField]
        protected GameObject iconNew;
        [SerializeField]
        protected Image imageSkin;
        [SerializeField]
        protected GameObject equip;
        [SerializeField]
        protected StyledText textLevel;
        [SerializeField]
        protected Text textSelectNum, textSellPrice;
        [SerializeField]
        protected GameObject goMaskTop;
        [SerializeField]
        protected Text textMaskTopLabel;
        [SerializeField]
        protected GameObject stateDisable;
        [SerializeField]
        protected Image imageStar;
        [SerializeField]
        protected Transform trnToken;
        [SerializeField]
        protected Image equipmentPresetIcon;
        /// <summary>
        /// Sprite sheet and sprite name for the preset mark. The sheet is loaded only while
        /// equipmentPresetIcon has no sprite yet, and the sprite sticks for later Initialize calls.
        /// </summary>
        const string presetIconPath = "Additional/Images/EquipmentPreset/equipment_set_icon";
        const string presetIconName = "icon_equipment_m";

        protected STATE state;
        /// <summary>
        /// Small token icon under trnToken, made once on the first Initialize and kept when the
        /// tile is reused for other items.
        /// </summary>
        ItemIcon medalIcon;
        /// <summary>
        /// Created lazily under the equip holder by EnableCharacterIcon. After that it is
        /// reinitialized only when the shown character id changes.
        /// </summary>
        CharacterRawIcon characterIcon;

        public Equipment data { get; private set; }

        /// <summary>
        /// True when the item is worn normally or as a skin, meaning either character id is
        /// non-zero.
        /// </summary>
        public bool isEquiped
        {
            get { return data.equippedCharacterId != 0 || data.skinEquippedCharacterId != 0; }
        }

        public int equipmentType
        {
            get { return data.equipmentType; }
        }

        public UnityAction<EquipmentIcon, Equipment> clickAction { get; protected set; }

        public UnityAction<EquipmentIcon, Equipment> longPressAction { get; protected set; }

        public bool isLoading { get; protected set; }

        /// <summary>
        /// Returns true when the two masks share any bit. With a composite first argument this
        /// means any overlap, not that all of it is present. For example, IsParts(ICON,
        /// SIMPLE_ICON) checks 2 &amp; 1031 = 2, which is true.
        /// </summary>
        bool IsParts(DefineParts _part1, DefineParts _part2)
        {
            return ((_part1 & _part2) != 0);
        }

        [SerializeField]
        protected Material GrayScale;

        /// <summary>
        /// Reports the equip holder's own active flag. It is false when no holder is assigned.
        /// </summary>
        public bool IsEquipActive()
        {
            if (equip != null)
            {
                return equip.activeSelf;
            }

            return false;
        }

        /// <summary>
        /// The two target flags let the narrower *Only masks yield to the enhance or evolution
        /// target label. See IsEnhanceOrEvolutionTarget.
        /// </summary>
        bool isEnhanceTarget;

        bool isEvolutionTarget;

        /// <summary>
        /// Can be called again to reuse the tile for another item. The resets below clear alpha,
        /// the mask, the target flags and the grayscale left over from the previous item before the
        /// new parts are chosen.
        /// </summary>
        public void Initialize(Equipment _data, DefineParts _defParts = DefineParts.BASIC_ICON, bool _isPopup = true)
        {
            data = _data;
            enableClick = true;
            isLoading = true;
            usePresetIcon = false;

            // Alpha 0 keeps icon, star and frame hidden until their setters put in a sprite and
            // raise alpha to 1. An item whose load is still pending shows no stale sprite.
            imageIcon.color = new Color(1, 1, 1, 0);
            imageStar.color = new Color(1, 1, 1, 0);
            imageBase.color = new Color(1, 1, 1, 0);
            SetStateEnhanceTarget(false);
            SetStateEvolutionTarget(false);

            InitializeMaterial();

            // リソース読み込みアクション
            Action loadedAction = null;
            Dictionary<string, AssetType> loadResourceList = new Dictionary<string, AssetType>();
            if (IsParts(DefineParts.ICON, _defParts))
            {
                string assetPath = ResourceManager.GetItemAssetPath(data.equipmentId);
                // A loaded bundle gets its sprite right away. Otherwise the path is queued and the
                // setter is deferred to the load callback.
                if (Singleton<ResourceManager>.Instance.GetLoadingState(assetPath) == AssetBundleManager.LoadingState.LOADED)
                {
                    SetIcon(data.equipmentId);
                }
                else
                {
                    if (!loadResourceList.ContainsKey(assetPath))
                    {
                        loadResourceList.Add(assetPath, AssetType.SPRITESHEET);
                    }
                    loadedAction += SetIconAction(data.equipmentId);
                }
            }

            // Compares with == rather than IsParts, so this path runs only for exactly ICON. Any
            // mask with ICON plus other parts goes on to the full setup.
            if (_defParts == DefineParts.ICON) // アイコンだけの時は他とのアセットシェアをしないので、関係ない他の要素は消しておく
            {
                // Turns off every direct child except the icon image, so frame, stars, level and
                // the other parts stay hidden on this path.
                foreach (Transform child in transform)
                {
                    if (child.gameObject == imageIcon.gameObject)
                    {
                        continue;
                    }
                    child.gameObject.SetActive(false);
                }
                LoadResoucesAfterAction(loadResourceList, loadedAction);
                return;
            }

            // Unlike icon and frame, the loading state isn't checked here. The star sheet is
            // always queued, and the star sprite appears only in the load callback.
            if (IsParts(DefineParts.STARS, _defParts))
            {
                string assetPath = data.GetStarPath();
                if (!loadResourceList.ContainsKey(assetPath))
                {
                    loadResourceList.Add(assetPath, AssetType.SPRITESHEET);
                }
                loadedAction += SetStar(data.star);
            }

            if (IsParts(DefineParts.FRAME, _defParts))
            {
                string assetPath = ResourceManager.GetEquipmentFrameAssetPath();
                if (Singleton<ResourceManager>.Instance.GetLoadingState(assetPath) == AssetBundleManager.LoadingState.LOADED)
                {
                    SetFrame(data.equipmentType, data.star);
                }
                else
                {
                    if (!loadResourceList.ContainsKey(assetPath))
                    {
                        loadResourceList.Add(assetPath, AssetType.SPRITESHEET);
                    }
                    loadedAction += SetFrameAction(data.equipmentType, data.star);
                }
            }

            // With PRESET and a sprite already in place, the mark is refreshed at once. Without a
            // sprite, SetPresetIconImage runs after the sheet loads, and it also hides the equip
            // holder.
            if (IsParts(DefineParts.PRESET, _defParts))
            {
                usePresetIcon = true;
                if (equipmentPresetIcon != null)
                {
                    if (equipmentPresetIcon.sprite == null)
                    {
                        if (!loadResourceList.ContainsKey(presetIconPath))
                        {
                            loadResourceList.Add(presetIconPath, AssetType.SPRITESHEET);
                        }
                        loadedAction += SetPresetIconImage;
                    }
                    else
                    {
                        SetPresetIcon();
                    }
                }
            }
            else
            {
                equipmentPresetIcon.enabled = false;
            }

            // The same bit chooses both the equipped and the skin-equipped character. Without
            // CHARACTER, EnableCharacterIcon(false, false) hides the holder.
            if (!IsParts(DefineParts.PRESET, _defParts))
            {
                bool isChara = IsParts(DefineParts.CHARACTER, _defParts);
                EnableCharacterIcon(isChara, isChara);
            }

            // The sell price text is filled for every mask except bare ICON, but EnableSellPrice
            // decides whether it is visible.
            textSellPrice.text = data.convertTokenAmount.ToString();

            if (medalIcon == null)
            {
                // 売価用のメダルアイコンを生成する
                medalIcon = ItemHelper.CreateIcon(5, 5002, 0, ItemIcon.DefineParts.NONE, false, null);
                medalIcon.ChangeScale(0.3f);        // かなり小さい
                medalIcon.transform.SetParent(trnToken, false);
            }

            if (IsParts(DefineParts.LEVEL, _defParts))
            {
                // The localized "lv_with_param" template has its {0} replaced by the level. A
                // maxed item is shown in orange. For example, level 10 of 10 is orange and level 9
                // of 10 is white.
                textLevel.text = I18n.Instance.t("lv_with_param", string.Empty).Replace("{0}", data.level.ToString());
                textLevel.SetColor(data.level == data.maxLevel ? StyledText.COLORS.ORANGE : StyledText.COLORS.WHITE);
            }
            else
            {
                textLevel.text = string.Empty;
            }

            if (IsParts(DefineParts.NEW, _defParts))
            {
                iconNew.SetActive(data.isNew);
            }
            else
            {
                iconNew.SetActive(false);
            }

            if (IsParts(DefineParts.FAVORITE, _defParts))
            {
                SetFavoriteStatus(data.favorite);
            }
            else
            {
                iconFavorite.SetActive(false);
            }

            if (IsParts(DefineParts.SKIN, _defParts))
            {
                // A sprite kept from earlier use lets the skin mark be toggled at once. Otherwise
                // the character frame atlas is queued and SetSkin decides visibility after the
                // load.
                if (imageSkin.sprite != null)
                {
                    imageSkin.gameObject.SetActive(data.isSkin);
                }
                else
                {
                    string atlasPath = ResourceManager.GetCharacterFrameAssetPath();
                    if (!loadResourceList.ContainsKey(atlasPath))
                    {
                        loadResourceList.Add(atlasPath, AssetType.SPRITESHEET);
                    }
                    loadedAction += SetSkin(data.isSkin);
                }
            }
            else
            {
                imageSkin.gameObject.SetActive(false);
            }

            // isLoading stays true until this call clears it, either right away for an empty list
            // or in the async callback.
            LoadResoucesAfterAction(loadResourceList, loadedAction);
        }

        /// <summary>
        /// Runs the deferred setters once every queued bundle has loaded. isLoading is cleared
        /// whether or not they ran, so waiting code can't hang on a tile that was reassigned.
        /// </summary>
        void LoadResoucesAfterAction(Dictionary<string, AssetType> _loadResourceList, Action _loadedAction)
        {
            if (_loadResourceList.Count == 0)
            {
                isLoading = false;
                return;
            }
            // 非同期でリソースを読み込む
            long myId = data.id; // 準備中に別のデータが入る可能性があるので、そのためのid
            Singleton<ResourceManager>.Instance.GetAssetBundle(_loadResourceList, false, (string[] _pathes) =>
            {
                // The Unity object comparison catches a tile destroyed during the load. Its image
                // references can no longer be used.
                if (this != null && gameObject != null && myId == data.id)
                { // 準備中に別のデータが入ってなかったら
                    _loadedAction();
                }
                isLoading = false;
            }, false);
        }

        Action SetIconAction(int _id)
        {
            return () =>
            {
                SetIcon(_id);
            };
        }

        /// <summary>
        /// Stores the scale as iconScale as well, so the press effect shrinks from it and returns
        /// to it.
        /// </summary>
        public void ChangeScale(Vector3 _scale)
        {
            transform.localScale = _scale;
            iconScale = _scale;
        }

        public void ChangeScale(float _scale)
        {
            ChangeScale(new Vector3(_scale, _scale, _scale));
        }

        /// <summary>
        /// このインスタンス自身を指定したサイズに合わせて伸ばす。
        /// <para>現在の大きさに対して何倍かにする</para>
        /// </summary>
        public void ChangeSize(Vector2 _toSize)
        {
            // Scale is the target size divided by the current sizeDelta, per axis. For example, a
            // 100x100 tile with a target of 150x75 gets scale (1.5, 0.75, 1). The division is by
            // sizeDelta, not by the current scale, so repeated calls don't compound.
            RectTransform rectTransform = transform.GetComponent<RectTransform>();
            ChangeScale(new Vector3(_toSize.x / rectTransform.sizeDelta.x, _toSize.y / rectTransform.sizeDelta.y, 1));
        }

        void SetIcon(int _id)
        {
            if (imageIcon != null)
            {
                // Only called once the item bundle is loaded, either checked in Initialize or
                // reached through the load callback.
                imageIcon.sprite = Singleton<ResourceManager>.Instance.FetchItemIcon(_id);
                imageIcon.color = new Color(1, 1, 1, 1);
            }
        }

        /// <summary>
        /// Returns a closure instead of acting at once because the star sheet is always loaded
        /// first. The star count is captured when it is created.
        /// </summary>
        Action SetStar(int _star)
        {
            return () =>
            {
                imageStar.sprite = Singleton<ResourceManager>.Instance.FetchCharacterStar(_star);
                imageStar.color = new Color(1, 1, 1, 1);
            };
        }
        /// <summary>
        /// The frame sprite depends on both equipment type and star count. It is then shown at full
        /// alpha.
        /// </summary>
        void SetFrame(int _type, int _star)
        {
            if (imageBase != null)
            {
                imageBase.sprite = Singleton<ResourceManager>.Instance.FetchEquipmentFrame(_type, _star);
                imageBase.color = new Color(1, 1, 1, 1);
            }
        }

        Action SetFrameAction(int _type, int _star)
        {
            return () =>
            {
                SetFrame(_type, _star);
            };
        }

        /// <summary>
        /// The skin mark shows only when the item is a skin and a sprite was found. If the lookup
        /// fails and no sprite was set earlier, the mark stays hidden and no exception is thrown.
        /// </summary>
        Action SetSkin(bool _isSkin)
        {
            return () =>
            {
                // 仮で装備のアイコンを設定しておく
                UnityEngine.Object[] equipSprites = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(ResourceManager.GetCharacterFrameAssetPath(), "frm_character");
                if (equipSprites != null)
                {
                    Sprite sprite = (Sprite)Array.Find(equipSprites, item => item.name == "icon_equipment_type_1");
                    if (sprite != null)
                    {
                        imageSkin.sprite = sprite;
                    }
                }

                imageSkin.gameObject.SetActive(_isSkin && imageSkin.sprite != null);
            };
        }

        /// <summary>
        /// Runs after the preset sheet loads. It hides the equip holder and the mark first.
        /// SetPresetIcon, if it runs, turns the mark back on only when the item is in a preset.
        /// </summary>
        void SetPresetIconImage()
        {
            equip.SetActive(false);
            equipmentPresetIcon.enabled = false;

            UnityEngine.Object[] sprites = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(presetIconPath, "equipment_set_icon");
            if (sprites != null)
            {
                Sprite sprite = (Sprite)Array.Find(sprites, item => item.name == presetIconName);
                if (sprite != null)
                {
                    equipmentPresetIcon.sprite = sprite;
                }
            }
            if (equipmentPresetIcon.sprite != null)
            {
                SetPresetIcon();
            }
        }

        bool usePresetIcon;
        /// <summary>
        /// Turns the mark on when at least one value in the preset mapping for this item finds a
        /// character in charactersHolder. An empty or null mapping leaves it off.
        /// </summary>
        void SetPresetIcon()
        {
            equipmentPresetIcon.enabled = false;

            Dictionary<int, int> equipment = GameManager.Instance.equipmentPresetHolder.GetEquippedCharacters(data.id.ToInt());
            if (equipment != null && equipment.Count > 0)
            {
                foreach (KeyValuePair<int, int> item in equipment)
                {
                    if (GameManager.Instance.charactersHolder.Get(item.Value) != null)
                    {
                        equipmentPresetIcon.enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only starts the press. A click is decided on pointer-up, after the long-press timer had
        /// its chance.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            ChangePressedState(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Counts as a click only when the press began on this tile, the long-press timer
            // hasn't fired, and the pointer wasn't dragging. A scroll gesture or a long press
            // therefore doesn't click.
            if (isPressed && state != STATE.LONG_PRESS && !eventData.dragging)
            {
                CallClicked();
            }
            // The tutorial path asks for no press state, only that the pointer is over this tile.
            // Because of !isPressed it can't fire on the same release as the normal click above.
            if (Tutorial.isAvailable)
            {
                if (!isPressed && eventData.hovered.IndexOf(gameObject) != -1)
                { // Tutorial時はOnPointerDownが取得できないことがあるので、マイフラグ
                    CallClicked();
                }
            }

            // Always reset last, so the checks above see the state as it was during the press.
            ChangePressedState(false);
        }

        /// <summary>
        /// Leaving the tile cancels the press and its timer, so a release outside it never clicks.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            ChangePressedState(false);
        }

        /// <summary>
        /// Does nothing unless a click, notify or long-press handler is set. In that case isPressed stays
        /// false, so OnPointerUp clicks only through the tutorial path.
        /// </summary>
        void ChangePressedState(bool _isPressed)
        {
            // Ignores repeat calls with the same value, so the scale and the timer are touched
            // once per change.
            if (_isPressed != isPressed)
            {
                if (notifyClicked != null || longPressAction != null || clickAction != null)
                {
                    if (_isPressed)
                    {
                        if (isChangeScale && !Tutorial.isAvailable)
                        {
                            // The resting scale is multiplied by PRESSED_SCALE. For example, a
                            // tile at (1, 1, 1) shrinks to (0.95, 0.95, 1) while held. The shrink
                            // is skipped during tutorials, but the restore on release is not.
                            Vector3 scale = iconScale;
                            scale.Scale(PRESSED_SCALE);
                            gameObject.transform.localScale = scale;
                        }

                        // The timer starts even during tutorials. PressCoroutine ends at once in
                        // that case, so no long press fires.
                        SafetyStartCoroutine(PressCoroutine());
                    }
                    else
                    {
                        if (isChangeScale)
                        {
                            gameObject.transform.localScale = iconScale;
                        }

                        StopCoroutine();
                        // Cleared on release so the next press can click again after a long press.
                        state = STATE.NONE;
                    }
                    isPressed = _isPressed;
                }
            }
        }

        /// <summary>
        /// Stops any earlier timer before starting this one, so only one press coroutine runs at a
        /// time.
        /// </summary>
        protected void SafetyStartCoroutine(IEnumerator _coroutine)
        {
            StopCoroutine();
            coroutine = _coroutine;
            StartCoroutine(coroutine);
        }

        /// <summary>
        /// The field isn't cleared after stopping. It is replaced on the next SafetyStartCoroutine.
        /// </summary>
        protected void StopCoroutine()
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
        }

        private IEnumerator PressCoroutine()
        {
            if (Tutorial.isAvailable)
            { // チュートリアル中は長押しさせない
                yield break;
            }
            // A press held for 0.6 seconds becomes a long press, and the click on release is then
            // blocked by state.
            yield return new WaitForSeconds(0.6f);
            CallLongPressed();
        }

        /// <summary>
        /// clickAction comes first but is gated by enableClick. When a mask blocks clicks, or no
        /// clickAction is set, notifyClicked is called instead.
        /// </summary>
        public void CallClicked()
        {
            if (clickAction != null && enableClick)
            {
                clickAction(this, data);
            }
            else if (notifyClicked != null)
            {
                notifyClicked(data);
            }
        }

        void CallLongPressed()
        {
            // Set before the handler so the long press blocks the click even with no handler
            // attached.
            state = STATE.LONG_PRESS;
            if (longPressAction != null)
            {
                longPressAction(this, data);
            }
        }

        /// <summary>
        /// Shows the selection order or count badge. The badge is the text's parent object, so its
        /// frame shows and hides with it.
        /// </summary>
        public void ShowSelectIcon(int _num)
        {
            textSelectNum.text = _num.ToString();
            textSelectNum.transform.parent.gameObject.SetActive(true);
        }

        public void HideSelectIcon()
        {
            textSelectNum.transform.parent.gameObject.SetActive(false);
        }

        /// <summary>
        /// Acts only when visibility changes. It moves the level text's Y to 53 when the price
        /// shows and to 30 when it hides, and keeps its X.
        /// </summary>
        public void EnableSellPrice(bool _bool)
        {
            if (_bool != textSellPrice.transform.parent.gameObject.activeSelf)
            {
                textSellPrice.transform.parent.gameObject.SetActive(_bool);
                textLevel.transform.GetComponent<RectTransform>().anchoredPosition = _bool ? new Vector2(textLevel.transform.localPosition.x, POSIOTION_TEXT_LEVEL_HIGH) : new Vector2(textLevel.transform.localPosition.x, POSIOTION_TEXT_LEVEL_LOW);
            }
        }

        public void EnableCharacterIcon(bool _isShow)
        {
            EnableCharacterIcon(_isShow, _isShow);
        }

        /// <summary>
        /// Equipped takes priority over skin-equipped when both are allowed and set. With no usable
        /// id the holder is hidden.
        /// </summary>
        public void EnableCharacterIcon(bool _isShowEquip, bool _isShowSkin)
        {
            if (_isShowEquip || _isShowSkin)
            {
                int characterId = 0;

                if (_isShowEquip && data.equippedCharacterId != 0)  // 優先度：装備
                {
                    characterId = data.equippedCharacterId;
                }
                else if (_isShowSkin && data.skinEquippedCharacterId != 0)
                {
                    characterId = data.skinEquippedCharacterId;
                }

                if (characterId != 0)
                {
                    if (characterIcon == null)
                    {
                        // Made once, then scaled to 1.4, parented under the equip holder and
                        // centred in it. Later calls reuse it.
                        characterIcon = CharacterHelper.CreateIcon(GameManager.Instance.charactersHolder.Get(characterId), CharacterRawIcon.DefineParts.BATTLE_ICON);
                        characterIcon.ChangeScale(1.4f);
                        characterIcon.transform.SetParent(equip.transform, false);
                        characterIcon.transform.localPosition = new Vector2(0, 0);
                    }
                    else
                    {
                        if (characterIcon.character.characterId != characterId)
                        {
                            characterIcon.Initialize(GameManager.Instance.charactersHolder.Get(characterId), CharacterRawIcon.DefineParts.BATTLE_ICON);
                        }
                    }
                    equip.SetActive(true);
                }
                else
                {
                    equip.SetActive(false);
                }
            }
            else
            {
                equip.SetActive(false);
            }
        }

        /// <summary>
        /// Stores the flag before changing the mask, so the *Only setters called afterwards can see
        /// it.
        /// </summary>
        public void SetStateEnhanceTarget(bool _bool)
        {
            isEnhanceTarget = _bool;
            if (_bool)
            {
                ShowMaskTop(I18n.Instance.t("enhance_target", "blacksmith"));
            }
            else
            {
                HideMaskTop();
            }
        }

        public void SetStateEvolutionTarget(bool _bool)
        {
            isEvolutionTarget = _bool;
            if (_bool)
            {
                ShowMaskTop(I18n.Instance.t("evolution_target", "blacksmith"));
            }
            else
            {
                HideMaskTop();
            }
        }

        /// <summary>
        /// When the item is an enhance or evolution target, true leaves that label in place. False
        /// always hides the mask, the target label included.
        /// </summary>
        public void SetStateEnhanceOnly(bool _bool)
        {
            if (_bool)
            {
                if (!IsEnhanceOrEvolutionTarget())
                {
                    ShowMaskTop(I18n.Instance.t("enhance_only", "blacksmith"));
                }
            }
            else
            {
                HideMaskTop();
            }
        }

        public void SetStateEvolutionOnly(bool _bool)
        {
            if (_bool)
            {
                if (!IsEnhanceOrEvolutionTarget())
                {
                    ShowMaskTop(I18n.Instance.t("evolution_only", "blacksmith"));
                }
            }
            else
            {
                HideMaskTop();
            }
        }

        public void SetStateSkillOnly(bool _bool)
        {
            if (_bool)
            {
                if (!IsEnhanceOrEvolutionTarget())
                {
                    ShowMaskTop(I18n.Instance.t("skill_only", "blacksmith"));
                }
            }
            else
            {
                HideMaskTop();
            }
        }

        public void SetStateSellOnly(bool _bool)
        {
            if (_bool)
            {
                if (!IsEnhanceOrEvolutionTarget())
                {
                    ShowMaskTop(I18n.Instance.t("sell_only", "blacksmith"));
                }
            }
            else
            {
                HideMaskTop();
            }
        }

        /// <summary>
        /// Hides the favorite mark and the level text along with showing the mask. False hides only
        /// the mask and doesn't turn either one back on.
        /// </summary>
        public void SetStateMaterialNotEnough(bool _bool)
        {
            if (_bool)
            {
                SetFavoriteStatus(false);
                textLevel.gameObject.SetActive(false);
                ShowMaskTop(I18n.Instance.t("material_not_enough", string.Empty));
            }
            else
            {
                HideMaskTop();
            }
        }

        public void SetStateCannotUseEnhanceMaterial(bool _bool)
        {
            if (_bool)
            {
                if (!IsEnhanceOrEvolutionTarget())
                {
                    ShowMaskTop(I18n.Instance.t("cannot_use_enhance_material", string.Empty));
                }
            }
            else
            {
                HideMaskTop();
            }
        }

        /// <summary>
        /// 強化か進化対象の武器かどうか
        /// </summary>
        bool IsEnhanceOrEvolutionTarget()
        {
            return (isEnhanceTarget || isEvolutionTarget);
        }

        /// <summary>
        /// Unlike the material and *Only variants above, this ignores the target flags and always
        /// replaces the label.
        /// </summary>
        public void SetStateCannotUseEvolutionMaterial(bool _bool)
        {
            if (_bool)
            {
                ShowMaskTop(I18n.Instance.t("cannot_use_evolution_material", string.Empty));
            }
            else
            {
                HideMaskTop();
            }
        }

        public void SetStateCannotSell(bool _bool)
        {
            if (_bool)
            {
                ShowMaskTop(I18n.Instance.t("cannot_sell", string.Empty));
            }
            else
            {
                HideMaskTop();
            }
        }

        /// <summary>
        /// The disabled overlay shows only while no mask is up. It should be called after the mask
        /// setters to see their result.
        /// </summary>
        public void SetStateDisable(bool _bool)
        {
            stateDisable.SetActive(_bool && !goMaskTop.activeSelf);
        }

        public void SetClickAction(UnityAction<EquipmentIcon, Equipment> _action)
        {
            clickAction = _action;
        }

        public void SetLongPressAction(UnityAction<EquipmentIcon, Equipment> _action)
        {
            longPressAction = _action;
        }

        /// <summary>
        /// By default the mask also blocks clickAction. Passing true keeps clicks working with the
        /// label shown.
        /// </summary>
        public void ShowMaskTop(string _string = "", bool _enableClick = false)
        {
            textMaskTopLabel.text = _string;
            goMaskTop.SetActive(true);
            enableClick = _enableClick;
        }

        /// <summary>
        /// With no grayscale material assigned this does nothing. Each part's null reference is
        /// checked, and the character icon applies its own grayscale.
        /// </summary>
        public void SetGrayScale()
        {
            if (GrayScale == null)
            {
                return;
            }
            if (imageBase != null)
            {
                imageBase.material = GrayScale;
            }
            if (imageIcon != null)
            {
                imageIcon.material = GrayScale;
            }
            if (iconNew != null)
            {
                iconNew.GetComponent<Image>().material = GrayScale;
            }
            if (iconFavorite != null)
            {
                iconFavorite.GetComponent<Image>().material = GrayScale;
            }
            if (imageStar != null)
            {
                imageStar.material = GrayScale;
            }
            if (imageSkin != null)
            {
                imageSkin.material = GrayScale;
            }
            if (characterIcon != null)
            {
                characterIcon.SetGrayScale();
            }
        }

        /// <summary>
        /// Setting material to null returns each UI Image to its default material. Initialize calls
        /// this so a reused tile drops grayscale left from an earlier item.
        /// </summary>
        public void InitializeMaterial()
        {
            if (imageBase != null)
            {
                imageBase.material = null;
            }
            if (imageIcon != null)
            {
                imageIcon.material = null;
            }
            if (iconNew != null)
            {
                iconNew.GetComponent<Image>().material = null;
            }
            if (iconFavorite != null)
            {
                iconFavorite.GetComponent<Image>().material = null;
            }
            if (imageStar != null)
            {
                imageStar.material = null;
            }
            if (imageSkin != null)
            {
                imageSkin.material = null;
            }
            if (characterIcon != null)
            {
                characterIcon.InitializeGrayScale();
            }
        }

        /// <summary>
        /// Hiding the mask turns clicks back on, whatever ShowMaskTop was given.
        /// </summary>
        public void HideMaskTop()
        {
            goMaskTop.SetActive(false);
            enableClick = true;
        }

        public void SetFavoriteStatus(bool _bool)
        {
            iconFavorite.SetActive(_bool);
        }
        public void EnableChangeScale(bool _bool)
        {
            isChangeScale = _bool;
        }

        /// <summary>
        /// Shrinks X and Y by 5% and leaves Z alone. It multiplies iconScale, so it works at any
        /// base scale.
        /// </summary>
        private static Vector3 PRESSED_SCALE = new Vector3(0.95f, 0.95f, 1.0f);

        protected bool enableClick = true;

        void OnDrawGizmos()
        {
            if (data == null) { return; }
            if (data.skill == null) { return; }
        }
    }
}
