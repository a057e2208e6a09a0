using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// リストア処理なのでFinishPaymentRequestを継承して後続処理をさせてもいい
/// リストアに必要な情報だけを取り出して渡して後続処理を絞れるようにしても良い
/// </summary>
public class RestorePayentResultRequest : PaymentRequest
{
    /// <summary>
    /// 復元可能な購入証拠情報のリスト
    /// </summary>
    public List<PaymentResult> resultList = new List<PaymentResult>();
}
