/*
 * Starts a purchase with the same packet type 1002 and store_type 5 as PurchaseStartRequest, but
 * also reads a payment block from the reply. A successful reply sets RecivedProductID and builds
 * options from payment's auth_code, trade_seq and sandbox for the caller to pass on. A non-OK
 * reply returns POPUP_FAILURE and leaves both unset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Saga
{
    public class PurchaseStartRequestMyCard : RoundTripPacketRequest
    {
        public Dictionary<string, object> options;
        public PurchaseStartRequestMyCard(string productID)
        {
            PacketMessage message = PacketMessage.Create(1002,
                new Dictionary<string, object>(){
                        {"store_type", 5},
                        {"product_id", productID}
                }, 30
            );

            this.Initialize(message, Network.Instance.GameServer);
        }
        public string RecivedProductID { get; private set; }

        protected override PacketResult OnRecived(IMessage message)
        {
            if (!message.IsStateOK)
            {
                return PacketResult.POPUP_FAILURE;
            }

            this.RecivedProductID = message.MessageData["product_id"].ToString();

            Dictionary<string, object> payment = message.MessageData["payment"] as Dictionary<string, object>;
            options = new Dictionary<string, object>();
            options.Add("auth_code", payment["auth_code"].ToString());
            options.Add("trade_seq", payment["trade_seq"].ToString());
            // Convert.ToInt32 accepts numeric, boolean or numeric-string values, so either true or
            // "1" becomes 1.
            options.Add("sandbox", Convert.ToInt32(payment["sandbox"]));

            return PacketResult.SUCCESS;
        }
    }
}
