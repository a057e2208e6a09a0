/*
 * Overrides nothing, so each request method inherits the base null return.
 */
using UnityEngine;

public class PaymentTaskAppStore : IPaymentTask
{

}
