/// <summary>
/// PaymentLinkの処理成功結果を格納して次の処理に渡づる
/// </summary>
public class PaymentResult
{
    /// <summary>
    /// 購入証拠情報
    /// </summary>
    public string original { get; private set; }

    /// <summary>
    /// サーバーで作った署名情報
    /// </summary>
    public string signature { get; private set; }

    /// <summary>
    /// このアプリ内課金処理にて一異になっていなければならない値
    /// </summary>
    public string transactionIdentifier { get; private set; }

    /// <summary>
    /// サーバー側にリクエストを受け持ってもらっているか否か
    /// サーバー側にリクエストを受け持ってもらっているのであれば
    /// 署名チェックなどの検証を行なってくれているはず
    /// </summary>
    public bool isValidate { get; private set; }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="_original"></param>
    /// <param name="_signature"></param>
    /// <param name="_transaction"></param>
    /// <param name="_isValidate"></param>
    public PaymentResult(string _original, string _signature, string _transaction, bool _isValidate = true)
    {
        // Properties are read-only after construction, so a result cannot change while it moves
        // from purchase to validation.
        this.original = _original;
        this.signature = _signature;
        this.transactionIdentifier = _transaction;
        this.isValidate = _isValidate;
    }

    /// <summary>
    /// デバッグ用の表示
    /// </summary>
    /// <returns>The string.</returns>
    public override string ToString()
    {
        return string.Format("[PaymentResult: original={0}, signature={1}, transactionIdentifier={2}, isValidate={3}]", original, signature, transactionIdentifier, isValidate);
    }
}
