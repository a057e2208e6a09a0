/*
 * Sends the grand arena daily reward request at login when the grand arena feature is open, and
 * reports completion through IsCompleted. The response content itself is not read.
 */
using UnityEngine;

namespace Saga
{
	public class GameGrandArenaDailyChecker : System.IDisposable
	{
		public bool IsCompleted { get; private set; }
		private SessionBase.EventHandler packetDispatchHandler;

		public GameGrandArenaDailyChecker() {
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);

			IsCompleted = false;
		}

		public void Dispose() {
			if(packetDispatchHandler != null){
				Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
				packetDispatchHandler = null;
			}
		}

		public void CheckStart() {
			Feature feature = GameManager.GetFeature();
			// With the feature closed, no request is sent and the check counts as complete at
			// once.
			if (!feature.IsOpened("grand_arena")) {
				// グランドアリーナ開放未
				IsCompleted = true;
				return;
			}
			IsCompleted = false;
			RequestArenaDailyReward();
		}

		#region グランドアリーナランク報酬受取（ログイン時）
		private void RequestArenaDailyReward(){
			Network.Instance.GameServer.Send(PacketMessage.Create(2913, null, 30));
		}
		[PacketDispatch(2913)]
		public PacketResult ReceiveGrandArenaDailyReward(IMessage _msg){
			// Failure also completes the check, so a caller polling IsCompleted stops waiting; the
			// result asks for an error popup.
			if(!_msg.IsStateOK){
				IsCompleted = true;
				return PacketResult.POPUP_FAILURE;
			}
			IsCompleted = true;
			return PacketResult.SUCCESS;
		}
		#endregion
	}
}
