// Stand-in for the game's servers: the achievement (mission) packets, answered from the player's achievements in data/achievement.json.
using System;
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;
using CommonConst = Saga.CommonConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>The achievements of every tab, the seconds until the daily ones reset (UTC midnight) and the tab settings.</summary>
		[Packet(PacketConst.PK_ACHIEVEMENT_LIST)]
		private void AchievementList(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["achievements"] = State.GetAchievements();
			_reply["daily_rest_time"] = (long)(DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds;
			foreach (KeyValuePair<string, object> pair in State.Section("achievement_tabs"))
			{
				_reply[pair.Key] = pair.Value;
			}
		}

		[Packet(PacketConst.PK_ACHIEVEMENT_CLEAR_IDS)]
		private void AchievementClearIds(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["clear_achievement_ids"] = State.GetClearAchievementIds();
		}

		[Packet(PacketConst.PK_ACHIEVEMENT_LIMIT_TIME_LOGIN_BONUS)]
		private void AchievementLimitTimeLogin(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			State.CheckLimitTimeLogin();
		}

		[Packet(PacketConst.PK_ACHIEVEMENT_REWARD_GET)]
		private void AchievementReward(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var received = new List<Dictionary<string, object>>();
			_reply["state_code"] = (long)State.ReceiveAchievement(Wire.Int(Wire.Get(_request, "achievement_id")), received);
			foreach (Dictionary<string, object> achievement in received)
			{
				foreach (string key in new string[] { "reward_content_type", "reward_content_id", "reward_content_amount", "reward_init_star", "reward_equipment_type" })
				{
					if (achievement.ContainsKey(key))
					{
						_reply[key] = achievement[key];
					}
				}
			}
			RewardedReply(received, _reply);
		}

		[Packet(PacketConst.PK_ACHIEVEMENT_REWARD_GET_BY_TAB_TYPE)]
		private void AchievementRewardsOfTab(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var received = new List<Dictionary<string, object>>();
			_reply["state_code"] = (long)State.ReceiveAchievementsOfTab(Wire.Int(Wire.Get(_request, "tab_type")), received);
			var contents = new List<object>();
			foreach (Dictionary<string, object> achievement in received)
			{
				contents.Add(new Dictionary<string, object>()
				{
					{ "content_type", Wire.Get(achievement, "reward_content_type") },
					{ "content_id", Wire.Get(achievement, "reward_content_id") },
					{ "content_amount", Wire.Get(achievement, "reward_content_amount") },
				});
			}
			_reply["receive_content"] = contents;
			RewardedReply(received, _reply);
		}

		/// <summary>After rewards the player (mana, gems) and the reward items go back, for the game's UpdateGameModels.</summary>
		private void RewardedReply(List<Dictionary<string, object>> _received, Dictionary<string, object> _reply)
		{
			if (_received.Count == 0)
			{
				return;
			}
			var itemIds = new List<int>();
			foreach (Dictionary<string, object> achievement in _received)
			{
				if (Wire.Int(Wire.Get(achievement, "reward_content_type")) == CommonConst.CONTENT_TYPE_ITEM)
				{
					itemIds.Add(Wire.Int(Wire.Get(achievement, "reward_content_id")));
				}
			}
			SoldReply(itemIds, _reply);
			Dictionary<string, object> player = State.Section("player");
			servers.Log(socket.Name + ": " + _received.Count + " achievement reward(s) received; mana " + Wire.Get(player, "mana") + ", gem_free " + Wire.Get(player, "gem_free") + ", items " + _reply["items"]);
		}
	}
}
