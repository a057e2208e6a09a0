/*
 * Keeps the latest mission event status from the game server. CheckMissionEventNotify clears the
 * cached status and sends the request; the response handler parses the reply into a
 * MissionEventNotify, and the three getters read that cache. Callers poll IsCompleted to learn
 * when the reply has been handled. Dispose unregisters the packet handler that the constructor
 * registered.
 */
using System;

namespace Saga
{
	public class GameMissionEventChecker : IDisposable
	{
		private SessionBase.EventHandler packetDispatchHandler;
		
		private MissionEventNotify missionEventNotify = null;
		
		public class MissionEventNotify
		{
			public bool IsOpen;				// 現在イベント受付中か
			public bool IsNewEvent;			// 指定ミッション未編成
			public int MissionAchieveCount;	// 指定ミッション達成数
			
			public MissionEventNotify(){}
			public MissionEventNotify(bool _isOpen, bool _isNewEvent, int _missionAchieveCount)
			{
				IsOpen = _isOpen;
				IsNewEvent = _isNewEvent;
				MissionAchieveCount = _missionAchieveCount;
			}
		}
		
		public GameMissionEventChecker()
		{
			if(packetDispatchHandler == null) {
				packetDispatchHandler = Network.Instance.GetPacketHandler(this);
				Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			}
		}

		public bool IsCompleted { get; private set; }

		public bool IsOpen()
		{
			if( missionEventNotify != null ) {
				return missionEventNotify.IsOpen;
			}
			return false;
		}
		
		public bool IsNewEvent()
		{
			if( missionEventNotify != null ) {
				return missionEventNotify.IsNewEvent;
			}
			return false;
		}
		
		public int MissionAchieveCount()
		{
			if( missionEventNotify != null ) {
				return missionEventNotify.MissionAchieveCount;
			}
			return 0;
		}

		/// <summary>
		/// Nulling the cache first makes IsOpen, IsNewEvent and MissionAchieveCount report false,
		/// false and 0 until a new reply is parsed, rather than returning the previous result.
		/// </summary>
		public void CheckMissionEventNotify()
		{
			IsCompleted = false;
			
			missionEventNotify = null;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_MISSION_EVENT_INFO));
		}

		[PacketDispatch(PacketConst.PK_MISSION_EVENT_INFO)]
		public PacketResult ReceivedMissionEventNotify(IMessage _msg)
		{
			// IsCompleted is set even when the state is not OK, so a poller stops waiting; in that
			// case the cache stays null and the getters keep their defaults.
			if(_msg.IsStateOK) {
				SetMissionEventNotify(_msg);
			}
			IsCompleted = true;
			
			return PacketResult.SUCCESS;
		}

		/// <summary>
		/// Each key is optional. A reply that lacks "cleared", for example, yields an achieve count
		/// of 0, while the other two fields are still read.
		/// </summary>
		private void SetMissionEventNotify(IMessage _msg)
		{
			bool isOpen = false;
			bool isNewEvent = false;
			int missionAchieveCount = 0;
			
			if (_msg.MessageData.ContainsKey("is_open")) {
				isOpen = _msg.MessageData["is_open"].ToBool();
			}
			
			if (_msg.MessageData.ContainsKey("new")) {
				isNewEvent = _msg.MessageData["new"].ToBool();
			}
			
			if (_msg.MessageData.ContainsKey("cleared")) {
				missionAchieveCount = _msg.MessageData["cleared"].ToInt();
			}
			
			missionEventNotify = new MissionEventNotify(isOpen, isNewEvent, missionAchieveCount);
		}

		public void Dispose()
		{
			if(packetDispatchHandler != null) {
				Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
				packetDispatchHandler = null;
			}
		}
	}
}
