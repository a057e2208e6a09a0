/*
 * Fills one medal slot of the medal exchange list: it replaces the slot's icon with a fresh token
 * icon, shows the held amount, and greys out and disables the shop button when the slot is locked.
 * Initialize stores the token and shop ids. The click handlers set through SetDetailButtonAction
 * and SetShopButtonAction read those fields only when clicked, so every click reports the ids from
 * the latest Initialize call that did not return early.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Saga
{
    public class ShopMedalContentView : MonoBehaviour
    {
        [SerializeField]
        private GameObject iconEmitter;

        [SerializeField] 
        private GameObject tokenAmountObject;

        [SerializeField] 
        private Text tokenAmountText;

        [SerializeField] 
        private Button detailButton;

        [SerializeField] 
        private Button shopButton;

        private int tokenId;
        private int shopId;

        /// <summary>
        /// Half-grey tint given to both the shop button image and its label when the slot is locked
        /// and the button is made non-interactable.
        /// </summary>
        private Color COLOR_INTERACTIVE = new Color(0.5f, 0.5f, 0.5f, 1.0f);


        public ShopMedalContentView()
        {
        }

        /// <summary>
        /// 初期化処理.
        /// </summary>
        public void Initialize(int _tokenId, int _tokenAmount, int _shopId, bool _isLock)
        {
            //トークンを所持していない場合は生成しない
            if (_tokenAmount == -1)
            {
                // Returning here leaves the slot's stored ids, icon, amount text and button state
                // exactly as an earlier call left them.
                return;
            }

            tokenId = _tokenId;
            shopId = _shopId;

            //アイコン初期化
            foreach (Transform child in iconEmitter.transform)
            {
                // Old icons are removed before the new one is added, so a reused slot ends up with
                // a single token icon; Unity destroys them at the end of the frame, not
                // immediately.
                Object.Destroy(child.gameObject);
            }
            GameObject itemIcon = Resources.Load<GameObject>("UI/Common/ItemIcon");
            GameObject go = (GameObject)Object.Instantiate(itemIcon);
            ItemIcon icon = go.GetComponent<ItemIcon>();
            icon.Initialize((int) Item.Kind.TOKEN, _tokenId, _tokenAmount, ItemIcon.DefineParts.NONE);
            go.transform.SetParent(iconEmitter.transform, false);
            iconEmitter.SetActive(true);

            tokenAmountObject.SetActive(true);
            // The "#,0" format groups thousands, so 12345 is shown as "12,345" with the current
            // culture's separator.
            tokenAmountText.text = _tokenAmount.ToString("#,0");

            detailButton.gameObject.SetActive(true);

            shopButton.gameObject.SetActive(true);
            // The button is reset to white and interactable on every call, so a slot that was
            // locked for one shop is restored when it is reused for an unlocked one.
            Color wtColor = Color.white;
            shopButton.interactable = true;

            if (_isLock)
            {
                wtColor = COLOR_INTERACTIVE;
                shopButton.interactable = false;
            }

            Image buttonImage = shopButton.GetComponent<Image>();
            buttonImage.color = wtColor;

            Text buttonText = shopButton.GetComponentInChildren<Text>();
            buttonText.color = wtColor;
        }


        public void SetDetailButtonAction(UnityAction<int> _action)
        {
            detailButton.onClick.RemoveAllListeners();
            // RemoveAllListeners keeps repeated calls from stacking handlers, and the lambda reads
            // tokenId at click time, so a later Initialize changes the id passed without
            // re-registering.
            detailButton.onClick.AddListener(() => {
                _action(tokenId);
            });
        }

        public void SetShopButtonAction(UnityAction<int> _aciton)
        {
            shopButton.onClick.RemoveAllListeners();
            shopButton.onClick.AddListener(() => 
            {
                // The caller's handler runs first and the OK sound plays after it returns.
                _aciton(shopId);
                SoundPlayer.Instance.PlayButtonOK();
            });
        }

    }

}
