using UnityEngine;

/// <summary>
/// 購入処理シーケンスのリクエスト条件を格納する
/// </summary>
public class RunPaymentRequest : PaymentRequest
{
    /// <summary>
    /// 帰って来たアイテム購入証拠情報
    /// </summary>
    public PaymentResult payment;

    /// <summary>
    /// 購入処理失敗理由
    /// </summary>
    public ErrorReason errorReason;

    /// <summary>
    /// 失敗理由タイプ
    /// </summary>
    public enum ErrorReason
    {
        /// <summary>
        /// Only Owned changes the UI. It tells the purchase-failed view that the item is already
        /// held.
        /// </summary>
        None,       // なし
        Uknown,     // 不明
        Owned,      // 既に保持している
        Cancel,     // ユーザーキャンセル
    }
}
