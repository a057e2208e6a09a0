/*
 * Exchanges the info read time and latest time with the game server and passes them to the game
 * announce object. CheckStart clears IsCompleted and sends the read request, and
 * ResponseGetInfoLatest stores both times and sets IsCompleted again. RequestSetInfoLatest sends
 * the set request and updates the read time locally without waiting for its reply.
 */
using System;

namespace Saga
{
	public class GameNewInfoChecker : IDisposable
	{
		private SessionBase.EventHandler packetDispatchHandler;

		public GameNewInfoChecker()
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

			RequestGetInfoLatest();
		}

		private void RequestGetInfoLatest()
		{
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_PLAYER_GET_INFO_LATEST_TIME));
		}

		[PacketDispatch(PacketConst.PK_PLAYER_GET_INFO_LATEST_TIME)]
		public PacketResult ResponseGetInfoLatest(IMessage _msg)
		{
			long readTime = 0;
			long latestTime = 0;
			
			// On a failed reply both times stay 0, are still passed to SetInfoTimestamp, and
			// IsCompleted is still set.
			if(_msg.IsStateOK) {
				if (_msg.MessageData.ContainsKey("read_time")) {
					readTime = _msg.MessageData["read_time"].ToLong();
				}
				if (_msg.MessageData.ContainsKey("latest_time")) {
					latestTime = _msg.MessageData["latest_time"].ToLong();
				}
			}
			
			GameManager.GetGameAnnounce().SetInfoTimestamp(readTime, latestTime);
			
			IsCompleted = true;
			return PacketResult.SUCCESS;
		}

		public void RequestSetInfoLatest(long _readTime = -1)
		{
			// 通信出来る状態のときだけ通信する
			GameSession server = Network.Instance.GameServer;
			if (!server.IsConnected()) {
				return;
			}
			
			// A negative argument, including the default -1, means the current UTC time in unix
			// seconds.
			long readTime = _readTime;
			if( readTime < 0 ) {
				readTime = TimeUtil.GetUnixTime(TimeUtil.UtcNow);
			}
			
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_PLAYER_SET_INFO_LATEST_TIME));
			
			// The local read time is updated right after sending, whatever ResponseSetInfoLatest
			// later returns; -1 is passed as the latest time.
			GameManager.GetGameAnnounce().SetInfoTimestamp(readTime, -1);
		}

		[PacketDispatch(PacketConst.PK_PLAYER_SET_INFO_LATEST_TIME)]
		public PacketResult ResponseSetInfoLatest(IMessage _msg)
		{
			if(_msg.IsStateOK == false) {
				return PacketResult.POPUP_FAILURE;
			}
			
			return PacketResult.SUCCESS;
		}
	}
}
