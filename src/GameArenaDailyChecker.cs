/*
 * Asks the game server for the arena daily ranking reward and exposes IsCompleted, so a caller can
 * poll until a reply arrives. The constructor registers this object's packet handler with Network,
 * and Dispose unregisters it. CheckStart sends the request only when the arena feature is open;
 * otherwise it completes at once.
 */
using System;

namespace Saga
{
	/// <summary>
	/// アリーナ前日報酬チェッカー
	/// </summary>
	public class GameArenaDailyChecker : System.IDisposable 
	{
		private SessionBase.EventHandler	packetDispatchHandler = null;
		public bool IsCompleted { get; private set; }

		public GameArenaDailyChecker() 
		{
			this.packetDispatchHandler = Network.Instance.GetPacketHandler<GameArenaDailyChecker>(this);
			Network.Instance.RegisterPacketHandler(this.packetDispatchHandler);
			this.IsCompleted = false;
		}
		public void Dispose() 
		{
			if (this.packetDispatchHandler != null)
			{
				Network.Instance.UnregisterPacketHandler(this.packetDispatchHandler);
				this.packetDispatchHandler = null;
			}
		}

		public void CheckStart()
		{
			Feature _feature = GameManager.GetFeature ();
			// With the arena closed, no request is sent and the check counts as done.
			if (_feature.IsOpened("arena") == false) {
				this.IsCompleted = true;
				return;
			}
			this.IsCompleted = false;
			this.RequestArenaDailyRewards();
		}

		private void RequestArenaDailyRewards() 
		{
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_ARENA_GET_DAILY_RANKING_REWARD));
		}

		[PacketDispatch(PacketConst.PK_ARENA_GET_DAILY_RANKING_REWARD)]
		public PacketResult ReceiveArenaDailyRewards(IMessage _msg)
		{
			// A failed reply still completes the check; POPUP_FAILURE is returned to the
			// dispatcher.
			if(!_msg.IsStateOK)
			{
				this.IsCompleted = true;
				return PacketResult.POPUP_FAILURE;
			}
			this.IsCompleted = true;
			return PacketResult.SUCCESS;
		}
	}
}
