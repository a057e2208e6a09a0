/*
 * Builds the campaign landing screen from a CampaignLandingData. InitializeProcess sets the
 * resource folder and then starts several loads in parallel: shop icon, banners, background
 * sprite, background effect, header text and appeal text. It also places item icons under a header
 * layout chosen by the item count. It completes once the background, shop icon and banner flags
 * are all set, and that completion is what CampaignLandingMain waits on before fading in. Button
 * handlers open the shop scene or the information and help popups, and pass banner clicks to
 * CampaignLandingMain.ClickBannerProcess.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class CampaignLandingUIView : MonoBehaviour
    {
        [SerializeField]
        Text headerText;
        [SerializeField]
        Transform[] headerPatternArray;
        [SerializeField]
        GameObject[] itemArray;
        [SerializeField]
        GameObject banner;
        [SerializeField]
        GameObject bannerPrefab;
        [SerializeField]
        GameObject campaignItemPrefab;
        [SerializeField]
        CampaignLandingMain main;
        [SerializeField]
        Image backgroundImage;

        [SerializeField]
        GameObject calendarButton;
        [SerializeField]
        GameObject shopButton;
        [SerializeField]
        Image shopButtonImage;
        [SerializeField]
        GameObject helpButton;
        [SerializeField]
        GameObject appealText;
        [SerializeField]
        Transform bannerScrollContent;

        /// <summary>
        /// Copied from the data near the end of initialization; the parameterless shop and calendar
        /// handlers read them.
        /// </summary>
        int shopId;
        int infoId;
        /// <summary>
        /// Resource folder for banner images. For example, resourcesId 5 gives
        /// CampaignLanding/Res_5/.
        /// </summary>
        string folderPath = string.Empty;

        const string HELP_URL_KEY = "campaign_landing";

        /// <summary>
        /// Set by SetCampaignLandingBanner once banners are built or skipped; InitializeProcess
        /// waits on it.
        /// </summary>
        bool isBannerReady = false;

        /// <summary>
        /// 画面の初期化
        /// </summary>
        public Coroutine Initialize(CampaignLandingData _campaignLanding, int _campaignLandingId)
        {
            return StartCoroutine(InitializeProcess(_campaignLanding, _campaignLandingId));
        }
        IEnumerator InitializeProcess(CampaignLandingData _campaignLanding, int _campaignLandingId)
        {
            // Must be set before the banner coroutine below starts, because that coroutine builds
            // every banner path from folderPath.
            folderPath = $"CampaignLanding/Res_{_campaignLanding.resourcesId}/";

            // ショップ設定
            if (shopButton != null)
            {
                // The shop button is shown only for a positive shop id; 0 or a negative id hides
                // it.
                shopButton.gameObject.SetActive(0 < _campaignLanding.shopId);
            }

            string shopIconAtlasPath = "Additional/Images/icon_shop";
            bool isShopIconLoaded = false;
            // isShopIconLoaded is set at the end of the callback whether or not a matching sprite
            // was found, so a missing icon does not stall the wait loop.
            ResourceManager.Instance.GetAssetBundle(shopIconAtlasPath, AssetType.SPRITESHEET, false, (_paths) =>
            {
                var sprites = ResourceManager.Instance.FetchWithSubAssets<Sprite>(shopIconAtlasPath, _campaignLanding.shopIconName);
                if (sprites != null)
                {
                    // The atlas yields several sub-assets; the one whose name equals shopIconName
                    // is picked, and the image keeps its current sprite when none matches.
                    var sprite = Array.Find(sprites, (UnityEngine.Object res) => {
                        return res.name == _campaignLanding.shopIconName;
                    }) as Sprite;

                    if (sprite != null)
                    {
                        shopButtonImage.color = new Color(192, 192, 192, 255);
                        shopButtonImage.sprite = sprite;
                    }
                }

                isShopIconLoaded = true;
            });

            // バナー設定
            isBannerReady = false;
            // Reset above so a repeated initialization waits for the new banner load; a null
            // banner list counts as ready at once.
            if (_campaignLanding.campaignLandingBanner != null)
            {
                StartCoroutine(SetCampaignLandingBanner(_campaignLanding.campaignLandingBanner, _campaignLanding.resourcesId));
            }
            else
            {
                isBannerReady = true;
            }

            bool isBackgroundLoaded = false;
            // 背景画像
            var backgroundSpritePath = $"Additional/CampaignLanding/background/bg_campaign_landing_{_campaignLanding.resourcesId}";
            // A missing background counts as loaded. In the asynchronous branch a null result
            // also sets the flag, so the final loop does not keep waiting.
            if (!ResourceManager.Instance.IsExist(backgroundSpritePath))
            {
                isBackgroundLoaded = true;
            }
            else if (ResourceManager.Instance.GetLoadingState(backgroundSpritePath) == Frog.AssetBundles.AssetBundleManager.LoadingState.LOADED)
            {
                backgroundImage.sprite = ResourceManager.Instance.Fetch<Sprite>(backgroundSpritePath);
                backgroundImage.color = Color.white;
                isBackgroundLoaded = true;
            }
            else
            {
                ResourceManager.Instance.GetAssetBundle(backgroundSpritePath, AssetType.SPRITE, false, (_res) =>
                {
                    isBackgroundLoaded = true;
                    // this == null relies on Unity's overloaded equality to catch a view destroyed
                    // while the bundle was loading.
                    if (this == null || backgroundImage == null || _res == null)
                        return;
                    backgroundImage.sprite = _res as Sprite;
                    backgroundImage.color = Color.white;
                });
            }

            // 背景エフェクト
            StartCoroutine(SetBackgroundEffect(_campaignLanding.effectId));

            var campaignLandingItem = _campaignLanding.campaignLandingItem;
            // headerPatternArray is indexed by item count, so 3 items select the fourth pattern; a
            // count outside the array yields null.
            Transform header = GetHeaderObject(campaignLandingItem.Count);
            if (header == null)
            {
                // Without a header the coroutine ends here, before shopId and infoId are copied
                // and before the wait loop, so it returns without waiting for the pending loads.
                yield break;
            }

            // ヘッダー表示
            header.gameObject.SetActive(true);

            StartCoroutine(SetHeaderText(header.Find("TitleText"), _campaignLanding.resourcesId));
            StartCoroutine(SetAppealText(appealText, _campaignLanding.textId));
            SetItems(header.Find("Items"), _campaignLanding.campaignLandingItem);

            shopId = _campaignLanding.shopId;
            infoId = _campaignLanding.infoId;

            SetHelpButton();

            // Only these three loads gate completion; the texts, the effect and the item icons
            // finish on their own.
            while (!isBackgroundLoaded || !isShopIconLoaded || !isBannerReady)
            {
                yield return null;
            }
        }

        // ヘッダーを取得
        Transform GetHeaderObject(int _itemCount)
        {
            Transform headerPattern = null;
            // Returns null for a negative count, a null array, or a count at or past the length,
            // for example 4 items with 4 patterns.
            if ((0 <= _itemCount) && (headerPatternArray != null) && (_itemCount < headerPatternArray.Length))
            {
                headerPattern = headerPatternArray[_itemCount];
            }
            return headerPattern;
        }

        // ヘッダーテキストを設定
        IEnumerator SetHeaderText(Transform _textParent, int _resourceId)
        {
            // A resource id of 0 means no title, and the text is left as the prefab has it.
            if (_textParent == null || _resourceId == 0)
            {
                yield break;
            }

            // The t lookup below runs only after IsLoaded reports the table ready.
            I18n.Instance.Load("campaign_landing_data");
            while (!I18n.Instance.IsLoaded("campaign_landing_data"))
            {
                yield return null;
            }

            StyledText headerText = _textParent.GetComponent<StyledText>();
            if (headerText != null)
            {
                // The key is built from the resource id, for example 12 gives
                // campaign_landing_title_12.
                headerText.text = I18n.Instance.t($"campaign_landing_title_{_resourceId}", "campaign_landing_data");
            }
        }

        IEnumerator SetAppealText(GameObject _textParent, int _textId)
        {
            // A text id of 0 leaves the appeal text untouched; the object is activated only after
            // its text has been set.
            if (_textParent == null || _textId == 0)
            {
                yield break;
            }

            I18n.Instance.Load("campaign_landing_data");
            while (!I18n.Instance.IsLoaded("campaign_landing_data"))
            {
                yield return null;
            }

            GameObject textObject = _textParent.transform.Find("Text").gameObject;
            if(textObject == null)
            {
                yield break;
            }

            Text text = textObject.GetComponent<Text>();
            if (text != null)
            {
                text.text = I18n.Instance.t($"campaign_landing_appeal_{_textId}", "campaign_landing_data");

                appealText.SetActive(true);
            }
        }

        void SetItems(Transform _itemsArea, List<CampaignLandingItemData> _campaignLandingItem)
        {
            if (campaignItemPrefab == null || _itemsArea == null)
            {
                return;
            }

            // Entries past the length of itemArray are not created; here itemArray serves only as
            // a count limit.
            for (int i = 0; i < _campaignLandingItem.Count; ++i)
            {
                // num and count are per-iteration copies that the icon callback captures.
                int num = i;
                if (itemArray.Length <= num)
                {
                    break;
                }

                int contentType = _campaignLandingItem[num].contentType;
                int contentId = _campaignLandingItem[num].contentId;
                int count = _campaignLandingItem[num].count;

                // The item is parented at once, but its image and amount are filled only when a
                // non-null sprite arrives, so an item without an icon keeps the prefab defaults.
                GameObject itemObject = GameObject.Instantiate(campaignItemPrefab);
                itemObject.transform.SetParent(_itemsArea, false);

                Singleton<ResourceManager>.Instance.LoadOtherItemIcon(contentType, contentId, (Sprite sprite) =>
                {
                    if (sprite != null)
                    {
                        GameObject imageObject = itemObject.transform.Find("Image").gameObject;
                        if (imageObject != null)
                        {
                            var image = imageObject.GetComponent<Image>();
                            if (image != null)
                            {
                                image.sprite = sprite;
                                image.color = Color.white;
                            }
                        }

                        GameObject amountObject = itemObject.transform.Find("Amount").gameObject;
                        if (amountObject != null)
                        {
                            StyledText text = amountObject.GetComponent<StyledText>();
                            if (text != null)
                            {
                                text.text = count.ToString();
                            }
                        }
                    }
                });
            }
        }

        /// 背景エフェクトを設定
        IEnumerator SetBackgroundEffect(int _effectId)
        {
            // Effect id 0 means no effect. Otherwise the prefab path comes from the id, for
            // example 3 gives EF_UI_bg_3.
            if (_effectId == 0)
            {
                yield break;
            }
            ResourceManager.Instance.GetAssetBundle($"Additional/Effects/EF_UI/Prefab/EF_UI_bg_{_effectId}", AssetType.COMMON, true, (prefab) =>
            {
                if (prefab == null)
                {
                    return;
                }

                var effectObj = Instantiate(prefab) as GameObject;
                if (effectObj != null && backgroundImage != null)
                {
                    // Passing false keeps the effect's local transform values relative to the
                    // background image.
                    effectObj.transform.SetParent(backgroundImage.transform, false);
                }
            });
        }

        ///ログド画像設定
        IEnumerator SetCampaignLandingBanner(List<CampaignLandingBannerData> _campaignLandingBanner, int _resourceId)
        {
            // Banner titles come from the campaign_landing_data table, so it is loaded before any
            // banner is built.
            I18n.Instance.Load("campaign_landing_data");
            while (!I18n.Instance.IsLoaded("campaign_landing_data"))
            {
                yield return null;
            }

            // With no banner prefab nothing is built, but the ready flag is still set so
            // InitializeProcess can finish.
            if (bannerPrefab == null)
            {
                isBannerReady = true;
                yield break;
            }

            Dictionary<string, AssetType> imagePaths = new Dictionary<string, AssetType>();

            // Collects each existing localized banner path once. Paths that don't exist are left
            // out, and banners sharing a resourcesId add their path only once.
            for (int i = 0; i < _campaignLandingBanner.Count; ++i)
            {
                string resourcePath = $"{folderPath}banner_campaign_landing_{_campaignLandingBanner[i].resourcesId.ToString()}";    //ローカライズを指して表示しているか確認用
                string totalPath = I18n.Instance.GetImagePath(resourcePath);
                if (!ResourceManager.Instance.IsExist(totalPath))
                {
                    continue;
                }
                if (!imagePaths.ContainsKey(totalPath))
                {
                    imagePaths.Add(totalPath, AssetType.SPRITE);
                }
            }
            // After the batch load, every banner in the list is tried again. The path is rebuilt
            // the same way so Fetch finds the loaded sprite, and banners with no sprite are
            // skipped.
            ResourceManager.Instance.GetAssetBundle(imagePaths, true, (string[] _paths) =>
            {
                int count = 0;
                for (int j = 0; j < _campaignLandingBanner.Count; ++j)
                {
                    CampaignLandingBannerData _campaignLandingBannerData = _campaignLandingBanner[j];
                    GameObject bannerObject = GameObject.Instantiate(bannerPrefab);
                    if (bannerObject == null)
                    {
                        continue;
                    }
                    string resourcePath = $"{folderPath}banner_campaign_landing_{_campaignLandingBanner[j].resourcesId.ToString()}";
                    string totalPath = I18n.Instance.GetImagePath(resourcePath);
                    Sprite sprite = ResourceManager.Instance.Fetch<Sprite>(totalPath);
                    if (sprite == null)
                    {
                        continue;
                    }

                    GameObject imageObject = bannerObject.transform.Find("Contents/Banner").gameObject;
                    if (imageObject != null)
                    {
                        var image = imageObject.GetComponent<Image>();
                        image.sprite = sprite;
                    }

                    // バナーを追加
                    bannerObject.transform.SetParent(bannerScrollContent.transform, false);
                    // Objects are named by list index, so the third banner is named 2.
                    bannerObject.name = j.ToString();
                    GameObject imageNewObject = bannerObject.transform.Find("Contents/New").gameObject;
                    GameObject imageBadgeObject = bannerObject.transform.Find("Contents/Badge").gameObject;
                    StyledText titleObject = bannerObject.transform.Find("Contents/DetailText/Text").GetComponent<StyledText>();

                    imageNewObject.SetActive(_campaignLandingBannerData.isEnableNewIcon);
                    imageBadgeObject.SetActive(_campaignLandingBannerData.isEnableBadgeIcon);

                    I18n.Instance.Load("campaign_landing_data");
                    titleObject.text = I18n.Instance.t($"campaign_landing_banner_{_campaignLandingBannerData.textId}", "campaign_landing_data");
                    // The lambda captures this iteration's banner data, so each button passes its
                    // own banner to OnClickBanner.
                    bannerObject.GetComponent<Button>().onClick.AddListener(() => { OnClickBanner(_campaignLandingBannerData); });
                    count++;
                }
                // The ready flag is set whether or not any banner was built.
                if (count == 0)
                {
                    isBannerReady = true;
                    return;
                }
                isBannerReady = true;
            });
        }

        // HELP URL取得設定
        void SetHelpButton()
        {
            // The help button stays visible unless the request reports no help URLs for this key.
            StartCoroutine(InformationPopup.IsExistRequestHelpUrls(HELP_URL_KEY, (bool _isExist) =>
            {
                if (!_isExist && helpButton != null)
                {
                    helpButton.SetActive(false);
                }
            }));
        }

        // カレンダーボタン押下
        public void OnClickCalendarButton()
        {
            SoundPlayer.Instance.PlayButtonOK();

            InformationPopup popup = InformationPopup.Show(980f, 660f);
            if (popup == null)
            {
                return;
            }
            // Opens the information popup at the entry for infoId, for example 7 gives jump_to=7.
            popup.LoadRequestInfo("jump_to=" + infoId.ToString());
        }

        /// <summary>
        /// Overload that takes the info id directly instead of the stored infoId.
        /// </summary>
        public void OnClickCalendarButton(int _infoId)
        {
            SoundPlayer.Instance.PlayButtonOK();

            InformationPopup popup = InformationPopup.Show(980f, 660f);
            if (popup == null)
            {
                return;
            }
            popup.LoadRequestInfo("jump_to=" + _infoId.ToString());
        }

        public void OnClickShopButton()
        {
            SoundPlayer.Instance.PlayButtonOK();

            SceneManager.Instance.LoadScene(SceneManager.SceneId.SHOP, shopId);
        }

        /// <summary>
        /// Overload that takes the shop id directly instead of the stored shopId.
        /// </summary>
        public void OnClickShopButton(int _shopId)
        {
            SoundPlayer.Instance.PlayButtonOK();

            SceneManager.Instance.LoadScene(SceneManager.SceneId.SHOP, _shopId);
        }

        public void OnClickBanner(CampaignLandingBannerData _campaignLandingBannerData)
        {
            SoundPlayer.Instance.PlayButtonOK();
            // Started on main, so the click flow runs on the scene object's coroutine rather than
            // on this view's.
            main.StartCoroutine(main.ClickBannerProcess(_campaignLandingBannerData));
        }

        public void OnClickHelpButton()
        {
            SoundPlayer.Instance.PlayButtonOK();

            InformationPopup popup = InformationPopup.Show(980f, 660f);
            if (popup == null)
            {
                return;
            }
            popup.LoadRequestHelp(HELP_URL_KEY);
        }
    }
}
