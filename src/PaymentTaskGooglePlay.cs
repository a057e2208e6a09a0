using UnityEngine;

// GooglePlayStore
public class PaymentTaskGooglePlay : IPaymentTask
{

}
