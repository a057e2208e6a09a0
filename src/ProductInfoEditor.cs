/// <summary>
/// ストア所から代ウンロードしてきたアイテムなどの
/// 自由な商品データを標準化させて扱えるようにした表現
/// </summary>
public class ProductInfoEditor : ProductInfo
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="productID"></param>
    /// <param name="localizedPrice"></param>
    /// <param name="title"></param>
    /// <param name="desc"></param>
    /// <param name="price"></param>
    /// <param name="currencyCode"></param>
    public ProductInfoEditor(string productID, string localizedPrice, string title, string desc, double price, string currencyCode)
        : base()
    {
        // Fields are public so they can be set after construction, for example in the editor.
        this._ProductID = productID;
        this._LocalizedPrice = localizedPrice;
        this._Title = title;
        this._Description = desc;
        this._Price = price;
        this._CurrencyCode = currencyCode;
    }

    /// <summary>
    /// 商品のユニークIDキー
    /// </summary>
    public override string ProductID { get { return _ProductID; } }

    /// <summary>
    /// 商品に対して販売している端末のローカライズ通貨を使った価格表現
    /// </summary>
    public override string LocalizedPrice { get { return this._LocalizedPrice; } }

    /// <summary>
    /// 商品のタイトル
    /// </summary>
    public override string Title { get { return this._Title; } }

    /// <summary>
    /// 商品の説明
    /// </summary>
    public override string Description { get { return this._Description; } }

    /// <summary>
    /// 商品の値段
    /// </summary>
    public override double Price { get { return this._Price; } }

    /// <summary>
    /// 商品の値段の通貨単位
    /// </summary>
    public override string CurrencyCode { get { return this._CurrencyCode; } }

    // 型再定義のキャッシュ
    public string _ProductID;
    public string _LocalizedPrice;
    public string _Title;
    public string _Description;
    public double _Price;
    public string _CurrencyCode;
}
