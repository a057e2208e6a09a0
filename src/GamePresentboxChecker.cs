/*
 * Fetches the present box count from the game server into the game announce object. CheckStart
 * clears IsCompleted and requests page 1 of the inbox list, and the response handler stores
 * "inbox_count" and sets IsCompleted.
 */
using System;
using System.Collections.Generic;

namespace Saga
{
	public class GamePresentboxChecker : IDisposable
	{
		private SessionBase.EventHandler packetDispatchHandler;
		
		public GamePresentboxChecker()
		{
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			
			IsCompleted = false;
		}
		
		public bool IsCompleted { get; private set; }
		
		public void Dispose()
		{
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
		}
		
		public void CheckStart()
		{
			IsCompleted = false;
			
			RequestInboxList();
		}
		
		private void RequestInboxList()
		{
			int page = 1;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_INBOX_LIST, new Dictionary<string, object>() {{"page", page}}));
		}
		
		[PacketDispatch(PacketConst.PK_INBOX_LIST)]
		public PacketResult ResponseInboxList(IMessage _msg)
		{
			// 他の端末でログインした場合
			if (_msg.StateCode == StateConst.STATE_SESSION_FAIL) {
				IsCompleted = true;
				return PacketResult.SUCCESS;
			}
			
			// A session failure and any other non-OK state both finish the check with SUCCESS and
			// leave PresentBoxCount as it was.
			if(_msg.IsStateOK == false) {
				IsCompleted = true;
				return PacketResult.SUCCESS;
			}
			
			// A successful reply without "inbox_count" resets the count to 0.
			if(_msg.MessageData.ContainsKey("inbox_count")) {
				GameManager.GetGameAnnounce().PresentBoxCount = _msg.MessageData["inbox_count"].ToInt();
			}else{
				GameManager.GetGameAnnounce().PresentBoxCount = 0;
			}

			IsCompleted = true;
			return PacketResult.SUCCESS;
		}
	}
}
