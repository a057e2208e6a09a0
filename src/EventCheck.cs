/*
 * Asks the game server for the current event list and records which event ids came back.
 * SendRequest sets waiting, clears the ids and sends the request; the reply reaches
 * ReceiveEventList through the handler the constructor registers, which clears waiting and fills
 * the list that IsCheckEventEnable searches. Dispose unregisters that handler.
 */
using System;
using System.Collections.Generic;

namespace Saga
{
	public class EventCheck : IDisposable
	{
		public EventCheck()
		{
			// パケット受信ハンドラーを登録
			if(packetDispatchHandler == null) {
				packetDispatchHandler = Network.Instance.GetPacketHandler(this);
				Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			}
		}

		public bool waiting { get; private set; }
		private SessionBase.EventHandler packetDispatchHandler = null;
		private List<int> eventIds = new List<int>();

		public void SendRequest() {
			waiting = true;

			eventIds = new List<int>();
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_EVENT_TOP, null, 30));
		}
		// パケットを受信後の処理
		[PacketDispatch(PacketConst.PK_EVENT_TOP)]
		public PacketResult ReceiveEventList(IMessage _msg) {
			// Cleared on every reply, before any checks, so a failed reply also ends the wait.
			waiting = false;
			// データテーブルとの整合性チェック
			if(_msg.IsStateOK == false) {
				return PacketResult.POPUP_FAILURE;
			}

			// メッセージデータ取得
			if(_msg.MessageData.ContainsKey("event") == false) {
				return PacketResult.POPUP_FAILURE;
			}

			// Eventのリストを取得
			var repertoryList = _msg.MessageData["event"] as List<object>;
			// An "event" value that is not a list counts as success with no ids.
			if(repertoryList == null) {
				return PacketResult.SUCCESS;
			}

			for(int i = 0; i < repertoryList.Count; ++i) {
				// Event 情報の Dictionary を取得
				var repertoryData = repertoryList[i] as Dictionary<string, object>;
				if(repertoryData == null) {
					continue;
				}
				// Entries lacking either key are skipped; resources_id is required but its value
				// is not stored.
				if(repertoryData.ContainsKey("event_id") == false || repertoryData.ContainsKey("resources_id") == false) {
					continue;
				}
				eventIds.Add(repertoryData["event_id"].ToInt());
			}

			return PacketResult.SUCCESS;
		}

		public bool IsCheckEventEnable(int _eventId) {
			return eventIds.Contains(_eventId);
		}

		/// <summary>
		/// 削除時に呼び出し
		/// </summary>
		public void Dispose()
		{
			if(packetDispatchHandler != null) {
				Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
				packetDispatchHandler = null;
			}
		}
	}
}
