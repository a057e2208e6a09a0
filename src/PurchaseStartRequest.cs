/*
 * Starts the purchase of one product on the game server with packet type 1002 and store_type 5. On
 * a reply whose state is not OK it returns POPUP_FAILURE and leaves RecivedProductID null;
 * otherwise it stores the product_id that the server echoes back.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Saga
{
    public class PurchaseStartRequest : RoundTripPacketRequest
    {
        public PurchaseStartRequest(string productID)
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

            return PacketResult.SUCCESS;
        }
    }
}
