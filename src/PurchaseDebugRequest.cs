/*
 * Sends packet type 1004 with a player ID and a product ID to the game server and reports success
 * for any reply, without checking the reply's state.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Saga
{
    public class PurchaseDebugRequest : RoundTripPacketRequest
    {
        public PurchaseDebugRequest(string playerID, string productID)
        {
            PacketMessage message = PacketMessage.Create(1004,
                new Dictionary<string, object>(){
                    {"player_id", playerID},
                    {"product_id", productID}
                }, 30);

            this.Initialize(message, Network.Instance.GameServer);
        }

        protected override PacketResult OnRecived(IMessage message)
        {
            return PacketResult.SUCCESS;
        }
    }
}
