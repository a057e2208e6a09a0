using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 課金アプリ毎の実装を行うクラスの基底(Abstract)
/// </summary>
public abstract class IPaymentTask
{
    /// <summary>
    /// One in-flight request per kind. Subclasses may hand back the same object again while it is
    /// still pending.
    /// </summary>
    protected InitializeRequest currentInitialize;
    protected GetProductRequest currentGetProduct;
    protected RunPaymentRequest currentRunPayment;
    protected FinishPaymentRequest currentFinishPayment;
    protected RestorePayentResultRequest currentRestorePaymentResult;

    /// <summary>
    /// 課金処理タスクの初期化処理
    /// </summary>
    /// <returns></returns>
    public virtual InitializeRequest Initialize()
    {
        // The base versions return null. Callers yield on the result and read .result, so each
        // store task needs to override the members it is used for.
        return null;
    }

    /// <summary>
    /// 課金ストアからアイテム情報を取得する
    /// productIDにストアに登録しているアイテムのKeyを入れる
    /// 
    /// GetProductRequestにはアイテム情報としてIDとLocalizedPriceのリストが帰ってくる
    /// </summary>
    /// <param name="productIDs"></param>
    /// <returns></returns>
    public virtual GetProductRequest GetProductInfoFromStore(string[] productIDs)
    {
        return null;
    }

    /// <summary>
    /// 課金処理シーケンスを走らせる
    /// productIDにストアに登録しているアイテムのKeyを入れる
    /// </summary>
    /// <returns>The parchase.</returns>
    /// <param name="productID">Product I.</param>
    public virtual RunPaymentRequest RunPayment(string productID, IDictionary<string, object> option)
    {
        return null;
    }
    
    /// <summary>
    /// 消費処理を走らせる
    /// targetID(複数消費はサポートしないので単数のID情報)
    /// </summary>
    /// <param name="targetID"></param>
    /// <returns></returns>
    public virtual FinishPaymentRequest FinishPayment(string targetID)
    {
        return null;
    }
    
    /// <summary>
    /// リストアデータを取得する
    /// </summary>
    /// <returns></returns>
    public virtual RestorePayentResultRequest RestorePaymentResults()
    {
        return null;
    }

    /// <summary>
    /// コールバックの登録
    /// </summary>
    public virtual void RegistCallbacks()
    {
    }

    /// <summary>
    /// コールバックの登録解除
    /// </summary>
    public virtual void UnregistCallback()
    {
    }
}
