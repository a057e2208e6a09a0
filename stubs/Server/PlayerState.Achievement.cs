// Stand-in for the game's servers: the player's achievements (missions) and the rewards they put into the player's state, from data/achievement.json.
using System;
using System.Collections.Generic;
using CommonConst = Saga.CommonConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		private static bool IsAchieved(Dictionary<string, object> _achievement)
		{
			return Wire.Long(Wire.Get(_achievement, "achievement_value")) >= Wire.Long(Wire.Get(_achievement, "achievement_target"));
		}

		/// <summary>
		/// The achievements whose reward is not yet received and that have not expired, each with
		/// is_achieved (its value reached its target).
		/// </summary>
		public List<object> GetAchievements()
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			var list = new List<object>();
			lock (gate)
			{
				foreach (object value in Live("achievements").Values)
				{
					var achievement = Wire.Copy(value) as Dictionary<string, object>;
					long expiredAt = Wire.Long(Wire.Get(achievement, "expired_at"));
					if (achievement == null || Wire.Long(Wire.Get(achievement, "received")) != 0 || (expiredAt > 0 && expiredAt <= now))
					{
						continue;
					}
					achievement["is_achieved"] = IsAchieved(achievement);
					list.Add(achievement);
				}
			}
			return list;
		}

		/// <summary>The ids of the finished achievements whose reward is not yet received.</summary>
		public List<object> GetClearAchievementIds()
		{
			var ids = new List<object>();
			foreach (Dictionary<string, object> achievement in GetAchievements())
			{
				if ((bool)achievement["is_achieved"])
				{
					ids.Add(Wire.Long(Wire.Get(achievement, "achievement_id")));
				}
			}
			return ids;
		}

		/// <summary>The limited-time login missions: those whose "login_hours" [from, to) hold the present UTC hour are finished.</summary>
		public void CheckLimitTimeLogin()
		{
			int hour = DateTime.UtcNow.Hour;
			lock (gate)
			{
				foreach (object value in Live("achievements").Values)
				{
					var achievement = value as Dictionary<string, object>;
					List<object> hours = Wire.List(Wire.Get(achievement, "login_hours"));
					if (hours.Count == 2 && Wire.Int(hours[0]) <= hour && hour < Wire.Int(hours[1]))
					{
						achievement["achievement_value"] = Wire.Long(Wire.Get(achievement, "achievement_target"));
					}
				}
			}
		}

		/// <summary>
		/// Gives the reward of one finished achievement and marks it received; the state code
		/// says why not otherwise (not finished, already received, no such achievement).
		/// </summary>
		public int ReceiveAchievement(int _achievementId, List<Dictionary<string, object>> _received)
		{
			lock (gate)
			{
				var achievement = Wire.Get(Live("achievements"), _achievementId.ToString()) as Dictionary<string, object>;
				if (achievement == null)
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				if (Wire.Long(Wire.Get(achievement, "received")) != 0)
				{
					return StateConst.STATE_ACHIEVEMENT_ALREADY_GET_REWARD;
				}
				if (!IsAchieved(achievement))
				{
					return StateConst.STATE_ACHIEVEMENT_LESS_TARGET_VALUE;
				}
				achievement["received"] = true;
				AddReward(Wire.Int(Wire.Get(achievement, "reward_content_type")), Wire.Int(Wire.Get(achievement, "reward_content_id")), Wire.Long(Wire.Get(achievement, "reward_content_amount")));
				_received.Add((Dictionary<string, object>)Wire.Copy(achievement));
				return StateConst.STATE_OK;
			}
		}

		/// <summary>Receives every finished achievement of a tab; none finished is refused as not finished.</summary>
		public int ReceiveAchievementsOfTab(int _tabType, List<Dictionary<string, object>> _received)
		{
			foreach (Dictionary<string, object> achievement in GetAchievements())
			{
				if (Wire.Int(Wire.Get(achievement, "achievement_type")) == _tabType && (bool)achievement["is_achieved"])
				{
					ReceiveAchievement(Wire.Int(Wire.Get(achievement, "achievement_id")), _received);
				}
			}
			return _received.Count > 0 ? StateConst.STATE_OK : StateConst.STATE_ACHIEVEMENT_LESS_TARGET_VALUE;
		}

		/// <summary>Adds mana or free gems to the player, or an amount of an item to the items.</summary>
		private void AddReward(int _contentType, int _contentId, long _amount)
		{
			Dictionary<string, object> player = Live("player");
			switch (_contentType)
			{
				case CommonConst.CONTENT_TYPE_MANA:
					player["mana"] = Wire.Long(Wire.Get(player, "mana")) + _amount;
					break;
				case CommonConst.CONTENT_TYPE_GEM:
					player["gem_free"] = Wire.Long(Wire.Get(player, "gem_free")) + _amount;
					break;
				case CommonConst.CONTENT_TYPE_ITEM:
					var item = Wire.Get(Live("items"), _contentId.ToString()) as Dictionary<string, object>;
					if (item == null)
					{
						item = new Dictionary<string, object>() { { "item_id", (long)_contentId } };
						Live("items")[_contentId.ToString()] = item;
					}
					item["amount"] = Wire.Long(Wire.Get(item, "amount")) + _amount;
					break;
			}
		}
	}
}
