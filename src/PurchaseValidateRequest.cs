/*
 * Sends a store receipt, its signature and a transaction hash to the game server with packet type
 * 1003 for validation. When the reply's state is OK, the server's transaction_hash is logged,
 * stored in TransactionHash and used to remove the matching saved receipt through PaymentTools. A
 * non-OK reply returns POPUP_FAILURE and keeps the saved receipt.
 */
using UnityEngine;
using System.Collections.Generic;

using MiniJSON;

namespace Saga
{
    public class PurchaseValidateRequest :RoundTripPacketRequest
    {
        public PurchaseValidateRequest(string recipt, string signature, string transaction)
        {
            PacketMessage message = PacketMessage.Create(1003,
                new Dictionary<string, object>(){
                    {"store_type", 5},
                    {"receipt", recipt},
                    {"signature", signature},
                    {"transaction_hash", transaction}
                }, 30
            );

            this.Initialize(message, Network.Instance.GameServer);
        }

        public string TransactionHash { get; private set; }

        protected override PacketResult OnRecived(IMessage message)
        {
            if (!message.IsStateOK)
            {
                return PacketResult.POPUP_FAILURE;
            }

            Debug.Log("Return transaction_hash = " + message.MessageData["transaction_hash"].ToString());

            this.TransactionHash = message.MessageData["transaction_hash"].ToString();

            PaymentTools.RemoveSavedRecipt(this.TransactionHash);

            return PacketResult.SUCCESS;
        }
    }
}
