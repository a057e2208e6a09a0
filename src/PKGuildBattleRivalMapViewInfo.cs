/*
 * Fetches the map of the guild being fought, with no parameters. On an OK reply it reads the map,
 * the rival guild, the latest activity and the unseen-activity flag. The first three are each set
 * only when their key is present, so any of them can still be null after SUCCESS.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace Saga
{
	/// <summary>
	/// 対戦中の相手マップ。
	/// </summary>
	public class PKGuildBattleRivalMapViewInfo : RoundTripPacketRequest
	{
		public PKGuildBattleRivalMapViewInfo()
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_RIVAL_MAP_VIEW_INFO, new Dictionary<string, object>(), 30), Network.Instance.GameServer);
		}

		/// <summary>マップ</summary>
		public GuildBattleMapData mapData { get; private set; }
		/// <summary>マップのギルド</summary>
		public GuildData guildData { get; private set; }
		/// <summary>いちばん新しい出来事 (無ければ null)</summary>
		public GuildBattleHistoryDetailData.Activity recentActivity { get; private set; }
		/// <summary>まだ見ていない出来事があるか</summary>
		public bool IsNewActivity { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			if (message.MessageData.ContainsKey("map_info"))
			{
				mapData = new GuildBattleMapData((Dictionary<string, object>)message.MessageData["map_info"]);
			}
			if (message.MessageData.ContainsKey("json_guild"))
			{
				// The guild arrives as JSON text; its string form is parsed with SimpleJSON before
				// GuildData reads it.
				guildData = new GuildData(JSONNode.Parse(message.MessageData["json_guild"].ToString()));
			}
			if (message.MessageData.ContainsKey("activity_info"))
			{
				var activityInfo = (Dictionary<string, object>)message.MessageData["activity_info"];
				recentActivity = new GuildBattleHistoryDetailData.Activity(activityInfo);
				// The acting player is attached after the activity is built, and only when
				// "action_player_info" is present, so recentActivity can exist without player
				// data.
				if (activityInfo.ContainsKey("action_player_info"))
				{
					recentActivity.SetPlayerData(new OtherPlayer((Dictionary<string, object>)activityInfo["action_player_info"]));
				}
			}
			// The flag is true only when the value converts to 1.
			IsNewActivity = message.MessageData.GetKeyValue("is_new_activity", null).ToInt() == 1;
			return PacketResult.SUCCESS;
		}
	}
}
