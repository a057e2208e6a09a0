using System;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// ランキング: the ranking tabs the server currently offers (ranking_type, event_id and
	/// event_season of each), fetched each time the ranking screen opens.
	/// </summary>
	public class RankingHolder : GameManager.IStateChange
	{
		SessionBase.EventHandler packetDispatchHandler;

		/// <summary>
		/// True from GetRankingTab until its reply arrives.
		/// </summary>
		public bool waiting { get; private set; }

		/// <summary>
		/// The tab records of the last reply, in the server's order.
		/// </summary>
		public List<Dictionary<string, object>> rankingTabs { get; private set; }

		public RankingHolder()
		{
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			rankingTabs = new List<Dictionary<string, object>>();
		}

		[Obsolete("Please Use GameManager.Inatance.XXXXX", true)]
		public static RankingHolder Instance
		{
			get {
				return GameManager.Instance.rankingHolder;
			}
		}

		public void Initialize()
		{
			waiting = false;
			rankingTabs = new List<Dictionary<string, object>>();
		}

		public void Kill()
		{
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
			rankingTabs.Clear();
			waiting = false;
		}

		public void GetRankingTab()
		{
			waiting = true;
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_RANKING_GET_RANKING_TAB, null, 30));
		}

		[PacketDispatch(PacketConst.PK_RANKING_GET_RANKING_TAB)]
		public PacketResult ReceiveRankingTab(IMessage _msg)
		{
			waiting = false;
			if (!_msg.IsStateOK) {
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			rankingTabs = new List<Dictionary<string, object>>();
			List<object> tabs = _msg.MessageData["tabs"] as List<object>;
			if (tabs != null) {
				for (int i = 0; i < tabs.Count; i++) {
					rankingTabs.Add((Dictionary<string, object>)tabs[i]);
				}
			}
			return PacketResult.SUCCESS;
		}
	}
}
