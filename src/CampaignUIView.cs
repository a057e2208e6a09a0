/*
 * Shows a campaign banner whose sprite loads asynchronously and whose button label comes from
 * localized text. Initialize sets the image, picks the label and stores the URL scheme and
 * callback. Once the sprite arrives, a click listener is attached to the button. When clicked, the
 * listener reads those stored fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class CampaignUIView : MonoBehaviour
    {
        private const string PREFIX_BTN_TEXT = "btn_text_link_";
        private const string PREFIX_BTN_TEXT_BASE = "btn_text_link_base";

        [SerializeField]
        private Image imgCampaign;
        [SerializeField]
        private Button btnJumpTo;
        [SerializeField]
        private StyledText btnText;

        private string urlSchema;
        private UnityEngine.Events.UnityAction btnCallback;

        public void Initialize(string resourceId, string campaignImagePath, string _urlSchema, UnityEngine.Events.UnityAction _btnCallback)
        {
            SetCampaignImage(campaignImagePath);

            string btnStr = string.Empty;
            // Uses the label keyed by the resource id if it exists in the "campaign" table;
            // otherwise it falls back to the shared base label.
            if (I18n.Instance.ContainsKey(PREFIX_BTN_TEXT + resourceId, "campaign"))
            {
                btnStr = I18n.Instance.t(PREFIX_BTN_TEXT + resourceId, "campaign");
            }
            else
            {
                btnStr = I18n.Instance.t(PREFIX_BTN_TEXT_BASE, "campaign");
            }
            btnText.text = btnStr;

            // The click listener reads these fields only when clicked, so storing them after the
            // image request still reaches the handler.
            urlSchema = _urlSchema;
            btnCallback = _btnCallback;
        }

        public void SetCampaignImage(string campaignImagePath)
        {
            // If the asset is missing, no click listener is attached and the button does nothing.
            if (!Singleton<ResourceManager>.Instance.IsExist(campaignImagePath))
            {
                return;
            }
            if (imgCampaign == null)
            {
                return;
            }

            // Keeps the image fully transparent until the sprite has loaded.
            imgCampaign.color = new Color(1f, 1f, 1f, 0f);
            Singleton<ResourceManager>.Instance.GetAssetBundle(campaignImagePath, AssetType.SPRITE, false, (_sprite) =>
            {
                Sprite campaignSprite = _sprite as Sprite;
                if (campaignSprite != null)
                {
                    // The view may be destroyed before the load completes, so the image is checked
                    // again inside the callback.
                    if (imgCampaign == null)
                    {
                        return;
                    }
                    imgCampaign.sprite = campaignSprite;
                    imgCampaign.color = new Color(1f, 1f, 1f, 1f);
                    imgCampaign.gameObject.SetActive(true);

                    btnJumpTo.onClick.AddListener(() => {
                        btnCallback();
                        string scheme = SchemeReceiver.Instance.RemoveScheme(urlSchema);

                        // The scheme first gets a chance to open the shop popup; only if that
                        // returns false is a scene loaded from it.
                        if (!SchemeReceiver.Instance.ShowDiaShopPopup(scheme))
                        {
                            SceneManager.Instance.LoadSceneByScheme(scheme);
                        }

                        SoundPlayer.Instance.PlayButtonOK();
                    });
                }
            }, false);
        }
    }
}
