/*
 * Parses a battle's activity list from server entries into Activity objects. Each Activity reads
 * its own fields, the enemy player and the character from its dictionary. The acting player is
 * read by the outer constructor and attached through SetPlayerData.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// 対戦中の出来事 (アクティビティ) の一覧。
	/// </summary>
	public class GuildBattleHistoryDetailData
	{
		/// <summary>出来事1件</summary>
		public class Activity
		{
			public GuildBattleConst.ActionType actionType { get; private set; }
			public int cellId { get; private set; }
			/// <summary>対象のオブジェクトID (壁なら壁ID)</summary>
			public int targetObjectId { get; private set; }
			/// <summary>
			/// Filled from the damage key.
			/// </summary>
			public int damege { get; private set; }
			/// <summary>出来事が起きたときの対戦の残り秒数</summary>
			public int remainSecond { get; private set; }
			/// <summary>行動したプレイヤーのギルドでの役職</summary>
			public int guildRole { get; private set; }
			/// <summary>行動したプレイヤー</summary>
			public OtherPlayer player { get; private set; }
			/// <summary>相手のプレイヤー</summary>
			public OtherPlayer enemyPlayer { get; private set; }
			/// <summary>使ったキャラクター</summary>
			public Character character { get; private set; }

			public Activity(Dictionary<string, object> _data)
			{
				actionType = (GuildBattleConst.ActionType)_data.GetKeyValue("action_type", null).ToInt();
				cellId = _data.GetKeyValue("cell_id", null).ToInt();
				targetObjectId = _data.GetKeyValue("target_object_id", null).ToInt();
				damege = _data.GetKeyValue("damage", null).ToInt();
				remainSecond = _data.GetKeyValue("remain_second", null).ToInt();
				// Stored as a raw integer, not as GuildConst.ROLE.
				guildRole = _data.GetKeyValue("guild_role", null).ToInt();
				// The enemy player and character are optional, and missing keys leave them null.
				if (_data.ContainsKey("enemy_player_info"))
					enemyPlayer = new OtherPlayer((Dictionary<string, object>)_data["enemy_player_info"]);
				if (_data.ContainsKey("character"))
					character = Character.Create((Dictionary<string, object>)_data["character"]);
			}

			public void SetPlayerData(OtherPlayer _player)
			{
				player = _player;
			}
		}

		public List<Activity> activities { get; private set; }

		/// <summary>
		/// Every element must be a dictionary, since the foreach casts each entry; an empty list
		/// gives an empty activities list.
		/// </summary>
		public GuildBattleHistoryDetailData(List<object> _activities)
		{
			activities = new List<Activity>();
			foreach (Dictionary<string, object> activityInfo in _activities)
			{
				var activity = new Activity(activityInfo);
				// 行動したプレイヤーは GuildBattleMain の通知と同じく後から渡す
				if (activityInfo.ContainsKey("action_player_info"))
				{
					// Without action_player_info, the activity's player stays null.
					activity.SetPlayerData(new OtherPlayer((Dictionary<string, object>)activityInfo["action_player_info"]));
				}
				activities.Add(activity);
			}
		}
	}
}
