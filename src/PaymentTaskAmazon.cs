using UnityEngine;

// AmazonStoreを利用して課金処理
public class PaymentTaskAmazon : IPaymentTask
{

}
