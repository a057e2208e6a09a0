/*
 * Popup that asks the player to confirm a gem purchase. Show only creates and sizes an empty
 * frame, and the caller then fills it with SetContents or SetPurchaseContents. SetPurchaseContents
 * uses the view prefab held by ResourceManager, which arrives through an asset bundle callback.
 * When ResourceManager lacks that prefab, it falls back to the Resources prefab in SetContents.
 * Both views wire their cancel, purchase and OK buttons to Hide.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class PurchaseConfirmPopup : Popup
    {
        public const string PREFAB_NAME = "Additional/UI/Purchase/UIPurchaseConfirm";

        PurchaseConfirmUIView purchaseConfirmUIView;
        private UIPurchaseConfirmView uiPurchaseConfirmView;

        /// <summary>
        /// The default size is 700 by 600. The height drops to 500 on the same missing-prefab check
        /// that later sends SetPurchaseContents to the SetContents fallback.
        /// </summary>
        public static PurchaseConfirmPopup Show(float _width = 700, float _height = 600)
        {
            if (!Singleton<ResourceManager>.Instance.IsExist(PREFAB_NAME))
            {
                // UIファイルなかったら高さをへらす
                _height = 500;
            }

            var popup = Create(_width, _height, (gameObject) => { return gameObject.AddComponent<PurchaseConfirmPopup>(); }) as PurchaseConfirmPopup;

            return popup;
        }

        // とりあえずベースプレハブは一緒だからこの関数でOK
        public void SetContents(GemShopItem _gemShopItemData, UnityEngine.Events.UnityAction<string> _purchaseAction)
        {
            GameObject gameObject = Instantiate(Resources.Load<GameObject>("UI/Purchase/PurchaseConfirm"));
            gameObject.transform.SetParent(this.contents.transform, false);

            this.purchaseConfirmUIView = gameObject.GetComponent<PurchaseConfirmUIView>();

            this.purchaseConfirmUIView.Initialize(_gemShopItemData);
            this.purchaseConfirmUIView.SetCancelButtonAction(Hide);
            // The purchase button receives both the caller's action and Hide.
            this.purchaseConfirmUIView.SetPurchaseButtonAction(_purchaseAction, Hide);
            this.purchaseConfirmUIView.SetOKButtonAction(Hide);
        }

        // 差し替え分
        public void SetPurchaseContents(GemShopItem _gemShopItemData, UnityEngine.Events.UnityAction<string> _purchaseAction)
        {
            if (!Singleton<ResourceManager>.Instance.IsExist(PREFAB_NAME))
            {
                this.SetContents(_gemShopItemData, _purchaseAction);
                return;
            }

            Singleton<ResourceManager>.Instance.GetAssetBundle(PREFAB_NAME, AssetType.COMMON, false, (_ab) =>
            {
                // The bundle arrives later in a callback, so the popup may already be destroyed;
                // Unity's null comparison catches that case and nothing is instantiated.
                if (this == null)
                {
                    return;
                }

                if (this.contents == null)
                {
                    return;
                }

                GameObject textAsset = Instantiate(Singleton<ResourceManager>.Instance.Fetch(PREFAB_NAME) as GameObject);
                if (textAsset != null)
                {
                    textAsset.transform.SetParent(this.contents.transform, false);
                    this.uiPurchaseConfirmView = textAsset.GetComponent<UIPurchaseConfirmView>();
                    this.uiPurchaseConfirmView.Initialize(_gemShopItemData);
                    this.uiPurchaseConfirmView.SetCancelButtonAction(Hide);
                    this.uiPurchaseConfirmView.SetPurchaseButtonAction(_purchaseAction, Hide);
                    this.uiPurchaseConfirmView.SetOKButtonAction(Hide);
                }
            }, false);
        }

        public override void Hide()
        {
            base.Hide();
        }
    }
}
