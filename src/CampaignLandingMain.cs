/*
 * Drives the campaign landing scene. Awake reads a landing page id from the stored scene data,
 * writes that data back, and starts Initialize. Initialize waits for readyForStart, then sends the
 * load packet and polls waitngCampaignLandingData, which the packet handler clears after storing
 * either the parsed result or null. With no data it shows a message and returns to the home scene;
 * otherwise it hands the data and id to the view, sets the BGM and fades in. Banner clicks run
 * ClickBannerProcess, which may send a flush request and waits on waitingUpdateBanner before
 * opening the banner's URL scheme.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
    public class CampaignLandingMain : SceneMainBase
    {
        [SerializeField]
        CampaignLandingUIView view;
        [SerializeField]
        SoundPlayer.BGM bgm = SoundPlayer.BGM.ARENA;
        [SerializeField]
        Transform uiRoot;

        public string bgmPostfix;

        bool waitngCampaignLandingData = false;
        CampaignLandingData campaignLanding;
        /// <summary>
        /// Static, so the id outlives a single scene instance and can be read through
        /// GetLandingPageId; it keeps its previous value when the scene data lacks the key.
        /// </summary>
        static int landingPadeId = 0;
        bool waitingUpdateBanner = false;

        public override string GetTutorialName()
        {
            return "campaign_landing";
        }

        public static int GetLandingPageId()
        {
            return landingPadeId;
        }

        protected override void Awake()
        {
            base.Awake();

            var sceneData = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.CAMPAIGN_LANDING) as Dictionary<string, object>;
            if (sceneData != null && sceneData.ContainsKey("landing_page_id"))
            {
                landingPadeId = sceneData["landing_page_id"].ToInt();
            }
            // Writes the loaded dictionary back under the same scene id unchanged, including null
            // when nothing was stored.
            SceneManager.Instance.StoreSceneData(SceneManager.SceneId.CAMPAIGN_LANDING, sceneData);

            StartCoroutine(Initialize());
        }

        protected override void Update()
        {
            base.Update();
        }

        IEnumerator Initialize()
        {
            // This loop wait until GameManager finishes initializing.
            while (!readyForStart)
            {
                yield return null;
            }

            // Blocks until ReceivedCampaignLandingData clears the waiting flag; a failed response
            // leaves campaignLanding null and takes the branch below.
            yield return StartCoroutine(InitializeProcess());

            // ローカライズデータが無い場合は、TOP画面に戻る
            if (campaignLanding == null)
            {
                var message = I18n.Instance.t("campaign_landing_notexists", string.Empty);
                MessageBox.Show(message, string.Empty, (object _sender, MessageBoxConst.MsgBoxResult _result) =>
                {
                    SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME, null);
                }, TextAnchor.UpperCenter, MessageBoxConst.MsgBoxButton.OK);

                yield break;
            }

            // The view's coroutine ends only after the background, shop icon and banners report
            // ready, so the BGM and fade-in start on a populated screen.
            yield return view.Initialize(campaignLanding, landingPadeId);

            SoundPlayer.Instance.SetBGM(bgm, bgmPostfix);

            LoadingManager.Instance.FadeIn(0.2f, false);
            while (LoadingManager.Instance.isFadeing)
            {
                yield return null;
            }
        }

        IEnumerator InitializeProcess()
        {
            // キャンペーンランディングデータ取得
            RequestCampaignLandingData();
            while (waitngCampaignLandingData)
            {
                yield return null;
            }
        }

        void RequestCampaignLandingData()
        {
            // Only ReceivedCampaignLandingData clears this flag, and InitializeProcess polls it
            // until then.
            waitngCampaignLandingData = true;

            var args = new Dictionary<string, object> {
                { "landing_page_id", landingPadeId }
            };
            Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_LANDING_PAGE_LOAD, args, 30));
        }

        /// <summary>
        /// キャンペーンランディングデータを取得後の処理
        /// </summary>
        [PacketDispatch(PacketConst.PK_LANDING_PAGE_LOAD)]
        public PacketResult ReceivedCampaignLandingData(IMessage _msg)
        {
            // On an error state the data is cleared to null, which Initialize treats as missing.
            // The flag must still be cleared here, or Initialize would wait forever.
            if (!_msg.IsStateOK)
            {
                campaignLanding = null;
                waitngCampaignLandingData = false;
                return PacketResult.SUCCESS;
            }

            campaignLanding = new CampaignLandingData(_msg.MessageData);

            waitngCampaignLandingData = false;
            return PacketResult.SUCCESS;
        }

        public override void PressBackButton()
        {
            base.PressBackButton();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public IEnumerator ClickBannerProcess(CampaignLandingBannerData _campaignLandingBannerData)
        {
            waitingUpdateBanner = true;
            // A banner showing neither the new icon nor the badge icon needs no server update, so
            // its URL opens at once. Otherwise the flush request is sent and the loop waits for
            // its reply.
            if (!_campaignLandingBannerData.isEnableNewIcon && !_campaignLandingBannerData.isEnableBadgeIcon)
            {
                waitingUpdateBanner = false;
            }
            else
            {
                UpdateDisplayedFlag(_campaignLandingBannerData.landingPageBannerId);
            }

            while (waitingUpdateBanner)
            {
                yield return null;
            }
            SchemeReceiver.Instance.OpenURL(_campaignLandingBannerData.urlScheme);
        }

        void UpdateDisplayedFlag(int _bannerId)
        {
            var args = new Dictionary<string, object> {
                { "landing_page_id", landingPadeId },
                { "landing_page_banner_id", _bannerId },
            };
            Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_LANDING_PAGE_FLUSH_BANNER_BADGES, args, 30));
        }

        [PacketDispatch(PacketConst.PK_LANDING_PAGE_FLUSH_BANNER_BADGES)]
        public PacketResult ReceivedUpdateDisplayedFlag(IMessage _msg)
        {
            // Clears the wait whatever the message state is, so the URL still opens when the flush
            // request fails.
            waitingUpdateBanner = false;
            return PacketResult.SUCCESS;
        }
    }
}
