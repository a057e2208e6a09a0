using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 商品情報取得のリクエスト条件を格納する
/// </summary>
public class GetProductRequest : PaymentRequest
{
    /// <summary>
    /// 帰って来たアイテムリスト
    /// </summary>
    public List<ProductInfo> productList = new List<ProductInfo>();
}
