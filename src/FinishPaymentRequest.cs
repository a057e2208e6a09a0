using UnityEngine;

/// <summary>
/// 消費処理のリクエスト条件を格納する
/// </summary>
public class FinishPaymentRequest : PaymentRequest
{

}
