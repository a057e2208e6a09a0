/*
 * Asks the game server whether a rental reward notice exists and records the answer in
 * EnableOperationRentalReward on the game announce object. IsCompleted marks when the reply has
 * been handled.
 */
using System;

namespace Saga
{
	public class GameRentalRewardChecker : IDisposable
	{
		private SessionBase.EventHandler packetDispatchHandler;

		public GameRentalRewardChecker()
		{
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);

			IsCompleted = false;
		}

		public bool IsCompleted
		{
			get; private set;
		}
		
		public void Dispose()
		{
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
		}
		
		public void CheckStart()
		{
			IsCompleted = false;
			
			RequestGetRentalRewardNotice();
            // The flag is cleared right after the request is sent, so it stays false unless a
            // later OK reply sets it.
            GameManager.GetGameAnnounce().EnableOperationRentalReward = false;
		}
		
		private void RequestGetRentalRewardNotice()
		{
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_RENTAL_GET_REWARD_NOTICE));
		}
		
		[PacketDispatch(PacketConst.PK_RENTAL_GET_REWARD_NOTICE)]
		public PacketResult ResponseGetRentalRewardNotice(IMessage _msg)
		{
			// 他の端末でログインした場合
			if (_msg.StateCode == StateConst.STATE_SESSION_FAIL) {
				IsCompleted = true;
				return PacketResult.SUCCESS;
			}
			
			if(_msg.IsStateOK == false) {
				IsCompleted = true;
				return PacketResult.SUCCESS;
			}
			
			// Only an is_notice value of 1 enables the flag and any other value disables it; a
			// missing key leaves the false set by CheckStart.
			if(_msg.MessageData.ContainsKey("is_notice")) {
				int isNotice = _msg.MessageData["is_notice"].ToInt();
				GameManager.GetGameAnnounce().EnableOperationRentalReward = (isNotice == 1);
			}

			IsCompleted = true;
			return PacketResult.SUCCESS;
		}
	}
}
