/*
 * Simulates a store task with configurable outcomes. Each method returns a request whose result is
 * copied from an Emulation object, so no real store is ever contacted.
 */
using System.Collections.Generic;

/// <summary>
/// 擬似Editor実装
/// </summary>
public class PaymentTaskEditor : IPaymentTask
{
    /// <summary>
    /// 擬似情報シミュレーション群
    /// </summary>
    public class Emulation
    {
        /// <summary>
        /// Every step defaults to success, and PaymentErrorReason defaults to None.
        /// </summary>
        public PaymentRequest.Result InitializeResult = PaymentRequest.Result.Success;
        public PaymentRequest.Result GetProductResult = PaymentRequest.Result.Success;
        public PaymentRequest.Result PaymentResult = PaymentRequest.Result.Success;
        public RunPaymentRequest.ErrorReason PaymentErrorReason;
        public PaymentRequest.Result FinishResult = PaymentRequest.Result.Success;
        public PaymentRequest.Result RestoreResult = PaymentRequest.Result.Success;
        /// <summary>
        /// These lists are handed out by reference, so edits to them show up in later requests.
        /// </summary>
        public List<PaymentResult> RestoreList = new List<PaymentResult>();
        public List<ProductInfo> ProductList = new List<ProductInfo>();
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PaymentTaskEditor(Emulation _emulation)
    {
        // A null argument falls back to an all-success Emulation.
        if (null == _emulation)
        {
            this.emulation = new Emulation();
        }
        else
        {
            this.emulation = _emulation;
        }
    }

    public override InitializeRequest Initialize()
    {
        // Setting any emulated result to None would make a yielding caller wait forever, because
        // keepWaiting stays true while the result is None.
        return new InitializeRequest() { result = this.emulation.InitializeResult };
    }

    public override GetProductRequest GetProductInfoFromStore(string[] productIDs)
    {
        return new GetProductRequest() { productList = this.emulation.ProductList, result = this.emulation.GetProductResult };
    }

    public override RunPaymentRequest RunPayment(string productID, IDictionary<string, object> option)
    {
        // The simulated receipt holds empty strings, so a simulated success carries an empty order
        // id into PaymentManager.
        return new RunPaymentRequest() { payment = new PaymentResult(string.Empty, string.Empty, string.Empty, true), errorReason = this.emulation.PaymentErrorReason, result = this.emulation.PaymentResult };
    }

    public override FinishPaymentRequest FinishPayment(string targetID)
    {
        return new FinishPaymentRequest() { result = this.emulation.FinishResult };
    }

    public override RestorePayentResultRequest RestorePaymentResults()
    {
        return new RestorePayentResultRequest() { resultList = this.emulation.RestoreList, result = this.emulation.RestoreResult };
    }

    private Emulation emulation;
}
