/*
 * Fetches the event summary from the game server and keeps the response for other code to read
 * through eventSummaryHomeDataMessage. CheckStart sends the request. The dispatch handler records
 * the result and sets IsCompleted, which callers poll before reading the message.
 */
using UnityEngine;

namespace Saga
{
	public class GameEventSummaryChecher : System.IDisposable
	{
		public bool IsCompleted { get; private set; }
		private SessionBase.EventHandler packetDispatchHandler;

		public GameEventSummaryChecher() {
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			IsCompleted = false;
		}

		public IMessage eventSummaryHomeDataMessage { get; private set; }
		public bool isEventPacketExist { get; private set; }
		public void CheckStart() {
			IsCompleted = false;
			// isEventPacketExist starts true and is cleared only by a failed response.
			isEventPacketExist = true;
			RequestEventSummaryStatus();
		}

		public void Dispose() {
			if(packetDispatchHandler != null){
				Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
				packetDispatchHandler = null;
			}
		}

		#region イベントサマリ
		private void RequestEventSummaryStatus(){
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_EVENT_SUMMARY_INFO, null, 30));
		}
		[PacketDispatch(PacketConst.PK_EVENT_SUMMARY_INFO)]
		public PacketResult ReceiveEventSummaryStatus(IMessage _msg){
			// State codes 11001 and 26 are handled like success, so the stored message may carry a
			// non-OK state.
			if (!_msg.IsStateOK && _msg.StateCode != 11001
				&& _msg.StateCode != 26) {
				IsCompleted = true;
				isEventPacketExist = false;
				return PacketResult.POPUP_FAILURE;
			}
			eventSummaryHomeDataMessage = _msg;
			IsCompleted = true;
			return PacketResult.SUCCESS;
		}
		#endregion
	}
}
