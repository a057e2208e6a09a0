/*
 * Fetches the stamina recovery price and amount from the game server and sends stamina charge
 * requests. Constructing an instance registers its packet handler and sends request 210 at once.
 * The 210 reply fills price and recoverStaminaNum, and the 209 reply to ChargeStamina clears
 * waiting.
 */
using UnityEngine;
using System;

/// <summary>
/// [PacketDispatch] 付きメソッドを持つ Packet Dispatcher クラスです。
/// </summary>
namespace Saga{
	public class StaminaShop : IDisposable {

		public bool initilized{ get; private set;}
		public int price { get; private set;}
		public int recoverStaminaNum { get; private set;}
        public bool waiting { get; private set; }
        public DateTime recoveryEndTime { get; protected set; }

		SessionBase.EventHandler packetDispatchHandler;

		// ==================================================================

		public StaminaShop (){
			initilized = false;
			Initilize ();
		}

		// ==================================================================
		public void Initilize(){
            // The null check keeps a repeated Initilize call from registering a second handler,
            // but request 210 is still sent again each time.
            if (this.packetDispatchHandler == null) {
                this.packetDispatchHandler = Network.Instance.GetPacketHandler<StaminaShop> (this);
                Network.Instance.RegisterPacketHandler (this.packetDispatchHandler);
            }

            SceneManager.Instance.SetDisposable (this);

			waiting = false;

			Network.Instance.GameServer.Send (PacketMessage.Create (210, null, 30));

		}

		[PacketDispatch(210)]
		public PacketResult ReceivedInitialize(IMessage _msg)
		{
			// Set even when stamina_recovery_info is absent; price and recoverStaminaNum then keep
			// their earlier values, 0 on a new instance.
			initilized = true;

			if (_msg.MessageData.ContainsKey ("stamina_recovery_info")) {

				SimpleJSON.JSONNode json = SimpleJSON.JSONNode.Parse (_msg.MessageData ["stamina_recovery_info"].ToString());
				price = json["price"].AsInt;
				recoverStaminaNum = json["recover_stamina_num"].AsInt;
			}

			return PacketResult.SUCCESS;
		}

		// ==================================================================


		public void ChargeStamina(){
			// Only the 209 reply clears this, so callers can poll waiting to learn that the charge
			// was answered.
			waiting = true;

			Network.Instance.GameServer.Send (PacketMessage.Create (209, null, 30));

		}

		[PacketDispatch(209)]
		public PacketResult ReceivedChargeStamina(IMessage _msg)
		{
			waiting = false;
			return PacketResult.SUCCESS;
		}

		// ==================================================================
		public void Dispose ()
		{
			Network.Instance.UnregisterPacketHandler (this.packetDispatchHandler);
		}
	}
}
