/*
 * Requests the guild's own battle map for a mode and, on an OK reply, fills every public property
 * from the reply's message data: the map, the wall category limits, the walls, the wall groups,
 * the edit deadline and whether this player may edit. The constructor only builds the payload;
 * OnRecived does all the parsing once the reply arrives. Until then, and after a failed reply, the
 * properties keep their defaults.
 */
using System;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 自陣マップ。mode は 0:閲覧 1:編集 2:おすすめ配置。
	/// </summary>
	public class PKGuildBattleOwnMapViewInfo : RoundTripPacketRequest
	{
		public PKGuildBattleOwnMapViewInfo(int mode)
		{
			Initialize(PacketMessage.Create(PacketConst.PK_GUILD_BATTLE_OWN_MAP_VIEW_INFO, new Dictionary<string, object>
			{
				{ "mode", mode },
			}, 30), Network.Instance.GameServer);
		}

		/// <summary>マップ</summary>
		public GuildBattleMapData mapData { get; private set; }
		public List<GuildBattleMapEditData.WallCategoryLimitData> wallCategoryLimitData { get; private set; }
		public List<GuildBattleMapEditData.WallEditData> wallEditDatas { get; private set; }
		public List<GuildBattleMapEditData.WallGroupData> wallGroupData { get; private set; }
		/// <summary>編集の期限</summary>
		public DateTime expiredAt { get; private set; }
		/// <summary>このプレイヤーが編集できるか</summary>
		public bool isEditable { get; private set; }

		protected override PacketResult OnRecived(IMessage message)
		{
			// A state that is not OK returns before any property is touched, so earlier values
			// remain.
			if (!message.IsStateOK)
			{
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}
			// mapData is set only when "map_info" is present, so a successful reply without it
			// leaves mapData null on a fresh request.
			if (message.MessageData.ContainsKey("map_info"))
			{
				mapData = new GuildBattleMapData((Dictionary<string, object>)message.MessageData["map_info"]);
			}
			var data = message.MessageData;
			// Each list is replaced by a new empty one before parsing, so a missing key gives an
			// empty list rather than null. Each entry is cast to a dictionary, so an entry of
			// another type throws.
			wallCategoryLimitData = new List<GuildBattleMapEditData.WallCategoryLimitData>();
			if (data.ContainsKey("wall_category_limits"))
			{
				foreach (Dictionary<string, object> v in (List<object>)data["wall_category_limits"])
					wallCategoryLimitData.Add(new GuildBattleMapEditData.WallCategoryLimitData(v));
			}
			wallEditDatas = new List<GuildBattleMapEditData.WallEditData>();
			if (data.ContainsKey("walls"))
			{
				foreach (Dictionary<string, object> v in (List<object>)data["walls"])
					wallEditDatas.Add(new GuildBattleMapEditData.WallEditData(v));
			}
			wallGroupData = new List<GuildBattleMapEditData.WallGroupData>();
			if (data.ContainsKey("wall_groups"))
			{
				foreach (Dictionary<string, object> v in (List<object>)data["wall_groups"])
					wallGroupData.Add(new GuildBattleMapEditData.WallGroupData(v));
			}
			expiredAt = TimeUtil.GetDateTime(data.GetKeyValue("expired_at", null).ToLong());
			// Only a value that converts to 1 makes the map editable; 0 or any other number gives
			// false.
			isEditable = data.GetKeyValue("is_editable", null).ToInt() == 1;
			return PacketResult.SUCCESS;
		}
	}
}
