/// <summary>
/// ストア所からダウンロードしてきたアイテムなどの
/// 自由な商品データを標準化させて扱えるようにした表現
/// </summary>
public abstract class ProductInfo
{
    /// <summary>
    /// 商品のユニークIDキー
    /// </summary>
    public abstract string ProductID { get; }

    /// <summary>
    /// 商品に対して販売している端末のローカライズ通貨を使った価格表現
    /// </summary>
    public abstract string LocalizedPrice { get; }

    /// <summary>
    /// 商品のタイトル
    /// </summary>
    public abstract string Title { get; }

    /// <summary>
    /// 商品の説明
    /// </summary>
    public abstract string Description { get; }

    /// <summary>
    /// 商品の値段
    /// </summary>
    public abstract double Price { get; }

    /// <summary>
    /// 商品の値段の通貨単位
    /// </summary>
    public abstract string CurrencyCode { get; }
}
