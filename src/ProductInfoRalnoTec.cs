/// <summary>
/// ストア所から代ウンロードしてきたアイテムなどの
/// 自由な商品データを標準化させて扱えるようにした表現
/// </summary>
public class ProductInfoRalnoTec : ProductInfo
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="productId"></param>
    /// <param name="title"></param>
    /// <param name="price"></param>
    public ProductInfoRalnoTec(string productId, string title, string price)
        : base()
    {
        // Stores the SDK's product code, item name and money strings unchanged.
        m_ProductId = productId;
        m_Title = title;
        m_Price = price;
    }

    /// <summary>
    /// 文字列のまま手を加えずに返す
    /// </summary>
    public override string ProductID { get { return this.m_ProductId; } }
    /// <summary>
    /// The SDK money string is shown as the localized price without any formatting.
    /// </summary>
    public override string LocalizedPrice { get { return this.m_Price; } }
    public override string Title { get { return this.m_Title; } }
    /// <summary>
    /// The SDK supplies no description, numeric price or currency, so these return fixed empty or
    /// zero values.
    /// </summary>
    public override string Description { get { return string.Empty; } }
    public override double Price { get { return 0d; } }
    public override string CurrencyCode { get { return string.Empty; } }

    // 型再定義のキャッシュ
    private string m_ProductId;
    private string m_Title;
    private string m_Price;
}
