/*
 * Shows a horizontally paged banner carousel built from server banner data, plus a separate
 * campaign button and an optional single banner. checkBanner sends a request, and
 * ReceivedGetBannerTop or ReceiveNotifyActiveBanners pass the banner list to SetBannerData.
 * SetBannerData destroys every earlier page, toggle and object, then splits the list into
 * campaign, single and event entries. Each event page's sprite load callback calls
 * AddBannerContent, which wires input, adds an indicator toggle and raises
 * scrollRectSnap.horizontalPages by one. Update counts autoTransitionTimer down to advance pages,
 * and LateUpdate copies the snap view's page index back into currentIndex and the toggles.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Saga
{
  /// <summary>
  /// The packet handler built from this instance is registered in Awake and unregistered by
  /// Dispose, which OnDestroy calls.
  /// </summary>
  public class BannerScrollView : MonoBehaviour, IDisposable
  {
    /// <summary>
    /// banner_type values read in SetBannerData: type 0 entries stay in the list as scrolling event
    /// pages, type 1 go to CreateCampaignBanners and type 2 becomes the single banner; any other
    /// type is dropped from the list.
    /// </summary>
    private const int BANNER_TYPE_EVENT = 0;
    private const int BANNER_TYPE_CAMPAIGN = 1;
    private const int BANNER_TYPE_SINGLE = 2;

    /// <summary>
    /// True from checkBanner until its reply is handled or SetBannerData runs.
    /// </summary>
    public bool waitinig { get; protected set; }
    /// <summary>
    /// Created by CreateSingleBanner's load callback directly under this object, and destroyed by
    /// the next SetBannerData.
    /// </summary>
    GameObject SingleBanner;
    /// <summary>
    /// CreateEventBanners does nothing while this is null, and activates it before building pages.
    /// </summary>
    [SerializeField]
    GameObject
      ScrollBanner;

    /// <summary>
    /// Its hIndex is the page shown, horizontalPages must equal bannerContents.Count, and its
    /// dragging, inerting and velocity values gate auto-rotation.
    /// </summary>
    [SerializeField]
    ScrollRectSnap
    scrollRectSnap;

    /// <summary>
    /// Parent of event page instances; Update does nothing while it has no children.
    /// </summary>
    [SerializeField]
    GameObject
      ContentContainer;
    /// <summary>
    /// OnClickToggle uses the active toggle's sibling index as the page index, so toggle order must
    /// match page order.
    /// </summary>
    [SerializeField]
    ToggleGroup
      ToggleButtonContainer;
    /// <summary>
    /// Instantiated by CreateBunner; AddBannerContent expects an Image on it, and also a Button
    /// when a callback is given.
    /// </summary>
    [SerializeField]
    GameObject
      bannerContentPrefab;
    [SerializeField]
    Toggle
      toggleButtonPrefab;
    /// <summary>
    /// Kept in step with scrollRectSnap.hIndex and used to index toggleContents.
    /// </summary>
    int
      currentIndex;
    /// <summary>
    /// isPressing holds off auto-rotation while a page is held; isDragging is set when a drag
    /// starts and cleared on the next press, and it blocks the click callback so a swipe does not
    /// open a banner.
    /// </summary>
    bool
      isPressing,
      isDragging;


    /// <summary>
    /// Both lists grow together in AddBannerContent, so toggleContents[i] indicates
    /// bannerContents[i].
    /// </summary>
    private List<GameObject> bannerContents = new List<GameObject>();
    private List<Toggle> toggleContents = new List<Toggle>();
    /// <summary>
    /// Seconds left before the next automatic advance; Update counts it down and ResetTimer refills
    /// it from autoTansitionTime.
    /// </summary>
    private float autoTransitionTimer = 5.0f;
    private float autoTansitionTime = 5.0f;
    public bool autoRotateEnabled = true;
    private SessionBase.EventHandler packetDispatchHandler = null;

    private GameObject campaignEmitter;
    private GameObject campaignPrefab;
    private string resourceId;
    private string homeButtonImagePath;
    private string campaignImagePath;
    private string urlSchema;
    private DateTime campaignRemainSeconds;

    /// <summary>
    /// Registers the handler only once, resets paging state and hides the view until
    /// AddBannerContent or CreateSingleBanner shows it again.
    /// </summary>
    void Awake()
    {
      if(packetDispatchHandler == null) 
      { 
        packetDispatchHandler = Network.Instance.GetPacketHandler(this); 
        Network.Instance.RegisterPacketHandler(packetDispatchHandler); 
      }

      waitinig = false;
      currentIndex = 0;
      scrollRectSnap.horizontalPages = 0;
      ResetTimer();

      gameObject.SetActive(false);
    }

    void Update()
    {
      if(ContentContainer.transform.childCount == 0)
      {
        return;
      }

      // Any touch, drag or inertial scroll restarts the full countdown.
      if(scrollRectSnap.dragging || scrollRectSnap.inerting || isPressing)
      {
        ResetTimer();
      }

      if(autoRotateEnabled == true)
      {
        // The countdown only runs once scrolling has nearly stopped, so time spent settling after
        // a transition does not count.
        if(scrollRectSnap.velocity.magnitude < 0.1f)
        {
          // The check comes before the decrement. With 5 s and 0.02 s frames, the advance happens
          // on the first frame after the timer drops below zero, and ChangeIndex refills it
          // through TransitionPage.
          if(autoTransitionTimer < 0)
          {
            ChangeIndex(true);
          }

          autoTransitionTimer -= UnityEngine.Time.deltaTime;
        }
      }

    }

    /// <summary>
    /// Runs after the frame's Update calls, so a swipe that changed hIndex moves the toggle
    /// indicator and restarts the timer.
    /// </summary>
    void LateUpdate()
    {
      int oldIndex = currentIndex;
      currentIndex = scrollRectSnap.hIndex;

      if(oldIndex != currentIndex)
      {
        SetToggleOn(currentIndex);
        ResetTimer();
      }
    }

    /// <summary>
    /// Turns an instantiated page into a live carousel page. Called from CreateBunner's sprite
    /// callback.
    /// </summary>
    public void AddBannerContent(GameObject _content, Sprite _image, UnityAction _callBack = null)
    {
      bannerContents.Add(_content);
      _content.GetComponent<Image>().sprite = _image;

      // The click goes through OnClickAction, so it is ignored after a drag.
      if(_callBack != null)
      {
        _content.GetComponent<Button>().onClick.AddListener
          (
            delegate()
            { OnClickAction(_callBack); }
          );
      }

      // A page without an EventTrigger neither pauses rotation while pressed nor blocks clicks
      // after a drag.
      var trigger = _content.GetComponent<EventTrigger>();
      if(trigger != null)
      {
        var entry1 = new EventTrigger.Entry();
        entry1.eventID = EventTriggerType.PointerDown;
        entry1.callback.AddListener(OnBannerPointerDown);
        trigger.triggers.Add(entry1);

        var entry2 = new EventTrigger.Entry();
        entry2.eventID = EventTriggerType.PointerUp;
        entry2.callback.AddListener(OnBannerPointerUp);
        trigger.triggers.Add(entry2);

        var entry3 = new EventTrigger.Entry();
        entry3.eventID = EventTriggerType.BeginDrag;
        entry3.callback.AddListener(OnBannerBeginDrag);
        trigger.triggers.Add(entry3);
      }

      // A left flick moves to the next page and a right flick to the previous one, wrapping at
      // either end.
      var manager = _content.GetComponent<FlickEventManager>();
      if(manager != null)
      {
        manager.OnFlickLeftAction.AddListener
        (
          delegate()
          { 
            ChangeIndex(true);
          }
        );

        manager.OnFlickRightAction.AddListener
        (
          delegate()
          { 
            ChangeIndex(false);
          }
        );
      }


      var _toggle = Instantiate(toggleButtonPrefab);
      _toggle.transform.SetParent(ToggleButtonContainer.transform, false);
      _toggle.group = ToggleButtonContainer;
      _toggle.onValueChanged.AddListener
      (
        delegate (bool isOn)
        {
          OnClickToggle(isOn);
        }
      );
      ToggleButtonContainer.RegisterToggle(_toggle);
      toggleContents.Add(_toggle);

      // Keeps the snap view's page count equal to bannerContents.Count.
      scrollRectSnap.horizontalPages++;

      // Turning toggle 0 on fires OnClickToggle, which moves to page 0 only when currentIndex
      // differs.
      SetToggleOn(0);

      // Shows the view hidden by Awake or SetBannerData once the first page exists.
      if(gameObject.activeSelf == false)
      {
        gameObject.SetActive(true);
      }
      // CreateBunner kept the page inactive until its sprite was assigned.
      _content.SetActive(true);
    }

    public void SetCampaignEmitter(GameObject _campaignEmitter)
    {
      this.campaignEmitter = _campaignEmitter;
    }

    /// <summary>
    /// Runs the banner callback and plays the OK sound, unless the current press became a drag.
    /// </summary>
    public void OnClickAction(UnityAction _callBack)
    {
      if(isDragging == true || _callBack == null)
      {
        return;
      }

      _callBack();
      SoundPlayer.Instance.PlayButtonOK();
    }

    /// <summary>
    /// A new press clears the drag flag left by the previous gesture.
    /// </summary>
    public void OnBannerPointerDown(BaseEventData eventData)
    {
      isPressing = true;
      isDragging = false;
    }
    
    public void OnBannerPointerUp(BaseEventData eventData)
    {
      isPressing = false;
    }

    public void OnBannerBeginDrag(BaseEventData eventData)
    {
      isDragging = true;
    }

    /// <summary>
    /// Next and previous buttons step one page with wrap-around and play the OK sound.
    /// </summary>
    public void OnClickNextButton()
    {
      ChangeIndex(true);
      SoundPlayer.Instance.PlayButtonOK();
    }

    public void OnClickPrevButton()
    {
      ChangeIndex(false);
      SoundPlayer.Instance.PlayButtonOK();
    }

    /// <summary>
    /// Fires both for toggles switched off and for the one switched on, and only the latter is
    /// acted on. Its sibling index is the target page, so tapping the third toggle gives index 2.
    /// </summary>
    public void OnClickToggle(bool isOn)
    {
      if(isOn == false)
      {
        return;
      }

      int nextIndex = ToggleButtonContainer.ActiveToggles().First().transform.GetSiblingIndex();
      // Also absorbs the echo when SetToggleOn turns on the toggle for the page that is already
      // current.
      if(currentIndex == nextIndex)
      {
        return;
      }

      currentIndex = nextIndex;
      TransitionPage(currentIndex);
      SoundPlayer.Instance.PlayButtonOK();
    }

    /// <summary>
    /// Steps one page with wrap-around: with 3 pages, next from 2 gives 0 and previous from 0 gives
    /// 2. currentIndex is updated first, so the OnClickToggle echo from SetToggleOn returns early.
    /// </summary>
    void ChangeIndex(bool _isNext)
    {
      if(_isNext == true)
      {
        currentIndex ++;
        if(currentIndex > (bannerContents.Count - 1))
        {
          currentIndex = 0;
        }
      }
      else
      {
        currentIndex --;
        if(currentIndex < 0)
        {
          currentIndex = bannerContents.Count - 1;
        }
      }
      SetToggleOn(currentIndex);
      TransitionPage(currentIndex);
    }


    /// <summary>
    /// With hIndex equal to currentIndex afterwards, LateUpdate changes nothing further.
    /// </summary>
    private void TransitionPage(int _index)
    {
      scrollRectSnap.hIndex = _index;
      scrollRectSnap.forcePositionUpdate = true;
      ResetTimer();

      return;
    }

    /// <summary>
    /// Clears every toggle in the group so that only the one for _index stays on; _index must be a
    /// valid index into toggleContents.
    /// </summary>
    private void SetToggleOn(int _index)
    {
      ToggleButtonContainer.SetAllTogglesOff();
      toggleContents[_index].isOn = true;
    }

    private void ResetTimer()
    {
      autoTransitionTimer = autoTansitionTime;
    }

    /// <summary>
    /// The reply arrives in ReceivedGetBannerTop.
    /// </summary>
    public void checkBanner()
    {
      waitinig = true;
      var msg = PacketMessage.Create(PacketConst.PK_BANNER_TOP);
      Network.Instance.GameServer.Send (msg);
    }

    [PacketDispatch(PacketConst.PK_BANNER_TOP)]
    public PacketResult ReceivedGetBannerTop(IMessage _msg)
    {
      // Without state_code, the result asks for a failure popup and scene reload, and waitinig
      // stays true.
      if(_msg.MessageData.ContainsKey("state_code") == false)
      {
        return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
      }

      int stateCode = (int)_msg.MessageData["state_code"].ToInt();

      // Banners are rebuilt only for state 1 with a banner list; any other state leaves the
      // current banners in place.
      if(stateCode == 1 && _msg.MessageData.ContainsKey("banner") == true)
      {
        var bannerDataList = (List<object>)_msg.MessageData["banner"];
        SetBannerData(bannerDataList);
      }
      waitinig = false;
      return PacketResult.SUCCESS;
    }
    [PacketDispatch(0x0962)]
    public PacketResult ReceiveNotifyActiveBanners(IMessage _msg)
    {
      // A non-OK state is ignored but still reported as SUCCESS; otherwise a banner list rebuilds
      // the carousel just as the requested reply does.
      if(!_msg.IsStateOK)
      {
        return PacketResult.SUCCESS;
      }
      if(_msg.MessageData.ContainsKey("banner") == true)
      {
        var bannerDataList = (List<object>)_msg.MessageData["banner"];
        SetBannerData(bannerDataList);
      }
      return PacketResult.SUCCESS;
    }

    //----------------------------------------------------
    // バナーページに表示するデータを設定
    //----------------------------------------------------
    private void SetBannerData(List<object> bannerDataList)
    {
      // Resets input, paging and timer state before teardown, so no index points past the new,
      // empty lists.
      isPressing      = false;
      isDragging      = false;
      currentIndex    = 0;
      waitinig        = false;
      currentIndex    = 0;

      scrollRectSnap.hIndex = 0;
      scrollRectSnap.vIndex = 0;
      scrollRectSnap.horizontalPages = 0;
      ResetTimer();

      gameObject.SetActive(false);

      // Pages are unparented before Destroy, which completes only at frame end, so the childCount
      // read below no longer includes them.
      for (int i = bannerContents.Count - 1; i >= 0; --i)
      {
        bannerContents[i].transform.SetParent(null);
        Destroy(bannerContents[i]);
      }
      bannerContents.Clear();

      // Catches pages from CreateBunner whose sprite load has not yet reached AddBannerContent and
      // so are not in bannerContents.
      for (int i = ContentContainer.transform.childCount - 1; i >= 0; --i)
      {
        var pending = ContentContainer.transform.GetChild(i).gameObject;
        pending.transform.SetParent(null);
        Destroy(pending);
      }

      for (int i = toggleContents.Count - 1; i >= 0; --i)
      {
        toggleContents[i].transform.SetParent(null);
        Destroy(toggleContents[i].gameObject);
      }
      toggleContents.Clear();

      if(loadList.Count > 0)
      {
        loadList.Clear();
      }
      if(campaignPrefab != null)
      {
        campaignPrefab.transform.SetParent(null);
        Destroy(campaignPrefab);
      }
      if(SingleBanner != null)
      {
        SingleBanner.transform.SetParent(null);
        Destroy(SingleBanner);
      }

      /// キャンペーンデータのみ別に取り出す
      var campaignDataList = new List<object>();
      Dictionary<string, object> singleBannerData = null;
      // Walks backwards so RemoveAt does not shift entries not yet visited. Afterwards the list
      // holds type 0 entries plus any entries lacking banner_type, which are skipped and kept.
      // With several type 2 entries, the one nearest the start of the list wins.
      for(int i = bannerDataList.Count - 1;  i >= 0;  -- i)
      {
        var bannerData = (Dictionary<string, object>)bannerDataList[i];
        if (bannerData.ContainsKey("banner_type") == false)
        {
          continue;
        }
        
        int type = (int)bannerData["banner_type"].ToInt();
        if (type == BANNER_TYPE_CAMPAIGN)
        {
          campaignDataList.Add(bannerData);
        }
        else if(type == BANNER_TYPE_SINGLE)
        {
          singleBannerData = bannerData;
        }

        if(type != BANNER_TYPE_EVENT)
        {
          bannerDataList.RemoveAt(i);
        }
      }
      CreateCampaignBanners(campaignDataList);
      // Campaign entries are handled whatever this branch decides.
      if (singleBannerData == null || CreateSingleBanner(singleBannerData) == false)
      {
        /// 単体バナーが無い、または期限切れの場合は、イベントバナーをセットする
        CreateEventBanners(bannerDataList);
      }
    }

    //----------------------------------------------------
    // キャンペーンバナーを作成
    //----------------------------------------------------
    private void CreateCampaignBanners(List<object> _campaignDataList)
    {
      // Only the campaign with the lowest sort value is used: sorts 3 and 1 pick the entry with 1.
      if(_campaignDataList.Count < 1)
      {
        return;
      }
      _campaignDataList.Sort( (a, b) => 
        {
          var adic = (Dictionary<string, object>)a;
          var bdic = (Dictionary<string, object>)b;
          return (adic["sort"].ToInt() - bdic["sort"].ToInt());
        } );

      var bannerData = (Dictionary<string, object>)_campaignDataList[0];
      // Stored in fields that the load callback below reads.
      resourceId = bannerData["resources_id"].ToString();
      campaignRemainSeconds = TimeUtil.GetDateTime(bannerData["end_at"].ToLong());

      string prefabPath = "Additional/Campaign/UIcampaignbtn";
      homeButtonImagePath = "Additional/Campaign/Texture/campaign_home_" + resourceId;
      campaignImagePath = I18n.GetI18nPath("Localized/{LCID}/Image/Campaign/campaign_popup_" + resourceId);
      urlSchema = bannerData["url_scheme"].ToString();
      // All three assets must exist, or no campaign button is made.
      if (!ResourceManager.Instance.IsExist(prefabPath) ||
          !ResourceManager.Instance.IsExist(homeButtonImagePath) ||
          !ResourceManager.Instance.IsExist(campaignImagePath))
      {
        return;
      }

      // Skips a campaign whose end_at has passed.
      if (!IsInvalidEndDate(bannerData["end_at"].ToString()))
      {
        return;
      }

      // An empty end_at means no expiry, which IsInvalidEndDate also accepts.
      bool isNoExpiration = string.IsNullOrEmpty(bannerData["end_at"].ToString());
      ResourceManager.Instance.GetAssetBundle(prefabPath, AssetType.COMMON, false, (_ab) =>
      {
        // キャンペーンボタンのプリフェブ作成
        GameObject prefab = ResourceManager.Instance.Fetch<GameObject>(prefabPath);
        // The view or emitter may be gone by the time the bundle loads; this == null uses Unity's
        // destroyed-object check.
        if(prefab == null || this == null || campaignEmitter == null)
        {
          return;
        }
        campaignPrefab = Instantiate(prefab) as GameObject;
        campaignPrefab.transform.SetParent(campaignEmitter.transform, false);
        var campagin = campaignPrefab.GetComponent<UICampaignView>();
        campagin.SetContents(resourceId, homeButtonImagePath, campaignImagePath, urlSchema, campaignRemainSeconds, isNoExpiration);
      }, false);
    }

    //----------------------------------------------------
    // イベントプレゼンツのバナーを作成
    //----------------------------------------------------
    private void CreateEventBanners(List<object> _bannerDataList)
    {
      // Event pages need the scroll area, so none are created without it.
      if (ScrollBanner == null)
      {
        return;
      }
      if(_bannerDataList.Count > 1) 
      {
        // 順位でListを並び変える
        _bannerDataList.Sort( (a, b) => 
          {
            var adic = (Dictionary<string, object>)a;
            var bdic = (Dictionary<string, object>)b;
            return (adic["sort"].ToInt() - bdic["sort"].ToInt());
          } );
      }
      ScrollBanner.SetActive(true);

      // An entry needs an existing image and an unexpired end_at. Skipped entries leave no gap, so
      // page indices count only created pages.
      for(int i = 0; i < _bannerDataList.Count; i ++)
      {
        var bannerData = (Dictionary<string, object>)_bannerDataList[i];
        var sort = bannerData["sort"].ToInt();
        
        // string.Format fills {0} with resources_id.
        string path = string.Format(I18n.GetI18nPath("Localized/{LCID}/Event/banner_home_{0}"), bannerData["resources_id"]);

        if(ResourceManager.Instance.IsExist(path) == false)
        {
          continue;
        }

        if (!IsInvalidEndDate(bannerData["end_at"].ToString()))
        {
          continue;
        }

        CreateBunner(path, bannerData["url_scheme"].ToString());
      }
    }

    //----------------------------------------------------
    // 単体バナーを作成する
    //----------------------------------------------------
    private bool CreateSingleBanner(Dictionary<string, object> singleBannerData)
    {
      // Returns true as soon as the load is requested, before the banner exists, and false only
      // for null data or an end_at that has passed.
      if (singleBannerData == null)
      {
        return false;
      }
      if (!IsInvalidEndDate(singleBannerData["end_at"].ToString()))
      {
        return false;
      }

      I18n.Instance.Load("campaign_landing_data");

      string resourceId = singleBannerData["resources_id"].ToString();
      string prefabPath = string.Format("Additional/CampaignLanding/SingleBanner_{0}", resourceId);
      // Unlike the event pages, the loaded asset itself is instantiated.
      ResourceManager.Instance.GetAssetBundle(prefabPath, AssetType.COMMON, false, (_ab) =>
      {
        var banner = Instantiate(_ab) as GameObject;
        if (banner == null)
        {
          return;
        }
        Button button = banner.GetComponent<Button>();
        if (button != null)
        {
          // Strips the scheme prefix, then either shows the dia shop popup or loads a scene by the
          // scheme.
          button.onClick.AddListener(() =>
          {
            string launchScheme = (string)singleBannerData["url_scheme"].ToString();
            string sagaUriScheme = SchemeReceiver.Instance.RemoveScheme(launchScheme);

            bool hasDiashopPopup = SchemeReceiver.Instance.ShowDiaShopPopup(sagaUriScheme);
            if (!hasDiashopPopup)
            {
              SceneManager.Instance.LoadSceneByScheme(sagaUriScheme);
            }
          });
        }
        // Parented under this view rather than ContentContainer, so it is not a carousel page.
        banner.transform.SetParent(gameObject.transform, false);
        this.SingleBanner = banner;

        gameObject.SetActive(true);
      }, false);
      return true;
    }

    /// <summary>
    /// Paths requested by CreateBunner; cleared on rebuild and by Dispose.
    /// </summary>
    private List<string> loadList = new List<string>();
    /// <summary>
    /// Creates the page at once, inactive under ContentContainer, so SetBannerData can remove it
    /// even if the sprite never arrives; the load callback then turns it into a page through
    /// AddBannerContent.
    /// </summary>
    private void CreateBunner(string _path, string scheme) 
    {
      var content = Instantiate(bannerContentPrefab) as GameObject;
      content.transform.SetParent(ContentContainer.transform, false);
      content.SetActive(false);

      loadList.Add(_path);

      ResourceManager.Instance.GetAssetBundle(_path, AssetType.SPRITE, true, 
        (UnityEngine.Object _ab) => 
      {
        var sprite = _ab as Sprite;
        // content may have been destroyed by a rebuild before the sprite arrived.
        if(content != null && sprite != null)
        {
          // バナー画像のプリフェブ作成
          AddBannerContent(content, sprite, delegate() {
            SchemeReceiver.Instance.OpenURL(scheme);
          });
        }
      }, false);
    }

    //----------------------------------------------------
    // 終了時間が過ぎているかのチェック
    //----------------------------------------------------
    private bool IsInvalidEndDate(string endAt)
    {
      // Returns true when endAt is empty or not yet past the current UTC Unix time. End 1000 at
      // time 1001 gives remain -1 and false, while equal times still count as valid.
      if (string.IsNullOrEmpty(endAt) == false)
      {
        long endAtInt = endAt.ToLong();
        long remain = endAtInt - TimeUtil.GetUnixTime(TimeUtil.UtcNow);
        if (remain < 0)
        {
          return false;
        }
      }
      return true;
    }

    public void OnDestroy()
    {
      Dispose();
    }

    /// <summary>
    /// A second call finds the handler null and only clears loadList.
    /// </summary>
    public void Dispose()
    {
      if(packetDispatchHandler != null) 
      { 
        Network.Instance.UnregisterPacketHandler(packetDispatchHandler); 
        packetDispatchHandler = null; 
      }
      loadList.Clear();
    }
  }
}
