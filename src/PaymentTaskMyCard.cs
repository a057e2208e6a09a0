/*
 * Store task with only an empty constructor; inherited methods return null.
 */
using UnityEngine;

public class PaymentTaskMyCard : IPaymentTask
{
    public PaymentTaskMyCard() { }
}
