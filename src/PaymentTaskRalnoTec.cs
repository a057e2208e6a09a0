/*
 * Implements the store task on GHomeUnityAPI. Product lookup and payment call into the SDK, which
 * later reports through a callback that fills in the request returned earlier. Initialize, consume
 * and restore instead return cached requests that are already Success. Each in-flight request
 * lives in a base-class field, and callbacks clear that field so the next call starts a new
 * request.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using RalnoTec;
using Saga;

using Matrix.Xml;
using Matrix;

/// <summary>
/// RalnoTecのSDKを利用して課金処理
/// </summary>
public class PaymentTaskRalnoTec : IPaymentTask
{
    public PaymentTaskRalnoTec() { }

    public override InitializeRequest Initialize()
    {
        // Created once and reused, so later calls return the same finished request.
        if (currentInitialize == null)
        {
            currentInitialize = new InitializeRequest();
            currentInitialize.result = PaymentRequest.Result.Success;
        }
        return currentInitialize;
    }

    public override GetProductRequest GetProductInfoFromStore(string[] productIDs)
    {
        GetProductRequest request = currentGetProduct;
        // While a lookup is pending the same request is returned, so concurrent callers share one
        // SDK call.
        if (currentGetProduct == null)
        {
            request = currentGetProduct = new GetProductRequest();
            // The SDK signals success with code 0.
            var success = 0;
            GHomeUnityAPI.GetProductConfig(
            (code, message, data) =>
            {
                if (code == success)
                {
                    // Expects the data["data"] JSON to hold a "message" array of product objects;
                    // any missing piece falls through to Faild.
                    string _data = data["data"];
                    SimpleJSON.JSONNode stats = SimpleJSON.JSONNode.Parse(_data);
                    if (stats != null)
                        stats = stats["message"];

                    SimpleJSON.JSONArray array = (stats != null) ? stats.AsArray : null;
                    if (array != null)
                    {
                        List<ProductInfo> productList = new List<ProductInfo>();
                        for (int i = 0; i < array.Count; i++)
                        {
                            stats = array[i];
                            string ProductCode = (string)stats["product_code"];
                            string item_name = (string)stats["item_name"];
                            string money = (string)stats["money"];
                            int type = stats["type"].AsInt;
                            // Only types 0 and 2 count as consumable and are kept, so entries of
                            // type 0, 1 and 2 yield two products.
                            bool isConsumable = (type == 0 || type == 2);
                            if (isConsumable)
                            {
                                productList.Add(new ProductInfoRalnoTec(ProductCode
                                                                        , item_name
                                                                        , money));
                            }
                        }
                        currentGetProduct.productList = productList;
                        currentGetProduct.result = PaymentRequest.Result.Success;
                        // Clearing the field lets the next call query the SDK again.
                        currentGetProduct = null;
                        return;
                    }
                }

                currentGetProduct.result = PaymentRequest.Result.Faild;
                currentGetProduct = null;
            });
        }

        return request;
    }

    public override RunPaymentRequest RunPayment(string productID, IDictionary<string, object> option)
    {
        // Hides the loading overlay before the SDK payment flow starts.
        LoadingManager.Instance.HideLoading();

        if (currentRunPayment == null)
        {
            currentRunPayment = new RunPaymentRequest();
            currentRunPayment.result = PaymentRequest.Result.None;
        }
        else
        {
            // A leftover request is reset to None and replaced, so each call gets a new request
            // object.
            currentRunPayment.result = PaymentRequest.Result.None;
            currentRunPayment = null;
            currentRunPayment = new RunPaymentRequest();
            currentRunPayment.result = PaymentRequest.Result.None;
        }

        TimeSpan span = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0));        
        // The order id is the player id followed by the whole seconds since the Unix epoch; player
        // 42 at 1000 seconds gives "421000".
        string orderId = string.Concat(GameManager.GetPlayer().playerId.ToString(), Convert.ToInt64(span.TotalSeconds).ToString());
        var success = 0;
        // Kept in a local because the callback clears currentRunPayment.
        RunPaymentRequest request = currentRunPayment;
        GHomeUnityAPI.Pay(orderId, GameManager.Instance.serverArea, productID, GameManager.GetPlayer().playerId.ToString(),
        (code, message, data) =>
        {
            if (code == success)
            {

                // The order id fills both the proof and the transaction fields, and PaymentManager
                // sends original to the server as the order id.
                currentRunPayment.payment = new PaymentResult(orderId, string.Empty, orderId, true);
                currentRunPayment.result = PaymentRequest.Result.Success;
                currentRunPayment = null;
            }
            else
            {
                currentRunPayment.errorMessage = message;
                // Every SDK failure is reported as Uknown, never as Owned or Cancel.
                currentRunPayment.errorReason = RunPaymentRequest.ErrorReason.Uknown;
                currentRunPayment.result = PaymentRequest.Result.Faild;
                currentRunPayment = null;
            }
        });

        return request;
    }

    public override FinishPaymentRequest FinishPayment(string targetID)
    {
        // Returns a cached Success without contacting the SDK, and targetID is not used.
        if (currentFinishPayment == null)
        {
            currentFinishPayment = new FinishPaymentRequest();

            // 必ず成功
            currentFinishPayment.result = PaymentRequest.Result.Success;
        }

        return currentFinishPayment;
    }

    public override RestorePayentResultRequest RestorePaymentResults()
    {
        // Its resultList stays empty, so restoring relies only on receipts saved locally.
        if (currentRestorePaymentResult == null)
        {
            currentRestorePaymentResult = new RestorePayentResultRequest();

            // 必ず成功
            currentRestorePaymentResult.result = PaymentRequest.Result.Success;
        }

        return currentRestorePaymentResult;
    }


}
