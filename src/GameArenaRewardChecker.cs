/*
 * Asks the game server whether arena rank rewards can be collected, and turns on the arena-reward
 * announcement when they can. A caller constructs the checker, which registers its packet handler.
 * It then calls CheckStart, polls IsCompleted, and calls Dispose to unregister.
 */
using UnityEngine;

namespace Saga
{
	public class GameArenaRewardChecker : System.IDisposable
	{
		public bool IsCompleted { get; private set; }
		private SessionBase.EventHandler packetDispatchHandler;

		public GameArenaRewardChecker() {
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);

			IsCompleted = false;
		}

		public void Dispose() {
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
		}

		/// <summary>
		/// When the arena feature is closed, no request is sent and the check finishes at once.
		/// Both branches clear EnableOperationArenaReward.
		/// </summary>
		public void CheckStart() {
			Feature feature = GameManager.GetFeature();
			if (!feature.IsOpened("arena")) {
				// アリーナ開放未
				IsCompleted = true;
				GameManager.GetGameAnnounce().EnableOperationArenaReward = false;
				return;
			}
			IsCompleted = false;
			RequestGetArenaRewardNotice();
			GameManager.GetGameAnnounce().EnableOperationArenaReward = false;
		}

		#region アリーナランク報酬獲得可能通知・受信
		private void RequestGetArenaRewardNotice(){
			Network.Instance.GameServer.Send(PacketMessage.Create(1811, null, 30));
		}
		[PacketDispatch(1811)]
		public PacketResult ResponseGetArenaRewardNotice(IMessage _msg){
			if(!_msg.IsStateOK){
				IsCompleted = true;
				return PacketResult.POPUP_FAILURE;
			}
			// A missing notice key, or a count of zero or less, leaves the flag as CheckStart set
			// it; only a positive count turns it on.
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
