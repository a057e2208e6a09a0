/*
 * One shop tab in the scrolling tab list. When the scroll calls UpdateItem with an index, the tab
 * rebuilds itself from the ShopData the generator returns. That covers the name, selection frame,
 * lock state, grayscale materials, a countdown balloon for open limited shops, and an icon loaded
 * from an asset bundle. Every frame, Update advances the countdown. When time runs out it locks
 * the tab and, if this is the selected shop, shows a closing popup. Update also switches the
 * notify icon using the shop's next-update and close-time tables.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Saga
{
public class ShopTabUIView : MonoBehaviour,  InfiniteScrolls.Item
{
    private const string TEXT_FILE_NAME = "shop";

    [SerializeField] 
    private Transform uiRoot;
        
    [SerializeField]
    private ShopMain shopMain;

    [SerializeField]
    private Image imageIcon;

    [SerializeField]
    private I18nText textShopName;

    [SerializeField]
    private Text textTimer;

    [SerializeField]
    private Button button;

    [SerializeField] 
    private Image imageButton;

    [SerializeField] 
    private GameObject goSelectFrame;

    [SerializeField] 
    private GameObject goLock;

    [SerializeField] 
    private GameObject goTimerBalloon;    

    [SerializeField] 
    private NotifyIconShopTab notifyIcon;    

    [SerializeField] 
    private Material mtGrayscale;

    [SerializeField] 
    private ShopListGenerator generator;

    private Color COLOR_CLEAR = new Color(1f,1f,1f,0f);
    private Color COLOR_ACTIVE = new Color(1f,1f,1f,1f);
    private Color COLOR_INACTIVE = new Color(0.8f,0.8f,0.8f,1.0f);

    /// <summary>
    /// Set only by Initialize, and Update reads it every frame, so Initialize has to run before the
    /// first Update.
    /// </summary>
    protected ShopData shopData;

    private bool isCountDown;
    /// <summary>
    /// Whole seconds left until closeTime as of the last countdown refresh. It is 0 before any
    /// countdown starts, so isFinishCountDown also reads true for a tab that never counted down.
    /// </summary>
    private int closeRemainTimeSeconds;

    public void UpdateItem (int _count)
    {
        Initialize(generator.GetData(_count));
    }

    public ShopTabUIView ()
    {

    }

    public bool isFinishCountDown
    {
        get
        {
            return closeRemainTimeSeconds <= 0;
        }
    }

    void Update () 
    {
        if(isCountDown)
        {
            // CountDownTimer refreshes closeRemainTimeSeconds before the check below, so the tab
            // locks in the same frame the remaining time reaches zero or less.
            CountDownTimer();

            if(isFinishCountDown)
            {
                isCountDown = false;
                SetLock();

                // The closing popup appears only when the expired shop is the one currently open
                // in shopMain; other tabs just lock.
                if(shopData.shopId == shopMain.shopId)
                {
                    RecommendPopup popup = RecommendPopup.Show(600, 350);
                    popup.SetContents(RecommendPopup.Type.SHOP_CLOSE);
                    popup.SetTransformParent(uiRoot);
                }
            }
        }

        if (false == shopData.isLock)
        {
            // Seconds since startup, truncated, compared directly with the values stored in the
            // two notify tables.
            int _tTime = (int)((Time.realtimeSinceStartup));

            if (shopMain.shop.tabNotifyIconNextUpdateTimeList.ContainsKey(shopData.shopId))
            {
                // 次回更新時までのアイコン表示切替
                int _notifyTime = shopMain.shop.tabNotifyIconNextUpdateTimeList[shopData.shopId];
                // The icon shows once the stored next-update time has passed; for example, a
                // stored 100 and a current 120 turn it on.
                bool _switchNextUpdateTime = _notifyTime < _tTime ;
                // SetIcon is called only when the wanted state differs from the current one, not
                // on every frame.
                if(notifyIcon.IsAvtive() != _switchNextUpdateTime)
                {
                    notifyIcon.SetIcon(_switchNextUpdateTime);
                }
            }
            else if (shopMain.shop.tabNotifyIconCloseTimeList.ContainsKey(shopData.shopId))
            {
                // 期間限定ショップのアイコン表示切替
                int _notifyTime = shopMain.shop.tabNotifyIconCloseTimeList[shopData.shopId];
                // The icon shows while the current time is before the stored close time. Because
                // this branch runs only when the state flips, removing the shop and recomputing
                // the operation-shop flag happens once per flip to hidden.
                bool _switchLimitTime = _tTime < _notifyTime;
                if(notifyIcon.IsAvtive() != _switchLimitTime)
                {
                    notifyIcon.SetIcon(_switchLimitTime);
                    // 期間限定ショップの時間が過ぎた場合タブから外す
                    if(_switchLimitTime == false)
                    {
                        // 期間限定ショップ終了・リストから削除
                        GameShopChecker.RemoveLimitShopCloseTime(shopData.shopId);

                        GameManager.GetGameAnnounce().EnableOperationShop =
                            GameShopChecker.CheckNotifyIcon(null);
                    }
                }
            }
            else
            {
                if (notifyIcon.IsAvtive())
                {
                    notifyIcon.SetIcon(false);
                }
            }
        }
        else
        {
            if (notifyIcon.IsAvtive())
            {
                notifyIcon.SetIcon(false);
            }
        }
    }

    public void Initialize(ShopData _shopData)
    {
        shopData = _shopData;

        // Countdown state is cleared so a tab reused by the scroll does not carry the previous
        // shop's timer.
        closeRemainTimeSeconds = 0;

        imageIcon.color = COLOR_CLEAR;
        isCountDown = false;

        Color wtColor = COLOR_ACTIVE;

        // Listeners are cleared because the tab is reused. The selected shop's tab gets no click
        // listener of its own; if the shop is locked, SetLock adds the lock-message listener
        // instead.
        button.onClick.RemoveAllListeners();
        goLock.SetActive(false);
        goTimerBalloon.SetActive(false);

        // The name key is "shop_name_" plus the shop id, looked up in the "shop" text file; shop
        // id 3 reads "shop_name_3".
        textShopName.SetText("shop_name_" + shopData.shopId, TEXT_FILE_NAME);

        if(shopMain.shopId == shopData.shopId)
        {
            goSelectFrame.SetActive(true);
        }
        else
        {
            goSelectFrame.SetActive(false);
            wtColor = COLOR_INACTIVE;
            button.onClick.AddListener(() =>
            {
                shopMain.ChangeShop(shopData.shopId);
                SoundPlayer.Instance.PlayButtonOK();
            });
        }

        if(shopData.isLock)
        {
            SetLock();
            imageButton.material = mtGrayscale;
            imageIcon.material = mtGrayscale;
        }
        else
        {
            // A countdown runs only for non-permanent shops that are open and whose closeTime is
            // still ahead. CountDownTimer is called at once so the balloon has text in its first
            // frame.
            if(!_shopData.IsPermanent() && _shopData.isOpen == true && _shopData.closeTime > TimeUtil.UtcNow)
            {
                isCountDown = true;
                goTimerBalloon.SetActive(true);
                CountDownTimer();
            }
            imageButton.material = null;
            imageIcon.material = null;
        }

        imageButton.color = wtColor;

        /// ショップアイコンの取得
        string path = ResourceManager.GetShopIconAssetPath();
        // The icon stays transparent, from the COLOR_CLEAR set above, until this callback runs
        // after the bundle loads. The callback then applies the sprite, if one is found, and the
        // tint chosen by this call.
        Singleton<ResourceManager>.Instance.GetAssetBundle(path, 
            AssetType.SPRITESHEET, false,
            delegate (Object _res) 
            {
                Sprite _sprite = Singleton<ResourceManager>.Instance.FetchShopIcon(shopData.iconName);
                if (imageIcon != null && _sprite != null)
                {
                    imageIcon.sprite = Singleton<ResourceManager>.Instance.FetchShopIcon(shopData.iconName);
                }
                imageIcon.color = wtColor;
            }
        );
    }

    private void SetLock()
    {
        button.onClick.RemoveAllListeners();        
        button.onClick.AddListener(() => 
        {
            ShowLockMessage();
            SoundPlayer.Instance.PlayButtonCancel();
        });

        // SetLock always replaces the click handler with the lock message. The lock mark is
        // skipped for the NORMAL shop. For any other shop it shows when the player level is below
        // either limit; for example, level 10 with limits 5 and 15 is locked.
        switch(shopData.shopId)
        {
            case (int)Shop.ShopId.NORMAL:
                break;

            default:
                int _playerLebel = GameManager.GetPlayer().level;
                if (_playerLebel < shopData.playerLevelLimitations ||
                    _playerLebel < shopData.permanentPlayerLevel)
                {
                    goLock.SetActive(true);
                }
                break;
        }
    }
        
    private void ShowLockMessage()
    {
        RecommendPopup popup = RecommendPopup.Show(600, 350);
        popup.SetContents(RecommendPopup.Type.SHOP_LOCKED, shopMain.SetLockMessage(shopData));
        popup.SetTransformParent(uiRoot);
    }

    public void CountDownTimer()
    {
        System.TimeSpan _closeRemainTime = shopData.closeTime - TimeUtil.UtcNow;
        // TotalSeconds is fractional while the stored value is a truncated int, so the two differ
        // on almost every frame and the text is rewritten.
        if(_closeRemainTime.TotalSeconds != closeRemainTimeSeconds)
        {
            closeRemainTimeSeconds = (int)_closeRemainTime.TotalSeconds;
            // Only the hour and minute components are shown, two digits each. 3 h 7 min 40 s shows
            // "03:07", and because Hours excludes whole days, 1 day 2 h 5 min shows "02:05".
            textTimer.text = string.Format(I18n.Instance.t("count_down_timer", TEXT_FILE_NAME),
                string.Format("{0:D2}", _closeRemainTime.Hours) + ":" + string.Format("{0:D2}", _closeRemainTime.Minutes));

            // The balloon hides once the remaining time is zero or negative; Update then locks the
            // tab in the same frame.
            if(closeRemainTimeSeconds <= 0)
            {
                goTimerBalloon.SetActive(false);
            }
        }
    }
}
}
