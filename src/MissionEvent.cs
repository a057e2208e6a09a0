using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// The mission events and the missions of the selected one. Each request sets IsWaiting until
	/// its reply arrives; the packet handler is registered only while a request is out.
	/// </summary>
	public class MissionEvent
	{
		/// <summary>
		/// One mission event of the list, with the banner that shows it once the list is built.
		/// </summary>
		public class MissionEventData
		{
			public int eventId;
			public int resourceId;
			public int textId;
			public bool isNoTimeLimit;
			public DateTime endDateTime;
			public bool isCleared;
			public int clearedCount;
			public string bannerImagePath;
			public string eventImagePath;
			public Sprite eventImageSprite;
			public MissionEventBanner eventBanner;

			public MissionEventData(Dictionary<string, object> _data)
			{
				eventId = Utility.GetTableData(_data, "mission_event_id", 0);
				resourceId = Utility.GetTableData(_data, "resources_id", 0);
				textId = Utility.GetTableData(_data, "text_id", 0);
				long endAt = Utility.GetTableData(_data, "end_at", 0L);
				// An event without an end time runs without a limit.
				isNoTimeLimit = endAt <= 0;
				endDateTime = TimeUtil.GetDateTime(endAt);
				isCleared = Utility.GetTableData(_data, "is_cleared", false);
				clearedCount = Utility.GetTableData(_data, "cleared_count", 0);
				bannerImagePath = I18n.Instance.GetImagePath(string.Format("MissionEvent/Res_{0}/banner", resourceId));
				eventImagePath = I18n.Instance.GetImagePath(string.Format("MissionEvent/Res_{0}/logo", resourceId));
			}
		}

		/// <summary>
		/// One reward of the last claim.
		/// </summary>
		public class MissionReward
		{
			public int contentType;
			public int contentId;
			public int amount;
			public int star;
			public int equipmentType;
		}

		private SessionBase.EventHandler packetDispatchHandler;

		public int EventId { get; set; }
		public bool IsWaiting { get; private set; }
		/// <summary>
		/// False once the event list comes back empty or failed, or no banner of it can be shown.
		/// </summary>
		public bool IsOpen { get; set; }
		public bool IsEventCleared { get; private set; }
		/// <summary>
		/// Missions of the selected event whose reward waits to be taken.
		/// </summary>
		public int MissionClearedCount { get; private set; }
		public bool IsReceiveAllFlag { get; private set; }
		/// <summary>
		/// State code of the last reward reply.
		/// </summary>
		public int StateRewardResult { get; private set; }

		public List<MissionEventData> missionEventList = new List<MissionEventData>();
		/// <summary>
		/// Banner and logo images of the listed events that exist in the resources.
		/// </summary>
		public Dictionary<string, AssetType> assetPathList = new Dictionary<string, AssetType>();
		public List<MissionData> missionList = new List<MissionData>();
		public List<MissionReward> missionRewards = new List<MissionReward>();

		public MissionEvent(int _eventId)
		{
			EventId = _eventId;
			IsOpen = true;
			StateRewardResult = 1;
		}

		public void RequestMissionEventList()
		{
			Send(PacketConst.PK_MISSION_EVENT_TAB, null);
		}

		public void RequestMissionList()
		{
			Send(PacketConst.PK_MISSION_EVENT_LIST, new Dictionary<string, object> { { "mission_event_id", EventId } });
		}

		public void RequestGetMissionEventReward(MissionData _mission)
		{
			missionRewards.Clear();
			Send(PacketConst.PK_MISSION_EVENT_REWARD_GET, new Dictionary<string, object>
			{
				{ "mission_event_id", EventId },
				{ "mission_id", _mission.id },
			});
		}

		public void RequestGetAllMissionEventRewards()
		{
			missionRewards.Clear();
			Send(PacketConst.PK_MISSION_EVENT_REWARD_GET_BY_MISSION_EVENT_ID, new Dictionary<string, object> { { "mission_event_id", EventId } });
		}

		private void Send(int _packetType, Dictionary<string, object> _body)
		{
			IsWaiting = true;
			if (packetDispatchHandler == null)
			{
				packetDispatchHandler = Network.Instance.GetPacketHandler(this);
				Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			}
			Network.Instance.GameServer.Send(PacketMessage.Create(_packetType, _body, PacketMessage.DEFAULT_TIMEOUT));
		}

		private void Received()
		{
			if (packetDispatchHandler != null)
			{
				Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
				packetDispatchHandler = null;
			}
			IsWaiting = false;
		}

		[PacketDispatch(PacketConst.PK_MISSION_EVENT_TAB)]
		public PacketResult ReceivedMissionEventList(IMessage _msg)
		{
			missionEventList.Clear();
			assetPathList.Clear();
			// the banner prefab the list is built from
			assetPathList.Add("Additional/MissionEvent/MissionEventBanner", AssetType.COMMON);
			List<object> events = _msg.IsStateOK ? Utility.GetTableData<List<object>>(_msg.MessageData, "mission_events", null) : null;
			if (events != null)
			{
				foreach (var value in events)
				{
					var data = value as Dictionary<string, object>;
					if (data == null)
					{
						continue;
					}
					var eventData = new MissionEventData(data);
					missionEventList.Add(eventData);
					foreach (string path in new string[] { eventData.bannerImagePath, eventData.eventImagePath })
					{
						if (ResourceManager.Instance.IsExist(path) && !assetPathList.ContainsKey(path))
						{
							assetPathList.Add(path, AssetType.SPRITE);
						}
					}
				}
			}
			IsOpen = missionEventList.Count > 0;
			Received();
			return PacketResult.SUCCESS;
		}

		[PacketDispatch(PacketConst.PK_MISSION_EVENT_LIST)]
		public PacketResult ReceivedMissionList(IMessage _msg)
		{
			missionList.Clear();
			MissionClearedCount = 0;
			if (!_msg.IsStateOK)
			{
				// The event has ended since the list was fetched.
				IsOpen = false;
				Received();
				return PacketResult.SUCCESS;
			}
			List<object> missions = Utility.GetTableData<List<object>>(_msg.MessageData, "missions", null);
			if (missions != null)
			{
				foreach (var value in missions)
				{
					var data = value as Dictionary<string, object>;
					if (data == null)
					{
						continue;
					}
					var mission = new MissionData(data);
					if (mission.isAchieved)
					{
						MissionClearedCount++;
					}
					missionList.Add(mission);
				}
			}
			// Missions waiting for their reward come first, then the lower sort values.
			missionList.Sort((a, b) => a.isAchieved != b.isAchieved ? (a.isAchieved ? -1 : 1) : a.sortParam.CompareTo(b.sortParam));
			IsEventCleared = Utility.GetTableData(_msg.MessageData, "is_cleared", false);
			IsReceiveAllFlag = Utility.GetTableData(_msg.MessageData, "receive_all_switch", false);
			Received();
			return PacketResult.SUCCESS;
		}

		[PacketDispatch(PacketConst.PK_MISSION_EVENT_REWARD_GET)]
		public PacketResult ReceivedGetMissionEventReward(IMessage _msg)
		{
			return ReceivedRewards(_msg);
		}

		[PacketDispatch(PacketConst.PK_MISSION_EVENT_REWARD_GET_BY_MISSION_EVENT_ID)]
		public PacketResult ReceivedGetAllMissionEventRewards(IMessage _msg)
		{
			return ReceivedRewards(_msg);
		}

		private PacketResult ReceivedRewards(IMessage _msg)
		{
			missionRewards.Clear();
			List<object> contents = _msg.IsStateOK ? Utility.GetTableData<List<object>>(_msg.MessageData, "receive_content", null) : null;
			if (contents != null)
			{
				foreach (var value in contents)
				{
					var content = value as Dictionary<string, object>;
					if (content == null)
					{
						continue;
					}
					missionRewards.Add(new MissionReward
					{
						contentType = Utility.GetTableData(content, "content_type", 0),
						contentId = Utility.GetTableData(content, "content_id", 0),
						amount = Utility.GetTableData(content, "content_amount", 0),
						star = Utility.GetTableData(content, "star", 0),
						equipmentType = Utility.GetTableData(content, "equipment_type", 0),
					});
				}
			}
			StateRewardResult = _msg.StateCode;
			Received();
			return PacketResult.SUCCESS;
		}
	}
}
