/*
 * Asks the game server whether grand arena rank rewards can be collected. If so, it turns on the
 * same EnableOperationArenaReward announcement that the arena checker controls. Use follows the
 * same sequence: construct, CheckStart, poll IsCompleted, Dispose.
 */
using UnityEngine;

namespace Saga
{
	public class GameGrandArenaRewardChecker : System.IDisposable
	{
		public bool IsCompleted { get; private set; }
		private SessionBase.EventHandler packetDispatchHandler;

		public GameGrandArenaRewardChecker() {
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);

			IsCompleted = false;
		}

		public void Dispose() {
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
		}

		public void CheckStart() {
			Feature feature = GameManager.GetFeature();
			if (!feature.IsOpened("grand_arena")) {
				// アリーナ開放未
				IsCompleted = true;
				return;
			}
			IsCompleted = false;
			RequestGetArenaRewardNotice();
		}

		#region グランドアリーナランク報酬獲得可能通知・受信
		private void RequestGetArenaRewardNotice(){
			Network.Instance.GameServer.Send(PacketMessage.Create(2911, null, 30));
		}
		[PacketDispatch(2911)]
		public PacketResult ResponseGetGrandArenaRewardNotice(IMessage _msg){
			if(!_msg.IsStateOK){
				IsCompleted = true;
				return PacketResult.POPUP_FAILURE;
			}
			// Nothing here clears the flag; a missing or non-positive notice count leaves whatever
			// value it already had.
			if(_msg.MessageData.ContainsKey("notice")){
				int noticeCount = _msg.MessageData["notice"].ToInt();
				if(noticeCount > 0){
					GameManager.GetGameAnnounce().EnableOperationArenaReward = true;
				}
			}
			IsCompleted = true;
			return PacketResult.SUCCESS;
		}
		#endregion
	}
}
