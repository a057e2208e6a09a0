/*
 * Synchronizes the client clock with the game server. GetServerTime sends the client's current
 * unix time in milliseconds, the reply carries that value back with the server's time, and the
 * handler passes both, plus the local receive time, to TimeUtil.SyncTime.
 */
using System;
using System.Collections.Generic;

namespace Saga
{
	public class GameServerTimeChecker : IDisposable
	{
		private SessionBase.EventHandler packetDispatchHandler;
		
		public GameServerTimeChecker()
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
			
			GetServerTime();
		}

		private void GetServerTime()
		{
			// ミリ秒を含めた現在のunix時刻を求める
			DateTime dtNow = DateTime.UtcNow;
			// Whole unix seconds are scaled to milliseconds and the millisecond part is added;
			// 1000 s and 250 ms give 1000250.
			long clientTimeMillis = TimeUtil.GetUnixTime(dtNow) * 1000L + dtNow.Millisecond;
			
			GameSession server = Network.Instance.GameServer;
			// Without a connection no request is sent, and IsCompleted is set at once so a caller
			// polling it does not wait for a reply.
			if (!(server.IsConnected())) {
				IsCompleted = true;
				return;
			}
			
			var param = new Dictionary<string, object>(){
				{ "client_time_millis", clientTimeMillis }
			};
			
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_GENERAL_GET_SERVER_TIME, param));
		}

		[PacketDispatch(PacketConst.PK_GENERAL_GET_SERVER_TIME)]
		public PacketResult ReceivedGetServerTime(IMessage _msg)
		{
			// Each failed check returns POPUP_FAILURE_SCENE_RELOAD and leaves IsCompleted false;
			// the state code is read from MessageData rather than through IsStateOK.
			if(_msg.MessageData.ContainsKey("state_code") == false) {
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			if(_msg.MessageData["state_code"].ToInt() != StateConst.STATE_OK ) {
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			
			if(_msg.MessageData.ContainsKey("client_time_millis") == false) {
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			if(_msg.MessageData.ContainsKey("server_time_millis") == false) {
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			
			// ミリ秒を含めた現在のunix時刻を求める
			DateTime dtNow = DateTime.UtcNow;
			long localTime = TimeUtil.GetUnixTime(dtNow) * 1000L + dtNow.Millisecond;
			
			TimeUtil.SyncTime(_msg.MessageData["client_time_millis"].ToLong(), _msg.MessageData["server_time_millis"].ToLong(), localTime);
			
			IsCompleted = true;
			return PacketResult.SUCCESS;
		}
	}
}
