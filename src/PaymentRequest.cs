using UnityEngine;

/// <summary>
/// Paymentのタスク命令
/// リクエスト条件を含んだ状態で同期的課金シーケンスを行うようになった
/// </summary>
public abstract class PaymentRequest : CustomYieldInstruction
{
    // whileループ再開条件
    public override bool keepWaiting
    {
        // Coroutines wait until the result leaves None, so an implementation must set Success or
        // Faild, or the caller will wait forever.
        get
        {
            return (this.result == Result.None);
        }
    }

    /// <summary>
    /// リザルト
    /// </summary>
    public Result result;

    /// <summary>
    /// エラーメッセージ格納場所
    /// </summary>
    public string errorMessage;

    /// <summary>
    /// リザルトタイプ
    /// </summary>
    public enum Result
    {
        None,
        Success,
        Faild,
    }
}
