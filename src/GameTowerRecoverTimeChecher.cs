/*
 * Requests the remaining tower recovery times for the home screen and registers a local
 * notification for each entry. CheckStart clears IsCompleted and sends the request. The handler
 * sets IsCompleted on success or on a no-result state.
 */
using System;
using System.Collections.Generic;

namespace Saga
{
	public class GameTowerRecoverTimeChecher : IDisposable
	{
		public IMessage eventSummaryHomeDataMessage { get; private set; }

		private SessionBase.EventHandler packetDispatchHandler;
		
		public bool IsCompleted { get; private set; }
		
		public GameTowerRecoverTimeChecher()
		{
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);

			IsCompleted = false;
		}
		
		public void CheckStart()
		{
			IsCompleted = false;

			RequestSendTowerRecoverTime();
		}
		
		public void Dispose()
		{
			if (packetDispatchHandler != null) {
				Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
				packetDispatchHandler = null;
			}
		}

		private void RequestSendTowerRecoverTime()
		{
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_TOWER_GET_REST_RECOVER_TIME_AT_HOME, new Dictionary<string, object>()));
		}

		[PacketDispatch(PacketConst.PK_TOWER_GET_REST_RECOVER_TIME_AT_HOME)]
		public PacketResult ReceivedTowerRecoverTime(IMessage _msg)
		{
			// A no-result state counts as finished, with nothing to schedule.
			if(_msg.StateCode == StateConst.STATE_DB_NO_RESULT) {
				IsCompleted = true;
				return PacketResult.SUCCESS;
			}
			else if(_msg.IsStateOK) {
				IsCompleted = true;

				// 全Tower復帰待機通知情報の取得
				if(_msg.MessageData.ContainsKey("notice_rest_recover_time_second")) {
					var data = (Dictionary<string, object>) _msg.MessageData["notice_rest_recover_time_second"];
					// The keys are not used; each value is passed to ChangeTowerRecoverMaxTime in
					// turn.
					foreach (string key in data.Keys) {
						long value = data[key].ToLong();
						
						// ローカル通知登録
						LocalNotification.Instance.ChangeTowerRecoverMaxTime( value );
					}
				}


				return PacketResult.SUCCESS;
			}
			// Any other state returns POPUP_FAILURE_JUMP_START and leaves IsCompleted false.
			return PacketResult.POPUP_FAILURE_JUMP_START;
		}
	}
}
