/*
 * Runs the gem shop purchase flow as a persistent singleton, driving an IPaymentTask through
 * coroutines that yield on its PaymentRequest objects until their result leaves None. ShowUI loads
 * a shop prefab, stores it as ui and starts Initialize, which loads translation tables,
 * initializes the task, merges server and store product data in GetItemInfo and resends order ids
 * still awaiting confirmation. Purchase and Restore do nothing until Initialize has succeeded. A
 * purchase goes through a server start request and then the store payment, and ends with message
 * 1006 carrying the order id. Order ids the server does not confirm are kept in curNotGetOrderID
 * and resent later with message 1007.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RalnoTec;

namespace Saga
{
    public class PaymentManager : SingletonBehaviour<PaymentManager>
    {
        public PaymentManager()
            : base()
        {

        }

        /// <summary>
        /// The payment task is created here because OnEnable, which Unity calls after Awake,
        /// immediately registers the task's callbacks; the task is always the RalnoTec
        /// implementation, whatever platform is logged above.
        /// </summary>
        protected override void Awake()
        {
            // Keeps the manager, its task and its pending order list alive across scene loads.
            DontDestroyOnLoad(gameObject);

            Debug.Log("Awake : " + Application.platform.ToString());

            Debug.Log("Create RalnoTec");
            task = new PaymentTaskRalnoTec();

            base.Awake();
        }
		
        void OnDestroy()
        {
            Destroy(gameObject);
        }

        void OnEnable()
        {

            // Each enable registers the task callbacks and each disable unregisters them, so the
            // two stay paired.
            this.task.RegistCallbacks();
        }

        void OnDisable()
        {
            this.task.UnregistCallback();
        }

        public IEnumerator Initialize()
        {
            // パケットハンドラを登録しているか確認
            if (packetDispatchHandler == null)
            {
                // Registered only once; later runs of Initialize, which ShowUI starts every time
                // the shop opens, reuse the existing handler instead of registering a second one.
                packetDispatchHandler = Network.Instance.GetPacketHandler(this);
                Network.Instance.RegisterPacketHandler(packetDispatchHandler);
            }

            if (null != this.ui)
            {
                this.ui.StartInitialize();
            }

            // 翻訳ファイルの読み込み
            if (!I18n.Instance.IsLoaded("purchase_data"))
            {
                I18n.Instance.Load("purchase_data");
            }
            if (!I18n.Instance.IsLoaded("gacha_data"))
            {
                I18n.Instance.Load("gacha_data");
            }
            // Polls once per frame until both tables report loaded, which covers loads started
            // here as well as loads already under way.
            while (!I18n.Instance.IsLoaded("purchase_data") ||
                   !I18n.Instance.IsLoaded("gacha_data"))
            {
                yield return null;
            }

            // 課金処理の初期化
            var initRequest = this.task.Initialize();
            // PaymentRequest is a CustomYieldInstruction, so this waits until the task sets result
            // to Success or Faild.
            yield return initRequest;
            // On failure isInitialized stays false, so Purchase and Restore remain no-ops, and the
            // shop switches to its no-item state.
            if(initRequest.result == PaymentRequest.Result.Faild)
            {
                if(this.ui != null)
                {
                    this.ui.FinishInitialize(true);
                    this.ui.SetNoItem();
                }

                yield break;
            }

            Debug.Log("Init : " + initRequest.result.ToString());
            // Set as soon as the task initializes; the product lookup that follows does not change
            // it.
            isInitialized = true;
            
            // Waits for the full product merge before resending pending order ids and telling the
            // UI that initialization finished.
            yield return StartCoroutine(GetItemInfo());

            // 前回の未通知OrderIDが残っていたら通知処理を行う
            confirmNotGetOrderIDList();

            if (this.ui != null)
            {
                this.ui.FinishInitialize(true);
            }
        }

        /// <summary>
        /// アイテム情報の取得
        /// </summary>
        /// <returns></returns>
        private IEnumerator GetItemInfo()
        {
            // サーバーから販売アイテムを取得
            var productListRequest = new PurchaseProductListRequest();
            productListRequest.Send();
            // Waits for the server's list of sellable items; these GemShopItem objects replace
            // items and are what Purchase later searches.
            yield return productListRequest;

            this.items = productListRequest.ItemsList;
            List<string> productList = new List<string>();
            foreach (var i in productListRequest.ItemsList)
            {
                productList.Add(i.ProductId);
                Debug.Log(i);
            }

            // アプリストアから商品情報を取得
            var getProduct = this.task.GetProductInfoFromStore(productList.ToArray());
            // A Faild store result is only logged, and matching continues with whatever
            // productList the request holds.
            yield return getProduct;
            Debug.Log("GetProduct:" + getProduct.result.ToString());
            if (getProduct.result == PaymentRequest.Result.Faild)
            {
                Debug.Log(getProduct.errorMessage);
            }

            // 商品リストに表示できるアイテムのIDが入っていない場合は、非表示にする
            this.productInfos = getProduct.productList;
            int activeItemCount = 0;
            // A server item is marked active and receives the store's localized price only when
            // the store returned the same id. Example: server items A, B and C with store products
            // A and C give activeItemCount 2, and B is left untouched.
            foreach (var item in items)
            {
                foreach (var g in getProduct.productList)
                {
                    if (item.ProductId == g.ProductID)
                    {
                        item.LocalizedPrice = g.LocalizedPrice;
                        item.IsActive = true;

                        activeItemCount++;

                        break;
                    }
                }
            }

            if (this.ui != null)
            {
                // With no match at all the shop shows its no-item display instead of an item list;
                // tab info and the finish notice are sent in both cases.
                if (activeItemCount > 0)
                {
                    this.ui.SetItemData(items);
                }
                else
                {
                    // Itemが一つもない場合は、「販売アイテムがありません」を表示に切り替える
                    ui.SetNoItem();
                }

                this.ui.SetTabInfo(productListRequest.TabInfoList);

                this.ui.FinishGetProductInfo();
            }
        }

        private void confirmNotGetOrderIDList()
        {
            // With nothing pending, no 1007 message is sent.
            if (0 >= curNotGetOrderID.Count)
            {
                return;
            }

            // Sends every pending id in one message as a comma-separated string, so ids o1 and o2
            // become "o1,o2"; the reply arrives in ReceivePurchaseListConfirm.
            var orderList = string.Join(",", curNotGetOrderID.ToArray());
            Network.Instance.GameServer.Send(PacketMessage.Create(
                1007,
                new Dictionary<string, object>()
                {
                    {"orderID", orderList}
                },
                30));
        }

        [PacketDispatch(1007)]
        public PacketResult ReceivePurchaseListConfirm(IMessage _msg)
        {
            // Any state code other than 1 leaves the pending list untouched so the ids can be
            // resent later.
            if (_msg.StateCode != 1) return PacketResult.NONE;

            string resultOrderList = string.Empty;
            if (_msg.MessageData.ContainsKey("orders"))
            {
                resultOrderList = _msg.MessageData["orders"].ToString();
                // The server's "orders" value is split on commas and each id found pending is
                // dropped; ids the server did not list stay pending. Example: pending o1 and o2
                // with a reply of "o2" leaves only o1.
                var orderArray = resultOrderList.Split(',');
                if (0 < orderArray.Length)
                {
                    for (int i = 0; i < orderArray.Length; i++)
                    {
                        if (curNotGetOrderID.Contains(orderArray[i]))
                        {
                            curNotGetOrderID.Remove(orderArray[i]);
                        }
                    }                    
                }
            }
            return PacketResult.SUCCESS;
        }

        public void Purchase(string productID)
        {
            // Ignored until Initialize has succeeded.
            if (!this.isInitialized)
            {
                return;
            }

            // Only product ids present in the last server item list can be bought.
            var product = this.items.Find(x => x.ProductId == productID);
            if (product == null)
            {
                return;
            }

            StartCoroutine(PurchaseInternal(productID));
        }

        private IEnumerator PurchaseInternal(string productID)
        {
            if (null != this.ui)
            {
                this.ui.StartPurchase();
            }

            // The server must approve the purchase first, and its reply supplies the product id
            // that is actually passed to the store.
            var startRequest = new PurchaseStartRequest(productID);
            startRequest.Send();
            yield return startRequest;

            // 購入開始に失敗していたら処理を中断させる
            if (!startRequest.recivePacket.IsStateOK)
            {
                if (null != this.ui)
                {
                    this.ui.FinishPurchase(false, false);
                }

                yield break;
            }

            // Timestamp taken just before RunPayment so the time spent inside the call itself can
            // be measured.
            System.DateTime timeout = TimeUtil.UtcNow;

            // 購入開始
            var purchase = this.task.RunPayment(startRequest.RecivedProductID, null);
            System.TimeSpan span = TimeUtil.UtcNow - timeout;
            // If the synchronous part of RunPayment took more than 10 seconds, the loading overlay
            // is hidden before waiting on the result.
            if (span.TotalSeconds > 10)
            {
                LoadingManager.Instance.HideLoading();
            }
            yield return purchase;
            // A failure tells the UI whether the store reported the item as already owned.
            if (purchase.result == PaymentRequest.Result.Faild)
            {
                if (null != this.ui)
                {
                    this.ui.FinishPurchase(false, (purchase.errorReason == RunPaymentRequest.ErrorReason.Owned));
                }

                yield break;
            }

            // Only Success proceeds here; the wait above cannot end while the result is still
            // None.
            if (purchase.result == PaymentRequest.Result.Success)
            {
                // The store's purchase proof string serves as the order id, and curOrderID keeps
                // it so the 1006 reply handler knows which order the reply concerns.
                string orderID = purchase.payment.original;
                curOrderID = orderID;
                var sendValues = new Dictionary<string, object>();
                sendValues["orderID"] = orderID;

                // 課金開始
                LoadingManager.Instance.ShowLoading();
                // Reports the order to the game server; the reply is handled by ReceiveInitialize
                // through its PacketDispatch(1006) attribute.
                var paymentStart = PacketMessage.Create(1006, sendValues, 30);
                Network.Instance.GameServer.Send(paymentStart);

            }
        }

        [PacketDispatch(1006)]
        public PacketResult ReceiveInitialize(IMessage _msg)
        {
            // A state other than 1 shows a message saying the purchase went through but may arrive
            // late, and queues curOrderID for resending through 1007; the queuing and the hiding
            // of the loading overlay happen only while a shop UI is attached.
            if (_msg.StateCode != 1)
            {
                if (null != this.ui)
                {
                    MessageBox.Show("商品购买成功，若延迟到账，请稍后重新打开充值界面或重新登录查看");
                    // Skips an empty id and does not add the same order twice.
                    if (curOrderID != string.Empty && !curNotGetOrderID.Contains(curOrderID))
                    {
                        curNotGetOrderID.Add(curOrderID);
                    }
                    LoadingManager.Instance.HideLoading();
                }
                return PacketResult.NONE;
            }

            // A confirmed order no longer needs to be resent.
            if (curNotGetOrderID.Contains(curOrderID))
            {
                curNotGetOrderID.Remove(curOrderID);
            }

            // ゲーム内に課金成功通知処理
            StartCoroutine(FinishPurchase());

            return PacketResult.SUCCESS;
        }

        private IEnumerator FinishPurchase()
        {
            // Reloads item data before reporting success, so the shop shows the updated items.
            yield return StartCoroutine(GetItemInfo());
            if (null != this.ui)
            {
                this.ui.FinishPurchase(true, false);
            }
        }

        /// <summary>
        /// リストア処理
        /// </summary>
        public void Restore()
        {
            // Ignored until Initialize has succeeded.
            if (!this.isInitialized)
            {
                return;
            }

            StartCoroutine(RestoreInternal());
        }

        private IEnumerator RestoreInternal()
        {
            // Collects the store's restorable results and the locally saved receipts into one
            // list.
            var restoreList = new List<PaymentResult>();

            if (null != this.ui)
            {
                this.ui.StartRestore();
            }

            // 課金ストアから復元可能情報を要求
            var restore = this.task.RestorePaymentResults();
            yield return restore;

            bool isRestore = false;

            // Store results are added only on Success; saved receipts are merged either way.
            if (restore.result == PaymentRequest.Result.Success)
            {
                restoreList.AddRange(restore.resultList);
            }

            // キャッシュされている「消費できなかったレシート」を復元可能情報に合流させる
            restoreList.AddRange(PaymentTools.GetSavedRecipts());

            // 復元可能な情報から未消費のレシートかを検証し、
            // 未消費なら然るべきリトライ処理を行う
            foreach (PaymentResult r in restoreList)
            {
                Debug.Log("PaymentResult : " + r.ToString());
                string consumeTarget = string.Empty;

                // Receipts flagged isValidate go to the server, and the hash it returns becomes
                // the consume target; if validation fails the target stays empty, nothing is
                // consumed and the saved receipt is kept.
                if (r.isValidate)
                {
                    // 課金ストア通ってきたやつはサーバーで検証する
                    var validateRequest = new PurchaseValidateRequest(r.original, r.signature, r.transactionIdentifier);
                    validateRequest.Send();
                    yield return validateRequest;

                    if (validateRequest.recivePacket.IsStateOK)
                    {
                        consumeTarget = validateRequest.TransactionHash;
                    }
                }
                else
                {
                    // Results without the flag are consumed directly by their transaction id.
                    consumeTarget = r.transactionIdentifier;
                }

                if (!string.IsNullOrEmpty(consumeTarget))
                {
                    // 消費
                    var consume = this.task.FinishPayment(consumeTarget);
                    yield return consume;

                    // isRestore becomes true only for a server-validated receipt that was consumed
                    // successfully, and one such receipt is enough.
                    if (consume.result == PaymentRequest.Result.Success && r.isValidate)
                    {
                        isRestore = true;
                        Debug.Log("Success Consume : " + r.transactionIdentifier);
                    }
                    else
                    {
                        Debug.Log("Failed Consume : " + r.transactionIdentifier);
                    }

                    // The saved receipt is removed whenever a consume was attempted, whether it
                    // succeeded or not.
                    PaymentTools.RemoveSavedRecipt(r.transactionIdentifier);
                }
            }

            // UIの切り替え
            if (null != this.ui)
            {
                this.ui.FinishRestore(isRestore);
            }

            // アイテム情報更新
            yield return StartCoroutine(GetItemInfo());


        }

        public void ShowUI(Transform root)
        {
            // Opens the shop on tab 101 by default.
            ShowUI(root, 101);

        }

        public void ShowUI(Transform root, int tabId)
        {
            // The "purchase_tab" feature flag chooses between the GemShopPopup3 shop, which honors
            // tabId, and the GemShopPopup2 shop, which ignores it; if the chosen asset does not
            // exist, nothing is shown.
            if (GameManager.GetFeature().IsOpened("purchase_tab"))
            {
                if (ResourceManager.Instance.IsExist(GemShopPopup3.gemShopPath))
                {
                    LoadingManager.Instance.ShowLoading();
                    // When the asset bundle arrives, the prefab is instantiated, stored as ui for
                    // all later calls, shown under root, and Initialize is started, so the whole
                    // setup repeats each time the shop opens.
                    Singleton<ResourceManager>.Instance.GetAssetBundle(GemShopPopup3.gemShopPath, AssetType.COMMON, false, (UnityEngine.Object _ab) =>
                    {
                        var obj = GameObject.Instantiate(Singleton<ResourceManager>.Instance.Fetch(GemShopPopup3.gemShopPath)) as GameObject;
                        var gemShop = obj.GetComponent<UIGemShop3>();
                        ui = gemShop;
                        GemShopPopup3.Show(gemShop, root);
                        gemShop.SetActiveTab(tabId);
                        StartCoroutine(Initialize());
                    }, false);
                }
            }
            else
            {
                if (ResourceManager.Instance.IsExist(GemShopPopup2.gemShopPath))
                {
                    LoadingManager.Instance.ShowLoading();
                    Singleton<ResourceManager>.Instance.GetAssetBundle(GemShopPopup2.gemShopPath, AssetType.COMMON, false, (UnityEngine.Object _ab) =>
                    {
                        var obj = GameObject.Instantiate(Singleton<ResourceManager>.Instance.Fetch(GemShopPopup2.gemShopPath)) as GameObject;
                        var gemShop = obj.GetComponent<UINewGemShop>();
                        ui = gemShop;
                        GemShopPopup2.Show(gemShop, root);
                        StartCoroutine(Initialize());
                    }, false);
                }
            }
        }

        /// <summary>
        /// Store backend created in Awake.
        /// </summary>
        private IPaymentTask task;
        /// <summary>
        /// Gates Purchase and Restore; it is set only after the task initializes successfully.
        /// </summary>
        private bool isInitialized = false;
        /// <summary>
        /// The current shop view, which may be null, so every UI call is guarded.
        /// </summary>
        private IUIGemShop ui;
        /// <summary>
        /// Order id of the latest successful store payment, read when the 1006 reply arrives.
        /// </summary>
        private string curOrderID = string.Empty;
        /// <summary>
        /// Order ids whose server delivery was not confirmed; confirmNotGetOrderIDList resends them
        /// and both packet handlers prune them.
        /// </summary>
        private List<string> curNotGetOrderID = new List<string>();
        private SessionBase.EventHandler packetDispatchHandler;
        /// <summary>
        /// Server item list from the last GetItemInfo, with store prices filled in.
        /// </summary>
        private List<GemShopItem> items = new List<GemShopItem>();
        private List<ProductInfo> productInfos = new List<ProductInfo>();
    }
}
