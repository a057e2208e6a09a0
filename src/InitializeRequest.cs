using UnityEngine;

/// <summary>
/// Initializeのリクエスト条件を格納する
/// </summary>
public class InitializeRequest : PaymentRequest
{

}
